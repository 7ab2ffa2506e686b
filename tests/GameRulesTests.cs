/*
 * Tests for the rules under the game: mutators that link nodes in range and prune links passing
 * near a third node, how node states spread along connections, the program list's
 * begin–update–complete–end cycle, the hack-time and watchtower-radius formulas, node suitability,
 * and point-to-line distances. Nodes come from At with no links and one core. A recording program
 * lets the tests assert the exact order of lifecycle calls.
 */
using System.Collections.Generic;
using System.Linq;
using Hackeon.Models;
using Hackeon.Programs;
using Hackeon.Service;
using Hackeon.Service.Mutators;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameRulesTests
    {
        /// <summary>
        /// Appends each lifecycle call's name to Calls as it happens. Setting Done makes IsComplete
        /// true, so the test decides on which update the program list sees it finish.
        /// </summary>
        class FakeProgram : IProgram
        {
            public readonly List<string> Calls = new List<string>();
            public bool Done;

            public FakeProgram(Node node) { Node = node; }
            public Node Node { get; private set; }
            public bool IsComplete { get { return Done; } }
            public void Begin() { Calls.Add("Begin"); }
            public void Update() { Calls.Add("Update"); }
            public void Completed() { Calls.Add("Completed"); }
            public void End() { Calls.Add("End"); }
        }

        /// <summary>
        /// Builds an unlinked one-core node on the z = 0 plane, Hidden unless told otherwise; tests
        /// change Cores afterwards where a formula depends on it.
        /// </summary>
        static Node At(float x, float y, NodeState state = NodeState.Hidden)
        {
            return new Node { Position = new Vector3(x, y, 0), State = state, Connections = new List<Node>(), Cores = 1 };
        }

        [Fact]
        public void MutatorsLinkNodesWithinRangeAndDropLinksThatPassNearAThirdNode()
        {
            // a–b and b–c are about 7.07 apart, a–c is 14, and far is 26 from its nearest node.
            // Linking a to both b and c while far stays alone puts the link range at 14 or more
            // and under 26.
            Node a = At(0, 0), b = At(7, 1), c = At(14, 0), far = At(40, 0);
            var level = new Level { Nodes = new List<Node> { a, b, c, far } };

            new IMutator<Level>[] { new ConnectNodesWithinRange() }.Apply(level);
            Assert.Equal(new[] { b, c }, a.Connections);
            Assert.Empty(far.Connections);

            // b sits 1 unit off the a–c segment, so that link is dropped at both ends. a–b and b–c
            // pass near no third node and stay.
            new IMutator<Level>[] { new RemoveObstructedNodeConnections() }.Apply(level);
            Assert.Equal(new[] { b }, a.Connections);
            Assert.Equal(new[] { a, c }, b.Connections);
            // This is false although a and b lie on their own segment at distance 0, so a link's
            // own endpoints are not counted. c is about 7.07 from b, beyond 5.
            Assert.False(RemoveObstructedNodeConnections.IsObstructed(a, b, level.Nodes, 5f));
        }

        [Fact]
        public void DiscoverUpgradesAndComputeStateFollowsTheNeighbours()
        {
            Node a = At(0, 0), b = At(1, 0, NodeState.Hacking), c = At(2, 0);
            a.Connections.AddRange(new[] { b, c });
            c.Connections.Add(a);

            // Discover makes a Discovered and lifts c from Hidden to Undiscovered, but b keeps
            // Hacking: UpgradeTo only moves a state upward, as the Discovered-against-Hidden check
            // shows.
            a.Discover();
            Assert.Equal(NodeState.Discovered, a.State);
            Assert.Equal(NodeState.Hacking, b.State);
            Assert.Equal(NodeState.Undiscovered, c.State);
            Assert.Equal(NodeState.Discovered, NodeState.Discovered.UpgradeTo(NodeState.Hidden));

            // ComputeState derives c from its neighbour a: Undiscovered while a is Discovered,
            // Hidden once a drops. b has no links and still reports its own Hacking.
            Assert.Equal(NodeState.Undiscovered, c.ComputeState());
            a.State = NodeState.Undiscovered;
            Assert.Equal(NodeState.Hidden, c.ComputeState());
            Assert.Equal(NodeState.Hacking, b.ComputeState());
        }

        [Fact]
        public void ProgramListRunsCompletesAndCancelsPrograms()
        {
            Node a = At(0, 0), b = At(1, 0);
            IList<IProgram> programs = new List<IProgram>();
            FakeProgram first = new FakeProgram(a), second = new FakeProgram(b);

            // Start runs Begin. A node with a program is no longer available, and ForNode returns
            // only that node's programs.
            programs.Start(first);
            programs.Start(second);
            Assert.False(programs.IsNodeAvailable(a));
            Assert.True(programs.IsNodeAvailable(At(2, 0)));
            Assert.Equal(new[] { first }, programs.ForNode(a));

            first.Done = true;
            // One UpdateAll updates both programs. first, now complete, then gets Completed and
            // End and leaves the list, while second only gets Update.
            programs.UpdateAll();
            Assert.Equal(new[] { "Begin", "Update", "Completed", "End" }, first.Calls);
            Assert.Equal(new IProgram[] { second }, programs);

            // Cancelling calls End without Completed and empties the list.
            programs.CancelForNode(b);
            Assert.Equal(new[] { "Begin", "Update", "End" }, second.Calls);
            Assert.Empty(programs);
        }

        [Fact]
        public void HackTimeRadiusAndSuitabilityFollowTheNodes()
        {
            Node attacker = At(0, 0, NodeState.Discovered), defender = At(1, 0);
            attacker.Cores = 2;
            defender.Cores = 6;
            var level = new Level { Nodes = new List<Node> { attacker, defender } };

            // 10.5 ties the formula to these core counts (2 against 6) and to Params.HackBaseTime;
            // changing either moves it.
            Assert.Equal(10.5f, HackProgram.ComputeHackTime(attacker, defender, Params.HackBaseTime));
            // 2 cores give 7. Set against the Cores * Params.WatchtowerRadiusPerCore check in G3,
            // that is 3.5 per core.
            Assert.Equal(7f, WatchtowerProgram.ComputeWatchtowerRadius(attacker));

            // A Discovered node with no program may hack, and a Hidden one may not host a
            // watchtower. Once any program runs on the node, neither program is allowed there.
            Assert.True(HackProgram.IsNodeSuitable(level, attacker));
            Assert.False(WatchtowerProgram.IsNodeSuitable(level, defender));
            level.Programs.Add(new FakeProgram(attacker));
            Assert.False(HackProgram.IsNodeSuitable(level, attacker));
            Assert.False(WatchtowerProgram.IsNodeSuitable(level, attacker));
        }

        [Fact]
        public void GeometryMeasuresToTheLineAndTheSegment()
        {
            Vector3 v = Vector3.zero, w = new Vector3(10, 0, 0);

            // DistanceToRay measures to the infinite line, so (20,3,0), past w, is still 3 away.
            // The segment version clamps to the ends, giving the 3–4–5 distance to v or w. It
            // treats a segment from v to v as a point.
            Assert.Equal(3f, Geometry.DistanceToRay(v, w, new Vector3(20, 3, 0)), 4);
            Assert.Equal(3f, Geometry.DistanceToLineSegment(v, w, new Vector3(5, 3, 0)), 4);
            Assert.Equal(5f, Geometry.DistanceToLineSegment(v, w, new Vector3(-3, 4, 0)), 4);
            Assert.Equal(5f, Geometry.DistanceToLineSegment(v, w, new Vector3(13, 4, 0)), 4);
            Assert.Equal(5f, Geometry.DistanceToLineSegment(v, v, new Vector3(3, 4, 0)), 4);
        }
    }
}
