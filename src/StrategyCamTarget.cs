/*
 * Drives a level focus point for the strategy view. On the first active frame after Start it jumps
 * to the player's x and z and keeps its own height. After that it pans with the movement keys set
 * in UISettings, and it takes only its yaw from the strategy camera.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;


[Serializable]
public class StrategyCamTarget : MonoBehaviour {
	
public float  speed ;
bool  toPlayer ;


/// <summary>
/// A speed left at zero in the inspector falls back to 100. toPlayer is never set back to true, so
/// the snap to the player happens only once per Start.
/// </summary>
public virtual   void  Start (){
	if(speed == 0)
		speed = 100.0F;
	toPlayer = true;
}

/// <summary>
/// Does nothing while the strategy UI is missing or inactive. Translate moves along local axes, so
/// panning follows the target's facing. Each step is speed × scrollSpeedSM × deltaTime; for
/// example, 100 × 1 × 0.02 gives 2 units per frame.
/// </summary>
public virtual   void  Update (){
	if(UIStrategy.code && UIStrategy.code.gameObject.activeSelf){
		if(toPlayer){
			transform.position = new Vector3(Player.code.transform.position.x, transform.position.y, Player.code.transform.position.z);
			toPlayer = false;
		}
		if(Input.GetKey(UISettings.code.keyLeft))
			transform.Translate(-Vector3.right * speed * UISettings.code.scrollSpeedSM * Time.deltaTime);
		if(Input.GetKey(UISettings.code.keyRight))
			transform.Translate(Vector3.right * speed * UISettings.code.scrollSpeedSM * Time.deltaTime);
		if(Input.GetKey(UISettings.code.keyForward))
			transform.Translate(Vector3.forward * speed * UISettings.code.scrollSpeedSM * Time.deltaTime);
		if(Input.GetKey(UISettings.code.keyBack))
			transform.Translate(-Vector3.forward * speed * UISettings.code.scrollSpeedSM * Time.deltaTime);
		
		if(StrategyCamera.code)
			transform.forward = StrategyCamera.code.transform.forward;
		// Pitch and roll are cleared in two passes, which leaves only the camera's yaw so the
		// target stays level.
		Vector3 angles = transform.eulerAngles;
		angles.x = 0;
		transform.eulerAngles = angles;
		angles = transform.eulerAngles;
		angles.z = 0;
		transform.eulerAngles = angles;
	}
}

    public virtual void Main() {}
} // class StrategyCamTarget
