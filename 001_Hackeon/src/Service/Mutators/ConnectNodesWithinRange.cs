/*
 * Rebuilds each node's Connections as every other node within ConnectionRange, replacing any
 * earlier list; because distance is symmetric, links always come in pairs.
 */
using Hackeon.Models;
using System.Linq;
using UnityEngine;

namespace Hackeon.Service.Mutators
{
    public class ConnectNodesWithinRange : IMutator<Level>
    {
        void IMutator<Level>.Mutate(Level mutable)
        {
            // Comparing squares avoids square roots: a range of 15 gives 225, so distances of 14
            // (196) and exactly 15 both link.
            var rangeSqr = MutatorParams.ConnectionRange * MutatorParams.ConnectionRange;

            foreach (var node in mutable.Nodes)
            {
                var withDists = from other in mutable.Nodes
                                where !ReferenceEquals(node, other)
                                let diff = other.Position - node.Position
                                select new {other, diff};

                var nearby = from a in withDists
                             let distSqr = a.diff.sqrMagnitude
                             where distSqr <= rangeSqr
                             select a.other;

                node.Connections = nearby.ToList();
            }
        }
    }
}
