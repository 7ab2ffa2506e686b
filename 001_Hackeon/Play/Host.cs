/*
 * Builds a small game scene in code, then drives it from text commands one frame at a time and
 * prints a text picture of what it shows. Build resets the scene and sets a fixed screen. It wires
 * the adapter, cameras, audio manager and prefabs under a root that stays inactive until
 * everything is set. Execute parses a line, sets mouse or wheel state through Input and runs a
 * frame. Wait runs several frames, and Show reads back labels, visible nodes, drawn lines, pings,
 * floating texts, the camera and the sounds played. The engine's static classes (Scene, Input,
 * Screen, GUI) hold the live state, not the Host.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DalmeLio.Unity.Components;
using Hackeon.Components;
using UnityEngine;
using Vectrosity;

namespace Hackeon.Play
{
    /// <summary>
    /// Does the engine's part for the game and no more: builds the objects that the scene would
    /// hold, runs the frame loop, takes typed mouse input and prints what the screen shows.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// Seconds per simulated frame; every RunFrame call here passes it, so "wait 1" runs 20
        /// frames.
        /// </summary>
        public const float FrameTime = 0.05f;

        /// <summary>
        /// Count of numeric arguments each command needs; a command word that is not a key, or a
        /// line with a different count, is rejected.
        /// </summary>
        static readonly Dictionary<string, int> Arity = new Dictionary<string, int>
        {
            { "down", 3 }, { "move", 2 }, { "up", 1 }, { "wheel", 1 }, { "wait", 1 }, { "show", 0 }
        };

        /// <summary>
        /// Set by Build; Show reads Adapter, MainCamera, Rig and Audio.
        /// </summary>
        public HackeonSceneAdapterComponent Adapter { get; private set; }
        public Camera MainCamera { get; private set; }
        public CameraAnimatorComponent Rig { get; private set; }
        public AudioSource Audio { get; private set; }

        /// <summary>
        /// The scene as a scene file would hold it, on a 1024 x 768 screen at 96 dpi; the scene is
        /// activated whole, so Awake finds every object, and one frame runs so that it starts.
        /// </summary>
        public static Host Build(int seed, bool tutorial)
        {
            Scene.Reset();
            // The camera's projection and Show's on-screen test both use this 1024 x 768 size.
            Screen.width = 1024;
            Screen.height = 768;
            Screen.dpi = 96;

            var host = new Host();
            var root = new GameObject("Scene");
            // Kept inactive while children are added and wired, so no component starts with its
            // references unset; it is activated only at the end.
            root.SetActive(false);
            // One material is shared by the connections adapter and every line-drawing prefab
            // below.
            var material = new Material("Line");

            var adapter = Child<HackeonSceneAdapterComponent>(root, "Scene Adapter");
            adapter.Seed = seed;
            // The connections adapter is fetched from the scene adapter's own object, not added
            // here.
            adapter.GetComponent<NodeConnectionsAdapterComponent>().LineMaterial = material;

            host.MainCamera = Child<Camera>(root, "Main Camera");
            // Camera.main finds the camera by this tag.
            host.MainCamera.tag = "MainCamera";
            // With the default rotation the camera looks along +z, so objects near the origin lie
            // 100 units in front of it.
            host.MainCamera.transform.position = new Vector3(0, 0, -100);
            adapter.Camera = host.MainCamera;

            host.Rig = Child<CameraAnimatorComponent>(root, "Camera Rig");
            // The rig's own camera is switched off and the rig drives MainCamera instead, starting
            // from its position.
            host.Rig.camera.enabled = false;
            host.Rig.Camera = host.MainCamera;
            host.Rig.transform.position = host.MainCamera.transform.position;

            var audio = Child<AudioManagerComponent>(root, "Audio Manager");
            // Clips are named so that Show can list the played sounds by name.
            audio.NodeClickSound = new AudioClip { name = "node click" };
            audio.HackSucccessSound = new AudioClip { name = "hack success" };
            audio.StartWatchtowerSound = new AudioClip { name = "start watchtower" };
            audio.TerminateProgramSound = new AudioClip { name = "terminate program" };
            host.Audio = audio.audio;

            var node = Prefab<NodeComponent>("Node");
            // The collider matches the node's visible radius, so a click's ray cast hits what is
            // drawn.
            node.gameObject.AddComponent<SphereCollider>().radius = node.VisibleRadius;
            // Show reads this child's startColor as the node's glow.
            PrefabChild<ParticleSystem>(node, "Glow");
            node.DiscoveredColor = Color.green;
            node.UndiscoveredColor = Color.gray;
            node.HackingColor = Color.red;
            node.GoalColor = Color.magenta;
            node.DragEffectPrefab = Prefab<NodeDragEffectComponent>("Node Drag Effect");
            adapter.NodePrefab = node;

            adapter.NodeHackEffectPrefab = Prefab<NodeHackEffectComponent>("Node Hack Effect");
            adapter.NodeHackEffectPrefab.LineMaterial = material;
            adapter.NodeRadiusPrefab = Prefab<NodeRadiusComponent>("Node Radius");
            adapter.NodeRadiusPrefab.LineMaterial = material;
            adapter.WinEffectPrefab = Prefab<WinEffectComponent>("Win Effect");
            adapter.WinEffectPrefab.LineMaterial = material;
            adapter.WinEffectPrefab.LineColours = new[] { Color.magenta, Color.cyan, Color.yellow };
            adapter.PingEffectPrefab = Prefab<PingEffectComponent>("Ping Effect");
            // Show reads startSize from a ParticleSystem on the ping's own object.
            adapter.PingEffectPrefab.gameObject.AddComponent<ParticleSystem>();

            Child<DebugGUIComponent>(root, "Debug GUI");
            // Floating texts exist only in the tutorial; Show reads their alpha from the TextMesh
            // child.
            if (tutorial)
            {
                var text = Prefab<FloatingTextComponent>("Floating Text");
                PrefabChild<TextMesh>(text, "Text");
                Child<TutorialComponent>(root, "Tutorial").FloatingTextPrefab = text;
            }

            host.Adapter = adapter;
            root.SetActive(true);
            Scene.RunFrame(FrameTime);
            return host;
        }

        static T Child<T>(GameObject root, string name) where T : Component
        {
            var gameObject = new GameObject(name);
            // Parented under the inactive root, so the new object stays inactive until the root is
            // activated.
            gameObject.transform.parent = root.transform;
            return gameObject.AddComponent<T>();
        }

        static T Prefab<T>(string name) where T : Component
        {
            return GameObject.CreatePrefab(name).AddComponent<T>();
        }

        static T PrefabChild<T>(Component prefab, string name) where T : Component
        {
            var gameObject = new GameObject(name);
            // Parented under the prefab so GetComponentInChildren on it finds the part, as Show
            // needs for Glow and Text.
            gameObject.transform.parent = prefab.transform;
            return gameObject.AddComponent<T>();
        }

        /// <summary>
        /// One command: down B X Y, move X Y, up B, wheel N or wait S run frames; show prints the
        /// screen. A line that cannot be read gets a one-line complaint.
        /// </summary>
        public void Execute(string line, TextWriter output)
        {
            // Spaces and tabs both separate words, and repeated separators make no empty words; a
            // blank line does nothing.
            var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;

            int arity;
            float[] numbers;
            // Rejects an unknown word, a wrong argument count, a number that does not parse, and a
            // button that is not a whole number from 0 to 4 (the five slots Input keeps). For
            // example, "down 1.5 10 10" fails because 1.5 % 1 is 0.5, and "down 5 0 0" fails on
            // range.
            if (!Arity.TryGetValue(parts[0], out arity) || parts.Length - 1 != arity || !TryNumbers(parts, out numbers)
                || ((parts[0] == "down" || parts[0] == "up") && (numbers[0] < 0 || numbers[0] > 4 || numbers[0] % 1 != 0)))
            {
                output.WriteLine("Cannot read \"{0}\": try down B X Y, move X Y, up B, wheel N, wait S or show.", line.Trim());
                return;
            }

            switch (parts[0])
            {
                case "down":
                    // The position is set before the press, so the frame that sees the press also
                    // sees the new position.
                    Input.SetMousePosition(new Vector3(numbers[1], numbers[2]));
                    Input.PressMouseButton((int)numbers[0]);
                    break;
                case "move":
                    Input.SetMousePosition(new Vector3(numbers[0], numbers[1]));
                    break;
                case "up":
                    Input.ReleaseMouseButton((int)numbers[0]);
                    break;
                case "wheel":
                    Input.SetScrollWheel(numbers[0]);
                    break;
                case "wait":
                    Wait(numbers[0]);
                    // wait and show return early; down, move, up and wheel each run exactly one
                    // frame after setting input.
                    return;
                case "show":
                    Show(output);
                    return;
            }
            Scene.RunFrame(FrameTime);
        }

        /// <summary>
        /// Parses with the invariant culture, so "0.5" reads the same under any locale. Returns
        /// false at the first bad token.
        /// </summary>
        static bool TryNumbers(string[] parts, out float[] numbers)
        {
            numbers = new float[parts.Length - 1];
            for (var i = 1; i < parts.Length; i++)
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i - 1])) return false;
            return true;
        }

        public void Wait(float seconds)
        {
            // The 1e-4 absorbs float error: 0.1 / 0.05 can come out a hair above 2, which would
            // otherwise give 3 frames. 0.12 gives 2.4, so 3 frames; zero or negative seconds run
            // none.
            for (var frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4); frames > 0; frames--)
                Scene.RunFrame(FrameTime);
        }

        /// <summary>
        /// The labels drawn, the nodes on screen, the live lines, the ping effects, the floating
        /// texts, the camera and the sounds played since the last show.
        /// </summary>
        public void Show(TextWriter output)
        {
            foreach (var label in GUI.Labels)
                output.WriteLine("label \"{0}\" at {1:0} {2:0}", label.Value, label.Key.x, label.Key.y);

            // The index printed for a node is its position in LevelData.Nodes.
            var nodes = Adapter.LevelData.Nodes;
            for (var i = 0; i < nodes.Count; i++)
            {
                var component = Adapter.NodeListAdapter.GetComponentForData(nodes[i]);
                var screen = MainCamera.WorldToScreenPoint(component.transform.position);
                // Skips nodes that are inactive, behind the camera (z at or below 0) or outside
                // the pixel rectangle; x equal to Screen.width counts as off screen.
                if (!component.gameObject.activeInHierarchy || screen.z <= 0 || screen.x < 0 || screen.y < 0 || screen.x >= Screen.width || screen.y >= Screen.height)
                    continue;
                var glow = (ParticleSystem)component.GetComponentInChildren(typeof(ParticleSystem));
                output.WriteLine("node {0} at {1:0} {2:0} {3}{4} glow {5}", i, screen.x, screen.y, nodes[i].State, nodes[i].IsGoal ? " goal" : "", glow.startColor);
            }

            foreach (var line in VectorLine.Live.Where(l => l.drawn))
            {
                // Copied to an array because the segments are counted and then walked.
                var segments = line.Segments.ToArray();
                output.WriteLine("line \"{0}\" with {1} segments", line.name, segments.Length);
                foreach (var segment in segments)
                    output.WriteLine("  {0} to {1} {2}", segment.Key[0], segment.Key[1], segment.Value);
            }

            foreach (PingEffectComponent ping in UnityEngine.Object.FindObjectsOfType(typeof(PingEffectComponent)))
            {
                var screen = MainCamera.WorldToScreenPoint(ping.transform.position);
                output.WriteLine("ping at {0:0} {1:0} size {2}", screen.x, screen.y, ping.GetComponent<ParticleSystem>().startSize);
            }

            foreach (FloatingTextComponent text in UnityEngine.Object.FindObjectsOfType(typeof(FloatingTextComponent)))
                output.WriteLine("text \"{0}\" alpha {1:0.00}", text.Text, text.GetComponentInChildren(typeof(TextMesh)) is TextMesh mesh ? mesh.color.a : 0);

            var camera = MainCamera.transform;
            // The printed look-at point is the camera's position plus its forward times its
            // distance to the rig's focus point. It equals the focus point only when the camera
            // faces it.
            var range = (Rig.FocusPoint - camera.position).magnitude;
            output.WriteLine("camera at {0} looking at {1}", camera.position, camera.position + camera.forward * range);

            output.WriteLine("sounds: {0}", Audio.PlayedClips.Count == 0 ? "none" : string.Join(", ", Audio.PlayedClips.Select(c => c.name)));
            Audio.PlayedClips.Clear();
        }
    }
}
