/*
 * Shows one Node from the level model as a scene object and serves as the item type for a
 * ListAdapter of Nodes. The adapter hands each component its Node through PopulateFromData, which
 * places the object at the node's position, shows or hides it by state and gives the
 * NodeIconComponent the same Node. The glow colour comes from the state, and the goal colour
 * replaces it for the goal node. Invalidate runs the same refresh again once the Node has changed,
 * so the adapter must have given it data first.
 */
namespace Hackeon.Components
{
    using Hackeon.Models;

    using DalmeLio.Unity;
    using DalmeLio.Unity.Adapters;
    using DalmeLio.Unity.Attributes;

    using UnityEngine;


    /// <summary>
    /// The node's icon label lives on a NodeIconComponent on this same object, which _icon refers
    /// to.
    /// </summary>
    [RequireComponent(typeof(NodeIconComponent))]
    public class NodeComponent : MonoBehaviour, IListAdapterItem<Node, NodeComponent>
    {
        public float VisibleRadius = 0.5f;

        [Required]
        public Color DiscoveredColor;

        [Required]
        public Color UndiscoveredColor;

        [Required]
        public Color HackingColor;

        [Required]
        public Color GoalColor;

        [Required]
        public NodeDragEffectComponent DragEffectPrefab;

        [Auto]
        protected NodeIconComponent _icon;

        [AutoFromChildren]
        protected ParticleSystem _glowParticles;

        ListAdapter<Node, NodeComponent> _adapter;

        Node _data;

        public void Awake()
        {
            this.ExecuteBootstrapAttributes();
        }

        public Node Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Keeps the adapter and the Node for later Invalidate calls, then draws everything from
        /// the new data.
        /// </summary>
        void IListAdapterItem<Node, NodeComponent>.PopulateFromData(ListAdapter<Node, NodeComponent> adapter, Node data)
        {
            _adapter = adapter;
            _data = data;
            this.PopulateFromData();
        }

        protected void PopulateFromData()
        {
            // The object is named after its position, so nodes at the same position share a name.
            name = _data.Position.ToString();
            transform.position = _data.Position;
            Color color = Color.white;
            switch (_data.State)
            {
                // A hidden node is deactivated, but its icon still gets the Node so it is current
                // if the node is shown later.
                case NodeState.Hidden:
                    this.gameObject.SetActive(false);
                    _icon.Data = _data;
                    break;
                case NodeState.Undiscovered:
                    this.gameObject.SetActive(true);
                    color = UndiscoveredColor;
                    _icon.Data = _data;
                    break;
                case NodeState.Discovered:
                    this.gameObject.SetActive(true);
                    color = DiscoveredColor;
                    _icon.Data = _data;
                    break;
                case NodeState.Hacking:
                    this.gameObject.SetActive(true);
                    color = HackingColor;
                    _icon.Data = _data;
                    break;
                default:
                    // Any other state, Hacking excepted, is passed to W; the object's active flag
                    // and the icon are left as they were, and the colour stays white unless the
                    // goal rule below applies.
                    this.W("Unhandled state type {0}.", System.Enum.GetName(typeof(NodeState), _data.State));
                    break;
            }

            // The goal colour wins over every state colour.
            if (_data.IsGoal)
            {
                color = GoalColor;
            }

            // The glow particle system is optional; Unity's bool check on the object skips it when
            // it is missing.
            if (_glowParticles)
            {
                _glowParticles.startColor = color;
            }
        }

        Node IListAdapterItem<Node, NodeComponent>.Data
        {
            get { return _data; }
        }

        void IListAdapterItem<Node, NodeComponent>.OnRecycling()
        {
        }

        public void Visit<TVisitCallback>(TVisitCallback callback)
        {
        }

        /// <summary>
        /// Reads the stored Node again, so a Node changed in place shows its new state; it needs
        /// PopulateFromData to have run first.
        /// </summary>
        public void Invalidate()
        {
            PopulateFromData();
        }
    }
}
