/*
 * Watches for a collider with the configured tag and, on entry, runs a fixed sequence of scene
 * changes: it may raise an ad-pause flag in PlayerPrefs, switches sets of objects on and off, and
 * completes a parking objective by hiding a minimap item and destroying its own parent. It also
 * updates or pops up the game controller's info panel and can switch the RCC camera. Start clears
 * the ad flag and looks up the GameControllerScript that the later steps depend on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class cranePileOperation : MonoBehaviour {

    [Header(" -- Collider To Watch For -- ")]
    public string colliderTagName;

    [Header(" --- GameObjects --- ")]
    public GameObject toActivateObject;
    public GameObject toDeactivateObject;

    [Header(" --- Objectives --- ")]
    public GameObject parkingObjectiveToBeActivated;
    public GameObject parkingObjectiveToBeDeactivated;

    [Header(" --- Info Panel --- ")]
    public bool updateInfoPanel;
    public int infoPanelImageNumber;
    [Header(" --- Should Info Panel be Poped Up --- ")]
    public bool isInfoPanelToPopedup;
    public GameControllerScript gameManagerScript;

    [Header("--- To Deactivate Objects --- ")]
    public bool isToDeactivate;
    public GameObject[] toDeactivateObjects;

    [Header(" --- To Activate Objects ---- ")]
    public bool isToActivate;
    public GameObject[] toActivateObjects;
    public float afterWhenToActivate;

    [Header(" --- Camera Back To RCC --- ")]
    public bool isRccCameraToActivate;
    public RCC_Camera rccCameraManager;

    [Header(" --- Is Ads To Be Used --- ")]
    public bool isAdsToBeUsed;

    public bool miniMapAttachedWithThisObject = true;

    void Start()
    {
        PlayerPrefs.SetInt("adss_pause", 0);
        // Replaces any gameManagerScript set in the Inspector, so the info panel steps use
        // whichever GameControllerScript this lookup returns.
        gameManagerScript = FindObjectOfType<GameControllerScript>();
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag(colliderTagName))
        {
            if(isAdsToBeUsed)
            {

                // The flag is raised only when neither adsRemoved nor Premium equals 1; a missing
                // key reads as 0, so a fresh install counts as ad-enabled.
                if (PlayerPrefs.GetInt("adsRemoved") != 1)
                {
                    if (PlayerPrefs.GetInt("Premium") != 1)
                    {

                        PlayerPrefs.SetInt("adss_pause", 1);

                    }
                }
                    
            }

            if (isToActivate)
            {
                int i = 0, n = toActivateObjects.Length;

                for(;i<n;i++)
                {
                    toActivateObjects[i].SetActive(true);
                }
            }

            // Neither single reference is null-checked, so both toActivateObject and
            // toDeactivateObject must be assigned for the rest of the steps to run.
            toActivateObject.SetActive(true);
            toDeactivateObject.SetActive(false);

            if(parkingObjectiveToBeActivated != null)
            {
                parkingObjectiveToBeActivated.SetActive(true);

                // The hidden minimap item comes either from this object or from
                // parkingObjectiveToBeDeactivated, which must then be assigned and carry a
                // bl_MiniMapItem.
                if(miniMapAttachedWithThisObject)
                {
                    this.GetComponent<bl_MiniMapItem>().HideItem();
                }
                else
                {
                    parkingObjectiveToBeDeactivated.GetComponent<bl_MiniMapItem>().HideItem();
                }



                // Destroy only takes effect at the end of the frame, so the info panel,
                // deactivation and camera steps below still run in this same call; the object must
                // have a parent.
                Destroy(this.gameObject.transform.parent.gameObject);

                if(updateInfoPanel)
                {
                    // infoPanelImageNumber must be a valid index into gameIncompleteImages.
                    gameManagerScript.infoPanelObjects.gameIncompleteImages[infoPanelImageNumber].SetActive(false);
                }
            }

            if (isInfoPanelToPopedup)
            {
                gameManagerScript.infoPanelActivationObjectiveComplete();
            }

            if (isToDeactivate)
            {
                int i = 0, n = toDeactivateObjects.Length;

                for (; i < n; i++)
                {
                    toDeactivateObjects[i].SetActive(false);
                }
            }

            if(isRccCameraToActivate)
            {
                rccCameraManager.cameraSwitchCount = -1;
                rccCameraManager.ChangeCamera();
            }

        }
    }
}
