/*
 * Runs one level of a side-scrolling runner: Awake reads the saved level number, picks the world
 * and time-attack mode, skins the backgrounds, loads the level's platforms additively and reads
 * the stored power-up counts. Start counts the play. Update then runs a pre-start countdown until
 * StartGame gives the player speed; the CountOn/CountOff coroutines instead start the game on
 * their own when the player has no power-ups. During play, the player and pickup scripts call back
 * in to count jumps, crystals, power-ups and revives and to play sounds. PlayerDead and LevelDone
 * turn those counters into menus, stored scores and analytics events, and CheckContinueGame
 * decides whether a reward chest or an interstitial comes before the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GameAnalyticsSDK;


public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Resolved in Awake from the audio object; the button, jump and result sounds in this class
    /// all go through it.
    /// </summary>
    public AudioManager _audioManager;
    public GameObject audio;
    public AudioSource music;
    /// <summary>
    /// Both player components are looked up on the object tagged "Player" in Awake, so every method
    /// that touches speed or power-ups needs Awake to have run.
    /// </summary>
    Platformer2DUserControl _playerUserController;
    PlatformerCharacter2D _playerController;
    /// <summary>
    /// Pickup sounds for stamina, magnet and shield go through this manager rather than through
    /// _audioManager.
    /// </summary>
    PickupManager pickupAudioManager;

    public GameObject Loader;

    /// <summary>
    /// Placeholder level objects in the scene; SpawnPlatforms destroys every one of them once the
    /// real level scene has been requested.
    /// </summary>
    public GameObject[] levels;
	public GameObject snowParticle;
    public GameObject rainParticle;

    //Backgrounds
    public GameObject level_1_Ground;
    public GameObject enterWatterTriggerGround;

    public GameObject Background1;
    public GameObject Background2;

    public GameObject FrontBackground1;
    public GameObject FrontBackground2;

    public GameObject WaterBackground1;
    public GameObject WaterBackground2;

    public GameObject OverlayWaterBackground1;
    public GameObject OverlayWaterBackground2;

    public GameObject IceGround1;
    public GameObject IceGround2;
    
    /// <summary>
    /// Set by CountOn after its one-second wait; while it is true, Update does not play the start
    /// sound when it starts the game.
    /// </summary>
    bool counting;

    public float playerSpeedUpSpeed = 20;
    public float playerSpeed = 10;
    public float playerSlowDownSpeed = 3;
    /// <summary>
    /// Speed restored when the game resumes from pause outside time-attack levels.
    /// </summary>
    float slideSpeed = 10;
    /// <summary>
    /// Never assigned in this class, so it keeps its default of 0 and stops the player wherever it
    /// is written to m_MaxSpeed.
    /// </summary>
    float stopSpeed;
    /// <summary>
    /// Seconds left before the power-up choice closes and the run starts; Update counts it down.
    /// </summary>
    public float powerupCountDown = 5;

    public GameObject PlatformsObject;
    public GameObject goCounter;
    public GameObject exitButton;
	public GameObject pauseButton;
	public GameObject pausedMenu;
    public GameObject deathMenu;
    public GameObject levelCompleted;
    public GameObject thePlayer;
    public GameObject scoreManager;
    ScoreManager _scoreManager;
    public GameObject staminaBar;
    public GameObject crystalsItem;
    public GameObject rewardVideo;
    public GameObject powerupSelection;

    public Text magnetPowerupCount;
    public Text shieldPowerupCount;
    public Text doublePowerupCount;
    public Text staminaPowerupCount;
    public Text powerupCountDownText;
    public Text gameOverText;
    public Text highscoreText;

    public int magnetCount;
    public int shieldCount;
    public int doubleCount;
    public int staminaCount;
    /// <summary>
    /// Zero until StartGame, which then asks the player controller for the level's crystal count;
    /// ScoreManager.FinalScore reads it when stars are worked out.
    /// </summary>
    public int crystalsPerLevel;
    public bool gamePaused;
    public string currentLevelInfo;
    public string currentWorld = "World1";
    public int currentLevel;
    public string currentLevelString;
    /// <summary>
    /// Stars earned on completion, read back from ScoreManager.starsToGive and passed to
    /// LevelsMap.CompleteLevel.
    /// </summary>
    private int intstarsCount;
    /// <summary>
    /// Per-run counters, set to zero in Start and raised by the callbacks below; LevelDone and
    /// TutorialLevelDone build the score from them.
    /// </summary>
    public int Jumps_level;
    public int Crystals_level;
    public int Powerups_level;
    public int Revives_level;
    public float Score_level;
    public int Time_level;
    /// <summary>
    /// Score added for each crystal; SelectPowerUp sets it to 20 when the double power-up is used.
    /// </summary>
    public int scoreToGive;
    public bool gameStarted;
    public bool allowClicks = true;
    /// <summary>
    /// Becomes true after a video revive, which hides the reward-video button on every later death
    /// in the run.
    /// </summary>
    public bool wathedvideo;

    public bool timeAttack;

    //color changer
    public Camera mainCamera;
    /// <summary>
    /// Camera backgrounds for the three worlds, with 0–255 channel values scaled into Unity's 0–1
    /// range; for example 198 / 255 gives about 0.776.
    /// </summary>
    Color world1 = new Color(74f / 255f, 198f / 255f, 206f / 255f, 1f);
    Color world2 = new Color(112f / 255f, 217f / 255f, 225f / 255f, 1f);
    Color world3 = new Color(241f / 255f, 120f / 255f, 81f / 255f, 1f);

    private int sound;

    public AudioClip timeatackmusic;

    /// <summary>
    /// Stored "noads" flag; any non-zero value stops CheckContinueGame from showing interstitials.
    /// </summary>
    private int noAds;

    /// <summary>
    /// Guards LevelDone so that results, wins and scores are recorded only once per run.
    /// </summary>
    public bool levelCompleated;

    GameObject levelInstance;


    /// <summary>
    /// Runs before Start, so the level number, world and time-attack mode are settled before any
    /// other method reads them.
    /// </summary>
    private void Awake()
    {
        // Resets the time scale in case the previous scene left the game paused at 0.
        Time.timeScale = 1;
        currentLevel = PlayerPrefs.GetInt("currentLevel");

        // Levels are grouped in fifteens: 1–15 are World1, 16–30 World2 and 31 and above World3;
        // for example level 22 falls in World2.
        if (currentLevel < 16)
        {
            currentWorld = "World1";
        }
        else if (currentLevel > 15 && currentLevel < 31)
        {
            currentWorld = "World2";
        }
        else if (currentLevel > 30)
        {
            currentWorld = "World3";
        }
        currentLevelString = currentLevel.ToString();

        //Game Analytics
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level", currentLevelString);
        
        highscoreText.text = "Final Score";

        _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlatformerCharacter2D>();
        _playerUserController = GameObject.FindGameObjectWithTag("Player").GetComponent<Platformer2DUserControl>();

        // The last level of each world (15, 30 and 45) is a time-attack level.
        if (currentLevel == 15 || currentLevel == 30 || currentLevel == 45)
        {
            _playerUserController.TimeAttackLevel();
            timeAttack = true;
        }
        else
        {
            timeAttack = false;
            _playerUserController.NotTimeAttackLevel();
        }

        // Backgrounds and platforms are set up only after currentLevel is known, and GetPowerUps
        // (also reached through SpawnPlatforms) only after timeAttack is set, because its
        // time-attack branch reads that flag.
        SetupBackgrounds();

        SpawnPlatforms();

        sound = PlayerPrefs.GetInt("Sound");

        // A stored Sound value of 1 silences the power-up selection panel.
        if (sound == 1)
        {
            powerupSelection.GetComponent<AudioSource>().enabled = false;
        }

        noAds = PlayerPrefs.GetInt("noads");
        _audioManager = audio.GetComponent<AudioManager>();

        _scoreManager = GameObject.FindGameObjectWithTag("ScoreManager").GetComponent<ScoreManager>();
        pickupAudioManager = GameObject.FindGameObjectWithTag("PickupManager").GetComponent<PickupManager>();
        
        GetPowerUps();
    }


    /// <summary>
    /// Chooses the sprites for both copies of each background layer from the world folder, using
    /// the same level ranges as Awake. World1 keeps the ice ground, its first ground and snow;
    /// worlds 2 and 3 hide the ice ground and the first ground and enable the water-entry ground,
    /// and only world 2 enables rain. Levels above 45 match no branch, so the scene's default look
    /// remains.
    /// </summary>
    void SetupBackgrounds()
    {
        if (currentLevel < 16)
        {
            //change Backgrounds
            Background1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World1/level_1_BackBackgroundSprite");
            Background2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World1/level_1_BackBackgroundSprite");

            FrontBackground1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World1/level_1_FrontBackgroundSprite");
            FrontBackground2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World1/level_1_FrontBackgroundSprite");

            WaterBackground1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World1/level_1_WaterBackgroundSprite");
            WaterBackground2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World1/level_1_WaterBackgroundSprite");

            OverlayWaterBackground1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World1/level_1_OverLaySprite");
            OverlayWaterBackground2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World1/level_1_OverLaySprite");

            IceGround1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World1/level_1_IceGround");
            IceGround2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World1/level_1_IceGround");

            level_1_Ground.SetActive(true);

            //Enable Snow
            snowParticle.SetActive(true);
            mainCamera.GetComponent<Camera>().backgroundColor = world1;
        }
        else if (currentLevel >= 16 && currentLevel <= 30)
        {
            //change Backgrounds
            Background1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World2/level_2_BackBackgroundSprite");
            Background2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World2/level_2_BackBackgroundSprite");

            FrontBackground1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World2/level_2_FrontBackgroundSprite");
            FrontBackground2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World2/level_2_FrontBackgroundSprite");

            WaterBackground1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World2/level_2_WaterBackgroundSprite");
            WaterBackground2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World2/level_2_WaterBackgroundSprite");

            OverlayWaterBackground1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World2/level_2_OverLaySprite");
            OverlayWaterBackground2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World2/level_2_OverLaySprite");

            //Set 2nd world layers
            IceGround1.SetActive(false);
            IceGround2.SetActive(false);

            //Enable Rain
            rainParticle.SetActive(true);
            level_1_Ground.SetActive(false);
            enterWatterTriggerGround.SetActive(true);

            //sets the world color
            mainCamera.GetComponent<Camera>().backgroundColor = world2;

        }
        else if (currentLevel >= 31 && currentLevel <= 45)
        {
            Background1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World3/level_3_BackBackgroundSprite");
            Background2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World3/level_3_BackBackgroundSprite");

            FrontBackground1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World3/level_3_FrontBackgroundSprite");
            FrontBackground2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World3/level_3_FrontBackgroundSprite");

            WaterBackground1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World3/level_3_WaterBackgroundSprite");
            WaterBackground2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World3/level_3_WaterBackgroundSprite");

            OverlayWaterBackground1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World3/level_3_OverLaySprite");
            OverlayWaterBackground2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Backgrounds/World3/level_3_OverLaySprite");

            IceGround1.SetActive(false);
            IceGround2.SetActive(false);
            level_1_Ground.SetActive(false);
            enterWatterTriggerGround.SetActive(true);

            //sets the world color
            mainCamera.GetComponent<Camera>().backgroundColor = world3;
        }
    }


    /// <summary>
    /// Loads the scene whose name is the level number (level 12 loads scene "12") on top of the
    /// current one, so the level scene must exist under that name. The additive load completes on a
    /// later frame, while the placeholder objects are destroyed at the end of this frame.
    /// </summary>
    public void SpawnPlatforms()
    {
        string levelToLoad = currentLevel.ToString();
        SceneManager.LoadScene(levelToLoad, LoadSceneMode.Additive);
        foreach (GameObject level in levels)
        {
            Destroy(level);
        }

        GetPowerUps();
    }


    /// <summary>
    /// Builds the prefs key prefix used by this level's stats, for example level 7 gives
    /// "Level.007", and counts one more play for it.
    /// </summary>
    void Start()
    {
        currentLevelInfo = string.Format("Level.{0:000}", currentLevel);

        // A stored Music value of 0 means music is on; any other value mutes it.
        int musicPref = PlayerPrefs.GetInt("Music");
        if (musicPref == 0)
        {
            music.mute = false;
        }
        else
        {
            music.mute = true;
        }

        Jumps_level = 0;
        Crystals_level = 0;
        Powerups_level = 0;
        Revives_level = 0;

        StatsManager.update_stats("Plays", 0);

        // Plays is raised here for every level start, so by the time LevelDone divides by it, it
        // is normally at least 1.
        int plays = PlayerPrefs.GetInt(currentLevelInfo + ".Plays");
        plays++;
        PlayerPrefs.SetInt(currentLevelInfo + ".Plays", plays);
    }

    public void ChangeScene(string sceneName)
    {
        SceneManager.LoadSceneAsync(sceneName);
    }

    public void ReloadScene()
    {
        _audioManager.ButtonClickSound();
        SceneManager.LoadScene((SceneManager.GetActiveScene().name));
    }

    /// <summary>
    /// Decides what happens after a result screen. viaAction picks the next scene ("Level" or
    /// "Map") and whether a rewarded chest may be due; "mapSkip" goes straight to the map without
    /// touching any ad counters. The chest comes first: when due, it replaces both the interstitial
    /// check and the scene change. Any other action string leaves StatsManager.nextSceen as it
    /// already was.
    /// </summary>
    public void CheckContinueGame(string viaAction)
    {
        _audioManager.ButtonClickSound();

        bool checkReward = false;

        if (viaAction == "levelReward")
        {
            checkReward = true;
            StatsManager.nextSceen = "Level";
        }
        else if (viaAction == "mapReward")
        {
            checkReward = true;
            StatsManager.nextSceen = "Map";
        }
        else if (viaAction == "levelAd")
        {
            StatsManager.nextSceen = "Level";
        }
        else if (viaAction == "mapAd")
        {
            StatsManager.nextSceen = "Map";
        }
        else if (viaAction == "mapSkip")
        {
            StatsManager.nextSceen = "Map";
            ContinueGame(StatsManager.nextSceen);
            return;
        }

        int rewardPlayed = PlayerPrefs.GetInt("rewardsPlayed");
        int rewardedFrequency = PlayerPrefs.GetInt("rewardedFrequency");
        int overlapDelay = PlayerPrefs.GetInt("overlapDelay");

        // rewardsPlayed counts up to rewardedFrequency and then wraps to 1; with a frequency of 3,
        // calls see 1→2, 2→3, then at 3 the chest opens and the counter goes back to 1. A value of
        // 0 (never stored) also opens the chest.
        if (rewardPlayed == rewardedFrequency || rewardPlayed == 0)
        {
            if (checkReward)
            {
                PlayerPrefs.SetInt("rewardsPlayed", 1);

                //If the reward is played, do some overlap Check
                int adPlayed = PlayerPrefs.GetInt("adPlayed");
                int interstitialFrequency = PlayerPrefs.GetInt("interstitialFrequency");
                // When an interstitial would be due on the next call or already is, adPlayed is
                // pulled back by overlapDelay so the chest and an interstitial do not come back to
                // back; with frequency 5, adPlayed 4 and delay 2, adPlayed becomes 2.
                if (adPlayed >= (interstitialFrequency - 1))
                {
                    adPlayed = adPlayed - overlapDelay;
                    PlayerPrefs.SetInt("adPlayed", adPlayed);
                }

                StatsManager.reward_play = true;
                ContinueGame("OpenChest");

                return;
            }
        }

        if (checkReward)
        {
            rewardPlayed++;
            PlayerPrefs.SetInt("rewardsPlayed", rewardPlayed);
        }

        int adPlayed2 = PlayerPrefs.GetInt("adPlayed");
        int interstitialFrequency2 = PlayerPrefs.GetInt("interstitialFrequency");

        // adPlayed counts up to interstitialFrequency; on reaching it, the counter goes back to 1
        // and an ad is tried. If neither an interstitial nor a rewarded video is ready, the next
        // scene loads at once. When an ad is shown, this method does not load a scene itself.
        if (adPlayed2 == interstitialFrequency2 && noAds == 0)
        {
            KillMusic();

            PlayerPrefs.SetInt("adPlayed", 1);

            bool isInterstitialAvailable = IronSource.Agent.isInterstitialReady();
            bool rewardedAvailable = IronSource.Agent.isRewardedVideoAvailable();

            if (isInterstitialAvailable)
            {
                ShowAd("intertistial");
            }
            else if (rewardedAvailable)
            {
                ShowAd("reward");
            }
            else
            {
                ContinueGame(StatsManager.nextSceen);
            }
        }
        else
        {
            adPlayed2++;
            PlayerPrefs.SetInt("adPlayed", adPlayed2);
            ContinueGame(StatsManager.nextSceen);
        }
    }

    /// <summary>
    /// Shows the loading overlay and clears any pause before loading, since the result screens may
    /// have left the time scale at 0.
    /// </summary>
    public void ContinueGame(string sceneName)
    {
        Loader.SetActive(true);
        Time.timeScale = 1;
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Used from the map flow: "OpenChest" is honoured only when the same rewardsPlayed cadence as
    /// in CheckContinueGame says a chest is due; otherwise the counter moves on and the map loads
    /// instead.
    /// </summary>
    public void ChangeSceneMap(string sceneName)
    {
        if (sceneName == "OpenChest")
        {
            int rewardPlayed = PlayerPrefs.GetInt("rewardsPlayed");
            int rewardedFrequency = PlayerPrefs.GetInt("rewardedFrequency");
            if (rewardPlayed == rewardedFrequency || rewardPlayed == 0)
            {
                PlayerPrefs.SetInt("rewardsPlayed", 1);
            }
            else
            {
                rewardPlayed++;
                PlayerPrefs.SetInt("rewardsPlayed", rewardPlayed);
                sceneName = "Map";
            }
        }
        SceneManager.LoadScene(sceneName);
    }

    public void UnloadScene()
    {
        Time.timeScale = 1;
    }
    
    /// <summary>
    /// Toggles pause. Pausing writes stopSpeed (0) to the player's max speed, shows the pause menu
    /// and freezes time; the other branch puts back slideSpeed and swaps the menu and button back.
    /// </summary>
    public void PauseGame()
    {
        _audioManager.ButtonClickSound();
        if (gamePaused == false)
        {
            gamePaused = true;
            _playerController.m_MaxSpeed = stopSpeed;
            pausedMenu.SetActive(true);
            pauseButton.SetActive(false);
            Time.timeScale = 0;
        }
        else
        {
            gamePaused = false;
            _playerController.m_MaxSpeed = slideSpeed;
            pausedMenu.SetActive(false);
            pauseButton.SetActive(true);
        }
    }
    /// <summary>
    /// Unlike the toggle in PauseGame, this picks the speed by mode (slideSpeed normally,
    /// playerSpeedUpSpeed in time attack) and always restores the time scale to 1.
    /// </summary>
    public void UnpauseGame()
    {
        _audioManager.ButtonClickSound();
        gamePaused = false;
        if (timeAttack == false)
        {
            _playerController.m_MaxSpeed = slideSpeed;
        }
        else
        {
            _playerController.m_MaxSpeed = playerSpeedUpSpeed;
        }
        pauseButton.SetActive(true);
        pausedMenu.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Changes only the heading on the game-over screen; showing the screen is left to PlayerDead.
    /// </summary>
    public void PlayerTimeOut()
    {
        gameOverText.text = "Time Out";
    }

    /// <summary>
    /// Shows the death menu, offers a level skip when it fits, records the death and jump stats and
    /// reports a failed progression to GameAnalytics. An interstitial is requested early so it can
    /// be ready by the time CheckContinueGame might show it.
    /// </summary>
    public void PlayerDead()
    {
        IronSource.Agent.loadInterstitial();
        pauseButton.SetActive(false);
        deathMenu.SetActive(true);
        staminaBar.SetActive(false);

        string levelWinsCheck = string.Empty;
        string levelPlaysCheck = string.Empty;

        // Builds keys in the same three-digit form as currentLevelInfo: level 7 gives
        // "Level.007.Wins" and level 23 gives "Level.023.Wins".
        if (currentLevel < 10)
        {
            levelWinsCheck = "Level.00" + (currentLevelString) + ".Wins";
            levelPlaysCheck = "Level.00" + (currentLevelString) + ".Plays";
        }
        else
        {
            levelWinsCheck = "Level.0" + (currentLevelString) + ".Wins";
            levelPlaysCheck = "Level.0" + (currentLevelString) + ".Plays";
        }

        int checkLevelWins = PlayerPrefs.GetInt(levelWinsCheck);
        int checkLevelPlays = PlayerPrefs.GetInt(levelPlaysCheck);

        // The skip offer appears only for a level never won, and only when its play count is a
        // multiple of 10 (10, 20, 30 and so on).
        if (checkLevelWins == 0 && checkLevelPlays % 10 == 0)
        {
            StatsManager.levelNum = currentLevel;
            StatsManager.ShowPanel("Skip this level?", "Need some help? Would you like to skip this level?", true, false, true, string.Empty, "skiplevel");
        }

        if (wathedvideo == false)
        {
            rewardVideo.SetActive(true);
        }
        else
        {
            rewardVideo.SetActive(false);
        }

        StatsManager.update_stats("Deaths", 0);
        StatsManager.update_stats("Jumps", Jumps_level);

        //Game Analytics
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level", currentLevelString);
    }

    public void PlayDieAudio()
    {
        _audioManager.playDie();
    }

    public void PlayerShieldDead()
    {
        _audioManager.playDie();
    }

    /// <summary>
    /// Runs once per run because of the levelCompleated guard. It stops the player, swaps the HUD
    /// for the results panel, asks ScoreManager for the stars, records wins and stats, unlocks the
    /// level on the map, computes and shows the four score parts, stores a new best score and may
    /// update the total leaderboard score.
    /// </summary>
    public void LevelDone()
    {
        if (levelCompleated == false)
        {

            levelCompleated = true;
            _playerController.m_MaxSpeed = stopSpeed;
            pauseButton.SetActive(false);
            levelCompleted.SetActive(true);
            exitButton.SetActive(false);
            pauseButton.SetActive(false);
            staminaBar.SetActive(false);
            _audioManager.LevelCompleted();

            _scoreManager.FinalScore(Crystals_level, crystalsPerLevel);
            intstarsCount = _scoreManager.starsToGive;

            StatsManager.update_stats("Wins", 0);
            StatsManager.update_stats("Jumps", Jumps_level);
            StatsManager.update_stats("Powerups", Powerups_level);
            PlayerPrefs.SetInt("Jumps_level", Jumps_level);

            //Level Wins
            int plays = PlayerPrefs.GetInt(currentLevelInfo + ".Plays");

            int wins = PlayerPrefs.GetInt(currentLevelInfo + ".Wins");
            wins = wins + 1;
            PlayerPrefs.SetInt(currentLevelInfo + ".Wins", wins);

            LevelsMap.CompleteLevel(currentLevel, intstarsCount);

			//Time for skill score
            float valueFromTimer = _playerUserController.StaminaTimer;
            Time_level = Mathf.CeilToInt(valueFromTimer);

            // Share of plays that were wins, as a percentage: 2 wins over 4 plays gives 50.
            // Level_winRatio stores 1 only when every play so far was a win.
            float winRatio = (((float)wins * 1.0f / plays * 1.0f) * 100f);

            if (winRatio == 100)
            {
                PlayerPrefs.SetInt("Level_winRatio", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Level_winRatio", 0);
            }


            int r_crystalsScore = _scoreManager.scoreCount;
            int powerupsScore = Powerups_level * 100;
			int r_timeScore = Time_level * 30;
            // Skill is ten points per jump minus fifty per revive, scaled by the win percentage.
            // With 30 jumps, 1 revive and a 50% ratio: (300 − 50) / 100 × 50 = 125. A negative
            // result is clamped to 0 below.
            float r_skill = ((Jumps_level * 10) - (Revives_level * 50)) / 100f * winRatio;
            int skillScore = Mathf.CeilToInt(r_skill);

            if (skillScore < 0) {
                skillScore = 0;
            }
		
            _scoreManager.crystalsLevelScore.text = r_crystalsScore.ToString();
            _scoreManager.powerupsLevelScore.text = (powerupsScore).ToString();
            _scoreManager.timeLevelScore.text = (r_timeScore).ToString();
            _scoreManager.skillLevelScore.text = (skillScore).ToString();

            // The total is crystals + power-ups × 100 + seconds left × 30 + skill; for example 400
            // + 200 + 300 + 125 gives 1025.
            Score_level = (r_crystalsScore + powerupsScore + r_timeScore + skillScore);
			
			int finalLevelScore = Mathf.CeilToInt(Score_level);

            _scoreManager.finalScore.text = finalLevelScore.ToString();

            int levelScore = PlayerPrefs.GetInt(currentLevelInfo + ".Score");

            // Only a higher score than the stored best replaces it and turns the heading into
            // "High Score"; a tie keeps the old value and the "Final Score" heading.
            if (levelScore < finalLevelScore)
            {
                highscoreText.text = "High Score";
                PlayerPrefs.SetInt(currentLevelInfo + ".Score", finalLevelScore);
            }

            //Game Analytics
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level", currentLevelString, finalLevelScore);

            // Adds up the stored best scores of levels 1 through 45; a level counts as traversed
            // when its stored score is not 0.
            int totalHighScore = 0;
            int levelsTraversed = 0;

            // This sums stored best scores for levels 1 through 45.
            for (int i = 1; i < 46; i++)
            {
                string levelInfo = string.Format("Level.{0:000}.Score", i);
                int levelScoreTotal = PlayerPrefs.GetInt(levelInfo);
                totalHighScore += levelScoreTotal;

                if (levelScoreTotal != 0)
                {
                    levelsTraversed++;
                }

            }

            // The total goes to the stored "Score" and to the leaderboard only after at least 8
            // levels have a score, and only when it beats the stored total. It is posted only
            // while the local user is signed in.
            if (levelsTraversed >= 8)
            {
				int leaderBoadScore = PlayerPrefs.GetInt("Score");

                if (leaderBoadScore < totalHighScore)
                {
                    PlayerPrefs.SetInt("Score", totalHighScore);
                    if (Social.localUser.authenticated)
                    {
                        StatsManager.post_highscore(totalHighScore);
                    }
                }
            }

            if (Social.localUser.authenticated)
            {
                StatsManager.check_achievments();
            }
        }
    }

    /// <summary>
    /// Each crystal raises the crystal counter and adds scoreToGive to the running score.
    /// </summary>
    public void DiamondPickup()
    {
        Crystals_level++;
        _scoreManager.AddScore(scoreToGive);
    }

    /// <summary>
    /// Jumps raise Jumps_level, which feeds the skill score; the plain Jump and DoubleJump methods
    /// further down play the same sounds without counting.
    /// </summary>
    public void playJump()
    {
        _audioManager.Jump();
        Jumps_level++;
    }

    public void playDoubleJump()
    {
        _audioManager.DoubleJump();
        Jumps_level++;
    }

    /// <summary>
    /// Leaving the water counts as a jump. Levels 1–8 use the ice-water sound and all later levels
    /// use the normal one.
    /// </summary>
    public void OutOfWatter()
    {

        if (currentLevel <= 8)
        {
            _audioManager.OutOfIceWatter();
        }
        else
        {
            _audioManager.OutOfWatter();
        }

        Jumps_level++;
    }

    public void EnterWatter()
    {
        _audioManager.EnterWatter();
    }

    /// <summary>
    /// Each pickup that starts a power-up raises Powerups_level, worth 100 points at the end;
    /// turning the magnet off does not count.
    /// </summary>
    public void StaminaPickup()
    {
        Powerups_level++;
		pickupAudioManager.StaminaPickup();
    }

    public void MagnetOn()
    {
        Powerups_level++;
        pickupAudioManager.MagnetOn();
    }

    public void ShieldPickup()
    {
        Powerups_level++;
        pickupAudioManager.ShieldPickup();
    }


    public void MagnetOff()
    {
        pickupAudioManager.MagnetOff();
    }

    /// <summary>
    /// Only the two exact strings passed by CheckContinueGame are handled; any other value shows
    /// nothing.
    /// </summary>
    public void ShowAd(string adType)
    {
        if (adType == "intertistial")
        {
            StatsManager.ShowInterstitial();
        }
        else if (adType == "reward")
        {
            StatsManager.JustShowAd();
        }
    }

    /// <summary>
    /// Parameterless overload, for callers such as UI buttons that cannot pass an argument; it
    /// loads whatever scene CheckContinueGame last chose.
    /// </summary>
    public void ContinueGame()
    {
        ContinueGame(StatsManager.nextSceen);
    }

    public void ShowRewardedAd()
    {
        _audioManager.ButtonClickSound();
        StatsManager.ShowReward("revive");
    }

    public void ShowSkipAd()
    {
        _audioManager.ButtonClickSound();
        StatsManager.ShowReward("skiplevel");
    }

    public void AdFailed()
    {
    }

    /// <summary>
    /// Marks the level as won with one star in prefs, then goes to the map through the "mapSkip"
    /// path, which bypasses the ad counters. The keys are built from currentLevelString, while the
    /// choice between "Level.00" and "Level.0" is made from the level argument.
    /// </summary>
    public void SkipLevel(int level)
    {
        Loader.SetActive(false);

        string checkWins = string.Empty;
        string checkStarsCount = string.Empty;

        if (level < 10)
        {
            checkWins = "Level.00" + (currentLevelString) + ".Wins";
            checkStarsCount = "Level.00" + (currentLevelString) + ".StarsCount";
        }
        else
        {
            checkWins = "Level.0" + (currentLevelString) + ".Wins";
            checkStarsCount = "Level.0" + (currentLevelString) + ".StarsCount";
        }
            
        PlayerPrefs.SetInt(checkWins, 1);
        PlayerPrefs.SetInt(checkStarsCount, 1);

        CheckContinueGame("mapSkip");

        //ga:skip
        GameAnalytics.NewDesignEvent("TS:level:skip", 1);
    }

    /// <summary>
    /// Undoes the death screen after a revive video: the HUD comes back, the player controller
    /// revives, and the revive is counted against the skill score.
    /// </summary>
    public void RevivePlayer()
    {
        Loader.SetActive(false);
        wathedvideo = true;
        Revives_level++;
		pauseButton.SetActive(true);
        deathMenu.SetActive(false);
        staminaBar.SetActive(true);
        _playerUserController.ReviveVideo();
    }

    public void PlayCheckPointSound()
    {
        _audioManager.CheckPoint();
    }

    /// <summary>
    /// Same result screen and scoring as LevelDone, except that ScoreManager.TutorialFinalScore is
    /// used, there is no once-only guard, and no stars, map unlock, leaderboard total or
    /// achievements are recorded.
    /// </summary>
    public void TutorialLevelDone()
    {
        _playerController.m_MaxSpeed = stopSpeed;
        pauseButton.SetActive(false);
        levelCompleted.SetActive(true);
        exitButton.SetActive(false);
        pauseButton.SetActive(false);
        staminaBar.SetActive(false);

        _scoreManager.TutorialFinalScore();
        _audioManager.LevelCompleted();

        StatsManager.update_stats("Wins", 0);
        StatsManager.update_stats("Jumps", Jumps_level);
        StatsManager.update_stats("Powerups", Powerups_level);
        PlayerPrefs.SetInt("Jumps_level", Jumps_level);

        //Level Wins
        int plays = PlayerPrefs.GetInt(currentLevelInfo + ".Plays");

        int wins = PlayerPrefs.GetInt(currentLevelInfo + ".Wins");
        wins = wins + 1;
        PlayerPrefs.SetInt(currentLevelInfo + ".Wins", wins);

        //Time for skill score
        float valueFromTimer = _playerUserController.StaminaTimer;
        Time_level = Mathf.CeilToInt(valueFromTimer);

        float winRatio = (((float)wins * 1.0f / plays * 1.0f) * 100f);

        if (winRatio == 100)
        {
            PlayerPrefs.SetInt("Level_winRatio", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Level_winRatio", 0);
        }


        int r_crystalsScore = _scoreManager.scoreCount;
        int powerupsScore = Powerups_level * 100;
        int r_timeScore = Time_level * 30;
        float r_skill = ((Jumps_level * 10) - (Revives_level * 50)) / 100f * winRatio;
        int skillScore = Mathf.CeilToInt(r_skill);

        if (skillScore < 0)
        {
            skillScore = 0;
        }

        _scoreManager.crystalsLevelScore.text = r_crystalsScore.ToString();
        _scoreManager.powerupsLevelScore.text = (powerupsScore).ToString();
        _scoreManager.timeLevelScore.text = (r_timeScore).ToString();
        _scoreManager.skillLevelScore.text = (skillScore).ToString();

        Score_level = (r_crystalsScore + powerupsScore + r_timeScore + skillScore);

        int finalLevelScore = Mathf.CeilToInt(Score_level);

        _scoreManager.finalScore.text = finalLevelScore.ToString();

        int levelScore = PlayerPrefs.GetInt(currentLevelInfo + ".Score");

        if (levelScore < finalLevelScore)
        {
            highscoreText.text = "High Score";
            PlayerPrefs.SetInt(currentLevelInfo + ".Score", finalLevelScore);
        }

        //Game Analytics
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level", currentLevelString, finalLevelScore);
    }

    /// <summary>
    /// Records whether the current touch started on a UI element, and until the game starts runs
    /// the power-up selection countdown.
    /// </summary>
    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // A touch that begins over a UI element sets allowClicks to false, so other
                // scripts can tell it apart from gameplay input.
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    allowClicks = false;
                }
                else
                {
                    allowClicks = true;
                }
            }
        }


        if (gameStarted == false)
        {
            // The countdown runs in scaled seconds and the on-screen number is rounded, so from 5
            // the display reaches 0 once under half a second is left, and the run then starts.
            powerupCountDown -= 1 * Time.deltaTime;
            float countdownRounded = Mathf.Round(powerupCountDown);

            if (countdownRounded <= 0)
            {
                powerupSelection.SetActive(false);
                StartGame();
                // Plays the start sound only when the CountOn coroutine has not already run its
                // own start sequence.
                if (counting == false)
                {
                    _audioManager.StartYiha();
                }
			}

            powerupCountDownText.text = "" + countdownRounded;


            // Holding the primary mouse button (or a touch read as it) skips the rest of the
            // countdown.
            if (Input.GetKey(KeyCode.Mouse0))
            {
                StartGame();
                if (counting == false)
                {
                    _audioManager.StartYiha();
                }
            }
        }
    }

    /// <summary>
    /// Gives the player its run speed, playerSpeedUpSpeed on time-attack levels and playerSpeed
    /// otherwise, starts the animation and ends the countdown in Update by setting gameStarted. The
    /// crystal total is read only on the first call, while it is still 0.
    /// </summary>
    public void StartGame()
    {
        if (timeAttack == false)
        {
            _playerController.m_MaxSpeed = playerSpeed;
        }
        else
        {
            _playerController.m_MaxSpeed = playerSpeedUpSpeed;
        }
        thePlayer.GetComponent<Animator>().SetTrigger("StartGame");

        gameStarted = true;

		if (crystalsPerLevel == 0) {
			crystalsPerLevel = _playerUserController.countCrystals ();
		}
    }

    /// <summary>
    /// Reads the saved power-up stock and shows it on the selection panel. With none in stock, the
    /// panel is hidden and the automatic countdown coroutine starts instead of the manual choice.
    /// Time-attack levels show the panel silenced and with their own animation trigger.
    /// </summary>
    public void GetPowerUps()
    {
        magnetCount = PlayerPrefs.GetInt("Powerup_magnet");
        shieldCount = PlayerPrefs.GetInt("Powerup_shield");
        staminaCount = PlayerPrefs.GetInt("Powerup_time");
		doubleCount = PlayerPrefs.GetInt ("Powerup_double");

        int powerupsCount = magnetCount + shieldCount + staminaCount + doubleCount;
        if (powerupsCount == 0)
        {
            powerupSelection.SetActive(false);
            StartCoroutine("CountOn");
        }
        else
        {
            powerupSelection.SetActive(true);
            if (timeAttack)
            {
                powerupSelection.GetComponent<AudioSource>().enabled = false;
                powerupSelection.GetComponent<Animator>().SetTrigger("timeattack");
                powerupSelection.SetActive(true);
            }
        }

        magnetPowerupCount.text = "" + magnetCount;
        shieldPowerupCount.text = "" + shieldCount;
        staminaPowerupCount.text = "" + staminaCount;
        doublePowerupCount.text = "" + doubleCount;
    }

    /// <summary>
    /// Waits one second, shows the go counter unless the game has already started, then hands over
    /// to CountOff; the start therefore comes about 2.64 seconds after the coroutine begins.
    /// </summary>
    public IEnumerator CountOn()
    {
        yield return new WaitForSeconds(1f);
        counting = true;

        if (gameStarted == false)
        {
            GoCount();
        }

        StartCoroutine("CountOff");
    }

    /// <summary>
    /// Hides the go counter and starts the run after a further 1.64 seconds.
    /// </summary>
    public IEnumerator CountOff()
    {
        yield return new WaitForSeconds(1.64f);
        GoCountOff();
        StartGame();
    }

    /// <summary>
    /// Spends one power-up of the chosen kind: 0 magnet, 1 shield, 2 double score, 3 stamina. The
    /// count is lowered first, so when the stock was 0 it drops to −1, is clamped back to 0 and
    /// nothing is activated. The new count is saved either way, and the panel always closes.
    /// </summary>
    public void SelectPowerUp(int number)
    {
        if (number == 0)
        {
            magnetCount = magnetCount - 1;
            if (magnetCount < 0)
            {
                magnetCount = 0;
            }
            else
            {
                _playerUserController.PowerUpActivate(0);
                _audioManager.ActivateMagnet();
                // Also sets the magnet to last 30 seconds on the player controller.
                _playerUserController.timeForMagnet = 30f;
            }
            PlayerPrefs.SetInt("Powerup_magnet", magnetCount);
        }
        else if (number == 1)
        {
            shieldCount = shieldCount - 1;
            if (shieldCount < 0)
            {
                shieldCount = 0;
            }
            else
            {
                _playerUserController.PowerUpActivate(1);
                _audioManager.ActivateShield();
            }
            PlayerPrefs.SetInt("Powerup_shield", shieldCount);
        }
        else if (number == 2)
        {
            doubleCount = doubleCount - 1;
            if (doubleCount < 0)
            {
                doubleCount = 0;
            }
            else
            {
                // Doubling sets each crystal's value to 20 for the rest of the run.
                scoreToGive = 20;
                _audioManager.ActivateDouble();
            }
            PlayerPrefs.SetInt("Powerup_double", doubleCount);
        }
        else if (number == 3)
        {
            staminaCount = staminaCount - 1;
            if (staminaCount < 0)
            {
                staminaCount = 0;
            }
            else
            {
                _playerUserController.PowerUpActivate(3);
                _audioManager.ActivateStamina();
            }
            PlayerPrefs.SetInt("Powerup_time", staminaCount);
        }

        powerupSelection.SetActive(false);
    }

    public void KillMusic()
    {
    }

    public void PlaySlidingGroundAudio()
    {
        _audioManager.PlaySlidingAudio();
    }

    public void PlaySpeedUpAudio()
    {
        _audioManager.PlaySpeedUpAudio();
    }

    public void StopSlidingGroundSound()
    {
    }

    public void Jump()
    {
        _audioManager.Jump();
    }

    public void DoubleJump()
    {
        _audioManager.DoubleJump();
    }

    public void JumpPad()
    {
        _audioManager.JumpPad();
    }

    public void SpeedDown()
    {
        _audioManager.SpeedDown();
    }

    /// <summary>
    /// Shown and hidden by the CountOn and CountOff coroutines around the automatic start.
    /// </summary>
    public void GoCount()
    {
        goCounter.SetActive(true);
    }

    public void GoCountOff()
    {
        goCounter.SetActive(false);
    }
}
