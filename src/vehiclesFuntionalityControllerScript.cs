/*
 * Runs the unloading steps for a wheelbarrow, a dumper truck and an excavator, and advances level
 * objectives when a load is dropped. Awake subscribes handlers to static events on the vehicle
 * controller scripts, and deactivateDelagates removes them. vehicleInExpectedArea receives a
 * vehicle id and an in-area flag, and shows or hides that vehicle's dump buttons. The start and
 * rotation handlers freeze the player's Rigidbody, zero its speed and hide controls[7]. Coroutines
 * then swap load piles for ground piles, toggle particles, update the info panel and objectives,
 * and restore control. State shared between these steps is collisionStatus, objectiveNumber, the
 * per-vehicle fields and the static bucketIsFull.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class vehiclesFuntionalityControllerScript : MonoBehaviour
{
	/// <summary>
	/// Inspector references for the wheelbarrow plus its runtime state. numberOfTimesEmptied
	/// indexes crushPileOnGround, canCallWheelBarrowEmptyAgain gates wheelBarrowStartOperation, and
	/// chasisRotation keeps the chassis tilt coroutine running.
	/// </summary>
	[System.Serializable]
	public class wheelBarrowFunctionality
	{
		public GameObject[] crushPileInWheelBarrow;

		public GameObject[] crushPileOnGround;

		public GameObject wheelBarrowPlayer;

		public GameObject wheelBarrowChasis;

		public GameObject wheelBarrowPile;

		public GameObject wheelBarrowMakeEmptyButton;

		public GameObject wheelBarrowParticleSystem;

		public bool chasisRotation;

		/// <summary>
		/// Set to 1 while the lift button is held and 2 after release; wheelBarrowPileRotationUp
		/// keeps looping only while it is 1.
		/// </summary>
		public int wheelBarrowButtonPressedValue;

		/// <summary>
		/// Grows by 2 per emptying, so it always points at the next unused pair in
		/// crushPileOnGround.
		/// </summary>
		public int numberOfTimesEmptied;

		public bool makeChildOf;

		public GameObject makeChildOfGameObject;

		/// <summary>
		/// Cleared when an emptying starts. It is set again after the objective step, or when
		/// vehicleInExpectedArea reports the wheelbarrow left the area, so a second press cannot
		/// start overlapping coroutines.
		/// </summary>
		public bool canCallWheelBarrowEmptyAgain = true;

		public bool useDifferentObjectives = true;

		public bool isAnimationToPlay;

		public CinemaDirector.Cutscene mixerCutscene;

		public bool toChangePosition;

		public Transform toChangePositionWith;
	}

	/// <summary>
	/// crushPileInDumperTruck[i] is swapped for crushPileOnGroundDumperTruck[i] by index, so the
	/// ground array needs at least as many entries as the truck array.
	/// dumperTruckButtonPressedValue is 1 while raising and 2 while lowering.
	/// </summary>
	[System.Serializable]
	public class dumperTruckFuntionality
	{
		public GameObject[] crushPileInDumperTruck;

		public GameObject[] crushPileOnGroundDumperTruck;

		public GameObject[] dumperTruckControllerButtons;

		public GameObject dumperTruckPile;

		public GameObject dumperTruckParticleSystem;

		public int dumperTruckButtonPressedValue;

		public bool makeCrushPileOnGroundParentNull;

		public bool updateInfoPanel = false;
	}

	[System.Serializable]
	public class excavatorFunctionality
	{
		/// <summary>
		/// Static, so one value is shared by every instance; Start clears it and
		/// excavatorBucketRotationReady clears it when the bucket is emptied.
		/// </summary>
		public static bool bucketIsFull = false;

		public GameObject[] crushPileExcavatorToLift;

		public GameObject crushPileExcavatorBucket;

		public GameObject crushPileToInstantiate;

		public Transform crushPileInstantiationPoint;

		public GameObject excavatorParticleSystem;

		public GameObject excavatorButtonPressedValue;
	}

	/// <summary>
	/// The last in-area flag from vehicleInExpectedArea, 1 inside and 0 outside.
	/// wheelBarrowMakeItEmpty reads it before each drop, so leaving mid-emptying skips the
	/// remaining drop.
	/// </summary>
	public int collisionStatus;

	public GameControllerScript gameManager;

	[Header(" - WheelBarrow Functionality Objects - ")]
	public wheelBarrowFunctionality wheelBarrowFunctionalityObjects;

	[Header(" - Dumper Truck Functionality Objects - ")]
	public dumperTruckFuntionality dumperTruckFuntionalityObjects;

	[Header(" -- Excavator Functionality Objects --- ")]
	public excavatorFunctionality excavatorFunctionalityObjects;

	[Header(" --- level Specific Objects --- ")]
	public GameObject[] toActivateObjective;

	public GameObject[] toDeactivateObjective;

	/// <summary>
	/// Shared index into toActivateObjective and toDeactivateObjective for the wheelbarrow path; it
	/// advances once per finished emptying when useDifferentObjectives is set.
	/// </summary>
	private int objectiveNumber = 0;

	[Header(" --- Is Ads To Be Used --- ")]
	public bool isAdsToBeUsed = false;

	private bool eventSubcribed;

	// Start is called before the first frame update
	private void Start()
	{
		// Clears the ad-pause flag that the wheelbarrow's final objective step may set to 1.
		PlayerPrefs.SetInt("adss_pause", 0);
		// The shared excavator state is cleared too, so a load or crush hits left from an earlier play
		// do not carry into this one.
		excavatorFunctionality.bucketIsFull = false;
		excavatorCrushOperation.pilesCollisionCount = 0;
		gameManager = FindObjectOfType<GameControllerScript>();
	}

	/// <summary>
	/// Static events keep a reference to this instance until deactivateDelagates removes it.
	/// </summary>
	private void Awake()
	{
		GameControllerScript.deactivateAllDelegatesEventPublisher += deactivateDelagates;
		wheelBarrowFinalController.wheelBarrowButtonPublisher += wheelBarrowRotationStatus;
		dumpTruckControllerScript.dumperTruckFuntionalityScriptEventPublisher += dumperTruckRotationStatus;
		excavatorControllerScript.excavatorBucketControllerEventPublisher += excavatorBucketRotationReady;
		gameManager = FindObjectOfType<GameControllerScript>();
		eventSubcribed = true;
	}

	/// <summary>
	/// values[0] picks the vehicle: 2 is the wheelbarrow, 6 is the dumper truck, and the other
	/// listed cases do nothing. values[1] is the flag. For example, {2,1} shows the empty button
	/// and allows the chassis tilt, while {2,0} hides it, stops the tilt and re-arms the operation.
	/// At least two elements are required, and a flag other than 0 or 1 only updates
	/// collisionStatus.
	/// </summary>
	public void vehicleInExpectedArea(int[] values)
	{
		collisionStatus = values[1];
		switch (values[0])
		{
		case 0:
			break;
		case 1:
			break;
		case 2:
			if (values[1] == 1)
			{
				wheelBarrowFunctionalityObjects.wheelBarrowMakeEmptyButton.SetActive(true);
				wheelBarrowFunctionalityObjects.chasisRotation = true;
			}
			else if (values[1] == 0)
			{
				wheelBarrowFunctionalityObjects.wheelBarrowMakeEmptyButton.SetActive(false);
				wheelBarrowFunctionalityObjects.chasisRotation = false;
				wheelBarrowFunctionalityObjects.canCallWheelBarrowEmptyAgain = true;
			}
			break;
		case 3:
			break;
		case 4:
			break;
		case 5:
			break;
		case 6:
			if (values[1] == 1)
			{
				// Both indices are read, so dumperTruckControllerButtons needs at least two
				// entries.
				dumperTruckFuntionalityObjects.dumperTruckControllerButtons[0].SetActive(true);
				dumperTruckFuntionalityObjects.dumperTruckControllerButtons[1].SetActive(true);
			}
			else if (values[1] == 0)
			{
				dumperTruckFuntionalityObjects.dumperTruckControllerButtons[0].SetActive(false);
				dumperTruckFuntionalityObjects.dumperTruckControllerButtons[1].SetActive(false);
			}
			break;
		}
	}

	/// <summary>
	/// Handler for wheelBarrowButtonPublisher. true starts lifting the pile toward an x of -100.
	/// false snaps it back to -90, and the value 2 makes a running lift exit at its next loop
	/// check.
	/// </summary>
	public void wheelBarrowRotationStatus(bool rotationStatus)
	{
		if (rotationStatus)
		{
			wheelBarrowFunctionalityObjects.wheelBarrowButtonPressedValue = 1;
			StartCoroutine(wheelBarrowPileRotationUp());
		}
		else
		{
			wheelBarrowFunctionalityObjects.wheelBarrowButtonPressedValue = 2;
			wheelBarrowFunctionalityObjects.wheelBarrowPile.transform.localEulerAngles = new Vector3(-90f, 180f, 0f);
		}
	}

	/// <summary>
	/// Each frame eases the local rotation toward Euler(-100,180,0) at 3 times deltaTime. The loop
	/// ends when the reported x angle is no longer above 101, or the button value is no longer 1.
	/// </summary>
	private IEnumerator wheelBarrowPileRotationUp()
	{
		print("-------- pile rotation ----------");
		while (wheelBarrowFunctionalityObjects.wheelBarrowPile.transform.localEulerAngles.x > 101f && wheelBarrowFunctionalityObjects.wheelBarrowButtonPressedValue == 1)
		{
			wheelBarrowFunctionalityObjects.wheelBarrowPile.transform.localRotation = Quaternion.Lerp(wheelBarrowFunctionalityObjects.wheelBarrowPile.transform.localRotation, Quaternion.Euler(-100f, 180f, 0f), Time.deltaTime * 3f);
			yield return null;
		}
	}

	private IEnumerator wheelBarrowMakeItEmpty()
	{
		// Needs two unused ground piles. With 4 piles, emptyings at 0 and 2 pass (1 < 4, 3 < 4),
		// but at 4 no pile drops.
		if (wheelBarrowFunctionalityObjects.numberOfTimesEmptied + 1 < wheelBarrowFunctionalityObjects.crushPileOnGround.Length)
		{
			wheelBarrowFunctionalityObjects.wheelBarrowParticleSystem.SetActive(true);
			// If the wheelbarrow has left the area, this drop is skipped and its pile stays shown.
			// numberOfTimesEmptied still advances by 2 below.
			if (collisionStatus == 1)
			{
				wheelBarrowFunctionalityObjects.crushPileInWheelBarrow[0].SetActive(false);
				wheelBarrowFunctionalityObjects.crushPileOnGround[wheelBarrowFunctionalityObjects.numberOfTimesEmptied].SetActive(true);
				// When makeChildOf is set, the dropped pile moves with makeChildOfGameObject;
				// otherwise it is detached to the scene root.
				if (wheelBarrowFunctionalityObjects.makeChildOf)
				{
					wheelBarrowFunctionalityObjects.crushPileOnGround[wheelBarrowFunctionalityObjects.numberOfTimesEmptied].transform.parent = wheelBarrowFunctionalityObjects.makeChildOfGameObject.transform;
				}
				else
				{
					wheelBarrowFunctionalityObjects.crushPileOnGround[wheelBarrowFunctionalityObjects.numberOfTimesEmptied].transform.parent = null;
				}
			}
			yield return new WaitForSeconds(2f);
			if (collisionStatus == 1)
			{
				wheelBarrowFunctionalityObjects.crushPileInWheelBarrow[1].SetActive(false);
				wheelBarrowFunctionalityObjects.crushPileOnGround[wheelBarrowFunctionalityObjects.numberOfTimesEmptied + 1].SetActive(true);
				if (wheelBarrowFunctionalityObjects.makeChildOf)
				{
					wheelBarrowFunctionalityObjects.crushPileOnGround[wheelBarrowFunctionalityObjects.numberOfTimesEmptied + 1].transform.parent = wheelBarrowFunctionalityObjects.makeChildOfGameObject.transform;
				}
				else
				{
					wheelBarrowFunctionalityObjects.crushPileOnGround[wheelBarrowFunctionalityObjects.numberOfTimesEmptied + 1].transform.parent = null;
				}
			}
			yield return new WaitForSeconds(2f);
			wheelBarrowFunctionalityObjects.wheelBarrowParticleSystem.SetActive(false);
			wheelBarrowFunctionalityObjects.numberOfTimesEmptied += 2;
			FindObjectOfType<GameControllerScript>().updateInfoPanel();
			FindObjectOfType<GameControllerScript>().infoPanelActivationObjectiveComplete();
			if (wheelBarrowFunctionalityObjects.useDifferentObjectives)
			{
				print(" ----------- over here ----------- ");
				yield return new WaitForSeconds(2f);
				// Example with two objectives and six ground piles: the first emptying activates
				// entry 0 and the second activates entry 1. On the third, objectiveNumber is 2,
				// equal to Length, so control passes to changingPlayer and the optional
				// reposition, cutscene and ad pause.
				if (objectiveNumber < toActivateObjective.Length)
				{
					print(" ----------- toActivateObjective ----------- ");
					toActivateObjective[objectiveNumber].SetActive(true);
				}
				else
				{
					FindObjectOfType<GameControllerScript>().changingPlayer();
					if (wheelBarrowFunctionalityObjects.toChangePosition)
					{
						wheelBarrowFunctionalityObjects.wheelBarrowPlayer.transform.position = wheelBarrowFunctionalityObjects.toChangePositionWith.position;
					}
					if (wheelBarrowFunctionalityObjects.isAnimationToPlay)
					{
						wheelBarrowFunctionalityObjects.mixerCutscene.Play();
					}
					// The ad-pause flag is only raised when ads are enabled and neither the
					// adsRemoved nor the Premium pref equals 1.
					if (isAdsToBeUsed && PlayerPrefs.GetInt("adsRemoved") != 1 && PlayerPrefs.GetInt("Premium") != 1)
					{
						PlayerPrefs.SetInt("adss_pause", 1);
					}
				}
				if (objectiveNumber < toDeactivateObjective.Length)
				{
					print(" ----------- toDeactivateObjective ----------- ");
					// Each entry reached here needs a bl_MiniMapItem; dumperTruckEmpty instead
					// checks for it first.
					toDeactivateObjective[objectiveNumber].GetComponent<bl_MiniMapItem>().HideItem();
					toDeactivateObjective[objectiveNumber].SetActive(false);
				}
				// Resets the chassis tilt and re-arms the button so a later arrival in the area
				// can start the next emptying.
				wheelBarrowFunctionalityObjects.wheelBarrowChasis.transform.localEulerAngles = new Vector3(7f, 0f, 0f);
				wheelBarrowFunctionalityObjects.wheelBarrowMakeEmptyButton.SetActive(false);
				wheelBarrowFunctionalityObjects.chasisRotation = false;
				wheelBarrowFunctionalityObjects.canCallWheelBarrowEmptyAgain = true;
				objectiveNumber++;
			}
		}
		yield return null;
		// Undoes the freeze applied in wheelBarrowStartOperation, also when no pile was left to drop.
		gameManager.controls[7].SetActive(true);
		gameManager.playerRef.GetComponent<Rigidbody>().isKinematic = false;
	}

	/// <summary>
	/// Starting below 10, the angle eases toward 9 and stays under the limit. The loop therefore
	/// runs until chasisRotation is cleared by leaving the area or by the objective step, and then
	/// the chassis snaps to 7 degrees.
	/// </summary>
	private IEnumerator wheelBarrowChasisRotation()
	{
		while (wheelBarrowFunctionalityObjects.wheelBarrowChasis.transform.localEulerAngles.x < 10f && wheelBarrowFunctionalityObjects.chasisRotation)
		{
			wheelBarrowFunctionalityObjects.wheelBarrowChasis.transform.localRotation = Quaternion.Lerp(wheelBarrowFunctionalityObjects.wheelBarrowChasis.transform.localRotation, Quaternion.Euler(9f, 0f, 0f), Time.deltaTime * 3f);
			yield return null;
		}
		wheelBarrowFunctionalityObjects.wheelBarrowChasis.transform.localEulerAngles = new Vector3(7f, 0f, 0f);
	}

	/// <summary>
	/// The guard keeps a second press from starting another pair of coroutines. The player stays
	/// frozen, with controls[7] and the button hidden, until wheelBarrowMakeItEmpty restores
	/// control at its end.
	/// </summary>
	public void wheelBarrowStartOperation()
	{
		if (wheelBarrowFunctionalityObjects.canCallWheelBarrowEmptyAgain)
		{
			StartCoroutine(wheelBarrowMakeItEmpty());
			StartCoroutine(wheelBarrowChasisRotation());
			wheelBarrowFunctionalityObjects.canCallWheelBarrowEmptyAgain = false;
			gameManager.playerRef.GetComponent<Rigidbody>().isKinematic = true;
			gameManager.playerRef.GetComponent<RCC_CarControllerV3>().speed = 0f;
			gameManager.controls[7].SetActive(false);
			wheelBarrowFunctionalityObjects.wheelBarrowMakeEmptyButton.SetActive(false);
		}
	}

	/// <summary>
	/// Handler for the dumper truck event. Coroutines are started by name so StopCoroutine by name
	/// can end them on release. Releasing mid-way leaves the remaining piles in the truck, and the
	/// next press restarts dumperTruckEmpty from index 0.
	/// </summary>
	public void dumperTruckRotationStatus(bool rotationStatus)
	{
		if (rotationStatus)
		{
			dumperTruckFuntionalityObjects.dumperTruckButtonPressedValue = 1;
			StartCoroutine("platformRotateUp");
			StartCoroutine("dumperTruckEmpty");
			gameManager.playerRef.GetComponent<Rigidbody>().isKinematic = true;
			gameManager.playerRef.GetComponent<RCC_CarControllerV3>().speed = 0f;
			gameManager.controls[7].SetActive(false);
		}
		else
		{
			dumperTruckFuntionalityObjects.dumperTruckButtonPressedValue = 2;
			StopCoroutine("platformRotateUp");
			StartCoroutine("platformRotateDown");
			StopCoroutine("dumperTruckEmpty");
			dumperTruckFuntionalityObjects.dumperTruckParticleSystem.SetActive(false);
			gameManager.playerRef.GetComponent<Rigidbody>().isKinematic = false;
			gameManager.controls[7].SetActive(true);
		}
	}

	/// <summary>
	/// Eases the bed toward Euler(-138,0,-180) at half of deltaTime per frame until the button
	/// value leaves 1 or dumperTruckRotationStatus stops it by name.
	/// </summary>
	private IEnumerator platformRotateUp()
	{
		while (dumperTruckFuntionalityObjects.dumperTruckPile.transform.eulerAngles.x > -134f && dumperTruckFuntionalityObjects.dumperTruckButtonPressedValue == 1)
		{
			dumperTruckFuntionalityObjects.dumperTruckPile.transform.localRotation = Quaternion.Lerp(dumperTruckFuntionalityObjects.dumperTruckPile.transform.localRotation, Quaternion.Euler(-138f, 0f, -180f), Time.deltaTime * 0.5f);
			yield return null;
		}
	}

	/// <summary>
	/// Eases the bed back toward Euler(-90,0,-180). A new press sets the value to 1, which ends
	/// this loop at its next check.
	/// </summary>
	private IEnumerator platformRotateDown()
	{
		while (dumperTruckFuntionalityObjects.dumperTruckPile.transform.eulerAngles.x - 360f < 1f && dumperTruckFuntionalityObjects.dumperTruckButtonPressedValue != 1)
		{
			dumperTruckFuntionalityObjects.dumperTruckPile.transform.localRotation = Quaternion.Lerp(dumperTruckFuntionalityObjects.dumperTruckPile.transform.localRotation, Quaternion.Euler(-90f, 0f, -180f), Time.deltaTime * 0.5f);
			yield return null;
		}
	}

	/// <summary>
	/// For each pile it waits 2 s, swaps the truck pile for the matching ground pile, then waits 1
	/// s. For example, three piles swap at 2, 5 and 8 s and the coroutine finishes at 11 s. The
	/// particles, objectives, info panel and player freeze are then reset.
	/// </summary>
	private IEnumerator dumperTruckEmpty()
	{
		dumperTruckFuntionalityObjects.dumperTruckParticleSystem.SetActive(true);
		int numberOfElements = dumperTruckFuntionalityObjects.crushPileInDumperTruck.Length;
		int i = 0;
		while (i < numberOfElements)
		{
			yield return new WaitForSeconds(2f);
			dumperTruckFuntionalityObjects.crushPileInDumperTruck[i].SetActive(false);
			dumperTruckFuntionalityObjects.crushPileOnGroundDumperTruck[i].SetActive(true);
			if (dumperTruckFuntionalityObjects.makeCrushPileOnGroundParentNull)
			{
				dumperTruckFuntionalityObjects.crushPileOnGroundDumperTruck[i].transform.parent = null;
			}
			i++;
			yield return new WaitForSeconds(1f);
		}
		yield return new WaitForSeconds(2f);
		dumperTruckFuntionalityObjects.dumperTruckParticleSystem.SetActive(false);
		// Unlike the wheelbarrow path, every objective is toggled at once. The minimap marker is
		// hidden only where the component exists.
		for (int j = 0; j < toDeactivateObjective.Length; j++)
		{
			if (toDeactivateObjective[j].GetComponent<bl_MiniMapItem>() != null)
			{
				toDeactivateObjective[j].GetComponent<bl_MiniMapItem>().HideItem();
				toDeactivateObjective[j].SetActive(false);
			}
			else
			{
				toDeactivateObjective[j].SetActive(false);
			}
		}
		for (int k = 0; k < toActivateObjective.Length; k++)
		{
			toActivateObjective[k].SetActive(true);
		}
		if (dumperTruckFuntionalityObjects.updateInfoPanel)
		{
			gameManager.updateInfoPanel();
			gameManager.infoPanelActivationObjectiveComplete();
		}
		gameManager.playerRef.GetComponent<Rigidbody>().isKinematic = false;
		gameManager.controls[7].SetActive(true);
		yield return null;
	}

	/// <summary>
	/// Empties without tilting the bed. Because this coroutine is started by reference,
	/// StopCoroutine("dumperTruckEmpty") in dumperTruckRotationStatus does not end it.
	/// </summary>
	public void dumperTruckStartOperation()
	{
		StartCoroutine(dumperTruckEmpty());
		gameManager.playerRef.GetComponent<Rigidbody>().isKinematic = true;
		gameManager.playerRef.GetComponent<RCC_CarControllerV3>().speed = 0f;
		gameManager.controls[7].SetActive(false);
	}

	/// <summary>
	/// Handler for the excavator event. A visible bucket pile is replaced by a fresh copy at the
	/// instantiation point and the bucket is marked empty; with an empty bucket, nothing happens.
	/// </summary>
	public void excavatorBucketRotationReady()
	{
		if (excavatorFunctionalityObjects.crushPileExcavatorBucket.activeSelf)
		{
			Instantiate(excavatorFunctionalityObjects.crushPileToInstantiate, excavatorFunctionalityObjects.crushPileInstantiationPoint.position, excavatorFunctionalityObjects.crushPileInstantiationPoint.rotation);
			excavatorFunctionalityObjects.crushPileExcavatorBucket.SetActive(false);
			excavatorFunctionality.bucketIsFull = false;
		}
	}

	/// <summary>
	/// Toggles every objective at once without hiding minimap markers, then updates the info panel.
	/// </summary>
	public void taskCompleted()
	{
		for (int i = 0; i < toActivateObjective.Length; i++)
		{
			toActivateObjective[i].SetActive(true);
		}
		for (int j = 0; j < toDeactivateObjective.Length; j++)
		{
			toDeactivateObjective[j].SetActive(false);
		}
		gameManager.updateInfoPanel();
		gameManager.infoPanelActivationObjectiveComplete();
	}

	// Update is called once per frame
	private void Update()
	{
	}

	/// <summary>
	/// Removes the same four subscriptions that Awake adds, including this handler itself. In C#,
	/// removing a handler that is not subscribed has no effect, so repeated calls are harmless.
	/// </summary>
	public void deactivateDelagates()
	{
		GameControllerScript.deactivateAllDelegatesEventPublisher -= deactivateDelagates;
		wheelBarrowFinalController.wheelBarrowButtonPublisher -= wheelBarrowRotationStatus;
		dumpTruckControllerScript.dumperTruckFuntionalityScriptEventPublisher -= dumperTruckRotationStatus;
		excavatorControllerScript.excavatorBucketControllerEventPublisher -= excavatorBucketRotationReady;
	}

	/// <summary>
	/// Repeats the lookup from Awake and Start. FindObjectOfType returns null when no active
	/// GameControllerScript exists, which leaves gameManager null.
	/// </summary>
	public void GetGameManagerLater()
	{
		gameManager = FindObjectOfType<GameControllerScript>();
	}
}
