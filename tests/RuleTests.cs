/*
 * Tests stat bookkeeping, the clamped Stat value and the message panel. The first test points
 * PlayerPrefs at an empty temp file and seeds Crystals. It then calls update_stats twice and
 * checks the key that received the amount, the seeded Crystals value and how many lines were
 * saved. The panel test calls Run first, then finds the StatsManager object whose fields ShowPanel
 * is checked against.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Play;

public class RuleTests
{
    [Theory]
    [InlineData("Plays", 5, "Plays", 1)]
    [InlineData("Wins", 0, "Wins", 1)]
    [InlineData("Deaths", 0, "Deaths", 1)]
    [InlineData("Jumps", 4, "Jumps", 4)]
    [InlineData("Powerups", 3, "Powerups_total", 3)]
    [InlineData("Crystals", 50, "Crystals_total", 50)]
    [InlineData("Powerup_magnet", 2, "Powerup_magnet", 2)]
    [InlineData("Dummy", 7, "Dummy", 0)]
    public void UpdateStatsAddsToItsKeyAndSaves(string stat, int amount, string key, int added)
    {
        string file = Path.GetTempFileName();
        PlayerPrefs.Load(file);
        PlayerPrefs.SetInt("Crystals", 10);
        StatsManager.update_stats(stat, amount);
        StatsManager.update_stats(stat, amount);
        Assert.Equal(2 * added, PlayerPrefs.GetInt(key));
        // Only the Crystals stat changes the seed: 10 + 50 + 50 = 110; every other case leaves it
        // at 10.
        Assert.Equal(stat == "Crystals" ? 110 : 10, PlayerPrefs.GetInt("Crystals"));
        // The saved file is expected to hold one line when the stat adds nothing (Dummy), else
        // two.
        Assert.Equal(added == 0 ? 1 : 2, File.ReadAllLines(file).Length);
        // The prefs file is unset before the temp file is deleted.
        PlayerPrefs.file = null;
        File.Delete(file);
    }

    [Fact]
    public void StatKeepsItsValueBetweenZeroAndTheTop()
    {
        Stat stat = new Stat();
        stat.MaxVal = 30;
        stat.CurrentVal = 40;
        Assert.Equal(30, stat.CurrentVal);
        // 30 - 45 would be -15, so the floor of 0 is expected.
        stat.CurrentVal -= 45;
        Assert.Equal(0, stat.CurrentVal);
        stat.CurrentVal = 20;
        // Lowering MaxVal below the current 20 is expected to pull CurrentVal down to 10.
        stat.MaxVal = 10;
        Assert.Equal(10, stat.CurrentVal);
    }

    [Fact]
    public void ThePanelShowsWhatItIsGiven()
    {
        Run("");
        StatsManager stats = Object.FindObjectOfType<StatsManager>();
        StatsManager.ShowPanel("Title", "Text", true, false, true, "OK", "none");
        Assert.True(stats.panel.activeSelf && stats.confirmButton.activeSelf && stats.closeButton.activeSelf);
        Assert.False(stats.secondButton.activeSelf);
        Assert.Equal("OK", stats.confirmLabel.text);
        // An empty confirm label is expected to keep the earlier "OK" text.
        StatsManager.ShowPanel("Other", "Text", false, true, false, string.Empty, "none");
        Assert.Equal("Other", stats.panelTitle.text);
        Assert.Equal("OK", stats.confirmLabel.text);
        Assert.True(stats.secondButton.activeSelf && !stats.confirmButton.activeSelf && !stats.closeButton.activeSelf);
    }
}
