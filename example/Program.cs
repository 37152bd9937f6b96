/*
 * Drives the game from typed commands on standard input. Main rejects an unknown sample name, then
 * Start registers the scenes and either loads scene 0 or clears the engine and builds the named
 * sample. Each line then goes through Run until input ends or Engine.quitRequested is set. Run
 * turns a command into Input.Set and Engine calls, or finds objects by name or path through Find
 * and PathOf. The show command prints an object's components through reflection and Format, and
 * uses the sample name that Start stored.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: registers the scenes, loads scene 0 (or builds the tween sample named as its argument)
/// and runs frames from typed commands, one a line.
/// </summary>
public static class Program
{
    const string Usage = "usage: hold NAME [VALUE] | release NAME | press NAME [VALUE] | click OBJECT | set OBJECT VALUE | wait N | show OBJECT|PATH";

    static string sample;

    public static void Main(string[] args)
    {
        // Floats parse and print with '.' on every machine; under a comma-decimal culture "0.5"
        // would not read as one half.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // An unknown sample name stops before any scene is registered or built.
        if (args.Length > 0 && !Scenes.Samples.ContainsKey(args[0]))
        {
            Console.WriteLine("no sample " + args[0] + "; samples: " + string.Join(", ", Scenes.Samples.Keys));
            return;
        }
        Start(args.FirstOrDefault());
        string line;
        // The quit flag is tested before each read, so no further line is consumed once a command
        // has asked to quit.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
            Console.Write(Run(line));
        if (Engine.quitRequested) Console.WriteLine("quit");
    }

    public static void Start(string sampleName = null)
    {
        Scenes.Register();
        sample = sampleName;
        if (sample == null) Engine.LoadSceneNow(0);
        else
        {
            Engine.Clear();
            Scenes.Samples[sample]();
        }
    }

    /// <summary>Carries out one command and returns what it prints.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so "hold   Jump" still gives two words.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string rest = string.Join(" ", words.Skip(1));
        // Value defaults to 1 and is replaced only when there are exactly three words and the
        // third parses. "hold Jump" keeps 1 because TryParse is never reached, "hold Horizontal
        // -1" gives -1, and "hold Jump x" fails every guard and prints the usage.
        float value = 1;
        bool valued = words.Length == 3 && float.TryParse(words[2], out value);
        switch (words[0])
        {
            case "hold" when words.Length == 2 || valued:
                Input.Set(words[1], value);
                return "";
            case "release" when words.Length == 2:
                Input.Set(words[1], 0);
                return "";
            // The input is held for exactly one Engine.Step and then dropped back to 0.
            case "press" when words.Length == 2 || valued:
                Input.Set(words[1], value);
                Engine.Step();
                Input.Set(words[1], 0);
                return "";
            // Negative or non-numeric frame counts fail the guard and fall through to the usage
            // line.
            case "wait" when words.Length == 2 && int.TryParse(words[1], out int frames) && frames >= 0:
                Engine.Run(frames);
                return "";
            case "click" when words.Length > 1:
                // Only active objects are searched, taking the first in Engine.Objects order whose
                // Button matches by object name or by its child Text. Because rest keeps its
                // spaces, a label of several words can be clicked.
                var button = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Button>())
                    .FirstOrDefault(b => b != null && (b.name == rest || b.GetComponentInChildren<Text>()?.text == rest));
                if (button == null) return "no active button " + rest + "\n";
                button.onClick.Invoke();
                return "";
            case "set" when words.Length > 2:
                // Every word between "set" and the last one forms the object name, so names with
                // spaces work; the last word is always the value.
                var target = Find(string.Join(" ", words.Skip(1).Take(words.Length - 2)));
                string v = words[words.Length - 1];
                // Scrollbar is tried before Toggle, and a missing object falls to the same message
                // as a wrong value.
                if (target?.GetComponent<Scrollbar>() != null && float.TryParse(v, out float f))
                    target.GetComponent<Scrollbar>().value = f;
                else if (target?.GetComponent<Toggle>() != null && (v == "true" || v == "false" || v == "1" || v == "0"))
                    target.GetComponent<Toggle>().isOn = v == "true" || v == "1";
                else return "set takes a Scrollbar and a number, or a Toggle and true/false\n";
                return "";
            case "show" when words.Length > 1:
                var shown = Find(rest);
                return shown == null ? "no object " + rest + "\n" : Show(shown);
        }
        return Usage + "\n";
    }

    // An active object of that name, or that ends that path of names (Player2/InputSign/Up), first,
    // else an inactive one.
    static GameObject Find(string name) =>
        Engine.Objects.Where(g => ("/" + PathOf(g)).EndsWith("/" + name)).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

    /// <summary>
    /// Builds the root-first path, for example "Player2/InputSign/Up". Find prefixes both sides
    /// with '/', so "Up" matches ".../Up" but not an object named "SignUp".
    /// </summary>
    static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

    static string Show(GameObject go)
    {
        // A built sample has no scene of its own, so its name stands in for the active scene's
        // name.
        var scene = sample ?? UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        var text = $"{go.name} {(go.activeInHierarchy ? "active" : "inactive")} {go.transform.position} (scene {scene}, frame {Time.frameCount}, timeScale {Time.timeScale})\n";
        foreach (var c in go.GetComponents<Component>())
        {
            // Transform is skipped because its position is already on the header line.
            if (c is Transform) continue;
            // Lists public fields plus indexer-free properties declared on Behaviour subclasses.
            // IsSubclassOf is strict, so properties declared on Behaviour itself or its bases are
            // left out.
            var members = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(m => (m.Name, m.GetValue(c)))
                .Concat(c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.DeclaringType.IsSubclassOf(typeof(Behaviour)) && p.GetIndexParameters().Length == 0)
                    .Select(p => (p.Name, p.GetValue(c))));
            text += "  " + c.GetType().Name + ": " + string.Join(" ", members.Select(m => m.Name + "=" + Format(m.Item2))) + "\n";
        }
        return text;
    }

    /// <summary>
    /// Arm order matters. A string is IEnumerable and would otherwise print as a list of chars, and
    /// IDictionary must come before IEnumerable. Unity objects test through their bool conversion,
    /// so a destroyed one prints "null". As a worked example, 0.12345f prints "0.123" and 2f prints
    /// "2".
    /// </summary>
    static string Format(object v) => v switch
    {
        null => "null",
        UnityEngine.Object o => o ? o.name : "null",
        float f => f.ToString("0.###"),
        LayerMask l => l.value.ToString(),
        Material m => "offset" + m.mainTextureOffset,
        string s => "\"" + s + "\"",
        IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ":" + Format(d[k]))) + "}",
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
        _ => v.ToString(),
    };
}
