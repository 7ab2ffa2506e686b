/*
 * Tests for the DalmeLio.Unity helper library: the activity stack and its mouse events,
 * attribute-driven field setup, list adapters and object pools, document stores, logging, the
 * camera rig, small per-frame components, component helpers, assembly scanning and maths helpers.
 * Each test starts from Scene.Reset, advances time with Scene.RunFrame and feeds input through the
 * static Input setters. Destruction and per-frame input flags only change when a frame runs, so
 * many assertions sit on both sides of a RunFrame call. The small types at the top are the
 * fixtures these tests inspect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalmeLio.Unity;
using DalmeLio.Unity.Activities;
using DalmeLio.Unity.Adapters;
using DalmeLio.Unity.AssemblyScanner;
using DalmeLio.Unity.Attributes;
using DalmeLio.Unity.Components;
using DalmeLio.Unity.DocumentStore;
using DalmeLio.Unity.LogImpl;
using DalmeLio.Unity.NPack;
using DalmeLio.Unity.UI;
using DalmeLio.Unity.UnityPatterns;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Only ScannedOne carries the scan attribute. NotMarked implements the same interface, so L10
    /// shows that the attribute, not the interface alone, decides what gets created.
    /// </summary>
    public interface IScanned { }
    [ScannableAtttribute] public class ScannedOne : IScanned { }
    public class NotMarked : IScanned { }

    /// <summary>
    /// Each attribute tells ExecuteBootstrapAttributes where a field's value comes from: the same
    /// object, its children, a named child path, exactly one match in the whole scene, or, for
    /// Required, a value already set. L2 checks the failure message for each.
    /// </summary>
    public class Booted : MonoBehaviour
    {
        [Auto] public Camera Sibling;
        [AutoFromChildren] public TextMesh InChildren;
        [AutoFromNamedChild(Name = "Child/Grandchild")] public ParticleSystem Named;
        [AutoFromScene] public AudioSource InScene;
        [Required] public Material Material;
    }

    /// <summary>
    /// Counts PopulateFromData and OnRecycling calls so a refresh shows up as recycle then
    /// repopulate. Value is a plain field for checking copies.
    /// </summary>
    public class Item : MonoBehaviour, IListAdapterItem<string, Item>
    {
        public int Value;
        public int Populated, Recycled;
        public string Data { get; private set; }
        public void PopulateFromData(ListAdapter<string, Item> adapter, string data) { Data = data; Populated++; }
        public void OnRecycling() { Recycled++; }
    }

    /// <summary>
    /// The signal name comes from the attribute when one is given (Entered runs GotIn), or else
    /// from the method name (Exited). Each handler counts its calls.
    /// </summary>
    public class Receiver : MonoBehaviour
    {
        public int In, Out;
        [Signal("Entered")] void GotIn() { In++; }
        [Signal] void Exited() { Out++; }
    }

    /// <summary>
    /// Records each entry as level, colon and text, the form the log assertions compare against.
    /// </summary>
    public class Captured : Log
    {
        public readonly List<string> Lines = new List<string>();
        protected override void OnWrite(object context, Level level, string text) { Lines.Add(level + ": " + text); }
    }

    public class Doc
    {
        public string Text;
    }

    public class LibraryTests
    {
        /// <summary>
        /// Activity context for L1: engine input through StandardInput, the scene's time and a
        /// fixed 96 dpi.
        /// </summary>
        public class Context : IActivityContext
        {
            public IInput Input { get; } = new StandardInput();
            public float Time { get { return UnityEngine.Time.time; } }
            public float DpiSafe { get { return 96; } }
        }

        /// <summary>
        /// Logs every lifecycle and mouse callback by name so their order can be compared as one
        /// list.
        /// </summary>
        public class Recorder : ActivityController<Context>.Activity
        {
            readonly string _name;
            readonly List<string> _log;

            public Recorder(ActivityController<Context> controller, string name, List<string> log) : base(controller) { _name = name; _log = log; }
            protected override void OnOpened() { _log.Add(_name + " opened"); }
            protected override void OnClosed() { _log.Add(_name + " closed"); }
            protected override void OnSuspended() { _log.Add(_name + " suspended"); }
            protected override void OnResumed() { _log.Add(_name + " resumed"); }
            protected override void OnActivated() { _log.Add(_name + " activated"); }
            protected override void OnDeactivated() { _log.Add(_name + " deactivated"); }
            protected override void OnMouseButtonDown(int button) { _log.Add("down " + button); }
            protected override void OnMouseButtonUp(int button) { _log.Add("up " + button); }
            protected override void OnMouseButtonClick(int button) { _log.Add("click " + button); }
            protected override void OnMouseDragStart(int button, Vector3 dragStart, Vector3 thisDelta) { _log.Add("drag start " + dragStart); }
            protected override void OnMouseDragging(int button, Vector3 dragStart, Vector3 thisDelta, Vector3 totalDelta) { _log.Add("dragging " + thisDelta); }
            protected override void OnMouseDragEnd(int button, Vector3 dragStart, Vector3 thisDelta, Vector3 totalDelta) { _log.Add("drag end " + totalDelta); }
            protected override void OnMouseWheelBack() { _log.Add("wheel back"); }
            protected override void OnMouseWheelForward() { _log.Add("wheel forward"); }
        }

        /// <summary>
        /// Input is set first, the controller reads it, then a 0.1 s frame runs. The frame clears
        /// the per-frame down and up flags, so each call is exactly one frame of input.
        /// </summary>
        static void Mouse(ActivityController<Context> controller, Action input)
        {
            input();
            controller.Update();
            Scene.RunFrame(0.1f);
        }

        static T Make<T>(string name = "object") where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>
        /// The MainCamera tag is what Camera.main lookups match.
        /// </summary>
        static Camera MainCamera()
        {
            var camera = Make<Camera>("Main Camera");
            camera.tag = "MainCamera";
            return camera;
        }

        /// <summary>
        /// xUnit makes a new instance for every test, so Scene.Reset runs before each one.
        /// </summary>
        public LibraryTests()
        {
            Scene.Reset();
        }

        [Fact]
        public void L1_ActivityStackRunsCallbacksInOrderAndTurnsMouseInputIntoEvents()
        {
            var log = new List<string>();
            var controller = new ActivityController<Context>(new Context());
            // Opening b deactivates and then suspends a before b opens. OpenReplaceTop closes b
            // first, and closing c resumes and reactivates a.
            new Recorder(controller, "a", log).Open();
            new Recorder(controller, "b", log).Open();
            // The stack text joins the open activities' type names with " > ", bottom first.
            Assert.Equal("Recorder > Recorder", controller.Stack.ToString());
            var c = new Recorder(controller, "c", log);
            c.OpenReplaceTop();
            c.Close();
            Assert.Equal(new[] { "a opened", "a activated", "a deactivated", "a suspended", "b opened", "b activated",
                "b deactivated", "b closed", "c opened", "c activated", "c deactivated", "c closed", "a resumed", "a activated" }, log);

            log.Clear();
            // A left press at (100,100) is followed by a 10-pixel move (6, 8). On release it still
            // counts as a click, so 10 px is under the drag distance.
            Mouse(controller, () => { Input.SetMousePosition(new Vector3(100, 100)); Input.PressMouseButton(0); });
            Mouse(controller, () => Input.SetMousePosition(new Vector3(106, 108)));
            Mouse(controller, () => Input.ReleaseMouseButton(0));
            // The right press lands at (106,108). The 14-pixel move reports a drag start at the
            // press point, and the still frame reports nothing. The next move reports its own
            // 10-pixel delta. Release gives up, then drag end with the total (24,0,0), and no
            // click.
            Mouse(controller, () => Input.PressMouseButton(1));
            Mouse(controller, () => Input.SetMousePosition(new Vector3(120, 108)));
            Mouse(controller, () => { });
            Mouse(controller, () => Input.SetMousePosition(new Vector3(130, 108)));
            Mouse(controller, () => Input.ReleaseMouseButton(1));
            // Positive scroll is wheel forward; negative is wheel back.
            Mouse(controller, () => Input.SetScrollWheel(0.1f));
            Mouse(controller, () => Input.SetScrollWheel(-0.1f));
            Assert.Equal(new[] { "down 0", "up 0", "click 0", "down 1", "drag start (106.0, 108.0, 0.0)", "dragging (10.0, 0.0, 0.0)",
                "up 1", "drag end (24.0, 0.0, 0.0)", "wheel forward", "wheel back" }, log);
        }

        [Fact]
        public void L2_BootstrapAttributesFillFieldsOrThrowTheirOwnMessages()
        {
            // Sets up every source Booted needs: a sibling Camera, a TextMesh child, a
            // ParticleSystem at Child/Grandchild, one AudioSource in the scene and a Material.
            var booted = Make<Booted>();
            booted.gameObject.AddComponent<Camera>();
            var child = new GameObject("Child").AddComponent<TextMesh>().Parent(booted);
            var grandchild = new GameObject("Grandchild").AddComponent<ParticleSystem>().Parent(child);
            var audio = Make<AudioSource>();
            booted.Material = new Material("m");

            booted.ExecuteBootstrapAttributes();
            Assert.Same(booted.GetComponent<Camera>(), booted.Sibling);
            Assert.Same(child, booted.InChildren);
            Assert.Same(grandchild, booted.Named);
            Assert.Same(audio, booted.InScene);

            var messages = new List<string>();
            // Each case breaks one source and records the InvalidOperationException message. It
            // then restores the source so the next case fails only for its own cause.
            Action<Action> fails = a => messages.Add(Assert.Throws<InvalidOperationException>(a).Message);
            // A second AudioSource makes the scene lookup ambiguous. It is destroyed and a frame
            // is run, because destruction only takes effect at frame end.
            var extra = audio.gameObject.AddComponent<AudioSource>();
            fails(booted.ExecuteBootstrapAttributes);
            UnityEngine.Object.Destroy(extra);
            Scene.RunFrame(0.1f);
            // An inactive AudioSource is not found in the scene.
            audio.gameObject.SetActive(false);
            fails(booted.ExecuteBootstrapAttributes);
            audio.gameObject.SetActive(true);
            booted.Material = null;
            fails(booted.ExecuteBootstrapAttributes);
            booted.Material = new Material("m");
            // Renaming breaks the named path. The bare Grandchild added next matches the path but
            // has no ParticleSystem, which gives a different message.
            grandchild.name = "Other";
            fails(booted.ExecuteBootstrapAttributes);
            var bare = new GameObject("Grandchild").transform.Parent(child);
            fails(booted.ExecuteBootstrapAttributes);
            UnityEngine.Object.Destroy(bare.gameObject);
            Scene.RunFrame(0.1f);
            grandchild.name = "Grandchild";
            // With Child inactive, its TextMesh is no longer found among the children.
            child.gameObject.SetActive(false);
            fails(booted.ExecuteBootstrapAttributes);
            // A fresh Booted lacks every source, yet the message names the sibling Camera, the
            // first field in declaration order. So the first failing field decides the message.
            fails(Make<Booted>().ExecuteBootstrapAttributes);
            Assert.Contains("Found more than one component of type AudioSource", messages[0]);
            Assert.Contains("Unable to find component of type AudioSource in scene", messages[1]);
            Assert.Contains("is missing value for Material", messages[2]);
            Assert.Contains("Unable to find child GameObject with name Child/Grandchild", messages[3]);
            Assert.Contains("with name Child/Grandchild does not have a component of type UnityEngine.ParticleSystem", messages[4]);
            Assert.Contains("has no children components of type TextMesh", messages[5]);
            Assert.Contains("is missing sibling component of type Camera", messages[6]);
        }

        [Fact]
        public void L3_ListAdapterKeepsOneComponentPerItem()
        {
            var prefab = GameObject.CreatePrefab("Item").AddComponent<Item>();
            var container = new GameObject("List").transform;
            // The factory spawns one Item per data value under container and populates it.
            var adapter = new ListAdapter<string, Item>(container, new[] { "a", "b" }, () => prefab.Spawn());

            Assert.Equal(2, container.childCount);
            var a = adapter.GetComponentForData("a");
            Assert.Equal("a", a.Data);
            Assert.Same(container, a.transform.parent);
            // Invalidating recycles the item and populates it again: Recycled 1, Populated 2.
            adapter.InvalidateListItem("a");
            Assert.Equal(new[] { 1, 2 }, new[] { a.Recycled, a.Populated });

            // A destroyed item is still returned until the frame ends; after that only a is found.
            // Data that was never added throws KeyNotFoundException.
            adapter.GetComponentForData("b").DestroyGameObject();
            Assert.Equal(2, adapter.GetComponentsForDatas(new[] { "a", "b" }).Count());
            Scene.RunFrame(0.1f);
            Assert.Equal(new[] { a }, adapter.GetComponentsForDatas(new[] { "a", "b" }));
            Assert.Throws<KeyNotFoundException>(() => adapter.GetComponentForData("c"));
        }

        [Fact]
        public void L4_PoolReusesRecycledInstances()
        {
            var prefab = GameObject.CreatePrefab("Pooled").AddComponent<Item>();
            // CreatePool starts empty. Count is the number of idle instances waiting in the pool.
            prefab.CreatePool();
            Assert.Equal(0, ObjectPoolExtensions.Count(prefab));

            // Spawn copies the prefab and applies the position and rotation; a 90-degree yaw turns
            // forward to +x.
            var one = prefab.Spawn(new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0));
            Assert.NotSame(prefab, one);
            Assert.Equal(new Vector3(1, 2, 3), one.transform.position);
            Assert.Equal(Vector3.right, one.transform.forward);
            // Recycle deactivates the instance and puts it in the pool.
            one.Recycle();
            Assert.False(one.gameObject.activeSelf);
            Assert.Equal(1, ObjectPoolExtensions.Count(prefab));

            // The next Spawn reuses the same instance, activates it and resets the rotation to
            // identity when none is given. With the pool empty again, a further Spawn creates a
            // new instance.
            var again = prefab.Spawn(new Vector3(4, 5, 6));
            Assert.Same(one, again);
            Assert.True(again.gameObject.activeSelf);
            Assert.Equal(new Vector3(4, 5, 6), again.transform.position);
            Assert.Equal(Vector3.forward, again.transform.forward);
            Assert.Equal(0, ObjectPoolExtensions.Count(prefab));
            Assert.NotSame(again, prefab.Spawn());

            // Recycle destroys an object that never came from a pool, and the object is null once
            // the frame ends.
            var stranger = Make<Item>();
            stranger.Recycle();
            Scene.RunFrame(0.1f);
            Assert.True(stranger == null);
        }

        [Fact]
        public void L5_DocumentStoresWriteAndReadDocuments()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // Documents are stored as the key plus .json in the folder, so bad.json is what key
            // bad reads.
            IDocumentStore files = new FilesystemDocumentStore(folder);
            files.Put("note", new Doc { Text = "hello" });
            Assert.Equal("hello", files.GetOrNull<Doc>("note").Text);
            // A missing key gives null. A malformed file throws an Exception that names the full
            // type name and keeps the parse error as InnerException.
            Assert.Null(files.GetOrNull<Doc>("missing"));
            File.WriteAllText(Path.Combine(folder, "bad.json"), "{ not json");
            var e = Assert.Throws<Exception>(() => files.GetOrNull<Doc>("bad"));
            Assert.Equal("Exception while getting generic type Tests.Doc.", e.Message);
            Assert.NotNull(e.InnerException);

            var log = new Captured();
            Log.SetImplementation(log);
            // PlayerPrefs entries are stored under the base name, a dot and the key, as base.key
            // shows.
            IDocumentStore prefs = new PlayerPrefsDocumentStore("base");
            prefs.Put("key", new Doc { Text = "kept" });
            Assert.Contains("kept", PlayerPrefs.GetString("base.key"));
            Assert.Equal("kept", prefs.GetOrNull<Doc>("key").Text);
            Assert.Null(prefs.GetOrNull<Doc>("other"));
            // A malformed entry here returns null instead of throwing, and logs a Critical line
            // with the short type name.
            PlayerPrefs.SetString("base.bad", "{ not json");
            Assert.Null(prefs.GetOrNull<Doc>("bad"));
            Assert.Contains("Critical: Exception while getting generic type Doc.", log.Lines);

            IDocumentStore memory = new InMemoryDocumentSource();
            // The first read goes through to files and the result is kept in memory. After the
            // file is deleted the document still comes back, and it is the same instance memory
            // holds.
            IDocumentSource cached = new CachedSource(memory, files);
            Assert.Equal("hello", cached.GetOrNull<Doc>("note").Text);
            File.Delete(Path.Combine(folder, "note.json"));
            Assert.Equal("hello", cached.GetOrNull<Doc>("note").Text);
            Assert.Same(memory.GetOrNull<Doc>("note"), cached.GetOrNull<Doc>("note"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void L6_LogWritesThroughTheImplementationSet()
        {
            var log = new Captured();
            // This line is written before any implementation is set. Once one is set, the first
            // line it receives is the warning that entries may have been missed.
            this.L("before");
            Log.SetImplementation(log);
            // With IsDebug false, D is dropped; with it true, D writes at Normal level.
            Log.IsDebug = false;
            this.D("hidden");
            Log.IsDebug = true;
            this.D("debug {0}", 1);
            this.L("normal");
            this.W("warning");
            this.C("critical");
            // Logging an exception with a message writes two Critical lines: the formatted text,
            // then the exception itself.
            new InvalidOperationException("broken").Log("failed {0}", "here");
            // WarnNulls reports the count of null arguments, two of the three here, in one
            // warning.
            this.WarnNulls(null, 1, null);
            // A format string with too few arguments does not throw; it becomes a warning that
            // quotes the format string.
            this.L("{0} {1}", "one");
            Assert.Equal(new[] { "Warning: Log has been written to before implmentation was set - entries may have been missed.  You should set the log implementation earlier, if possible.", "Normal: debug 1", "Normal: normal", "Warning: warning", "Critical: critical",
                "Critical: failed here", "Critical: System.InvalidOperationException: broken", "Warning: 2 null arguments passed to method." }, log.Lines.Take(8));
            Assert.StartsWith("Warning: An exception occured while logging the following format string:\n{0} {1}", log.Lines[8]);

            // TraceLog writes through System.Diagnostics.Trace to Console.Out, each entry carrying
            // a bracketed timestamp, level and type name. The last Trace listener is removed
            // before Console.Out is restored.
            var output = Console.Out;
            var written = new StringWriter();
            Console.SetOut(written);
            Log.SetImplementation(new TraceLog());
            System.Diagnostics.Trace.Listeners.RemoveAt(System.Diagnostics.Trace.Listeners.Count - 1);
            Console.SetOut(output);
            Assert.Matches(@"^Warning: \[\d{4}/\d\d/\d\d \d\d:\d\d:\d\d Warning TraceLog\] Log has been written to before implmentation was set", written.ToString());

            var error = Console.Error;
            written = new StringWriter();
            Console.SetError(written);
            // UnityLog writes to Console.Error, with Critical shown as [Error] and a tag taken
            // from the context object.
            Log.SetImplementation(new UnityLog());
            var view = Make<NetworkView>();
            view.W("careful");
            view.C("stop");
            Console.SetError(error);
            Assert.Contains("[Warning] [M] careful", written.ToString());
            Assert.Contains("[Error] [M] stop", written.ToString());
        }

        [Fact]
        public void L7_CameraAnimatorAndCameraHelpersPlaceTheCamera()
        {
            var camera = MainCamera();
            var rig = Make<CameraAnimatorComponent>("Rig");
            rig.Camera = camera;
            rig.transform.position = new Vector3(0, 0, -10);

            // The rig stands range units behind its focus along its own forward. Focus 0 and range
            // 5, facing +z, give (0,0,-5). Doubling to 10 and panning the focus to (1,0,0) gives
            // (1,0,-10).
            rig.SetFocus(Vector3.zero).SetRange(5);
            Assert.Equal(new Vector3(0, 0, -5), rig.transform.position);
            rig.AdjustRangeByFactor(2).PanToFocus(new Vector3(1, 0, 0));
            Assert.Equal(new Vector3(1, 0, -10), rig.transform.position);
            // Orbit yaws 90 degrees about the focus: the rig moves to (11,0,0) and faces -x, back
            // toward the focus.
            rig.Orbit(90, 0);
            Assert.Equal(new Vector3(11, 0, 0), rig.transform.position);
            Assert.Equal(-Vector3.right, rig.transform.forward);
            // A screen-space pan up by 2 moves the focus to (1,2,0). Range 5 with a y offset of 1
            // then puts the rig at (6,3,0).
            rig.PanInScreenSpace(new Vector3(0, 2, 0)).SetRangeWithYOffset(5, 1);
            Assert.Equal(new Vector3(6, 3, 0), rig.transform.position);
            // The camera follows the rig each frame. Starting from (0,0,-4), one 0.1 s frame
            // brings it halfway to (6,3,0), at (3,1.5,-2).
            camera.transform.position = new Vector3(0, 0, -4);
            Scene.RunFrame(0.1f);
            Assert.Equal(new Vector3(3, 1.5f, -2), camera.transform.position);

            // Framing 2×2×1 bounds centred on (0,0,10) puts the camera 3 units from the centre.
            // The centre then projects to the screen middle, 512 384, with z 0.
            camera.FocusCameraOnBounds(new Bounds(new Vector3(0, 0, 10), new Vector3(2, 2, 1)));
            Assert.Equal(3f, Vector3.Distance(camera.transform.position, new Vector3(0, 0, 10)), 4);
            Assert.Equal(new Vector3(512, 384, 0), camera.WorldToHudBlip(new Vector3(0, 0, 10)));
            // A point far off to the right is held at x 1009, 15 px inside the 1024-pixel width.
            Assert.Equal(1009f, camera.WorldToHudBlip(camera.transform.position + camera.transform.right * 100 + camera.transform.forward).x, 3);

            var other = Make<Camera>("Other");
            other.transform.position = new Vector3(100, 0, 0);
            var box = Make<BoxCollider>("Box").Position(new Vector3(100, 0, 5));
            // The ray is cast from the camera given. Other, at (100,0,0), hits the box 5 units
            // ahead, while the main camera, aimed elsewhere, hits nothing.
            Assert.Same(box, other.GetComponentAtScreenXy<BoxCollider>(new Vector3(512, 384)));
            Assert.Null(camera.GetComponentAtScreenXy<BoxCollider>(new Vector3(512, 384)));
        }

        [Fact]
        public void L8_SmallComponentsDoTheirPartEachFrame()
        {
            // Each component is set up, then ten 0.1 s frames run. The rotator turns 90 degrees
            // per second, so its forward ends at +x.
            var rotator = Make<RotatorComponent>();
            rotator.EulerAnglesPerSecond = new Vector3(0, 90, 0);
            var zoom = Make<ZoomFovComponent>();
            zoom.gameObject.AddComponent<Camera>();
            zoom.Target = new GameObject("Target").transform.Position(new Vector3(0, 0, 20));
            // The lojack component takes the position of the object tagged Player.
            var player = new GameObject("Player") { tag = "Player" };
            player.transform.position = new Vector3(1, 2, 3);
            var lojack = Make<PlayerLojackComponent>();
            var renderer = Make<Renderer>();
            // HideAtAwake disables the renderer as soon as it is added.
            renderer.gameObject.AddComponent<HideAtAwakeComponent>();
            Assert.False(renderer.enabled);

            var receiver = Make<Receiver>();
            var trigger = Make<BoxCollider>("Trigger");
            trigger.isTrigger = true;
            // The trigger box at the origin signals its receiver. Moving the sphere in gives one
            // Entered call (GotIn), and moving it out gives one Exited call.
            trigger.gameObject.AddComponent<SignalTrigger>().Target = new Signal { Receiver = receiver.gameObject };
            var visitor = Make<SphereCollider>("Visitor").Position(new Vector3(50, 0, 0));
            for (var i = 0; i < 10; i++) Scene.RunFrame(0.1f);
            Assert.Equal(Vector3.right, rotator.transform.forward);
            visitor.transform.position = Vector3.zero;
            Scene.RunFrame(0.1f);
            Assert.Equal(1, receiver.In);
            visitor.transform.position = new Vector3(50, 0, 0);
            Scene.RunFrame(0.1f);

            Assert.Equal(1, receiver.Out);
            // With the target 20 units ahead, the zoom component has set the field of view to 30.
            Assert.Equal(30f, zoom.camera.fieldOfView, 3);
            Assert.Equal(player.transform.position, lojack.transform.position);
        }

        class Adapter : ComponentAdapter<string, Camera>
        {
            protected override Component OnInitialise(string model, Camera context, Transform parent)
            {
                return Make<TextMesh>().Parent(parent);
            }
        }

        [Fact]
        public void L9_ComponentHelpers()
        {
            var parent = Make<Camera>("Parent");
            // Each helper returns the component, so the calls chain; Name renames the GameObject.
            var child = Make<Item>("Child").Parent(parent).Position(new Vector3(1, 0, 0)).Rotation(Quaternion.Euler(0, 90, 0)).Name("Renamed");
            child.Value = 7;
            Assert.Equal("Renamed", child.gameObject.name);
            // The parent lookup finds the parent's Camera. GetComponentOrThrow checks only the
            // object itself, and its message names the missing component.
            Assert.Same(parent, child.GetComponentInParentsOrThrow<Camera>());
            Assert.Same(parent, parent.GetComponentOrThrow<Camera>());
            Assert.Contains("missing required component Camera", Assert.Throws<InvalidOperationException>(() => child.GetComponentOrThrow<Camera>()).Message);
            Assert.Throws<InvalidOperationException>(() => parent.GetComponentInParentsOrThrow<Item>());
            // A non-empty string property passes, but the int field is rejected with an
            // ArgumentException.
            child.EnsurePropertyValue(() => child.name);
            Assert.Throws<ArgumentException>(() => child.EnsurePropertyValue(() => child.Value));

            // Instantiate copies the hierarchy along with field values and positions.
            // InstantiateNetworkOrLocal places its copy at the given position.
            var copy = parent.Instantiate();
            var copiedChild = copy.transform.GetChild(0).GetComponent<Item>();
            Assert.Equal(7, copiedChild.Value);
            Assert.Equal(new Vector3(1, 0, 0), copiedChild.transform.position);
            Assert.Equal(new Vector3(5, 0, 0), parent.InstantiateNetworkOrLocal(new Vector3(5, 0, 0), Quaternion.identity).transform.position);

            var pooled = GameObject.CreatePrefab("Pooled").AddComponent<Item>();
            // Two pooled items become children of copy. Recycling leaves them inactive but still
            // parented, so GetComponentsInChildren sees only copiedChild, the pool holds 2 and
            // childCount stays 3.
            pooled.Spawn().Parent(copy);
            pooled.Spawn().Parent(copy);
            copy.RecycleAllChildGameObjects();
            Assert.All(copy.GetComponentsInChildren(typeof(Item)), c => Assert.Same(copiedChild, c));
            Assert.Equal(2, ObjectPoolExtensions.Count(pooled));
            // Recycling the two respawned items with RecycleAll puts the pool back at 2.
            new[] { pooled.Spawn(), pooled.Spawn() }.RecycleAll();
            Assert.Equal(2, ObjectPoolExtensions.Count(pooled));
            // Destroying the children takes effect at frame end: 3 before the frame, 0 after it.
            copy.DestroyAllChildGameObjects();
            Assert.Equal(3, copy.transform.childCount);
            Scene.RunFrame(0.1f);
            Assert.Equal(0, copy.transform.childCount);

            var adapter = new Adapter();
            // Initialising again destroys the component made by the first call. The new component
            // is named after its model, and a null model throws ArgumentNullException.
            var first = adapter.Initialise("first", parent, parent.transform);
            var second = adapter.Initialise("second", parent, parent.transform);
            Scene.RunFrame(0.1f);
            Assert.True(first == null);
            Assert.Equal("second", second.name);
            Assert.Throws<ArgumentNullException>(() => adapter.Initialise(null, parent, null));

            var target = new GameObject("Target").transform.Position(new Vector3(0, 10, 0)).Rotation(Quaternion.Euler(0, 180, 0));
            var mover = Make<Item>("Mover");
            // With linear easing over 1 s, five 0.1 s frames leave the mover at 6 of the 10 units.
            // Six more frames put it exactly at the target's position and facing.
            mover.StartCoroutine(mover.transform.MoveAndRotateTo(target, 1f, t => t));
            for (var i = 0; i < 5; i++) Scene.RunFrame(0.1f);
            Assert.Equal(new Vector3(0, 6, 0), mover.transform.position);
            for (var i = 0; i < 6; i++) Scene.RunFrame(0.1f);
            Assert.Equal(target.position, mover.transform.position);
            Assert.Equal(target.forward, mover.transform.forward);

            var renderer = Make<Renderer>().Position(new Vector3(1, 1, 1));
            renderer.bounds = new Bounds(new Vector3(3, 1, 1), new Vector3(2, 2, 2));
            // The bounds start from the object's own position (1,1,1) and take in the renderer's
            // (2,0,0)–(4,2,2), so the minimum x is 1.
            var bounds = renderer.gameObject.CalculateBounds();
            Assert.Equal(new Vector3(1, 0, 0), bounds.min);
            Assert.Equal(new Vector3(4, 2, 2), bounds.max);
        }

        [Fact]
        public void L10_ScanningInstantiatesTheMarkedTypesOfTheAssembly()
        {
            // Only the marked implementer of IScanned is created.
            var found = ScannableAtttribute.InstantiateAllOfType<IScanned>(typeof(IScanned).Assembly).ToList();
            Assert.IsType<ScannedOne>(Assert.Single(found));
        }

        [Fact]
        public void L11_MathsHelpers()
        {
            var twister = new MersenneTwister(new[] { 0x123, 0x234, 0x345, 0x456 });
            // NextDouble times 2^32 comes out whole for the first three draws, so each double
            // carries exactly one 32-bit output of the twister.
            Assert.Equal(new[] { 1067595299.0, 955945823.0, 477289528.0 }, Enumerable.Range(0, 3).Select(i => twister.NextDouble() * 4294967296.0));
            // Next(1, 10) excludes its upper bound, giving 1 to 9. UnitSphere vectors have length
            // 1, and at least one of twenty has a negative x.
            Assert.All(Enumerable.Range(0, 100).Select(i => twister.Next(1, 10)), n => Assert.InRange(n, 1, 9));
            Assert.Equal(1f, twister.UnitSphere().magnitude, 4);
            Assert.Contains(Enumerable.Range(0, 20).Select(i => twister.UnitSphere()), v => v.x < 0);

            Assert.Equal(new Vector3(3, 0, 7), new Vector3(3, 5, 7).FlattenY());
            // ToCentredRect centres the rectangle on x and y: width 2 and height 4 around (10,20)
            // start at (9,18). z is ignored.
            Assert.Equal(new Rect(9, 18, 2, 4), new Vector3(10, 20, 30).ToCentredRect(2, 4));
            Assert.Equal(new Rect(9, 18, 2, 4), new Vector2(10, 20).ToCentredRect(2, 4));
            // ToBounds spans all the points, so the size is max minus min, (1,2,3).
            Assert.Equal(new Vector3(1, 2, 3), new[] { new Vector3(2, 3, 4), new Vector3(3, 5, 7) }.ToBounds().size);
            Assert.Equal(new Color(1, 0, 0, 0.5f), Color.red.WithAlpha(0.5f));

            var seen = new List<Color>();
            // BlendToC hands each colour to the callback. Over 1 s with 0.25 s frames, that gives
            // five values from black to white in quarter steps.
            Make<Item>().StartCoroutine(Color.black.BlendToC(Color.white, 1f, seen.Add));
            for (var i = 0; i < 5; i++) Scene.RunFrame(0.25f);
            Assert.Equal(new[] { Color.black, new Color(0.25f, 0.25f, 0.25f), new Color(0.5f, 0.5f, 0.5f), new Color(0.75f, 0.75f, 0.75f), Color.white }, seen);

            // Size 2 in the x–y plane yields 36 points. The first four form the two edge lines
            // from the corner (-1,-1).
            var grid = DebugHelpers.GetGridLines(Vector3.zero, Vector3.right, Vector3.up, 2).ToList();
            Assert.Equal(36, grid.Count);
            Assert.Equal(new[] { new Vector3(-1, -1, 0), new Vector3(-1, 1, 0), new Vector3(-1, -1, 0), new Vector3(1, -1, 0) }, grid.Take(4));
            // Before Screen.dpi is set, DpiSafe gives 1280/21; once it is set to 96, DpiSafe
            // returns that value.
            Assert.Equal(1280f / 21, ScreenHelpers.DpiSafe, 3);
            Screen.dpi = 96;
            Assert.Equal(96f, ScreenHelpers.DpiSafe);
        }

        [Fact]
        public void L12_StandardInputPassesTheEngineInputThrough()
        {
            // StandardInput passes the mouse position, button state and scroll axis straight
            // through from Input.
            IInput input = new StandardInput();
            Input.SetMousePosition(new Vector3(3, 4));
            Input.PressMouseButton(2);
            Input.SetScrollWheel(0.5f);
            Assert.Equal(new Vector3(3, 4, 0), input.MousePosition);
            Assert.True(input.GetMouseButtonDown(2) && input.GetMouseButton(2));
            Assert.Equal(0.5f, input.GetAxis("Mouse ScrollWheel"));
            // After a frame the down flag clears, and after the release only the up flag is true.
            Scene.RunFrame(0.1f);
            Input.ReleaseMouseButton(2);
            Assert.False(input.GetMouseButtonDown(2) || input.GetMouseButton(2));
            Assert.True(input.GetMouseButtonUp(2));
        }
    }
}
