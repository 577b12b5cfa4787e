/*
 * Provides a draggable marker for the player's position on the strategy map before combat starts.
 * OnEnable registers the instance, snaps it to the terrain and starts a coroutine. A few frames
 * later that coroutine colours it half-transparent green, unparents it and moves it to the
 * deployment zone. While combat hasn't started, Update enables the collider, moves the marker
 * along mouse raycasts while it is dragged, and keeps the Player on it. Otherwise Update disables
 * the collider and ends any drag.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerMapIcon : MonoBehaviour {
	
	[System.NonSerialized]
	public static PlayerMapIcon code;
	
	//Initiate the components
	public virtual void OnEnable(){
		
		code = this;
		gameObject.layer = 17;
		// The mask 1 << 16 (65536) selects only layer 16, so the drag ray ignores the icon itself,
		// which sits on layer 17.
		layerMask = 1 << 16;
		transform.position = TerrainControl.code.GetPointOnMap(transform.position);
		StartCoroutine(Initiate());
		
	}
	
	public virtual IEnumerator Initiate(){
		
		//Wait for in-game to initiate
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		
		//Material
		(GetComponent(typeof(MeshRenderer)) as MeshRenderer).material.color = Color.green;
		var color = (GetComponent(typeof(MeshRenderer)) as MeshRenderer).material.color;
		color.a = 0.5f;
		(GetComponent(typeof(MeshRenderer)) as MeshRenderer).material.color = color;
		
		if(gameObject.activeSelf)
			transform.parent = null;
			
		transform.position = DeploymentZone.code.transform.position;
		
	}
	
	//If not started
	public virtual void OnMouseDown(){
		
		// A drag can only begin before combat, and the flag is mirrored in UIStrategy.
		if(!UIStrategy.code.combatStarted){
			
			dragging = true;
			UIStrategy.code.dragging = true;
				
		}
		
	}
	
	public virtual void OnMouseEnter(){
		
		if(!UIStrategy.code.combatStarted){
			
			(GetComponent(typeof(MeshRenderer)) as MeshRenderer).material.color = Color.yellow;
			var color = (GetComponent(typeof(MeshRenderer)) as MeshRenderer).material.color;
			color.a = 0.5f;
			(GetComponent(typeof(MeshRenderer)) as MeshRenderer).material.color = color;
			
		}
		
	}
	
	public virtual void OnMouseExit(){
		
		(GetComponent(typeof(MeshRenderer)) as MeshRenderer).material.color = Color.green;
		var color = (GetComponent(typeof(MeshRenderer)) as MeshRenderer).material.color;
		color.a = 0.5f;
		(GetComponent(typeof(MeshRenderer)) as MeshRenderer).material.color = color;
		
	}
	
	private RaycastHit hit;
	
	private int layerMask;
	
	private bool dragging;
	
	//Update
	public virtual void Update(){
		
		if(StrategyCamera.code && UIStrategy.code && !UIStrategy.code.combatStarted){
		
			(GetComponent(typeof(Collider)) as Collider).enabled = true;
			transform.localScale = new Vector3(10, 10, 10);
			
			//Ray
			var ray = (StrategyCamera.code.GetComponent(typeof(Camera)) as Camera).ScreenPointToRay(Input.mousePosition);
			// Releasing the left button ends the drag in both the icon and UIStrategy before this
			// frame's move.
			if(Input.GetMouseButtonUp(0)){
			
				dragging = false;
				UIStrategy.code.dragging = false;
					
			}
			
			transform.position = TerrainControl.code.GetPointOnMap(transform.position);
			
			//Moving
			if(dragging){
				
				UIStrategy.code.isSelecting = false;
				
				// A miss against layer 16 leaves the marker where it is for this frame.
				if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)){
			
					print(hit.collider.name);
					transform.position = hit.point;
					
				}
				
			}
			
			// The Player copies the marker's position and facing every pre-combat frame, whether
			// or not a drag is under way.
			if(Player.code){
				
				Player.code.transform.position = transform.position;
				Player.code.transform.forward = transform.forward;
				RPGCamera.code.transform.parent.SendMessage("ResetRotationX");
				
			}
		
		}else{
			
			dragging = false;
			(GetComponent(typeof(Collider)) as Collider).enabled = false;
			
		}
		
	}
}
