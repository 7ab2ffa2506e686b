/*
 * Marks the level's start node discovered and flags its goal node as the goal.
 */
using Hackeon.Models;

namespace Hackeon.Service.Mutators
{
    public class InitialiseStartAndGoalNodes : IMutator<Level>
    {
        void IMutator<Level>.Mutate(Level mutable)
        {
            mutable.StartNode.Discover();
            mutable.GoalNode.IsGoal = true;
        }
    }
}
