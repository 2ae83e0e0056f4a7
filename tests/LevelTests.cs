/*
 * Drives the level scenes from the loading screen onward: world and time-attack choice per level
 * number, the start countdown and power-up selection, running, jumping, water, pickups, zones,
 * pause, death and revive, the skip offer, and end-of-level scoring and saving. Started queues the
 * loader and waits 5.7 s so the game has begun, and the static properties look up the current
 * scene's LevelManager, runner and character afresh on each access. Cases then chain More calls on
 * the same session and assert object states, printed sound, ad and social lines, and the saved
 * PlayerPrefs counters.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class LevelTests
{
    /// <summary>
    /// These are re-resolved with FindObjectOfType on every read, so after a new Run they point at
    /// the newly loaded scene's objects rather than stale ones.
    /// </summary>
    static LevelManager Level => Object.FindObjectOfType<LevelManager>();
    static Platformer2DUserControl Runner => Object.FindObjectOfType<Platformer2DUserControl>();
    static PlatformerCharacter2D Character => Object.FindObjectOfType<PlatformerCharacter2D>();

    /// <summary>Starts level N from the loading screen and runs until its game has started.</summary>
    static string Started(int level, string prefs = "", params string[] commands) =>
        Run("currentLevel=" + level + " " + prefs, new[] { "load levelloader", "wait 5.7" }.Concat(commands).ToArray());

    [Fact]
    public void LoadingScreenShowsTheLevelAndLoadsItAfterThreeSeconds()
    {
        // The level must not load by 2.9 s but must load by 3.1 s. Level 0 is labelled Tutorial
        // and other levels "Level N".
        string output = Run("currentLevel=0", "load levelloader", "wait 2.9");
        LevelSceneManager loader = Object.FindObjectOfType<LevelSceneManager>();
        Assert.Equal("Loading Tutorial", loader.levelText.text);
        Assert.StartsWith("TIP: ", loader.tipText.text);
        Assert.Equal(0, output.Count("scene: level"));

        // The label is read through "get" before the wait, because the loader scene is gone once
        // the level loads at 3.1 s.
        output = Run("currentLevel=12", "load levelloader", "get LevelSceneManager.levelText.text", "wait 3.1");
        Assert.Equal("Loading Level 12", output.Value("LevelSceneManager.levelText.text"));
        Assert.Equal(1, output.Count("scene: level"));
    }

    /// <summary>
    /// Levels 1–15 map to World1, 16–30 to World2 and 31–45 to World3. Only the last level of each
    /// world, 15, 30 and 45, is time attack, and there the maximum speed is playerSpeedUpSpeed
    /// instead of playerSpeed.
    /// </summary>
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
        // Level layouts print their number as the scene name, which LastScene skips, so the layout
        // is checked with Contains.
        Assert.Contains("scene: " + number, output);
        Assert.Equal(world, Level.currentWorld);
        Assert.Equal("Backgrounds/" + art + "_BackBackgroundSprite", Level.Background2.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(world == "World1", Level.snowParticle.activeSelf);
        Assert.Equal(world == "World2", Level.rainParticle.activeSelf);
        Assert.Equal(timeAttack, Level.timeAttack);
        Assert.Equal(timeAttack ? Level.playerSpeedUpSpeed : Level.playerSpeed, Character.m_MaxSpeed);
        // The per-level key pads the number to three digits, so level 1 is "Level.001.Plays". One
        // start records exactly one play.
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
        // With no power-ups owned, the go counter is hidden at 4.0 s and shown at 4.2 s. The game
        // counts as started about 1.64 s later, when the counter is hidden again.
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
        // Owning one magnet brings up the selection panel, which shows 4 one second after the
        // level loads. Waiting 3.5 s more lets the countdown start the game, while the second run
        // shows a single tap starting it at once.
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
        // All four SelectPowerUp indices are clicked, but the shield count is 0. Every owned
        // power-up is spent and started, the shield stays off with no activateShield sound, and
        // the other selections give score 20 per pickup and maximum stamina 90.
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

    [Fact]
    public void TheRunnerRunsJumpsAndDoubleJumpsOnce()
    {
        // The last argument of the float Assert.Equal is a precision in decimal places. A tap on
        // the ground is expected to give an upward speed of 18.4 while the horizontal speed stays
        // at playerSpeed.
        string output = Started(3, "", "wait 0.1", "tap");
        Assert.Equal(Level.playerSpeed, Character.m_Rigidbody2D.velocity.x);
        Assert.Equal(18.4f, Character.m_Rigidbody2D.velocity.y, 3);
        Assert.Contains("sound: AudioManager: jump", output);

        // Moving the player up 6 units puts it in the air. Of the two taps that follow, only one
        // may double-jump, giving 22.4 upward.
        output = More("move Player 0 6", "wait 0.04", "tap", "tap");
        Assert.Equal(1, output.Count("sound: AudioManager: doubleJump"));
        Assert.Equal(22.4f, Character.m_Rigidbody2D.velocity.y, 3);
    }

    [Fact]
    public void GroundAndDoubleJumpsAreCountedAndSaved()
    {
        // The two taps, one grounded and one airborne, both count toward Jumps_level. Ending the
        // run with key O and 0.4 s saves the count into the Jumps pref.
        Started(3, "", "tap", "move Player 0 6", "wait 0.04", "tap", "key O", "wait 0.4");
        Assert.Equal(2, Level.Jumps_level);
        Assert.Equal(2, Pref("Jumps"));
    }

    [Theory]
    [InlineData(8, "outOfIceWatter")]
    [InlineData(9, "outOfWatter")]
    public void ATapInTheWaterJumpsOut(int number, string sound)
    {
        // Levels 8 and 9 have ice and normal water respectively. Dropping 8.5 units and tapping
        // plays that level's exit sound, launches faster than 30 upward and turns the ground
        // collider off, and the collider is back on within 0.4 s.
        string output = Started(number, "", "move Player 0 -8.5", "wait 0.04", "tap");
        Assert.Contains("sound: AudioManager: " + sound, output);
        Assert.False(Runner.ground.GetComponent<BoxCollider2D>().enabled);
        Assert.True(Character.m_Rigidbody2D.velocity.y > 30);
        More("wait 0.4");
        Assert.True(Runner.ground.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void StaminaDrainsAndAtZeroTheRunEndsInTimeOut()
    {
        // Level 15 is time attack, and after 5 s the timer reads 5, one unit per second from a
        // start of 10. By 10.5 s it has run out, giving "Time Out" and the death menu.
        Started(15, "", "wait 5");
        Assert.True(Runner.playerAlive);
        Assert.Equal(5f, Runner.StaminaTimer, 1);
        More("wait 5.5");
        Assert.False(Runner.playerAlive);
        Assert.Equal("Time Out", Level.gameOverText.text);
        Assert.True(Level.deathMenu.activeSelf);

        // A shield does not protect against running out of stamina: after 10.5 s the player is
        // neither alive nor invincible.
        Started(15, "", "touch Shield", "wait 10.5");
        Assert.False(Runner.playerAlive || Runner.invincible);
    }

    [Fact]
    public void CrystalsStaminaMagnetAndShieldArePickedUp()
    {
        // Each crystal adds 10 to the score and 0.1 to the stack multiplier. The second
        // StaminaPickup touch finds no active pickup, which the harness reports, so only one
        // power-up is counted.
        string output = Started(3, "", "touch Diamond", "touch Diamond", "touch StaminaPickup", "touch StaminaPickup");
        ScoreManager score = Object.FindObjectOfType<ScoreManager>();
        Assert.Equal(20, score.scoreCount);
        Assert.Equal(1.2f, score.stackNumber, 3);
        Assert.Equal(2, Level.Crystals_level);
        Assert.Contains("no player or no active StaminaPickup with its collider on", output);
        Assert.Equal(1, Level.Powerups_level);

        Started(3, "", "touch Magnet", "wait 0.2");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Magnet"));
        // Of the three crystals in the level, the first two are expected to move toward the player
        // 0.2 s after the magnet pickup. By 15 s later the magnet has worn off.
        Crystals[] crystals = System.Array.ConvertAll(GameObject.FindGameObjectsWithTag("Diamond"), d => d.GetComponent<Crystals>());
        Assert.Equal(new[] { true, true, false }, crystals.Select(c => c.isMoving));
        More("wait 15");
        Assert.False(Runner.coinMagnet);
        Assert.False(Object.FindObjectOfType<Magnet>().active);

        // An enemy hit while shielded leaves the player alive and invincible. Within 3.1 s the
        // shield, the invincibility and the bubble are all gone.
        Started(3, "", "touch Shield", "touch Enemy");
        Assert.True(Runner.playerAlive && Runner.invincible);
        More("wait 3.1");
        Assert.False(Runner.shieldPowerUp || Runner.invincible || Runner.shieldBubble.activeSelf);
    }

    [Fact]
    public void SpeedZonesAndPadsChangeTheRun()
    {
        // Inside a speed-up zone the music drops to half volume. Leaving each zone restores
        // playerSpeed and full volume.
        Started(3, "", "touch SpeedUp");
        Assert.Equal(Level.playerSpeedUpSpeed, Character.m_MaxSpeed);
        Assert.Equal(0.5f, Level._audioManager.music.volume);
        More("leave SpeedUp", "touch SlowDown");
        Assert.Equal(Level.playerSlowDownSpeed, Character.m_MaxSpeed);
        More("leave SlowDown");
        Assert.Equal(Level.playerSpeed, Character.m_MaxSpeed);
        Assert.Equal(1f, Level._audioManager.music.volume);

        // Both JumpSpring and EnemyJump fire their pad animation and the jumpPad sound. A
        // barricade plays its sound only the first time it is touched.
        string output = More("touch JumpSpring", "touch EnemyJump", "touch Barricade", "touch Barricade");
        Assert.Contains("JumpPad", Object.FindObjectOfType<JumpPad>().GetComponent<Animator>().triggers);
        Assert.Contains("BouncePad", Object.FindObjectOfType<BouncePad>().GetComponent<Animator>().triggers);
        Assert.Equal(2, output.Count("sound: AudioManager: jumpPad"));
        Assert.Equal(1, output.Count("sound: AudioManager: activateBarricade"));
    }

    [Fact]
    public void CheckpointsWaterJellyAndBackgroundsRespond()
    {
        // The player is moved to x 12 before the checkpoint, so the safe spawn position is
        // expected there. Two of the water touches play enterWatter, and leaving WaterGround hides
        // the bubbles again.
        string output = Started(3, "", "move Player 12 1.5", "touch SpawnCheckPoint", "touch WaterEntrance", "touch WatterWorld",
            "touch WaterGround", "bump Jelly", "touch BackgroundTrigger");
        Assert.Equal(12f, Runner.safeSpawnPosition.transform.position.x);
        Assert.True(Object.FindObjectOfType<SpawnCheckPoint>().particle.activeSelf);
        Assert.Equal(2, output.Count("sound: AudioManager: enterWatter"));
        Assert.False(Runner.enteringWater);
        Assert.True(Runner.waterbubles.activeSelf);
        Assert.Contains("sound: AudioManager: jellyJump", output);
        Assert.Equal(80f, Level.Background1.transform.position.x);
        More("leave WaterGround");
        Assert.False(Runner.waterbubles.activeSelf);
    }

    [Fact]
    public void PauseFreezesTheRunAndUnpauseResumesIt()
    {
        // Stamina is read after a second spent paused and compared after unpausing. A drop of no
        // more than 0.05 shows the timer does not run while timeScale is 0.
        Started(3, "", "click LevelManager.PauseGame", "wait 1");
        Assert.True(Level.pausedMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        float stamina = Runner.StaminaTimer;
        More("click LevelManager.UnpauseGame");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(10f, Character.m_MaxSpeed);
        Assert.False(Level.pausedMenu.activeSelf);
        Assert.InRange(Runner.StaminaTimer, stamina - 0.05f, stamina);
    }

    [Fact]
    public void DeathShowsTheMenuAndAVideoRevivesTheRunner()
    {
        // The death menu and revive-video button appear between 0.2 s and 0.4 s after the enemy
        // hit, and the Deaths pref is saved at that point.
        Started(3, "", "touch StaminaPickup", "touch Enemy", "wait 0.2");
        Assert.False(Level.deathMenu.activeSelf);
        More("wait 0.2");
        Assert.True(Level.deathMenu.activeSelf && Level.rewardVideo.activeSelf);
        Assert.Equal(1, Pref("Deaths"));

        // The runner is placed at x 65 before the rewarded ad and is expected at x 70 after the
        // revive. The revive also brings back the go counter and re-enables the stamina pickup
        // that was taken earlier.
        string output = More("move Player 65 1.5", "click LevelManager.ShowRewardedAd", "wait 0.6");
        Assert.Contains("ad: rewarded video", output);
        Assert.True(Runner.playerAlive);
        Assert.Equal(70f, Runner.transform.position.x);
        Assert.True(Level.goCounter.activeSelf);
        Assert.True(Object.FindObjectOfType<StaminaPickUp>().GetComponent<CircleCollider2D>().enabled);
        // A second death in the same run no longer offers the revive video, and Deaths is now 2.
        More("wait 1.7", "key O", "wait 0.4");
        Assert.False(Level.rewardVideo.activeSelf);
        Assert.Equal(2, Pref("Deaths"));
    }

    [Fact]
    public void ARevivePlaysOnceAndGivesItsStaminaOnce()
    {
        // Health is read 0.52 s after the revive on a stamina time-out and must lie between 4.9
        // and 5. After 2 s more the runner must still be alive. The printed value is parsed with
        // the invariant culture, matching the decimal point in the output.
        string output = Started(15, "", "wait 10.5", "click LevelManager.ShowRewardedAd", "wait 0.52",
            "get Platformer2DUserControl.health.CurrentVal", "wait 2");
        Assert.InRange(float.Parse(output.Value("Platformer2DUserControl.health.CurrentVal"), System.Globalization.CultureInfo.InvariantCulture), 4.9f, 5f);
        Assert.True(Runner.playerAlive);
    }

    [Fact]
    public void EveryTenthPlayOfAnUnwonLevelOffersASkip()
    {
        // Eight earlier plays plus this one make nine, so no panel appears. Starting from nine
        // makes the tenth play, which offers the skip.
        Started(4, "Level.004.Plays=8", "key O", "wait 0.4");
        Assert.False(Object.FindObjectOfType<StatsManager>().panel.activeSelf);

        Started(4, "Level.004.Plays=9", "key O", "wait 0.4");
        StatsManager stats = Object.FindObjectOfType<StatsManager>();
        Assert.Equal("Skip this level?", stats.panelTitle.text);
        // Confirming the skip plays a rewarded video, returns to the Map and records the level as
        // won with one star. A level with a win on record gets no offer.
        string output = More("click StatsManager.PanelConfirm");
        Assert.Contains("ad: rewarded video", output);
        Assert.Contains("scene: Map", output);
        Assert.Equal(1, Pref("Level.004.Wins"));
        Assert.Equal(1, Pref("Level.004.StarsCount"));

        Started(4, "Level.004.Plays=9 Level.004.Wins=1", "key O", "wait 0.4");
        Assert.False(Object.FindObjectOfType<StatsManager>().panel.activeSelf);
    }

    // Three of three crystals fails when countCrystals counts one crystal too many.
    [Theory]
    [InlineData(3, 3)]
    [InlineData(2, 2)]
    [InlineData(1, 1)]
    public void StarsComeFromTheShareOfCrystalsCollected(int collected, int stars)
    {
        // Level 3 holds three crystals, so touching 1, 2 or 3 before the end gives the same number
        // of stars. The same number is saved both per level and in the Stars total, which starts
        // at zero.
        Started(3, "", Enumerable.Repeat("touch Diamond", collected).Append("touch EndLevel").ToArray());
        Assert.Equal(stars, Object.FindObjectOfType<ScoreManager>().starsToGive);
        Assert.Equal(stars, Pref("Level.003.StarsCount"));
        Assert.Equal(stars, Pref("Stars"));
    }

    [Fact]
    public void LevelDoneScoresSavesAndPostsTheTotal()
    {
        // Levels 1–8 at 100 each plus level 30 at 1000 give 1800 from other levels. That is why
        // the saved Score and the posted leaderboard value are expected to be 1800 plus this
        // level's total.
        string prefs = string.Join(" ", Enumerable.Range(1, 8).Select(i => string.Format("Level.{0:000}.Score=100", i)))
            + " Level.030.Score=1000 Level.009.Plays=3 Level.009.Wins=1";
        // EndLevel is touched twice, but levelCompleted must sound only once. Level 9 already has
        // one win, so the count goes to 2, while the global Wins starts at zero and becomes 1.
        string output = Started(9, prefs, "touch Magnet", "tap", "touch Diamond", "touch EndLevel", "touch EndLevel");
        ScoreManager score = Object.FindObjectOfType<ScoreManager>();
        Assert.Equal("10", score.crystalsLevelScore.text);
        Assert.Equal("100", score.powerupsLevelScore.text);
        // The time part of the score is the remaining stamina rounded up, times 30. For example,
        // 7.2 left gives 8 × 30 = 240.
        Assert.Equal((Mathf.CeilToInt(Runner.StaminaTimer) * 30).ToString(), score.timeLevelScore.text);
        Assert.Equal("5", score.skillLevelScore.text);
        Assert.Equal("High Score", Level.highscoreText.text);
        int total = int.Parse(score.finalScore.text);
        Assert.Equal(total, Pref("Level.009.Score"));
        Assert.Equal(1, Pref("Wins"));
        Assert.Equal(2, Pref("Level.009.Wins"));
        Assert.Equal(1800 + total, Pref("Score"));
        Assert.Contains("social: score " + (1800 + total), output);
        Assert.Contains("social: progress achievement_stars 1.39%", output);
        Assert.Equal(1, output.Count("sound: AudioManager: levelCompleted"));
    }

    [Fact]
    public void TheLeaderboardWaitsForEightScoredLevels()
    {
        // With only one other level scored, finishing level 9 saves no total Score and posts
        // nothing to the leaderboard.
        string output = Started(9, "Level.001.Score=100", "touch EndLevel");
        Assert.Equal(0, Pref("Score"));
        Assert.DoesNotContain("social: score", output);
    }

    [Fact]
    public void TheTutorialGivesThreeStarsAndItsScore()
    {
        // The tutorial ends through TutorialLevelDone rather than an EndLevel trigger. It always
        // gives three stars, and its final score text is what gets saved under Level.000.Score.
        Started(0, "", "touch Diamond", "click LevelManager.TutorialLevelDone");
        ScoreManager score = Object.FindObjectOfType<ScoreManager>();
        Assert.Equal(3, score.starsToGive);
        Assert.Equal("10", score.crystalsLevelScore.text);
        Assert.Equal(score.finalScore.text, Pref("Level.000.Score").ToString());
        Assert.Equal(1, Pref("Wins"));
    }

    [Fact]
    public void TheOlderGameManagerRunsItsButtons()
    {
        // GameManager's buttons act on the same LevelManager objects: its pause shows
        // LevelManager's paused menu, and PlayerDead and LevelDone show the death and completed
        // menus.
        Started(3, "", "click GameManager.PauseGame");
        GameManager manager = Object.FindObjectOfType<GameManager>();
        Assert.True(manager.gamePaused && Level.pausedMenu.activeSelf);
        More("click GameManager.UnpauseGame");
        Assert.False(manager.gamePaused || Level.pausedMenu.activeSelf);
        string output = More("click GameManager.CoinPickupSound", "click GameManager.playJump", "click GameManager.PlayerDead",
            "click GameManager.LevelDone");
        Assert.Contains("sound: AudioManager: coinPickup", output);
        Assert.Contains("sound: AudioManager: jump", output);
        Assert.True(Level.deathMenu.activeSelf && Level.levelCompleted.activeSelf);
        Assert.Equal(1, Pref("Level.003.StarsCount"));
        // UnloadScene reloads the level scene itself, and ChangeSceneMap loads the scene named in
        // its argument.
        Assert.Equal("level", More("click GameManager.UnloadScene").LastScene());
        Assert.Equal("Map", More("click GameManager.ChangeSceneMap Map").LastScene());
    }
}
