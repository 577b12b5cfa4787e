using UnityEngine;
using System.Collections;

/// <summary>
/// A thrown grenade: Trigger sets off the Explosive beside it once time seconds have passed.
/// </summary>
[System.Serializable]
public class Grenade : MonoBehaviour {
	public float time = 3;

	public virtual IEnumerator Trigger(){
		yield return new WaitForSeconds(time);
		if(this)
			GetComponent<Explosive>().Explode();
	}
}
