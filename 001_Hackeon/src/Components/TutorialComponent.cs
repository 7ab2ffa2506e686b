/*
 * Runs a scripted tutorial that waits on the player's actions and shows floating hints. Start
 * waits half a second, takes the level's start node and its first connection, and then runs three
 * stages in order: hacking that neighbour, dragging it until a watchtower program is attached to
 * it, and a timed camera orbit that ends on a final prompt. Each stage polls game state once per
 * frame. Hint labels are spawned from a prefab and faded out once their condition passes.
 */
using System.Collections;
using UnityEngine;
using System.Linq;

using DalmeLio.Unity;
using DalmeLio.Unity.Attributes;
using DalmeLio.Unity.UnityPatterns;

using Hackeon.Models;
using Hackeon.Programs;
using Hackeon.UI.Activities;
using Hackeon.Components;

namespace Hackeon.Components {
	public class TutorialComponent : MonoBehaviour {
		[Required]
		public FloatingTextComponent FloatingTextPrefab;

		[AutoFromScene]
		protected HackeonSceneAdapterComponent _scene;

		public void Awake() {
			this.ExecuteBootstrapAttributes();
		}

		public IEnumerator Start() {
			yield return new WaitForSeconds(0.5f);

            var startNode = _scene.LevelData.StartNode;
            // First() throws if the start node has no connections, so the level must give it at
            // least one.
            var hackNode = _scene.LevelData.StartNode.Connections.First();

            yield return StartCoroutine(HackNodeC(startNode, hackNode));
            yield return StartCoroutine(WatchtowerNodeC(hackNode));
            yield return StartCoroutine(GoodLuckC(startNode, hackNode));
        }

        IEnumerator HackNodeC(Node startNode, Node hackNode) {
            var nodeComponent = _scene.NodeListAdapter.GetComponentForData(startNode);
            var hackNodeComponent = _scene.NodeListAdapter.GetComponentForData(hackNode);

            // All hints repeat until the target is Discovered, so a drag that ends without that
            // result runs the instructions again.
            while (hackNode.State != NodeState.Discovered) {
                // Hack program instructions

                if (!_scene.LevelData.Programs.IsNodeAvailable(startNode)) {
                    // Shown when the start node is not available for a new program, and the hint
                    // stays until the start node leaves the Hacking state.
                    var floatingText = FloatingTextPrefab.Spawn().Position(nodeComponent.transform.position);
                    floatingText.Text = "Right-click to cancel this program.";

                    while (startNode.State == NodeState.Hacking) yield return null;
                    floatingText.TurnOff();
                }

                // Drag node instructions

                var movingNodeText = FloatingTextPrefab.Spawn().Position(nodeComponent.transform.position);
                movingNodeText.Text = "This node is yours.  Drag it...";

                while (!IsDraggingNode(startNode)) yield return null;
                movingNodeText.TurnOff();

                // Drag start and drag end are found by polling IsDraggingNode once per frame. This
                // label marks the drop point at the target's position.
                var finishDragInstructionText = FloatingTextPrefab.Spawn().Position(hackNodeComponent.transform.position);
                finishDragInstructionText.Text = "...to here.";

                while (IsDraggingNode(startNode)) yield return null;
                finishDragInstructionText.TurnOff();

                // Only a drop that left a HackProgram targeting the node gets the camera focus and
                // the wait hint. Otherwise the outer loop checks Discovered again.
                if (IsHackingNode(hackNode)) {
                    _scene.CameraAnimator.SetFocus(hackNodeComponent).SetRange(25);

                    var hackWaitingText = FloatingTextPrefab.Spawn().Position(hackNodeComponent.transform.position);
                    hackWaitingText.Text = "Wait for the hack to finish...";

                    while (IsHackingNode(hackNode)) yield return null;
                    hackWaitingText.TurnOff();
                }
            }
        }

        IEnumerator WatchtowerNodeC(Node node) {
            var nodeComponent = _scene.NodeListAdapter.GetComponentForData(node);

            // Loops until some program attached to the node is a WatchtowerProgram, repeating the
            // cancel and drag hints on each pass.
            while (!_scene.LevelData.Programs.ForNode(node).OfType<WatchtowerProgram>().Any()) {
                // Watchtower program instructions

                if (!_scene.LevelData.Programs.IsNodeAvailable(node)) {
                    var floatingText = FloatingTextPrefab.Spawn().Position(nodeComponent.transform.position);
                    floatingText.Text = "Right-click to cancel this program.";

                    while (node.State == NodeState.Hacking) yield return null;
                    floatingText.TurnOff();
                }

                // Move node

                var movingNodeInstructionText = FloatingTextPrefab.Spawn().Position(nodeComponent.transform.position);
                movingNodeInstructionText.Text = "You have captured this node!  Drag it...";

                while (!IsDraggingNode(node)) yield return null;
                movingNodeInstructionText.TurnOff();

                // Focuses on the captured node with range 55, larger than the 25 used during the
                // hack stage.
                _scene.CameraAnimator.SetFocus(nodeComponent).SetRange(55);

                var moveNodeToEdgeInstructionText = FloatingTextPrefab.Spawn().Position(nodeComponent.transform.position);
                moveNodeToEdgeInstructionText.Text = "...to the edge of the screen.";
                moveNodeToEdgeInstructionText.Scale = 2;

                while (IsDraggingNode(node)) yield return null;
                moveNodeToEdgeInstructionText.TurnOff();
            }
        }

        IEnumerator GoodLuckC(Node startNode, Node watchtowerNode) {
            var startNodeComponent = _scene.NodeListAdapter.GetComponentForData(startNode);
            var watchtowerNodeComponent = _scene.NodeListAdapter.GetComponentForData(watchtowerNode);

            var revealedNodesInstructionText = FloatingTextPrefab.Spawn().Position(watchtowerNodeComponent.transform.position);
            revealedNodesInstructionText.Text = "New nodes are revealed...";
            revealedNodesInstructionText.Scale = 2;

            // Both loops measure from one start time, so the camera orbits for 5 seconds under the
            // first text and 5 more under the second, 10 in total.
            var startTime = Time.time;
            while (Time.time - startTime < 5) {
                _scene.CameraAnimator.Orbit(0.1f, 0f);
                yield return null;
            }

            while (Time.time - startTime < 10) {
                // Set again on every frame of this phase, though the value never changes after the
                // first.
                revealedNodesInstructionText.Text = "...which may lead to your target!";
                _scene.CameraAnimator.Orbit(0.1f, 0f);
                yield return null;
            }

            revealedNodesInstructionText.TurnOff();
            
            _scene.CameraAnimator.SetFocus(startNodeComponent).SetRange(30);

            var goodLuckInstructionText = FloatingTextPrefab.Spawn().Position(startNodeComponent.transform.position);
			goodLuckInstructionText.Text = "Seek out the target node!";

			yield return new WaitForSeconds(5f);
			goodLuckInstructionText.TurnOff();
		}

		bool IsDraggingNode(Node node) {
			// Counts as dragging only while a DragNodeActivity is on top of the stack and holds
			// this exact node instance.
			var currentActivity = _scene.ActivityController.Stack.Current as DragNodeActivity;
			return currentActivity != null && ReferenceEquals(currentActivity.Node, node);
		}

		bool IsHackingNode(Node node) {
			// True while any HackProgram in the level targets this node instance, compared by
			// reference.
			return _scene.LevelData.Programs.OfType<HackProgram>().Any(p => ReferenceEquals(p.Target, node));
		}
	}
}
