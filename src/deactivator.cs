/*
 * Each time the object is enabled it schedules itself to switch off after deativateAfter seconds,
 * optionally switching off the extraObjectes transforms as well.
 */
using UnityEngine;

public class deactivator : MonoBehaviour
{
    public float deativateAfter;
    public bool deactivateExtraObjects;
    public Transform[] extraObjectes;

    void OnEnable()
    {
        // Every enable schedules a fresh call, so each activation gets its own timer.
        Invoke("disableObject", deativateAfter);
    }

    void disableObject()
    {
        this.gameObject.SetActive(false);
        if(deactivateExtraObjects)
        {
            int j = 0, n = extraObjectes.Length;

            for(; j< n; j++)
            {
                extraObjectes[j].gameObject.SetActive(false);
            }
        }
    }
}
