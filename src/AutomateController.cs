using UnityEngine;

/// <summary>
/// The automate button. It plays the animation of the trigger the vehicle last entered.
/// </summary>
public class AutomateController : MonoBehaviour
{
    public TriggerAnimChanger triggerSelected;

    public void automateButtonPressed()
    {
        triggerSelected.PlayAnimation();
    }
}
