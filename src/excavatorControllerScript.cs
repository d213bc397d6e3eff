/*
 * Moves an excavator's body, arm, forearm and bucket by adding physics torque while a UI button is
 * held. startRotating records the button value (1–8) and swaps that part's material for a
 * highlight material. FixedUpdate then unfreezes the parts, frees the chosen axis, freezes the
 * rest and adds torque each physics step, but only while the vehicle's RCC speed is below 5.
 * stopRotating restores the material, raises a once-per-value button event and re-arms the bucket
 * event. Two checks repeating every second freeze and sleep the parts when no button is held, and
 * make them kinematic whenever gas or brake is pressed; FixedUpdate also scrolls the track texture
 * while moving.
 */
using System.Collections.Generic;
using UnityEngine;

public class excavatorControllerScript : MonoBehaviour {

    public delegate void excavatorButtonEventHandler();

    /// <summary>
    /// Raised from stopRotating the first time each button value is released after the pressed list
    /// is cleared.
    /// </summary>
    public static event excavatorButtonEventHandler excavatorButtonEventPublisher;

    public delegate void excavatorBucketControllerEventHandler();

    /// <summary>
    /// Raised from case 5 at most once per press, when the bucket tilts past -20 degrees.
    /// </summary>
    public static event excavatorBucketControllerEventHandler excavatorBucketControllerEventPublisher;

    /// <summary>
    /// 1 and 2 turn the body, 3 and 4 the arm, 5 and 6 the bucket, 7 and 8 the forearm; 0 before
    /// any press matches no case.
    /// </summary>
    int canvasButtonValue;
    bool playerNeedsRotation;

    public GameObject player;

    [Header(" ----- Controller Objects ------ ")]
    public GameObject excavatorBody;
    public GameObject excavatorArm;
    public GameObject excavatorForeArm;
    public GameObject excavatorBucket;

    [Header(" ----- Torque Values ---------- ")]
    public float excavatorBodyTorqueValue;
    public float excavatorArmTorqueValue;
    public float excavatorForeArmTorqueValue;
    public float excavatorBucketTorqueValue;

    [Header(" - Excavator Track as Wheels -- ")]
    public GameObject excavatorTrack;
    /// <summary>
    /// Keeps the last non-zero direction sign, so with direction 0 the track keeps scrolling the
    /// way it last went.
    /// </summary>
    bool isForwardMoving;

    [Header("- Material To Be Changed With - ")]
    public Material toBeChangeWith;
    /// <summary>
    /// Single slot for the highlighted part's own material, so only one part can be highlighted at
    /// a time and startRotating restores it before switching.
    /// </summary>
    Material tempMaterial;

    Rigidbody excavatorBodyRigidBody, excavatorArmRigidBody, excavatorForeArmRigidBody, excavatorBucketRigidBody;

    List<int> CanvasbuttonsPressed = new List<int>();
    /// <summary>
    /// Never holds more than one value: the button whose part was last highlighted.
    /// </summary>
    List<int> materialsChangedList = new List<int>();

    /// <summary>
    /// Set by collisionTookPlace; 1 leaves the forearm free to swing while the arm moves in cases 3
    /// and 4.
    /// </summary>
    int collisionValue;
    /// <summary>
    /// Latches the bucket event so it fires once per press; stopRotating sets it back to true.
    /// </summary>
    bool bucketControllerDelegateCallOnce = true;

    void Awake()
    {
        tutorialController.emptyListEventPublisher += makingListEmpty;
        tutorialController.unsubscribeTutorialEventPublisher += delegateUnsubscriber;

        // Gives the highlight material its _Outline value once, before any part is swapped to it.
        toBeChangeWith.SetFloat("_Outline", 0.002f);
    }

    void Start()
    {
        playerNeedsRotation = false;
        excavatorBodyRigidBody = excavatorBody.GetComponent<Rigidbody>();
        excavatorArmRigidBody = excavatorArm.GetComponent<Rigidbody>();
        excavatorForeArmRigidBody = excavatorForeArm.GetComponent<Rigidbody>();
        excavatorBucketRigidBody = excavatorBucket.GetComponent<Rigidbody>();

        // Both checks start after 5 seconds and repeat every second, so a released part is frozen
        // up to about a second later, not at once.
        InvokeRepeating("checkingPlayerStatus", 5f, 1f);
        InvokeRepeating("vehicleSpeed", 5f, 1f);
    }

    void FixedUpdate()
    {
        // Torque is applied only while a button is held and the vehicle is nearly stopped; above
        // speed 5 the parts keep whatever state the repeating checks left.
        if(playerNeedsRotation && player.GetComponent<RCC_CarControllerV3>().speed<5)
        {

            // vehicleSpeed may have made the parts kinematic and checkingPlayerStatus may have
            // slept them; kinematic bodies ignore forces, so both are undone before torque is
            // added.
            excavatorBodyRigidBody.isKinematic = false;
            excavatorArmRigidBody.isKinematic = false;
            excavatorForeArmRigidBody.isKinematic = false;
            excavatorBucketRigidBody.isKinematic = false;

            excavatorBodyRigidBody.WakeUp();
            excavatorArmRigidBody.WakeUp();
            excavatorForeArmRigidBody.WakeUp();
            excavatorBucketRigidBody.WakeUp();

            switch (canvasButtonValue)
            {
                case 1:

                    // Freezing X on the other three parts keeps them from swinging while the body
                    // yaws.
                    excavatorArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorForeArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorBucketRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;

                    excavatorBodyRigidBody.constraints = RigidbodyConstraints.None;
                    // Body torque is 20 times the Inspector value, negative Y for case 1 and
                    // positive for case 2.
                    excavatorBodyRigidBody.AddRelativeTorque(0, -excavatorBodyTorqueValue * 20, 0);
                    break;

                case 2:

                    excavatorArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorForeArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorBucketRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;

                    excavatorBodyRigidBody.constraints = RigidbodyConstraints.None;
                    excavatorBodyRigidBody.AddRelativeTorque(0, excavatorBodyTorqueValue * 20, 0);
                    break;

                case 3:

                    // Cases 3 to 8 lock body yaw so the turret stays put while the arm parts move.
                    excavatorBodyRigidBody.constraints = RigidbodyConstraints.FreezeRotationY;

                    if (collisionValue == 1)
                    {
                        excavatorForeArmRigidBody.constraints = RigidbodyConstraints.None;
                    }
                    else
                    {
                        excavatorForeArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    }

                    excavatorBucketRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorArmRigidBody.constraints = RigidbodyConstraints.None;
                    excavatorArmRigidBody.AddRelativeTorque(-excavatorArmTorqueValue, 0, 0);
                    break;

                case 4:

                    excavatorBodyRigidBody.constraints = RigidbodyConstraints.FreezeRotationY;

                    if (collisionValue == 1)
                    {
                        excavatorForeArmRigidBody.constraints = RigidbodyConstraints.None;
                    }
                    else
                    {
                        excavatorForeArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    }
                    excavatorBucketRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorArmRigidBody.constraints = RigidbodyConstraints.None;
                    excavatorArmRigidBody.AddRelativeTorque(excavatorArmTorqueValue, 0, 0);
                    break;

                case 5:

                    excavatorBodyRigidBody.constraints = RigidbodyConstraints.FreezeRotationY;
                    excavatorArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorForeArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorBucketRigidBody.constraints = RigidbodyConstraints.None;

                    excavatorBucketRigidBody.AddRelativeTorque(-excavatorBucketTorqueValue, 0, 0);

                    // localEulerAngles.x runs 0..360, so values above 180 minus 360 give the
                    // signed tilt: 335 becomes -25 and fires the event, 345 becomes -15 and does
                    // not.
                    if(excavatorBucket.transform.localEulerAngles.x > 180)
                    {
                        if(excavatorBucket.transform.localEulerAngles.x - 360 < -20 && bucketControllerDelegateCallOnce)
                        {
                            if(excavatorBucketControllerEventPublisher !=null)
                            {
                                excavatorBucketControllerEventPublisher();
                            }
                            // Cleared even with no subscribers, so a press that tilts past -20
                            // uses up the event either way.
                            bucketControllerDelegateCallOnce = false;
                        }
                    }
                    break;

                case 6:

                    excavatorBodyRigidBody.constraints = RigidbodyConstraints.FreezeRotationY;
                    excavatorArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorForeArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorBucketRigidBody.constraints = RigidbodyConstraints.None;

                    excavatorBucketRigidBody.AddRelativeTorque(excavatorBucketTorqueValue, 0, 0);
                    break;

                case 7: //foreArm up

                    excavatorBodyRigidBody.constraints = RigidbodyConstraints.FreezeRotationY;
                    excavatorArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorBucketRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorForeArmRigidBody.constraints = RigidbodyConstraints.None;

                    excavatorForeArmRigidBody.AddRelativeTorque(excavatorForeArmTorqueValue, 0, 0);
                    break;

                case 8: // foreArm Down

                    excavatorBodyRigidBody.constraints = RigidbodyConstraints.FreezeRotationY;
                    excavatorArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorBucketRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
                    excavatorForeArmRigidBody.constraints = RigidbodyConstraints.None;

                    excavatorForeArmRigidBody.AddRelativeTorque(-excavatorForeArmTorqueValue, 0, 0);
                    break;
            }
        }

        // Track scrolling depends only on speed above 2, not on any button being held.
        if (player.GetComponent<RCC_CarControllerV3>().speed > 2)
        {

            if (player.GetComponent<RCC_CarControllerV3>().direction > 0)
            {
                isForwardMoving = true;
                
            }
            else if (player.GetComponent<RCC_CarControllerV3>().direction < 0)
            {
                isForwardMoving = false;
            }


            if (isForwardMoving)
            {
                // Each physics step shifts the texture's V offset by 0.01, downward when moving
                // forward; at the default 0.02 s fixed step that is 0.5 UV per second.
                excavatorTrack.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, excavatorTrack.GetComponent<Renderer>().material.mainTextureOffset.y - 0.01f);
            }
            else
            {
                excavatorTrack.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, excavatorTrack.GetComponent<Renderer>().material.mainTextureOffset.y + 0.01f);
            }
        }
    }

    void vehicleSpeed()
    {
        // Any gas or brake input makes all four parts kinematic; FixedUpdate undoes this only
        // while a button is held and speed is below 5.
        if(player.GetComponent<RCC_CarControllerV3>().gasInput>0|| player.GetComponent<RCC_CarControllerV3>().brakeInput > 0)
        {
            excavatorBodyRigidBody.isKinematic = true;
            excavatorArmRigidBody.isKinematic = true;
            excavatorForeArmRigidBody.isKinematic = true;
            excavatorBucketRigidBody.isKinematic = true;
        }
    }

    public void startRotating(int value)
    {
        // Restoring must happen before canvasButtonValue is overwritten, since changeMaterialToOld
        // picks the part from the old value.
        if (materialsChangedList.Count == 0)
        {
            materialsChangedList.Add(value);
        }
        else
        {
            changeMaterialToOld();
            materialsChangedList.Clear();
            materialsChangedList.Add(value);
        }

        // Must be set before changeMaterialToNew, which chooses the part from this value.
        canvasButtonValue = value;
        playerNeedsRotation = true;
        changeMaterialToNew();
    }

    public void stopRotating()
    {
        playerNeedsRotation = false;
        // canvasButtonValue still holds the released button here; materialsChangedList keeps its
        // value, so the next startRotating restores the same part again before switching.
        changeMaterialToOld();
        
        // Raises the event only for a value not yet in the list; pressing button 3 twice raises it
        // once until the list is cleared.
        if (CanvasbuttonsPressed.Contains(canvasButtonValue))
        {

        }
        else
        {
            CanvasbuttonsPressed.Add(canvasButtonValue);

            if (excavatorButtonEventPublisher != null)
            {
                excavatorButtonEventPublisher();
            }
        }

        bucketControllerDelegateCallOnce = true;

    }

    void changeMaterialToNew()
    {
        switch (canvasButtonValue)
        {
            case 1:
                // The part's material is saved first, then its texture is copied onto the
                // highlight so the part keeps its look with the outline added; the one highlight
                // material is reused for every part.
                tempMaterial = excavatorBody.GetComponent<Renderer>().material;

                toBeChangeWith.mainTexture = excavatorBody.GetComponent<Renderer>().material.mainTexture;
                excavatorBody.GetComponent<Renderer>().material = toBeChangeWith;
                break;

            case 2:
                tempMaterial = excavatorBody.GetComponent<Renderer>().material;

                toBeChangeWith.mainTexture = excavatorBody.GetComponent<Renderer>().material.mainTexture;
                excavatorBody.GetComponent<Renderer>().material = toBeChangeWith;
                break;

            case 3:
                // The arm is drawn by its first child's renderer, not by the arm object itself.
                tempMaterial = excavatorArm.transform.GetChild(0).GetComponent<Renderer>().material;

                toBeChangeWith.mainTexture = excavatorArm.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture;
                excavatorArm.transform.GetChild(0).GetComponent<Renderer>().material = toBeChangeWith;
                break;

            case 4:
                tempMaterial = excavatorArm.transform.GetChild(0).GetComponent<Renderer>().material;

                toBeChangeWith.mainTexture = excavatorArm.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture;
                excavatorArm.transform.GetChild(0).GetComponent<Renderer>().material = toBeChangeWith;
                break;

            case 5:
                tempMaterial = excavatorBucket.GetComponent<Renderer>().material;

                toBeChangeWith.mainTexture = excavatorBucket.GetComponent<Renderer>().material.mainTexture;
                excavatorBucket.GetComponent<Renderer>().material = toBeChangeWith;
                break;

            case 6:
                tempMaterial = excavatorBucket.GetComponent<Renderer>().material;

                toBeChangeWith.mainTexture = excavatorBucket.GetComponent<Renderer>().material.mainTexture;
                excavatorBucket.GetComponent<Renderer>().material = toBeChangeWith;
                break;

            case 7:
                tempMaterial = excavatorForeArm.GetComponent<Renderer>().material;

                toBeChangeWith.mainTexture = excavatorForeArm.GetComponent<Renderer>().material.mainTexture;
                excavatorForeArm.GetComponent<Renderer>().material = toBeChangeWith;
                break;

            case 8:
                tempMaterial = excavatorForeArm.GetComponent<Renderer>().material;

                toBeChangeWith.mainTexture = excavatorForeArm.GetComponent<Renderer>().material.mainTexture;
                excavatorForeArm.GetComponent<Renderer>().material = toBeChangeWith;
                break;
        }
    }

    void changeMaterialToOld()
    {
        // Puts tempMaterial back on the part for the current value; with 0 nothing changes.
        switch (canvasButtonValue)
        {
            case 1:
                excavatorBody.GetComponent<Renderer>().material = tempMaterial;
                break;

            case 2:
                excavatorBody.GetComponent<Renderer>().material = tempMaterial;
                break;

            case 3:
                excavatorArm.transform.GetChild(0).GetComponent<Renderer>().material = tempMaterial;
                break;

            case 4:
                excavatorArm.transform.GetChild(0).GetComponent<Renderer>().material = tempMaterial;
                break;

            case 5:
                excavatorBucket.GetComponent<Renderer>().material = tempMaterial;
                break;

            case 6:
                excavatorBucket.GetComponent<Renderer>().material = tempMaterial;
                break;

            case 7:
                excavatorForeArm.GetComponent<Renderer>().material = tempMaterial;
                break;

            case 8:
                excavatorForeArm.GetComponent<Renderer>().material = tempMaterial;
                break;
        }
    }

    void checkingPlayerStatus()
    {
        // Only acts when no button is held: all four bodies are put to sleep and frozen so they
        // hold their pose.
        if(!playerNeedsRotation)
        {
            excavatorArmRigidBody.Sleep();
            excavatorForeArmRigidBody.Sleep();
            excavatorBucketRigidBody.Sleep();
            excavatorBodyRigidBody.Sleep();

            excavatorArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
            excavatorForeArmRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;
            excavatorBucketRigidBody.constraints = RigidbodyConstraints.FreezeRotationX;

            // The body is frozen on Y, the other parts on X, matching the locks used while another
            // part moves.
            excavatorBodyRigidBody.constraints = RigidbodyConstraints.FreezeRotationY;
        }
    }

    public void collisionTookPlace(int val)
    {
        collisionValue = val;
    }

    public void makingListEmpty()
    {
        // Called through tutorialController's event; afterwards each button value can raise the
        // button event once more.
        CanvasbuttonsPressed.Clear();
    }

    public void delegateUnsubscriber()
    {
        // Removes both tutorial handlers, including this method itself.
        tutorialController.emptyListEventPublisher -= makingListEmpty;
        tutorialController.unsubscribeTutorialEventPublisher -= delegateUnsubscriber;
    }

    public void mainMenu()
    {
        // Loads the scene at build index 0.
        Application.LoadLevel(0);
    }
}
