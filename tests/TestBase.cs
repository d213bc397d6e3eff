using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The scripts share static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh engine: no objects, saved data, time, scenes or ads.</summary>
public abstract class TestBase
{
	protected TestBase()
	{
		EngineHost.Reset();
		Advertisement.ready = true;
		Advertisement.result = ShowResult.Finished;
		Advertisement.shown.Clear();
		FinalDestination.colliderCount = 0;
		excavatorCrushOperation.pilesCollisionCount = 0;
		vehiclesFuntionalityControllerScript.excavatorFunctionality.bucketIsFull = false;
	}

	/// <summary>Lists a scene at build index 1 and loads it.</summary>
	protected static void load(Action build)
	{
		EngineHost.AddScene(1, "Test", build);
		Application.LoadLevel(1);
	}

	protected static GameObject make(string name, Transform parent = null, bool active = true) => Scenes.make(name, parent, active);

	protected static GameObject collider(string tag, Transform parent = null)
	{
		GameObject go = make(tag, parent);
		go.tag = tag;
		go.AddComponent<Collider>();
		return go;
	}

	/// <summary>Delivers a trigger message as the engine's physics would.</summary>
	protected static void trigger(Component target, GameObject other, string message = "OnTriggerEnter")
	{
		target.gameObject.SendMessage(message, other.GetComponent<Collider>());
	}
}

/// <summary>Vehicles that the level scenes hold besides the example's wheelbarrow and mixer truck.</summary>
public static class Rigs
{
	static GameObject part(string name, Transform parent)
	{
		GameObject go = Scenes.make(name, parent);
		go.AddComponent<Rigidbody>();
		go.AddComponent<Renderer>().material = new Material { mainTexture = new Texture2D(1, 1) };
		return go;
	}

	public static excavatorControllerScript excavator(GameObject vehicle)
	{
		excavatorControllerScript digger = vehicle.AddComponent<excavatorControllerScript>();
		digger.player = vehicle;
		digger.toBeChangeWith = new Material();
		digger.excavatorBody = part("Body", vehicle.transform);
		digger.excavatorArm = part("Arm", digger.excavatorBody.transform);
		part("ArmMesh", digger.excavatorArm.transform);
		digger.excavatorForeArm = part("ForeArm", digger.excavatorArm.transform);
		digger.excavatorBucket = part("Bucket", digger.excavatorForeArm.transform);
		digger.excavatorTrack = part("Track", vehicle.transform);
		digger.excavatorBodyTorqueValue = 1f;
		digger.excavatorArmTorqueValue = 2f;
		digger.excavatorForeArmTorqueValue = 3f;
		digger.excavatorBucketTorqueValue = 4f;
		return digger;
	}

	public static dumpTruckControllerScript dumpTruck(GameObject vehicle)
	{
		dumpTruckControllerScript truck = vehicle.AddComponent<dumpTruckControllerScript>();
		truck.truckPlatform = Scenes.make("Platform", vehicle.transform);
		truck.truckPlatformDoor = Scenes.make("Door", truck.truckPlatform.transform);
		return truck;
	}
}
