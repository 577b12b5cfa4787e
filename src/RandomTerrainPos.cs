/*
 * Places an object at a random terrain position once. With a non-zero maxDistFromOriginalPos it
 * shifts up to 0.6 of that distance on each horizontal axis and snaps to the map. Otherwise it
 * picks a random map position, retrying until each connected object lies within its minimum and
 * maximum distance, where a maximum of zero means no upper limit. One frame after Start, connected
 * objects that have their own RandomTerrainPos are placed first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ConnectObject{
	
	public Transform obj;
	public float minDist;
	public float maxDist;
	
}

[Serializable]
public class RandomTerrainPos : MonoBehaviour {
	
	public float maxDistFromOriginalPos;
	
	//Connected
	public ConnectObject[] connectObjects;
	
	public bool gotPos;
	
	//Start
	public virtual void Start(){
		
		StartCoroutine(Initiate());
		
	}
	
	//Initiate values
	public virtual IEnumerator Initiate(){
		
		yield return null;
		
		if(connectObjects.Length > 0){
			
			foreach(var connectObject in connectObjects)
				if(connectObject.obj && connectObject.obj.GetComponent(typeof(RandomTerrainPos)) as RandomTerrainPos)
					(connectObject.obj.GetComponent(typeof(RandomTerrainPos)) as RandomTerrainPos).Randomize();
			
		}
		
		Randomize();
	}
	
	//Randomize
	public virtual void Randomize(){
		
		// gotPos limits placement to once, even when a connected object calls Randomize here
		// before this object's own Initiate runs.
		if(!gotPos){
				
			if(maxDistFromOriginalPos != 0){
				
				transform.position += new Vector3(UnityEngine.Random.Range(-maxDistFromOriginalPos * 0.6f, maxDistFromOriginalPos * 0.6f), 0, UnityEngine.Random.Range(-maxDistFromOriginalPos * 0.6f, maxDistFromOriginalPos * 0.6f));
				transform.position = TerrainControl.code.GetPointOnMap(transform.position);
				
			}else{
			
				transform.position = TerrainControl.code.GetRandomPositionOnMap(200);
				
				if(connectObjects.Length > 0){
					
					var dist = new float();
					
					foreach(var connectObject in connectObjects){
						
						dist = Vector3.Distance(connectObject.obj.position, transform.position);
						
						if(dist < connectObject.minDist || (connectObject.maxDist != 0 && dist > connectObject.maxDist)){
							
							// Each failed distance check retries through recursion and returns
							// before gotPos is set.
							Randomize();
							return;
							
						}
						
					}
				
				}
				
			}
			
			gotPos = true;
			
		}
		
	}
	
	//Draw
	public virtual void OnDrawGizmos(){
		
		if(maxDistFromOriginalPos != 0){
			
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere(transform.position, maxDistFromOriginalPos);
			
		}
		
	}
}
