/*
 * Writable static settings read by the level mutators: node count, spawn radius, link range,
 * obstruction radius.
 */
namespace Hackeon.Service.Mutators
{
    public static class MutatorParams
    {
        public static int Count = 50;
        public static float WithinRadius = 50.0f;
        public static float ConnectionRange = 15.0f;
        public static float NodeObstructionRadius = 5.0f;
    }
}
