/*
 * Holds one level: its seed, its nodes and its programs.
 */
namespace Hackeon.Models
{
    using System.Collections.Generic;
    using System.Linq;

    public class Level
    {
        public int[] Seed { get; set; }
        public List<Node> Nodes { get; set; }
        public List<IProgram> Programs { get; set; }

        public Level()
        {
            // Seed and Programs start empty, but Nodes is left unset until it is assigned.
            this.Seed = new int[0];
            Programs = new List<IProgram>();
        }
        /// <summary>
        /// The first node is the start and the last is the goal, so Nodes must be set and not empty
        /// before either is read.
        /// </summary>
        public Node StartNode { get { return Nodes.First(); } }
        public Node GoalNode { get { return Nodes.Last(); } }
    }
}
