/*
 * Checks what happens after a level ends: which scene loads next, and how the rewardsPlayed and
 * adPlayed counters decide between the reward chest, an interstitial ad or neither. Each case
 * seeds PlayerPrefs through Play.Run, drives LevelManager or OpenChest by named clicks and timed
 * waits, then reads the printed scene, sound and ad lines together with the saved prefs. The chest
 * cases also inspect OpenChest's fields, so they run in order within one session through More, and
 * they depend on the static StatsManager.nextSceen that each case sets first.
 */
using UnityEngine;
using Xunit;
using static Play;

public class AfterLevelTests
{
    /// <summary>
    /// Every case starts on level 3 with the given prefs. It waits 0.1 s after loading, then sends
    /// the continue action, and the final 0.02 s wait lets whatever the click starts run before the
    /// output is returned.
    /// </summary>
    static string Continue(string prefs, string action) =>
        Run("currentLevel=3 " + prefs, "load level", "wait 0.1", "click LevelManager.CheckContinueGame " + action, "wait 0.02");

    /// <summary>
    /// In the second row the counters start at 4 and 4, and the chest still opens with both
    /// counters expected to be 1. The last two rows differ only in noads=1: adPlayed becomes 1
    /// without it and 6 with it.
    /// </summary>
    [Theory]
    [InlineData("levelReward", "rewardsPlayed=0", "OpenChest", 1, 0)]
    [InlineData("mapReward", "rewardsPlayed=4 rewardedFrequency=4 adPlayed=4 interstitialFrequency=5 overlapDelay=3", "OpenChest", 1, 1)]
    [InlineData("mapReward", "rewardsPlayed=2 rewardedFrequency=4 adPlayed=1 interstitialFrequency=5", "Map", 3, 2)]
    [InlineData("levelAd", "rewardsPlayed=2 rewardedFrequency=4 adPlayed=1 interstitialFrequency=5", "level", 2, 2)]
    [InlineData("mapAd", "adPlayed=5 interstitialFrequency=5", "Map", 0, 1)]
    [InlineData("mapAd", "adPlayed=5 interstitialFrequency=5 noads=1", "Map", 0, 6)]
    public void ContinuingFollowsTheRewardAndInterstitialCounters(string action, string prefs, string scene, int rewards, int ads)
    {
        string output = Continue(prefs, action);
        Assert.Equal(scene, output.LastScene());
        Assert.Equal(rewards, Pref("rewardsPlayed"));
        Assert.Equal(ads, Pref("adPlayed"));
        // An "ad: " line is expected only for mapAd without noads. Every other row, including the
        // due reward, must print no ad.
        Assert.Equal(action == "mapAd" && !prefs.Contains("noads"), output.Contains("ad: "));
        // The action name alone decides the stored next scene: "levelReward" and "levelAd" give
        // "Level", and both map actions give "Map".
        Assert.Equal(action.StartsWith("level") ? "Level" : "Map", StatsManager.nextSceen);
    }

    [Fact]
    public void AfterADeathTheInterstitialPlaysThenTheNextSceneLoads()
    {
        // The key O press followed by a 0.4 s wait ends the run before the continue click, so this
        // case covers continuing from a death rather than from a finished level.
        string output = Run("currentLevel=3 adPlayed=2 interstitialFrequency=2", "load level", "key O", "wait 0.4",
            "click LevelManager.CheckContinueGame levelAd");
        // Carriage returns are stripped so the two-line match holds on any line ending. The match
        // requires the level scene line to come right after the interstitial line.
        Assert.Contains("ad: interstitial\nscene: level", output.Replace("\r", ""));
    }

    [Fact]
    public void TheChestOpensOnlyWhenARewardIsDue()
    {
        Assert.Contains("scene: OpenChest", Run("rewardsPlayed=0", "load level", "click LevelManager.ChangeSceneMap OpenChest"));
        // With one reward played and a frequency of 3, no reward is due. The expected result is
        // the Map scene, with the counter raised from 1 to 2.
        string output = Run("rewardsPlayed=1 rewardedFrequency=3", "load level", "click LevelManager.ChangeSceneMap OpenChest");
        Assert.DoesNotContain("scene: OpenChest", output);
        Assert.Equal("Map", output.LastScene());
        Assert.Equal(2, Pref("rewardsPlayed"));

        Assert.Equal("level", Run("", "load level", "wait 0.1", "click LevelManager.ReloadScene").LastScene());
        // More keeps the session from the reload on the line above, so both calls act on the same
        // running game.
        Assert.Equal("OpenChest", More("load level", "click LevelManager.ChangeScene OpenChest").LastScene());
        // ContinueGame is expected to load whatever the static nextSceen holds, so the value is
        // set here rather than left over from an earlier test.
        StatsManager.nextSceen = "Map";
        Assert.Equal("Map", More("load level", "click LevelManager.ContinueGame").LastScene());
    }

    [Fact]
    public void TheChestRollsARewardThatAVideoDoubles()
    {
        StatsManager.nextSceen = "Map";
        // Two OpenRewardChest clicks are sent, but only one open sound may play, so a second click
        // on an opened chest does nothing audible. Seeding each power-up at 1 lets the later claim
        // be checked as a rise on the chosen key.
        string output = Run("Powerup_time=1 Powerup_double=1 Powerup_magnet=1 Powerup_shield=1", "load OpenChest",
            "click OpenChest.OpenRewardChest", "click OpenChest.OpenRewardChest");
        Assert.Contains("sound: OpenChest: chestAppearAudio", output);
        Assert.Equal(1, output.Count("sound: OpenChest: chestOpenAudio"));
        OpenChest chest = Object.FindObjectOfType<OpenChest>();
        int crystals = chest.rewardCrystalsNumber;
        Assert.InRange(crystals, 500, 2999);
        // rewardSecondNumber runs from 1 to 4 and indexes both this label table and the pref keys
        // below, so the two arrays must stay in the same order.
        string[] powerUps = { "Stamina", "1 Miltiplier", "Magnet", "Shield" };
        Assert.Equal("Claim " + powerUps[chest.rewardSecondNumber - 1], chest.textRewardShard.text);
        // Between 1.6 s and 1.7 s after opening, the crystal, power-up and double-reward objects
        // become visible.
        More("wait 1.6");
        Assert.False(chest.rewardCrystals.activeSelf);
        More("wait 0.1");
        Assert.True(chest.rewardCrystals.activeSelf && chest.rewardPowerUp.activeSelf && chest.doubleReward.activeSelf);

        Assert.Contains("ad: rewarded video", More("click OpenChest.ShowRewardedVideoButtonClicked"));
        Assert.Equal("Claim " + crystals * 2 + " Crystals", chest.textRewardCrystal.text);
        Assert.False(chest.doubleReward.activeSelf);
        string[] keys = { "Powerup_time", "Powerup_double", "Powerup_magnet", "Powerup_shield" };
        string key = keys[chest.rewardSecondNumber - 1];
        output = More("click OpenChest.ClaimShard", "wait 1.1");
        // The power-up started at 1 and is expected at 3 after the video, so the claimed reward is
        // doubled along with the crystals.
        Assert.Equal(3, Pref(key));
        Assert.Contains("sound: OpenChest: claimAudio", output);
        Assert.Equal("Map", output.LastScene());
    }

    [Fact]
    public void WithNoAdsTheChestRewardIsAlreadyDoubled()
    {
        Run("noads=1 Crystals=10", "load OpenChest", "click OpenChest.OpenRewardChest", "wait 1.7");
        OpenChest chest = Object.FindObjectOfType<OpenChest>();
        Assert.False(chest.doubleReward.activeSelf);
        int crystals = chest.rewardCrystalsNumber;
        // With noads the double button stays hidden and the rolled amount is already even.
        // Claiming adds it to the seeded 10 crystals, and because Crystals_total starts at zero it
        // equals the reward itself.
        Assert.Equal(0, crystals % 2);
        More("click OpenChest.ClaimCrystals");
        Assert.Equal(10 + crystals, Pref("Crystals"));
        Assert.Equal(crystals, Pref("Crystals_total"));
    }
}
