/*
 * On each physics step, moves the helicopter along its local back axis at speed units per second
 * and spins the blade; pressing U starts Fire, which activates the rockets in array order, 0.4
 * seconds apart.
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
public class Chopper : MonoBehaviour
{
	public void Start()
	{
	}

	public float speed;

	public void FixedUpdate()
	{
		transform.Translate(-Vector3.forward*speed*Time.deltaTime);
		// The blade spins 1000 degrees per second about its local up axis.
		blade.Rotate(Vector3.up*1000f*Time.deltaTime);
	}

	public void Update()
	{
		// A key press lasts one frame, so it is read every frame, not only on physics steps.
		if (Input.GetKeyDown(KeyCode.U))
		{
			StartCoroutine(Fire());
		}
	}

	public Transform blade;

	public Transform[] rockets;

	public IEnumerator Fire()
	{
		Transform[] list = rockets;
		int count = list.Length;
		for (int i = 0; i < count; i++)
		{
			list[i].gameObject.SetActive(true);
			yield return new WaitForSeconds(0.4f);
		}
	}

	public void Main()
	{
	}
}
