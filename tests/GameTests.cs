/*
 * Tests the ad manager, the automate button, the game controller and the tutorial by building
 * scenes, advancing simulated time with EngineHost.Frame or EngineHost.Run, and reading component
 * state, PlayerPrefs and the list of ads shown. Ads are asked for by setting adss_ flags in
 * PlayerPrefs, and the tests check which ad kinds follow, in what order, and what happens to the
 * score and the flags. Most tests build their scene with load and a setup lambda or the shared
 * Scenes builders; the scene-change tests register scenes with EngineHost.AddScene and switch with
 * Application.LoadLevel.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class GameTests : TestBase
{
	/// <summary>
	/// Builds a scene with one ad manager whose rewarded ad is a Unity rewarded video and whose
	/// level-clear ad is clearAd, then runs one frame.
	/// </summary>
	static void adsScene(AdsManager.AdCompany clearAd = AdsManager.AdCompany.UnityVideo)
	{
		load(() =>
		{
			AdsManager ads = make("AdsManager").AddComponent<AdsManager>();
			ads.rewardVideo = AdsManager.AdCompany.UnityRewardVideo;
			ads.levelClearAd = clearAd;
		});
		EngineHost.Frame();
	}

	[Fact]
	public void adsManagerServesEachFlagOnceOnTheNextFrame()
	{
		// A pause flag raised before the scene loads gives no ad after the first frame; the same
		// flag raised once the scene is running does.
		PlayerPrefs.SetInt("adss_pause", 1);
		adsScene();
		Assert.Empty(Advertisement.shown);

		PlayerPrefs.SetInt("adss_pause", 1);
		PlayerPrefs.SetInt("Score", 150);
		EngineHost.Frame();
		PlayerPrefs.SetInt("adss_rewardVideo", 1);
		EngineHost.Frame();
		// Each flag gives its own kind of ad: pause a plain video, rewardVideo a rewarded one.
		// With these results the score goes from 150 to 300, and both flags are back to 0 once
		// served.
		Assert.Equal(new[] { "video", "rewardedVideo" }, Advertisement.shown);
		Assert.Equal(300, PlayerPrefs.GetInt("Score"));
		Assert.Equal(0, PlayerPrefs.GetInt("adss_pause") + PlayerPrefs.GetInt("adss_rewardVideo"));
	}

	[Fact]
	public void adsManagerDropsUnreadyAndSkippedAdsAndServesFlagsInOrder()
	{
		adsScene(AdsManager.AdCompany.UnityRewardVideo);
		// With no ad ready, the game-over flag is still cleared, so that request is dropped rather
		// than kept for a later frame.
		Advertisement.ready = false;
		PlayerPrefs.SetInt("adss_gameover", 1);
		EngineHost.Frame();
		Assert.Empty(Advertisement.shown);
		Assert.Equal(0, PlayerPrefs.GetInt("adss_gameover"));

		Advertisement.ready = true;
		Advertisement.result = ShowResult.Skipped;
		PlayerPrefs.SetInt("Score", 150);
		// The flags are set in one order, yet the expected ads alternate plain, rewarded, plain,
		// rewarded. With the level-clear ad now a rewarded video, two flags map to each kind, so
		// all four are served in one frame in the manager's own order.
		foreach (string flag in new[] { "adss_rewardVideo", "adss_pause", "adss_clear", "adss_gameover" })
		{
			PlayerPrefs.SetInt(flag, 1);
		}
		EngineHost.Frame();
		Assert.Equal(new[] { "video", "rewardedVideo", "video", "rewardedVideo" }, Advertisement.shown);
		// A skipped result leaves the score at 150, unlike the 300 reached in the first test.
		Assert.Equal(150, PlayerPrefs.GetInt("Score"));
	}

	[Fact]
	public void adsManagerIsKeptAcrossScenesAndNotDoubled()
	{
		EngineHost.AddScene(0, "MainMenu", Scenes.mainMenu);
		EngineHost.AddScene(1, "Level1", Scenes.level);
		Application.LoadLevel(0);
		AdsManager first = Scenes.ads;
		// Once the menu starts the level load and two frames pass, a game-over flag still gives a
		// video, so a manager is at work in the new scene.
		Scenes.menu.levelScreenOption(0);
		Scenes.menu.loadingLevelActivation();
		EngineHost.Frame();
		EngineHost.Frame();
		PlayerPrefs.SetInt("adss_gameover", 1);
		EngineHost.Frame();
		Assert.Equal(new[] { "video" }, Advertisement.shown);

		// Back in the menu, the manager that its setup builds again compares equal to null, while
		// the first manager is still the one found.
		Application.LoadLevel(0);
		Assert.True(Scenes.ads == null);
		Assert.Same(first, UnityEngine.Object.FindObjectOfType<AdsManager>());
	}

	[Fact]
	public void automateButtonPlaysTheSelectedTriggersAnimationUntilDelay()
	{
		GameObject forklift = null, part = null, pallet = null;
		TriggerAnimChanger changer = null;
		AutomateController automate = null;
		load(() =>
		{
			forklift = make("Forklift");
			forklift.AddComponent<Animator>().enabled = false;
			part = collider("playerCollider", forklift.transform);
			pallet = make("Pallet");
			pallet.AddComponent<Animator>().enabled = false;
			automate = make("AutomateButton").AddComponent<AutomateController>();
			changer = make("Trigger").AddComponent<TriggerAnimChanger>();
			changer.MainController = automate;
			changer.animController = new RuntimeAnimatorController();
			changer.targetAnimator = pallet;
			changer.delay = 2f;
		});
		// A playerCollider child of the forklift entering the trigger makes that trigger the
		// button's selection.
		trigger(changer, part);
		Assert.Same(changer, automate.triggerSelected);

		// Pressing the button gives the forklift's animator the trigger's controller and enables
		// both animators. A run of 2.02 s, just past the trigger's 2 s delay, must disable both
		// again.
		automate.automateButtonPressed();
		Animator animator = forklift.GetComponent<Animator>();
		Assert.Same(changer.animController, animator.runtimeAnimatorController);
		Assert.True(animator.enabled && pallet.GetComponent<Animator>().enabled);
		EngineHost.Run(2.02f);
		Assert.False(animator.enabled || pallet.GetComponent<Animator>().enabled);
	}

	[Fact]
	public void gameControllerHandsControlTicksTasksAndReleasesTheLevel()
	{
		load(Scenes.level);
		GameControllerScript game = Scenes.game;
		int started = 0;
		// engineStarted must raise the static event exactly once. The handler is removed straight
		// after, so the event does not keep the test's counter.
		GameControllerScript.engineHasStartedEventHandler count = () => started++;
		GameControllerScript.engineHasStartedPublisher += count;
		game.engineStarted();
		GameControllerScript.engineHasStartedPublisher -= count;
		Assert.Equal(1, started);

		// The first change of player moves control and the Player tag to the mixer truck, which is
		// vehicle 1 of the level.
		game.changingPlayer();
		Assert.Equal("MixerTruck", game.playerRef.name);
		Assert.Same(game.playerRef, GameObject.FindGameObjectWithTag("Player"));
		// updateInfoPanel ticks off task image 0. infoPanelActivationObjectiveComplete then opens
		// the panel without ticking image 1.
		game.updateInfoPanel();
		game.infoPanelActivationObjectiveComplete();
		Assert.False(game.infoPanelObjects.gameIncompleteImages[0].activeSelf);
		Assert.True(game.infoPanelObjects.gameIncompleteImages[1].activeSelf);
		Assert.True(game.infoPanelObjects.infoPanel.activeSelf);

		// After the level is replaced by an empty scene, pressing the old level's tip button must
		// leave the wheelbarrow's pressed value at 0.
		EngineHost.AddScene(0, "MainMenu", () => { });
		Application.LoadLevel(0);
		Scenes.tipButton.rotateUp();
		Assert.Equal(0, Scenes.vehicles.wheelBarrowFunctionalityObjects.wheelBarrowButtonPressedValue);
	}

	[Fact]
	public void gameControllerHandsControlOnAgainAndTicksTasksInTurn()
	{
		GameObject third = null;
		load(() =>
		{
			Scenes.level();
			third = Scenes.vehicle("Excavator", "Untagged");
			Scenes.game.vehicles = new[] { Scenes.game.vehicles[0], Scenes.game.vehicles[1], third };
		});
		GameControllerScript game = Scenes.game;
		// Each change passes control to the next vehicle in the array. Two calls go from 0 to 1 to
		// 2, and the vehicle left behind loses the Player tag.
		game.changingPlayer();
		game.changingPlayer();
		Assert.Same(third, game.playerRef);
		Assert.Same(third, GameObject.FindGameObjectWithTag("Player"));
		Assert.Equal("Untagged", game.vehicles[1].tag);

		// Each updateInfoPanel call ticks the next task image, so the second call turns off image
		// 1.
		game.updateInfoPanel();
		game.updateInfoPanel();
		Assert.False(game.infoPanelObjects.gameIncompleteImages[1].activeSelf);
	}

	/// <summary>
	/// A step with its own fresh object that needs buttons distinct buttons to complete.
	/// </summary>
	static tutorialController.tutorialStep step(int buttons) => new tutorialController.tutorialStep { stepObject = make("Step"), buttonsToUse = buttons };

	[Fact]
	public void tutorialShowsStepsInTurnAsButtonsAreUsed()
	{
		tutorialController tutorial = null;
		excavatorControllerScript digger = null;
		dumpTruckControllerScript truck = null;
		load(() =>
		{
			digger = Rigs.excavator(Scenes.vehicle("Excavator", "Player"));
			truck = Rigs.dumpTruck(make("DumpTruck"));
			tutorial = make("Tutorial").AddComponent<tutorialController>();
			tutorial.tutorialSteps = new[] { step(1), step(2), step(1) };
		});
		EngineHost.Frame();
		Func<bool[]> shown = () => Array.ConvertAll(tutorial.tutorialSteps, s => s.stepObject.activeSelf);
		Assert.Equal(new[] { true, false, false }, shown());

		// Step 0 needs one button, so a single truck rotateUp moves on to step 1. Step 1 needs
		// two, and a second rotateUp plus excavator button 3 complete it.
		truck.rotateUp();
		Assert.Equal(new[] { false, true, false }, shown());
		truck.rotateUp();
		digger.startRotating(3);
		digger.stopRotating();
		Assert.Equal(new[] { false, false, true }, shown());

		excavatorControllerScript next = null;
		// An excavator in the next scene must not move the old tutorial on: pressing its button 1
		// leaves step 2 shown.
		EngineHost.AddScene(0, "Next", () => next = Rigs.excavator(Scenes.vehicle("Excavator", "Player")));
		Application.LoadLevel(0);
		next.startRotating(1);
		next.stopRotating();
		Assert.True(tutorial.tutorialSteps[2].stepObject.activeSelf);
	}

	[Fact]
	public void tutorialCountsEachButtonOnceAStep()
	{
		tutorialController tutorial = null;
		excavatorControllerScript digger = null;
		load(() =>
		{
			digger = Rigs.excavator(Scenes.vehicle("Excavator", "Player"));
			tutorial = make("Tutorial").AddComponent<tutorialController>();
			tutorial.tutorialSteps = new[] { step(2), step(2) };
		});
		// Both steps need two buttons. Button 3 counts, the repeated 3 does not, 4 completes step
		// 0, and the last 3 counts once toward step 1; pressing 4 then completes step 1 and hides
		// it.
		foreach (int button in new[] { 3, 3, 4, 3 })
		{
			digger.startRotating(button);
			digger.stopRotating();
		}
		Assert.True(tutorial.tutorialSteps[1].stepObject.activeSelf);
		digger.startRotating(4);
		digger.stopRotating();
		Assert.False(tutorial.tutorialSteps[1].stepObject.activeSelf);
	}
}
