/*
 * Swaps a standalone pallet for one carried by the fork when an object tagged "MainPalletTag"
 * enters this trigger. Start shows the first button object and hides the second, and a pickup
 * reverses them.
 */
using UnityEngine;

public class ForkAutoLift : MonoBehaviour
{
    public GameObject forkPallet;
    public GameObject mainPallet;
    public GameObject buttonActivator1;
    public GameObject buttonActivator2;

    public GameObject automateButon;

    public GameObject[] Arrows; 
    // Start is called before the first frame update
    void Start()
    {
        buttonActivator1.SetActive(true);

        buttonActivator2.SetActive(false); 
    }

    // Update is called once per frame
    public void Update()
    {
        
    }

    public void OnTriggerEnter(Collider other) {
        if (other.CompareTag("MainPalletTag"))
        {
            mainPallet.SetActive(false);
            forkPallet.SetActive(true);

            buttonActivator1.SetActive(false);
            buttonActivator2.SetActive(true);
            // When the automate button is visible it is replaced by the first arrow, so Arrows
            // needs at least one element in that case.
            if(automateButon.activeSelf)
            {
                automateButon.SetActive(false);
                Arrows[0].SetActive(true);
            }

        }
    }
}
