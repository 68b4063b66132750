// The start: does what Unity does for a built game (scene table, frames, input) and reads commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameHost keeps no state of its own and acts on the engine's static state, so Boot must run
/// before any Run call, and each Boot replaces the world that earlier commands acted on.
/// </summary>
public static class GameHost
{
    /// <summary>The build settings' scene list, in SceneID order (the build index).</summary>
    public static void RegisterScenes()
    {
        // A scene's position in this list is its scene ID, so clearing first keeps every
        // registration at the same index when Boot runs again.
        Engine.Scenes.Clear();
        Engine.Scenes.Add(new Engine.SceneDef("InitScene", typeof(InitSceneController)));
        Engine.Scenes.Add(new Engine.SceneDef("HomeScene", typeof(HomeSceneController), typeof(HomeSceneContent)));
        Engine.Scenes.Add(new Engine.SceneDef("LevelSelectScene", typeof(LevelSelectSceneController), typeof(MapRooms)));
        Engine.Scenes.Add(new Engine.SceneDef("HiddenObjectScene", typeof(HiddenObjectSceneController), typeof(LevelContent)));
        Engine.Scenes.Add(new Engine.SceneDef("Match3Scene", typeof(Match3SceneController), typeof(LevelManager), typeof(AI), typeof(Match3SceneContent)));
        Engine.Scenes.Add(new Engine.SceneDef("Match3HexaScene", typeof(Elvevan.Match3hexa.Match3HexagonalGameDataController), typeof(HexBoardScene)));
        Engine.Scenes.Add(new Engine.SceneDef("TitleScene", typeof(TitleSceneController)));
        Engine.Scenes.Add(new Engine.SceneDef("OpeningScene", typeof(OpeningSceneController), typeof(OpeningMails)));
        Engine.Scenes.Add(new Engine.SceneDef("OnetScene", typeof(Elvevan.Onet.OnetGameDataController), typeof(OnetBoardScene)));
        Engine.Scenes.Add(new Engine.SceneDef("SolitaireScene", typeof(SolitaireSceneController), typeof(SolitaireTable)));
        Engine.Scenes.Add(new Engine.SceneDef("OldPlayfabLoaderScene", typeof(OldPlayfabLoaderSceneController)));
        // The script execution order: the level's items are read before the customers ask for them.
        Engine.ExecutionOrder[typeof(HOSystem)] = -1;
    }

    /// <summary>
    /// An empty world with the data folder and seed given, the time sources pointed at the local time server
    /// (its clock this machine's, DAYS ahead), then scene 0 loaded.
    /// </summary>
    public static void Boot(string dataDir, int seed = 0, bool debug = false, double days = 0)
    {
        Engine.Reset();
        // NtpPort is zero only until the server first starts, so it starts once per process; later
        // boots reuse it and only move its clock offset on the next line, so days 2 puts the
        // game's clock two days ahead.
        if (TimeServer.NtpPort == 0) TimeServer.Start(TimeSpan.FromDays(days));
        TimeServer.Offset = TimeSpan.FromDays(days);
        TimeManager.ntpServerHost = "127.0.0.1";
        TimeManager.ntpServerPort = TimeServer.NtpPort;
        TimeManager.timeServerUrl = TimeServer.HttpUrl;
        Engine.DataPath = dataDir;
        Engine.Seed = seed;
        Engine.DebugBuild = debug;
        RegisterScenes();
        // A new start: the game's one-time setup runs again (its static flags would otherwise outlive the old world).
        Core.alreadyInit = Core.isReInit = Core.isQuitting = false;
        // The prefab values are filled before scene 0 loads, so objects created from those prefabs
        // by the scene already see them.
        PrefabContent.Fill();
        Engine.LoadScene(0);
        // One frame runs right after the load, so the first scene's start-up has happened before
        // the first command is read.
        Engine.RunFrame();
    }

    /// <summary>Runs one command line; returns false on quit.</summary>
    public static bool Run(string line, TextWriter output)
    {
        // The line splits at its first space into a command and the rest: "tap Canvas/Play Button"
        // gives "tap" and "Canvas/Play Button".
        string[] parts = line.Trim().Split(' ', 2);
        // Blank lines and lines starting with # are skipped and keep the session going.
        if (parts[0].Length == 0 || parts[0].StartsWith("#")) return true;
        // The whole argument with its outer quotes stripped; the one-argument commands (wait,
        // click, tap, key, pause, tree) use this.
        string rest = parts.Length > 1 ? parts[1].Trim().Trim('"') : "";
        // drag and call take up to three words (path and two values), the other commands up to two
        // (path and the rest of the line).
        string[] a = Split(parts.Length > 1 ? parts[1].Trim() : "", parts[0] == "drag" ? 3 : parts[0] == "call" ? 3 : 2);
        switch (parts[0]) {
            case "wait":
                // The invariant culture makes "0.5" a half second whatever the machine's locale.
                Engine.RunSeconds(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "call": {
                GameObject go = Find(a[0], output);
                // Without a method name, call only looks the object up, then runs the frame.
                if (go != null && a.Length > 1) Call(go, a[1], a.Length > 2 ? a[2] : null, output);
                Engine.RunFrame();
                break;
            }
            case "click": {
                GameObject go = Find(rest, output);
                if (go == null) break;
                // A toggle on the object takes precedence over a button and is flipped directly
                // instead of clicked.
                if (go.TryGetComponent(out Toggle toggle)) toggle.isOn = !toggle.isOn;
                else if (go.TryGetComponent(out Button button) && button.interactable) {
                    // As the event system does, an exception in a listener is logged.
                    try { button.onClick.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                }
                else output.WriteLine("no button at " + rest);
                Engine.RunFrame();
                break;
            }
            case "tap": {
                GameObject go = Find(rest, output);
                // Both lookups walk up from the object; a MetaGesture is used only where no
                // TapGesture is found, and a null object finds neither.
                TapGesture gesture = InParent<TapGesture>(go);
                MetaGesture pointer = gesture == null ? InParent<MetaGesture>(go) : null;
                // The hit carries the nearest collider up the parent chain and the object's world
                // position as the tap point.
                if (gesture != null) gesture.Tap(new TouchScript.Hit.HitData(new RaycastHit2D { collider = InParent<Collider2D>(go), point = go.transform.position }));
                else if (pointer != null) pointer.Press(ViewportPoint(go.transform.position));
                else if (go != null) Mouse(go.transform.position, Vector3.zero);
                Engine.RunFrame();
                break;
            }
            case "drag": {
                GameObject go = Find(a[0], output);
                TransformGesture gesture = InParent<TransformGesture>(go);
                // drag needs both offsets after the path, in world units, parsed with the
                // invariant culture.
                var delta = new Vector3(ParseFloat(a[1]), ParseFloat(a[2]), 0);
                if (gesture != null) gesture.Drag(delta);
                else if (go != null) Mouse(go.transform.position, delta);
                Engine.RunFrame();
                break;
            }
            case "type": {
                GameObject go = Find(a[0], output);
                if (go != null && go.TryGetComponent(out TMP_InputField field)) {
                    // A missing value types an empty string, and onEndEdit is invoked by hand so
                    // its listeners run as they would when editing ends.
                    field.text = a.Length > 1 ? a[1] : "";
                    field.onEndEdit.Invoke(field.text);
                } else if (go != null && go.TryGetComponent(out TMP_Dropdown dropdown)) {
                    // A dropdown option is chosen by its exact text; a text not among the options
                    // gives index -1.
                    dropdown.value = dropdown.options.FindIndex(o => o.text == (a.Length > 1 ? a[1] : ""));
                } else if (go != null && go.TryGetComponent(out Slider slider)) {
                    slider.value = ParseFloat(a.Length > 1 ? a[1] : "0");
                } else if (go != null) output.WriteLine("no input field at " + a[0]);
                Engine.RunFrame();
                break;
            }
            case "key":
                // The key name matches KeyCode case-insensitively, so "escape" is KeyCode.Escape;
                // it goes into KeysDown for the frame that follows.
                Engine.KeysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                Engine.RunFrame();
                break;
            case "pause":
                // "pause on" pauses the application; any other word resumes it.
                Engine.ApplicationPause(rest == "on");
                Engine.RunFrame();
                break;
            case "tree":
                if (rest.Length == 0) {
                    foreach (GameObject root in Engine.Roots.Where(r => r.activeInHierarchy)) Tree(root.transform, 0, output);
                } else if (Find(rest, output) is GameObject go) {
                    Tree(go.transform, 0, output);
                }
                break;
            case "quit":
                // quit ends the loop at once, without running another frame.
                return false;
            default:
                output.WriteLine("unknown command: " + parts[0]);
                break;
        }
        // A quit requested by the game during the command also ends the loop.
        return !Engine.QuitRequested;
    }

    /// <summary>At most COUNT words, the last one the rest of the line; a word may be quoted ("Overlay Canvas/WChangeName").</summary>
    static string[] Split(string text, int count)
    {
        var words = new List<string>();
        // Each pass takes one word, quoted or up to the next space, until one slot is left for the
        // remainder. Split("\"A B/C\" Foo 3", 3) gives "A B/C", then "Foo", then "3".
        while (text.Length > 0 && words.Count < count - 1) {
            int end = text[0] == '"' ? text.IndexOf('"', 1) : text.IndexOf(' ');
            // An unclosed quote or a last word with no space ends the loop, and the remaining text
            // becomes the final word.
            if (end < 0) break;
            words.Add(text.Substring(text[0] == '"' ? 1 : 0, text[0] == '"' ? end - 1 : end));
            text = text.Substring(end + 1).TrimStart();
        }
        // Empty text returns an empty array.
        if (text.Length > 0) words.Add(text.Trim('"'));
        return words.ToArray();
    }

    /// <summary>The component on the object or its nearest parent that has one (looking adds nothing to a placeholder).</summary>
    static T InParent<T>(GameObject go) where T : class
    {
        // A null object gives null without a walk.
        for (Transform t = go == null ? null : go.transform; t != null; t = t.parent) {
            if (t.TryGetComponent(out T found)) return found;
        }
        return null;
    }

    /// <summary>Where no gesture takes it, a tap or drag is the mouse: pressed at FROM, moved by DELTA over ten frames, released.</summary>
    static void Mouse(Vector3 from, Vector3 delta)
    {
        Engine.MousePosition = from;
        Engine.MouseHeld = true;
        // The press gets a frame of its own before any movement.
        Engine.RunFrame();
        // Up to ten frames move the mouse evenly, and a zero delta skips them: delta (2,0) visits
        // from+0.2 through from+2.
        for (int i = 1; i <= 10 && delta != Vector3.zero; i++) {
            Engine.MousePosition = from + delta * (i / 10f);
            Engine.RunFrame();
        }
        Engine.MouseHeld = false;
        // No frame runs for the release here; the caller's RunFrame applies it.
        Engine.MouseUp = true;
    }

    /// <summary>Where a world point is on the main camera's screen, 0..1 each way.</summary>
    static Vector2 ViewportPoint(Vector3 p)
    {
        Camera cam = Camera.main;
        // This uses the orthographic view size. With orthographicSize 5 and aspect 16/9, height is
        // 10 and width about 17.78, so a point 4.44 right of the camera maps to x 0.75.
        float height = cam.orthographicSize * 2f, width = height * cam.aspect;
        return new Vector2(0.5f + (p.x - cam.transform.position.x) / width, 0.5f + (p.y - cam.transform.position.y) / height);
    }

    static float ParseFloat(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

    static GameObject Find(string path, TextWriter output)
    {
        // A miss is reported on the command's output, and the null returned makes callers skip
        // their action.
        GameObject go = Engine.Find(path);
        if (go == null) output.WriteLine("not found: " + path);
        return go;
    }

    /// <summary>SendMessage, as an Inspector-wired button does, with the argument turned into the parameter's type.</summary>
    static void Call(GameObject go, string method, string arg, TextWriter output)
    {
        object value = arg;
        if (arg != null) {
            // The first component with a one-parameter method of this name decides how the
            // argument is converted; if none has one, it is sent as a string.
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) {
                MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
                if (m == null) continue;
                Type t = m.GetParameters()[0].ParameterType;
                // Enum names match case-insensitively, strings and objects pass through unchanged,
                // and other types are converted with the invariant culture, so "3" becomes 3 for
                // an int.
                value = t.IsEnum ? Enum.Parse(t, arg, true) : t == typeof(string) || t == typeof(object) ? arg : Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture);
                break;
            }
        }
        // A null argument sends the message with no parameter. RequireReceiver makes Unity log an
        // error when nothing receives it.
        if (value == null) go.SendMessage(method, SendMessageOptions.RequireReceiver);
        else go.SendMessage(method, value, SendMessageOptions.RequireReceiver);
    }

    static void Tree(Transform t, int depth, TextWriter output)
    {
        // An inactive object is skipped together with its whole subtree.
        if (!t.gameObject.activeInHierarchy) return;
        var sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name).Append(" [");
        // Transform subclasses such as RectTransform are left out too, so a line reads like "
        // Play Button [CanvasRenderer, Image, Button]".
        sb.Append(string.Join(", ", t.gameObject.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name))).Append(']');
        if (t.TryGetComponent(out TMP_Text text) && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text).Append('"');
        if (t.TryGetComponent(out SpriteRenderer sprite) && sprite.sprite != null) sb.Append(" <").Append(sprite.sprite.name).Append('>');
        // An image's picture, where it is not the blank one named after its object.
        if (t.TryGetComponent(out Image image) && image.sprite != null && image.sprite.name != t.name) sb.Append(" <").Append(image.sprite.name).Append('>');
        output.WriteLine(sb.ToString());
        foreach (Transform child in t) Tree(child, depth + 1, output);
    }

    public static int Main(string[] args)
    {
        string dataDir = null, file = null;
        int seed = 0;
        bool debug = false;
        double days = 0;
        // --data, --seed and --days take the next argument; any other argument is the script file,
        // and the last one given wins.
        for (int i = 0; i < args.Length; i++) {
            if (args[i] == "--data") dataDir = args[++i];
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--debug") debug = true;
            else if (args[i] == "--days") days = double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture);
            else file = args[i];
        }
        // The default data folder is .hogame in the user's home folder, created if it does not
        // exist.
        dataDir ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hogame");
        Directory.CreateDirectory(dataDir);
        Boot(dataDir, seed, debug, days);
        TextReader input = file != null ? new StreamReader(file) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null) {
            // Script lines are echoed with "> " so the transcript shows each command before its
            // output.
            if (file != null) Console.WriteLine("> " + line);
            if (!Run(line, Console.Out)) break;
        }
        // The exit code is 0 whether input ran out or quit was called.
        return 0;
    }
}
