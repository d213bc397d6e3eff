using UnityEngine;

/// <summary>
/// Runs the level: the info panel, the on-screen controls and which vehicle the player controls. It
/// publishes static events for the engine start and for leaving the level.
/// </summary>
public class GameControllerScript : MonoBehaviour
{
	public delegate void deactivateAllDelegatesEventHandler();
	public static event deactivateAllDelegatesEventHandler deactivateAllDelegatesEventPublisher;

	public delegate void engineHasStartedEventHandler();
	public static event engineHasStartedEventHandler engineHasStartedPublisher;

	[System.Serializable]
	public class infoPanelElements
	{
		public GameObject infoPanel;

		/// <summary>
		/// One image for each task still to do; a task ticked off hides its image.
		/// </summary>
		public GameObject[] gameIncompleteImages;
	}

	[Header(" --- Info Panel Objects --- ")]
	public infoPanelElements infoPanelObjects;

	[Header(" --- On Screen Controls --- ")]
	public GameObject[] controls;

	[Header(" --- Level Vehicles In Order Of Use --- ")]
	public GameObject[] vehicles;

	/// <summary>
	/// The vehicle in control, the one tagged Player.
	/// </summary>
	public GameObject playerRef;

	/// <summary>
	/// Hides the first image still shown, ticking off one task.
	/// </summary>
	public void updateInfoPanel()
	{
		for (int i = 0; i < infoPanelObjects.gameIncompleteImages.Length; i++)
		{
			if (infoPanelObjects.gameIncompleteImages[i].activeSelf)
			{
				infoPanelObjects.gameIncompleteImages[i].SetActive(false);
				break;
			}
		}
	}

	public void infoPanelActivationObjectiveComplete()
	{
		infoPanelObjects.infoPanel.SetActive(true);
	}

	/// <summary>
	/// Hands control, and the Player tag, to the next vehicle in order.
	/// </summary>
	public void changingPlayer()
	{
		int next = System.Array.IndexOf(vehicles, playerRef) + 1;
		playerRef.tag = "Untagged";
		playerRef = vehicles[next];
		playerRef.tag = "Player";
	}

	/// <summary>
	/// Called by the engine start button.
	/// </summary>
	public void engineStarted()
	{
		if (engineHasStartedPublisher != null)
		{
			engineHasStartedPublisher();
		}
	}

	void OnDestroy()
	{
		// Leaving the level lets every script drop its static subscriptions.
		if (deactivateAllDelegatesEventPublisher != null)
		{
			deactivateAllDelegatesEventPublisher();
		}
	}
}
