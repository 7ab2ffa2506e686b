/*
 * Turns a discovered node into a watchtower that reveals nodes around it for as long as it runs.
 * Begin puts the node into Hacking, passes every other node within the core-scaled radius through
 * UpgradeTo(Undiscovered), redraws those nodes and the connection lines, and spawns a ping effect
 * parented to the node. IsComplete is always false, so the program runs until cancelled. End
 * restores the node to Discovered, recomputes each in-range node's state with ComputeState and
 * recycles the ping.
 */
using Hackeon.Components;
using Hackeon.Models;
using Hackeon.Service.Mutators;
using DalmeLio.Unity;
using DalmeLio.Unity.Adapters;
using DalmeLio.Unity.UnityPatterns;
using System.Linq;
using UnityEngine;

namespace Hackeon.Programs
{
    public class WatchtowerProgram : IProgram
    {
        private readonly HackeonSceneAdapterComponent _scene;
        private readonly NodeComponent _node;
        private PingEffectComponent _pingEffect;

        #region Constructors

        public WatchtowerProgram(HackeonSceneAdapterComponent scene, NodeComponent node)
        {
            _scene = scene;
            _node = node;
        }

        #endregion

        #region IProgram Members

        Node IProgram.Node
        {
            get { return _node.Data; }
        }

        void IProgram.Begin()
        {
            _node.Data.State = NodeState.Hacking;
            _node.Invalidate();

            foreach (var n in ComputeRangeNodes(_scene.LevelData, _node.Data))
            {
                n.State = n.State.UpgradeTo(NodeState.Undiscovered);
                _scene.NodeListAdapter.InvalidateListItem(n);
            }

            _scene.NodeConnectionsAdapter.Invalidate();

            _pingEffect =
                _scene.PingEffectPrefab.Spawn()
                      .Parent(_node)
                      .Position(_node.transform.position);
            _pingEffect.Radius = ComputeWatchtowerRadius(_node.Data);

            _scene.AudioManager.audio.PlayOneShot(_scene.AudioManager.StartWatchtowerSound);
        }

        /// <summary>
        /// Nothing advances per frame; everything is set up once in Begin and undone in End.
        /// </summary>
        void IProgram.Update() {}

        bool IProgram.IsComplete
        {
            get { return false; }
        }

        void IProgram.Completed() {}

        void IProgram.End()
        {
            _node.Data.State = NodeState.Discovered;
            _scene.NodeListAdapter.InvalidateListItem(_node.Data);

            foreach (var n in ComputeRangeNodes(_scene.LevelData, _node.Data))
            {
                n.State = n.ComputeState();
                _scene.NodeListAdapter.InvalidateListItem(n);
            }

            _scene.NodeConnectionsAdapter.Invalidate();

            _pingEffect.Recycle();
            _pingEffect = null;
        }

        #endregion

        #region Module methods

        public static bool IsNodeSuitable(Level level, Node node)
        {
            return node.State == NodeState.Discovered && level.Programs.IsNodeAvailable(node);
        }

        public static float ComputeWatchtowerRadius(Node node)
        {
            // Radius grows linearly with cores: with 4 cores and a per-core value of 5, the radius
            // is 20.
            return node.Cores * Params.WatchtowerRadiusPerCore;
        }

        #endregion

        /// <summary>
        /// Lazily yields every other node whose distance is strictly below the radius; End re-runs
        /// it and reaches the same nodes as Begin only while positions and cores are unchanged.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Node> ComputeRangeNodes(Level level, Node node)
        {
            var radius = ComputeWatchtowerRadius(node);

            return
                level.Nodes.Where(n => !ReferenceEquals(n, node))
                     .Select(n => new {n, dist = Vector3.Distance(n.Position, node.Position)})
                     .Where(a => a.dist < radius)
                     .Select(a => a.n);
        }
    }
}
