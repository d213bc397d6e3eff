/*
 * Detects when the player's vehicle parks inside a trigger zone and then completes the objective.
 * When an object with desiredTag enters the trigger, the vehicle controller and its starting
 * distance to MidPoint are recorded and Update's checks begin. Update fills a progress bar as the
 * vehicle nears MidPoint and runs the completion steps once the vehicle has stayed close and slow
 * long enough. Leaving the trigger cancels the attempt. The component also subscribes to two
 * static GameControllerScript events and unsubscribes when the deactivate event fires.
 */
using UnityEngine.UI;
using UnityEngine;

public class FinalDestination : MonoBehaviour
{
    [Header(" ---- GameObjects ---- ")]
    public GameObject parkingCube;
    public Transform MidPoint;

    public GameObject nextObjective;

    /// <summary>
    /// Static, so every instance shares it; Start resets it to false when the scene starts.
    /// </summary>
    public static bool reached = false;

    [Header(" ---- Cutscene Objects -- ")]
    public bool isCutsceneRequired;

    public CinemaDirector.Cutscene truckLoadingCutscene;

    public int infoPanelImageNumber;

    [Header(" --- Should Info Panel be Poped Up --- ")]
    public bool isInfoPanelToPopedup;

    [Header(" --- Tag To Be Detected --- ")]
    public string desiredTag;

    [Header(" ---- Float values --- ")]
    public float invoketym;

    /// <summary>
    /// Static count of tagged trigger entries, shared by all instances. It only grows on entry and
    /// is cleared by Start or by Update once the timer is off.
    /// </summary>
    public static int colliderCount;

    public float minimumDistance;
    public float distanceIs;
    public float fill_value;
    public float t;

    public float collidersToBeDetected;

    [Header(" - Filling Bar Images -")]
    public Image parkingEmpty;
    public Image parkingFill;

    public int div_val;

    private Transform player;
    private float counter;
    private float maxDistance;
    private bool startTimer;
    private float timer;
    private int time;
    private RCC_CarControllerV3 controller;
    public GameControllerScript gameManagerScript;

    [Header(" --- Fade In Image At Objective Completion --- ")]
    public bool useFadeInImage;
    public GameObject fadeInImage;

    [Header(" --- extra objects to activate --- ")]
    //Objects to activate after objective completion
    public bool isExtraObjectsToActivate;
    public GameObject[] extraObjectsToActivate;

    [Header(" --- extra objects to deactivate -- ")]
    //Objects to deactivate after objective completion
    public bool isExtraObjectsToDeactivate;
    public GameObject[] extraObjectsToDeactivate;

    [Header(" --- Will New Player Be Activated --- ")]
    public bool activateNewPlayer = true;

    [Header(" --- Will Info Panel Be Activated ---- ")]
    public bool updateInfoPanel = true;

    [Header(" --- Is Ads To Be Used ---- ")]
    public bool isAdsToBeUsed;

    public float timerComparisonValue = 3f;
    [Header("--- Delay for new player --- ")]
    public float delayForNewPlayer;

    private void Awake()
    {
        // Static events keep a reference to this component until deactivateDelagates removes both
        // handlers.
        GameControllerScript.deactivateAllDelegatesEventPublisher += deactivateDelagates;
        GameControllerScript.engineHasStartedPublisher += activateMinimapObjective;
    }

    
    private void Start()
    {

        // Clears the ad pause flag for the new attempt; completion may set it to 1 later.
        PlayerPrefs.SetInt("adss_pause", 0);
        colliderCount = 0;
        timer = 0f;
        reached = false;
        startTimer = false;
        // player stays unset until this runs two seconds after Start, and Update's completion
        // check reads its controller.
        Invoke("findCar", 2.0f);
    }

    public void findCar()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    private void Update()
    {
        if (startTimer)
        {
            parkingEmpty.gameObject.SetActive(true);
            // The bar refreshes only while colliderCount is 1 to 5 and t is below that count times
            // 0.2; with t at 0, any count from 1 to 5 qualifies.
            if (colliderCount == 1 && t < 0.2)
            {
                div_val = 1;
                parkingBarFill();
            }
            else if (colliderCount == 2 && t < 0.4)
            {
                div_val = 2;
                parkingBarFill();
            }
            else if (colliderCount == 3 && t < 0.6)
            {
                div_val = 3;
                parkingBarFill();
            }
            else if (colliderCount == 4 && t < 0.8)
            {
                div_val = 4;
                parkingBarFill();
            }
            else if (colliderCount == 5 && t < 1.0)
            {
                div_val = 5;
                parkingBarFill();
            }

            if (distanceIs < 3)
            {
                print("------ crossed distanIsBarrier ------ ");
                print(" ----- collider count ---- " + colliderCount);

                // timer counts only frames where distanceIs is under 3, and only OnTriggerExit
                // resets it.
                timer += Time.deltaTime;

                // Completion needs timerComparisonValue seconds accumulated (3 by default), a
                // speed under 2 and at least collidersToBeDetected entries. Setting startTimer
                // false next keeps these steps from running again.
                if (timer >= timerComparisonValue && player.GetComponent<RCC_CarControllerV3>().speed < 2 && colliderCount >= collidersToBeDetected)
                {
                    print(" ---------- final barrier crossed ----------- ");
                    startTimer = false;

                    reached = true;
                    if (isAdsToBeUsed)
                    {
                        print("in ads showing area ------------------------");
                        // The pause flag is set only when neither adsRemoved nor Premium is stored
                        // as 1.
                        if (PlayerPrefs.GetInt("adsRemoved") != 1 && PlayerPrefs.GetInt("Premium") != 1)
                        {
                            PlayerPrefs.SetInt("adss_pause", 1);
                        }
                    }

                    if (useFadeInImage)
                    {
                        fadeInImage.SetActive(true);
                    }

                    if (isExtraObjectsToActivate)
                    {
                        for (int i = 0, j = extraObjectsToActivate.Length; i < j; i++)
                        {
                            extraObjectsToActivate[i].SetActive(true);
                        }
                    }

                    if (isExtraObjectsToDeactivate)
                    {
                        for (int i = 0, j = extraObjectsToDeactivate.Length; i < j; i++)
                        {
                            extraObjectsToDeactivate[i].SetActive(false);
                        }
                    }

                    if (updateInfoPanel)
                    {
                        gameManagerScript.infoPanelObjects.gameIncompleteImages[infoPanelImageNumber].SetActive(false);
                    }

                    if (isInfoPanelToPopedup)
                    {
                        gameManagerScript.infoPanelActivationObjectiveComplete();
                    }

                    if (nextObjective != null)
                    {
                        GetComponent<bl_MiniMapItem>().HideItem();
                        nextObjective.SetActive(true);
                        if (nextObjective.GetComponentInChildren<bl_MiniMapItem>() != null)
                        {
                            
                            nextObjective.GetComponentInChildren<bl_MiniMapItem>().enabled = true;
                        }

                        // Destroy takes effect at the end of the frame, so the bar reset and the
                        // later steps in this block still run.
                        Destroy(gameObject.transform.parent.gameObject);
                        parkingEmpty.gameObject.SetActive(false);
                        parkingFill.fillAmount = 0;
                    }


                    if (activateNewPlayer)
                    {
                        print("----- player change is called ------");

                        gameManagerScript.changingPlayer();
                    }

                    if (isCutsceneRequired)
                    {
                        truckLoadingCutscene.Play();
                    }
                }
            }
        }
        else
        {
            // Outside an attempt the bar is hidden and the count and t are cleared every frame, so
            // an exit followed by re-entry starts the count again from one.
            parkingEmpty.gameObject.SetActive(false);
            parkingFill.fillAmount = 0;
            colliderCount = 0;
            t = 0;
        }
        time = Mathf.FloorToInt(1 - timer);
    }

    void callNewPlayer()
    {
        gameManagerScript.changingPlayer();
    }
    public void parkingBarFill()
    {
        // Fill grows as the vehicle's center of mass nears MidPoint. For example, with maxDistance
        // 10, a current distance of 4, minimumDistance 1 and fill_value 1, the fill is (10 - 4 +
        // 1) / 10 * 1 = 0.7.
        parkingFill.fillAmount = (maxDistance - Vector3.Distance(controller.COM.transform.position, MidPoint.position) + minimumDistance) / maxDistance * fill_value;

        print(" ------ in parkingBarFill function ----- ");

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == desiredTag)
        {
            controller = other.gameObject.GetComponentInParent<RCC_CarControllerV3>();
            // maxDistance is re-measured on every tagged entry, so the bar's progress is measured
            // from where the vehicle last entered.
            maxDistance = Vector3.Distance(controller.COM.transform.position, MidPoint.position);
            startTimer = true;
            colliderCount++;
            print(" ------ collision took place ------- ");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == desiredTag)
        {
            // Any tagged exit stops the attempt and clears the accumulated time, even if other
            // tagged colliders are still inside.
            startTimer = false;
            timer = 0;
            print(" ------ collision exited --------- ");
        }
    }

    void activateMinimapObjective()
    {

        GetComponent<bl_MiniMapItem>().enabled = true;
    }

    public void deactivateIsAdsToBeUsed()
    {
        isAdsToBeUsed = false;
    }

    public void deactivateDelagates()
    {

        // Removes both handlers added in Awake, so this component stops reacting to the static
        // events.
        GameControllerScript.deactivateAllDelegatesEventPublisher -= deactivateDelagates;
        GameControllerScript.engineHasStartedPublisher -= activateMinimapObjective;
    }
}
