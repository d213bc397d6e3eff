/*
 * Drives a Unity main menu by switching which canvas GameObject is active and recording the
 * current screen in currentState, while prevState remembers where Settings was opened from so
 * setting_back can return there. UI buttons call playScreenOptions, levelScreenOption, selectLevel
 * and the sound and music switches, which read and write PlayerPrefs keys such as "LevelsCleared",
 * "Sound", "Music", "gameMode" and "LoadLevel". Opening the level screen runs updateLevels, which
 * derives the unlocked levels, the default highlight, the mode locks and the star icons from saved
 * progress. Starting a level begins an async scene load held back from activation while the
 * showProgress coroutine fills a bar and reveals a play button, and the scene switches through
 * loadingLevelActivation or a timed forceSceneActivation. Start writes defaults on first launch
 * and applies the saved sound volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour
{


	public GameObject PrivacyPanel;

	//Stars
	[Header ("Stars")]
	public Transform[] starsCanvas;
	/// <summary>
	/// Scratch buffer that starsCalculate reallocates for each star canvas, so afterwards it holds
	/// only the children of the last canvas processed.
	/// </summary>
	private Transform[] starsCanvasArray;

	//Sound Clips
	[Header ("Sound Clips")]
	public AudioClip click;
	//ON/OFF const values
	private const int ON = 0;
	/// <summary>
	/// ON and OFF index soundOnOff and musicOnOff and are the values held by soundStatus and
	/// musicStatus; index OFF (1) is the object toggled to show the off state.
	/// </summary>
	private const int OFF = 1;

	/// <summary>
	/// For each of the first 15 star canvases, copies its children into starsCanvasArray and
	/// activates the first N, where N is the saved "&lt;k+1&gt;levelStars" value; e.g. canvas index
	/// 2 with "3levelStars" = 2 shows its first two stars. It only activates and never hides, and
	/// it needs starsCanvas to hold at least 15 entries and each N to be no more than that canvas's
	/// child count.
	/// </summary>
	void starsCalculate() {
		for (int k = 0; k < 15; k++) {
			starsCanvasArray = new Transform[starsCanvas [k].childCount];
			for (int i = 0; i < starsCanvas [k].childCount; i++) {
				starsCanvasArray [i] = starsCanvas [k].GetChild (i);
			}
			for (int j = 0; j < PlayerPrefs.GetInt ((k + 1) + "levelStars"); j++) {
				starsCanvasArray [j].gameObject.SetActive (true);
			}
		}
	}

	//Sound On/Off Status
	private int soundStatus, musicStatus;

	//Links
	[Header ("Links")]

	public string bundleID; // your app's bundle identifier
	public string developerAccountID; // your developer account ID

	public string instagramLink;
	public string twitterLink;
	public string facebooklink;
	public string sharelink;
	public string moreappslink;

	//Main Menu State
	[Header ("Main Menu State")]
	public MainMenuState currentState;
	public enum MainMenuState {
		PlayScreen,
		SettingsScreen,
		LevelSelectionScreen,
		LoadingScreen
	};

	[Header ("Previous State")]
	public MainMenuState prevState;

	[Header ("Canvas Elements")]
	public GameObject playScreenCanvas;
	public GameObject settingsScreenCanvas;
	public GameObject levelScreenCanvas;
	public GameObject loadingScrenCanvas;

	[Header ("Settings Panel")]
	public GameObject[] soundOnOff;
	public GameObject[] musicOnOff;

	[Header ("Levels Panel")]
	public GameObject[] levelObjects;
	public GameObject[] levelSelectionCross;
	public GameObject[] modeLocks;
	public GameObject[] modePanels;
	public GameObject[] selectedTextures;
	public int selectedLevel; //Selected Level Value
	private int modePanelCounter = 0;
	private int modePanelCounterPreValue;

	[Header ("Loading Screen")]
	public GameObject loadingInfoPanel;
	public Image loadingImage;
	public GameObject loadingPlayButton;
	//Loading Screen
	AsyncOperation loadingProgress;
	float counter = 0f;
	bool activateOnce = true;

	//Unique Levels
	[Header ("Unique Levels")]
	public int freeRoamLevelNum;
	public int tutorialLevelNum;

	//Progressively Enable Levels
	void updateLevels ()
	{
		// Declared outside the loops because its value after the second loop sets selectedLevel.
		int i;

		//Activate Unlocked levels.
		for (i = 0; i < PlayerPrefs.GetInt ("LevelsCleared"); i++) {
			levelObjects [i].SetActive (false);
		}

		//Activate Selections
		for (i = 0; i < PlayerPrefs.GetInt ("LevelsCleared") - 1; i++) {
			levelSelectionCross [i].SetActive (false);
		}

		//Programmatically disabling level objects
		if (PlayerPrefs.GetInt ("LevelsCleared") > 19) {
			levelSelectionCross [19].SetActive (false);
		}

		// Becomes L-2, the last cross index hidden; e.g. L = 5 leaves i = 4 and selectedLevel = 3.
		// With L of 1 or less this is -1, and updateLevelSelection then highlights nothing.
		selectedLevel = i - 1;

		updateLevelSelection (selectedLevel);

		//Unlock techniques
		if (PlayerPrefs.GetInt ("LevelsCleared") > 15) {
			modeLocks [0].SetActive (false);
			modeLocks [1].SetActive (false);
			modeLocks [2].SetActive (false);
		} else if(PlayerPrefs.GetInt ("LevelsCleared") > 13) {
			modeLocks [0].SetActive (false);
			modeLocks [1].SetActive (false);
		} else if(PlayerPrefs.GetInt ("LevelsCleared") > 8) {
			modeLocks [0].SetActive (false);
		}

		starsCalculate ();
	}

	/// <summary>
	/// clickedLevel is a 1-based level number that also serves as the scene build index; its info
	/// panel is child clickedLevel-1. No forceSceneActivation timer is scheduled on this path, so
	/// activation waits for loadingLevelActivation.
	/// </summary>
	public void selectLevel (int clickedLevel)
	{
		selectedLevel = clickedLevel;
		PlayerPrefs.SetInt ("LoadLevel", selectedLevel);

		currentState = MainMenuState.LoadingScreen;
		levelScreenCanvas.SetActive (false);
		loadingScrenCanvas.SetActive (true);
		loadingInfoPanel.transform.GetChild (selectedLevel - 1).gameObject.SetActive (true);
		loadingProgress = SceneManager.LoadSceneAsync (PlayerPrefs.GetInt ("LoadLevel"));
		// Unity holds an unactivated load at progress 0.9 with isDone false, which keeps
		// showProgress looping until activation is allowed.
		loadingProgress.allowSceneActivation = false;

		StartCoroutine (showProgress ());
	}

	void updateLevelSelection (int level)
	{
		// Only the texture at index level stays active; an out-of-range level such as -1 leaves
		// all of them off.
		for (int i = 0; i < selectedTextures.Length; i++) {
			selectedTextures [i].SetActive (i == level);
		}
	}

	//ON/OFF Sound And Music Switch
	public void switchSoundStatus ()
	{
		// "Sound" 1 means on; the toggle flips the key, updates the off indicator and mutes or
		// restores the global AudioListener volume.
		if (PlayerPrefs.GetInt ("Sound") == 1) {
			PlayerPrefs.SetInt ("Sound", 0);
			soundStatus = OFF;
			soundOnOff [OFF].SetActive (true);
			AudioListener.volume = 0f;
		} else {
			PlayerPrefs.SetInt ("Sound", 1);
			soundStatus = ON;
			soundOnOff [OFF].SetActive (false);
			AudioListener.volume = 1f;
		}
	}

	public void switchMusicStatus ()
	{
		// For "Music" a stored 1 pairs with OFF, matching how Start reads musicStatus straight
		// from the key; no audio volume changes here.
		if (PlayerPrefs.GetInt ("Music") == 0) {
			PlayerPrefs.SetInt ("Music", 1);
			musicStatus = OFF;
			musicOnOff [OFF].SetActive (true);
		} else {
			PlayerPrefs.SetInt ("Music", 0);
			musicStatus = ON;
			musicOnOff [OFF].SetActive (false);
		}
	}

	//Setting Back
	public void setting_back ()
	{
		// Only PlayScreen and LevelSelectionScreen are handled; any other prevState leaves the
		// settings canvas showing.
		if (prevState == MainMenuState.PlayScreen) {
			currentState = MainMenuState.PlayScreen;
			settingsScreenCanvas.SetActive (false);
			playScreenCanvas.SetActive (true);
		} else if (prevState == MainMenuState.LevelSelectionScreen) {
			currentState = MainMenuState.LevelSelectionScreen;
			settingsScreenCanvas.SetActive (false);
			levelScreenCanvas.SetActive (true);
		}
	}

	//Loading Screen Code
	IEnumerator showProgress ()
	{

		// The bar advances per frame, not with real progress: by 2 up to 60 (30 frames), by 0.5 up
		// to 80 (40 frames), then by 0.05 toward 100 (400 frames). The play button appears once
		// the bar is past 80 and real progress exceeds 0.8; counter and activateOnce are fields,
		// so their values carry over between loads.
		while (!loadingProgress.isDone) {
			//Show Progress
			loadingImage.fillAmount = counter / 100f;

			if (counter < 60f) {
				counter += 2f;
			} else if (counter < 80f) {
				counter += 0.5f;
			} else if (counter < 100f) {
				counter += 0.05f;
				if (activateOnce && loadingProgress.progress > 0.8f) {
					loadingPlayButton.SetActive (true);
					activateOnce = false;
				}
			}

			yield return null;
		}
		// Reached only after activation has been allowed and the scene load completes.
		counter = 100f;
	}

	/// <summary>
	/// Letting activation through completes the held load and switches to the new scene.
	/// </summary>
	public void loadingLevelActivation ()
	{
		loadingProgress.allowSceneActivation = true;
	}

	/// <summary>
	/// Scheduled by Invoke 10 seconds after the tutorial, free roam and level-screen Play loads
	/// start, so those scenes switch without waiting for a tap; it is called by its name string, so
	/// renaming it breaks those calls.
	/// </summary>
	void forceSceneActivation ()
	{
		loadingPlayButton.SetActive (true);
		loadingProgress.allowSceneActivation = true;
	}

	//Rate us
	public void RateUS ()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.diggergame");
	}

	public void playScreenOptions (int option)
	{

		// Every option plays the click first, which needs an AudioSource on this GameObject.
		buttonClick ();

		switch (option) {
		// Options 0 and 1 open the same share page.
		case 0: 
			{
				Application.OpenURL ("https://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id=com.example.diggergame");
			}
			break;

		case 1:
			{
				Application.OpenURL ("https://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id=com.example.diggergame");
			}
			break;

		//Settings
		case 2:
			{
				// Recorded so setting_back returns to the play screen.
				if (currentState == MainMenuState.PlayScreen) {
					prevState = MainMenuState.PlayScreen;
				}

				currentState = MainMenuState.SettingsScreen;
				playScreenCanvas.SetActive (false);
				settingsScreenCanvas.SetActive (true);
				// Syncs the indicators with saved values: the sound off object shows when "Sound"
				// isn't 1, the music off object when "Music" is 1.
				if (PlayerPrefs.GetInt ("Sound") == 1) {
					soundOnOff [OFF].SetActive (false);
				} else {
					soundOnOff [OFF].SetActive (true);
				}
				musicOnOff [OFF].SetActive (PlayerPrefs.GetInt ("Music") == 1);
			}
			break;

		//More Apps
		case 3:
			{
				Application.OpenURL (moreappslink);
			}
			break;

		//Career Mode
		case 4:
			{
				// gameMode values written in this switch: 0 career, 1 free roam, 2 tutorial.
				PlayerPrefs.SetInt ("gameMode", 0);//Career mode
				currentState = MainMenuState.LevelSelectionScreen;
				updateLevels ();
				playScreenCanvas.SetActive (false);
				levelScreenCanvas.SetActive (true);
			}
			break;

		//Instagram link
		case 5:
			{
				Application.OpenURL (instagramLink);
			}
			break;

		//Twitter link
		case 6:
			{
				Application.OpenURL (twitterLink);
			}
			break;

		//Tutorial Mode
		case 7:
			{
				PlayerPrefs.SetInt ("gameMode", 2);//Tutorial
				currentState = MainMenuState.LoadingScreen;
				playScreenCanvas.SetActive (false);
				loadingScrenCanvas.SetActive (true);
				// tutorialLevelNum serves both as the scene build index and, minus one, as the
				// info panel child index, so it must be at least 1.
				loadingInfoPanel.transform.GetChild (tutorialLevelNum - 1).gameObject.SetActive (true);
				loadingProgress = SceneManager.LoadSceneAsync (tutorialLevelNum); //tutorial scene
				loadingProgress.allowSceneActivation = false;
				StartCoroutine (showProgress ());
				Invoke ("forceSceneActivation", 10f);
			}
			break;

		//Free Roam
		case 8:
			{
				PlayerPrefs.SetInt ("gameMode", 1);//FreeRoam
				currentState = MainMenuState.LoadingScreen;
				playScreenCanvas.SetActive (false);
				loadingScrenCanvas.SetActive (true);
				loadingInfoPanel.transform.GetChild (freeRoamLevelNum - 1).gameObject.SetActive (true);
				loadingProgress = SceneManager.LoadSceneAsync (freeRoamLevelNum); //Free Roam Scene
				loadingProgress.allowSceneActivation = false;
				StartCoroutine (showProgress ());
				Invoke ("forceSceneActivation", 10f);
			}
			break;

		//Level Selection
		case 9:
			{
				currentState = MainMenuState.LevelSelectionScreen;
				updateLevels ();
				playScreenCanvas.SetActive (false);
				levelScreenCanvas.SetActive (true);
			}
			break;

		}
	}

	public void PrivacySkip()
	{
		// Start shows the privacy panel only while this key reads 0.
		PlayerPrefs.SetInt ("PrivacyOnce", 1);
	}


	public void levelScreenOption (int option)
	{
		
		buttonClick ();

		switch (option) {
		//Play Button
		case 0: 
			{
				// Play always loads level 1, whatever selectedLevel holds.
				PlayerPrefs.SetInt ("LoadLevel", 1);
				currentState = MainMenuState.LoadingScreen;
				levelScreenCanvas.SetActive (false);
				loadingScrenCanvas.SetActive (true);
				selectedLevel = 1;
				loadingInfoPanel.transform.GetChild (selectedLevel - 1).gameObject.SetActive (true);
				loadingProgress = SceneManager.LoadSceneAsync (PlayerPrefs.GetInt ("LoadLevel"));
				loadingProgress.allowSceneActivation = false;
				StartCoroutine (showProgress ());
				Invoke ("forceSceneActivation", 10f);
			}
			break;

		//Back Button
		case 1:
			{
				currentState = MainMenuState.PlayScreen;
				levelScreenCanvas.SetActive (false);
				playScreenCanvas.SetActive (true);
			}
			break;

		//Settings
		case 2:
			{
				if (currentState == MainMenuState.LevelSelectionScreen) {
					prevState = MainMenuState.LevelSelectionScreen;
				}

				currentState = MainMenuState.SettingsScreen;
				levelScreenCanvas.SetActive (false);
				settingsScreenCanvas.SetActive (true);
				// Here the indicators are picked by soundStatus and musicStatus as indexes rather
				// than from PlayerPrefs.
				soundOnOff [soundStatus].SetActive (true);
				musicOnOff [musicStatus].SetActive (true);
			}
			break;

		//Prev Button
		case 3:
			{
				// Cycles between the two mode panels at indexes 0 and 1; stepping back from 0
				// wraps to 1.
				modePanelCounterPreValue = modePanelCounter;

				modePanelCounter--;
				if (modePanelCounter < 0) {
					modePanelCounter = 1;
					modePanels [modePanelCounterPreValue].SetActive (false);
					modePanels [modePanelCounter].SetActive (true);
				} else {
					modePanels [modePanelCounterPreValue].SetActive (false);
					modePanels [modePanelCounter].SetActive (true);
				}
			}
			break;

		//Next Button
		case 4:
			{
				// Stepping forward from 1 wraps to 0.
				modePanelCounterPreValue = modePanelCounter;

				modePanelCounter++;
				if (modePanelCounter > 1) {
					modePanelCounter = 0;
					modePanels [modePanelCounterPreValue].SetActive (false);
					modePanels [modePanelCounter].SetActive (true);
				} else {
					modePanels [modePanelCounterPreValue].SetActive (false);
					modePanels [modePanelCounter].SetActive (true);
				}
			}
			break;

		default:
			Debug.Log ("Invalid entry in level screen options");
			break;
		}
	}

	void Start ()
	{
		// GetInt returns 0 for a missing key, so a fresh install shows the privacy panel.
		if (PlayerPrefs.GetInt ("PrivacyOnce") == 0) {
			PrivacyPanel.SetActive (true);
		}

		// After 8 seconds CallMenuAd sets "adss_pause" to 1; the next line resets it to 0 on each
		// menu load.
		Invoke ("CallMenuAd", 8f);
		PlayerPrefs.SetInt ("adss_pause", 0);
		// Resets timeScale so the menu runs at normal speed even if a previous scene changed it.
		Time.timeScale = 1;
		currentState = MainMenuState.PlayScreen;
		// On first launch sound defaults on, and when the saved count is 2 or less, LevelsCleared
		// is raised to 2 and cash set to 5000.
		if (!(PlayerPrefs.HasKey ("FirstTime"))) {//Only On First Time
			PlayerPrefs.SetInt ("FirstTime", 1);
			PlayerPrefs.SetInt ("Sound", 1);
			if (PlayerPrefs.GetInt ("LevelsCleared") <= 2) {
				PlayerPrefs.SetInt ("LevelsCleared", 2);
				PlayerPrefs.SetInt ("Cash", 5000);
			} else {
				PlayerPrefs.SetInt ("LevelsCleared", PlayerPrefs.GetInt ("LevelsCleared"));
			}
			PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash"));
			soundStatus = ON;
		} else {
			// Converts "Sound" (1 = on) to the ON/OFF index: 1 gives 0, 0 gives 1.
			soundStatus = 1 - PlayerPrefs.GetInt ("Sound");
		}
		musicStatus = PlayerPrefs.GetInt ("Music");

		if (PlayerPrefs.GetInt ("Sound") == 1) {
			AudioListener.volume = 1f;
		} else {
			AudioListener.volume = 0f;
		}
	}

	void Update ()
	{

	}

	void buttonClick ()
	{
		this.GetComponent<AudioSource> ().PlayOneShot (click); // play a sound effect once
	}

	void OnGUI ()
	{
	}

	/// <summary>
	/// Invoked by name from Start.
	/// </summary>
	void CallMenuAd ()
	{
		PlayerPrefs.SetInt ("adss_pause", 1);

	}
}
