using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Keeps the player's stats in PlayerPrefs, signs in to the social platform, shows the message
/// panel and the ads, and hands the ads' rewards to the level or the reward chest.
/// </summary>
public class StatsManager : MonoBehaviour
{
    public static StatsManager THE_INSTANCE;

    // The scene that ContinueGame and the reward chest load next.
    public static string nextSceen = "Map";
    public static bool reward_play;
    // The store whose links the menu opens.
    public static string store_id = "google";
    // The level that the skip offer is for.
    public static int levelNum;

    const string leaderboardId = "leaderboard_highscore";
    const string starsAchievementId = "achievement_stars";

    // The reward that the rewarded video now showing is for.
    static string rewardFor = string.Empty;

    public GameObject panel;
    public Text panelTitle;
    public Text panelText;
    public GameObject confirmButton;
    public GameObject secondButton;
    public GameObject closeButton;
    public Text confirmLabel;
    string panelAction;

    static StatsManager()
    {
        IronSourceEvents.onInterstitialAdClosedEvent += ContinueAfterAd;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoRewarded;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoClosed;
    }

    void Awake()
    {
        THE_INSTANCE = this;
        Social.localUser.Authenticate(success => { });
    }

    /// <summary>
    /// Plays, Wins and Deaths count one; Jumps adds the amount; Powerups adds to Powerups_total;
    /// Crystals adds to the balance and to Crystals_total; Dummy only saves; any other name adds
    /// the amount to the preference of that name.
    /// </summary>
    public static void update_stats(string stat, int amount)
    {
        if (stat == "Plays" || stat == "Wins" || stat == "Deaths")
        {
            AddToPref(stat, 1);
        }
        else if (stat == "Powerups")
        {
            AddToPref("Powerups_total", amount);
        }
        else if (stat == "Crystals")
        {
            AddToPref("Crystals", amount);
            AddToPref("Crystals_total", amount);
        }
        else if (stat != "Dummy")
        {
            AddToPref(stat, amount);
        }
        PlayerPrefs.Save();
    }

    static void AddToPref(string key, int amount)
    {
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + amount);
    }

    /// <summary>
    /// Saves the progress. There is no cloud save slot here, so it stays on this device.
    /// </summary>
    public void OpenSavedGame(string userId, string saveName)
    {
        PlayerPrefs.Save();
    }

    public static void ShowPanel(string title, string text, bool showConfirm, bool showSecond, bool showClose, string confirmText, string action)
    {
        StatsManager manager = THE_INSTANCE;
        manager.panelTitle.text = title;
        manager.panelText.text = text;
        manager.confirmButton.SetActive(showConfirm);
        manager.secondButton.SetActive(showSecond);
        manager.closeButton.SetActive(showClose);
        if (confirmText != string.Empty)
        {
            manager.confirmLabel.text = confirmText;
        }
        manager.panelAction = action;
        manager.panel.SetActive(true);
    }

    public void PanelConfirm()
    {
        panel.SetActive(false);
        if (panelAction == "reset")
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else if (panelAction == "skiplevel")
        {
            ShowReward("skiplevel");
        }
    }

    public void PanelClose()
    {
        panel.SetActive(false);
    }

    public static void ShowInterstitial()
    {
        IronSource.Agent.showInterstitial();
    }

    /// <summary>
    /// A rewarded video in the interstitial's place; the game goes on when it closes.
    /// </summary>
    public static void JustShowAd()
    {
        rewardFor = "continue";
        IronSource.Agent.showRewardedVideo();
    }

    public static void ShowReward(string reward)
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            rewardFor = reward;
            IronSource.Agent.showRewardedVideo();
        }
        else
        {
            LevelManager levelManager = Object.FindObjectOfType<LevelManager>();
            if (levelManager)
            {
                levelManager.AdFailed();
            }
        }
    }

    public static void ShowRewardOpenChest()
    {
        ShowReward("openchest");
    }

    // The callbacks look their target up when they come, so none reaches a scene that is gone.
    static void ContinueAfterAd()
    {
        LevelManager levelManager = Object.FindObjectOfType<LevelManager>();
        if (levelManager)
        {
            levelManager.ContinueGame();
        }
    }

    static void RewardedVideoRewarded()
    {
        LevelManager levelManager = Object.FindObjectOfType<LevelManager>();
        OpenChest chest = Object.FindObjectOfType<OpenChest>();
        if (rewardFor == "revive" && levelManager)
        {
            levelManager.RevivePlayer();
        }
        else if (rewardFor == "skiplevel" && levelManager)
        {
            levelManager.SkipLevel(levelNum);
        }
        else if (rewardFor == "openchest" && chest)
        {
            chest.AdWasShownSuccess();
        }
    }

    static void RewardedVideoClosed()
    {
        if (rewardFor == "continue")
        {
            ContinueAfterAd();
        }
        rewardFor = string.Empty;
    }

    public static void post_highscore(int score)
    {
        Social.ReportScore(score, leaderboardId, success => { });
    }

    /// <summary>
    /// Reports the stars achievement: the Stars total out of 72, in percent.
    /// </summary>
    public static void check_achievments()
    {
        Social.ReportProgress(starsAchievementId, PlayerPrefs.GetInt("Stars") * 100.0 / 72, success => { });
    }
}
