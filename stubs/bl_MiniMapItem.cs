// Stand-in for the minimap asset's item: its marker shows on the minimap while the item is enabled.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
    public void HideItem()
    {
        enabled = false;
    }
}
