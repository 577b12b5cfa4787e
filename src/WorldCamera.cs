using UnityEngine;

/// <summary>
/// The world map's camera: it keeps its angle and looks at targetLookAt from distance away.
/// </summary>
[System.Serializable]
public class WorldCamera : MonoBehaviour {
	public static WorldCamera code;

	public Vector3 targetLookAt;
	public float distance = 100;

	public virtual void Awake(){
		WorldCamera.code = this;
	}

	public virtual void Start(){
		// A fresh world map opens on the party.
		if(MapAgent.code)
			targetLookAt = MapAgent.code.transform.position;
	}

	public virtual void LateUpdate(){
		transform.position = targetLookAt - transform.forward * distance;
	}
}
