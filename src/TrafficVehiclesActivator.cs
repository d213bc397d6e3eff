using UnityEngine;

public class TrafficVehiclesActivator : MonoBehaviour
{
	public GameObject[] Vehicle;

	// Start is called before the first frame update
	void Start()
	{
	}

	/// <summary>
	/// Either player tag wakes every listed vehicle; entering again only reactivates them.
	/// </summary>
	public void OnTriggerEnter(Collider Other)
	{
		if (Other.gameObject.CompareTag("playerCollider") || Other.gameObject.CompareTag("Player"))
		{
			for (int i = 0; i < Vehicle.Length; i++)
			{
				Vehicle[i].SetActive(true);
			}
		}
	}
}
