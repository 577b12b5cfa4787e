using UnityEngine;

/// <summary>
/// The world map's camera: it keeps its angle and looks at targetLookAt from distance away. While
/// the map has the input, the movement keys pan the target level with the camera's heading.
/// </summary>
[System.Serializable]
public class WorldCamera : MonoBehaviour {
	public static WorldCamera code;

	public Vector3 targetLookAt;
	public float distance = 100;
	public float speed = 100;

	public virtual void Awake(){
		WorldCamera.code = this;
	}

	public virtual void Start(){
		// A fresh world map opens on the party.
		if(MapAgent.code)
			targetLookAt = MapAgent.code.transform.position;
	}

	public virtual void Update(){
		if(Global.code.onGUI)
			return;
		// As on a battle map: 100 * 1.5 * 0.02 gives 3 units per frame.
		Vector3 right = transform.right;
		Vector3 forward = Vector3.Cross(right, Vector3.up);
		float step = speed * UISettings.code.scrollSpeedSM * Time.deltaTime;
		if(Input.GetKey(UISettings.code.keyLeft))
			targetLookAt -= right * step;
		if(Input.GetKey(UISettings.code.keyRight))
			targetLookAt += right * step;
		if(Input.GetKey(UISettings.code.keyForward))
			targetLookAt += forward * step;
		if(Input.GetKey(UISettings.code.keyBack))
			targetLookAt -= forward * step;
	}

	public virtual void LateUpdate(){
		transform.position = targetLookAt - transform.forward * distance;
	}
}
