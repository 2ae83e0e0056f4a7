using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class LevelTests
{
    static LevelManager Level => Object.FindObjectOfType<LevelManager>();
    static Platformer2DUserControl Runner => Object.FindObjectOfType<Platformer2DUserControl>();
    static PlatformerCharacter2D Character => Object.FindObjectOfType<PlatformerCharacter2D>();

    /// <summary>Starts level N from the loading screen and runs until its game has started.</summary>
    static string Started(int level, string prefs = "", params string[] commands) =>
        Run("currentLevel=" + level + " " + prefs, new[] { "load levelloader", "wait 5.7" }.Concat(commands).ToArray());

    [Fact]
    public void LoadingScreenShowsTheLevelAndLoadsItAfterThreeSeconds()
    {
        string output = Run("currentLevel=0", "load levelloader", "wait 2.9");
        LevelSceneManager loader = Object.FindObjectOfType<LevelSceneManager>();
        Assert.Equal("Loading Tutorial", loader.levelText.text);
        Assert.StartsWith("TIP: ", loader.tipText.text);
        Assert.Equal(0, output.Count("scene: level"));

        output = Run("currentLevel=12", "load levelloader", "get LevelSceneManager.levelText.text", "wait 3.1");
        Assert.Equal("Loading Level 12", output.Value("LevelSceneManager.levelText.text"));
        Assert.Equal(1, output.Count("scene: level"));
    }

    [Theory]
    [InlineData(1, "World1", false, "World1/level_1")]
    [InlineData(15, "World1", true, "World1/level_1")]
    [InlineData(16, "World2", false, "World2/level_2")]
    [InlineData(30, "World2", true, "World2/level_2")]
    [InlineData(31, "World3", false, "World3/level_3")]
    [InlineData(45, "World3", true, "World3/level_3")]
    public void LevelsGetTheirWorldAndTheLastOfEachIsTimeAttack(int number, string world, bool timeAttack, string art)
    {
        string output = Started(number);
        Assert.Contains("scene: " + number, output);
        Assert.Equal(world, Level.currentWorld);
        Assert.Equal("Backgrounds/" + art + "_BackBackgroundSprite", Level.Background2.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(world == "World1", Level.snowParticle.activeSelf);
        Assert.Equal(world == "World2", Level.rainParticle.activeSelf);
        Assert.Equal(timeAttack, Level.timeAttack);
        Assert.Equal(timeAttack ? Level.playerSpeedUpSpeed : Level.playerSpeed, Character.m_MaxSpeed);
        Assert.Equal(1, Pref(string.Format("Level.{0:000}.Plays", number)));
    }

    [Fact]
    public void TimeAttackStartsWithTenOfThirtyStamina()
    {
        string output = Run("currentLevel=30", "load levelloader", "wait 3.1",
            "get Platformer2DUserControl.health.CurrentVal", "get Platformer2DUserControl.health.MaxVal");
        Assert.Equal("10", output.Value("Platformer2DUserControl.health.CurrentVal"));
        Assert.Equal("30", output.Value("Platformer2DUserControl.health.MaxVal"));
    }

    [Fact]
    public void WithoutPowerUpsTheGoCounterShowsThenTheGameStarts()
    {
        Run("currentLevel=2", "load levelloader", "wait 3.1", "wait 0.9");
        Assert.False(Level.goCounter.activeSelf);
        More("wait 0.2");
        Assert.True(Level.goCounter.activeSelf);
        Assert.False(Level.gameStarted);
        More("wait 1.64");
        Assert.True(Level.gameStarted);
        Assert.False(Level.goCounter.activeSelf);
    }

    [Fact]
    public void WithPowerUpsTheSelectionCountsDownOrATapStarts()
    {
        Run("currentLevel=2 Powerup_magnet=1", "load levelloader", "wait 3.1", "wait 1");
        Assert.True(Level.powerupSelection.activeSelf);
        Assert.Equal("4", Level.powerupCountDownText.text);
        More("wait 3.5");
        Assert.True(Level.gameStarted);
        Assert.False(Level.powerupSelection.activeSelf);

        string output = Run("currentLevel=2 Powerup_magnet=1", "load levelloader", "wait 3.1", "tap");
        Assert.True(Level.gameStarted);
        Assert.Contains("sound: AudioManager: startYiha", output);
    }

    [Fact]
    public void SelectingPowerUpsSpendsAndStartsThem()
    {
        string output = Run("currentLevel=2 Powerup_magnet=1 Powerup_double=1 Powerup_time=1", "load levelloader", "wait 3.1",
            "click LevelManager.SelectPowerUp 0", "click LevelManager.SelectPowerUp 1", "click LevelManager.SelectPowerUp 2",
            "click LevelManager.SelectPowerUp 3");
        Assert.Equal(0, Pref("Powerup_magnet") + Pref("Powerup_shield") + Pref("Powerup_double") + Pref("Powerup_time"));
        Assert.True(Runner.coinMagnet);
        Assert.Equal(30f, Runner.timeForMagnet);
        Assert.True(Object.FindObjectOfType<Magnet>().enabled);
        Assert.False(Runner.shieldPowerUp);
        Assert.Equal(20, Level.scoreToGive);
        Assert.Contains("sound: AudioManager: activateStamina", output);
        Assert.DoesNotContain("activateShield", output);
        Assert.Equal("90", More("get Platformer2DUserControl.health.MaxVal").Value("Platformer2DUserControl.health.MaxVal"));
    }
}
