/*
 * Checks that level generation through all mutators depends only on the seed, keeps every node in
 * bounds and puts the goal last. The assembly attribute below runs every test class one at a time,
 * since they share static scene, input, log and line state.
 */
using System.Linq;
using Hackeon.Models;
using Hackeon.Service.Mutators;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class LevelTests
    {
        /// <summary>
        /// The seed is a one-element int array, and Mutators.All builds the whole level in place.
        /// </summary>
        static Level Generate(int seed)
        {
            var level = new Level { Seed = new[] { seed } };
            Mutators.All.Apply(level);
            return level;
        }

        [Fact]
        public void SeedGivesTheSameLevelWithTheGoalLast()
        {
            var level = Generate(250);
            var again = Generate(250);

            Assert.Equal(50, level.Nodes.Count);
            Assert.Equal(level.Nodes.Select(n => n.Position), again.Nodes.Select(n => n.Position));
            Assert.Equal(level.Nodes.Select(n => n.Cores), again.Nodes.Select(n => n.Cores));
            Assert.NotEqual(level.Nodes.Select(n => n.Position), Generate(251).Nodes.Select(n => n.Position));
            Assert.All(level.Nodes, n => Assert.True(n.Position.x >= 0 && n.Position.y >= 0 && n.Position.z >= 0 && n.Position.x < 50 && n.Position.y < 50 && n.Position.z < 50));
            Assert.All(level.Nodes, n => Assert.InRange(n.Cores, 1, 9));

            Assert.True(level.GoalNode.IsGoal);
            Assert.Same(level.Nodes.Last(), level.GoalNode);
        }
    }
}
