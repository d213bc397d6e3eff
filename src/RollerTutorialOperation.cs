using UnityEngine;

public class RollerTutorialOperation : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("RollerTutorial"))
		{
			print("Player is here.........................................");
			// Reveals this marker's mesh once an object tagged RollerTutorial enters the trigger.
			gameObject.GetComponent<MeshRenderer>().enabled = true;
		}
	}
}
