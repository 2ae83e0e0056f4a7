/*
 * Runs one level's session: Awake reads the saved level number and picks that level's platform
 * prefab, and Update marks the game as started on the first left mouse press. The public methods
 * are meant for buttons and other scripts. They switch or reload scenes, show the pause, death and
 * level-complete panels, and play sounds through the AudioManager component. LevelDone asks
 * ScoreManager for the final score and stars, then records the level's stars in LevelsMap.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	public float generationPointMoveSpeed = 0.2f;
	public float cloudMovementSpeed = -3f;

	public float platformMovementSpeed = -10f;		

	public GameObject level1Prefab;
	public GameObject level2Prefab;
	public GameObject level3Prefab;
	public GameObject level4Prefab;
	public GameObject level5Prefab;
	public GameObject level6Prefab;
	public GameObject level7Prefab;
	public GameObject level8Prefab;
	public GameObject level9Prefab;
	public GameObject level10Prefab;
	public GameObject level11Prefab;
	public GameObject level12Prefab;
	public GameObject level13Prefab;
	public GameObject level14Prefab;
	public GameObject level15Prefab;
	public GameObject level16Prefab;
	public GameObject level17Prefab;
	public GameObject level18Prefab;
	public GameObject level19Prefab;
	public GameObject level20Prefab;
	public GameObject level21Prefab;
	public GameObject level22Prefab;
	public GameObject level23Prefab;
	public GameObject level24Prefab;

	public GameObject pauseButton;
	public GameObject pausedMenu;
	public GameObject deathMenu;
	public GameObject levelCompleted;

	int intstarsCount;
	int levelNumber;



	public GameObject scoreManager;
	public GameObject paralaxBackground;
	public GameObject audioManager;
	public GameObject thePlayer;
	public float platformMoveSpeed;

	public int currentLevel;

	private GameObject platformSelector;

	public bool gameStarted;
	public bool gamePaused;


	void Awake()
	{
		
		// PlayerPrefs.GetInt returns 0 when the key was never saved, and 0 matches no branch in
		// SpawnPlatform.
		currentLevel = PlayerPrefs.GetInt ("currentLevel");


		SpawnPlatform ();		
	}


	void SpawnPlatform()
	{
		// Only levels 1 and 2 pick a prefab here; for any other level platformSelector keeps its
		// previous value, which is null on the first call.
		if (currentLevel == 1) {
			platformSelector = level1Prefab;
		} else
		if (currentLevel == 2) {
			platformSelector = level2Prefab;
		} 






		Debug.Log ("Spawn Platform 1 " + currentLevel);

	}

	public void StartGame()
	{



	}


	void Update()
	{

		// The gameStarted check makes StartGame run at most once per scene load, however often the
		// mouse is pressed afterwards.
		if (gameStarted == false && Input.GetKeyDown (KeyCode.Mouse0)) {
			
			StartGame ();
			gameStarted = true;
		}

	}



	public void ChangeScene(string sceneName)
	{
		// Loads in the background, so the current scene stays active until the new one is ready,
		// unlike ChangeSceneMap's blocking load.
		SceneManager.LoadSceneAsync(sceneName);
	}

	public void ChangeSceneMap(string sceneName)
	{
		SceneManager.LoadScene(sceneName);


	}



	public void UnloadScene()
	{
		// Reloads the active scene by name, which restarts the current level from its initial
		// state.
		SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
	}



	public void PlayerDead()
	{
		


		pauseButton.SetActive (false);
		deathMenu.SetActive (true);
		// The two zero arguments are passed unchanged to ScoreManager, whose handling of them is
		// defined there.
		scoreManager.GetComponent<ScoreManager> ().FinalScore (0, 0);


	}

	public void PauseGame()
	{

		// Only sets the flag and swaps the panels; nothing here changes Time.timeScale, so other
		// scripts must check gamePaused to halt.
		gamePaused = true;
		pauseButton.SetActive (false);
		pausedMenu.SetActive (true);

	}

	public void UnpauseGame()
	{
		gamePaused = false;
		pauseButton.SetActive (true);
		pausedMenu.SetActive (false);
	}

	public void CoinPickupSound()
	{
		
		audioManager.GetComponent <AudioManager>().CoinPickup ();
	}

	public void playJump()
	{
		
		audioManager.GetComponent <AudioManager>().Jump ();
	}

	/// <summary>
	/// OnLevelComleted
	/// </summary>

	public void LevelDone()
	{
		

		pauseButton.SetActive (false);
		levelCompleted.SetActive(true);
		// FinalScore runs before starsToGive is read below, so the log and the stored star count
		// see the values after that call.
		scoreManager.GetComponent<ScoreManager>().FinalScore(0,0);
		Debug.Log ("final score is stars to give"+scoreManager.GetComponent<ScoreManager>().starsToGive);
		intstarsCount = scoreManager.GetComponent<ScoreManager> ().starsToGive;

		// Saves the star count against the current level number read in Awake.
		LevelsMap.CompleteLevel (currentLevel, intstarsCount);



	}








}
