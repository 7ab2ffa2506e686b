/*
 * Contract for a program attached to a node, with lifecycle hooks.
 */
namespace Hackeon.Models
{
    public interface IProgram
    {
        Node Node { get; }
        void Begin();
        void Update();
        bool IsComplete { get; }
        void Completed();
        void End();
    }
}
