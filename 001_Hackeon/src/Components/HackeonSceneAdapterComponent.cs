/*
 * Sets up the hacking scene and drives it each frame. Start builds a Level from the inspector Seed
 * and lets the registered mutators fill it in. It then binds each node to a spawned NodeComponent,
 * gives the connections adapter the level and a node-to-component lookup, and opens the root
 * activity. Each frame it forwards Unity's Update, LateUpdate and OnGUI calls to the activity
 * controller and advances the level's programs. As the activity context, it exposes the level,
 * camera, prefabs and adapters that activities use.
 */
using System;
using Hackeon.Components;
using Hackeon.Models;
using Hackeon.Programs;
using Hackeon.Service.Mutators;
using Hackeon.UI.Activities;
using DalmeLio.Unity;
using DalmeLio.Unity.Activities;
using DalmeLio.Unity.Adapters;
using DalmeLio.Unity.Attributes;
using DalmeLio.Unity.Components;
using DalmeLio.Unity.UI;
using DalmeLio.Unity.UnityPatterns;
using UnityEngine;

namespace Hackeon.Components
{
    [RequireComponent(typeof (NodeConnectionsAdapterComponent))]
    public class HackeonSceneAdapterComponent : MonoBehaviour, IActivityContext
    {
        /// <summary>
        /// Null until Start runs, so LevelData returns null before then.
        /// </summary>
        private Level _level;
        /// <summary>
        /// Inspector value that Start copies into a one-element array for the level's Seed.
        /// </summary>
        public int Seed;

        /// <summary>
        /// One input instance per component, returned by Input to every activity.
        /// </summary>
        private readonly IInput _input = new StandardInput();

        [NonSerialized]
        [AutoFromScene]
        public CameraAnimatorComponent CameraAnimator;

        [NonSerialized]
        [AutoFromScene]
        public AudioManagerComponent AudioManager;

        [Required]
        public Camera Camera;

        [Required]
        public NodeComponent NodePrefab;

        [Required]
        public NodeHackEffectComponent NodeHackEffectPrefab;

        [Required]
        public NodeRadiusComponent NodeRadiusPrefab;

        [Required]
        public WinEffectComponent WinEffectPrefab;

        [Required]
        public PingEffectComponent PingEffectPrefab;

        [Auto]
        protected NodeConnectionsAdapterComponent _nodeConnectionsAdapterComponent;

        private ListAdapter<Node, NodeComponent> _nodeListAdapter;
        public Level LevelData { get { return _level; } }

        private ActivityController<HackeonSceneAdapterComponent> _controller;

        /// <summary>
        /// Unity calls this before Start, and Start dereferences the [Auto] field
        /// _nodeConnectionsAdapterComponent, which nothing in this class assigns.
        /// </summary>
        public void Awake()
        {
            Log.SetImplementation(new UnityLog());
            this.ExecuteBootstrapAttributes();
        }

        public void Start()
        {
            _level = new Level
            {
                Seed = new[]{Seed}
            };

            // The mutators fill in the level before anything reads _level.Nodes, because the list
            // adapter below is built from that collection.
            Mutators.All.Apply(_level);

            // Binds each Node in _level.Nodes to a NodeComponent made by spawning NodePrefab.
            _nodeListAdapter = new ListAdapter<Node, NodeComponent>(transform, _level.Nodes, () => NodePrefab.Spawn());
            _controller = new ActivityController<HackeonSceneAdapterComponent>(this);
            // The lambda reads the _nodeListAdapter field when it is called, so connections
            // resolve nodes to the components created just above.
            _nodeConnectionsAdapterComponent.SetData(_level, d => _nodeListAdapter.GetComponentForData(d));
            // Opened last because RootActivity.OnOpened looks up the start node's component
            // through NodeListAdapter, which has to exist by then.
            new RootActivity(_controller).Open();
        }

        public void Update()
        {
            // Activities handle this frame's input before the level's programs advance.
            _controller.Update();
            _level.Programs.UpdateAll();
        }

        public void LateUpdate()
        {
            _controller.LateUpdate();
        }

        public void OnGUI()
        {
            _controller.OnGUI();
        }

        public IInput Input { get { return _input; } }

        public ActivityController<HackeonSceneAdapterComponent> ActivityController { get { return _controller; } }

        public ListAdapter<Node, NodeComponent> NodeListAdapter { get { return _nodeListAdapter; } }

        /// <summary>
        /// Fully qualified because inside this class the name Time refers to this property.
        /// </summary>
        public float Time { get { return UnityEngine.Time.time; } }

        public NodeConnectionsAdapterComponent NodeConnectionsAdapter { get { return _nodeConnectionsAdapterComponent; } }

        public float DpiSafe { get { return ScreenHelpers.DpiSafe; } }

        /// <summary>
        /// Plays the win effect at the goal node's position, then switches to the completion
        /// activity for that node.
        /// </summary>
        public void NotifyGoalHacked(NodeComponent goalNode)
        {
            var fx = WinEffectPrefab
                .Spawn()
                .Position(goalNode.transform.position);
            fx.TurnOn();

            new CompleteActivity(_controller, goalNode).Open();
        }
    }
}
