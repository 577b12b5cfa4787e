using UnityEngine;

/// <summary>
/// A marker component with no behaviour.
/// </summary>
[System.Serializable]
// Inventory item box in the inventory window
public class InventoryBox : MonoBehaviour
{
	public InventoryBox(){}

	public virtual void Start ()
	{

	}

	public virtual void Update ()
	{
	}
}
