using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Formation : MonoBehaviour
{
	public Transform[] locators;

	public Vector3[] originalPositions;

	private int i;

	public new void Awake()
	{
		Array array = new Array();
		int num = 0;
		Transform[] array2 = this.locators;
		for (int length = array2.Length; num < length; num++) {
			Transform val = array2[num];
			// Empty slots are skipped, so originalPositions can be shorter than locators.
			if ((bool)val) {
				array.Add(val.localPosition);
			}
		}
		this.originalPositions = (Vector3[])array.ToBuiltin(typeof(Vector3));
	}

	public new void UpdatePos()
	{
		this.i = 0;
		int num = 0;
		Transform[] array = this.locators;
		for (int length = array.Length; num < length; num++) {
			// Empty slots have no stored position, as in Awake, so they are skipped here too.
			if (!(bool)array[num]) continue;
			array[num].localPosition = this.originalPositions[this.i];
			// Resets each slot to its stored offset first, then drops it to the terrain height at
			// its world position.
			float num2 = TerrainControl.code.GetYOnMap(array[num].position);
			Vector3 position = array[num].position;
			position.y = num2;
			array[num].position = position;
			this.i++;
		}
	}
	
	public new void Main()
	{
	}
}
