/*
 * Runs Program.Main on a seeded prefs file while a scripted command list replaces standard input.
 * Play.Printed captures what it prints. The test checks that the expected lines appear in order
 * and that currentLevel=3 is written back to the same file.
 */
using System;
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartRunsTheCommandsAndSavesThePrefs()
    {
        string file = Path.GetTempFileName();
        // The seeded value is what totalCrystals.text must later show as 4321.
        File.WriteAllText(file, "Crystals=4321\n");
        string output;
        // Standard input is saved so the finally block can restore it even if Main throws.
        TextReader input = Console.In;
        Console.SetIn(new StringReader(string.Join("\n", "# a comment", "get ScreensManager.totalCrystals.text",
            "click ScreensManager.playLevel 3", "wait 4", "get LevelManager.currentWorld", "wait 3", "get LevelManager.gameStarted",
            "tap", "get PlatformerCharacter2D.m_Rigidbody2D.velocity", "click LevelManager.NoSuchMethod", "get LevelManager.gameStarted")));
        try
        {
            output = Play.Printed(() => Program.Main(new[] { file }));
        }
        finally
        {
            Console.SetIn(input);
            UnityEngine.PlayerPrefs.file = null;
        }
        string[] expected =
        {
            "scene: Map", "ScreensManager.totalCrystals.text = 4321 ", "scene: levelloader", "scene: level", "scene: 3",
            "LevelManager.currentWorld = World1", "LevelManager.gameStarted = True", "sound: AudioManager: jump",
            "PlatformerCharacter2D.m_Rigidbody2D.velocity = (10.00, 18.40)", "no method LevelManager.NoSuchMethod()",
            "LevelManager.gameStarted = True",
        };
        int at = 0;
        // Carriage returns are dropped, and other output may fall between matches: at only
        // advances when a line equals the next expected one.
        foreach (string line in output.Replace("\r", "").Split('\n'))
            if (at < expected.Length && line == expected[at]) at++;
        Assert.Equal(expected.Length, at);
        Assert.Contains("currentLevel=3", File.ReadAllLines(file));
        File.Delete(file);
    }
}
