/*
 * Renders the assigned camera by hand in LateUpdate, once each frame after every Update has run;
 * cam must be set.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

[System.Serializable]
public class CharCustom : MonoBehaviour
{
	public void Start()
	{
	}

	public Camera cam;

	public void LateUpdate()
	{
		cam.Render();
	}

	public void Main()
	{
	}
}
