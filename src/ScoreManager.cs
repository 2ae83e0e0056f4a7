/*
 * Tracks the running crystal score and the end-of-level star rating. AddScore raises the score,
 * refreshes its text and plays a coin sound. The coin's pitch climbs with quick successive
 * pickups. Update resets that pitch after half a second without a pickup. FinalScore turns the
 * share of crystals collected into one to three stars, records the score through StatsManager and
 * starts a coroutine. That coroutine plays one sound per star, 0.7 seconds apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
public class ScoreManager : MonoBehaviour {
    public Text scoreText;
    public Text diamondsText;
    public Text finalScore;
    public Text crystalsLevelScore;
    public Text powerupsLevelScore;
    public Text timeLevelScore;
    public Text skillLevelScore;
    public int scoreCount;

    public GameObject star1, star2, star3;
    public int starsToGive;
    public AudioClip coinPickup;
    public AudioClip star1Sound, star2Sound, star3Sound;

    AudioSource sound;
    public int do_sound;
    public float timeSinceLastPickup;
    /// <summary>
    /// Pitch multiplier for the coin sound; 1 is normal pitch.
    /// </summary>
    public float stackNumber=1f;
    // Start is called before the first frame update
    void Start () {
        sound = GetComponent<AudioSource> ();
        do_sound = PlayerPrefs.GetInt ("Sound");
    }
    public void Update()
    {
        timeSinceLastPickup += 1 * Time.deltaTime;
        // Half a second with no pickup ends the streak and returns the pitch to 1.
        if (timeSinceLastPickup >= .5)
        {
            stackNumber = 1;
        }
    }
    public void AddScore (int pointsToAdd) {
        
        // Each pickup raises the pitch by 0.1. About ten quick pickups bring it near 2, and going
        // past 2 sets it to 1.9, so a long streak stays near the top.
        stackNumber = stackNumber + .1f;
        timeSinceLastPickup = 0;
        if(stackNumber > 2)
        {
            stackNumber = 1.9f;
        }
        scoreCount += pointsToAdd;
        scoreText.text = scoreCount.ToString ();

        if (do_sound == 0) {
            sound.Stop ();
            // Setting the pitch before Play makes each coin in a streak sound higher than the
            // last.
            sound.pitch = stackNumber;
            sound.clip = coinPickup;
            sound.Play ();
        }

    }

    public void FinalScore (int crystalsCollected, int crystalsLevel) {
        // Percentage of the level's crystals collected. For example, 40 of 50 gives (100/50)*40 =
        // 80, three stars; 25 of 50 gives 50, two stars; anything lower gives one star.
        float starsNumber = (100f / crystalsLevel) * crystalsCollected;
        if (starsNumber >= 80) {
            star1.SetActive (true);
            star2.SetActive (true);
            star3.SetActive (true);
            starsToGive = 3;
        } else if (starsNumber >= 50) {
            star1.SetActive (true);
            star2.SetActive (true);
            star3.SetActive (false);
            starsToGive = 2;
        } else {
            star1.SetActive (true);
            star2.SetActive (false);
            star3.SetActive (false);
            starsToGive = 1;
        }
        StatsManager.update_stats ("Crystals", scoreCount);
        sound.GetComponent<AudioSource> ().volume=1;
        StartCoroutine (playStarsSound ());

    }

    IEnumerator playStarsSound () {
        if (do_sound == 0) {
            // Resets the pitch left high by a coin streak so the star sounds play normally.
            sound.pitch = 1;
            sound.clip = star1Sound;
            sound.Play ();
            yield return new WaitForSeconds (.7f);
            // Each later star sound waits another 0.7 seconds and plays only if that star was
            // earned.
            if (starsToGive == 2 || starsToGive == 3) {
                sound.clip = star2Sound;
                sound.Play ();
            }
            yield return new WaitForSeconds (.7f);
            if (starsToGive == 3) {
                sound.clip = star3Sound;
                sound.Play ();
            }


        }
    }

    /// <summary>
    /// Grants three stars regardless of crystals and shows the score in the final text without
    /// playing star sounds.
    /// </summary>
    public void TutorialFinalScore () {
        star1.SetActive (true);
        star2.SetActive (true);
        star3.SetActive (true);
        starsToGive = 3;
        finalScore.text = scoreCount.ToString ();

        StatsManager.update_stats ("Crystals", scoreCount);
    }

}
