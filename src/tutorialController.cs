using UnityEngine;

/// <summary>
/// Shows the tutorial's steps one at a time. A step ends once its number of vehicle buttons has been
/// used; the controllers are then told to count their buttons afresh.
/// </summary>
public class tutorialController : MonoBehaviour
{
	public delegate void emptyListEventHandler();
	public static event emptyListEventHandler emptyListEventPublisher;

	public delegate void unsubscribeTutorialEventHandler();
	public static event unsubscribeTutorialEventHandler unsubscribeTutorialEventPublisher;

	[System.Serializable]
	public class tutorialStep
	{
		public GameObject stepObject;

		public int buttonsToUse;
	}

	[Header(" --- Tutorial Steps --- ")]
	public tutorialStep[] tutorialSteps;

	int currentStep;
	int buttonsUsed;

	void Awake()
	{
		// Static events, so OnDestroy has to remove exactly these handlers again.
		excavatorControllerScript.excavatorButtonEventPublisher += buttonUsed;
		dumpTruckControllerScript.dumperTruckButtonEventPublisher += buttonUsed;
	}

	void Start()
	{
		for (int i = 0; i < tutorialSteps.Length; i++)
		{
			tutorialSteps[i].stepObject.SetActive(i == currentStep);
		}
	}

	/// <summary>
	/// Raised once for each button not yet used in this step.
	/// </summary>
	void buttonUsed()
	{
		buttonsUsed++;
		if (currentStep < tutorialSteps.Length && buttonsUsed >= tutorialSteps[currentStep].buttonsToUse)
		{
			tutorialSteps[currentStep].stepObject.SetActive(false);
			currentStep++;
			buttonsUsed = 0;
			if (currentStep < tutorialSteps.Length)
			{
				tutorialSteps[currentStep].stepObject.SetActive(true);
			}

			if (emptyListEventPublisher != null)
			{
				emptyListEventPublisher();
			}
		}
	}

	void OnDestroy()
	{
		excavatorControllerScript.excavatorButtonEventPublisher -= buttonUsed;
		dumpTruckControllerScript.dumperTruckButtonEventPublisher -= buttonUsed;

		if (unsubscribeTutorialEventPublisher != null)
		{
			unsubscribeTutorialEventPublisher();
		}
	}
}
