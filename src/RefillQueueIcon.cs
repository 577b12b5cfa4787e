/*
 * Starts its progress bar empty on Awake; clicking does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class RefillQueueIcon : MonoBehaviour{

    public Image progressBar;
	
	//Initiate
	public virtual void Awake(){
		
		progressBar.fillAmount = 0;
		
	}
	
	//Clicked
	public virtual void Click(){
		
	}
}
