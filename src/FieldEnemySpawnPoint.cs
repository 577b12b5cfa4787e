/*
 * Five frames after Start, aims the spawn point at a random entry of Global.code.cores.items,
 * turns it up to 20 degrees either way, and slides it along that heading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class FieldEnemySpawnPoint : MonoBehaviour
{
	public new void Start() => StartCoroutine(Initiate());

	public new IEnumerator Initiate()
	{
		// Randomize runs on the fifth frame after Start.
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		Randomize();
	}
	
	public new void Randomize()
	{
		Global.code.cores.ArrangeItems();
		Transform targetCore = Global.code.cores.items[UnityEngine.Random.Range(0, Global.code.cores.items.Length)];
		this.transform.forward = targetCore.position - this.transform.position;
		// Integer Random.Range excludes its upper bound, so the yaw offset is -20 to 19 degrees.
		float y = this.transform.eulerAngles.y + (float)UnityEngine.Random.Range(-20, 20);
		Vector3 eulerAngles = this.transform.eulerAngles;
		eulerAngles.y = y;
		this.transform.eulerAngles = eulerAngles;
		// Moves -30 to 29 units along the new local forward.
		this.transform.Translate(Vector3.forward * (float)UnityEngine.Random.Range(-30, 30), Space.Self);
	}
	
	public new void Main()
	{
	}
}
