using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in has global state (scenes, PlayerPrefs, time): tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>
    /// Starts the game as the start command does, with the prefs given ("KEY=VALUE ..."), runs the
    /// commands and returns what it printed.
    /// </summary>
    public static string Run(string prefs, params string[] commands)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, prefs.Replace(' ', '\n'));
        try
        {
            return Printed(() => Session.Start(file)) + More(commands);
        }
        finally
        {
            File.Delete(file);
            PlayerPrefs.file = null;
        }
    }

    /// <summary>Runs more commands in the game that is running, and returns what they printed.</summary>
    public static string More(params string[] commands) =>
        Printed(() => Session.Run(new StringReader(string.Join("\n", commands))));

    /// <summary>Runs the action and returns what it printed; no script may have failed.</summary>
    public static string Printed(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("error:", output.ToString());
        return output.ToString();
    }

    /// <summary>The value that the last "get PATH" printed.</summary>
    public static string Value(this string output, string path) =>
        output.Split('\n').Last(line => line.StartsWith(path + " = ")).Substring(path.Length + 3).TrimEnd('\r');

    /// <summary>The last scene loaded, level layouts left out.</summary>
    public static string LastScene(this string output) =>
        output.Split('\n').Select(line => line.TrimEnd('\r')).Last(line => line.StartsWith("scene: ") && !char.IsDigit(line[7])).Substring(7);

    public static int Pref(string key) => PlayerPrefs.GetInt(key);

    public static int Count(this string output, string line) => output.Split('\n').Count(l => l.TrimEnd('\r') == line);
}
