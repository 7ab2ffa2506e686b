/*
 * Default activity, opened by the scene adapter at startup, that turns mouse input into camera and
 * node actions. A left-button drag that starts on a node accepted by HackProgram.IsNodeSuitable
 * opens DragNodeActivity. Right and middle drags orbit and pan the camera, and the wheel zooms. A
 * left click focuses a node and a right click cancels its programs. Every camera action is skipped
 * when the scene has no CameraAnimator.
 */
using Hackeon.Components;
using Hackeon.Models;
using Hackeon.Programs;
using DalmeLio.Unity;
using DalmeLio.Unity.Activities;
using DalmeLio.Unity.UI;
using UnityEngine;

namespace Hackeon.UI.Activities
{
    public class RootActivity : HackeonActivity
    {
        public RootActivity(ActivityController<HackeonSceneAdapterComponent> activityController)
            : base(activityController)
        {

        }

        protected override void OnOpened()
        {
            base.OnOpened();

            var startNode = LevelData.StartNode;
            // CameraAnimator is filled from the scene and may be absent; Unity's bool test on the
            // component is false for a missing one.
            if (CameraAnimator && startNode != null)
            {
                CameraAnimator
                    .SetFocus(NodeListAdapter.GetComponentForData(startNode).transform)
                    .SetRangeWithYOffset(15, 0);
            }
        }

        protected override void OnMouseDragStart(int button, Vector3 dragStart, Vector3 thisDelta)
        {
            base.OnMouseDragStart(button, dragStart, thisDelta);

            if (button == 0)
            {
                // Uses the press position rather than the current mouse position, so the drag
                // belongs to the node under the cursor when the button went down.
                var node = Camera.GetComponentAtScreenXy<NodeComponent>(dragStart);
                if (node && HackProgram.IsNodeSuitable(LevelData, node.Data))
                {
                    new DragNodeActivity(Controller, node).Open();
                }
            }
        }

        protected override void OnMouseDragging(int button, Vector3 dragStart, Vector3 thisDelta, Vector3 totalDelta)
        {
            base.OnMouseDragging(button, dragStart, thisDelta, totalDelta);

            if (button == 1)
            {
                if (CameraAnimator)
                {
                    // Negated and scaled, so a frame delta of (10, 0) orbits by (-2, 0).
                    var v = -thisDelta * 0.2f;
                    CameraAnimator.Orbit(v.x, v.y);
                }
            }
            else if (button == 2)
            {
                if (CameraAnimator)
                {
                    // Uses a smaller scale than orbiting, so a (10, 0) delta pans by (-1, 0).
                    CameraAnimator.PanInScreenSpace(-thisDelta * 0.1f);
                }
            }
        }

        protected override void OnMouseWheelForward()
        {
            base.OnMouseWheelForward();
            // This factor and 10/9 below are reciprocals, so a range of 15 goes to 13.5 after one
            // forward step and back to 15 after one back step.
            if (CameraAnimator) CameraAnimator.AdjustRangeByFactor(0.9f);
        }

        protected override void OnMouseWheelBack()
        {
            base.OnMouseWheelBack();
            if (CameraAnimator) CameraAnimator.AdjustRangeByFactor(10.0f/9.0f);
        }

        protected override void OnMouseButtonClick(int button)
        {
            base.OnMouseButtonClick(button);

            if (button == 0)
            {
                var node = Camera.GetComponentAtScreenXy<NodeComponent>(Input.MousePosition);
                if (node)
                {
                    if (CameraAnimator) CameraAnimator.PanToFocus(node.transform.position);
                    PlayAudioClip(AudioManager.NodeClickSound);
                }
            }
            else if (button == 1)
            {
                var node = Camera.GetComponentAtScreenXy<NodeComponent>(Input.MousePosition);
                if (node)
                {
                    // Stops whatever programs the level runs on the right-clicked node.
                    LevelData.Programs.CancelForNode(node.Data);
                    PlayAudioClip(AudioManager.TerminateProgramSound);
                }
            }
        }
    }
}
