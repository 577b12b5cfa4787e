/*
 * Runs the strategy-mode command screen as a single shared instance in code. Each frame, Update
 * runs drag-box and F-key squad selection, colours the command buttons from the selected squads,
 * and hovers or clicks squad map icons under the mouse. While an ability button has set
 * curAOEEquipment, the mouse instead places or aims that heavy equipment through CheckingAOE. The
 * squad buttons call ButtonSelectSquad to deploy squads near the deployment zone, and
 * RefreshAbilities repeats once a second to tick cooldowns on the ability buttons. Hiding the
 * screen runs OnDisable, which hands over to combat: it places the player, spawns an inventory box
 * and sends deployed squads into battle.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class UIStrategy : MonoBehaviour{

	/// <summary>
	/// Shared handle to the first instance; later copies destroy themselves in Awake.
	/// </summary>
	[System.NonSerialized]
	public static UIStrategy code;
	public Transform groupSquads;
	public Transform selectSquadGui;
	private HeavyEquipment curAOEEquipment;
	public Transform aoeMarkerPrefab;
	public Transform equipmentMapIconPrefab;

	public UnityEngine.UI.Text squadDeployedText;
	public int curDeployedSquadNum;

	public bool combatStarted = false;
	
	public CommonArray selectedSquad;
	public CommonArray selectedDestinations;

	public UnityEngine.UI.Image buttonCharge;
	public UnityEngine.UI.Image buttonCausion;
	public UnityEngine.UI.Image buttonOpenFire;
	public UnityEngine.UI.Image buttonCeaseFire;
	public UnityEngine.UI.Image buttonClearActions;
	public UnityEngine.UI.Image buttonFollowMe;
	public GameObject commandPanel;
	public GameObject btnDeploy;
	public UnityEngine.UI.Text txtTask;
	private RaycastHit hit;
	private int layerMask;
	private int layerMaskMap;
	private Ray ray;
	private Transform focusedSquadMapIcon;
	private Transform inventoryBox;

//BOX SELECT
	public Texture2D WhiteTexture; 
	public bool isSelecting = false; 
	public Vector3 mousePosition1;
	public bool dragging;
	
	public Transform abilityButtonPrefab;
	public Transform abilityButtonGroup;
	
	
	/// <summary>
	/// The first instance claims code, sets its raycast masks and starts Initiate; any later
	/// instance destroys its whole GameObject.
	/// </summary>
	public virtual void Awake () {
		
		WhiteTextureFunc();
		
		if (!code) {
			code = this;
			
			// Only layer 10 is hit when aiming equipment in CheckingAOE; layer 17 alone is used
			// for squad map icon hovering.
			layerMask = (1 << 10);
			layerMaskMap = (1 << 17);
			StartCoroutine(Initiate());
		}
		else
			Destroy(this.gameObject);
	}
	
	/// <summary>
	/// A 1x1 white texture that DrawScreenRect tints through GUI.color to draw the box fill and
	/// border.
	/// </summary>
	void WhiteTextureFunc() { 
		WhiteTexture = new Texture2D(1, 1); 
		WhiteTexture.SetPixel(0,0,Color.white); 
		WhiteTexture.Apply(); 
	} 
	
	/// <summary>
	/// Records the press point on left-button down and starts a box once the cursor moves more than
	/// 15 pixels from it. For example, a press at (100,100) dragged to (110,110) is about 14.1 away
	/// and stays a click, while (112,112) is about 17 away and starts a box. On release every
	/// SquadMapIcon in the scene selects its squad if inside the box and unselects it if outside; a
	/// plain click changes nothing here.
	/// </summary>
	public virtual void BoxSelect () { 
		if(Input.GetMouseButtonDown(0)) 
		{ 
			mousePosition1 = Input.mousePosition; 
		} 
		if (Input.GetMouseButton(0)) 
		{ 
			if (Vector3.Distance(Input.mousePosition, mousePosition1) > 15 && !dragging) 
			{ 
				isSelecting = true; 
			} 
		} 
		if (Input.GetMouseButtonUp (0)) 
		{ 
			if (isSelecting == true)
			{
				foreach (SquadMapIcon m in FindObjectsOfType(typeof(SquadMapIcon))) 
				{	
					bool isWithinBounds;
					isWithinBounds = IsWithinSelectionBounds(m.gameObject);
				
					if (isWithinBounds == true)
					{
						(m.squad.GetComponent(typeof(Squad)) as Squad).Select();
					}
					else
					{
						(m.squad.GetComponent(typeof(Squad)) as Squad).Unselect();
					}			
				
				}
			}
			
			// Cleared on every release so OnGUI stops drawing the box.
			isSelecting = false;
		} 
		
		if (isSelecting) {
			foreach (SquadMapIcon m in FindObjectsOfType(typeof(SquadMapIcon))) {
				IsWithinSelectionBounds(m.gameObject);
			}
		}
		
	} 
	
	/// <summary>
	/// OnGUI runs after Update in the frame, so the box uses the same press point and live cursor
	/// as the selection test.
	/// </summary>
	void OnGUI() { 
		if(isSelecting) 
		{ 
			// Fill at 0.25 alpha, then a 2-pixel opaque border in the same tint.
			var rect = GetScreenRect(mousePosition1, Input.mousePosition); 
			DrawScreenRect(rect, new Color(0.8f, 0.8f, 0.95f, 0.25f)); 
			DrawScreenRectBorder(rect, 2, new Color(0.8f, 0.8f, 0.95f)); 
		} 
	} 
	
	/// <summary>
	/// Input positions have their origin at the bottom left and GUI rects at the top left, so y is
	/// flipped. With a screen 1080 high, y 100 becomes 980.
	/// </summary>
	Rect GetScreenRect(Vector3 screenPosition1, Vector3 screenPosition2) { 
		// Move origin from bottom left to top left 
		screenPosition1.y = Screen.height - screenPosition1.y; 
		screenPosition2.y = Screen.height - screenPosition2.y; 
		//Calculate corners 
		var topLeft = Vector3.Min(screenPosition1, screenPosition2); 
		var bottomRight = Vector3.Max(screenPosition1, screenPosition2); 
		//Create Rect 
		return Rect.MinMaxRect(topLeft.x, topLeft.y, bottomRight.x, bottomRight.y); 
	} 
	
	void DrawScreenRect(Rect rect, Color color) { 
		GUI.color = color; 
		GUI.DrawTexture(rect, WhiteTexture); 
		// Resets the tint so later GUI drawing in this pass is not coloured.
		GUI.color = Color.white; 
	} 
	
	/// <summary>
	/// Draws four strips inside the rect, so the border grows inward and the corners overlap.
	/// </summary>
	void DrawScreenRectBorder(Rect rect, float thickness, Color color) { 
		// Top 
		DrawScreenRect(new Rect(rect.xMin, rect.yMin, rect.width, thickness), color); 
		// Left 
		DrawScreenRect(new Rect(rect.xMin, rect.yMin, thickness, rect.height), color); 
		// Right 
		DrawScreenRect(new Rect(rect.xMax - thickness, rect.yMin, thickness, rect.height), color); 
		// Bottom 
		DrawScreenRect(new Rect(rect.xMin, rect.yMax - thickness, rect.width, thickness), color); 
	} 
	
	/// <summary>
	/// The icon's world position goes to viewport space, where x and y run 0 to 1 across the camera
	/// view and z is the distance in front of the camera.
	/// </summary>
	bool IsWithinSelectionBounds(GameObject go) { 
		print(go.name);
		var camera = StrategyCamera.code.GetComponent(typeof(Camera)) as Camera; 
		var viewportBounds = GetViewportBounds(camera, mousePosition1, Input.mousePosition); 
		return viewportBounds.Contains(camera.WorldToViewportPoint(go.transform.position)); 
	} 
	
	/// <summary>
	/// Both screen corners go to viewport space. The z range runs from the near to the far clip
	/// plane, so points behind the camera or beyond the far plane fall outside the bounds.
	/// </summary>
	Bounds GetViewportBounds(Camera camera, Vector3 screenPosition1, Vector3 screenPosition2) { 
		var v1 = camera.ScreenToViewportPoint(screenPosition1); 
		var v2 = camera.ScreenToViewportPoint(screenPosition2); 
		var min = Vector3.Min(v1, v2); 
		var max = Vector3.Max(v1, v2); 
		min.z = camera.nearClipPlane; 
		max.z = camera.farClipPlane; 
		
		var bounds = new Bounds(); 
		bounds.SetMinMax(min, max); 
		return bounds; 
	} 
	
//BOX SELECT END (Multi-select part)

	public virtual void Update () {
		// Box selection runs before the hotkeys, so a drag released this frame applies before any
		// F-key selection.
		BoxSelect();
		
		if (Input.GetKeyDown(KeyCode.LeftShift)) {
			SelectSquadsByIndex();
		}		
		
		if (Input.GetKeyDown(KeyCode.F1)) {
			SelectSquadByIndex(1);
		}
		if (Input.GetKeyDown(KeyCode.F2)) {
			SelectSquadByIndex(2);
		}
		if (Input.GetKeyDown(KeyCode.F3)) {
			SelectSquadByIndex(3);
		}
		if (Input.GetKeyDown(KeyCode.F4)) {
			SelectSquadByIndex(4);
		}
		if (Input.GetKeyDown(KeyCode.F5)) {
			SelectSquadByIndex(5);
		}
		if (Input.GetKeyDown(KeyCode.F6)) {
			SelectSquadByIndex(6);
		}
		if (Input.GetKeyDown(KeyCode.F7)) {
			SelectSquadByIndex(7);
		}
		
	
		
		
		
		// Hiding the screen runs OnDisable, which starts the combat handover.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			gameObject.SetActive(false);
		}
		
		
		// Each selected squad overwrites the same button colours, so the last non-null squad in
		// the array decides the highlights. Red marks the active state and grey the inactive one.
		if (selectedSquad.items.Length > 0) {
			
			foreach (Transform squad in selectedSquad.items) {
				
				if (squad) {
					if ((squad.GetComponent(typeof(Squad)) as Squad).onCharge) {
						buttonCharge.color = Color.red;
						buttonCausion.color = Color.grey;
						
					}
					else {
						buttonCharge.color = Color.grey;
						buttonCausion.color = Color.red;
					}
					
					if ((squad.GetComponent(typeof(Squad)) as Squad).ceasefire) {
						buttonOpenFire.color = Color.grey;
						buttonCeaseFire.color = Color.red;
					}
					else {
						buttonOpenFire.color = Color.red;
						buttonCeaseFire.color = Color.grey;
					}
					
					if ((squad.GetComponent(typeof(Squad)) as Squad).followMe) {
						buttonFollowMe.color = Color.red;
					}
					else {
						buttonFollowMe.color = Color.grey;
					}
				}
				
				buttonClearActions.color = Color.grey;

				// Every button is then set to 0.7 alpha, whatever colour it got above.
				Color color = buttonCharge.color;
				color.a = 0.7f;
				buttonCharge.color = color;
				color = buttonCausion.color;
				color.a = 0.7f;
				buttonCausion.color = color;
				color = buttonOpenFire.color;
				color.a = 0.7f;
				buttonOpenFire.color = color;
				color = buttonCeaseFire.color;
				color.a = 0.7f;
				buttonCeaseFire.color = color;
				color = buttonClearActions.color;
				color.a = 0.7f;
				buttonClearActions.color = color;
				color = buttonFollowMe.color;
				color.a = 0.7f;
				buttonFollowMe.color = color;
				
				// The panel shows whenever the array has entries, even if they are null.
				commandPanel.SetActive(true);
			}
		}
		else {
			commandPanel.SetActive (false);
		}
		 
		// Aiming equipment takes priority: while curAOEEquipment is set, map icons get no hover or
		// click events.
		if (curAOEEquipment) {
			CheckingAOE();
		}
		else if (StrategyCamera.code) {
			ray = (StrategyCamera.code.GetComponent(typeof(Camera)) as Camera).ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMaskMap)) {
			
				// Enter fires only when no icon is focused. Moving straight from one icon to
				// another sends exit this frame and enter on the next.
				if (!focusedSquadMapIcon && (hit.collider.GetComponent(typeof(SquadMapIcon)) as SquadMapIcon)) {
					(hit.collider.GetComponent(typeof(SquadMapIcon)) as SquadMapIcon).MouseEnter();
					focusedSquadMapIcon = hit.collider.transform;
				}
				if (focusedSquadMapIcon) {
					if (hit.collider.transform == focusedSquadMapIcon) {
						// A press counts only on the icon that already has focus, so the first
						// frame over a new icon cannot click it.
						if (Input.GetMouseButtonDown (0)) {
							(focusedSquadMapIcon.GetComponent(typeof(SquadMapIcon)) as SquadMapIcon).MouseDown();
						}
					}
					else {
						(focusedSquadMapIcon.GetComponent(typeof(SquadMapIcon)) as SquadMapIcon).MouseExit();
						focusedSquadMapIcon = null;
					}
				}
			}
			else if (focusedSquadMapIcon) { 
				(focusedSquadMapIcon.GetComponent(typeof(SquadMapIcon)) as SquadMapIcon).MouseExit();
				focusedSquadMapIcon = null;
			}
		}
		
	
	}
		
	/// <summary>
	/// Drops the equipment if something else unselected it. A deployed item shows an area marker
	/// scaled to 50, and an undeployed one shows a map icon preview of where it will go.
	/// </summary>
	public virtual void CheckingAOE () {
		
		
		
		if (!curAOEEquipment.selected) {
			curAOEEquipment = null;
		}
		else {
			if (curAOEEquipment.deployedModel) {
				if (!curAOEEquipment.aoeMarker) {
					curAOEEquipment.aoeMarker = Utility.Instantiate(aoeMarkerPrefab);
					curAOEEquipment.aoeMarker.localScale = new Vector3(50,50,50);
				}
			}
			else {
				if (!curAOEEquipment.mapIcon) {
					curAOEEquipment.mapIcon = Utility.Instantiate(equipmentMapIconPrefab);
					(curAOEEquipment.mapIcon.GetComponent(typeof(EquipmentMapIcon)) as EquipmentMapIcon).Initiate(curAOEEquipment);
				}
			}
			
			ray = (StrategyCamera.code.GetComponent(typeof(Camera)) as Camera).ScreenPointToRay (Input.mousePosition);
			// Only a hit on layer 10 moves the preview or accepts a left click.
			if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask)) {
				
				if (curAOEEquipment.aoeMarker) {
					// The marker moves only while the hit stays within range of the deployed
					// model. With range 100, a point 120 away leaves the marker at its last valid
					// spot.
					if (Vector3.Distance (hit.point,curAOEEquipment.deployedModel.position) < curAOEEquipment.range)
						curAOEEquipment.aoeMarker.position = hit.point;
				}
				else if (curAOEEquipment.mapIcon)
					curAOEEquipment.mapIcon.position = hit.point;
					
				// A left click fires deployed equipment at the marker or deploys undeployed
				// equipment at the hit point. Either way aiming ends.
				if (Input.GetMouseButtonDown(0)) {
					if (curAOEEquipment.deployedModel) {
						if (curAOEEquipment.aoeMarker)
							curAOEEquipment.DoEffect(curAOEEquipment.aoeMarker.position);
					}
					else
						curAOEEquipment.Deploy(hit.point);
					curAOEEquipment = null;
				}
			}
			// Right-click cancels aiming and removes the previews. The null check matters because
			// a left click in the same frame may already have cleared curAOEEquipment.
			if (Input.GetMouseButtonDown(1) && curAOEEquipment) {
				if (!curAOEEquipment.deployedModel && curAOEEquipment.mapIcon)
					Destroy(curAOEEquipment.mapIcon.gameObject);
				if (curAOEEquipment.aoeMarker)
					Destroy(curAOEEquipment.aoeMarker.gameObject);
				curAOEEquipment = null;
			}
		}
	}
	
	/// <summary>
	/// Waits one frame, then hides the screen. Hiding runs OnDisable and its handover steps, since
	/// this object is already code.
	/// </summary>
	public virtual IEnumerator Initiate () {
		yield return null;
		isSelecting = false;
		gameObject.SetActive(false);

	}
	
	/// <summary>
	/// Rebuilds the squad button list and turns every army squad object on. It shows the deploy
	/// button if any deployed squad is not yet in combat.
	/// </summary>
	public virtual void RefreshSquad () {
		if (MapAgent.code) {
			Transform squadBtn = null;
			
			foreach (Transform squad in groupSquads) {
				if (squad) {
					// Destroy is deferred to the end of the frame, so the old buttons are still
					// children while the new ones are added.
					Destroy(squad.gameObject);
				}
			}
			
			Army army = MapAgent.code.GetComponent(typeof(Army)) as Army;
			
			code.btnDeploy.SetActive(false);
			
			foreach (Transform squad in army.squads.items) {
				squad.gameObject.SetActive(true);
				
				
				// A squad gets a button only if it is undeployed, has units left and is not
				// fleeing, so deploying a squad removes its button on the next rebuild.
				if ((!(squad.GetComponent(typeof(Squad)) as Squad).deployed) && ((squad.GetComponent(typeof(Squad)) as Squad).GetUnitsLeft() > 0)
					&& !(squad.GetComponent(typeof(Squad)) as Squad).fleeing) {
					squadBtn = Instantiate(RM.code.squadButton, transform.position, Quaternion.identity);
					(squadBtn.GetComponent(typeof(SquadMemberButton)) as SquadMemberButton).Initiate(squad);
					squadBtn.SetParent(groupSquads);
					squadBtn.localScale = Vector3.one;
				}
				
				if ((squad.GetComponent(typeof(Squad))as Squad).deployed && !(squad.GetComponent(typeof(Squad))as Squad).inCombat) {
					code.btnDeploy.SetActive(true);
				}
				
			}
			
			CheckDeployedUnitsNum();
		}
	}
	
	/// <summary>
	/// Called only on the frame LeftShift goes down, so it selects a squad only when an F key goes
	/// down in that same frame.
	/// </summary>
	public virtual void SelectSquadsByIndex () {
	
		if (Input.GetKeyDown(KeyCode.F1)) {
			SelectSquadByIndex(1);
		}
		if (Input.GetKeyDown(KeyCode.F2)) {
			SelectSquadByIndex(2);
		}
		if (Input.GetKeyDown(KeyCode.F3)) {
			SelectSquadByIndex(3);
		}
		if (Input.GetKeyDown(KeyCode.F4)) {
			SelectSquadByIndex(4);
		}
		if (Input.GetKeyDown(KeyCode.F5)) {
			SelectSquadByIndex(5);
		}
		if (Input.GetKeyDown(KeyCode.F6)) {
			SelectSquadByIndex(6);
		}
		if (Input.GetKeyDown(KeyCode.F7)) {
			SelectSquadByIndex(7);
		}
	}
	
	/// <summary>
	/// Selects the first deployed squad whose squadIndex matches; undeployed squads are skipped,
	/// and if none match nothing happens.
	/// </summary>
	public virtual void SelectSquadByIndex (int index) {
	
		Transform[] squads = (MapAgent.code.GetComponent(typeof(Army)) as Army).squads.items;
		
		foreach (Transform squad in squads) {
			if (squad && (squad.GetComponent(typeof(Squad)) as Squad).deployed && (squad.GetComponent(typeof(Squad)) as Squad).squadIndex == index) {
				(squad.GetComponent(typeof(Squad)) as Squad).Select();
				break;
			}
		}
		
	
	}
	
	/// <summary>
	/// Deploys a squad only if its remaining units fit under the cap. With 12 deployed, a squad of
	/// 5 and a cap of 20, 17 fits; with a cap of 16 the prompt shows instead.
	/// </summary>
	public virtual void ButtonSelectSquad (Transform squad) {
	
		if (CheckDeployedUnitsNum() + (squad.GetComponent(typeof(Squad)) as Squad).GetUnitsLeft() <= MapAgent.code.GetDeploymentCap()) {
			(squad.GetComponent(typeof(Squad)) as Squad).deployed = true;
			selectSquadGui = Utility.Instantiate(RM.code.squadMapIcon);
			(selectSquadGui.GetComponent(typeof(SquadMapIcon)) as SquadMapIcon).Initiate(squad);
			(squad.GetComponent(typeof(Squad)) as Squad).Select();
			// Integer Random.Range excludes its max, so the offset on x and z is -20 to 19.
			selectSquadGui.position = DeploymentZone.code.transform.position + new Vector3(Random.Range(-20,20), 0,Random.Range(-20,20));
			// The squad takes the icon position before the icon's height is snapped to the
			// terrain, so the squad keeps the zone's height.
			squad.position = selectSquadGui.position;
			float terrainY = TerrainControl.code.GetYOnMap(selectSquadGui.position);
			Vector3 guiPos = selectSquadGui.position;
			guiPos.y = terrainY;
			selectSquadGui.position = guiPos;
			(squad.GetComponent(typeof(Squad)) as Squad).GenerateSquadInfo();
			
			
			// Rebuilding drops this squad's button, since it is now deployed.
			RefreshSquad();
		}
		else
			UICombat.code.AddPrompt("Increase Leadership skill to deploy more squads");
	}
	
	/// <summary>
	/// Updates the "Units Deployed x/cap" label and returns the army's curDeployedUnitNum, read
	/// after calling GetDeployedUnitsNum; without a MapAgent it returns 0 and leaves the label
	/// alone.
	/// </summary>
	public virtual int CheckDeployedUnitsNum () {
		
		if (MapAgent.code) {
			(MapAgent.code.GetComponent(typeof(Army)) as Army).GetDeployedUnitsNum();
			squadDeployedText.text = "Units Deployed " + (MapAgent.code.GetComponent(typeof(Army)) as Army).curDeployedUnitNum+ "/"+ MapAgent.code.GetDeploymentCap();
			return (MapAgent.code.GetComponent(typeof(Army)) as Army).curDeployedUnitNum;
		}
		else
			return 0;

	}
	
	
	public virtual void OnDisable () {
		
		// A duplicate destroyed in Awake leaves the battle to the screen that is kept.
		if (code != this) return;
		
		// Before the first handover the player moves to its map icon, snapped to the terrain, and
		// its first child sits 20 units above.
		if (!combatStarted && Player.code) {
			Player.code.transform.position = PlayerMapIcon.code.transform.position;
			Player.code.transform.position = TerrainControl.code.GetPointOnMap(Player.code.transform.position);
			Player.code.transform.GetChild(0).localPosition = new Vector3(0,20,0);
		}
		
		// The field keeps a single box: a new one is made only when none exists. It sits 2 units
		// along x from the player at terrain height.
		if (!inventoryBox && Player.code) {
			inventoryBox = Utility.Instantiate(RM.code.inventoryBox);
			inventoryBox.position = Player.code.transform.position;
			float tempX = inventoryBox.position.x + 2;
			Vector3 boxPos = inventoryBox.position;
			boxPos.x = tempX;
			inventoryBox.position = boxPos;
			float terrainY = TerrainControl.code.GetYOnMap(inventoryBox.position);
			boxPos = inventoryBox.position;
			boxPos.y = terrainY;
			inventoryBox.position = boxPos;
		}
		
		if (StrategyCamera.code)
			StrategyCamera.code.gameObject.SetActive(false);
			
		if (Application.loadedLevelName != "World")
			QualitySettings.shadowDistance = 100;
			
		
		Terrain terrain = Terrain.activeTerrain;
		// Needs an active terrain in the scene and a UISettings instance.
		terrain.detailObjectDistance = UISettings.code.grassDistance;
		
		// Sends deployed squads into combat. combatStarted then stops later disables from moving
		// the player again.
		ButtonDeploy();
		combatStarted = true;
		
	}
	
	/// <summary>
	/// Runs only for the shared instance and only outside the "World" scene.
	/// </summary>
	public virtual void OnEnable () {
		
		if (code == this) {
		
			if (Application.loadedLevelName != "World") {
				
				if (RM.code) 
					Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
					
					
				QualitySettings.shadowDistance = 100;
				
				btnDeploy.SetActive(false);
				
				isSelecting = false;
				
				foreach (Transform abilityButton in abilityButtonGroup) {
					if (abilityButton) {
						Destroy(abilityButton.gameObject);
					}
				}
				
				Transform avatar;
				
				// Any action other than "Enter" sets up deployment. "Enter" restores the player
				// and hides the screen at once.
				if (MapAgent.code.agentAction != "Enter") {
					
					if (!Player.code) {
						avatar = Utility.Instantiate(RM.code.fpsPlayer);
						avatar.position = PlayerMapIcon.code.transform.position;
						avatar.forward = PlayerMapIcon.code.transform.forward;
						// The repeating refresh starts only when a new player avatar is spawned
						// here. Each call ticks ability cooldowns by one, so cooldowns count in
						// seconds.
						ResetAbilities();
						RefreshAbilities();
						InvokeRepeating("RefreshAbilities", 1, 1);
					}
					
					
					RefreshSquad();
					CheckDeployedUnitsNum();
					
					if (StrategyCamera.code) {
						// Turning the camera off and on again reruns its OnDisable and OnEnable.
						StrategyCamera.code.gameObject.SetActive(false);
						StrategyCamera.code.gameObject.SetActive(true);
					}
					
				}
				else {
					if (!Player.code) {
						avatar = Utility.Instantiate(RM.code.fpsPlayer);
						avatar.position = PlayerMapIcon.code.transform.position;
						avatar.forward = PlayerMapIcon.code.transform.forward;
						avatar.position = TerrainControl.code.GetPointOnMap(avatar.position);
					}
					else {
						// Returns the player to its saved position and then resets that position
						// to zero.
						Player.code.transform.position = MapAgent.code.lastPos; 
						MapAgent.code.lastPos = Vector3.zero;
					}
					
					if (StrategyCamera.code)
						StrategyCamera.code.gameObject.SetActive(false);
						
					gameObject.SetActive(false);
					
					
				}
			}
		}
		
	}
	
	/// <summary>
	/// Destroys the ability buttons and resets the cooldowns of up to five heavy equipment slots.
	/// </summary>
	public virtual void ResetAbilities () {
		
		foreach (Transform abilityButton in abilityButtonGroup) {
			if (abilityButton) {
				Destroy(abilityButton.gameObject);
			}
		}
		
		if (MapAgent.code) {
			if (MapAgent.code.he1)
				(MapAgent.code.he1.GetComponent(typeof(HeavyEquipment)) as HeavyEquipment).ResetCD();
			if (MapAgent.code.he2)
				(MapAgent.code.he2.GetComponent(typeof(HeavyEquipment)) as HeavyEquipment).ResetCD();
			if (MapAgent.code.he3)
				(MapAgent.code.he3.GetComponent(typeof(HeavyEquipment)) as HeavyEquipment).ResetCD();
			if (MapAgent.code.he4)
				(MapAgent.code.he4.GetComponent(typeof(HeavyEquipment)) as HeavyEquipment).ResetCD();
			if (MapAgent.code.he5)
				(MapAgent.code.he5.GetComponent(typeof(HeavyEquipment)) as HeavyEquipment).ResetCD();
		}
		
	}
		
	/// <summary>
	/// Builds or updates one button for each filled equipment slot, in slot order.
	/// </summary>
	public virtual void RefreshAbilities () {
		
		if (MapAgent.code) {	

			if (MapAgent.code.he1)
				GenerateAbilityButton(MapAgent.code.he1);
			if (MapAgent.code.he2)
				GenerateAbilityButton(MapAgent.code.he2);
			if (MapAgent.code.he3)
				GenerateAbilityButton(MapAgent.code.he3);
			if (MapAgent.code.he4)
				GenerateAbilityButton(MapAgent.code.he4);
			if (MapAgent.code.he5)
				GenerateAbilityButton(MapAgent.code.he5);
		}
		
	}
	
	/// <summary>
	/// Reuses the equipment's button and makes a new one only when it has none. A destroyed button
	/// counts as missing under Unity's null check.
	/// </summary>
	public virtual void GenerateAbilityButton (Transform item) {
		HeavyEquipment equip = item.GetComponent(typeof(HeavyEquipment)) as HeavyEquipment;
		Item pickUp = item.GetComponent(typeof(Item)) as Item;
		AbilityButton button = null;
		bool useable = true;
		
		
		if (!equip.uiButton) {
			equip.uiButton = Instantiate(abilityButtonPrefab,transform.position,Quaternion.identity);
			equip.uiButton.SetParent(abilityButtonGroup);
			equip.uiButton.localScale = Vector3.one;
		}
		equip.uiButton.name = item.name;
		button = equip.uiButton.GetComponent(typeof(AbilityButton)) as AbilityButton; 
		
		
		// The cooldown ticks down only while ammo remains, so with no ammo it stays frozen and the
		// item is unusable. For example, cd 3 with ammo 2 becomes cd 2, and the label shows
		// "(2s)".
		int ammoCount = MapAgent.code.GetMiscItemCount(equip.ammo.name);
		if (ammoCount <=0)
			useable = false;
		else if (equip.cd > 0)
			equip.cd -= 1;	
		button.ammo.text = ammoCount.ToString();
		button.txt.text = pickUp.GetName();
		
		
		if (!equip.deployedModel) {
			if (equip.cd == 0) {
				// Language 0 is English and 1 is Chinese; any other value leaves the label text
				// unchanged.
				switch (UISettings.code.language) {
					case 0:
						button.stats.text = "Deployable";
						break;
					case 1:
						button.stats.text = "可部署";
						break;
				}
				button.stats.color = Color.yellow;
				button.cover.SetActive(false);
				// The ready hint fires only when the button turns from locked to interactable, so
				// once for each time it becomes ready.
				bool wasLocked = !(button.GetComponent(typeof(UnityEngine.UI.Button)) as UnityEngine.UI.Button).interactable;
				(button.GetComponent(typeof(UnityEngine.UI.Button)) as UnityEngine.UI.Button).interactable = true;
				
				
				if (wasLocked) {
					switch (UISettings.code.language) {
						case 0:
							UICombat.code.AddRollHint(pickUp.GetName() + " is ready to be deployed", Color.white, null);
							break;
						case 1:
							UICombat.code.AddRollHint(pickUp.GetName() + "可以部署了", Color.white, null);
							break;
					}
				}
			}
			else {
				useable = false;
				switch (UISettings.code.language) {
					case 0:
						button.stats.text = "Preparing(" + equip.cd +"s)";
						break;
					case 1:
						button.stats.text = "准备中(" + equip.cd +"s)";
						break;
				}
				button.stats.color = Color.white;
				button.cover.SetActive(true);
				(button.GetComponent(typeof(UnityEngine.UI.Button)) as UnityEngine.UI.Button).interactable = false;
				
			}
		}
		else {
			// A deployed item with cd 0 shows "Can Fire" even with no ammo, but useable stays
			// false and the equipment is locked below.
			if (equip.cd == 0) {
				switch (UISettings.code.language) {
					case 0:
						button.stats.text = "Can Fire";
						break;
					case 1:
						button.stats.text = "可发射";
						break;
				}
				button.stats.color = Color.green;
				button.cover.SetActive(false);
				bool wasLocked = !(button.GetComponent(typeof(UnityEngine.UI.Button)) as UnityEngine.UI.Button).interactable;
				(button.GetComponent(typeof(UnityEngine.UI.Button)) as UnityEngine.UI.Button).interactable = true;
				
				
				if (wasLocked) {
					switch (UISettings.code.language) {
						case 0:
							UICombat.code.AddRollHint(pickUp.GetName() + " is ready to fire now", Color.white, null);
							break;
						case 1:
							UICombat.code.AddRollHint(pickUp.GetName() + "可以发射了", Color.white, null);
							break;
					}
					
				}
				
				
				
			}
			else {
				useable = false;
				
				if (ammoCount > 0) {
					switch (UISettings.code.language) {
						case 0:
							button.stats.text = "Reloading(" + equip.cd +"s)";
							break;
						case 1:
							button.stats.text = "装弹中(" + equip.cd +"s)";
							break;
					}
					button.stats.color = Color.white;
					button.cover.SetActive(true);
					(button.GetComponent(typeof(UnityEngine.UI.Button)) as UnityEngine.UI.Button).interactable = false;
				}
				else {
					switch (UISettings.code.language) {
						case 0:
							button.stats.text = "No Ammo";
							break;
						case 1:
							button.stats.text = "弹药耗尽";
							break;
					}
					button.stats.color = Color.red;
					button.cover.SetActive(true);
					(button.GetComponent(typeof(UnityEngine.UI.Button)) as UnityEngine.UI.Button).interactable = false;
				}
				
				
				
			}
		}
		
		button.icon.texture = pickUp.icon;
		button.equipment = item.GetComponent(typeof(HeavyEquipment)) as HeavyEquipment;
		// Locking follows useable, not the label. Any case with no ammo or a running cooldown
		// locks the equipment.
		if (!useable)
			equip.Lock();
		else
			equip.Unlock();
		
		
	}

	
	/// <summary>
	/// Each command applies to every entry in selectedSquad. Charge plays a radio line about half
	/// the time.
	/// </summary>
	public virtual void ButtonCharge () {
	
		Transform[] squads = selectedSquad.items;
		
		foreach (Transform squad in squads) {
			(squad.GetComponent(typeof(Squad)) as Squad).Charge();
			if (Random.Range(0f,1f) < 0.5f) {
				Global.code.PlayRadio(RM.code.maleVoices[0].moving[Random.Range(0,RM.code.maleVoices[0].moving.Length)], squad.GetComponent(typeof(Squad)) as Squad);
			}
		}
		
	}
	
	public virtual void ButtonCaution () {
	
		Transform[] squads = selectedSquad.items;
		
		foreach (Transform squad in squads) {
			(squad.GetComponent(typeof(Squad)) as Squad).Caution();
		}
		
	}
	
	public virtual void ButtonOpenFire () {
	
		Transform[] squads = selectedSquad.items;
		
		foreach (Transform squad in squads) {
			(squad.GetComponent(typeof(Squad)) as Squad).OpenFire();
		}
		
	}
	
	public virtual  void ButtonCeaseFire () {
	
		Transform[] squads = selectedSquad.items;
		
		foreach (Transform squad in squads) {
			(squad.GetComponent(typeof(Squad)) as Squad).CeaseFire();
		}
		
	}
	
	/// <summary>
	/// The GetDown coroutine runs on this component, so it stops if this screen is deactivated.
	/// </summary>
	public virtual void ButtonGetDown () {
		Transform[] squads = selectedSquad.items;
		
		foreach (Transform squad in squads) {
			(squad.GetComponent(typeof(Squad)) as Squad).alertLevel = 50;
			StartCoroutine((squad.GetComponent(typeof(Squad)) as Squad).GetDown());
			(squad.GetComponent(typeof(Squad)) as Squad).Caution();		
		}
	
	}
	
	/// <summary>
	/// Toggles each squad on its own, so a mixed selection swaps states. Only squads that start
	/// following play the radio line.
	/// </summary>
	public virtual void ButtonFollowMe () {
		Transform[] squads = selectedSquad.items;
		
		foreach (Transform squad in squads) {
			if (!(squad.GetComponent(typeof(Squad)) as Squad).followMe) {
				(squad.GetComponent(typeof(Squad)) as Squad).FollowMe();
				if (Random.Range(0f,1f) < 1) {
					Global.code.PlayRadio(RM.code.maleVoices[0].ok[Random.Range(0,RM.code.maleVoices[0].ok.Length)], squad.GetComponent(typeof(Squad)) as Squad);
				}
			}
			else {
				(squad.GetComponent(typeof(Squad)) as Squad).Unfollow();
			}
		}
	
	}
	
	public virtual void ButtonClearOrders () {
		Transform[] squads = selectedSquad.items;
		
		foreach (Transform squad in squads) {
			(squad.GetComponent(typeof(Squad)) as Squad).ClearWaypoints();
		}
		
	}
	
	/// <summary>
	/// Each squad plays a retreat line, retreats and is unselected.
	/// </summary>
	public virtual void ButtonRetreat () {
		Transform[] squads = selectedSquad.items;
		
		foreach (Transform squad in squads) {
			Global.code.PlayRadio(RM.code.maleVoices[0].retreat[Random.Range(0,RM.code.maleVoices[0].retreat.Length)], squad.GetComponent(typeof(Squad)) as Squad);
			(squad.GetComponent(typeof(Squad)) as Squad).Retreat();
			(squad.GetComponent(typeof(Squad)) as Squad).Unselect();
		}
		
	}
	
	/// <summary>
	/// Every deployed squad not yet in combat enters combat, sets its tactics and is selected.
	/// combatStarted is set only if at least one squad qualifies.
	/// </summary>
	public virtual void ButtonDeploy () {
		Transform[] squads = (MapAgent.code.GetComponent(typeof(Army)) as Army).squads.items;
		
		foreach (Transform squad in squads) {
			if (squad && (squad.GetComponent(typeof(Squad)) as Squad).deployed && !(squad.GetComponent(typeof(Squad)) as Squad).inCombat) {
				(squad.GetComponent(typeof(Squad)) as Squad).EnterCombat();
				(squad.GetComponent(typeof(Squad)) as Squad).Tactics();
				(squad.GetComponent(typeof(Squad)) as Squad).Select();
				

				combatStarted = true;
				
			}
		}
		// With all deployed squads now in combat, the rebuild hides the deploy button.
		RefreshSquad();
	}
	
	/// <summary>
	/// Stores the equipment for CheckingAOE from the next Update on. Select marks it selected,
	/// which CheckingAOE checks every frame.
	/// </summary>
	public virtual void AbilityButtonClick (HeavyEquipment _curAOEEquipment) {
		curAOEEquipment = _curAOEEquipment;
		curAOEEquipment.Select();
	}
}
