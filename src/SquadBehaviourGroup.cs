/*
 * Waits one frame after Start, runs the overridable Do hook, then moves this object to
 * TerrainControl's random map position for argument 200.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SquadBehaviourGroup : MonoBehaviour
{
	public SquadBehaviourGroup()
	{
	}

	public virtual void Start()
	{
		StartCoroutine(Initiate());
	}

	public virtual IEnumerator Initiate()
	{
		yield return null;
		Do();
		transform.position = TerrainControl.code.GetRandomPositionOnMap(200);
	}

	public virtual void Do()
	{
	}

	public virtual void Main()
	{
	}
}
