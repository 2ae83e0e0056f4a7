/*
 * Shows a loading screen with a level label and a random tip, then loads the "level" scene. Start
 * must fill the tip list before LoadAsyncScene runs, because picking from an empty list throws.
 * LoadAsyncScene reads the saved level number, writes both texts and starts a coroutine. After a
 * fixed wait, that coroutine begins the asynchronous scene load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
public class LevelSceneManager : MonoBehaviour {
    int currentLevel;
    public Text levelText;
    public Text tipText;
    List<string> tips = new List<string>();
    System.Random rnd = new System.Random();
    // Start is called before the first frame update
    void Start () {
        tips.Add ("Tap twice to double jump and reach higher platforms.");
        tips.Add ("Swimming is safer than going by land, but less rewarding");
        tips.Add ("Watch out for spikes, they're deadly!");
        tips.Add ("Select powerups at the start to increase your chances.");
        tips.Add ("Keep an eye on the timer and collect icecreams for extra time.");
        tips.Add ("When you use a shield or extra live, you will go back to the nearest checkpoint.");
        LoadAsyncScene ();
    }
    public void LoadAsyncScene () {
        Resources.UnloadUnusedAssets ();
        levelText.text = "Loading ";
        tipText.text = "TIP: ";
        // Next(tips.Count) returns an index from 0 to Count-1, so with six tips any of indices 0
        // to 5 can appear.
        tipText.text += tips[rnd.Next(tips.Count)];
        // A missing key reads as 0, which shows the Tutorial label.
        currentLevel = PlayerPrefs.GetInt ("currentLevel");
        if (currentLevel == 0) {
            levelText.text += "Tutorial";
        } else if (currentLevel > 0 && currentLevel < 16) {
            levelText.text += "Level " + currentLevel;
        } else if (currentLevel > 15 && currentLevel < 30) {
            levelText.text += "Level " + currentLevel;
        } else if (currentLevel >= 30) {
            levelText.text += "Level " + currentLevel;
        }

        // A negative saved value matches no branch, so the label stays as "Loading ".
        StartCoroutine ("StartLoading");
    }
    IEnumerator StartLoading () {
        // The tip stays on screen for at least these three seconds before loading starts.
        yield return new WaitForSeconds (3f);
        if (currentLevel == 0) {
            SceneManager.LoadSceneAsync ("level");
        } else {
            SceneManager.LoadSceneAsync ("level");
        }

    }
}
