/*
 * Handles the dump truck's tip buttons: rotateUp and rotateDown start coroutines that ease the
 * platform and its door toward a tipped or resting pose. The coroutines share the activateRotateUp
 * flag, so whichever direction was requested last makes the other loop stop on its next frame.
 * Both buttons raise a static event carrying the direction, and rotateUp also raises a one-time
 * button event that resets when the tutorial controller clears the list. Handlers on
 * tutorialController are attached in Awake and removed by delegateUnsubscriber.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class dumpTruckControllerScript : MonoBehaviour
{
    public delegate void dumperTruckButtonEventHandler();
    /// <summary>
    /// Static events are shared by every instance, and subscribers outside this class receive them.
    /// </summary>
    public static event dumperTruckButtonEventHandler dumperTruckButtonEventPublisher;

    public delegate void dumperTruckFunctionalityScriptEventHandler(bool rotationStatus);
    public static event dumperTruckFunctionalityScriptEventHandler dumperTruckFuntionalityScriptEventPublisher;

    [Header(" ----- Controller Objects -----")]
    public GameObject truckPlatform;
    public GameObject truckPlatformDoor;

    /// <summary>
    /// Read by both coroutine loops as their stop condition; true means tipping up, false means
    /// lowering.
    /// </summary>
    bool activateRotateUp;
    int canvasButtonValue;
    List<int> CanvasbuttonsPressed = new List<int>();

    void Awake()
    {
        tutorialController.emptyListEventPublisher += makingListEmpty;
        tutorialController.unsubscribeTutorialEventPublisher += delegateUnsubscriber;
    }

    public void rotateUp()
    {
        activateRotateUp = true;
        // Started by name so rotateDown can stop it by name; rotateUp does not stop
        // platformRotateDown, which ends by itself once this flag is true.
        StartCoroutine("platformRotateUp");

        if (dumperTruckFuntionalityScriptEventPublisher != null)
        {
            dumperTruckFuntionalityScriptEventPublisher(true);
        }

        // canvasButtonValue is never assigned in this class, so it stays 0 and the button event
        // fires only on the first rotateUp after each list clear.
        if (CanvasbuttonsPressed.Contains(canvasButtonValue))
        {

        }
        else
        {
            CanvasbuttonsPressed.Add(canvasButtonValue);

            if (dumperTruckButtonEventPublisher != null)
            {
                dumperTruckButtonEventPublisher();
            }
        }
    }

    public void rotateDown()
    {
        activateRotateUp = false;

        if (dumperTruckFuntionalityScriptEventPublisher != null)
        {
            dumperTruckFuntionalityScriptEventPublisher(false);
        }
        // Stopping by string only works because platformRotateUp was started by string.
        StopCoroutine("platformRotateUp");
        StartCoroutine("platformRotateDown");
    }

    IEnumerator platformRotateUp()
    {
        // DeltaAngle(0, x) maps eulerAngles.x from 0..360 into -180..180, so a tilt stored as 316
        // reads as -44 and ends the loop.
        while(Mathf.DeltaAngle(0, truckPlatform.transform.eulerAngles.x) > -44 && activateRotateUp)
        {
            // Each frame covers a fraction of the remaining gap. At 60 fps t is about 0.0083, so
            // motion slows toward -48 degrees until the loop ends at -44.
            truckPlatform.transform.localRotation = Quaternion.Lerp(truckPlatform.transform.localRotation, Quaternion.Euler(-48, 0, 0), Time.deltaTime * 0.5f);
            truckPlatformDoor.transform.localRotation = Quaternion.Lerp(truckPlatformDoor.transform.localRotation, Quaternion.Euler(90, 0, 0), Time.deltaTime * 0.5f);
            yield return null;
        }
    }

    IEnumerator platformRotateDown()
    {
        // Ends within a degree of rest, or as soon as rotateUp sets activateRotateUp again.
        while(Mathf.DeltaAngle(0, truckPlatform.transform.eulerAngles.x) < -1 && !activateRotateUp)
        {
            truckPlatform.transform.localRotation = Quaternion.Lerp(truckPlatform.transform.localRotation, Quaternion.identity, Time.deltaTime * 0.5f);
            truckPlatformDoor.transform.localRotation = Quaternion.Lerp(truckPlatformDoor.transform.localRotation, Quaternion.identity, Time.deltaTime * 0.5f);
            yield return null;
        }
    }

    public void makingListEmpty()
    {
        // Invoked through tutorialController's event; once cleared, the next rotateUp raises the
        // button event again.
        CanvasbuttonsPressed.Clear();
    }

    public void delegateUnsubscriber()
    {
        // Removes both handlers, including this method itself, so neither tutorial event reaches
        // this instance afterwards.
        tutorialController.emptyListEventPublisher -= makingListEmpty;
        tutorialController.unsubscribeTutorialEventPublisher -= delegateUnsubscriber;
    }

}
