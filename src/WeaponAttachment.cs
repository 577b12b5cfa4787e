/*
 * Plain serializable data: a model, an instantiated Transform, a Vector3 and a flag.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponAttachment
{
	public Transform model;

	public Transform instantiated;

	public Vector3 pos;

	public bool test;
}
