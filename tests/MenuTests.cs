/*
 * Drives the main menu on the simulated engine and checks what it saves, shows, opens and loads.
 * Each test opens the menu with openMenu, then calls the menu's button handlers directly. It reads
 * PlayerPrefs, the active flags of canvases and panels, the listener volume, and the ad, URL and
 * audio records kept by the engine doubles. Timed behaviour is checked by running simulated
 * seconds just below and just above a threshold. shown and expected turn object lists and
 * predicates into bool rows, so a whole row of visibility is compared in one assertion.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MenuTests : TestBase
{
	/// <summary>
	/// Scene 0 is registered again on each call, so a test can reopen the menu to model a later
	/// start on the saved PlayerPrefs. The single Frame comes before Scenes.menu is returned
	/// because the assertions read state that the menu sets on that first frame.
	/// </summary>
	static MainMenuScript openMenu()
	{
		EngineHost.AddScene(0, "MainMenu", Scenes.mainMenu);
		Application.LoadLevel(0);
		EngineHost.Frame();
		return Scenes.menu;
	}

	/// <summary>
	/// activeSelf is the object's own flag, not whether its parents are active too.
	/// </summary>
	static bool[] shown(GameObject[] list) => Array.ConvertAll(list, go => go.activeSelf);
	/// <summary>
	/// Index i is true where shows(i) holds; for example, expected(3, i =&gt; i == 1) gives {false,
	/// true, false}.
	/// </summary>
	static bool[] expected(int count, Predicate<int> shows)
	{
		bool[] list = new bool[count];
		for (int i = 0; i < count; i++)
		{
			list[i] = shows(i);
		}
		return list;
	}

	[Fact]
	public void menuStartSavesFirstTimeDefaultsAndAsksForTheMenuAd()
	{
		MainMenuScript menu = openMenu();
		// On an empty store the first start shows the privacy panel and writes FirstTime 1, Sound
		// 1, LevelsCleared 2 and Cash 5000, with the volume at 1.
		Assert.True(menu.PrivacyPanel.activeSelf);
		Assert.Equal(new[] { 1, 1, 2, 5000 }, Array.ConvertAll(new[] { "FirstTime", "Sound", "LevelsCleared", "Cash" }, PlayerPrefs.GetInt));
		Assert.Equal(1f, AudioListener.volume);
		// The menu ad waits about eight seconds: at 7.9 s adss_pause is still 0, and by 8.1 s one
		// "video" ad has been shown.
		EngineHost.Run(7.9f);
		Assert.Equal(0, PlayerPrefs.GetInt("adss_pause"));
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { "video" }, Advertisement.shown);

		// After the panel is skipped and sound is saved as off, a reopened menu keeps the panel
		// hidden and applies Sound 0 as volume 0.
		menu.PrivacySkip();
		PlayerPrefs.SetInt("Sound", 0);
		menu = openMenu();
		Assert.False(menu.PrivacyPanel.activeSelf);
		Assert.Equal(0f, AudioListener.volume);
	}

	[Fact]
	public void firstStartKeepsProgressAboveTwoWithNoCash()
	{
		// When LevelsCleared is already above the default 2, the first start keeps the 5 and
		// leaves Cash at 0 instead of 5000.
		PlayerPrefs.SetInt("LevelsCleared", 5);
		openMenu();
		Assert.Equal(5, PlayerPrefs.GetInt("LevelsCleared"));
		Assert.Equal(0, PlayerPrefs.GetInt("Cash"));
	}

	[Fact]
	public void settingsToggleSoundAndMusicAndGoBackWhereOpened()
	{
		MainMenuScript menu = openMenu();
		// Option 2 opens settings from the play screen. Each switch flips its saved flag: Sound
		// goes 1 to 0 and Music reads 1, which means off. Index 1 of each on/off pair is the "off"
		// mark.
		menu.playScreenOptions(2);
		menu.switchSoundStatus();
		menu.switchMusicStatus();
		Assert.Equal(new[] { 0, 1 }, new[] { PlayerPrefs.GetInt("Sound"), PlayerPrefs.GetInt("Music") });
		Assert.True(menu.soundOnOff[1].activeSelf && menu.musicOnOff[1].activeSelf);
		Assert.Equal(0f, AudioListener.volume);
		// setting_back returns to the screen that settings were opened from, which here is the
		// play screen.
		menu.setting_back();
		Assert.Equal(MainMenuScript.MainMenuState.PlayScreen, menu.currentState);
		Assert.True(menu.playScreenCanvas.activeSelf && !menu.settingsScreenCanvas.activeSelf);

		// Option 9 opens level selection, and level option 2 opens settings from there, so back
		// must return to level selection.
		menu.playScreenOptions(9);
		menu.levelScreenOption(2);
		Assert.Equal(MainMenuScript.MainMenuState.SettingsScreen, menu.currentState);
		menu.setting_back();
		Assert.Equal(MainMenuScript.MainMenuState.LevelSelectionScreen, menu.currentState);
		Assert.True(menu.levelScreenCanvas.activeSelf && !menu.settingsScreenCanvas.activeSelf);

		// A second flip of each switch turns both back on: Sound 1, Music 0, both off marks hidden
		// and the volume back to 1.
		menu.switchSoundStatus();
		menu.switchMusicStatus();
		Assert.Equal(new[] { 1, 0 }, new[] { PlayerPrefs.GetInt("Sound"), PlayerPrefs.GetInt("Music") });
		Assert.False(menu.soundOnOff[1].activeSelf || menu.musicOnOff[1].activeSelf);
		Assert.Equal(1f, AudioListener.volume);

		// A later start, with sound on and music off saved, from the play screen and then the level screen.
		PlayerPrefs.SetInt("Music", 1);
		// Both ways of opening settings on a fresh menu must reflect the saved state. The
		// sound-off mark is hidden, the music-off mark is shown, and only the settings canvas is
		// visible.
		foreach (Action<MainMenuScript> openSettings in new Action<MainMenuScript>[] { m => m.playScreenOptions(2), m => { m.playScreenOptions(9); m.levelScreenOption(2); } })
		{
			menu = openMenu();
			openSettings(menu);
			Assert.Equal(new[] { false, true, true, false, false }, new[] { menu.soundOnOff[1].activeSelf, menu.musicOnOff[1].activeSelf, menu.settingsScreenCanvas.activeSelf, menu.playScreenCanvas.activeSelf, menu.levelScreenCanvas.activeSelf });
		}
	}

	[Fact]
	public void levelSelectionShowsProgressStarsAndModePanels()
	{
		// FirstTime 1 makes this a later start, so the seeded progress and star counts are read
		// rather than reset.
		PlayerPrefs.SetInt("FirstTime", 1);
		PlayerPrefs.SetInt("LevelsCleared", 9);
		PlayerPrefs.SetInt("1levelStars", 2);
		PlayerPrefs.SetInt("15levelStars", 3);
		MainMenuScript menu = openMenu();
		// Option 4 sets gameMode 0 and opens level selection. With 9 cleared, selectedTextures[7]
		// (cleared − 2) is the highlighted one.
		menu.playScreenOptions(4);
		Assert.Equal(0, PlayerPrefs.GetInt("gameMode"));
		Assert.True(menu.levelScreenCanvas.activeSelf && menu.selectedTextures[7].activeSelf);
		// Star keys are numbered from 1 and canvases from 0. "1levelStars" = 2 shows stars 0 and 1
		// of canvas 0, "15levelStars" = 3 shows star 2 of canvas 14, and canvas 1 has none.
		Func<int, int, bool> star = (level, n) => menu.starsCanvas[level].GetChild(n).gameObject.activeSelf;
		Assert.Equal(new[] { true, true, false, false, true }, new[] { star(0, 0), star(0, 1), star(0, 2), star(1, 0), star(14, 2) });

		// Level option 1 is back to the play screen.
		menu.levelScreenOption(1);
		Assert.Equal(MainMenuScript.MainMenuState.PlayScreen, menu.currentState);
		Assert.True(menu.playScreenCanvas.activeSelf && !menu.levelScreenCanvas.activeSelf);
	}

	[Fact]
	public void modePanelsWrapBothWaysAndAnUnknownOptionOnlyLogs()
	{
		MainMenuScript menu = openMenu();
		menu.playScreenOptions(9);
		// Options 4 and 3 step the two mode panels forward and back, wrapping at either end. From
		// panel 0: 4 gives 1, 4 gives 0, 3 gives 1, 3 gives 0.
		foreach (int[] step in new[] { new[] { 4, 1 }, new[] { 4, 0 }, new[] { 3, 1 }, new[] { 3, 0 } })
		{
			menu.levelScreenOption(step[0]);
			Assert.Equal(new[] { step[1] == 0, step[1] == 1 }, shown(menu.modePanels));
		}

		// Console.Error is swapped for a StringWriter around the call so the logged text can be
		// read, and it is restored before any assertion can throw.
		StringWriter log = new StringWriter();
		TextWriter error = Console.Error;
		Console.SetError(log);
		menu.levelScreenOption(7);
		Console.SetError(error);
		Assert.Contains("Invalid entry in level screen options", log.ToString());
		// The unknown option 7 leaves the screen state unchanged.
		Assert.Equal(MainMenuScript.MainMenuState.LevelSelectionScreen, menu.currentState);
	}

	[Theory]
	[InlineData(13)]
	[InlineData(14)]
	[InlineData(20)]
	public void levelLocksFollowLevelsCleared(int cleared)
	{
		PlayerPrefs.SetInt("FirstTime", 1);
		PlayerPrefs.SetInt("LevelsCleared", cleared);
		MainMenuScript menu = openMenu();
		menu.playScreenOptions(9);
		// Trace for cleared = 13: levelObjects 13 to 19 show, crosses show from index 12, only
		// selectedTextures[11] is highlighted, and modeLocks 1 and 2 show (13 ≤ 13 and 13 ≤ 15,
		// but not 13 ≤ 8). At 20 no cross, object or mode lock shows.
		Assert.Equal(expected(20, i => i >= cleared), shown(menu.levelObjects));
		Assert.Equal(expected(20, i => i >= cleared - 1 && cleared <= 19), shown(menu.levelSelectionCross));
		Assert.Equal(expected(20, i => i == cleared - 2), shown(menu.selectedTextures));
		Assert.Equal(expected(3, i => cleared <= new[] { 8, 13, 15 }[i]), shown(menu.modeLocks));
	}

	[Fact]
	public void selectedLevelLoadsBehindTheBarAndSwitchesOnPlay()
	{
		// Selecting level 1 switches to the loading screen with info child 0. After 1.2 s the bar
		// is past 0.6 without the play button, and 0.2 s later it has grown and the button shows.
		EngineHost.AddScene(1, "Level1", Scenes.level);
		MainMenuScript menu = openMenu();
		menu.playScreenOptions(4);
		menu.selectLevel(1);
		Assert.Equal(MainMenuScript.MainMenuState.LoadingScreen, menu.currentState);
		Assert.True(menu.loadingScrenCanvas.activeSelf && !menu.levelScreenCanvas.activeSelf);
		Assert.True(menu.loadingInfoPanel.transform.GetChild(0).gameObject.activeSelf);
		EngineHost.Run(1.2f);
		float bar = menu.loadingImage.fillAmount;
		Assert.True(bar > 0.6f && !menu.loadingPlayButton.activeSelf);
		EngineHost.Run(0.2f);
		Assert.True(menu.loadingImage.fillAmount > bar && menu.loadingPlayButton.activeSelf);
		// Ten more seconds leave the menu alive: a selected level only switches in when
		// loadingLevelActivation is called.
		EngineHost.Run(10f);
		Assert.True(menu != null);

		menu.loadingLevelActivation();
		EngineHost.Frame();
		// The == null checks use Unity's overloaded equality, which is true once the menu object
		// is destroyed by the scene change.
		Assert.True(menu == null);
		Assert.Same(Scenes.game, UnityEngine.Object.FindObjectOfType<GameControllerScript>());
	}

	[Fact]
	public void playForcesTheLevelAfterTenSeconds()
	{
		EngineHost.AddScene(1, "Level1", Scenes.level);
		MainMenuScript menu = openMenu();
		menu.playScreenOptions(9);
		// Level option 0 switches to the level without a press after ten seconds: the menu still
		// exists at 9.9 s and is gone at 10.1 s.
		menu.levelScreenOption(0);
		EngineHost.Run(9.9f);
		Assert.True(menu != null);
		EngineHost.Run(0.2f);
		Assert.True(menu == null && Scenes.game != null);
	}

	[Theory]
	[InlineData(7, 2, 2)]
	[InlineData(8, 1, 3)]
	public void tutorialAndFreeRoamLoadTheirSceneAfterTenSeconds(int option, int gameMode, int scene)
	{
		// Option 7 sets gameMode 2 and loads scene 2, and option 8 sets gameMode 1 and loads scene
		// 3. The info child shown is scene − 1. built stays 0 until that scene's build runs after
		// ten seconds.
		int built = 0;
		EngineHost.AddScene(scene, "Unique", () => built = scene);
		MainMenuScript menu = openMenu();
		menu.playScreenOptions(option);
		Assert.Equal(gameMode, PlayerPrefs.GetInt("gameMode"));
		Assert.True(menu.loadingScrenCanvas.activeSelf && menu.loadingInfoPanel.transform.GetChild(scene - 1).gameObject.activeSelf);
		EngineHost.Run(9.9f);
		Assert.Equal(0, built);
		EngineHost.Run(0.2f);
		Assert.Equal(scene, built);
		Assert.True(menu == null);
	}

	[Fact]
	public void linksOpenTheirAddressAndButtonsClickOnce()
	{
		MainMenuScript menu = openMenu();
		// Six addresses open in order: RateUS, then options 0, 1, 3, 5 and 6, then level option 3.
		// These are the rating page, two share pages, and the three link fields. Only the six
		// option calls play the click clip; RateUS adds none.
		menu.RateUS();
		foreach (int option in new[] { 0, 1, 3, 5, 6 })
		{
			menu.playScreenOptions(option);
		}
		menu.levelScreenOption(3);
		Assert.Equal(6, Application.openedURLs.Count);
		Assert.Contains("store/apps/details?id=com.example.diggergame", Application.openedURLs[0]);
		Assert.Contains("sharer.php", Application.openedURLs[1] + Application.openedURLs[2]);
		Assert.Equal(new[] { menu.moreappslink, menu.instagramLink, menu.twitterLink }, Application.openedURLs.GetRange(3, 3));
		Assert.Equal(6, menu.GetComponent<AudioSource>().played.Count);
		Assert.All(menu.GetComponent<AudioSource>().played, clip => Assert.Same(menu.click, clip));
	}
}
