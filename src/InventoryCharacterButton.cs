/*
 * Empty Unity component with only a public parameterless constructor and no behavior.
 */
using UnityEngine;

[System.Serializable]
public class InventoryCharacterButton : MonoBehaviour
{
	public InventoryCharacterButton(){}
}
