using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI slot that shows the icon of one equipped item.
/// </summary>
[System.Serializable]
// Used for char inventory items
public class UnitEquipmentSlot : MonoBehaviour
{
    public Transform item;

	public UnitEquipmentSlot(){}

	public virtual void Initiate(Transform _item)                                  // Set item in slot
	{
        // A null item leaves the previous item and icon in place.
        if (_item)
        {
            item = _item;
            // The first child must hold a RawImage.
            transform.GetChild(0).GetComponent<RawImage>().texture = _item.GetComponent<Item>().icon;// Show Icon
        }
	}

	public virtual void OnPointerEnter ()                                           // When player mouse goes over the slot
	{
        if(item)                                                
		    UICombat.code.ShowInfo(item);                                            // Show info
	}

	public virtual void OnPointerExit ()                                             // When player mouse goes away the slot
	{
		UICombat.code.HideInfo();                                                     // Hide info 
	}
}
