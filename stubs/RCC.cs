// Stand-in for the vehicle physics asset's controller and camera. Nothing is simulated: a run sets the values
// that the vehicle's physics would (speed, direction, inputs, centre of mass).
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float speed;
    public int direction = 1;
    public float gasInput;
    public float brakeInput;
    public Transform COM;
}

public class RCC_Camera : MonoBehaviour
{
    const int cameraModes = 3;

    /// <summary>The camera mode in use, 0 being the first.</summary>
    public int cameraSwitchCount;

    /// <summary>Moves to the next camera mode, wrapping round to the first.</summary>
    public void ChangeCamera()
    {
        cameraSwitchCount = (cameraSwitchCount + 1) % cameraModes;
    }
}
