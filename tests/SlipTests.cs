using UnityEngine;
using Xunit;
using static Play;

public class SlipTests
{
    [Fact]
    public void ARevivePlaysOnceAndGivesItsStaminaOnce()
    {
        string output = Run("currentLevel=15", "load levelloader", "wait 5.7", "wait 10.5", "click LevelManager.ShowRewardedAd",
            "wait 0.52", "get Platformer2DUserControl.health.CurrentVal", "wait 2");
        Assert.InRange(float.Parse(output.Value("Platformer2DUserControl.health.CurrentVal"), System.Globalization.CultureInfo.InvariantCulture), 4.9f, 5f);
        Assert.True(Object.FindObjectOfType<Platformer2DUserControl>().playerAlive);
    }

    [Fact]
    public void GroundAndDoubleJumpsAreCountedAndSaved()
    {
        Run("currentLevel=3", "load levelloader", "wait 5.7", "tap", "move Player 0 6", "wait 0.04", "tap", "key O", "wait 0.4");
        Assert.Equal(2, Object.FindObjectOfType<LevelManager>().Jumps_level);
        Assert.Equal(2, Pref("Jumps"));
    }

    [Fact]
    public void AClaimedFreeRewardShowsInTheLabels()
    {
        Run("Crystals=100", "click ScreensManager.ClaimFreeCrystal");
        ScreensManager screens = Object.FindObjectOfType<ScreensManager>();
        Assert.Equal(Pref("Crystals") + " ", screens.totalCrystals.text);
        Assert.Equal(Pref("Crystals").ToString(), screens.currentCrystals.text);
    }
}
