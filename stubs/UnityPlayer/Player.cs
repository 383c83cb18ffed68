// The host: plays the Unity player's part. It opens the first scene ("Title"), runs frames, and
// carries out one command a line (click, touch, drag, city, slide, type, key, wait, frames, show,
// scene, quit): a player's gestures and no more; the tests drive it the same way.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityPlayer
{
    public class Player
    {
        /// <summary>Game time run after each command, so the game answers it.</summary>
        public const float SettleSeconds = 0.5f;
        public readonly TextWriter Out;

        /// <summary>The game-server stand-in, started once for the process; the game's server
        /// names point at it unless the setting UNITY_SERVER_MAP says otherwise.</summary>
        public static GameServerStandIn.GameServer Server { get; private set; }

        public Player(TextWriter output)
        {
            Out = output;
            if (Server == null)
            {
                Server = new GameServerStandIn.GameServer();
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_SERVER_MAP")))
                    Environment.SetEnvironmentVariable("UNITY_SERVER_MAP", Server.ServerMap);
            }
            Assembly.Load("Game");
            SceneManager.SceneFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");
        }

        /// <summary>A fresh start of the program: no objects, prefs read again, the first scene.</summary>
        public void Start(string scene = "Title")
        {
            Engine.Reset();
            // A fresh start with the same seed repeats UnityEngine.Random's draws.
            if (int.TryParse(Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED"), out int seed)) UnityEngine.Random.InitState(seed);
            PlayerPrefs.Reload();
            ResetGameStatics();
            SceneManager.Load(scene, LoadSceneMode.Single);
            Engine.Run(SettleSeconds);
        }

        static Dictionary<FieldInfo, object> statics;

        /// <summary>Static fields of the game keep their values for the life of a process, as in a
        /// player; starting the program again in one process puts back the values they began with.</summary>
        static void ResetGameStatics()
        {
            if (statics == null)
            {
                statics = new Dictionary<FieldInfo, object>();
                foreach (var t in Assembly.Load("Game").GetTypes().Where(t => !t.IsGenericTypeDefinition))
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.IsLiteral && !f.IsInitOnly) statics[f] = f.GetValue(null);
            }
            foreach (var kv in statics) kv.Key.SetValue(null, kv.Value);
        }

        public bool Quit { get { return Engine.QuitRequested; } }

        /// <summary>Carries out one command line; returns false for an unknown or failed command.</summary>
        public bool Do(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "click": return Settle(Click(rest));
                case "type":
                {
                    int s = rest.IndexOf(' ');
                    var field = Find(s < 0 ? rest : rest.Substring(0, s))?.GetComponent<InputField>();
                    if (field == null || !field.IsInteractable()) return Fail("no input field " + rest);
                    field.Type(s < 0 ? "" : rest.Substring(s + 1));
                    return Settle(true);
                }
                case "touch":
                case "drag":
                {
                    var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var go = parts.Length > 0 ? Find(parts[0]) : null;
                    if (go == null) return Fail("no object " + rest);
                    float Number(int i) { return parts.Length > i ? float.Parse(parts[i], CultureInfo.InvariantCulture) : 0f; }
                    if (cmd == "touch") Input.TouchObject(go, Vector2.zero, Number(1));
                    else Input.TouchObject(go, new Vector2(Number(1), Number(2)), 0f);
                    return Settle(true);
                }
                case "city":
                {
                    // A touch on a city of the globe or the flat map, as the map's touch hands it on.
                    var map = UnityEngine.Object.FindObjectOfType<PlanetManager>();
                    if (map == null || !int.TryParse(rest, out int city)) return Fail("no map to touch " + rest);
                    map.TouchCity(city);
                    return Settle(true);
                }
                case "slide":
                {
                    int s = rest.LastIndexOf(' ');
                    var slider = s < 0 ? null : Find(rest.Substring(0, s))?.GetComponent<Slider>();
                    if (slider == null || !slider.IsInteractable()) return Fail("no slider to move " + rest);
                    slider.value = float.Parse(rest.Substring(s + 1), CultureInfo.InvariantCulture);
                    return Settle(true);
                }
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                    Engine.Step();
                    return Settle(true);
                case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); return true;
                case "frames": for (int i = int.Parse(rest); i > 0 && !Quit; i--) Engine.Step(); return true;
                case "show": Out.Write(Show()); return true;
                case "scene": Out.WriteLine(SceneManager.GetActiveScene().name); return true;
                case "quit": Engine.QuitRequested = true; return true;
                default: return Fail("unknown command " + cmd);
            }
        }

        bool Settle(bool ok) { if (ok) Engine.Run(SettleSeconds); return ok; }
        bool Fail(string why) { Out.WriteLine("? " + why); return false; }

        /// <summary>A press: a toggle flips, then the object's button fires.</summary>
        bool Click(string path)
        {
            var go = Find(path);
            var toggle = go?.GetComponent<Toggle>();
            var b = go?.GetComponent<Button>();
            if (toggle == null && b == null) return Fail("no button " + path);
            if (toggle != null)
            {
                if (!toggle.IsInteractable()) return Fail("toggle disabled " + path);
                toggle.isOn = !toggle.isOn;
            }
            if (b != null && !b.Press()) return Fail("button disabled " + path);
            return true;
        }

        // ---- paths ------------------------------------------------------------------------
        /// <summary>An object's path: names from its root, with [n] where siblings share a name.</summary>
        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (var t = go.transform; t != null; t = t.parent)
            {
                var siblings = Siblings(t);
                var same = siblings.Where(s => s.name == t.name).ToList();
                parts.Add(same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name);
            }
            parts.Reverse();
            return string.Join("/", parts);
        }

        static List<Transform> Siblings(Transform t)
        {
            return t.parent == null
                ? Engine.Roots().Select(g => g.transform).ToList()
                : Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild).ToList();
        }

        /// <summary>The active object at a path as PathOf writes it.</summary>
        public static GameObject Find(string path)
        {
            List<Transform> level = Engine.Roots().Select(g => g.transform).ToList();
            Transform hit = null;
            foreach (var part in path.Split('/'))
            {
                string name = part;
                int index = 0, br = part.LastIndexOf('[');
                if (br > 0 && part.EndsWith("]") && int.TryParse(part.Substring(br + 1, part.Length - br - 2), out index))
                    name = part.Substring(0, br);
                else index = 0;
                var same = level.Where(s => s.name == name).ToList();
                if (index >= same.Count) return null;
                hit = same[index];
                level = Enumerable.Range(0, hit.childCount).Select(hit.GetChild).ToList();
            }
            return hit != null && hit.gameObject.activeInHierarchy ? hit.gameObject : null;
        }

        /// <summary>The screen: active texts, fields and buttons in hierarchy order, then any message box.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            var boxes = new List<GameObject>();
            foreach (var go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go.GetComponent<MessageBox>() != null) boxes.Add(go);
                var button = go.GetComponent<Button>();
                var input = go.GetComponent<InputField>();
                var text = go.GetComponent<Text>();
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null) sb.AppendLine("[" + PathOf(go) + "] " + (toggle.isOn ? "(on)" : "(off)") + (toggle.IsInteractable() ? "" : " (disabled)"));
                else if (button != null) sb.AppendLine("[" + PathOf(go) + "]" + (button.IsInteractable() ? "" : " (disabled)"));
                else if (input != null) sb.AppendLine("<" + PathOf(go) + "> " + input.text);
                else if (text != null && text.enabled && text.text.Trim().Length > 0 && go.GetComponentInParent<InputField>() == null)
                    sb.AppendLine("  " + text.text.Replace("\n", " / "));
            }
            foreach (var box in boxes)
                sb.AppendLine("Message: " + box.GetComponent<MessageBox>().textMessage.text.Replace("\n", " / "));
            return sb.ToString();
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            var player = new Player(Console.Out);
            player.Start(args.Length > 0 ? args[0] : "Title");
            string line;
            while (!player.Quit && (line = Console.ReadLine()) != null)
            {
                player.Do(line);
                Console.Out.Flush();
            }
            return 0;
        }
    }
}
