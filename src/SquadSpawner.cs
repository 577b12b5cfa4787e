/*
 * Registers this spawner's transform in the shared squad-spawner list a few frames after the
 * object is enabled, and draws its radius as a yellow wire sphere in the editor.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class SquadSpawner : MonoBehaviour {
	public float  radius ;
	 public SquadSpawner ()
	{
	}

	public virtual   void  OnEnable (){
        StartCoroutine(Initiate());
	}

	/// <summary>
	/// Waits five frames before registering, and skips the registration if the object was
	/// deactivated during that wait. Each re-enable starts the coroutine again and calls AddItem
	/// again.
	/// </summary>
	public virtual   IEnumerator  Initiate (){
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		if(gameObject.activeSelf)
			Global.code.squadSpawners.AddItem(transform);
	}

	public virtual   void  OnDisable (){
	}

	public virtual   void  OnDrawGizmos (){
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, radius);
	}

    public virtual void Main() {}
} // class SquadSpawner
