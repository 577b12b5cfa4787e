/*
 * Turns a cover object's children into cover positions, using the object itself when it has none.
 * A frame later it registers the object in Global.code.covers and moves each position to the point
 * TerrainControl.code.GetPointOnMap returns for it.
 */
using System;
using Boo.Lang;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Cover : MonoBehaviour
{
	public bool occupied;

	public Transform[] coverPoses;

	public void OnEnable()
	{
		UnityScript.Lang.Array poses = new UnityScript.Lang.Array();
		IEnumerator children = UnityRuntimeServices.GetEnumerator(transform);
		while (children.MoveNext())
		{
			object current = children.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			Transform child = (Transform) current;
			poses.Add(child);
			UnityRuntimeServices.Update(children, child);
		}
		if (poses.length == 0)
		{
			poses.Add(transform);
		}
		coverPoses = (Transform[]) poses.ToBuiltin(typeof(Transform));
		StartCoroutine(Initiate());
	}

	public IEnumerator Initiate()
	{
		// Waiting one frame lets Awake and OnEnable of objects loaded with this one run before
		// Global.code and TerrainControl.code are read.
		yield return null;
		Global.code.covers.AddItem(transform);
		Transform[] poses = coverPoses;
		int count = poses.Length;
		for (int i = 0; i < count; i++)
		{
			poses[i].position = TerrainControl.code.GetPointOnMap(poses[i].position);
		}
	}

	public void Main()
	{
	}
}
