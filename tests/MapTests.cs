/*
 * Checks the map screen held by ScreensManager: balance and star labels, the settings toggles
 * saved as prefs, stats text, buying skins, trails and power-ups with crystals, store purchases,
 * free rewards, outside links, reset, and starting a level. Each case starts the game with seeded
 * prefs, clicks ScreensManager, StatsManager or InAppPurchase members by name, and reads back
 * labels, active flags and saved prefs. Purchases that fall short of crystals are expected to
 * spend nothing and open the currency shop instead, and store products are granted only when
 * ProcessPurchase is called directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Play;

public class MapTests
{
    static ScreensManager Screens => Object.FindObjectOfType<ScreensManager>();

    [Fact]
    public void OpeningTheMapShowsTheBalanceStarsAndSettings()
    {
        // With no commands, the map is the starting scene. The labels use fixed spacing: the total
        // crystals label has a trailing space and the stars label a leading one. A stored value of
        // 1 for Music and for Sound means off, so the music is muted and the "off" switches show.
        Run("Crystals=5000 Stars=7 Music=1 Sound=1");
        Assert.Equal("5000 ", Screens.totalCrystals.text);
        Assert.Equal("5000", Screens.currentCurencyCrystals.text);
        Assert.Equal(" 7", Screens.totalStars.text);
        Assert.True(Screens.music.mute);
        Assert.True(Screens.settingsMusicOff.activeSelf && !Screens.settingsMusicOn.activeSelf);
        Assert.True(Screens.settingsSoundOff.activeSelf && !Screens.settingsSoundOn.activeSelf);
    }

    [Fact]
    public void SettingsToggleSoundAndMusic()
    {
        // From the default 0, toggleSound stores 1 and prints no button sound, because sound is
        // now off. toggleMusic stores 1 and mutes.
        string output = Run("", "click ScreensManager.ShowSettings", "get ScreensManager.settings.activeSelf",
            "click ScreensManager.toggleSound", "click ScreensManager.UpdateYesNo 0", "click ScreensManager.toggleMusic");
        Assert.Equal("True", output.Value("ScreensManager.settings.activeSelf"));
        Assert.Equal(1, Pref("Sound"));
        Assert.True(Screens.settingsSoundOff.activeSelf);
        Assert.DoesNotContain("sound: AudioManager", output);
        Assert.Equal(1, Pref("Music"));
        Assert.True(Screens.music.mute);

        // Starting from both off, toggling turns them back on: the click sound prints, Music is
        // stored as 0, the music is unmuted, and ExitScreens closes settings.
        output = Run("Sound=1 Music=1", "click ScreensManager.toggleSound", "click ScreensManager.UpdateYesNo 0",
            "click ScreensManager.toggleMusic", "click ScreensManager.ExitScreens");
        Assert.Contains("sound: AudioManager: buttonClick", output);
        Assert.False(Screens.music.mute);
        Assert.Equal(0, Pref("Music"));
        Assert.False(Screens.settings.activeSelf);
    }

    [Fact]
    public void StatsShowTheStoredStats()
    {
        // Levels counts the two levels that have a StarsCount entry out of 45, and stars are out
        // of 135. Tummies and Trails count the owned flags out of 20 and 10. With no Score pref,
        // the final score reads "n/a".
        Run("Plays=4 Wins=2 Deaths=2 Crystals_total=90 Powerups_total=3 Level.002.StarsCount=3 Level.030.StarsCount=2 Stars=5 Jumps=9 ownedhero1=1 ownedtrail0=1",
            "click ScreensManager.ShowStats");
        Assert.Equal("Plays: 4\nWins: 2\nDeaths: 2\nCrystals: 90\nPowerups: 3\nLevels: 2/45\nStars: 5/135", Screens.StatsTextLeft.text);
        Assert.Equal("Jumps: 9\nTummies: 1/20\nTrails: 1/10", Screens.StatsTextRight.text);
        Assert.Equal("n/a", Screens.finalScoreStats.text);
        Assert.Equal(Social.localUser.userName, Screens.tummyNameStats.text);
        Assert.True(Screens.statistics.activeSelf);
    }

    [Fact]
    public void SkinsAreMarkedConfirmedAndBought()
    {
        // Skin 1 is owned and current, so it shows the selected marker and its ownedSkins object
        // is hidden. Unowned skin 2 shows that object, and UpdateYesNo 2 opens only skin 2's
        // confirmation.
        Run("Crystals=3000 currentskin=1 ownedhero1=1", "click ScreensManager.ShowShop", "click ScreensManager.UpdateYesNo 2");
        Assert.True(Screens.selectedSkins[1].activeSelf);
        Assert.False(Screens.ownedSkins[1].activeSelf);
        Assert.True(Screens.ownedSkins[2].activeSelf);
        Assert.True(Screens.yesnoHero[2].activeSelf && !Screens.yesnoHero[1].activeSelf);

        More("click ScreensManager.CancelAllBuys");
        Assert.False(Screens.yesnoHero[2].activeSelf);
        // Skin 2 costs 2500, taking 3000 down to 500. Buying it also makes it current and moves
        // the selected marker.
        More("click ScreensManager.BuySkin 2");
        Assert.Equal(500, Pref("Crystals"));
        Assert.Equal(1, Pref("ownedhero2"));
        Assert.Equal(2, Pref("currentskin"));
        Assert.True(Screens.selectedSkins[2].activeSelf && !Screens.selectedSkins[1].activeSelf);
        Assert.Equal("500", Screens.currentTummiesCrystals.text);

        // At 500 crystals skin 3 cannot be afforded, so nothing is spent or owned and the currency
        // shop opens.
        More("click ScreensManager.BuySkin 3");
        Assert.Equal(500, Pref("Crystals"));
        Assert.Equal(0, Pref("ownedhero3"));
        Assert.True(Screens.currencyshop.activeSelf);
    }

    [Fact]
    public void TrailsAreBoughtAndOnlyOwnedOnesSelected()
    {
        // ShowShop does not mark the stored current trail. UpdateTrails does, even though trail 2
        // is not owned here.
        Run("Crystals=2000 currenttrail=2", "click ScreensManager.ShowShop");
        Assert.False(Screens.selectedTrails[2].activeSelf);
        More("click ScreensManager.UpdateTrails");
        Assert.True(Screens.selectedTrails[2].activeSelf);

        // Trail 1 costs 1500, leaving 500, and becomes current. UpdateSelectedTrail refuses the
        // unowned trail 2 and keeps 1, and buying trail 2 with 500 fails into the currency shop.
        More("click ScreensManager.BuyTrail 1");
        Assert.Equal(500, Pref("Crystals"));
        Assert.Equal(1, Pref("ownedtrail1"));
        Assert.Equal(1, Pref("currenttrail"));
        Assert.False(Screens.ownedTrails[1].activeSelf);
        More("click ScreensManager.UpdateSelectedTrail 2");
        Assert.Equal(1, Pref("currenttrail"));
        More("click ScreensManager.BuyTrail 2");
        Assert.Equal(0, Pref("ownedtrail2"));
        Assert.True(Screens.currencyshop.activeSelf);
    }

    [Fact]
    public void PowerUpsAreBoughtWithCrystals()
    {
        // A shield costs 1000, taking 1500 to 500 and raising the count from 2 to 3 in both the
        // pref and its label. The magnet purchase that follows cannot be paid, so it leaves
        // Powerup_magnet at 0 and opens the currency shop.
        string output = Run("Crystals=1500 Powerup_shield=2", "click ScreensManager.PowerupCount",
            "click ScreensManager.BuyPowerUp Powerup_shield", "click ScreensManager.BuyPowerUp Powerup_magnet");
        Assert.Equal(3, Pref("Powerup_shield"));
        Assert.Equal("3", Screens.shieldPowerupCount.text);
        Assert.Equal(500, Pref("Crystals"));
        Assert.Contains("sound: AudioManager: buyShield", output);
        Assert.Contains("sound: AudioManager: buttonDeSelect", output);
        Assert.Equal(0, Pref("Powerup_magnet"));
        Assert.True(Screens.currencyshop.activeSelf);
    }

    [Fact]
    public void PurchasesAreGrantedOnlyWhenTheStoreProcessesThem()
    {
        // Starting a store purchase only prints that the product is not paid, and neither crystals
        // nor noads change.
        string output = Run("Crystals=100", "click ScreensManager.ShowCurencyShop", "click InAppPurchase.BuyStarterPack",
            "click InAppPurchase.BuyNoAds");
        Assert.True(Screens.currencyshop.activeSelf);
        Assert.Contains("store: com.umbrella.tummy.crystals_pack_1 not paid", output);
        Assert.Equal(100, Pref("Crystals"));
        Assert.Equal(0, Pref("noads"));

        InAppPurchase purchase = Object.FindObjectOfType<InAppPurchase>();
        // Calling ProcessPurchase directly grants the product: this crystals pack adds 50000,
        // taking 100 to 50100, and the map label follows. The no-ads product sets noads to 1 and
        // swaps the button for its bought state.
        purchase.ProcessPurchase(new PurchaseEventArgs(new Product(InAppPurchase.PRODUCT_CRYSTALS_2, ProductType.Consumable)));
        Assert.Equal(50100, Pref("Crystals"));
        Assert.Equal("50100 ", Screens.totalCrystals.text);
        purchase.ProcessPurchase(new PurchaseEventArgs(new Product(InAppPurchase.PRODUCT_NO_ADS, ProductType.NonConsumable)));
        Assert.Equal(1, Pref("noads"));
        Assert.True(Screens.noAdsbought.activeSelf);
        Assert.False(Screens.noAds.GetComponent<UnityEngine.UI.Image>().enabled);
    }

    [Fact]
    public void FreeCrystalsAndDailyShardsAreAdded()
    {
        // The free reward is a random 300 to 799 crystals, shown in the reward panel. The daily
        // shard claim adds one shard.
        Run("Crystals=100 Shards=2", "click ScreensManager.ClaimFreeCrystal", "click ScreensManager.DailyRewardShards");
        int reward = Pref("Crystals") - 100;
        Assert.InRange(reward, 300, 799);
        Assert.Equal(reward + " Crystals", Screens.textRewardCrystal.text);
        Assert.True(Screens.freeCrystalsPanel.activeSelf);
        Assert.Equal(3, Pref("Shards"));
    }

    [Fact]
    public void AClaimedFreeRewardShowsInTheLabels()
    {
        // After a free claim, both crystal labels show the new balance, the total with its
        // trailing space.
        Run("Crystals=100", "click ScreensManager.ClaimFreeCrystal");
        Assert.Equal(Pref("Crystals") + " ", Screens.totalCrystals.text);
        Assert.Equal(Pref("Crystals").ToString(), Screens.currentCrystals.text);
    }

    [Fact]
    public void LinksAndSocialListsOpen()
    {
        // Exactly five of these buttons open a web link. The achievements and leaderboard buttons
        // print social lines instead.
        string output = Run("", "click ScreensManager.rateUs", "click ScreensManager.credits", "click ScreensManager.followFacebook",
            "click ScreensManager.followTwitter", "click ScreensManager.followInstagram",
            "click ScreensManager.ShowAchievements", "click ScreensManager.ShowLeaderboard");
        Assert.Equal(5, output.Split('\n').Count(line => line.StartsWith("url: http")));
        Assert.Contains("social: achievements", output);
        Assert.Contains("social: leaderboards", output);
    }

    [Fact]
    public void ResetAsksThenErasesTheProgress()
    {
        // PanelClose dismisses the reset question and leaves the progress untouched.
        Run("Crystals=900", "click ScreensManager.resetGame", "click StatsManager.PanelClose");
        StatsManager stats = Object.FindObjectOfType<StatsManager>();
        Assert.Equal("Reset the game?!", stats.panelTitle.text);
        Assert.False(stats.panel.activeSelf);
        Assert.Equal(900, Pref("Crystals"));

        // Confirming the reset reloads the Map, which is the second "scene: Map" line after the
        // one at start, and the crystal balance, pref and label, are zero.
        string output = Run("Crystals=900", "click ScreensManager.resetGame", "click StatsManager.PanelConfirm", "wait 0.02");
        Assert.Equal(2, output.Count("scene: Map"));
        Assert.Equal(0, Pref("Crystals"));
        Assert.Equal("0 ", Screens.totalCrystals.text);
    }

    [Fact]
    public void PlayStartsTheLoaderAndTheMapCanBeHidden()
    {
        // playTutorial overwrites the stored level with 0 before loading the loader, and playLevel
        // stores its argument the same way.
        string output = Run("currentLevel=9", "click ScreensManager.playTutorial");
        Assert.Equal(0, Pref("currentLevel"));
        Assert.Contains("scene: levelloader", output);

        Run("", "click ScreensManager.playLevel 4");
        Assert.Equal(4, Pref("currentLevel"));
        Assert.NotNull(Object.FindObjectOfType<LevelSceneManager>());

        // Showing the map tutorial and hiding the map leaves the tutorial panel up, the level map
        // hidden and the map camera disabled.
        Run("", "click ScreensManager.DisplayMapTutorial", "click ScreensManager.HideMap");
        Assert.True(Screens.mapTutorialPanel.activeSelf);
        Assert.False(Screens.LevelMap.activeSelf);
        Assert.False(Object.FindObjectOfType<MapCamera>().enabled);
    }
}
