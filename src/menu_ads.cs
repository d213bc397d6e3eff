using UnityEngine;

public class menu_ads : MonoBehaviour
{
}
