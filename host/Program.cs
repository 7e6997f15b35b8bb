// The start: stands in for Unity loading the boot scene and the "Play" scene, then drives the player loop from commands on standard input.
//
// GameHost.Boot() resets the engine, registers the "Play" scene and puts up the loading screen (LoadingHandler),
// which loads "Play" once consent calls back. GameHost.Execute(line) runs one command and returns its output:
//   wait SECONDS            run frames for that much game time
//   send PATH METHOD        a frame in which METHOD is sent to the object at PATH (a tk2d button press); PATH is names
//                           joined by '/', name[i] = the i-th active sibling of that name; the first name is an active
//                           root object, else the first active object of that name found breadth-first; a button
//                           (tk2dUIItem) at PATH sends itself along to the nearest object up its parents that takes METHOD
//   key KEYNAME             hold a key (KeyCode name) for one frame
//   mouse X Y BUTTON up|down   move the pointer to screen X Y, press or release mouse BUTTON (0 left, 1 right); one frame
//   pause / resume          OnApplicationPause(true / false)
//   screen                  the active objects as a tree: name, localPosition, TextMeshPro text, tk2dSprite name;
//                           then what is heard: "sound: music=CLIP|off effects=on|off" (BMSoundHelper)
//   quit                    OnApplicationQuit; GameHost.Done turns true
// Main feeds standard input to Execute, one line each, and quits at end of input. Env: GAME_DATA_PATH moves saves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
    public static bool Done { get; private set; }

    public static void Boot()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Done = false;
        SceneManager.RegisterScene("Play", BuildPlay);
        Make<LoadingHandler>("Loading");
    }

    /// <summary>The "Play" scene as Unity would load it: camera, game scene root, Director and the scene singletons.</summary>
    static void BuildPlay()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<tk2dCamera>();
        var gameScene = new GameObject("GameScene");
        // The scene's execution order: PlannerBuild counts the levels and GemHuntSystem opens its window before the
        // Director opens the first scene.
        Make<PlannerBuild>("PlannerBuild", p => p.lastLevelNumber = 0);
        Make<GemHuntSystem>("GemHuntSystem");
        Make<Director>("Director", d =>
        {
            d.gameScene = gameScene;
            d.levelSceneObject = Resources.Load<GameObject>("LevelScene");
            d.editSceneObject = Resources.Load<GameObject>("EditScene");
        });
        Make<HeartSystem>("HeartSystem");
        Make<LogItemState>("LogItemState");
        Make<SoundMaxChannel>("SoundMaxChannel");
    }

    /// <summary>Creates the object inactive, sets its inspector fields, fills the rest, then activates it (Awake sees the fields).</summary>
    static T Make<T>(string name, Action<T> inspector = null) where T : Component
    {
        var g = new GameObject(name);
        g.SetActive(false);
        T c = g.AddComponent<T>();
        inspector?.Invoke(c);
        Placeholder.Fill(c);
        g.SetActive(true);
        return c;
    }

    public static string Execute(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return "";
        try
        {
            string output = Run(w, line.Trim());
            if (Engine.QuitRequested && !Done) Quit();
            return output;
        }
        catch (FormatException) { return "error: bad arguments: " + line.Trim(); }
    }

    static string Run(string[] w, string line)
    {
        switch (w[0])
        {
            case "wait" when w.Length == 2:
                Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                return "";
            case "send" when w.Length >= 3:
                string path = line.Substring(4, line.LastIndexOf(' ') - 4).Trim();
                GameObject target = Resolve(path);
                if (target == null) return "error: no active object at " + path;
                var button = target.GetComponent<tk2dUIItem>();
                GameObject receiver = target;
                while (button != null && receiver.transform.parent != null && !receiver.GetComponents<MonoBehaviour>().Any(
                    b => b.GetType().GetMethod(w[w.Length - 1], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null))
                    receiver = receiver.transform.parent.gameObject;
                Engine.Step(() => receiver.SendMessage(w[w.Length - 1], button));
                return "";
            case "key" when w.Length == 2:
                if (!Enum.TryParse(w[1], true, out KeyCode key)) return "error: no key " + w[1];
                Input.SetKey(key, true);
                Engine.Step();
                Input.SetKey(key, false);
                return "";
            case "mouse" when w.Length == 5 && (w[4] == "up" || w[4] == "down"):
                var at = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0);
                Input.SetMouse(at, int.Parse(w[3], CultureInfo.InvariantCulture), w[4] == "down");
                Engine.Step();
                return "";
            case "pause":
            case "resume":
                Engine.Pause(w[0] == "pause");
                return "";
            case "screen":
                var s = new StringBuilder();
                Dump(Engine.Roots.Where(g => g.activeSelf && g.hideFlags == HideFlags.None).ToList(), 0, s);
                s.Append("sound: music=").Append(BMSoundHelper.CurrentBGM ?? "off").Append(" effects=").Append(BMSoundHelper.EnableSFX ? "on" : "off");
                return s.ToString().TrimEnd('\n');
            case "quit":
                Quit();
                return "";
        }
        return "error: unknown command: " + line;
    }

    static void Quit()
    {
        Engine.Quit();
        Done = true;
    }

    /// <summary>PATH: names joined by '/', each "name" or "name[i]" (the i-th active one of that name).</summary>
    public static GameObject Resolve(string path)
    {
        GameObject at = null;
        foreach (string part in path.Split('/'))
        {
            var m = Regex.Match(part, @"^(.*?)(?:\[(\d+)\])?$");
            string name = m.Groups[1].Value;
            int i = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
            if (at == null)
            {
                var roots = Engine.Roots.Where(g => g.activeInHierarchy && g.name == name).ToList();
                at = i < roots.Count ? roots[i] : BreadthFirst(name).Skip(i).FirstOrDefault();
            }
            else at = Children(at).Where(g => g.name == name).Skip(i).FirstOrDefault();
            if (at == null) return null;
        }
        return at;
    }

    static IEnumerable<GameObject> Children(GameObject g) =>
        Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i).gameObject).Where(k => k.activeSelf);

    static IEnumerable<GameObject> BreadthFirst(string name)
    {
        var queue = new Queue<GameObject>(Engine.Roots.Where(g => g.activeSelf && g.hideFlags == HideFlags.None));
        while (queue.Count > 0)
        {
            GameObject g = queue.Dequeue();
            if (g.name == name) yield return g;
            foreach (var k in Children(g)) queue.Enqueue(k);
        }
    }

    static void Dump(List<GameObject> objects, int depth, StringBuilder s)
    {
        foreach (GameObject g in objects)
        {
            int same = objects.Count(o => o.name == g.name);
            string index = same > 1 ? "[" + objects.Where(o => o.name == g.name).ToList().IndexOf(g) + "]" : "";
            Vector3 p = g.transform.localPosition;
            s.Append(' ', depth * 2).Append(g.name).Append(index)
             .Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z));
            foreach (var text in g.GetComponents<TMPro.TextMeshPro>()) s.Append(" text=\"").Append(text.text).Append('"');
            foreach (var sprite in g.GetComponents<tk2dSprite>()) s.Append(" sprite=").Append(sprite.spriteName);
            s.Append('\n');
            Dump(Children(g).ToList(), depth + 1, s);
        }
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.Boot();
        string line;
        while (!GameHost.Done && (line = Console.ReadLine()) != null)
        {
            string output = GameHost.Execute(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        if (!GameHost.Done) GameHost.Execute("quit");
        return 0;
    }
}
