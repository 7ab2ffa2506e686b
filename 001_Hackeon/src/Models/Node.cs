/*
 * Holds a network node and the rules for raising its visibility state, which only ever moves
 * forward.
 */
namespace Hackeon.Models
{
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    public class Node
    {
        public int[] Seed { get; set; }
        public Vector3 Position { get; set; }
        public string Title { get; set; }
        public List<Node> Connections { get; set; }
        public NodeState State { get; set; }
        public float StateDuration { get; set; }
        public int Cores { get; set; }
        public bool IsGoal { get; set; }
    }

    public static class NodeExtensions
    {
        /// <summary>
        /// Discovering a node makes it at least Discovered and its neighbours at least
        /// Undiscovered; states already further along are kept.
        /// </summary>
        public static void Discover(this Node me)
        {
            me.State = me.State.UpgradeTo(NodeState.Discovered);

            foreach (var connection in me.Connections)
            {
                connection.State = connection.State.UpgradeTo(NodeState.Undiscovered);
            }
        }

        public static NodeState UpgradeTo(this NodeState me, NodeState newValue)
        {
            // Never goes lower: Hacking upgraded to Discovered stays Hacking, and Undiscovered
            // upgraded to Discovered becomes Discovered.
            if (newValue > me)
                me = newValue;
            return me;
        }

        public static NodeState ComputeState(this Node me)
        {
            // Works the state out from the neighbours without storing it: a node that is not yet
            // Discovered but has a Discovered neighbour counts as Undiscovered.
            if (me.State >= NodeState.Discovered)
                return me.State;
            else if (me.Connections.Any(c => c.State >= NodeState.Discovered))
                return NodeState.Undiscovered;
            else
                return NodeState.Hidden;
        }
    }
}
