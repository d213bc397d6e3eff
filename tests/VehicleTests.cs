/*
 * Exercises the level's vehicle scripts on the simulated engine: excavator controls, scooping
 * piles into a crusher, and emptying the dump truck and wheelbarrow. Each test builds a level
 * through load, using Scenes.level plus extra rigs, and advances a frame so start-up code runs. It
 * then calls the scripts' handlers or sends trigger messages while running simulated time.
 * excavatorLevel sets the static digger, pile, crusher and parts fields inside its scene build,
 * and scoop and drop read them, so those helpers need excavatorLevel to have run first in the same
 * test. objectives gives a level one hidden objective to activate and one shown objective, with a
 * minimap marker, to retire.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VehicleTests : TestBase
{
	/// <summary>
	/// These fields are overwritten on each excavatorLevel call; TestBase does not clear them
	/// between tests.
	/// </summary>
	static excavatorControllerScript digger;
	static excavatorCrushOperation pile, crusher;
	/// <summary>
	/// The order is body, arm, forearm, bucket; the body locks on Y rotation and the other three on
	/// X.
	/// </summary>
	static Rigidbody[] parts;

	/// <summary>
	/// Both properties read through Scenes on each access, so they follow whichever level is
	/// currently loaded.
	/// </summary>
	static vehiclesFuntionalityControllerScript vehicles => Scenes.vehicles;
	static vehiclesFuntionalityControllerScript.excavatorFunctionality excavatorObjects => Scenes.vehicles.excavatorFunctionalityObjects;

	/// <summary>An objective to give and one to take, with its minimap marker.</summary>
	static void objectives()
	{
		vehicles.toActivateObjective = new[] { make("Next", null, false) };
		vehicles.toDeactivateObjective = new[] { make("Done") };
		vehicles.toDeactivateObjective[0].AddComponent<bl_MiniMapItem>();
	}

	/// <summary>The example's level with an excavator, a pile to scoop and a crusher to fill.</summary>
	static void excavatorLevel()
	{
		load(() =>
		{
			Scenes.level();
			digger = Rigs.excavator(Scenes.vehicle("Excavator", "Untagged"));
			// The tag and collider let the pile and crusher recognise the bucket when it is the
			// "other" object in a trigger message.
			digger.excavatorBucket.tag = "excavatorBucket";
			digger.excavatorBucket.AddComponent<Collider>();
			vehiclesFuntionalityControllerScript.excavatorFunctionality e = excavatorObjects;
			e.crushPileExcavatorBucket = make("BucketLoad", digger.excavatorBucket.transform, false);
			// The pile template sits under an inactive parent, so FindGameObjectWithTag in drop
			// only finds active copies made at DropPoint.
			e.crushPileToInstantiate = collider("excavatorCrushPile", make("Prefabs", null, false).transform);
			e.crushPileInstantiationPoint = make("DropPoint").transform;
			e.excavatorParticleSystem = make("Dust", null, false);
			pile = make("Pile").AddComponent<excavatorCrushOperation>();
			crusher = make("Crusher").AddComponent<excavatorCrushOperation>();
			make("Heap", crusher.transform);
			// Two collisions complete the crusher. With maxProgress 2, each pile fills the bar by
			// half, giving 0.5 after the first.
			crusher.totalNumberOfCollisionCounts = 2;
			crusher.progressBar = new[] { make("Bar").AddComponent<Image>() };
			crusher.maxProgress = new[] { 2f };
			// Button 0 shows before completion and button 1 after it. Button 2 stays visible until
			// about two seconds after completion.
			crusher.automateButon = new[] { make("Automate"), make("Automate2", null, false), make("Progress") };
			objectives();
			make("BucketAnimation").AddComponent<excavatorAnimationBucketEmpty>()._vehicleManager = Scenes.vehicles;
		});
		EngineHost.Frame();
		// Parts are read after the frame, once the scene built by load exists.
		parts = Array.ConvertAll(new[] { digger.excavatorBody, digger.excavatorArm, digger.excavatorForeArm, digger.excavatorBucket }, part => part.GetComponent<Rigidbody>());
	}

	[Fact]
	public void excavatorButtonsDriveOutlineAndLockItsParts()
	{
		excavatorLevel();
		int released = 0;
		excavatorControllerScript.excavatorButtonEventHandler count = () => released++;
		// The release event is static, so the counter is unsubscribed before asserting to keep it
		// out of later tests. Of the two stop/start pairs, only one raises it.
		excavatorControllerScript.excavatorButtonEventPublisher += count;
		Renderer body = digger.excavatorBody.GetComponent<Renderer>();
		Material own = body.material;
		// Pressing swaps the body's material for toBeChangeWith, carrying over the body's texture
		// and an _Outline of 0.002. stopRotating puts the original back.
		digger.startRotating(1);
		Assert.Same(digger.toBeChangeWith, body.sharedMaterial);
		Assert.Same(own.mainTexture, digger.toBeChangeWith.mainTexture);
		Assert.Equal(0.002f, digger.toBeChangeWith.GetFloat("_Outline"));
		for (int press = 0; press < 2; press++)
		{
			digger.stopRotating();
			digger.startRotating(1);
		}
		excavatorControllerScript.excavatorButtonEventPublisher -= count;
		Assert.Equal(1, released);
		digger.stopRotating();
		Assert.Same(own, body.sharedMaterial);

		RCC_CarControllerV3 car = digger.GetComponent<RCC_CarControllerV3>();
		Renderer track = digger.excavatorTrack.GetComponent<Renderer>();
		// The track shares the arm's material, so the scroll must go through track.material, an
		// instance, and leave shared at offset 0. Speed 3 gives −0.01 after one frame, and
		// direction −1 for 0.04 s brings it to +0.01.
		Material shared = track.sharedMaterial = digger.excavatorArm.GetComponent<Renderer>().sharedMaterial;
		car.speed = 3f;
		EngineHost.Frame();
		Assert.Equal(-0.01f, track.material.mainTextureOffset.y, 4);
		car.direction = -1;
		EngineHost.Run(0.04f);
		Assert.Equal(0.01f, track.material.mainTextureOffset.y, 4);
		Assert.Equal(0f, shared.mainTextureOffset.y);

		// With gas held for 5 s, every arm part is kinematic and asleep and the body is frozen on
		// Y, so nothing swings while driving.
		car.gasInput = 1f;
		EngineHost.Run(5f);
		Assert.All(parts, part => Assert.True(part.isKinematic && part.IsSleeping()));
		Assert.Equal(RigidbodyConstraints.FreezeRotationY, parts[0].constraints);

		car.speed = 0f;
		// Once stopped, collisionTookPlace(1) and button 3 leave the forearm unconstrained and the
		// arm awake and not kinematic.
		digger.collisionTookPlace(1);
		digger.startRotating(3);
		EngineHost.Frame();
		Assert.Equal(RigidbodyConstraints.None, parts[2].constraints);
		Assert.False(parts[1].isKinematic || parts[1].IsSleeping());

		bool menu = false;
		EngineHost.AddScene(0, "MainMenu", () => menu = true);
		// mainMenu loads scene 0, and the excavator is destroyed with the level.
		digger.mainMenu();
		Assert.True(menu && digger == null);
	}

	[Fact]
	public void excavatorButtonPairsTorqueTheirPartBothWaysAtLowSpeedOnly()
	{
		excavatorLevel();
		// Buttons 1 to 8 come in pairs. Buttons 1 and 2 turn the body about Y by −20 and 20, 3 and
		// 4 the arm by ∓2, 5 and 6 the bucket by ∓4, and 7 and 8 the forearm by 3 and −3. Only the
		// pressed part loses its lock.
		int[] part = { 0, 0, 1, 1, 3, 3, 2, 2 };
		float[] torque = { -20f, 20f, -2f, 2f, -4f, 4f, 3f, -3f };
		for (int button = 1; button <= 8; button++)
		{
			Rigidbody moved = parts[part[button - 1]];
			Vector3 before = moved.relativeTorque;
			digger.startRotating(button);
			EngineHost.Frame();
			digger.stopRotating();
			Assert.Equal(torque[button - 1], moved == parts[0] ? moved.relativeTorque.y - before.y : moved.relativeTorque.x - before.x);
			foreach (Rigidbody other in parts)
			{
				RigidbodyConstraints locked = other == parts[0] ? RigidbodyConstraints.FreezeRotationY : RigidbodyConstraints.FreezeRotationX;
				Assert.Equal(other == moved ? RigidbodyConstraints.None : locked, other.constraints);
			}
		}

		// At speed 5, button 1 adds no body torque.
		digger.GetComponent<RCC_CarControllerV3>().speed = 5f;
		digger.startRotating(1);
		EngineHost.Frame();
		Assert.Equal(0f, parts[0].relativeTorque.y);
	}

	[Fact]
	public void bucketTiltRaisesItsEventOnceAPressAndDropsThePile()
	{
		excavatorLevel();
		int raised = 0;
		excavatorControllerScript.excavatorBucketControllerEventHandler count = () => raised++;
		excavatorControllerScript.excavatorBucketControllerEventPublisher += count;
		GameObject load = excavatorObjects.crushPileExcavatorBucket;
		load.SetActive(true);
		// Button 5 with the bucket at −25° empties the load once: the event is raised, the load is
		// hidden and a tagged pile is instantiated. Releasing and pressing again raises it a
		// second time.
		digger.startRotating(5);
		digger.excavatorBucket.transform.localEulerAngles = new Vector3(-25f, 0f, 0f);
		EngineHost.Run(0.1f);
		Assert.Equal(1, raised);
		Assert.False(load.activeSelf);
		Assert.NotNull(GameObject.FindGameObjectWithTag("excavatorCrushPile"));
		digger.stopRotating();
		digger.startRotating(5);
		EngineHost.Frame();
		excavatorControllerScript.excavatorBucketControllerEventPublisher -= count;
		Assert.Equal(2, raised);
	}

	/// <summary>
	/// Tilts the bucket to angle (70° by default) and sends OnTriggerStay from the bucket to the
	/// pile.
	/// </summary>
	static void scoop(float angle = 70f)
	{
		digger.excavatorBucket.transform.localEulerAngles = new Vector3(angle, 0f, 0f);
		trigger(pile, digger.excavatorBucket, "OnTriggerStay");
	}

	/// <summary>The bucket's animation event: drops the load as a new pile, returned.</summary>
	static GameObject drop()
	{
		// The animation event's drop is found through the only excavatorBucketEmpty in the level.
		UnityEngine.Object.FindObjectOfType<excavatorAnimationBucketEmpty>().callBucketEmpty();
		return GameObject.FindGameObjectWithTag("excavatorCrushPile");
	}

	[Fact]
	public void scoopedPilesFillTheCrusher()
	{
		excavatorLevel();
		// The first level is touched by a stray pile and a scoop and then replaced by a second
		// load; the checks after it read the fresh level.
		trigger(crusher, collider("excavatorCrushPile"));
		scoop();
		excavatorLevel();
		trigger(pile, digger.excavatorBucket);
		// At −5° a staying bucket scoops nothing. At 70° the load and dust appear, the pile
		// shrinks to 0.9, and the dust hides again within about 3 s.
		scoop(-5f);
		Assert.False(excavatorObjects.crushPileExcavatorBucket.activeSelf);
		scoop();
		Assert.True(excavatorObjects.crushPileExcavatorBucket.activeSelf && excavatorObjects.excavatorParticleSystem.activeSelf);
		Assert.Equal(0.9f, pile.transform.localScale.x, 4);
		EngineHost.Run(3.02f);
		Assert.False(excavatorObjects.excavatorParticleSystem.activeSelf);

		// The dropped pile hitting the crusher is destroyed after a frame. The bar reaches 0.5 and
		// the heap grows to between 1.2 and 1.4, but the objective is not yet given.
		GameObject dropped = drop();
		Assert.False(excavatorObjects.crushPileExcavatorBucket.activeSelf);
		trigger(crusher, dropped);
		EngineHost.Frame();
		Assert.True(dropped == null && !vehicles.toActivateObjective[0].activeSelf);
		Assert.Equal(0.5f, crusher.progressBar[0].fillAmount);
		Assert.InRange(crusher.transform.GetChild(0).localScale.x, 1.2f, 1.4f);

		// The second pile completes the two collisions: heap y at 1.2, automate buttons 0 and 1
		// swap, the objectives switch, and the info panel opens without its incomplete image.
		scoop();
		trigger(crusher, drop());
		Assert.Equal(1.2f, crusher.transform.GetChild(0).localScale.y);
		Assert.True(crusher.automateButon[1].activeSelf && !crusher.automateButon[0].activeSelf);
		Assert.True(vehicles.toActivateObjective[0].activeSelf && !vehicles.toDeactivateObjective[0].activeSelf);
		Assert.True(Scenes.game.infoPanelObjects.infoPanel.activeSelf && !Scenes.game.infoPanelObjects.gameIncompleteImages[0].activeSelf);
		EngineHost.Run(1.9f);
		Assert.True(crusher.automateButon[2].activeSelf);
		EngineHost.Run(0.2f);
		Assert.False(crusher.automateButon[2].activeSelf);
	}

	[Fact]
	public void fullBucketNeitherScoopsNorCountsAndTheThirdScoopHidesThePile()
	{
		excavatorLevel();
		// The second scoop finds the bucket full and does not shrink the pile again, and a pile
		// reaching the crusher while full is not counted. The third successful scoop hides the
		// pile and sets its scale to 0.
		scoop();
		scoop();
		Assert.Equal(0.9f, pile.transform.localScale.x, 4);
		trigger(crusher, collider("excavatorCrushPile"));
		Assert.Equal(0, excavatorCrushOperation.pilesCollisionCount);

		drop();
		scoop();
		drop();
		Assert.True(pile.gameObject.activeSelf);
		scoop();
		Assert.False(pile.gameObject.activeSelf);
		Assert.Equal(0f, pile.transform.localScale.x);
	}

	static dumpTruckControllerScript dumpTruckLevel()
	{
		// The dump truck is the player, with two piles inside, two hidden ground piles and two
		// hidden control buttons. makeCrushPileOnGroundParentNull detaches ground piles as they
		// appear, which onGround checks.
		dumpTruckControllerScript truck = null;
		load(() =>
		{
			Scenes.level();
			GameObject vehicle = Scenes.vehicle("DumpTruck", "Untagged");
			Scenes.game.playerRef = vehicle;
			truck = Rigs.dumpTruck(vehicle);
			vehiclesFuntionalityControllerScript.dumperTruckFuntionality d = vehicles.dumperTruckFuntionalityObjects;
			d.crushPileInDumperTruck = Scenes.many("PileInTruck", 2, vehicle.transform);
			d.crushPileOnGroundDumperTruck = Scenes.many("PileOnGround", 2, vehicle.transform, false);
			d.dumperTruckControllerButtons = Scenes.many("TruckButton", 2, null, false);
			d.dumperTruckPile = make("TruckPile", vehicle.transform);
			d.dumperTruckParticleSystem = make("Dust", null, false);
			d.makeCrushPileOnGroundParentNull = d.updateInfoPanel = true;
			objectives();
		});
		EngineHost.Frame();
		return truck;
	}

	/// <summary>
	/// True for each ground pile that is both shown and detached from the truck.
	/// </summary>
	static bool[] onGround() => Array.ConvertAll(vehicles.dumperTruckFuntionalityObjects.crushPileOnGroundDumperTruck, p => p.activeSelf && p.transform.parent == null);

	[Fact]
	public void dumpTruckTipsItsPilesOutWhileRaised()
	{
		dumpTruckControllerScript truck = dumpTruckLevel();
		GameControllerScript game = Scenes.game;
		GameObject[] buttons = vehicles.dumperTruckFuntionalityObjects.dumperTruckControllerButtons;
		// Area code {6, 1} shows both buttons and {6, 0} hides them. rotateUp makes the truck
		// kinematic and hides control 7. By 2.1 s the platform is tilted (312 to 359), the door is
		// open and the first pile is tipped out; the second follows by about 5 s. By about 8 s the
		// objectives switch, the marker is disabled, the info panel opens and control returns.
		vehicles.vehicleInExpectedArea(new[] { 6, 1 });
		Assert.True(buttons[0].activeSelf && buttons[1].activeSelf);
		truck.rotateUp();
		Assert.True(game.playerRef.GetComponent<Rigidbody>().isKinematic && !game.controls[7].activeSelf);
		EngineHost.Run(2.1f);
		Assert.InRange(truck.truckPlatform.transform.eulerAngles.x, 312f, 359f);
		Assert.InRange(truck.truckPlatformDoor.transform.localEulerAngles.x, 1f, 90f);
		Assert.Equal(new[] { true, false }, onGround());
		Assert.False(vehicles.dumperTruckFuntionalityObjects.crushPileInDumperTruck[0].activeSelf);
		EngineHost.Run(3f);
		Assert.Equal(new[] { true, true }, onGround());
		EngineHost.Run(3f);
		Assert.True(vehicles.toActivateObjective[0].activeSelf && !vehicles.toDeactivateObjective[0].activeSelf);
		Assert.False(vehicles.toDeactivateObjective[0].GetComponent<bl_MiniMapItem>().enabled);
		Assert.True(game.infoPanelObjects.infoPanel.activeSelf && !game.infoPanelObjects.gameIncompleteImages[0].activeSelf);
		Assert.True(game.controls[7].activeSelf && !game.playerRef.GetComponent<Rigidbody>().isKinematic);

		// Lowering turns the platform's x angle back up toward 360.
		float raised = truck.truckPlatform.transform.eulerAngles.x;
		truck.rotateDown();
		EngineHost.Run(1f);
		Assert.True(truck.truckPlatform.transform.eulerAngles.x > raised);
		vehicles.vehicleInExpectedArea(new[] { 6, 0 });
		Assert.False(buttons[0].activeSelf || buttons[1].activeSelf);
	}

	[Fact]
	public void dumpTruckReleaseStopsTheEmptyingAndStartOperationEmptiesWithoutTheButton()
	{
		dumpTruckControllerScript truck = dumpTruckLevel();
		// Releasing after 2.1 s stops the emptying after the first pile, and no objective follows.
		// dumperTruckStartOperation then empties the rest without the button within 8.1 s.
		truck.rotateUp();
		EngineHost.Run(2.1f);
		truck.rotateDown();
		EngineHost.Run(6f);
		Assert.Equal(new[] { true, false }, onGround());
		Assert.False(vehicles.toActivateObjective[0].activeSelf);

		vehicles.dumperTruckStartOperation();
		EngineHost.Run(8.1f);
		Assert.Equal(new[] { true, true }, onGround());
		Assert.True(vehicles.toActivateObjective[0].activeSelf);
	}

	[Fact]
	public void wheelBarrowTipsEmptiesAndHandsOnControl()
	{
		load(Scenes.level);
		vehiclesFuntionalityControllerScript.wheelBarrowFunctionality w = vehicles.wheelBarrowFunctionalityObjects;
		// Area code {2, 1} shows the empty button. rotateUp tips the pile to 271–280° in 0.5 s,
		// and rotateDown returns it to 270° with no time run.
		vehicles.vehicleInExpectedArea(new[] { 2, 0 });
		Assert.False(w.wheelBarrowMakeEmptyButton.activeSelf);
		vehicles.vehicleInExpectedArea(new[] { 2, 1 });
		Assert.True(w.wheelBarrowMakeEmptyButton.activeSelf);
		Scenes.tipButton.rotateUp();
		EngineHost.Run(0.5f);
		Assert.InRange(w.wheelBarrowPile.transform.localEulerAngles.x, 271f, 280f);
		Scenes.tipButton.rotateDown();
		Assert.InRange(w.wheelBarrowPile.transform.localEulerAngles.x, 269.9f, 270.1f);

		// Starting the operation freezes the player and hides the button. The second ground pile
		// appears detached at about 2 s, the incomplete image hides at about 4 s, and at about 6 s
		// control passes to the mixer truck, the wheelbarrow moves to x 12, the cutscene plays and
		// adss_pause becomes 1.
		vehicles.wheelBarrowStartOperation();
		Assert.True(Scenes.game.playerRef.GetComponent<Rigidbody>().isKinematic && !w.wheelBarrowMakeEmptyButton.activeSelf);
		Assert.True(w.crushPileOnGround[0].activeSelf && !w.crushPileInWheelBarrow[0].activeSelf && !w.crushPileOnGround[1].activeSelf);
		EngineHost.Run(2.02f);
		Assert.True(w.crushPileOnGround[1].activeSelf && w.crushPileOnGround[1].transform.parent == null);
		EngineHost.Run(2f);
		Assert.False(Scenes.game.infoPanelObjects.gameIncompleteImages[0].activeSelf);
		EngineHost.Run(2f);
		Assert.Equal("MixerTruck", Scenes.game.playerRef.name);
		Assert.Equal(12f, w.wheelBarrowPlayer.transform.position.x);
		Assert.True(w.mixerCutscene.isPlaying && w.canCallWheelBarrowEmptyAgain);
		Assert.Equal(1, PlayerPrefs.GetInt("adss_pause"));
	}

	[Fact]
	public void wheelBarrowGivesTheNextObjectiveIgnoresASecondPressAndKeepsThePileWhenItLeaves()
	{
		load(() =>
		{
			Scenes.level();
			objectives();
		});
		GameObject next = vehicles.toActivateObjective[0], done = vehicles.toDeactivateObjective[0];
		vehiclesFuntionalityControllerScript.wheelBarrowFunctionality w = vehicles.wheelBarrowFunctionalityObjects;
		// A second press 1 s in changes nothing, and leaving the area midway keeps the second pile
		// in the barrow. numberOfTimesEmptied still reads 2, the objective is given, and the
		// player stays the wheelbarrow. A later press then restores control 7 and physics.
		vehicles.vehicleInExpectedArea(new[] { 2, 1 });
		vehicles.wheelBarrowStartOperation();
		EngineHost.Run(1f);
		vehicles.wheelBarrowStartOperation();
		vehicles.vehicleInExpectedArea(new[] { 2, 0 });
		EngineHost.Run(6f);
		Assert.False(w.crushPileOnGround[1].activeSelf);
		Assert.True(w.crushPileInWheelBarrow[1].activeSelf);
		Assert.Equal(2, w.numberOfTimesEmptied);
		Assert.True(next.activeSelf && !done.activeSelf && !done.GetComponent<bl_MiniMapItem>().enabled);
		Assert.Equal("WheelBarrow", Scenes.game.playerRef.name);
		vehicles.wheelBarrowStartOperation();
		EngineHost.Frame();
		Assert.True(Scenes.game.controls[7].activeSelf && !Scenes.game.playerRef.GetComponent<Rigidbody>().isKinematic);
	}
}
