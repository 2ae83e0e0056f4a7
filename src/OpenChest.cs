/*
 * Runs the reward-chest screen. Start reads the saved "Crystals" and "Sound" prefs and plays the
 * appear sound. OpenRewardChest opens the chest once, rolls a crystal amount and one of four
 * power-ups, and fills their labels. ShowRewards then reveals both choices and either offers an ad
 * button or, for no-ads players, doubles the rewards at once. Claiming either choice records it
 * through StatsManager.update_stats, plays the claim sound and loads StatsManager.nextSceen one
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class OpenChest : MonoBehaviour
{

    Animator animator;
    Animator animatorCrystal;
    Animator animatorPowerUp;

    public AudioClip chestAppearAudio;
    public AudioClip chestOpenAudio;
    public AudioClip claimAudio;
    AudioSource soundplayer;
    /// <summary>
    /// Copy of the "Sound" pref; only 0 lets the chest sounds play, and any other value mutes them
    /// all.
    /// </summary>
    public int sound;

    public GameObject rewardCrystals;
    public GameObject rewardPowerUp;
    public GameObject rewardChest;
    public GameObject doubleReward;

    public GameObject backgroundFade;
    public GameObject rewardObject;
    public Sprite rewardMagnet;
    public Sprite rewardShield;
    public Sprite rewardStamina;
    public Sprite reward2xCrystals;



 

    public GameObject textrewardCrystals;
    public GameObject textrewardPowerUp;

    public int crystals;
    int selectedreward;
    public bool chestOpen;
    public Text textRewardCrystal;
    public Text textRewardShard;

    public int adWatched;
    public int rewardCrystalsNumber;
    /// <summary>
    /// Power-up roll from OpenRewardChest, 1 to 4: 1 stamina, 2 multiplier, 3 magnet, 4 shield. The
    /// same mapping chooses the stat key in ClaimShard and the label in both doubling methods.
    /// </summary>
    public int rewardSecondNumber;
    /// <summary>
    /// Count of the power-up granted on claim; 1 by default, set to 2 when the rewards are doubled.
    /// </summary>
    int secondReward = 1;





    private void Start()
    {
        animator = rewardChest.GetComponent<Animator>();
        crystals = PlayerPrefs.GetInt("Crystals");
        animatorCrystal = rewardCrystals.GetComponent<Animator>();
        animatorPowerUp = rewardPowerUp.GetComponent<Animator>();
        soundplayer = GetComponent<AudioSource>();
        sound = PlayerPrefs.GetInt("Sound");

        // The appear sound plays as soon as the scene starts.
        ChestAppear();

    



    }

    public void ChestAppear()
    {


        if (sound == 0)
        {

            // Stopping first lets the new clip replace whatever the shared AudioSource was
            // playing.
            soundplayer.Stop();
            soundplayer.clip = chestAppearAudio;
            soundplayer.PlayDelayed(0.2f);

  

        }


    }


    public void ChestOpen()
    {


        if (sound == 0)
        {

            soundplayer.Stop();
            soundplayer.clip = chestOpenAudio;
            soundplayer.PlayDelayed(0.2f);



        }


    }

    public void Claim()
    {

        if (sound == 0)
        {

            soundplayer.Stop();
            soundplayer.clip = claimAudio;
            soundplayer.Play();
        }


    }

    public void ClaimShard()
    {
        // Hides the doubling button so an ad cannot change the rewards after a choice is made.
        doubleReward.SetActive(false);
        animatorCrystal.SetTrigger("notselected");
        animatorPowerUp.SetTrigger("selectedshard");

        // If the chest was never opened, this roll is still 0, so no stat changes, but the claim
        // sound and scene exit still run.
        if (rewardSecondNumber == 1)
        {
            StatsManager.update_stats("Powerup_time", secondReward);
        }
        else if (rewardSecondNumber == 2)
        {
            StatsManager.update_stats("Powerup_double", secondReward);
        }
        else if (rewardSecondNumber == 3)
        {

            StatsManager.update_stats("Powerup_magnet", secondReward);

        }
        else if (rewardSecondNumber == 4)
        {

            StatsManager.update_stats("Powerup_shield", secondReward);

        }

        Claim();
        
        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("ExitChest");
    }



    public void ClaimCrystals()
    {
        doubleReward.SetActive(false);
        // Adds whatever the current amount is, already doubled if an ad was watched or no-ads is
        // set.
        StatsManager.update_stats("Crystals", rewardCrystalsNumber);

        animatorCrystal.SetTrigger("selectedcrystal");
        animatorPowerUp.SetTrigger("notselected");
        Claim();
        StartCoroutine("ExitChest");
    }

    public void OpenRewardChest()
    {

        // Guards against a second open, which would re-roll the rewards.
        if (!chestOpen)
        {
            ChestOpen();
            animator.SetTrigger("OpenChest");
            StartCoroutine("ShowRewards");
            chestOpen = true;

            // The integer Random.Range excludes its upper bound, giving 500 to 2999 crystals;
            // doubling makes that 1000 to 5998.
            rewardCrystalsNumber =  Random.Range(500, 3000);
            // string.Format with no placeholders returns the text unchanged; a roll of 1200 shows
            // "Claim 1200 Crystals".
            textrewardCrystals.GetComponent<Text>().text = string.Format("Claim " + rewardCrystalsNumber + " Crystals", "");

            // Gives 1 to 4, so exactly one branch below always matches.
            rewardSecondNumber = Random.Range(1, 5);
            if (rewardSecondNumber == 1)
            {
                rewardPowerUp.GetComponent<Image>().sprite = rewardStamina;
                textrewardPowerUp.GetComponent<Text>().text = string.Format("Claim Stamina", "");

            }
            else if (rewardSecondNumber == 2)
            {
                rewardPowerUp.GetComponent<Image>().sprite = reward2xCrystals;
                textrewardPowerUp.GetComponent<Text>().text = string.Format("Claim 1 Miltiplier", "");
            }
            else if (rewardSecondNumber == 3)
            {

                rewardPowerUp.GetComponent<Image>().sprite = rewardMagnet;
                textrewardPowerUp.GetComponent<Text>().text = string.Format("Claim Magnet", "");
            }
            else if (rewardSecondNumber == 4)
            {
                rewardPowerUp.GetComponent<Image>().sprite = rewardShield;
                textrewardPowerUp.GetComponent<Text>().text = string.Format("Claim Shield", "");
            }
            

        }



    }

    public IEnumerator ShowRewards()
    {


        // The reward choices appear 1.7 seconds after the open trigger.
        yield return new WaitForSeconds(1.7f);
        animator.SetTrigger("Idle");
        rewardCrystals.SetActive(true);
        rewardPowerUp.SetActive(true);
        backgroundFade.SetActive(true);
        int noAds = PlayerPrefs.GetInt("noads");

        // A "noads" pref of 0 means ads are on. The doubling button appears only if IronSource
        // reports a rewarded video ready; otherwise no doubling is offered.
        if (noAds == 0)
        {
            bool rewardedAvailable = IronSource.Agent.isRewardedVideoAvailable();
            if (rewardedAvailable)
            {
                doubleReward.SetActive(true);
            }
        }
        else
        {
            // Players without ads get the doubled rewards without watching anything.
            NoAdsActive();
        }

    }

    public IEnumerator ExitChest()
    {

        yield return new WaitForSeconds(1.0f);
        ChangeScene();
    }

    public void ChangeScene()
    {

        // Loads whichever scene name StatsManager.nextSceen holds at the moment of the call.
        SceneManager.LoadSceneAsync(StatsManager.nextSceen);

    }

    public void UnloadScene()
    {

        SceneManager.UnloadSceneAsync("OpenChest");

    }

    /// <summary>
    /// Doubles from the current amount, so each further call would double it again.
    /// </summary>
    public void AdWasShownSuccess()
    {


       
        doubleReward.SetActive(false);
        adWatched = 1;
        rewardCrystalsNumber = rewardCrystalsNumber * 2;
        secondReward = 2;

        // Writes through textRewardCrystal, a separate Text reference from textrewardCrystals;
        // 1200 becomes "Claim 2400 Crystals".
        textRewardCrystal.text = string.Format("Claim " + rewardCrystalsNumber + " Crystals", "");

        if (rewardSecondNumber == 1)
        {
            textRewardShard.text = string.Format("Claim 2x Stamina", "");

        }
        else if (rewardSecondNumber == 2)
        {
            textRewardShard.text = string.Format("Claim 2 Miltiplier", "");
        }
        else if (rewardSecondNumber == 3)
        {
            textRewardShard.text = string.Format("Claim 2x Magnet", "");
        }
        else if (rewardSecondNumber == 4)
        {
            textRewardShard.text = string.Format("Claim 2x Shield", "");
        }



    }

    /// <summary>
    /// Applies the same doubling as AdWasShownSuccess but leaves adWatched unchanged.
    /// </summary>
    public void NoAdsActive()
    {


        doubleReward.SetActive(false);
       
        rewardCrystalsNumber = rewardCrystalsNumber * 2;
        secondReward = 2;

        textRewardCrystal.text = string.Format("Claim " + rewardCrystalsNumber + " Crystals", "");

        if (rewardSecondNumber == 1)
        {
            textRewardShard.text = string.Format("Claim 2x Stamina", "");

        }
        else if (rewardSecondNumber == 2)
        {
            textRewardShard.text = string.Format("Claim 2 Miltiplier", "");
        }
        else if (rewardSecondNumber == 3)
        {
            textRewardShard.text = string.Format("Claim 2x Magnet", "");
        }
        else if (rewardSecondNumber == 4)
        {
            textRewardShard.text = string.Format("Claim 2x Shield", "");
        }



    }

    public void ShowRewardedVideoButtonClicked()
    {

        // Requests the rewarded video through StatsManager; this button is shown only when a video
        // was reported available.
        StatsManager.ShowRewardOpenChest();
 

    }

}
