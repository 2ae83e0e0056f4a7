// The start: does the engine's part for the game's scripts. It builds the scenes (Scenes.cs),
// loads the map, then reads the player's commands, one a line, from standard input.
// Usage: dotnet run --project example -- [PREFS-FILE]
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // The first argument, when given, names the prefs file; with no arguments, Start gets
        // null.
        Session.Start(args.Length > 0 ? args[0] : null);
        Session.Run(Console.In);
        // Reached only when Run returns; an exception other than the two that Run catches ends the
        // program before the prefs are saved.
        PlayerPrefs.Save();
    }
}

public static class Session
{
    /// <summary>
    /// Instance members, public or not; Get adds DeclaredOnly to this so that it can walk the base
    /// types one at a time.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Reads the PlayerPrefs from the file when there is one, and loads the map.</summary>
    public static void Start(string prefsFile)
    {
        // The scenes must be registered before the "load Map" below can find the "Map" scene.
        Scenes.Register();
        PlayerPrefs.Load(prefsFile);
        Time.timeScale = 1;
        // Goes through the same path as a typed command, so the map loads and one frame runs.
        Execute("load Map");
    }

    public static void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so a command file can carry
            // comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Only a bad number (FormatException) or missing words (IndexOutOfRangeException, as
            // in "move Player 3" with no y) are reported here; any other exception leaves Run.
            try { Execute(line); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
    }

    public static void Execute(string line)
    {
        // RemoveEmptyEntries lets words be split by several spaces; arg is "" when the command has
        // one word.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "load":
                Engine.LoadNow(arg);
                // One frame runs after the load, so the new scene's objects get their first
                // update.
                Engine.Frame();
                break;
            case "wait":
                // Seconds become whole frames: if frameLength is 0.02, "wait 1" runs 50 frames,
                // "wait 0.03" gives 1.5 and rounds to 2, and "wait 0.01" gives 0.5 and rounds to
                // even 0. A negative time runs no frames.
                int frames = (int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) / Time.frameLength);
                for (int i = 0; i < frames; i++) Engine.Frame();
                break;
            case "tap":
                Press(KeyCode.Mouse0);
                break;
            case "key":
                // The key name is matched without case, so "key space" and "key Space" both work.
                if (Enum.TryParse(arg, true, out KeyCode key)) Press(key);
                else Console.WriteLine("no key " + arg);
                break;
            case "click":
                Click(arg, words.Length > 2 ? words[2] : null);
                break;
            case "touch":
                Contact(arg, "OnTriggerEnter2D");
                break;
            case "leave":
                Contact(arg, "OnTriggerExit2D");
                break;
            case "bump":
                Contact(arg, "OnCollisionEnter2D");
                break;
            case "move":
                // Finds the first object with that exact name, active or not.
                GameObject moved = Engine.Objects.FirstOrDefault(g => g.name == arg);
                if (moved == null) Console.WriteLine("no object named " + arg);
                else moved.transform.position = new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture), 0);
                break;
            case "get":
                Get(arg);
                break;
            case "prefs":
                foreach (var pref in PlayerPrefs.All) Console.WriteLine(pref.Key + "=" + pref.Value);
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static void Press(KeyCode key)
    {
        Input.Press(key);
        // The frame after the press lets the scripts see the key during their update.
        Engine.Frame();
    }

    static Component FirstActive(string typeName)
    {
        // Searches only objects that are active in the hierarchy, in Engine.Objects order, and
        // matches the short type name without its namespace.
        Component found = Engine.Objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == typeName);
        if (found == null) Console.WriteLine("no active " + typeName);
        return found;
    }

    /// <summary>A UI button: calls a public method of the first active component of the type.</summary>
    static void Click(string target, string arg)
    {
        string[] parts = target.Split('.');
        // A target that does not split into exactly Type.Method ends the click without a message.
        Component component = parts.Length == 2 ? FirstActive(parts[0]) : null;
        if (component == null) return;
        // An argument that parses as an int is passed as an int, and otherwise as a string: "2"
        // passes int 2 and "abc" passes the string.
        object value = arg == null ? null : int.TryParse(arg, out int number) ? number : arg;
        // Only public methods are searched. The parameter type must match exactly, so a method
        // taking float never matches "2".
        MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1]
            && m.GetParameters().Length == (value == null ? 0 : 1)
            && (value == null || m.GetParameters()[0].ParameterType == value.GetType()));
        if (method == null)
        {
            Console.WriteLine("no method " + target + (value == null ? "()" : "(" + value.GetType().Name + ")"));
            return;
        }
        try { method.Invoke(component, value == null ? null : new[] { value }); }
        catch (TargetInvocationException e) { Engine.Report(component, method.Name, e.InnerException); }
        Engine.Frame();
    }

    /// <summary>The player meets the first active object with the tag whose collider is on.</summary>
    static void Contact(string tag, string message)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // The other object needs the tag, must be active and must have at least one enabled
        // collider.
        GameObject other = Engine.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy
            && g.GetComponents<Collider2D>().Any(c => c.enabled));
        if (player == null || other == null)
        {
            Console.WriteLine("no player or no active " + tag + " with its collider on");
            return;
        }
        bool collision = message == "OnCollisionEnter2D";
        // A trigger message gets the other side's first Collider2D, and a collision message gets a
        // Collision2D naming the other object.
        object toPlayer = collision ? new Collision2D { gameObject = other } : other.GetComponent<Collider2D>();
        object toOther = collision ? new Collision2D { gameObject = player } : player.GetComponent<Collider2D>();
        // Every MonoBehaviour on the player gets the message first, then every one on the other
        // object.
        foreach (MonoBehaviour m in player.GetComponents<MonoBehaviour>()) Engine.Send(m, message, toPlayer);
        foreach (MonoBehaviour m in other.GetComponents<MonoBehaviour>()) Engine.Send(m, message, toOther);
        Engine.Frame();
    }

    /// <summary>Prints a field or property, public or not, of the first active component of the type.</summary>
    static void Get(string path)
    {
        string[] parts = path.Split('.');
        object value = FirstActive(parts[0]);
        if (value == null) return;
        foreach (string member in parts.Skip(1))
        {
            if (value == null)
            {
                Console.WriteLine(path + ": null before " + member);
                return;
            }
            // A numeric part indexes into an array or list, as in "get
            // ScreensManager.heroPrices.1"; an index at or past Count gives null.
            if (value is IList list && int.TryParse(member, out int index))
            {
                value = index < list.Count ? list[index] : null;
                continue;
            }
            FieldInfo field = null;
            PropertyInfo property = null;
            // Walks from the runtime type up the base chain, so private members of base classes
            // are found. It stops at the first type that declares the name, and a field wins over
            // a property there.
            for (Type t = value.GetType(); t != null && field == null && property == null; t = t.BaseType)
            {
                field = t.GetField(member, Members | BindingFlags.DeclaredOnly);
                property = t.GetProperty(member, Members | BindingFlags.DeclaredOnly);
            }
            if (field == null && property == null)
            {
                Console.WriteLine("no member " + member + " on " + value.GetType().Name);
                return;
            }
            value = field != null ? field.GetValue(value) : property.GetValue(value);
        }
        Console.WriteLine(path + " = " + Format(value));
    }

    /// <summary>
    /// The string case must come before IEnumerable, or a string would print as its characters
    /// joined. Numbers use the invariant culture, so 2.5f prints "2.5". Collections print their
    /// items, each formatted in turn, joined by ", ".
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        string s => s,
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        IEnumerable items => string.Join(", ", items.Cast<object>().Select(Format)),
        _ => value.ToString(),
    };
}
