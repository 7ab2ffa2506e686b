/*
 * Level generation pipeline whose order matters: nodes are created, linked within range, stripped
 * of obstructed links, then given a start and a goal.
 */
using Hackeon.Models;
using System.Collections.Generic;

namespace Hackeon.Service.Mutators
{
    public static class Mutators
    {
        public static readonly IEnumerable<IMutator<Level>> All = new IMutator<Level>[]{
            new CreateNodesWithinRadiusOfOrigin(),
            new ConnectNodesWithinRange(),
            new RemoveObstructedNodeConnections(),
            new InitialiseStartAndGoalNodes()
        };
    }
}
