// Unity's part for one run: registers the scenes, runs frames and turns typed commands into touches and clicks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// One run's bridge to the engine: the constructor prepares the engine, log and scenes, and
    /// each input method queues its input and then advances at least one frame with Engine.Step, so
    /// its effect is processed before it returns.
    /// </summary>
    public class HostSession
    {
        /// <summary>The running session (scene builders read the minigame from it).</summary>
        public static HostSession Current;
        /// <summary>
        /// GameScene formats this number to two digits, so minigame 6 looks for
        /// Host.MiniGame06Scene.
        /// </summary>
        public readonly int MiniGame;
        /// <summary>
        /// Written by Debug.Sink and copied out by Log, both under a lock on this list, so a caller
        /// gets a snapshot rather than the live list.
        /// </summary>
        readonly List<string> log = new List<string>();
        public Action<string> Echo;

        /// <summary>
        /// Current is set before scene 0 loads, so scene builders that read it during LoadScene see
        /// this session.
        /// </summary>
        public HostSession(int miniGame, string dataDir, Action<string> echo = null)
        {
            MiniGame = miniGame;
            Current = this;
            Echo = echo;
            Engine.Reset();
            // A relative directory such as the default "save" is resolved against the process's
            // working directory, and the directory is created if it is missing.
            Application.persistentDataPath = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Application.persistentDataPath);
            // Every engine log line is stored first and only then passed to Echo, which may be
            // null.
            Debug.Sink = line => { lock (log) log.Add(line); Echo?.Invoke(line); };
            UnityEngine.SceneManagement.SceneManager.Register(0, "Main", MainScene.Build);
            // The type for scene 1 is looked up each time the scene is built, so a build without
            // the matching MiniGameNNScene class only logs a message and builds nothing.
            UnityEngine.SceneManagement.SceneManager.Register(1, "Game", () =>
            {
                // Scene 1 holds one minigame: its builder is Host.MiniGameNNScene.Build.
                if (GameScene != null) GameScene.GetMethod("Build").Invoke(null, null);
                else Debug.Log("Host: scene 1 for minigame " + MiniGame + " is not built yet");
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            Engine.Step();
        }

        /// <summary>The builder of scene 1 for this minigame, Host.MiniGameNNScene (null until it is written).</summary>
        public Type GameScene { get { return typeof(HostSession).Assembly.GetType("Host.MiniGame" + MiniGame.ToString("00") + "Scene"); } }

        /// <summary>Every log line so far.</summary>
        public IReadOnlyList<string> Log { get { lock (log) return log.ToArray(); } }
        public IReadOnlyList<Exception> Errors { get { return Engine.Errors; } }

        public void Wait(float seconds) { Engine.Run(seconds); }
        /// <summary>
        /// This returns whatever Engine.RunUntil reports, waiting at most maxSeconds, which
        /// defaults to 30 seconds.
        /// </summary>
        public bool WaitUntil(Func<bool> done, float maxSeconds = 30f) { return Engine.RunUntil(done, maxSeconds); }

        public void Touch(float x, float y) { Input.HostTouchBegin(new Vector2(x, y)); Engine.Step(); }
        public void Move(float x, float y) { Input.HostTouchMove(new Vector2(x, y)); Engine.Step(); }
        public void Release() { Input.HostTouchEnd(); Engine.Step(); }
        /// <summary>
        /// Touch and Release each step one frame, so with the extra step a tap spans three frames.
        /// </summary>
        public void Tap(float x, float y) { Touch(x, y); Release(); Engine.Step(); }

        /// <summary>Clicks a UI object by name, as a finger pressed and lifted over it; false when nothing takes it.</summary>
        public bool Click(string name)
        {
            var go = Find(name);
            if (go == null) { Debug.Log("Host: no active object named " + name); return false; }
            // The result is read before the frame runs, so it tells whether the object took the
            // click and not what the click caused.
            bool taken = UiInput.Click(go);
            Engine.Step();
            return taken;
        }

        /// <summary>A finger swiped over a UI object: the touch goes to Input and the drag to the UI under it.</summary>
        public void Drag(string name, float dx, float dy)
        {
            var go = Find(name);
            if (go == null) { Debug.Log("Host: no active object named " + name); return; }
            // The finger always starts at the screen centre, wherever the object is; the object
            // gets the press directly through UiInput.
            var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Input.HostTouchBegin(from);
            UiInput.Press(go, from);
            Engine.Step();
            // Five equal steps reach the full offset. For example, dx 100 moves the finger to 20,
            // 40, 60, 80 and 100, and the whole drag takes seven frames.
            for (int i = 1; i <= 5; i++)
            {
                Input.HostTouchMove(from + new Vector2(dx, dy) * i / 5f);
                UiInput.Move(from + new Vector2(dx, dy) * i / 5f);
                Engine.Step();
            }
            Input.HostTouchEnd();
            UiInput.Release();
            Engine.Step();
        }

        public void Type(string name, string text)
        {
            // The field is searched in the object's children, so the name may be a parent's; a
            // missing object or field only logs.
            var field = Find(name)?.GetComponentInChildren<InputField>();
            if (field == null) { Debug.Log("Host: no input field named " + name); return; }
            field.HostType(text);
            Engine.Step();
        }

        /// <summary>The active object with that name, the last made first (windows and effects sit on top).</summary>
        public static GameObject Find(string name)
        {
            var all = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == name).ToList();
            // With several matches the highest instance ID wins, and no match gives null.
            return all.Count == 0 ? null : all.OrderByDescending(t => t.GetInstanceID()).First().gameObject;
        }

        /// <summary>The content on screen (None before the first one).</summary>
        public static ContentsManager.eContent Content
        {
            // Each link is null-checked, so a missing manager or content also reads as None.
            get { return ContentsManager._Instance?._currentManager?.GetCurrentContent?._ThisContent ?? ContentsManager.eContent.None; }
        }

        /// <summary>What the screen shows: the content, open windows, texts and buttons.</summary>
        public string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("content: " + (Content == ContentsManager.eContent.None ? "(none)" : Content.ToString()));
            var windows = UnityEngine.Object.FindObjectsOfType<Common.WindowBase>().Select(w => w.name);
            sb.AppendLine("windows: " + string.Join(", ", windows));
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
                if (t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("text " + t.name + ": " + t.text.Replace("\n", " / "));
            foreach (var b in UnityEngine.Object.FindObjectsOfType<Selectable>())
                sb.AppendLine("button " + b.name + (UiInput.CanPress(b) ? "" : " (locked)"));
            return sb.ToString();
        }

        /// <summary>Runs one typed command; returns false on quit.</summary>
        public bool Command(string line)
        {
            // The line is split into at most three parts, so the third part keeps its inner
            // spaces; a blank line does nothing and keeps the loop going.
            var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            // Invariant culture makes "1.5" parse under any locale; a missing or non-numeric
            // argument throws out of Command.
            float F(int i) { return float.Parse(parts[i], CultureInfo.InvariantCulture); }
            switch (parts[0])
            {
                case "tap": Tap(F(1), F(2)); break;
                case "touch": Touch(F(1), F(2)); break;
                case "move": Move(F(1), F(2)); break;
                case "release": Release(); break;
                // Everything after "click " is the name, so a name with spaces works: "click Ok
                // Button" clicks "Ok Button".
                case "click": Click(line.Trim().Substring(6)); break;
                // parts[2] holds both numbers together, so the line is split again. For "drag Knob
                // 30 -40", that split gives dx 30 and dy -40.
                case "drag": Drag(parts[1], float.Parse(line.Trim().Split(' ')[2], CultureInfo.InvariantCulture), float.Parse(line.Trim().Split(' ')[3], CultureInfo.InvariantCulture)); break;
                case "type": Type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
                case "wait": Wait(F(1)); break;
                case "show": Console.Write(Show()); break;
                case "quit": return false;
                default: Console.WriteLine("unknown command: " + parts[0]); break;
            }
            return true;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // The game number defaults to 10, and the --data search starts after the first
            // argument.
            int game = args.Length > 0 ? int.Parse(args[0]) : 10;
            string data = "save";
            for (int i = 1; i + 1 < args.Length; i++) if (args[i] == "--data") data = args[i + 1];
            var session = new HostSession(game, data, Console.WriteLine);
            session.Wait(1f);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Each command is echoed with "> ", so it appears in the console output ahead of
                // the log lines it causes.
                Console.WriteLine("> " + line);
                if (!session.Command(line)) break;
            }
        }
    }
}
