// The start: the host's part of the headless engine stand-in. It registers the scene stand-ins,
// loads "Logo", runs 5 s of game time (the splash), then runs one frame after each input line:
//   tap PATH [METHOD [ARG]] | swipe up|down|left|right | wait SECONDS | show PATH
// and at the end of input sends the application's pause and quit messages.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Start must finish before the first line is read, so every command meets the scenes that Logo
    /// leads to after its 5 s splash.
    /// </summary>
    public static void Main(string[] args)
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
        Quit();
    }

    public static void Start()
    {
        Scenes.Register();
        Application.LoadLevel("Logo");
        Engine.RunFor(5f);
    }

    public static void Quit()
    {
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Broadcast("OnApplicationQuit");
    }

    /// <summary>Runs one input line, then one frame.</summary>
    public static void Run(string line)
    {
        // Runs of spaces collapse because empty entries are dropped, so "tap   Foo" gives the two
        // words "tap" and "Foo".
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line returns before Engine.Step, so it runs no frame.
        if (words.Length == 0) return;
        // A missing argument (words[1] past the end), a bad number or an exception from a tapped
        // method is caught below. For a method that Tap invokes by reflection, the inner
        // exception's message is the one printed.
        try
        {
            switch (words[0])
            {
                case "tap": Tap(Path(words[1]), words.Length > 2 ? words[2] : null, words.Length > 3 ? words[3] : null); break;
                case "swipe": Swipe(words[1]); break;
                // The invariant culture makes "wait 1.5" mean one and a half seconds under any
                // locale.
                case "wait": Engine.RunFor(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "show": Show(Path(words[1]).transform, ""); break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) { Console.WriteLine(words[0] + " failed: " + (e.InnerException ?? e).Message); }
        // This runs after unknown and failed commands too, so every non-blank line advances one
        // frame.
        Engine.Step();
    }

    /// <summary>The object at PATH: a root's name first, or a path below any root.</summary>
    public static GameObject Path(string path)
    {
        // For "GameUI/Pause", the root named GameUI is searched for "Pause" below it. For
        // "Pause/SFX", with no root of that name, the whole path is searched below each root in
        // turn, and the first hit wins.
        string[] parts = path.Split('/');
        foreach (GameObject root in Engine.Roots())
        {
            if (root.name == parts[0])
            {
                if (parts.Length == 1) return root;
                Transform t = root.transform.FindExisting(string.Join("/", parts.Skip(1)));
                if (t != null) return t.gameObject;
            }
            // This also runs when the root's name matched but the rest of the path was not found
            // under it, before the next root is tried.
            Transform below = root.transform.FindExisting(path);
            if (below != null) return below.gameObject;
        }
        throw new ArgumentException("no object at " + path);
    }

    static void Tap(GameObject target, string method, string arg)
    {
        if (method == null)
        {
            // Without a method name, the tap acts as a click on the target's Button, but only
            // while it is interactable.
            Button button = target.GetComponent<Button>();
            if (button.interactable) button.onClick.Invoke();
            else Console.WriteLine(target.name + " is not interactable");
            return;
        }
        foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
        {
            // GetMethods lists public methods only. With an argument, the method must take at
            // least one parameter. The first component that has a match is the one used.
            MethodInfo m = mb.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= (arg == null ? 0 : 1));
            if (m == null) continue;
            // Only the first parameter comes from the argument: enums by member name, other types
            // through Convert.ChangeType. Every other parameter takes its declared default. For
            // example, "tap X SetSpeed 2" on SetSpeed(int s, bool b = false) passes 2 and false.
            object[] values = m.GetParameters().Select((p, i) => i == 0 && arg != null
                ? (p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, arg) : Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture))
                : p.DefaultValue).ToArray();
            m.Invoke(mb, values);
            return;
        }
        throw new ArgumentException("no public " + method + " on " + target.name);
    }

    static void Swipe(string direction)
    {
        // Every swipe covers a quarter of the screen height on one axis. On a 1920-pixel-high
        // screen that is 480.
        float d = Screen.height / 4f;
        switch (direction)
        {
            case "up": Input.Swipe(new Vector2(0, d)); break;
            case "down": Input.Swipe(new Vector2(0, -d)); break;
            case "left": Input.Swipe(new Vector2(-d, 0)); break;
            case "right": Input.Swipe(new Vector2(d, 0)); break;
            default: throw new ArgumentException("swipe up, down, left or right");
        }
    }

    static void Show(Transform t, string indent)
    {
        // An inactive object is skipped together with its whole subtree.
        if (!t.gameObject.activeInHierarchy) return;
        Text text = t.GetComponents<Text>().FirstOrDefault();
        // The first Text component's text is shown only when it is non-empty. Each level of depth
        // adds two spaces of indent.
        Console.WriteLine(indent + t.name + (text != null && text.text != "" ? ": " + text.text : ""));
        foreach (Transform child in t) Show(child, indent + "  ");
    }
}
