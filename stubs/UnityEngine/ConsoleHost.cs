// Stand-in for the Unity player: a console host that runs frames of 1/60 s and takes typed commands, one a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class ConsoleHost
    {
        /// <summary>
        /// Every frame is given a fixed 1/60 s step, where a Unity player measures the time each
        /// frame really took.
        /// </summary>
        const float FrameTime = 1f / 60f;
        static TextWriter output = Console.Out;

        /// <summary>Loads the first scene, runs a frame, then runs commands until quit or the end of input.</summary>
        public static void Run(string firstScene, TextReader input, TextWriter output)
        {
            ConsoleHost.output = output;
            SceneManager.LoadScene(firstScene);
            EngineLoop.Frame(FrameTime);
            output.WriteLine("scene " + firstScene);
            for (string line; (line = input.ReadLine()) != null;)
                if (!Execute(line)) break;
        }

        /// <summary>Runs one command and prints its result; false on quit.</summary>
        public static bool Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string command = words[0].ToLowerInvariant(), arg = words.Length > 1 ? words[1].Trim() : "";
            switch (command)
            {
                case "click":
                case "press":
                case "release":
                    Pointer(command, arg);
                    break;
                case "tap":
                    string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    int button = xy.Length == 3 && xy[2] == "right" ? 1 : 0;
                    if (xy.Length != 2 && button == 0 || !TryParse(xy[0], out float x) || !TryParse(xy[1], out float y)) { output.WriteLine("usage: tap X Y [right]"); break; }
                    Input.SetMousePosition(new Vector3(x, y));
                    EventSystem.current.pointerOverUI = false;
                    Input.PressMouse(button);
                    EngineLoop.Frame(FrameTime);
                    Input.ReleaseMouse(button);
                    EngineLoop.Frame(FrameTime);
                    output.WriteLine("tapped " + arg);
                    break;
                case "key":
                    if (!Enum.TryParse(arg, true, out KeyCode key) || !Enum.IsDefined(key)) { output.WriteLine("usage: key escape"); break; }
                    Input.PressKey(key);
                    EngineLoop.Frame(FrameTime);
                    output.WriteLine("key " + key);
                    break;
                case "wait":
                    if (!TryParse(arg, out float seconds)) { output.WriteLine("usage: wait SECONDS"); break; }
                    // Whole frames only: 0.5 s runs 30 frames, and anything under 1/120 s runs
                    // none.
                    int frames = Mathf.RoundToInt(seconds / FrameTime);
                    for (int i = 0; i < frames; i++) EngineLoop.Frame(FrameTime);
                    output.WriteLine("waited " + arg + " s");
                    break;
                case "show":
                    var roots = Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.parent == null);
                    foreach (var t in roots) Show(t, 0);
                    foreach (var t in roots) if (!(t is RectTransform)) ShowWorld(t);
                    break;
                case "quit":
                    output.WriteLine("bye");
                    return false;
                default:
                    output.WriteLine("unknown command: " + line.Trim());
                    break;
            }
            return true;
        }

        static bool TryParse(string s, out float value) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        /// <summary>The pointer acts as a touch on the named object: enter and down on a press, up and exit on a release.</summary>
        static void Pointer(string command, string name)
        {
            if (name == "") { output.WriteLine("usage: " + command + " NAME"); return; }
            GameObject target = GameObject.Find(name);
            if (target == null) { output.WriteLine("no active object " + name); return; }
            EventSystem.current.pointerOverUI = true;
            // The pointer goes to the UI object it clicks or presses (canvas units are screen pixels); a release lets go where it is.
            if (command != "release" && target.transform is RectTransform) Input.SetMousePosition(target.transform.position);
            var data = new PointerEventData(EventSystem.current)
            {
                position = Input.mousePosition,
                pointerCurrentRaycast = new RaycastResult { gameObject = target }
            };
            if (command != "release")
            {
                Input.PressMouse(0);
                foreach (var h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
                foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            }
            if (command != "press")
            {
                Input.ReleaseMouse(0);
                foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
                foreach (var h in target.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
            }
            Button button = target.GetComponent<Button>();
            // Only enabled is checked here; Unity's Button also ignores a click when it is not
            // interactable.
            if (command == "click" && button != null && button.enabled)
            {
                button.onClick.Invoke();
                output.WriteLine("clicked button " + name);
            }
            else output.WriteLine((command == "click" ? "clicked " : command == "press" ? "pressed " : "released ") + name);
            EngineLoop.Frame(FrameTime);
        }

        /// <summary>Prints a world object with its position: for a body of rigidbodies (a stickman), their mean position.</summary>
        static void ShowWorld(Transform t)
        {
            Vector3 position = t.position;
            var bodies = t.GetComponentsInChildren<Rigidbody>();
            if (bodies.Length > 0)
            {
                position = Vector3.zero;
                foreach (var b in bodies) position += b.transform.position / bodies.Length;
            }
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.0}, {2:0.0})", t.name, position.x, position.y));
        }

        /// <summary>Prints the active UI objects (those with a RectTransform) under t, indented by depth.</summary>
        static void Show(Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy) return;
            var cr = t.GetComponent<CanvasRenderer>();
            float alpha = cr != null ? cr.GetAlpha() : 1f;
            if (t is RectTransform && alpha > 0)
            {
                string line = new string(' ', depth * 2) + t.name;
                var text = t.GetComponent<Text>();
                if (text != null) line += " \"" + text.text.Replace("\n", "\\n") + "\"";
                var image = t.GetComponent<Image>();
                if (image != null && image.fillAmount < 1) line += " fill=" + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
                if (alpha < 1) line += " alpha=" + alpha.ToString("0.##", CultureInfo.InvariantCulture);
                output.WriteLine(line);
            }
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
        }
    }
}
