/*
 * Visibility and hacking states a node can be in.
 */
namespace Hackeon.Models
{
    public enum NodeState
    {
        Hidden,
        Undiscovered,
        Discovered,
        Hacking
    }
}
