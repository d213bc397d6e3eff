/*
 * Trigger volume for the excavator crushing task, working with the scene's
 * vehiclesFuntionalityControllerScript. When the bucket stays inside and turns more than 60
 * degrees from its entry angle while empty, the volume shrinks, vanishing on the third scoop, the
 * bucket's load object is shown and bucketIsFull is set. When a crush pile enters while the bucket
 * is empty, the pile is destroyed, the first child grows and the progress bar fills. Once the
 * shared pile count reaches the total, the controller's taskCompleted runs. Each of these events
 * shows the particle effect and schedules it off 3 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class excavatorCrushOperation : MonoBehaviour
{
    private vehiclesFuntionalityControllerScript vehiclesFuntionalityInstance;

    [Header(" --- Pile Drops To Complete Task, Will be Used By PileToDrop --- ")]
    public int totalNumberOfCollisionCounts;
    /// <summary>
    /// Static, so hits on every instance add to it; this class never resets it.
    /// </summary>
    public static int pilesCollisionCount;

    /// <summary>
    /// Scoops taken from this volume; the third one removes it.
    /// </summary>
    int triggerCount;
    Vector3 initialRotation;
    Vector3 dynamicRotation;

    public GameObject[] automateButon;

    /// <summary>
    /// Float so the fill ratio divides as a float: 3 hits of 10 gives 0.3.
    /// </summary>
    float collisionCount;
    public Image[] progressBar;
    public float[] maxProgress;

    void Start()
    {
        // A vehiclesFuntionalityControllerScript must be in the scene, since every later step
        // calls it.
        vehiclesFuntionalityInstance = FindObjectOfType<vehiclesFuntionalityControllerScript>();
    }

    void deactivateParticleSystem()
    {
        vehiclesFuntionalityInstance.excavatorFunctionalityObjects.excavatorParticleSystem.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {


        // Recorded when the bucket enters. OnTriggerStay measures the bucket turn from this angle.
        if (other.gameObject.CompareTag("excavatorBucket"))
        {
            initialRotation.x = other.transform.localEulerAngles.x;
        }

        // A volume without children ignores piles, but the bucket's entry angle above is still
        // recorded.
        if (this.transform.childCount == 0)
        {
            return;
        }
        // Piles count only while the bucket is empty.
        if (other.gameObject.CompareTag("excavatorCrushPile") && vehiclesFuntionalityControllerScript.excavatorFunctionality.bucketIsFull == false)
        {

            vehiclesFuntionalityInstance.excavatorFunctionalityObjects.excavatorParticleSystem.SetActive(true);
            Invoke("deactivateParticleSystem", 3f);

            collisionCount++;
            pilesCollisionCount++;
            progressBar[0].fillAmount = collisionCount / maxProgress[0];
            Debug.Log("Collision Count is::::::::::::::::::::::::::////////////////////////////////////////////////////////////" + collisionCount);

            // When this instance's own count reaches the total, the child is set to a uniform 1.2
            // and the buttons are swapped; automateButon needs at least three entries.
            if (collisionCount >= totalNumberOfCollisionCounts)
            {
                this.transform.GetChild(0).localScale = new Vector3(1.2f, 1.2f, 1.2f);

                Destroy(other.gameObject);

                automateButon[0].SetActive(false);
                automateButon[1].SetActive(true);
                Invoke("HideProgressBar", 2f);
            }
            else
            {
                // Grows X and Y by a random 0.2 to 0.4 each and sets Z to 1; a child at 1.0 ends
                // between 1.2 and 1.4.
                this.transform.GetChild(0).localScale = new Vector3(this.transform.GetChild(0).localScale.x + Random.Range(0.2f, 0.4f), this.transform.GetChild(0).localScale.y + Random.Range(0.2f, 0.4f), 1);

                Destroy(other.gameObject);
            }


            // Compares the shared static count, so hits on other instances count too, and every
            // later hit calls taskCompleted again.
            if (pilesCollisionCount >= totalNumberOfCollisionCounts)
            {
                vehiclesFuntionalityInstance.taskCompleted();
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("excavatorBucket"))
        {
            if (vehiclesFuntionalityControllerScript.excavatorFunctionality.bucketIsFull == false)
            {
                dynamicRotation.x = other.transform.localEulerAngles.x;
                // The bucket must turn more than 60 degrees from the entry angle, measured the short
                // way round, so going from 350 to 10 counts as 20.
                if (Mathf.Abs(Mathf.DeltaAngle(initialRotation.x, dynamicRotation.x)) > 60)
                {
                    triggerCount += 1;
                    vehiclesFuntionalityInstance.excavatorFunctionalityObjects.excavatorParticleSystem.SetActive(true);
                    Invoke("deactivateParticleSystem", 3f);

                    // The first two scoops shrink X and Y by 0.1 each, 1.0 to 0.9 to 0.8, and the
                    // third zeroes the scale and disables the volume.
                    if (triggerCount == 3)
                    {
                        this.transform.localScale = Vector3.zero;
                        this.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.transform.localScale = new Vector3(this.transform.localScale.x - 0.1f, this.transform.localScale.y - 0.1f, this.transform.localScale.z);
                    }
                    vehiclesFuntionalityInstance.excavatorFunctionalityObjects.crushPileExcavatorBucket.SetActive(true);
                    // While true, this blocks both further scoops and pile counting.
                    vehiclesFuntionalityControllerScript.excavatorFunctionality.bucketIsFull = true;
                }
            }
        }
    }
    /// <summary>
    /// Hides automateButon[2]; scheduled 2 seconds after this instance's count reaches the total.
    /// </summary>
    public void HideProgressBar()
    {
        automateButon[2].SetActive(false);
    }
}
