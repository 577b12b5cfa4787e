/*
 * Serializable data holder pairing a prefab Transform with a count, a CommonArray and an index.
 */
using System;
using UnityEngine;

[Serializable]
public class PoolObject
{
	public Transform pref;

	public int counts;

	public CommonArray pooledObjects;

	public int nextActive;

	public PoolObject()
	{
	}
}
