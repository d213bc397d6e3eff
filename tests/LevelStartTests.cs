/*
 * Tests the timed openings of levels and the trigger-driven mission steps: the cut-scene fade, the
 * start delay, the parking objective that completes after a vehicle is held inside, the crane
 * step, the forklift pallet pickup, the traffic and roller triggers, and the hint deactivator.
 * Builder methods set up each scene with load, and some of them run a frame or a little time
 * before returning. The tests then give EngineHost.Run small margins past each configured time and
 * check objects being shown or hidden, alpha and fill values, and PlayerPrefs ad flags.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelStartTests : TestBase
{
	/// <summary>
	/// Builds a level with a hidden orbit camera and cut scene, one visible level-data object and
	/// the environment load turned on, with times of 5 s and 7 s. No time is run here.
	/// </summary>
	static FadeInFadeOutForLevels cutSceneLevel()
	{
		FadeInFadeOutForLevels fade = null;
		load(() =>
		{
			fade = make("Fade").AddComponent<FadeInFadeOutForLevels>();
			fade.orbitCamera = make("OrbitCamera", null, false);
			fade.loadEnvironment = true;
			fade.level_DataOffForCutScene = new[] { make("LevelData") };
			fade.cutSceneData = make("CutScene", null, false);
			fade.TimeOfEndCutScene = 5f;
			fade.TimeOfFadeIn = 7f;
		});
		return fade;
	}

	[Fact]
	public void cutSceneFadePlaysItsTimedSteps()
	{
		bool environment = false;
		// Scene 2 is registered so that loading the environment shows up as the flag being set.
		EngineHost.AddScene(2, "Environment", () => environment = true);
		FadeInFadeOutForLevels fade = cutSceneLevel();
		Assert.True(environment && fade.orbitCamera.activeSelf && fade.fade);
		Assert.False(fade.level_DataOffForCutScene[0].activeSelf);
		// The runs trace this timeline. By 1.86 s alph is above 0.9 and the cut scene is still
		// hidden; by 1.92 s the cut scene shows; by 2.02 s the fade and the orbit camera are off.
		// By 5.02 s, past TimeOfEndCutScene, the fade is on again, and by 7.02 s, past
		// TimeOfFadeIn, the cut scene ends and the level data returns.
		EngineHost.Run(1.86f);
		Assert.True(fade.alph > 0.9f && !fade.cutSceneData.activeSelf);
		EngineHost.Run(0.06f);
		Assert.True(fade.cutSceneData.activeSelf && fade.fade);
		EngineHost.Run(0.1f);
		Assert.False(fade.fade || fade.orbitCamera.activeSelf);
		EngineHost.Run(3f);
		Assert.True(fade.fade);
		EngineHost.Run(2f);
		Assert.False(fade.fade || fade.cutSceneData.activeSelf);
		Assert.True(fade.level_DataOffForCutScene[0].activeSelf);
	}

	[Fact]
	public void skippedCutSceneRestoresTheLevelWithNoLaterStep()
	{
		FadeInFadeOutForLevels fade = cutSceneLevel();
		EngineHost.Run(1f);
		// Skipping at 1 s restores the level data at once. Running past 7 s afterwards must not
		// turn the fade, the cut scene or the camera back on, and alph stays at 0.
		fade.SkipCutScene();
		Assert.True(fade.level_DataOffForCutScene[0].activeSelf);
		EngineHost.Run(8f);
		Assert.False(fade.fade || fade.cutSceneData.activeSelf || fade.orbitCamera.activeSelf);
		Assert.Equal(0f, fade.alph);
	}

	[Fact]
	public void delayAtStartFadesOutThenIn()
	{
		DelayAtStart delay = null;
		load(() =>
		{
			delay = make("Delay").AddComponent<DelayAtStart>();
			delay.TimeOfEndCutScene = 1f;
			delay.TimeOfFadeIn = 3f;
		});
		// With times of 1 s and 3 s, alph is near half at 2 s, above 0.9 with the fade off at 3.02
		// s, and back to 0 by 5.12 s.
		EngineHost.Run(2f);
		Assert.InRange(delay.alph, 0.4f, 0.6f);
		EngineHost.Run(1.02f);
		Assert.True(delay.alph > 0.9f && !delay.fade);
		EngineHost.Run(2.1f);
		Assert.Equal(0f, delay.alph);
	}

	/// <summary>
	/// Builds the level with the wheelbarrow's centre of mass 10 units out and two playerCollider
	/// children on it. The parking goal needs both colliders inside and has every completion option
	/// on. The method runs 2.1 s before returning.
	/// </summary>
	static FinalDestination parking(out GameObject[] parts)
	{
		FinalDestination goal = null;
		GameObject[] colliders = null;
		load(() =>
		{
			Scenes.level();
			GameObject wheelBarrow = Scenes.game.vehicles[0];
			wheelBarrow.GetComponent<RCC_CarControllerV3>().COM.position = new Vector3(0f, 0f, 10f);
			colliders = new[] { collider("playerCollider", wheelBarrow.transform), collider("playerCollider", wheelBarrow.transform) };
			goal = make("Parking", make("Objective").transform).AddComponent<FinalDestination>();
			goal.gameObject.AddComponent<bl_MiniMapItem>().enabled = false;
			goal.MidPoint = make("MidPoint").transform;
			goal.desiredTag = "playerCollider";
			goal.collidersToBeDetected = 2;
			goal.fill_value = 0.4f;
			goal.parkingEmpty = make("ParkingEmpty", null, false).AddComponent<Image>();
			goal.parkingFill = make("ParkingFill").AddComponent<Image>();
			goal.gameManagerScript = Scenes.game;
			goal.isAdsToBeUsed = goal.useFadeInImage = goal.isExtraObjectsToActivate = goal.isExtraObjectsToDeactivate = true;
			goal.fadeInImage = make("Fade", null, false);
			goal.extraObjectsToActivate = new[] { make("On", null, false) };
			goal.extraObjectsToDeactivate = new[] { make("Off") };
			goal.infoPanelImageNumber = 1;
			goal.isInfoPanelToPopedup = goal.isCutsceneRequired = true;
			goal.nextObjective = make("NextObjective", null, false);
			make("NextMarker", goal.nextObjective.transform).AddComponent<bl_MiniMapItem>().enabled = false;
			goal.truckLoadingCutscene = make("TruckCutScene").AddComponent<CinemaDirector.Cutscene>();
		});
		parts = colliders;
		EngineHost.Run(2.1f);
		return goal;
	}

	[Fact]
	public void parkingObjectiveCompletesWhenHeldInside()
	{
		FinalDestination goal = parking(out GameObject[] parts);
		// Starting the engine shows the goal's marker on the minimap.
		Scenes.game.engineStarted();
		Assert.True(goal.GetComponent<bl_MiniMapItem>().enabled);
		trigger(goal, parts[0]);
		trigger(goal, parts[1]);
		Assert.Equal(2, FinalDestination.colliderCount);
		// With the centre of mass moved to 5 units and both colliders inside, 2 s shows the
		// empty-parking image and a fill of 0.2.
		parts[0].transform.parent.GetComponent<RCC_CarControllerV3>().COM.position = new Vector3(0f, 0f, 5f);
		EngineHost.Run(2f);
		Assert.True(goal.parkingEmpty.gameObject.activeSelf);
		Assert.Equal(0.2f, goal.parkingFill.fillAmount, 3);

		// One collider leaving restarts the hold. After re-entering, 2.9 s is not enough, even
		// though the earlier 2 s would bring the total past 3.1 s; completion comes between 2.9 s
		// and 3.1 s of unbroken holding.
		trigger(goal, parts[0], "OnTriggerExit");
		EngineHost.Frame();
		trigger(goal, parts[0]);
		trigger(goal, parts[1]);
		EngineHost.Run(2.9f);
		Assert.False(FinalDestination.reached);
		EngineHost.Run(0.2f);
		// Completion raises the pause ad flag, shows the fade image and the extra objects, hides
		// the others and ticks task image 1. It also opens the info panel, shows the next
		// objective's marker, destroys the goal, hands control to the mixer truck and plays the
		// truck cut scene.
		Assert.Equal(1, PlayerPrefs.GetInt("adss_pause"));
		Assert.True(goal.fadeInImage.activeSelf && goal.extraObjectsToActivate[0].activeSelf && !goal.extraObjectsToDeactivate[0].activeSelf);
		Assert.False(Scenes.game.infoPanelObjects.gameIncompleteImages[1].activeSelf);
		Assert.True(Scenes.game.infoPanelObjects.infoPanel.activeSelf && goal.nextObjective.GetComponentInChildren<bl_MiniMapItem>().enabled);
		Assert.True(goal == null);
		Assert.Equal("MixerTruck", Scenes.game.playerRef.name);
		Assert.True(goal.truckLoadingCutscene.isPlaying);
	}

	[Fact]
	public void parkingObjectiveWaitsForLowSpeedAndEnoughCollidersAndSkipsTheAdWhenRemoved()
	{
		FinalDestination goal = parking(out GameObject[] parts);
		RCC_CarControllerV3 car = parts[0].transform.parent.GetComponent<RCC_CarControllerV3>();
		// At speed 2 the goal is not reached, even after 3.2 s inside.
		car.speed = 2f;
		trigger(goal, parts[0]);
		trigger(goal, parts[1]);
		EngineHost.Run(3.2f);
		Assert.False(FinalDestination.reached);
		car.speed = 0f;
		// At speed 0, a requirement of three colliders still blocks completion. Back at two, it
		// completes after one frame with no new 3 s hold, and with adsRemoved set no pause ad flag
		// is raised.
		goal.collidersToBeDetected = 3;
		EngineHost.Frame();
		Assert.False(FinalDestination.reached);
		goal.collidersToBeDetected = 2;
		PlayerPrefs.SetInt("adsRemoved", 1);
		EngineHost.Frame();
		Assert.True(FinalDestination.reached);
		Assert.Equal(0, PlayerPrefs.GetInt("adss_pause"));
	}

	/// <summary>
	/// Builds a crane step that listens for the crane tag, with a hidden hook, a visible pile, a
	/// hidden next parking objective, every switching option on and a camera manager at switch
	/// count 2. One frame runs before returning.
	/// </summary>
	static cranePileOperation crane()
	{
		cranePileOperation step = null;
		load(() =>
		{
			Scenes.level();
			step = make("CraneTrigger", make("Step").transform).AddComponent<cranePileOperation>();
			step.gameObject.AddComponent<bl_MiniMapItem>();
			step.colliderTagName = "crane";
			step.toActivateObject = make("Hook", null, false);
			step.toDeactivateObject = make("Pile");
			step.parkingObjectiveToBeActivated = make("NextParking", null, false);
			step.updateInfoPanel = step.isInfoPanelToPopedup = step.isToActivate = step.isToDeactivate = true;
			step.toActivateObjects = new[] { make("On", null, false) };
			step.toDeactivateObjects = new[] { make("Off") };
			step.isRccCameraToActivate = step.isAdsToBeUsed = true;
			step.rccCameraManager = make("Camera").AddComponent<RCC_Camera>();
			step.rccCameraManager.cameraSwitchCount = 2;
		});
		EngineHost.Frame();
		return step;
	}

	[Fact]
	public void missionStepSwitchesObjectsObjectivesPanelCameraAndAd()
	{
		cranePileOperation step = crane();
		// A crane collider carries out the whole step at once. Task image 0 goes off as the
		// level's first tick, the camera switch count drops from 2 to 0, and the step is gone one
		// frame later.
		trigger(step, collider("crane"));
		Assert.True(step.toActivateObject.activeSelf && !step.toDeactivateObject.activeSelf);
		Assert.True(step.parkingObjectiveToBeActivated.activeSelf && !step.GetComponent<bl_MiniMapItem>().enabled);
		Assert.True(step.toActivateObjects[0].activeSelf && !step.toDeactivateObjects[0].activeSelf);
		Assert.False(Scenes.game.infoPanelObjects.gameIncompleteImages[0].activeSelf);
		Assert.True(Scenes.game.infoPanelObjects.infoPanel.activeSelf);
		Assert.Equal(0, step.rccCameraManager.cameraSwitchCount);
		Assert.Equal(1, PlayerPrefs.GetInt("adss_pause"));
		EngineHost.Frame();
		Assert.True(step == null);
	}

	[Fact]
	public void missionStepWithoutParkingObjectiveDestroysNothing()
	{
		cranePileOperation step = crane();
		// Without a parking objective the hook is still shown, but the step is not destroyed and
		// task image 0 is not ticked.
		step.parkingObjectiveToBeActivated = null;
		trigger(step, collider("crane"));
		EngineHost.Frame();
		Assert.True(step != null && step.toActivateObject.activeSelf);
		Assert.True(Scenes.game.infoPanelObjects.gameIncompleteImages[0].activeSelf);
	}

	/// <summary>
	/// Builds a forklift with the fork pallet hidden, the main pallet shown, the lift button
	/// hidden, the lower button shown and one hidden arrow. After the first frame, the lift button
	/// is expected to be shown and the lower button hidden.
	/// </summary>
	static ForkAutoLift fork()
	{
		ForkAutoLift lift = null;
		load(() =>
		{
			lift = make("Fork").AddComponent<ForkAutoLift>();
			lift.forkPallet = make("ForkPallet", null, false);
			lift.mainPallet = make("MainPallet");
			lift.buttonActivator1 = make("Lift", null, false);
			lift.buttonActivator2 = make("Lower");
			lift.automateButon = make("Automate");
			lift.Arrows = new[] { make("Arrow", null, false) };
		});
		EngineHost.Frame();
		return lift;
	}

	[Fact]
	public void forkliftTakesThePalletOntoTheFork()
	{
		ForkAutoLift lift = fork();
		Assert.True(lift.buttonActivator1.activeSelf && !lift.buttonActivator2.activeSelf);
		// A MainPalletTag collider moves the pallet onto the fork, swaps the two buttons, shows
		// the arrow and hides the automate button.
		trigger(lift, collider("MainPalletTag"));
		Assert.True(lift.forkPallet.activeSelf && !lift.mainPallet.activeSelf);
		Assert.True(lift.buttonActivator2.activeSelf && !lift.buttonActivator1.activeSelf);
		Assert.True(lift.Arrows[0].activeSelf && !lift.automateButon.activeSelf);
	}

	[Fact]
	public void triggersActOnlyOnTheirTags()
	{
		cranePileOperation step = crane();
		TrafficVehiclesActivator traffic = make("Traffic").AddComponent<TrafficVehiclesActivator>();
		traffic.Vehicle = new[] { make("Car", null, false), make("Bus", null, false) };
		RollerTutorialOperation roller = make("Roller").AddComponent<RollerTutorialOperation>();
		roller.gameObject.AddComponent<MeshRenderer>().enabled = false;
		// An Untagged collider must change nothing on these three components. The traffic trigger
		// answers Player by showing every vehicle, and the roller answers RollerTutorial by
		// enabling its renderer.
		GameObject other = collider("Untagged");
		foreach (Component target in new Component[] { step, traffic, roller })
		{
			trigger(target, other);
		}
		Assert.False(step.toActivateObject.activeSelf || traffic.Vehicle[0].activeSelf || roller.GetComponent<MeshRenderer>().enabled);
		trigger(traffic, collider("Player"));
		trigger(roller, collider("RollerTutorial"));
		Assert.True(traffic.Vehicle[0].activeSelf && traffic.Vehicle[1].activeSelf && roller.GetComponent<MeshRenderer>().enabled);

		ForkAutoLift lift = fork();
		// The forklift and the parking goal ignore the Untagged collider too: the pallet stays in
		// place, and one frame later the empty-parking image is still hidden.
		trigger(lift, other);
		Assert.True(lift.mainPallet.activeSelf && lift.buttonActivator1.activeSelf);
		FinalDestination goal = parking(out GameObject[] parts);
		trigger(goal, other);
		EngineHost.Frame();
		Assert.False(goal.parkingEmpty.gameObject.activeSelf);
	}

	[Fact]
	public void deactivatorHidesAfterEachEnable()
	{
		deactivator hint = null;
		load(() =>
		{
			hint = make("Hint").AddComponent<deactivator>();
			hint.deativateAfter = 2f;
			hint.deactivateExtraObjects = true;
			hint.extraObjectes = new[] { make("Arrow").transform };
		});
		// Each pass enables the hint and the arrow again. Both are still on at 1.9 s and off by
		// 2.1 s, so every enable restarts the 2 s timer.
		for (int enable = 0; enable < 2; enable++)
		{
			hint.gameObject.SetActive(true);
			hint.extraObjectes[0].gameObject.SetActive(true);
			EngineHost.Run(1.9f);
			Assert.True(hint.gameObject.activeSelf);
			EngineHost.Run(0.2f);
			Assert.False(hint.gameObject.activeSelf || hint.extraObjectes[0].gameObject.activeSelf);
		}
	}
}
