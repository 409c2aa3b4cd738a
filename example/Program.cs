/*
 * Drives the game from text: Main starts a fresh engine, then hands each line of standard input to
 * Execute until input ends. Execute splits the line into words and picks a case by the first word
 * joined with the word count, so each command accepts exactly one number of words. Click and
 * member reads resolve a TYPE.MEMBER path in two steps: Member finds a scene component by its type
 * name, then Invoke walks the dotted members by reflection. Show prints one line per active object
 * with the state its components expose.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part. It registers the scenes, loads scene 0 and reads commands, one a
/// line, from standard input; frames run only on `wait`.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // With no argument the prefs live in example.prefs.
        Start(args.Length > 0 ? args[0] : "example.prefs");
        // ReadLine returns null at end of input, which ends the loop and the program.
        for (string line; (line = Console.ReadLine()) != null;) Execute(line);
    }

    /// <summary>A fresh engine with its PlayerPrefs in that file, the scenes registered and scene 0 loaded.</summary>
    public static void Start(string prefsPath)
    {
        Engine.Reset(prefsPath);
        // Every run starts offline; only the online command sets both flags.
        PhotonNetwork.connected = PhotonNetwork.isMasterClient = false;
        Scenes.Register();
        Engine.LoadScene(0);
    }

    public static void Execute(string line)
    {
        // Empty entries are dropped, so "wait    2" still yields exactly two words.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try
        {
            // The key carries the word count, so a wrong arity misses every case: "wait" alone
            // becomes "wait/1" and throws unknown command.
            switch (w[0] + "/" + w.Length)
            {
                case "wait/2": Engine.Run(Number(w[1])); break;
                // A numeric argument loads by index and anything else by name; the int is cast to
                // object so both branches share one type.
                case "load/2": Engine.LoadScene(int.TryParse(w[1], out int i) ? i : (object)w[1]); break;
                // Key names match case-insensitively, so "key space down" works; a third word
                // other than down or up throws FormatException, which the catch below logs.
                case "key/3": Input.SetKey(Enum.Parse<KeyCode>(w[1], true), w[2] == "down" ? true : w[2] == "up" ? false : throw new FormatException("down or up")); break;
                case "axis/3": Input.SetAxis(w[1], Number(w[2])); break;
                case "click/2": Member(w[1], out Component c, out string m); Invoke(c, m); break;
                case "pref/3":
                    // A value that parses as an int is stored as an int, otherwise as a string:
                    // "pref Current_Money 100" stores the int 100.
                    if (int.TryParse(w[2], out int v)) PlayerPrefs.SetInt(w[1], v); else PlayerPrefs.SetString(w[1], w[2]);
                    PlayerPrefs.Save();
                    break;
                // The guard sends "get pref KEY" here; any other three-word get misses this case
                // and, with no "get/3" case left, falls to unknown command.
                case "get/3" when w[1] == "pref": Engine.Log(w[2] + " = " + (PlayerPrefs.HasKey(w[2]) ? PlayerPrefs.GetString(w[2]) : "(none)")); break;
                case "get/2": Member(w[1], out c, out m); Engine.Log(w[1] + " = " + Format(Invoke(c, m))); break;
                case "show/1": Show(); break;
                case "online/1": PhotonNetwork.connected = PhotonNetwork.isMasterClient = true; Engine.Log("[Photon] connected as the master client"); break;
                case "leave/1": PhotonNetwork.OtherPlayerLeft(); break;
                default: throw new FormatException("unknown command");
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is MissingMemberException || e is OverflowException)
        {
            // Only these exception kinds are logged and the loop goes on; any other kind escapes
            // Execute and ends Main.
            Engine.Log("error: " + line.Trim() + ": " + e.Message);
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same under every locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // TYPE.MEMBER, where MEMBER may go on through the members of what it gives: Ball.owner.name
    static void Member(string path, out Component component, out string members)
    {
        // The first dot splits type from members: "Ball.owner.name" gives type "Ball" and members
        // "owner.name".
        int dot = path.IndexOf('.');
        // A result of -1 means there is no dot, and 0 means an empty type name; both are rejected.
        if (dot <= 0) throw new FormatException("TYPE.MEMBER");
        string type = path.Substring(0, dot);
        members = path.Substring(dot + 1);
        // Compares the simple type name with no namespace, and takes the first match in
        // Engine.Objects order when several objects carry that type.
        component = Engine.Objects.SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(x => x.GetType().Name == type)
            ?? throw new MissingMemberException("the scene has no " + type);
    }

    /// <summary>
    /// Each segment tries a public instance field, then a property, then a parameterless method, so
    /// a field wins over a property of the same name.
    /// </summary>
    static object Invoke(object o, string members)
    {
        const BindingFlags Public = BindingFlags.Public | BindingFlags.Instance;
        foreach (string member in members.Split('.'))
        {
            // A chain that reaches null before its last segment fails here rather than with a
            // NullReferenceException.
            if (o == null) throw new MissingMemberException("null has no " + member);
            if (o.GetType().GetField(member, Public) is FieldInfo f) o = f.GetValue(o);
            else if (o.GetType().GetProperty(member, Public) is PropertyInfo p) o = p.GetValue(o);
            else
            {
                // Only methods with no parameters are found; overloads that take arguments are
                // ignored.
                MethodInfo m = o.GetType().GetMethod(member, Public, Type.EmptyTypes) ?? throw new MissingMemberException(o.GetType().Name + " has no public " + member);
                // An exception inside the invoked method arrives wrapped; it is logged and null is
                // returned, so get prints "null" and click just stops.
                try { o = m.Invoke(o, null); }
                catch (TargetInvocationException e) { Engine.Log(e.InnerException.GetType().Name + " in " + o.GetType().Name + "." + member + ": " + e.InnerException.Message); return null; }
            }
        }
        return o;
    }

    /// <summary>
    /// Strings are excluded because they are enumerable too; an int array {1, 2} prints as "[1, 2]"
    /// and null as "null".
    /// </summary>
    static string Format(object o) => o is System.Collections.IEnumerable e && !(o is string) ? "[" + string.Join(", ", e.Cast<object>()) + "]" : o?.ToString() ?? "null";

    static void Show()
    {
        Engine.Log("scene " + Application.loadedLevel + " " + Application.loadedLevelName + ", time scale " + Time.timeScale);
        if (RenderSettings.skybox) Engine.Log("  skybox " + RenderSettings.skybox + ", ambient " + RenderSettings.ambientSkyColor);
        // Objects that are inactive themselves or under an inactive parent are left out.
        foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            string s = "  " + g.name;
            if (g.GetComponent<Text>() is Text t) s += " text \"" + t.text + "\"";
            if (g.GetComponent<Image>() is Image i && i.sprite) s += " sprite " + i.sprite;
            if (g.GetComponent<Renderer>() is Renderer r && r.material?.mainTexture) s += " texture " + r.material.mainTexture;
            if (g.GetComponent<Light>() is Light l) s += " colour " + l.color;
            // Kit colour is the second material of the child SkinnedMeshRenderer, the Shirt
            // material that Scenes.Player places at index 1.
            if (g.GetComponent<Player>() is Player p) s += " " + p.type + " " + p.GetState() + " at " + p.transform.position + " stamina " + p.stamina.ToString("F2") + " kit " + p.GetComponentInChildren<SkinnedMeshRenderer>().materials[1].color;
            if (g.GetComponent<GoalKeeper>() is GoalKeeper k) s += " " + k.GetState() + " at " + k.transform.position;
            if (g.GetComponent<Ball>() is Ball b) s += " at " + b.transform.position + (b.owner ? " owner " + b.owner.name : "");
            // The clock prints with one decimal, so 59.25 minutes shows as 59.3.
            if (g.GetComponent<CoreGame>() is CoreGame core)
                s += " score " + core.score_local + " - " + core.score_visiting + ", state " + core.GetState() + ", clock " + core.scorerTime.Minutes.ToString("F1");
            // An object with nothing to report whose parent carries a Player is omitted, which
            // keeps the head, hand, mesh and smoke children of every player out of the listing.
            if (s != "  " + g.name || g.transform.parent == null || !g.transform.parent.GetComponent<Player>()) Engine.Log(s);
        }
    }
}
