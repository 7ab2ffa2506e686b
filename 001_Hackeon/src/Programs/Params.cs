/*
 * Tuning constants for hack timing and watchtower radius.
 */
namespace Hackeon.Programs
{
    public static class Params
    {
        public const float HackBaseTime = 3.5f;

        public const float WatchtowerRadiusPerCore = 3.5f;
    }
}
