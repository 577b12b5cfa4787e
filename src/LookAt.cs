/*
 * Turns its object to match the main camera's facing each LateUpdate and scales it up with
 * distance from the camera.
 */
using UnityEngine; using System.Collections; using UnityEngine.SceneManagement; using UnityEngine.UI; using System.Collections.Generic;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class LookAt : MonoBehaviour
{
		public virtual void Start()
		{
		}
		
		public virtual void LateUpdate()
		{
			// The camera is found lazily and cached, so a camera that appears later is still
			// picked up.
			if(!(bool)((UnityEngine.Object)(mainCamera))) 
			{
				if((bool)((UnityEngine.Object)(Camera.main))) 
				{
					mainCamera = Camera.main.transform;
				}
			}
			if((bool)((UnityEngine.Object)(mainCamera))) 
			{
				this.transform.forward = mainCamera.forward;
				float dis;
				dis = Vector3.Distance(this.transform.position, mainCamera.position);
				// Each axis scales to 0.5 plus 0.00345 per unit of distance; for example, 100
				// units gives 0.845.
				this.transform.localScale = ((Vector3.one / ((float)(2)))) + (((Vector3.one * dis)) * ((float)(0.00345)));
			}
		}
		
		public virtual void Main()
		{
		}
		
		public Transform mainCamera;
		
}
