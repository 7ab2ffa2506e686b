/*
 * Handles a drag that starts on a node. While dragging, if the pointer is inside the screen border
 * band and the node is suitable, the watchtower radius is shown; otherwise that preview is turned
 * off. On release the same test starts a watchtower; failing that, a hack starts on a connected
 * node under the pointer. The activity closes either way, and any effects it spawned are recycled
 * on deactivation.
 */
using Hackeon.Components;
using Hackeon.Models;
using Hackeon.Programs;
using DalmeLio.Unity;
using DalmeLio.Unity.Adapters;
using DalmeLio.Unity.UI;
using DalmeLio.Unity.UnityPatterns;
using UnityEngine;

namespace Hackeon.UI.Activities
{
    public class DragNodeActivity : HackeonActivity
    {
        /// <summary>
        /// Width of the screen border band, in inches; IsDraggingForWatchtower scales it by
        /// Context.DpiSafe to get pixels.
        /// </summary>
        public const float BorderEdgeWidthInches = 0.5f;
        private readonly NodeComponent _node;
        private NodeDragEffectComponent _dragEffect;
        private NodeRadiusComponent _radiusEffect;

        #region Constructors

        public DragNodeActivity(ActivityController<HackeonSceneAdapterComponent> activityController, NodeComponent node)
            : base(activityController)
        {
            _node = node;
        }

        #endregion

        #region Activity overrides

        protected override void OnActivated()
        {
            base.OnActivated();

            // Create drag effect
            _dragEffect = Context.NodePrefab.DragEffectPrefab.Spawn();
            _dragEffect.SetNode(_node);
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            // Either effect may never have been spawned, so each is checked first.
            if (_dragEffect)
            {
                _dragEffect.Clear();
                _dragEffect.Recycle();
            }

            if (_radiusEffect)
            {
                _radiusEffect.Clear();
                _radiusEffect.Recycle();
            }
        }

        protected override void OnMouseDragging(int button, Vector3 dragStart, Vector3 thisDelta, Vector3 totalDelta)
        {
            base.OnMouseDragging(button, dragStart, thisDelta, totalDelta);

            if (IsDraggingForWatchtower())
            {
                var radius = WatchtowerProgram.ComputeWatchtowerRadius(_node.Data);

                // The radius preview is spawned lazily on the first qualifying drag event and
                // reused afterwards; leaving the band only turns it off.
                if (!_radiusEffect)
                    _radiusEffect = Context.NodeRadiusPrefab.Spawn();
                _radiusEffect.SetData(Context.Camera, _node.transform.position, radius);
            }
            else if (_radiusEffect)
            {
                _radiusEffect.TurnOff();
            }
        }

        protected override void OnMouseDragEnd(int button, Vector3 dragStart, Vector3 thisDelta, Vector3 totalDelta)
        {
            base.OnMouseDragEnd(button, dragStart, thisDelta, totalDelta);

            if (IsDraggingForWatchtower())
            {
                var watchtower = new WatchtowerProgram(Context, _node);
                LevelData.Programs.Start(watchtower);
            }
            else
            {
                // Check if the mouse is over a node and whether that node's connections contain our node
                var target = Camera.GetComponentAtScreenXy<NodeComponent>(Input.MousePosition);
                // Only a node listed in this node's own Connections is hacked; releasing over
                // empty space or over an unlinked node starts nothing.
                if (target && _node.Data.Connections.Contains(target.Data))
                {
                    var hack = new HackProgram(Context, _node, target);
                    LevelData.Programs.Start(hack);
                }
            }

            // Runs whether or not a program started, so each drag ends this activity.
            Close();
        }

        #endregion

        #region Private members

        private bool IsDraggingForWatchtower()
        {
            var borderEdge = BorderEdgeWidthInches * Context.DpiSafe;
            // With a band of 100 pixels on a screen 1000 wide, x below 100 or at 900 and above
            // counts; the same holds vertically against the height.
            if (Input.MousePosition.x < borderEdge || Input.MousePosition.x >= Screen.width - borderEdge ||
                Input.MousePosition.y < borderEdge || Input.MousePosition.y >= Screen.height - borderEdge)
            {
                if (WatchtowerProgram.IsNodeSuitable(LevelData, _node.Data))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Properties

        public Node Node
        {
            get { return _node.Data; }
        }

        #endregion
    }
}
