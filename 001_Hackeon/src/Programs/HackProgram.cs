/*
 * Runs a timed hack from one node to a connected node. Begin stamps the start time, puts the
 * source node into Hacking and spawns the hack effect. Each Update turns elapsed time into a
 * progress fraction that drives the effect, and IsComplete turns true once that fraction reaches
 * 1. On completion the target is discovered, its neighbours and the connection lines are redrawn,
 * the goal is reported if it was hit, and a sound plays. End then returns the source to Discovered
 * whether the hack finished or was cancelled.
 */
using Hackeon.Components;
using Hackeon.Models;
using Hackeon.Service.Mutators;
using DalmeLio.Unity;
using DalmeLio.Unity.Adapters;
using DalmeLio.Unity.UnityPatterns;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Hackeon.Programs
{
    public class HackProgram : IProgram
    {
        private readonly HackeonSceneAdapterComponent _scene;
        private readonly NodeComponent _node;
        private readonly NodeComponent _otherNode;
        private readonly float _duration;
        private NodeHackEffectComponent _nodeHackEffect;
        private float _start;
        private float _progress;

        #region Constructors

        public HackProgram(HackeonSceneAdapterComponent scene, NodeComponent node, NodeComponent otherNode)
        {
            _scene = scene;
            _node = node;
            _otherNode = otherNode;

            _duration = ComputeHackTime(node.Data, otherNode.Data, Params.HackBaseTime);
        }

        #endregion

        #region IProgram Members

        Node IProgram.Node
        {
            get { return _node.Data; }
        }

        void IProgram.Begin()
        {
            _start = _scene.Time;
            _node.Data.State = NodeState.Hacking;
            _node.Invalidate();

            _nodeHackEffect = _scene.NodeHackEffectPrefab.Spawn();
            _nodeHackEffect.SetValues(_node.transform, _otherNode.transform, 0.0f, _node.VisibleRadius);
        }

        void IProgram.Update()
        {
            var elapsed = _scene.Time - _start;
            // Before the first Update _progress is 0, so IsComplete stays false; the value may
            // pass 1 on the final frame.
            _progress = elapsed / _duration;

            _nodeHackEffect.SetValues(_node.transform, _otherNode.transform, _progress, _node.VisibleRadius);
        }

        bool IProgram.IsComplete
        {
            get { return _progress >= 1.0f; }
        }

        void IProgram.Completed()
        {
            _otherNode.Data.Discover();
            _otherNode.Invalidate();

            foreach (var comp in _scene.NodeListAdapter.GetComponentsForDatas(_otherNode.Data.Connections))
            {
                comp.Invalidate();
            }

            _scene.NodeConnectionsAdapter.Invalidate();

            if (_otherNode.Data.IsGoal)
            {
                _scene.NotifyGoalHacked(_otherNode);
            }

            _scene.AudioManager.audio.PlayOneShot(_scene.AudioManager.HackSucccessSound);
        }

        void IProgram.End()
        {
            _node.Data.State = NodeState.Discovered;
            _node.Invalidate();

            // The effect is only cleared and recycled if Begin spawned it and it still exists.
            if (_nodeHackEffect)
            {
                _nodeHackEffect.Clear();
                _nodeHackEffect.Recycle();
            }
        }

        #endregion

        #region Module methods

        public static bool IsNodeSuitable(Level level, Node attacker)
        {
            return attacker.State == NodeState.Discovered && level.Programs.IsNodeAvailable(attacker);
        }

        public static float ComputeHackTime(Node attacker, Node defender, float baseHackTime)
        {
            // Time scales with the target's cores over the source's: with a base of 4, a 6-core
            // target and a 3-core source give 4 × 6 / 3 = 8.
            return baseHackTime * defender.Cores / attacker.Cores;
        }

        #endregion

        #region Properties

        public Node Target
        {
            get { return _otherNode.Data; }
        }

        #endregion
    }
}
