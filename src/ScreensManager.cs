/*
 * Drives the main menu's panels (settings, shop, currency shop, statistics and the level map),
 * switching them with SetActive from UI button handlers. Persistent state lives in PlayerPrefs:
 * crystals, sound and music flags, owned and selected skins and trails, power-up counts and the
 * no-ads flag. Handlers re-read their keys before acting and write back at once. Skin and trail
 * purchases check the price against stored crystals, set an ownedhero or ownedtrail flag, then
 * select the item through UpdateSelected or UpdateSelectedTrail. Many changes end with
 * StatsManager.update_stats, a saved-game call when the store id is "google", and a GameAnalytics
 * resource event.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class ScreensManager : MonoBehaviour
{

    /// <summary>
    /// Static reference assigned in Awake; if several ScreensManager objects wake, the last one
    /// stays.
    /// </summary>
    private static ScreensManager _instance;

    public AudioSource music;
    public GameObject AudioManagerObject;

    public GameObject settings;
    public GameObject settingsSoundOn;
    public GameObject settingsSoundOff;
    public GameObject settingsMusicOn;
    public GameObject settingsMusicOff;
    public GameObject shop;
    public GameObject currencyshop;
    public GameObject exitButton;
    public GameObject buttonClaimDailyReward;
    public GameObject mapTutorialPanel;
    public GameObject statistics;
    public GameObject statisticsBtn;
    // POP UP STUFF
    public GameObject MapCamera;
    public GameObject LevelMap;
    public GameObject popupLevelStars;
    public GameObject freeCrystalsPanel;
    /// <summary>
    /// Amount granted by the latest ClaimFreeCrystal call, shown in textRewardCrystal.
    /// </summary>
    int rewardCrystalsNumber;
    public Text textRewardCrystal;
    
    // SHOP ITEMS

    // SKIN
    public GameObject[] selectedSkins;
    /// <summary>
    /// Shown while a skin's ownedhero flag is 0 and hidden once it is bought, by CheckBought and
    /// BuySkin. The skin arrays and heroPrices are indexed by the same skin number, so each needs
    /// an entry for every skin.
    /// </summary>
    public GameObject[] ownedSkins;
    public GameObject[] showAnimationOwnedSkin;
    /// <summary>
    /// Toggled together with ownedSkins in CheckBought, so it needs at least as many entries, or
    /// that loop throws IndexOutOfRangeException.
    /// </summary>
    public GameObject[] remoweWhenownedSkins;
    /// <summary>
    /// Per-skin purchase confirmation objects; after UpdateYesNo at most one is active.
    /// </summary>
    public GameObject[] yesnoHero;
    /// <summary>
    /// Crystal cost per skin index; a balance equal to the cost is enough to buy.
    /// </summary>
    public int[] heroPrices;

    /// <summary>
    /// Saved skin index, read from the currentskin key in ShowShop.
    /// </summary>
    int selectedSkin;
    int ownedHeroNumberSkin;
    // TRAILS

    public GameObject[] selectedTrails;
    /// <summary>
    /// Trail counterpart of ownedSkins: shown while ownedtrail{i} is 0, hidden once owned.
    /// </summary>
    public GameObject[] ownedTrails;
    public GameObject[] showAnimationOwnedTrail;
    public GameObject[] remoweWhenownedTrail;
    /// <summary>
    /// Per-trail confirmation objects, switched by UpdateYesNoTrails and CancelAllBuys.
    /// </summary>
    public GameObject[] yesnoTrails;
    /// <summary>
    /// CheckNoAds hides this object's Image and shows noAdsbought once the noads key is 1.
    /// </summary>
    public GameObject noAds;
    public GameObject noAdsbought;


    int selectedTrail;
    int ownedTrailNumber;

    /// <summary>
    /// Crystal cost per trail index, compared with the stored balance in BuyTrail.
    /// </summary>
    public int[] trailPrices;

    //POWERUPS
    public int magnetCount = 0;
    /// <summary>
    /// Counts mirror the Powerup_* keys after PowerupCount runs; BuyPowerUp adds to these fields
    /// and writes them back.
    /// </summary>
    public int shieldCount = 0;
    public int doubleCount = 0;
    public int staminaCount = 0;


    /// <summary>
    /// Default costs that the inspector can replace; BuyPowerUp compares each one with the stored
    /// Crystals.
    /// </summary>
    public int magnetPrice = 1000;
    public int shieldPrice = 1000;
    public int doublePrice = 1000;
    public int staminaPrice = 1000;

    public Text magnetPowerupCount;
    public Text shieldPowerupCount;
    public Text doublePowerupCount;
    public Text staminaPowerupCount;

    /// <summary>
    /// Chosen in Start according to StatsManager.store_id.
    /// </summary>
    string storelink = "";

    public Text StatsTextLeft;
    public Text StatsTextRight;
    public Text finalScoreStats;
    public Text tummyNameStats;

    public Text currentCrystals;
    public Text currentPowerUpCrystals;
    public Text currentTummiesCrystals;
    public Text currentTrailsCrystals;
    public Text currentCurencyCrystals;




    public Text totalCrystals;

    public Text totalStars;

    /// <summary>
    /// Working copy of the Crystals key; every buy method re-reads the key before comparing prices.
    /// </summary>
    public int crystals;
    public int shards;
    public int noads;
    int mapTutorial;
    
    void Awake()
    {
        _instance = this;
        // Read in Awake so the flag is loaded before any Start runs; GetInt returns 0 for a
        // missing key, and CheckNoAds reacts only to 1.
        noads = PlayerPrefs.GetInt("noads");
        
    }
    // Use this for initialization
    void Start () {
        


       // Fills every crystal label from PlayerPrefs before any panel opens.
       UpdateCurrentCrystalsAndShards();
       

        // Music key: 0 (or missing, since GetInt then returns 0) means music plays; any other
        // value mutes the AudioSource. Example: a first launch has no key, reads 0, and shows the
        // on icon with sound audible.
        int sound = PlayerPrefs.GetInt("Music");

        if (sound == 0)
        {
            settingsMusicOn.SetActive(true);
            settingsMusicOff.SetActive(false);
            music.mute = false;
        }
        else
        {
            settingsMusicOn.SetActive(false);
            settingsMusicOff.SetActive(true);
            music.mute = true;
        }

        // The Sound key follows the same 0-is-on rule, but here it only switches the icons; no
        // audio source is muted.
        int sfx = PlayerPrefs.GetInt("Sound");

        if (sfx == 0)
        {
            settingsSoundOn.SetActive(true);
            settingsSoundOff.SetActive(false);
        }
        else
        {
            settingsSoundOn.SetActive(false);
            settingsSoundOff.SetActive(true);
        }

        getTotalStars();
                   
       

               

        statisticsBtn.SetActive(true);

        
     
        // StatsManager.reward_play is cleared each time this screen starts.
        if (StatsManager.reward_play == true )
        {
          
            StatsManager.reward_play = false;
           
        }



        

        // With store id "google", the saved game is opened under the signed-in user's id and
        // storelink gets the Google Play page; any other id gets another store's page.
        if (StatsManager.store_id == "google")
        {
            StatsManager.THE_INSTANCE.OpenSavedGame(Social.localUser.id, "save");
            storelink = ("https://play.google.com/store/apps/details?id=com.example.tummy");

        }
        else {
            storelink = ("http://www.amazon.com/gp/mas/dl/android?p=com.example.tummyslide");

        }

       


    }

    /// <summary>
    /// Shows the Stars key with a leading space; a missing key shows " 0".
    /// </summary>
    public void getTotalStars()
    {
        totalStars.text = " " + PlayerPrefs.GetInt("Stars");
    }
    /// <summary>
    /// Copies the Crystals key into crystals and all five crystal labels, so every panel shows the
    /// same balance after a change.
    /// </summary>
    public void UpdateCurrentCrystalsAndShards()
    {
        crystals = PlayerPrefs.GetInt("Crystals");

        totalCrystals.text = crystals + " ";
        currentCrystals.text = crystals + "";
        currentTummiesCrystals.text = crystals + "";
        currentTrailsCrystals.text = crystals + "";
        currentPowerUpCrystals.text = crystals + "";
        currentCurencyCrystals.text = crystals + "";

    }

    /// <summary>
    /// Shows settings and hides the other panels and the daily reward button; ExitScreens undoes
    /// this.
    /// </summary>
    public void ShowSettings()
    {
        settings.SetActive(true);
        shop.SetActive(false);
        statistics.SetActive(false);
        currencyshop.SetActive(false);
        buttonClaimDailyReward.SetActive(false);


    }

    /// <summary>
    /// Flips the Sound key between 0 (on) and 1 (off) and swaps the icons; any stored value other
    /// than 0 becomes 0.
    /// </summary>
    public void toggleSound()
    {
        int sfx = PlayerPrefs.GetInt("Sound");

        if (sfx == 0)
        {
            PlayerPrefs.SetInt("Sound", 1);
            settingsSoundOn.SetActive(false);
            settingsSoundOff.SetActive(true);
            // update_stats("Dummy", 0) follows the preference change, as it does in the other
            // setters here.
            StatsManager.update_stats("Dummy",0);
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 0);
            settingsSoundOn.SetActive(true);
            settingsSoundOff.SetActive(false);


            StatsManager.update_stats("Dummy", 0); ;
        }
    }

    /// <summary>
    /// Same flip for the Music key, and it also mutes or unmutes the music AudioSource so the
    /// change is heard at once.
    /// </summary>
    public void toggleMusic()
    {

        int sound = PlayerPrefs.GetInt("Music");

        if (sound == 0)//Off
        {
            PlayerPrefs.SetInt("Music", 1);
            settingsMusicOn.SetActive(false);
            settingsMusicOff.SetActive(true);
            music.mute = true;
            StatsManager.update_stats("Dummy", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Music", 0);
            settingsMusicOn.SetActive(true);
            settingsMusicOff.SetActive(false);
            music.mute = false;


            StatsManager.update_stats("Dummy", 0); ;
        }

    }

    /// <summary>
    /// Opens a fixed store page whatever the store id is; storelink is not consulted.
    /// </summary>
    public void rateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.tummy");
    }
    /// <summary>
    /// Each of these opens a fixed external page through Application.OpenURL.
    /// </summary>
    public void credits()
    {
        Application.OpenURL("http://studio.example/tummyslide/");

    }

    public void followFacebook()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio/");

    }

    public void followTwitter()
    {
        Application.OpenURL("https://twitter.com/examplestudio");

    }

    public void followInstagram()
    {
        Application.OpenURL("https://www.instagram.com/examplestudio/");

    }

    

   

    public void playTutorial()
    {
        // load tutorial level
        PlayerPrefs.SetInt("currentLevel", 0);
        // levelloader is loaded asynchronously after the level index is saved under currentLevel.
        SceneManager.LoadSceneAsync("levelloader");


    }

    /// <summary>
    /// The map's level button: like playTutorial, for the level given.
    /// </summary>
    public void playLevel(int level)
    {
        PlayerPrefs.SetInt("currentLevel", level);
        SceneManager.LoadSceneAsync("levelloader");
    }

    public void resetGame()
    {
        // Only opens a confirmation panel through StatsManager.ShowPanel; nothing is erased in
        // this method.
        StatsManager.ShowPanel("Reset the game?!", "This will completly erase your progress and will reset game. All your IAP will be restored. Are you sure you want to proceed with reset?", true, false, true, "OK", "reset");
    }

    /// <summary>
    /// Re-reads the saved skin and trail, highlights them, then shows the shop and refreshes the
    /// ownership markers. UpdateSelectedTrail only highlights a trail whose ownedtrail flag is 1,
    /// so an unowned saved trail leaves the trail highlights unchanged.
    /// </summary>
    public void ShowShop()
    {
        selectedSkin = PlayerPrefs.GetInt("currentskin");
        selectedTrail = PlayerPrefs.GetInt("currenttrail");
        statistics.SetActive(false);
        buttonClaimDailyReward.SetActive(false);


        // These calls also rewrite currentskin and currenttrail with the same value and play the
        // selection sound.
        UpdateSelected(selectedSkin);
        UpdateSelectedTrail(selectedTrail);


       
        
        shop.SetActive(true);


        CheckBought();
    }

    /// <summary>
    /// Highlights the saved trail without the ownership check that UpdateSelectedTrail makes. If
    /// currenttrail is past the end of selectedTrails, every highlight is hidden and nothing is
    /// written.
    /// </summary>
    public void UpdateTrails()
    {
        selectedTrail = PlayerPrefs.GetInt("currenttrail");

        for (int i = 0; i < (selectedTrails.Length); i++)
        {
            if (i == selectedTrail)
            {
                selectedTrails[i].SetActive(true);
                PlayerPrefs.SetInt("currenttrail", i);
                StatsManager.update_stats("Dummy", 0);
            }
            else
            {
                selectedTrails[i].SetActive(false);
            }
        }

    }

    /// <summary>
    /// Refreshes the labels first so the currency shop opens with the current balance; BuySkin,
    /// BuyTrail and BuyPowerUp open it when crystals run short.
    /// </summary>
    public void ShowCurencyShop()
    {
        UpdateCurrentCrystalsAndShards();
        currencyshop.SetActive(true);
    }
    /// <summary>
    /// Runs CheckBought so the markers and balances reflect anything bought in the currency shop.
    /// </summary>
    public void ExitCurencyShop()
    {
      
        CheckBought ();
    }

    /// <summary>
    /// Fills the statistics panel from PlayerPrefs counters and the social user name; missing keys
    /// read as 0.
    /// </summary>
    public void ShowStats()
    {
        Debug.Log("tummyLog:: ShowStats " + Social.localUser.userName);
        settings.SetActive(false);
        shop.SetActive(false);
        buttonClaimDailyReward.SetActive(false);
        statistics.SetActive(true);
        if (Social.localUser.userName != "Uninitialized")
            tummyNameStats.text = Social.localUser.userName;
        else
            tummyNameStats.text = "Tummy";

        int Score = PlayerPrefs.GetInt("Score");
        // A score of 0, which includes no saved score, shows n/a.
        if (Score != 0)
            finalScoreStats.text = Score.ToString();
        else
            finalScoreStats.text = "n/a";

        int Plays = PlayerPrefs.GetInt("Plays");
        StatsTextLeft.text = "Plays: " + Plays.ToString();

        int Wins = PlayerPrefs.GetInt("Wins");
        StatsTextLeft.text += "\nWins: " + Wins.ToString();

        int Deaths = PlayerPrefs.GetInt("Deaths");
        StatsTextLeft.text += "\nDeaths: " + Deaths.ToString();

        // Lifetime totals come from Crystals_total and Powerups_total, not from the spendable
        // Crystals balance.
        int Crystals = PlayerPrefs.GetInt("Crystals_total");
        StatsTextLeft.text += "\nCrystals: " + Crystals.ToString();

        int PowerUps = PlayerPrefs.GetInt("Powerups_total");
        StatsTextLeft.text += "\nPowerups: " + PowerUps.ToString();

        int LevelsCompleted = 0;
        // Levels 1 to 45 use keys such as "Level.007.StarsCount". Any nonzero star count counts
        // the level as completed.
        for (int i = 1; i < 46; i++)
        {
            string prStr = String.Format("Level.{0:000}.StarsCount", i);
            int starsCount = PlayerPrefs.GetInt(prStr);
            if (starsCount != 0)
                LevelsCompleted++;
        }
        StatsTextLeft.text += "\nLevels: " + LevelsCompleted.ToString() + "/45";

        int Stars = PlayerPrefs.GetInt("Stars");
        // The fixed total of 135 is 45 levels times 3 stars.
        StatsTextLeft.text += "\nStars: " + Stars.ToString() + "/135";

        int Jumps = PlayerPrefs.GetInt("Jumps");
        StatsTextRight.text = "Jumps: " + Jumps.ToString();

        // Owned skins are counted over the keys ownedhero0 to ownedhero19. The {0:0} format adds
        // no padding, so the keys match the "ownedhero" + i form used by CheckBought and BuySkin.
        // Any nonzero flag counts.
        int TummiesCount = 0;
        for (int i = 0; i < 20; i++)
        {
            string prStr = String.Format("ownedhero{0:0}", i);
            int own = PlayerPrefs.GetInt(prStr);
            if (own != 0)
                TummiesCount++;
        }

        // Trails are counted the same way over ownedtrail0 to ownedtrail9.
        int TrailsCount = 0;
        for (int i = 0; i < 10; i++)
        {
            string prStr = String.Format("ownedtrail{0:0}", i);
            int own = PlayerPrefs.GetInt(prStr);
            if (own != 0)
                TrailsCount++;
        }
        // The denominators 20 and 10 are fixed to match the loop bounds, not the array lengths.
        StatsTextRight.text += "\nTummies: " + TummiesCount.ToString() + "/20";
        StatsTextRight.text += "\nTrails: " + TrailsCount.ToString() + "/10";
    }

    public void ShowAchievements()
    {
        Debug.Log("tummyLog:: ShowAchievements");
        Debug.Log("tummyLog:: achoevements " + Social.localUser.userName);
        // Opens the platform's achievements screen through Unity's Social API; ShowLeaderboard
        // does the same for leaderboards.
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboard()
    {
        Debug.Log("tummyLog:: ShowLeaderboard");
        Debug.Log("tummyLog:: leaderboard " + Social.localUser.userName);
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Closes settings, shop, statistics and the level stars popup and shows the daily reward
    /// button again; currencyshop and the map are left as they are.
    /// </summary>
    public void ExitScreens()
    {
        settings.SetActive(false);
        shop.SetActive(false);
        statistics.SetActive(false);
        popupLevelStars.SetActive(false);
        buttonClaimDailyReward.SetActive(true);
    }

    public void HideMap()
    {
        LevelMap.SetActive(false);
        // Disabling the MapCamera component stops its Update calls while the map is hidden.
        MapCamera.GetComponent<MapCamera>().enabled = false;
        
    }

    /// <summary>
    /// Hides every skin and trail confirmation and fires each one's return trigger, leaving none
    /// open.
    /// </summary>
    public void CancelAllBuys()
    {
        for (int i = 0; i < (yesnoHero.Length); i++)
        {
         
                yesnoHero[i].SetActive(false);
                yesnoHero[i].GetComponent<Animator>().SetTrigger("return");
            
        }
        for (int i = 0; i < (yesnoTrails.Length); i++)
        {
          
                yesnoTrails[i].SetActive(false);
                yesnoTrails[i].GetComponent<Animator>().SetTrigger("return");
            
        }

    }

        /// <summary>
        /// Opens the confirmation for the given skin and closes the rest. Example: number 2 with
        /// four entries shows yesnoHero[2] with playagain and sends return to entries 0, 1 and 3. A
        /// number out of range closes all of them.
        /// </summary>
        public void UpdateYesNo(int number)
    {
        AudioManagerObject.GetComponent<AudioManager>().ButtonClickSound();
        for (int i = 0; i < (yesnoHero.Length); i++)
        {
            if (i == number)
            {

                yesnoHero[i].SetActive(true);
                yesnoHero[i].GetComponent<Animator>().SetTrigger("playagain");
            }
            else
            {
                yesnoHero[i].SetActive(false);
                yesnoHero[i].GetComponent<Animator>().SetTrigger("return");
            }

        }
    }
    /// <summary>
    /// Same as UpdateYesNo for trails, except that the click sound plays only when number matches
    /// an entry.
    /// </summary>
    public void UpdateYesNoTrails(int number)
    {
        for (int i = 0; i < (yesnoTrails.Length); i++)
        {
            if (i == number)
            {

                yesnoTrails[i].SetActive(true);
                yesnoTrails[i].GetComponent<Animator>().SetTrigger("playagain");
                AudioManagerObject.GetComponent<AudioManager>().ButtonClickSound();

            }
            else
            {
                yesnoTrails[i].SetActive(false);
                yesnoTrails[i].GetComponent<Animator>().SetTrigger("return");
            }

        }
    }

    
    /// <summary>
    /// Highlights the skin and saves it as currentskin without checking ownership; a number outside
    /// selectedSkins hides every highlight and saves nothing.
    /// </summary>
    public void UpdateSelected(int number)
    {
        for (int i = 0; i < (selectedSkins.Length); i++)
        {
            if (i == number)
            {
                selectedSkins[i].SetActive(true);
                PlayerPrefs.SetInt("currentskin", i);
                StatsManager.update_stats("Dummy", 0);
                AudioManagerObject.GetComponent<AudioManager>().TummySelectedPlay();
            }
            else
            {
                selectedSkins[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Acts only when the trail's ownedtrail flag is exactly 1; otherwise the highlights and
    /// currenttrail stay as they were.
    /// </summary>
    public void UpdateSelectedTrail(int number)
    {
        if (PlayerPrefs.GetInt("ownedtrail" + number) == 1)
        {
            for (int i = 0; i < (selectedTrails.Length); i++)
            {
                if (i == number)
                {
                    selectedTrails[i].SetActive(true);
                    PlayerPrefs.SetInt("currenttrail", i);
                    StatsManager.update_stats("Dummy", 0);
                    AudioManagerObject.GetComponent<AudioManager>().TummySelectedPlay();
                }
                else
                {
                    selectedTrails[i].SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// A flag of 0 (or a missing key) shows the not-owned objects for that index, and any other
    /// value hides them. remoweWhenownedSkins and remoweWhenownedTrail are indexed with the same i.
    /// </summary>
    public void CheckBought()
    {
        for (int i = 0; i < (ownedSkins.Length); i++)
        {
            
                ownedHeroNumberSkin = PlayerPrefs.GetInt("ownedhero" + i);

                if (ownedHeroNumberSkin == 0)
                {
                    ownedSkins[i].SetActive(true);
                    remoweWhenownedSkins[i].SetActive(true);
                }
                else
                {
                    ownedSkins[i].SetActive(false);
                    remoweWhenownedSkins[i].SetActive(false);
                }
         
        }
        for (int i = 0; i < (ownedTrails.Length); i++)
        {
           


            ownedTrailNumber = PlayerPrefs.GetInt("ownedtrail" + i);
                if (ownedTrailNumber == 0)
                {
                    ownedTrails[i].SetActive(true);
                    remoweWhenownedTrail[i].SetActive(true);
                }
                else
                {
                    ownedTrails[i].SetActive(false);
                    remoweWhenownedTrail[i].SetActive(false);
                }
           

           
        }




        // Balance labels are refreshed last, after ownership.
        UpdateCurrentCrystalsAndShards();
    }

    /// <summary>
    /// Buys the skin if its price fits the stored balance. Example: with 1200 crystals and a price
    /// of 1000, 200 is saved, ownedhero{number} becomes 1 and the skin is selected. With 900
    /// crystals the currency shop opens instead.
    /// </summary>
    public void BuySkin(int number)
    {

        crystals = PlayerPrefs.GetInt("Crystals");

        if (heroPrices[number]<=crystals)
        {
            PlayerPrefs.SetInt("ownedhero" + number, 1);

            crystals = crystals - heroPrices[number];
            PlayerPrefs.SetInt("Crystals", crystals);

            // Enabling the Animator starts the purchase animation on that skin's object.
            showAnimationOwnedSkin[number].GetComponent<Animator>().enabled = true;
            StatsManager.update_stats("Dummy",0);

            ownedSkins[number].SetActive(false);
            // Selecting also saves currentskin and plays the selection sound.
            UpdateSelected(number);

            // Only the skins panel label is updated here; the other crystal labels wait for the
            // next UpdateCurrentCrystalsAndShards.
            currentTummiesCrystals.text = crystals + "";

            
            AudioManagerObject.GetComponent<AudioManager>().TummyBought();
            if (StatsManager.store_id == "google")
                {
                // When the store id is "google", the saved game is opened under the user id after
                // the purchase.
                StatsManager.THE_INSTANCE.OpenSavedGame(Social.localUser.id, "save");
            }

            // Logs the spend as a crystal sink and the skin number as a design event.
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Crystals", heroPrices[number], "Use", "CrystalsForTummy");
            GameAnalytics.NewDesignEvent("TS:tummyShop:outfit:" + number, 1f);
        }
        else
        {
            //NEED MORE CRYSTALS
            ShowCurencyShop();
        }

       
    }

    /// <summary>
    /// Same flow as BuySkin for trails, except that all crystal labels are refreshed.
    /// </summary>
    public void BuyTrail(int number)
    {

        crystals = PlayerPrefs.GetInt("Crystals");

        if (trailPrices[number] <= crystals)
        {
            // The flag must be 1 before UpdateSelectedTrail runs, because that method ignores
            // trails not marked owned; moving this later would leave the new trail unselected.
            PlayerPrefs.SetInt("ownedtrail" + number, 1);

            crystals = crystals - trailPrices[number];
            PlayerPrefs.SetInt("Crystals", crystals);
            showAnimationOwnedTrail[number].GetComponent<Animator>().enabled = true;
            StatsManager.update_stats("Dummy", 0);

            
            ownedTrails[number].SetActive(false);

            UpdateCurrentCrystalsAndShards();

            UpdateSelectedTrail(number);
            AudioManagerObject.GetComponent<AudioManager>().TummyBought();
            
            if (StatsManager.store_id == "google")
            {
                StatsManager.THE_INSTANCE.OpenSavedGame(Social.localUser.id, "save");
            }

            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Crystals", trailPrices[number], "Use", "CrystalsForTrail");
            GameAnalytics.NewDesignEvent("TS:tummyShop:trail:" + number, 1f);
        }
        else
        {
            //NEED MORE CRYSTALS
            ShowCurencyShop();
        }


    }

    /// <summary>
    /// Loads the four counts from their keys into the fields and labels; stamina uses the
    /// Powerup_time key. The balance label uses the crystals field, not a fresh read.
    /// </summary>
    public void PowerupCount()
    {
        magnetCount = PlayerPrefs.GetInt("Powerup_magnet");
        shieldCount = PlayerPrefs.GetInt("Powerup_shield");
        staminaCount = PlayerPrefs.GetInt("Powerup_time");
        doubleCount = PlayerPrefs.GetInt("Powerup_double");


        currentPowerUpCrystals.text = crystals + "";

        magnetPowerupCount.text = "" + magnetCount;
        shieldPowerupCount.text = "" + shieldCount;
        staminaPowerupCount.text = "" + staminaCount;
        doublePowerupCount.text = "" + doubleCount;
    }

    /// <summary>
    /// Buys one of the named power-up if its price fits the stored balance. The four checks are
    /// separate ifs on distinct names, so at most one runs. An unknown name buys nothing but still
    /// writes Crystals back with the unchanged value.
    /// </summary>
    public void BuyPowerUp(string powerupname)
    {

        crystals = PlayerPrefs.GetInt("Crystals");


        if (powerupname == "Powerup_magnet")//MAGNET
        {
       

           

            if (magnetPrice <= crystals)
            {
        
                // Example: with 2500 crystals and a magnetPrice of 1000, 1500 remains, and it is
                // saved after the branches.
                crystals = crystals - magnetPrice;
                // Counts grow from the fields, so PowerupCount must load them first; otherwise the
                // saved count starts from the field's current value, which is 0 by default.
                magnetCount += 1;
                PlayerPrefs.SetInt("Powerup_magnet", magnetCount);
                magnetPowerupCount.text = "" + magnetCount;
                AudioManagerObject.GetComponent<AudioManager>().BuyMagnet();
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Crystals", magnetPrice, "Use", "CrystalsForPowerup");
            }
            else
            {
                //NEED MORE CRYSTALS
                AudioManagerObject.GetComponent<AudioManager>().ButtonDeSelectSound();
                ShowCurencyShop();
            }

          
        }


        if (powerupname == "Powerup_shield") //SHIELD
        {




            if (shieldPrice <= crystals)
            {
              
                crystals = crystals - shieldPrice;
                shieldCount += 1;
                PlayerPrefs.SetInt("Powerup_shield", shieldCount);
                shieldPowerupCount.text = "" + shieldCount;
                AudioManagerObject.GetComponent<AudioManager>().BuyShield();
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Crystals", shieldPrice, "Use", "CrystalsForPowerup");
            }
            else
            {
                //NEED MORE CRYSTALS
                AudioManagerObject.GetComponent<AudioManager>().ButtonDeSelectSound();
                ShowCurencyShop();
            }

           
        }

        if (powerupname == "Powerup_time")//TIME
        {
            


            if (staminaPrice <= crystals)
            {

                
                crystals = crystals - staminaPrice;
                staminaCount += 1;
                PlayerPrefs.SetInt("Powerup_time", staminaCount);
                staminaPowerupCount.text = "" + staminaCount;
                AudioManagerObject.GetComponent<AudioManager>().BuyStamina();
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Crystals", staminaPrice, "Use", "CrystalsForPowerup");
            }
            else
            {
                //NEED MORE CRYSTALS
                AudioManagerObject.GetComponent<AudioManager>().ButtonDeSelectSound();
                ShowCurencyShop();
            }

           
        }

        if (powerupname == "Powerup_double")//DOUBLE
        {




            if (doublePrice <= crystals)
            {
             

                crystals = crystals - doublePrice;
                doubleCount += 1;
                PlayerPrefs.SetInt("Powerup_double", doubleCount);
                doublePowerupCount.text = "" + doubleCount;
                AudioManagerObject.GetComponent<AudioManager>().BuyDouble();
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Crystals", doublePrice, "Use", "CrystalsForPowerup");
            }
            else
            {
                //NEED MORE CRYSTALS
                AudioManagerObject.GetComponent<AudioManager>().ButtonDeSelectSound();
                ShowCurencyShop();
            }

            
        }
         // One save covers every branch; a failed buy writes back the same balance.
         PlayerPrefs.SetInt("Crystals", crystals);
        currentPowerUpCrystals.text = "" + crystals;



    }

    /// <summary>
    /// Empty: a failed currency purchase changes nothing here.
    /// </summary>
    public void BuyInGameCurrencyFail(string name)
    {

    }
    public void BuyInGameCurrencySuccess(string name)
    {
       
        
       
        // Only the "noads" product is handled; any other name is ignored.
        if (name== "noads")
        {
            PlayerPrefs.SetInt("noads",1);
            CheckNoAds();
            StatsManager.update_stats("Dummy", 0);
            if (StatsManager.store_id == "google")
            {
                StatsManager.THE_INSTANCE.OpenSavedGame(Social.localUser.id, "save");
            }

        }


    }

    /// <summary>
    /// Reacts only to a value of 1; nothing here shows the ad button again.
    /// </summary>
    public void CheckNoAds()
    {
        noads = PlayerPrefs.GetInt("noads");
        if (noads == 1)
        {
            noAds.GetComponent<Image>().enabled = false;
            noAdsbought.SetActive(true);
        }
    }

    public void BuyCurency(int number)
    {

        crystals = PlayerPrefs.GetInt("Crystals");

        // This local sum is overwritten when UpdateCurrentCrystalsAndShards re-reads the Crystals
        // key, so the labels show whatever update_stats("Crystals", number) stored.
        crystals = crystals + number;
        StatsManager.update_stats("Crystals", number);
        UpdateCurrentCrystalsAndShards();
        StatsManager.update_stats("Dummy", 0);



        if (StatsManager.store_id == "google")
        {
            StatsManager.THE_INSTANCE.OpenSavedGame(Social.localUser.id, "save");
        }

        // Logged as a crystal source from a purchased pack.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Crystals", number, "Purchase", "CrystalsPack");
        


    }

    public void DailyRewardShards()
    {
        // Passes 1 under Shards to StatsManager.update_stats; no label is refreshed here.
        StatsManager.update_stats("Shards", 1);

    }

    public void ClaimFreeCrystal()
    {
        // Random.Range with int bounds excludes the upper one, so the reward is 300 to 799
        // crystals.
        rewardCrystalsNumber = UnityEngine.Random.Range(300, 800);
        textRewardCrystal.text = string.Format(rewardCrystalsNumber + " Crystals");
        freeCrystalsPanel.SetActive(true);
        // The reward goes through update_stats before the labels re-read the Crystals key.
        StatsManager.update_stats("Crystals", rewardCrystalsNumber);
        UpdateCurrentCrystalsAndShards();
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Crystals", rewardCrystalsNumber, "Reward", "CrystalsWon");

    }

    public void DisplayMapTutorial()
    {
        mapTutorialPanel.SetActive(true);
       
    }


}
