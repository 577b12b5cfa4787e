/*
 * Keeps formation slots at their authored layout while placing them on the terrain. Awake records
 * the local positions of the non-empty locators in order. UpdatePos puts each slot back at its
 * recorded position, then sets its world height from TerrainControl.code.GetYOnMap.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Formation : MonoBehaviour
{
	public Transform[] locators;

	public Vector3[] originalPositions;

	private int positionIndex;

	public new void Awake()
	{
		Array positions = new Array();
		int index = 0;
		Transform[] slots = this.locators;
		for (int length = slots.Length; index < length; index++) {
			Transform locator = slots[index];
			if ((bool)locator) {
				positions.Add(locator.localPosition);
			}
		}
		this.originalPositions = (Vector3[])positions.ToBuiltin(typeof(Vector3));
	}

	public new void UpdatePos()
	{
		this.positionIndex = 0;
		int index = 0;
		Transform[] slots = this.locators;
		for (int length = slots.Length; index < length; index++) {
			// Empty slots have no stored position, as in Awake, so they are skipped here too.
			if (!(bool)slots[index]) continue;
			// positionIndex counts only non-empty slots, so it follows the order in which Awake
			// filled originalPositions; locators [A, null, B] use entries 0 and 1.
			slots[index].localPosition = this.originalPositions[this.positionIndex];
			float terrainY = TerrainControl.code.GetYOnMap(slots[index].position);
			Vector3 position = slots[index].position;
			position.y = terrainY;
			slots[index].position = position;
			this.positionIndex++;
		}
	}
	
	public new void Main()
	{
	}
}
