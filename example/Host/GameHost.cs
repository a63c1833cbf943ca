/*
 * Drives the game from text commands, with no screen. The constructor resets the engine, seeds
 * randomness, installs BuildScene as the scene builder, loads Init and steps one frame. Execute
 * splits a command line and hands it to Wait, Click, Swipe or Show, each of which advances the
 * engine by frames. Click and Show walk the same active objects by the same paths, so a path
 * printed by show can be passed to click.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Game.Common;
using Game.Core.Panel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The host's part of the engine: builds each scene when it loads (a root holding
    /// Game.Scene.Scene&lt;Name&gt;; Init also holds CameraManager with its two cameras), loads Init, and
    /// runs the commands wait, click, swipe, show and quit.
    /// </summary>
    public class GameHost
    {
        /// <summary>
        /// Interpolation steps of a swipe: the loop runs 21 pressed frames (0 to 20 inclusive),
        /// then one release frame.
        /// </summary>
        private const int SwipeFrames = 20;

        public GameHost(int? seed, string dataDir)
        {
            Engine.Reset();
            // Without a seed each run differs; a fixed seed repeats random choices such as the
            // quiz shuffle.
            UnityEngine.Random.InitState(seed ?? Environment.TickCount);
            if (dataDir != null) Application.persistentDataPath = dataDir;
            Directory.CreateDirectory(Application.persistentDataPath);
            // The builder is set before LoadScene so that Init is built through it.
            SceneManager.sceneBuilder = BuildScene;
            SceneManager.LoadScene("Init");
            // One frame runs before any command is read.
            Engine.Step();
        }

        /// <summary>
        /// Program stops reading input once this is set.
        /// </summary>
        public bool Quit => Application.isQuitting;

        private static void BuildScene(string sceneName)
        {
            // The rig stays inactive while its private camera fields are set, so CameraManager
            // starts only once both cameras are in place.
            if (sceneName == "Init")
            {
                GameObject rig = new GameObject("CameraManager");
                rig.SetActive(false);
                CameraManager manager = rig.AddComponent<CameraManager>();
                SetField(manager, "_mainCamera", AddCamera(rig, "MainCamera", "MainCamera"));
                SetField(manager, "_topUICamera", AddCamera(rig, "TopUICamera", "Untagged"));
                rig.SetActive(true);
            }
            // The scene type is found by name in the game's assembly, e.g. "Init" gives
            // Game.Scene.SceneInit.
            Type sceneType = typeof(CameraManager).Assembly.GetType("Game.Scene.Scene" + sceneName);
            new GameObject("Scene" + sceneName).AddComponent(sceneType);
        }

        private static Camera AddCamera(GameObject rig, string name, string tag)
        {
            GameObject go = new GameObject(name) { tag = tag };
            go.transform.SetParent(rig.transform);
            go.transform.position = new Vector3(0, 0, -10);
            return go.AddComponent<Camera>();
        }

        private static void SetField(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>Runs one command line; returns what it prints.</summary>
        public string Execute(string line)
        {
            // Runs of spaces yield no empty arguments, and a blank line prints nothing.
            string[] args = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0) return string.Empty;
            switch (args[0])
            {
                case "wait":
                    // Invariant culture keeps "0.5" parsing the same on any system locale.
                    Wait(float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture));
                    return string.Empty;
                case "click":
                    return Click(args[1], args.Length > 2 ? int.Parse(args[2]) : 1);
                case "swipe":
                    // Four numbers in world units: from x, from y, to x, to y.
                    float[] p = args.Skip(1).Select(a => float.Parse(a, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    Swipe(new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
                    return string.Empty;
                case "show":
                    return Show();
                case "quit":
                    Application.Quit();
                    return string.Empty;
                default:
                    return "unknown command: " + args[0] + "\n";
            }
        }

        public void Wait(float seconds)
        {
            // Seconds become frames at the target rate, or 60 when none is set: "wait 0.5" at 60
            // steps 30 frames, and stops early on quit.
            int frames = Mathf.RoundToInt(seconds * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
            for (int i = 0; i < frames && !Quit; i++) Engine.Step();
        }

        /// <summary>
        /// Clicks the n-th (first by default) active object whose path ends with the given path, as
        /// `show` lists them, then runs a frame. As on a screen, the topmost open panel takes the
        /// pointer: an object outside it gets no click. Returns what it prints.
        /// </summary>
        public string Click(string path, int n = 1)
        {
            // The leading "/" makes matches whole names: "Ok" matches "Panel/Ok" but not
            // "Panel/BtnOk". n counts from 1 in show's order.
            GameObject target = ActiveObjects().Where(g => ("/" + PathOf(g)).EndsWith("/" + path)).Skip(n - 1).FirstOrDefault();
            if (target == null) return "no active object at " + path + "\n";
            Transform top = TopPanel();
            // Only objects in the topmost open panel's subtree can be clicked while a panel is
            // open.
            if (top != null && !Inside(target.transform, top)) return "blocked by " + top.name + "\n";
            // The click goes straight to the target's click handlers, such as
            // EventTriggerListener, which still ignores it if its Selectable is not interactable.
            ExecuteEvents.Execute(target, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            // One frame lets the handler's effects take hold before the next command.
            Engine.Step();
            return string.Empty;
        }

        /// <summary>The last active panel in draw order: MainCanvas's panels, then TopUICanvas's; null when none is open.</summary>
        private static Transform TopPanel()
        {
            PanelManager panels = PanelManager.Instance;
            // Top canvas children come after main canvas children, so any open top panel outranks
            // every main panel.
            return new[] { panels.mainCanvasRoot, panels.topUICanvasRoot }
                .SelectMany(root => root.Cast<Transform>()).LastOrDefault(t => t.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// True when root is t itself or one of its ancestors.
        /// </summary>
        private static bool Inside(Transform t, Transform root) => t != null && (t == root || Inside(t.parent, root));

        /// <summary>Presses at one world point, moves to the other over a few frames, releases.</summary>
        public void Swipe(Vector2 from, Vector2 to)
        {
            Camera cam = CameraManager.Instance.MainCamera;
            for (int i = 0; i <= SwipeFrames; i++)
            {
                // The lerp fraction runs 0 to 1; at i = 10 the pointer is halfway, with the button
                // held each frame.
                Input.SetMouse(cam.WorldToScreenPoint(Vector2.Lerp(from, to, (float)i / SwipeFrames)), true);
                Engine.Step();
            }
            // The release happens at the end point and gets its own frame.
            Input.SetMouse(cam.WorldToScreenPoint(to), false);
            Engine.Step();
        }

        /// <summary>The active objects of the open panels and of the scene, one a line.</summary>
        public string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in ActiveObjects())
            {
                string details = Details(go);
                // Objects with nothing to report are left out of the listing.
                if (details.Length > 0) sb.Append(PathOf(go)).Append(details).Append('\n');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Collects text, slider value, toggle state, sprite, alpha below 1 and position for
        /// colliders; " button" or " image" is added only when nothing else was, e.g. an opaque
        /// Image with no sprite and no listener gives " image".
        /// </summary>
        private static string Details(GameObject go)
        {
            StringBuilder sb = new StringBuilder();
            Text text = go.GetComponent<Text>();
            if (text != null) sb.Append(" text=\"").Append(text.text).Append('"');
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) sb.Append(" slider=").Append(slider.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) sb.Append(toggle.isOn ? " on" : " off").Append(toggle.interactable ? string.Empty : " locked");
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null) sb.Append(" sprite=").Append(image.sprite.name);
            if (image != null && image.color.a < 1f) sb.Append(" alpha=").Append(image.color.a.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null) sb.Append(" sprite=").Append(sr.sprite.name);
            if (go.GetComponent<Collider2D>() != null) sb.Append(" pos=").Append(go.transform.position.ToString());
            if (sb.Length == 0 && go.GetComponent<EventTriggerListener>() != null) sb.Append(" button");
            if (sb.Length == 0 && image != null) sb.Append(" image");
            return sb.ToString();
        }

        /// <summary>
        /// Depth-first from each root, parents before children; an inactive object hides its whole
        /// subtree.
        /// </summary>
        private static IEnumerable<GameObject> ActiveObjects() =>
            Engine.RootObjects.SelectMany(Active);

        private static IEnumerable<GameObject> Active(GameObject go)
        {
            if (!go.activeInHierarchy) yield break;
            yield return go;
            foreach (Transform child in go.transform)
            {
                foreach (GameObject g in Active(child.gameObject)) yield return g;
            }
        }

        /// <summary>
        /// Names joined from the root down, e.g. "PanelManager/MainCanvas/Panel_Result".
        /// </summary>
        private static string PathOf(GameObject go) =>
            go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }
}
