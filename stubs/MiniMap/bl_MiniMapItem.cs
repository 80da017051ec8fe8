// Stand-in for the minimap asset's item: DestroyItem removes the item from its object.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
    public void DestroyItem(bool inmediate) { Destroy(this); }
}
