/*
 * End-to-end tests that build the game through Host, step time with Wait, type input commands
 * through Execute and read the show text for node lines and sound names. Helpers turn a node into
 * its current screen pixel and script a full drag, so inputs follow wherever the camera has put
 * the node. Assertions check the level model, the running programs, the live lines by name, the
 * camera rig, the activity stack and the alpha of tutorial text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DalmeLio.Unity;
using Hackeon.Components;
using Hackeon.Models;
using Hackeon.Play;
using Hackeon.Programs;
using UnityEngine;
using Vectrosity;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's jobs, through Play's own scene and typed input. Seed 1, the default: the start
    /// node (8 cores) is linked to the goal, and hidden nodes lie within its watchtower radius.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Waits two seconds before any input, so each test starts from the scene as it stands
        /// after startup.
        /// </summary>
        static Host Start(bool tutorial = false)
        {
            var host = Host.Build(1, tutorial);
            host.Wait(2);
            return host;
        }

        /// <summary>
        /// Every line writes into one StringWriter, so the result holds the output of all commands
        /// in order.
        /// </summary>
        static string Do(Host host, params string[] lines)
        {
            var output = new StringWriter();
            foreach (var line in lines) host.Execute(line, output);
            return output.ToString();
        }

        /// <summary>
        /// Projects the node's component rather than the model position. It rounds to whole pixels
        /// with the invariant culture so the text parses back as command arguments, e.g. 512 384
        /// for the start node at the screen centre.
        /// </summary>
        static string At(Host host, Node node)
        {
            var p = host.MainCamera.WorldToScreenPoint(host.Adapter.NodeListAdapter.GetComponentForData(node).transform.position);
            return string.Format(CultureInfo.InvariantCulture, "{0:0} {1:0}", p.x, p.y);
        }

        /// <summary>
        /// Takes a 15 px diagonal step (about 21 px) before heading to the target. That is past the
        /// 10 px move that L1 shows still counting as a click, so the activity sees a real drag
        /// start.
        /// </summary>
        static void Drag(Host host, int button, string from, string to)
        {
            var start = from.Split(' ').Select(float.Parse).ToArray();
            Do(host, "down " + button + " " + from, "move " + (start[0] + 15) + " " + (start[1] + 15), "move " + to, "up " + button);
        }

        /// <summary>
        /// Returns the TextMesh alpha of the last floating text whose Text matches, or -1 when none
        /// exists. An absent hint is then not mistaken for one faded to 0.
        /// </summary>
        static float Alpha(string text)
        {
            return UnityEngine.Object.FindObjectsOfType(typeof(FloatingTextComponent)).Cast<FloatingTextComponent>()
                .Where(t => t.Text == text).Select(t => ((TextMesh)t.GetComponentInChildren(typeof(TextMesh))).color.a).LastOrDefault(-1f);
        }

        [Fact]
        public void G1_StartShowsTheLevelFromTheStartNode()
        {
            // Console.Error is swapped only around Build, so log lines written while the host
            // starts are captured and the runner's error stream comes back afterwards.
            var error = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            Log.SetImplementation(new Captured());
            var host = Start();
            Console.SetError(error);
            var level = host.Adapter.LevelData;
            var output = Do(host, "show");

            Assert.Contains("[Warning] Log has been written to before implmentation was set", log.ToString());
            Assert.Contains("[Log] Pushed activity Hackeon.UI.Activities.RootActivity.", log.ToString());
            // Each show line gives index, screen position, state and glow colour. The start node
            // sits at the centre 512 384, and its 8 cores appear as a label.
            Assert.Contains("node 0 at 512 384 Discovered glow " + Color.green, output);
            Assert.Contains("node 34 at 624 84 Undiscovered glow " + Color.gray, output);
            Assert.Contains("label \"8\"", output);
            // Only the start node is Discovered. Its direct links are Undiscovered, and every
            // other node is Hidden.
            Assert.All(level.Nodes, n => Assert.Equal(n == level.StartNode ? NodeState.Discovered : level.StartNode.Connections.Contains(n) ? NodeState.Undiscovered : NodeState.Hidden, n.State));
            // Each of the 50 nodes has its own component.
            Assert.Equal(50, level.Nodes.Select(host.Adapter.NodeListAdapter.GetComponentForData).Distinct().Count());
            // Hidden nodes keep their component, but its GameObject is inactive.
            Assert.All(level.Nodes, n => Assert.Equal(n.State != NodeState.Hidden, host.Adapter.NodeListAdapter.GetComponentForData(n).gameObject.activeSelf));
            // The connections line has one segment per link of the start node, the only links
            // drawn at this point.
            Assert.Equal(level.StartNode.Connections.Count, VectorLine.Live.Single(l => l.name == "Node Connections").Segments.Count());
            Assert.Equal("RootActivity", host.Adapter.ActivityController.Stack.ToString());
            Assert.Equal(level.StartNode.Position, host.Rig.FocusPoint);
        }

        [Fact]
        public void G2_DraggingOntoALinkedNodeHacksIt()
        {
            var host = Start();
            var level = host.Adapter.LevelData;
            var start = level.StartNode;
            var target = start.Connections.First(n => !n.IsGoal);

            // The move to 530 400 takes the press past the drag distance. While the button is
            // still held, the line named Line ends on the target node's position.
            Do(host, "down 0 " + At(host, start), "move 530 400", "move " + At(host, target));
            Assert.Equal(target.Position, VectorLine.Live.Single(l => l.name == "Line").points3[1]);
            Do(host, "up 0");
            // Releasing over a linked node starts exactly one HackProgram and marks the start node
            // Hacking.
            Assert.IsType<HackProgram>(Assert.Single(level.Programs));
            Assert.Equal(NodeState.Hacking, start.State);

            var hackLine = VectorLine.Live.Single(l => l.name == "Line");
            var drawn = Vector3.Distance(hackLine.points3[0], hackLine.points3[1]);
            var time = HackProgram.ComputeHackTime(start, target, Params.HackBaseTime);
            // 0.2 s before the hack time, the line has grown past its first length and the target
            // is still Undiscovered. The next 0.4 s passes the end.
            host.Wait(time - 0.2f);
            Assert.True(Vector3.Distance(hackLine.points3[0], hackLine.points3[1]) > drawn);
            Assert.Equal(NodeState.Undiscovered, target.State);
            host.Wait(0.4f);

            // On completion the program leaves the list, the start node returns to Discovered, the
            // target becomes Discovered and its neighbours' objects turn active.
            Assert.Empty(level.Programs);
            Assert.Equal(NodeState.Discovered, start.State);
            Assert.Equal(NodeState.Discovered, target.State);
            Assert.All(target.Connections, n => Assert.True(host.Adapter.NodeListAdapter.GetComponentForData(n).gameObject.activeSelf));
            Assert.Contains("sounds: hack success", Do(host, "show"));
            // Exactly one connection segment, the start–target link, takes the owned colour.
            var owned = host.Adapter.NodeConnectionsAdapter.LineColourOwned;
            Assert.Single(VectorLine.Live.Single(l => l.name == "Node Connections").Segments, s => s.Value == owned);
        }

        [Fact]
        public void G2_DragReleasedOnNoNodeOrAnUnlinkedNodeStartsNothing()
        {
            var host = Start();
            var level = host.Adapter.LevelData;
            // Six wheel-back steps widen the camera range so unlinked nodes come on screen; the
            // two-second wait lets the camera follow.
            Do(host, Enumerable.Repeat("wheel -1", 6).ToArray());
            host.Wait(2);
            // Skips node 0, the start node, and takes the first unlinked node in front of the
            // camera (z > 0) and inside the 1024×768 screen.
            var unlinked = level.Nodes.Skip(1).Select(n => new { n, p = host.MainCamera.WorldToScreenPoint(n.Position) })
                .First(a => !level.StartNode.Connections.Contains(a.n) && a.p.z > 0 && a.p.x > 0 && a.p.x < 1024 && a.p.y > 0 && a.p.y < 768).n;
            // The node is made Undiscovered and refreshed so its component shows. The raycast
            // check below proves a drop there lands on it, so no program starting is down to the
            // rules, not a missed target.
            unlinked.State = NodeState.Undiscovered;
            host.Adapter.NodeListAdapter.InvalidateListItem(unlinked);

            var screen = host.MainCamera.WorldToScreenPoint(unlinked.Position);
            Assert.Equal(unlinked, host.MainCamera.GetComponentAtScreenXy<NodeComponent>(screen).Data);

            // One drag ends on empty space and the other on the unlinked node. Neither starts a
            // program, and afterwards the drag activity is gone from the stack.
            Drag(host, 0, "512 384", "300 200");
            Drag(host, 0, "512 384", At(host, unlinked));

            Assert.Empty(level.Programs);
            Assert.Equal(NodeState.Discovered, level.StartNode.State);
            Assert.Equal("RootActivity", host.Adapter.ActivityController.Stack.ToString());
        }

        [Fact]
        public void G3_DraggingToTheScreenEdgeStartsAWatchtower()
        {
            var host = Start();
            var level = host.Adapter.LevelData;
            var start = level.StartNode;
            var radius = WatchtowerProgram.ComputeWatchtowerRadius(start);
            // Hidden nodes are split by the start node's radius so that both sides of the boundary
            // are checked.
            var hidden = level.Nodes.Where(n => n.State == NodeState.Hidden && Vector3.Distance(n.Position, start.Position) < radius).ToList();
            Assert.NotEmpty(hidden);
            var beyond = level.Nodes.Where(n => n.State == NodeState.Hidden && Vector3.Distance(n.Position, start.Position) >= radius).ToList();

            // Dragging to x = 20, near the left screen edge, starts a watchtower rather than a
            // hack. While the button is held, a Watchtower Radius circle is shown.
            Do(host, "down 0 512 384", "move 530 400", "move 20 384");
            var preview = VectorLine.Live.Single(l => l.name == "Watchtower Radius");
            Assert.Equal(start.Cores * Params.WatchtowerRadiusPerCore, Vector3.Distance(preview.points3[0], start.Position), 3);
            Do(host, "up 0");
            // After 30 s the watchtower is still the only program, and the start node stays
            // Hacking.
            host.Wait(30);

            Assert.IsType<WatchtowerProgram>(Assert.Single(level.Programs));
            Assert.Equal(NodeState.Hacking, start.State);
            // Only Hidden nodes inside the radius become Undiscovered and active; those at or
            // beyond it stay Hidden.
            Assert.All(hidden, n => Assert.Equal(NodeState.Undiscovered, n.State));
            Assert.All(beyond, n => Assert.Equal(NodeState.Hidden, n.State));
            Assert.All(hidden, n => Assert.True(host.Adapter.NodeListAdapter.GetComponentForData(n).gameObject.activeSelf));
            // Exactly one ping effect exists, placed on the start node, and the radius preview
            // line has been destroyed.
            var ping = (PingEffectComponent)Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(PingEffectComponent)));
            Assert.Equal(start.Position, ping.transform.position);
            Assert.DoesNotContain(VectorLine.Live, l => l.name == "Watchtower Radius");
            Assert.Contains("sounds: start watchtower", Do(host, "show"));
        }

        [Fact]
        public void G4_RightClickCancelsAHackAndAWatchtower()
        {
            var host = Start();
            var level = host.Adapter.LevelData;
            var start = level.StartNode;
            var target = start.Connections.First(n => !n.IsGoal);

            // Pressing and releasing the right button on the start node cancels its hack. After 20
            // s the target is still Undiscovered and the cancel sound is reported.
            Drag(host, 0, "512 384", At(host, target));
            Do(host, "down 1 512 384", "up 1");
            host.Wait(20);
            Assert.Empty(level.Programs);
            Assert.Equal(NodeState.Undiscovered, target.State);
            Assert.Equal(NodeState.Discovered, start.State);
            Assert.Contains("sounds: terminate program", Do(host, "show"));

            Drag(host, 0, "512 384", "20 384");
            // The nodes the watchtower revealed are the Undiscovered ones not linked to the start.
            // They are already revealed straight after the release.
            var revealed = level.Nodes.Where(n => n.State == NodeState.Undiscovered && !start.Connections.Contains(n)).ToList();
            Assert.NotEmpty(revealed);
            // Cancelling the watchtower hides those nodes again. The start node's own links stay
            // Undiscovered because their state still follows the Discovered start node. The ping
            // effect is removed.
            Do(host, "down 1 512 384", "up 1");
            Assert.Empty(level.Programs);
            Assert.All(revealed, n => Assert.Equal(NodeState.Hidden, n.State));
            Assert.All(start.Connections, n => Assert.Equal(NodeState.Undiscovered, n.State));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(PingEffectComponent)));
        }

        [Fact]
        public void G5_MouseMovesTheCameraRig()
        {
            var host = Start();
            var rig = host.Rig;
            // range is the rig's distance to its focus point, which orbiting must keep.
            var range = Vector3.Distance(rig.FocusPoint, rig.transform.position);

            var before = rig.transform.position;
            // A right-button drag orbits the rig around the focus: its position changes, but its
            // distance to the focus does not.
            Drag(host, 1, "300 300", "345 315");
            Assert.NotEqual(before, rig.transform.position);
            Assert.Equal(range, Vector3.Distance(rig.FocusPoint, rig.transform.position), 3);

            var focus = rig.FocusPoint;
            var right = rig.transform.right;
            // A middle-button drag pans: the focus shifts exactly two units against the rig's
            // right vector. The 15 px vertical part of the drag adds nothing.
            Drag(host, 2, "300 300", "335 315");
            Assert.Equal(focus - right * 2f, rig.FocusPoint);

            // After 3 s the camera is within 0.1 of the rig. One wheel step forward cuts the range
            // to 0.9 at once, but the camera only eases after it: it stays at least 0.1 from the
            // rig and at least 0.1 nearer than where it sat.
            host.Wait(3);
            var camera = host.MainCamera.transform;
            var settled = camera.position;
            Assert.True(Vector3.Distance(settled, rig.transform.position) < 0.1f);
            Do(host, "wheel 1");
            Assert.Equal(range * 0.9f, Vector3.Distance(rig.FocusPoint, rig.transform.position), 3);
            Assert.InRange(Vector3.Distance(camera.position, rig.transform.position), 0.1f, Vector3.Distance(settled, rig.transform.position) - 0.1f);
            // Wheel back undoes the 0.9 factor.
            Do(host, "wheel -1");
            Assert.Equal(range, Vector3.Distance(rig.FocusPoint, rig.transform.position), 3);

            var node = host.Adapter.LevelData.StartNode.Connections.First();
            // A click without a drag on a node moves the rig's focus to that node and plays the
            // node click sound.
            Do(host, "down 0 " + At(host, node), "up 0");
            Assert.Equal(node.Position, rig.FocusPoint);
            Assert.Contains("sounds: node click", Do(host, "show"));

            // With no camera animator, the same click still plays its sound.
            host.Adapter.CameraAnimator = null;
            host.Wait(3);
            Do(host, "down 0 " + At(host, node), "up 0");
            Assert.Contains("sounds: node click", Do(host, "show"));
        }

        [Fact]
        public void G6_HackingTheGoalPlaysTheWinEffect()
        {
            var host = Start();
            var level = host.Adapter.LevelData;
            Do(host, Enumerable.Repeat("wheel -1", 6).ToArray());
            host.Wait(2);
            // After the zoom-out, node 49, the last node and the goal, is on screen and shows the
            // goal tag and a magenta glow while Undiscovered.
            Assert.Contains("node 49 at " + At(host, level.GoalNode) + " Undiscovered goal glow " + Color.magenta, Do(host, "show"));

            // A direct drag hacks the goal. 0.1 s past the hack time, CompleteActivity sits over
            // the root.
            Drag(host, 0, "512 384", At(host, level.GoalNode));
            host.Wait(HackProgram.ComputeHackTime(level.StartNode, level.GoalNode, Params.HackBaseTime) + 0.1f);

            Assert.Equal("RootActivity > CompleteActivity", host.Adapter.ActivityController.Stack.ToString());
            Assert.Equal(level.GoalNode.Position, host.Rig.FocusPoint);
            // The win effect gains segments over time, with more drawn 3 s later, and each segment
            // starts at the goal. The rig keeps moving during the effect.
            var win = VectorLine.Live.Single(l => l.name == "Win Effect");
            var drawn = win.Segments.Count();
            var position = host.Rig.transform.position;
            host.Wait(3);
            Assert.True(win.Segments.Count() > drawn);
            Assert.All(win.Segments, s => Assert.Equal(level.GoalNode.Position, s.Key[0]));
            Assert.NotEqual(position, host.Rig.transform.position);
        }

        [Fact]
        public void G7_TutorialLeadsThroughAHackAndAWatchtower()
        {
            var host = Start(tutorial: true);
            var level = host.Adapter.LevelData;
            var start = level.StartNode;
            var hackNode = start.Connections.First();
            // Tutorial hints are floating texts: alpha 1 means shown, 0 means faded out.
            Assert.Equal(1f, Alpha("This node is yours.  Drag it..."));

            // Dragging to the edge starts a watchtower and begins fading the first hint. A second
            // later the follow-up hint is hidden and the cancel hint is up.
            Drag(host, 0, "512 384", "20 384");
            Assert.InRange(Alpha("This node is yours.  Drag it..."), 0.1f, 0.9f);
            host.Wait(1);
            Assert.Equal(0f, Alpha("...to here."));
            Assert.Equal(1f, Alpha("Right-click to cancel this program."));
            // A right click cancels the program, and the cancel hint fades out within a second.
            Do(host, "down 1 512 384", "up 1");
            host.Wait(1);
            Assert.Equal(0f, Alpha("Right-click to cancel this program."));

            // A hack brings up the wait hint. Three seconds after the hack ends, the capture hint
            // shows.
            Drag(host, 0, "512 384", At(host, hackNode));
            host.Wait(0.5f);
            Assert.Equal(1f, Alpha("Wait for the hack to finish..."));
            host.Wait(HackProgram.ComputeHackTime(start, hackNode, Params.HackBaseTime) + 3);
            Assert.Equal(1f, Alpha("You have captured this node!  Drag it..."));

            // Dragging from the captured node brings up the edge hint. Releasing at x = 1000
            // starts a watchtower there, and three hints then follow one another on 6, 5 and 6 s
            // waits until the last has faded.
            Do(host, "down 0 " + At(host, hackNode), "move 530 400");
            host.Wait(1);
            Assert.Equal(1f, Alpha("...to the edge of the screen."));
            Do(host, "move 1000 384", "up 0");
            host.Wait(1);
            Assert.Equal(1f, Alpha("New nodes are revealed..."));
            host.Wait(6);
            Assert.Equal(1f, Alpha("...which may lead to your target!"));
            host.Wait(5);
            Assert.Equal(1f, Alpha("Seek out the target node!"));
            host.Wait(6);
            Assert.Equal(0f, Alpha("Seek out the target node!"));
        }

        [Fact]
        public void G8_DebugGuiShowsTheActivityStack()
        {
            var host = Start();
            // Mid-drag, the debug GUI draws the activity stack as a label at the top-left (0, 0),
            // with DragNodeActivity above the root.
            Do(host, "down 0 512 384", "move 530 400");

            Assert.Contains(GUI.Labels, l => l.Value == "RootActivity > DragNodeActivity" && l.Key.x == 0 && l.Key.y == 0);
        }
    }
}
