/*
 * Passes callBucketEmpty on to the assigned controller's excavatorBucketRotationReady.
 */
using UnityEngine;

public class excavatorAnimationBucketEmpty : MonoBehaviour
{
    public vehiclesFuntionalityControllerScript _vehicleManager;

    public void callBucketEmpty()
    {
        _vehicleManager.excavatorBucketRotationReady();
    }
}
