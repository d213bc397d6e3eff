using UnityEngine;

/// <summary>
/// The wheelbarrow's tip button. It publishes a static event so the vehicle functionality script tilts
/// the pile while the button is held.
/// </summary>
public class wheelBarrowFinalController : MonoBehaviour
{
    public delegate void wheelBarrowButtonEventHandler(bool rotationStatus);
    public static event wheelBarrowButtonEventHandler wheelBarrowButtonPublisher;

    public void rotateUp()
    {
        if (wheelBarrowButtonPublisher != null)
        {
            wheelBarrowButtonPublisher(true);
        }
    }

    public void rotateDown()
    {
        if (wheelBarrowButtonPublisher != null)
        {
            wheelBarrowButtonPublisher(false);
        }
    }
}
