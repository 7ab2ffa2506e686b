/*
 * Contract for an operation that modifies a given object in place.
 */
namespace Hackeon.Service
{
    public interface IMutator<TMutable>
    {
        void Mutate(TMutable mutable);
    }
}
