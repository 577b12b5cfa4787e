/*
 * Drives the player's party on the world map and keeps its campaign state in one component that
 * any script can reach through the static `code` field. Update turns mouse clicks into
 * NavMeshAgent moves. On reaching a target it opens the town, mission or army dialog and records
 * why in `@event`. CS runs once a second for healing, food, morale, storage size and enemy
 * difficulty. Attack and Bar set `agentAction` and `curArmy` before loading a battle or interior
 * scene; Continue then reads `result` to apply morale, streak, loot or penalties, and LoadWorld
 * calls Leave, which clears the encounter fields. AddCoin and the he/hea slot methods manage
 * credits and equipment.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityScript.Lang;
using Object = UnityEngine.Object;

/// <summary>
/// Awake fetches Army, AudioSource, NavMeshAgent, Animator and Storage from this GameObject and
/// uses them without null checks, so all five must be present, and `gen` must be assigned.
/// </summary>
[Serializable]
public class MapAgent : MonoBehaviour
{
	/// <summary>
	/// The single live instance; the first Awake sets it, and any later instance destroys its own
	/// GameObject.
	/// </summary>
	[NonSerialized]
	public static MapAgent code;

	/// <summary>
	/// Kept as a field so the click handling later in the same Update reuses the point and collider
	/// from the hover raycast.
	/// </summary>
	private RaycastHit hit;

	private NavMeshAgent agent;

	private Animator anim;

	private Camera mainCamera;

	/// <summary>
	/// The player's inventory, holding credits, food and items; CS recomputes its maxSlots every
	/// second, so a value set elsewhere does not last.
	/// </summary>
	public Storage _Storage;

	private Army _Army;

	private AudioSource aud;

	public Transform worldCamTarget;

	/// <summary>
	/// When not empty, Attack loads this scene for every skirmish and escort instead of a random
	/// map from the RM lists.
	/// </summary>
	public string testMap;

	/// <summary>
	/// The player character's stats: level, leadership and health feed the difficulty, the caps and
	/// the health bar.
	/// </summary>
	public NPCGen gen;

	/// <summary>
	/// Filled by ShowLoot; its slot limit is raised to 100 while filling and then shrunk to fit
	/// what was added.
	/// </summary>
	public Storage lootStorage;

	/// <summary>
	/// The transform being walked toward; Update treats the agent as arrived within 8 units, and CS
	/// re-paths while it is set.
	/// </summary>
	public Transform targetLocation;

	/// <summary>
	/// The town, mission or army the agent has reached or been attacked by; the menu buttons
	/// (trade, Bar, ButtonAttack, PayAndGo) act on it.
	/// </summary>
	public Transform curLocation;

	/// <summary>
	/// The opponent of the current battle, set by Attack and read by Continue, ShowLoot and
	/// GetMaxLootValue.
	/// </summary>
	public Transform curArmy;

	public int reputation;

	public int karma;

	public float moraleBuff;

	public int playerPoints;

	public int firstaid;

	/// <summary>
	/// Skill levels, each linear in the code shown: inventorymanagement adds 12 storage slots,
	/// navigation 20% map speed, medical four times the base heal, looting 5% loot budget and
	/// training 10% battle experience per level.
	/// </summary>
	public int inventorymanagement;

	public int heavyequipment;

	public int trading;

	public int carrying;

	public int navigation;

	public int commanding;

	public int medical;

	public int looting;

	public int training;

	/// <summary>
	/// Equipment slots he1–he5 and hea1–hea10; AddItem and InstantiateEquipment address them by
	/// their field name given as a string.
	/// </summary>
	public Transform he1;

	public Transform he2;

	public Transform he3;

	public Transform he4;

	public Transform he5;

	public Transform hea1;

	public Transform hea2;

	public Transform hea3;

	public Transform hea4;

	public Transform hea5;

	public Transform hea6;

	public Transform hea7;

	public Transform hea8;

	public Transform hea9;

	public Transform hea10;

	public AudioClip sndFootStep;

	public AudioClip sndTruck;

	/// <summary>
	/// Battle outcome read by Continue, such as "WinSkirmish" or "LostDefence"; Leave resets it to
	/// empty.
	/// </summary>
	public string result;

	/// <summary>
	/// Kind of scene entered: "Enter", "Defence", "Invasion", "Escort" or "Skirmish"; Continue
	/// checks it for "Defence".
	/// </summary>
	public string agentAction;

	/// <summary>
	/// Why the current dialog opened: "ApproachTown", "Mission", "PlayerAttack" or "BeingAttacked".
	/// </summary>
	public string @event;

	/// <summary>
	/// Recomputed every second in CS as 1 + level bonus + winloseCounter + startGameBuff.
	/// </summary>
	public float enemyDifficultyMultipier;

	/// <summary>
	/// Streak value: a win first lifts a negative value to 0 and then adds 0.1 while below 0.3, and
	/// a loss mirrors this downward. Example: after three wins about 0.3; one loss then gives 0,
	/// then -0.1.
	/// </summary>
	public float winloseCounter;

	/// <summary>
	/// Added to the difficulty; Continue raises a negative value by 0.1 per resolved battle and
	/// sets a non-negative one to 0.
	/// </summary>
	public float startGameBuff;

	/// <summary>
	/// Counts CS ticks; it is reset after reaching 16, so the food and morale step runs every 16th
	/// tick, about every 16 seconds.
	/// </summary>
	public int UpdateCounter;

	public int playerKills;

	public int playerTotalKills;

	public int partyKills;

	public int playerDeathes;

	public int partyDeathes;

	public int battlesWon;

	public int battlesLose;

	public int moneyMade;

	public int paydays;

	public int wageNeedsToPay;

	public int wageDue;

	public Transform treasurer;

	public Transform equipmentManager;

	public Transform commisar;

	public Transform diplomat;

	public Transform masterMedic;

	public Transform trainer;

	public string lastSceneName;

	public Vector3 lastPos;

	/// <summary>
	/// When false, Update ignores keys, hover and clicks on the map; SetCanMove sets it.
	/// </summary>
	public bool canMove;

	/// <summary>
	/// Only one marker exists at a time: each click destroys the previous one before placing a new
	/// one.
	/// </summary>
	private Transform destinationMarker;

	public MapAgent() : base()
	{
	}

	public virtual void Awake()
	{
		// The first instance claims the singleton; any copy that wakes later removes itself, so
		// only one agent exists.
		if (!((bool)MapAgent.code))
		{
			MapAgent.code = this;
			this._Army = (Army)this.GetComponent(typeof(Army));
			this.aud = (AudioSource)this.GetComponent(typeof(AudioSource));
			this.agent = (NavMeshAgent)this.GetComponent(typeof(NavMeshAgent));
			this.anim = (Animator)this.GetComponent(typeof(Animator));
			this._Storage = (Storage)this.GetComponent(typeof(Storage));
			this.gen.isPlayer = true;
			this.canMove = true;
			this.aud.clip = this.sndFootStep;
			// The footstep clip is started once here; Update then sets its volume from the agent's
			// speed instead of starting and stopping it.
			this.aud.Play();
			// CS first runs after one second and then once every second for the life of this
			// component.
			this.InvokeRepeating("CS", 1, 1);
		}
		else
		{
			Object.Destroy(this.gameObject);
		}
	}

	public virtual void Start()
	{
		// InstantiateEquipment runs only after the coroutine's one-frame yield, so it happens
		// after the Start methods of this frame.
		this.StartCoroutine(this.Initiate());
	}

	public virtual IEnumerator Initiate()
	{
		yield return null;
		this.InstantiateEquipment();
	}

	public virtual void SetDestination(Vector3 dest)
	{
		// Clicks are ignored while a GUI or the desktop panel is open; clearing targetLocation
		// means reaching this point opens no dialog.
		if (!Global.code.onGUI && !UIDesktop.code.gameObject.activeSelf)
		{
			this.agent.SetDestination(dest);
			this.targetLocation = null;
		}
	}

	/// <summary>
	/// Unlike SetDestination this has no GUI check, and it keeps the target so Update can detect
	/// arrival and CS can follow a moving target.
	/// </summary>
	public virtual void GoToArmy(Transform location)
	{
		this.agent.SetDestination(location.position);
		this.targetLocation = location;
	}

	public virtual void Update()
	{
		// The main camera is looked up lazily, since it may not exist yet when Awake runs.
		if (!((bool)this.mainCamera) && (bool)Camera.main)
		{
			this.mainCamera = Camera.main;
		}
		// Keys, hover, clicks and footstep audio work only in the World scene with no desktop,
		// government or game-mode panel and no GUI open, and while canMove is true; otherwise the
		// footsteps are muted.
		if (!UIDesktop.code.gameObject.activeSelf && !UIGovernment.code.gameObject.activeSelf && !UIGameMode.code.gameObject.activeSelf && Application.loadedLevelName == "World" && (bool)Global.code && !Global.code.onGUI && this.canMove)
		{
			// The settings' keys open the party and the character screens.
			if (Input.GetKeyDown(UISettings.code.keyParty))
			{
				UIParty.code.OpenPartyPanel();
			}
			if (Input.GetKeyDown(UISettings.code.keyCharacter) || Input.GetKeyDown(UISettings.code.keyInventory))
			{
				UIInventory.code.gameObject.SetActive(true);
			}
			if ((bool)this.mainCamera)
			{
				Ray ray = this.mainCamera.ScreenPointToRay(Input.mousePosition);
				// The ray has no length limit and uses the default layers, so any collider under
				// the mouse can be hit.
				if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
				{
					// Hovering an army shows its info and sets the attack cursor for an enemy
					// faction and the enter cursor for any other; anything else hides the info and
					// restores the normal cursor.
					if ((bool)(Army)hit.collider.GetComponent(typeof(Army)))
					{
						UICombat.code.ShowArmyInfo((Army)hit.collider.GetComponent(typeof(Army)));
						if (((Army)hit.collider.GetComponent(typeof(Army))).faction.IsEnemyFactionToPlayer())
						{
							Cursor.SetCursor(RM.code.cursorAttack, Vector2.zero, CursorMode.Auto);
						}
						else
						{
							Cursor.SetCursor(RM.code.cursorEnter, Vector2.zero, CursorMode.Auto);
						}
					}
					else
					{
						UICombat.code.HideArmyInfo();
						Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
					}
					// A left click drops the marker at the hit point; an army is approached with
					// GoToArmy, and any other point goes through SetDestination, which may refuse
					// while a GUI is open.
					if (Input.GetMouseButtonDown(0))
					{
						if ((bool)destinationMarker)
						{
							Object.Destroy(destinationMarker.gameObject);
						}
						this.destinationMarker = Object.Instantiate<Transform>(RM.code.destinationMarker);
						this.destinationMarker.position = hit.point;
						if ((bool)(Army)hit.collider.GetComponent(typeof(Army)))
						{
							this.GoToArmy(hit.collider.transform);
						}
						else
						{
							this.SetDestination(hit.point);
						}
					}
				}
			}
			if (!UICombat.code.pausePanel.activeSelf)
			{
				// Volume is speed × 0.3, capped at the sfx setting. Example: speed 2 gives 0.6,
				// and a faster agent is held at sfxVolume.
				this.aud.volume = this.agent.velocity.magnitude * 0.3f;
				if (!(this.aud.volume <= UISettings.code.sfxVolume))
				{
					this.aud.volume = UISettings.code.sfxVolume;
				}
				this.anim.SetFloat("speed", this.agent.velocity.magnitude);
			}
			else
			{
				// The pause panel mutes the steps and stops the walk animation without touching
				// the path.
				this.aud.volume = 0;
				this.anim.SetFloat("speed", 0);
			}
		}
		else
		{
			this.aud.volume = 0;
		}
		// Arrival is checked outside the input gate, so it still fires while panels are open.
		if ((bool)this.targetLocation)
		{
			// Within 8 units the path is cleared and the target becomes curLocation before a
			// dialog opens.
			if (!(Vector3.Distance(this.transform.position, this.targetLocation.position) >= 8))
			{
				this.agent.ResetPath();
				this.curLocation = this.targetLocation;
				this.targetLocation = null;
				// The dialog is chosen by component: a Location opens the town, a Mission the
				// mission panel, and anything else is treated as an army to attack.
				if ((bool)(Location)this.curLocation.GetComponent(typeof(Location)))
				{
					this.@event = "ApproachTown";
					UITown.code.ShowTown();
				}
				else if ((bool)(Mission)this.curLocation.GetComponent(typeof(Mission)))
				{
					this.@event = "Mission";
					UIMission.code.ShowMission();
				}
				else
				{
					this.@event = "PlayerAttack";
					UIDialog.code.ShowArmy();
				}
			}
		}
		// Setting speed to 0 freezes the agent while a GUI is open but keeps its path, so movement
		// resumes once the GUI closes.
		if (Global.code.onGUI || UIDesktop.code.gameObject.activeSelf)
		{
			this.anim.SetFloat("speed", 0);
			this.agent.speed = 0;
		}
		else
		{
			// Speed is 20 minus 0.03 per unit and 0.03 per storage entry, times 1 + 0.2 per
			// navigation level, with a floor of 1. Example: 50 units and 48 entries give 17.06;
			// navigation 2 gives about 23.9.
			this.agent.speed = 20 - this._Army.GetUnitsLeft() * 0.03f - Extensions.get_length(this._Storage.items.items) * 0.03f;
			this.agent.speed = this.agent.speed * (1 + this.navigation * 0.2f);
			if (!(this.agent.speed >= 1))
			{
				this.agent.speed = 1;
			}
		}
	}

	/// <summary>
	/// Runs once per second from the InvokeRepeating set in Awake.
	/// </summary>
	public virtual void CS()
	{
		if ((bool)this.targetLocation)
		{
			// Re-issues the path while outside the target's sphere collider radius times its x
			// scale, so a moving army is followed. Example: radius 5 at scale 2 triggers beyond 10
			// units. The target must carry a SphereCollider.
			if (!(Vector3.Distance(this.transform.position, this.targetLocation.position) <= ((SphereCollider)this.targetLocation.GetComponent(typeof(SphereCollider))).radius * this.targetLocation.localScale.x))
			{
				this.GoToArmy(this.targetLocation);
			}
		}
		// Level bonus is 0.015 per level, capped at 2. Example: level 40 gives 0.6, so with a zero
		// streak and buff the multiplier is 1.6.
		float levelBonus = this.gen.level * 0.015f;
		if (!(levelBonus <= 2))
		{
			levelBonus = 2;
		}
		this.enemyDifficultyMultipier = 1 + levelBonus + this.winloseCounter + this.startGameBuff;
		UICombat.code.healthText.text = Mathf.Floor(this.gen.curHealth).ToString();
		// The health bar's x scale is the current-to-maximum health ratio, so half health draws a
		// half-width bar.
		float healthRatio = this.gen.curHealth * 1.0f / this.gen.maxHealth;
		Vector3 localScale = UICombat.code.healthBar.localScale;
		localScale.x = healthRatio;
		UICombat.code.healthBar.localScale = localScale;
		// Storage size is 48 plus 12 per inventory-management level. Example: level 2 gives 72
		// slots.
		this._Storage.maxSlots = 48 + this.inventorymanagement * 12;
		// Reset every tick, so the -3 starvation penalty applies only on the tick it is added.
		this.moraleBuff = 0;
		if (Application.loadedLevelName == "World" && !UICombat.code.pausePanel.activeSelf)
		{
			if (this._Storage.GetFoodAmount() > 0)
			{
				// While any food is stored, every unit and the player heal 0.5 × (1 + 4 × medical)
				// per second. Example: medical 2 gives 4.5.
				float healAmount = 0.5f;
				healAmount *= 1 + this.medical * 4;
				this._Army.AddHealthToAllUnits(healAmount);
				this.gen.curHealth = this.gen.curHealth + healAmount;
			}
			this.UpdateCounter++;
			if (this.UpdateCounter > 15)
			{
				this.UpdateCounter = 0;
				if (!UICombat.code.pausePanel.activeSelf)
				{
					if (this._Army.GetUnitsLeft() > 0)
					{
						// Each surviving unit eats one food per step.
						this._Storage.ConsumeFood((int)(this._Army.GetUnitsLeft() * 1f));
					}
					// Average morale drifts toward 70 by one point per step: up when below, down
					// when above, unchanged at exactly 70.
					if (!(this._Army.GetAverageMorale() >= 70))
					{
						this._Army.AddMorale(1, false);
					}
					else if (!(this._Army.GetAverageMorale() <= 70))
					{
						this._Army.AddMorale(-1, false);
					}
					// With no food left after eating, all units and the player lose 10 health and
					// morale drops by the 3-point buff.
					if (this._Storage.GetFoodAmount() <= 0)
					{
						this.moraleBuff -= 3;
						this._Army.AddHealthToAllUnits(-10);
						this.gen.curHealth = this.gen.curHealth - 10;
					}
					this._Army.AddMorale(this.moraleBuff, false);
				}
			}
		}
	}

	/// <summary>
	/// Removes one random squad from the player's army and announces it in the chosen language; an
	/// empty squad list or an empty pick does nothing.
	/// </summary>
	public virtual void Desert()
	{
		if (Extensions.get_length(this._Army.squads.items) > 0)
		{
			Transform deserter = this._Army.squads.items[UnityEngine.Random.Range(0, Extensions.get_length(this._Army.squads.items))];
			if ((bool)deserter)
			{
				int language = UISettings.code.language;
				if (language == 0)
				{
					UICombat.code.AddRollHint("Your army morale is too low and " + ((Squad)deserter.GetComponent(typeof(Squad))).GetName() + " deserted!", Color.red, null);
				}
				else if (language == 1)
				{
					UICombat.code.AddRollHint("部队的士气过低。" + ((Squad)deserter.GetComponent(typeof(Squad))).GetName() + "脱离了组织!", Color.red, null);
				}
				this._Army.squads.DestroyItem(deserter);
			}
		}
	}

	public virtual void LateUpdate()
	{
	}

	/// <summary>
	/// Restores only the player character's health; army units are not healed here.
	/// </summary>
	public virtual void Hospital()
	{
		this.gen.curHealth = this.gen.maxHealth;
	}

	/// <summary>
	/// The four trade methods open the matching merchant of the current town and then hide the town
	/// panel; curLocation must be set, and a non-town location only hides the panel.
	/// </summary>
	public virtual void TradeWeapon()
	{
		if ((bool)(Location)this.curLocation.GetComponent(typeof(Location)))
		{
			((Merchant)((Location)this.curLocation.GetComponent(typeof(Location))).traderWeapons.GetComponent(typeof(Merchant))).Trade();
		}
		UITown.code.gameObject.SetActive(false);
	}

	public virtual void TradeEquipment()
	{
		if ((bool)(Location)this.curLocation.GetComponent(typeof(Location)))
		{
			((Merchant)((Location)this.curLocation.GetComponent(typeof(Location))).traderClothing.GetComponent(typeof(Merchant))).Trade();
		}
		UITown.code.gameObject.SetActive(false);
	}

	public virtual void TradeItems()
	{
		if ((bool)(Location)this.curLocation.GetComponent(typeof(Location)))
		{
			((Merchant)((Location)this.curLocation.GetComponent(typeof(Location))).traderItems.GetComponent(typeof(Merchant))).Trade();
		}
		UITown.code.gameObject.SetActive(false);
	}

	public virtual void TraderHeavyEquipment()
	{
		if ((bool)(Location)this.curLocation.GetComponent(typeof(Location)))
		{
			((Merchant)((Location)this.curLocation.GetComponent(typeof(Location))).traderHeavyEquipment.GetComponent(typeof(Merchant))).Trade();
		}
		UITown.code.gameObject.SetActive(false);
	}

	/// <summary>
	/// Ends the current encounter: both armies exit combat, and a defeated army that is not a town
	/// is destroyed after "WinSkirmish" or "WinMission".
	/// </summary>
	public virtual void Leave()
	{
		((Army)this.GetComponent(typeof(Army))).ExitCombat();
		if ((bool)this.curArmy)
		{
			((Army)this.curArmy.GetComponent(typeof(Army))).ExitCombat();
			if (!(bool)(Location)this.curArmy.GetComponent(typeof(Location)))
			{
				if (this.result == "WinSkirmish" || this.result == "WinMission")
				{
					Object.Destroy(this.curArmy.gameObject);
				}
			}
		}
		// Clears every encounter field, so Continue and the menu buttons must run before this.
		this.targetLocation = null;
		this.curLocation = null;
		this.curArmy = null;
		this.result = string.Empty;
		this.agentAction = string.Empty;
		this.@event = string.Empty;
		// Moves the agent 5 units backward in its own local space and sets the army's attack
		// immunity to 30.
		this.transform.Translate(-(Vector3.forward * 5.0f));
		((Army)this.GetComponent(typeof(Army))).immuneOfAttack = 30;
		UITown.code.gameObject.SetActive(false);
		UIDialog.code.gameObject.SetActive(false);
		UIMission.code.gameObject.SetActive(false);
	}

	public virtual void Enter()
	{
		// An exit leads back to the scene its entrance was in.
		this.LoadScene(this.lastSceneName);
	}

	/// <summary>
	/// Enters the current town's scene (the scene shares the location's name) and then polls
	/// InitiateEnter every second until that scene is ready.
	/// </summary>
	public virtual void Bar()
	{
		this.agentAction = "Enter";
		UITown.code.gameObject.SetActive(false);
		this.LoadScene(this.curLocation.name);
		this.InvokeRepeating("InitiateEnter", 1, 1);
	}

	/// <summary>
	/// Polling stops only once a StrategyCamera exists, which means the loaded scene has come up;
	/// it then opens the strategy UI with combat not yet started.
	/// </summary>
	public virtual void InitiateEnter()
	{
		if ((bool)StrategyCamera.code)
		{
			MonoBehaviour.print("Initiate");
			UIStrategy.code.combatStarted = false;
			UIStrategy.code.gameObject.SetActive(true);
			this.CancelInvoke("InitiateEnter");
		}
	}

	/// <summary>
	/// Ignored while the town panel is open; otherwise the agent stops and the attacker becomes
	/// curLocation for the army dialog.
	/// </summary>
	public virtual void BeingAttacked(Transform army)
	{
		if (!UITown.code.gameObject.activeSelf)
		{
			this.agent.ResetPath();
			this.targetLocation = null;
			this.curLocation = army;
			this.@event = "BeingAttacked";
			UIDialog.code.ShowArmy();
		}
	}

	/// <summary>
	/// Towns need confirmation: the panel is set to "Attack" and returns to the town panel if
	/// declined. Any other target is attacked at once. A town must also carry an Army, whose name
	/// is shown.
	/// </summary>
	public virtual void ButtonAttack()
	{
		if ((bool)this.curLocation)
		{
			if ((bool)(Location)this.curLocation.GetComponent(typeof(Location)))
			{
				UIConfirmation.code.gameObject.SetActive(true);
				int language = UISettings.code.language;
				if (language == 0)
				{
					UIConfirmation.code.txt.text = "Are you sure to siege " + ((Army)this.curLocation.GetComponent(typeof(Army))).GetName() + "?";
				}
				else if (language == 1)
				{
					UIConfirmation.code.txt.text = "确定攻击" + ((Army)this.curLocation.GetComponent(typeof(Army))).GetName() + "吗?";
				}
				UIConfirmation.code.stats = "Attack";
				UITown.code.gameObject.SetActive(false);
				UIConfirmation.code.backToPanel = UITown.code.gameObject;
				UIConfirmation.code.groupYesNo.SetActive(true);
			}
			else
			{
				this.Attack();
			}
		}
	}

	/// <summary>
	/// Sets agentAction and curArmy, picks a scene and starts loading it; the faction change below
	/// runs before the new scene appears, since the load is asynchronous.
	/// </summary>
	public virtual void Attack()
	{
		UITown.code.gameObject.SetActive(false);
		UIDialog.code.gameObject.SetActive(false);
		UIMission.code.gameObject.SetActive(false);
		if ((bool)(Location)this.curLocation.GetComponent(typeof(Location)))
		{
			// A player-owned town with a pending attacker becomes a defence against that attacker;
			// any other town is invaded, with the town itself as the opponent.
			if ((bool)((Army)this.curLocation.GetComponent(typeof(Army))).autoCombatTargetArmy && ((Army)this.curLocation.GetComponent(typeof(Army))).factionIndex == FactionIndex.player)
			{
				this.agentAction = "Defence";
				this.curArmy = ((Army)this.curLocation.GetComponent(typeof(Army))).autoCombatTargetArmy;
			}
			else
			{
				this.agentAction = "Invasion";
				this.curArmy = this.curLocation;
			}
			this.LoadScene(this.curLocation.name);
		}
		else
		{
			if ((bool)(Mission)this.curLocation.GetComponent(typeof(Mission)))
			{
				this.agentAction = "Escort";
			}
			else
			{
				this.agentAction = "Skirmish";
			}
			this.curArmy = this.curLocation;
			if (this.testMap==(string.Empty))
			{
				// Skirmish and escort maps are random: the large list for an enemy with more than
				// 30 units, the small list otherwise.
				if (((Army)this.curArmy.GetComponent(typeof(Army))).GetUnitsLeft() > 30)
				{
					this.LoadScene(RM.code.plainforestsLarge[UnityEngine.Random.Range(0, Extensions.get_length(RM.code.plainforestsLarge))]);
				}
				else
				{
					this.LoadScene(RM.code.plainforestsSmall[UnityEngine.Random.Range(0, Extensions.get_length(RM.code.plainforestsSmall))]);
				}
			}
			else
			{
				this.LoadScene(this.testMap);
			}
		}
		if ((bool)this.curArmy)
		{
			// Attacking sours relations: a positive relationship is set to -50, and any other is
			// lowered by 50. Example: 20 becomes -50, and -10 becomes -60.
			if (((Army)this.curArmy.GetComponent(typeof(Army))).faction.relationship > 0)
			{
				((Army)this.curArmy.GetComponent(typeof(Army))).faction.SetRelationship(-50);
			}
			else
			{
				((Army)this.curArmy.GetComponent(typeof(Army))).faction.AddRelationship(-50);
			}
		}
	}

	/// <summary>
	/// The fader is made fully opaque at once and told to fade from black, then the scene loads
	/// asynchronously while the current scene keeps running.
	/// </summary>
	public virtual void LoadScene(string sceneName)
	{
		int alpha = 1;
		Color color = Fader.code.img.color;
		color.a = (float)alpha;
		Fader.code.img.color = color;
		Fader.code.toBlack = true;
		SceneManager.LoadSceneAsync(sceneName);
	}

	/// <summary>
	/// The World load only starts here, so the camera target and Leave's reset run in the old scene
	/// before it switches.
	/// </summary>
	public virtual void LoadWorld()
	{
		this.LoadScene("World");
		if ((bool)WorldCamera.code)
		{
			WorldCamera.code.targetLookAt = this.transform.position;
		}
		this.Leave();
	}

	public virtual void SneakInTown()
	{
	}

	/// <summary>
	/// Applies the battle result once the results panel closes. Win branches add morale equal to
	/// the enemy's starting unit count, raise the streak and count a win; loss branches lower the
	/// streak and count a loss.
	/// </summary>
	public virtual void Continue()
	{
		UIResult.code.gameObject.SetActive(false);
		if (this.agentAction==("Defence"))
		{
			// After a defence, each of the town's squads is removed from the player's army list
			// and the town's pending attacker is cleared.
			if (Extensions.get_length(((Army)this.curLocation.GetComponent(typeof(Army))).squads.items) > 0)
			{
				int i = 0;
				Transform[] townSquads = ((Army)this.curLocation.GetComponent(typeof(Army))).squads.items;
				int count = townSquads.Length;
				for (; i < count; i++)
				{
					((Army)this.GetComponent(typeof(Army)).GetComponent(typeof(Army))).squads.RemoveItem(townSquads[i]);
				}
			}
			((Army)this.curLocation.GetComponent(typeof(Army))).squads.ArrangeItems();
			if ((bool)(Army)this.curLocation.GetComponent(typeof(Army)) && (bool)((Army)this.curLocation.GetComponent(typeof(Army))).autoCombatTargetArmy)
			{
				((Army)this.curLocation.GetComponent(typeof(Army))).autoCombatTargetArmy = null;
			}
		}
		if (this.result==("WinSkirmish"))
		{
			this._Army.AddMorale((float)((Army)this.curArmy.GetComponent(typeof(Army))).combatStartUnitsCount, true);
			if (!(this.winloseCounter >= 0))
			{
				this.winloseCounter = 0;
			}
			if (!(this.winloseCounter >= 0.3f))
			{
				this.winloseCounter += 0.1f;
			}
			this.battlesWon++;
			this.ShowLoot();
		}
		else if (this.result==("LostSkirmish"))
		{
			if (!(this.winloseCounter <= 0))
			{
				this.winloseCounter = 0;
			}
			if (!(this.winloseCounter <= -0.3f))
			{
				this.winloseCounter -= 0.1f;
			}
			this.battlesLose++;
			// A skirmish loss with no units left costs 50 morale and applies the death penalty;
			// otherwise it costs 20.
			if (((Army)this.GetComponent(typeof(Army)).GetComponent(typeof(Army))).GetUnitsLeft() <= 0)
			{
				this._Army.AddMorale(-50, true);
				this.DeathPenalty();
			}
			else
			{
				this._Army.AddMorale(-20, true);
			}
			this.LoadWorld();
		}
		else if (this.result==("WinMission"))
		{
			this._Army.AddMorale((float)((Army)this.curArmy.GetComponent(typeof(Army))).combatStartUnitsCount, true);
			if (!(this.winloseCounter >= 0))
			{
				this.winloseCounter = 0;
			}
			if (!(this.winloseCounter >= 0.3f))
			{
				this.winloseCounter += 0.1f;
			}
			this.battlesWon++;
			// A mission win pays 4000 credits; loot is shown only if the enemy has no units left,
			// otherwise the agent returns straight to the world.
			this.AddCoin(4000);
			if (((Army)this.curArmy.GetComponent(typeof(Army))).GetUnitsLeft() <= 0)
			{
				this.ShowLoot();
			}
			else
			{
				this.LoadWorld();
			}
		}
		else if (this.result==("LoseMission"))
		{
			if (!(this.winloseCounter <= 0))
			{
				this.winloseCounter = 0;
			}
			if (!(this.winloseCounter <= -0.3f))
			{
				this.winloseCounter -= 0.1f;
			}
			this.battlesLose++;
			this.LoadWorld();
		}
		else if (this.result==("WinInvasion"))
		{
			// A won invasion hands the town to the player and clears its garrison.
			this._Army.AddMorale((float)((Army)this.curArmy.GetComponent(typeof(Army))).combatStartUnitsCount, true);
			((Army)this.curLocation.GetComponent(typeof(Army))).SetFaction(FactionIndex.player);
			((Army)this.curLocation.GetComponent(typeof(Army))).squads.DeleteItems();
			this.battlesWon++;
			if (!(this.winloseCounter >= 0))
			{
				this.winloseCounter = 0;
			}
			if (!(this.winloseCounter >= 0.3f))
			{
				this.winloseCounter += 0.1f;
			}
			this.ShowLoot();
		}
		else if (this.result==("LostInvasion"))
		{
			if (!(this.winloseCounter <= 0))
			{
				this.winloseCounter = 0;
			}
			if (!(this.winloseCounter <= -0.3f))
			{
				this.winloseCounter -= 0.1f;
			}
			this.battlesLose++;
			this._Army.AddMorale(-20, true);
			this.LoadWorld();
		}
		else if (this.result==("WinDefence"))
		{
			this._Army.AddMorale((float)((Army)this.curArmy.GetComponent(typeof(Army))).combatStartUnitsCount, true);
			if (!(this.winloseCounter >= 0))
			{
				this.winloseCounter = 0;
			}
			if (!(this.winloseCounter >= 0.3f))
			{
				this.winloseCounter += 0.1f;
			}
			this.battlesWon++;
			this.ShowLoot();
		}
		else if (this.result==("LostDefence"))
		{
			// A lost defence hands the town to the attacker's faction and replaces its garrison
			// with the attacking army.
			this._Army.AddMorale(-40, true);
			((Army)this.curLocation.GetComponent(typeof(Army))).SetFaction(((Army)this.curArmy.GetComponent(typeof(Army))).factionIndex);
			((Army)this.curLocation.GetComponent(typeof(Army))).squads.DeleteItems();
			((Army)this.curLocation.GetComponent(typeof(Army))).MergeArmy((Army)this.curArmy.GetComponent(typeof(Army)));
			if (!(this.winloseCounter <= 0))
			{
				this.winloseCounter = 0;
			}
			if (!(this.winloseCounter <= -0.3f))
			{
				this.winloseCounter -= 0.1f;
			}
			this.battlesLose++;
			this.LoadWorld();
		}
		else if (this.result==("PlayerDie"))
		{
			if (!(this.winloseCounter <= 0))
			{
				this.winloseCounter = 0;
			}
			if (!(this.winloseCounter <= -0.3f))
			{
				this.winloseCounter -= 0.1f;
			}
			this.battlesLose++;
			this.DeathPenalty();
			this.LoadWorld();
		}
		// A negative start buff rises 0.1 per resolved battle until it stops being negative, after
		// which the next battle sets it to exactly 0.
		if (!(this.startGameBuff >= 0))
		{
			this.startGameBuff += 0.1f;
		}
		else
		{
			this.startGameBuff = 0;
		}
	}

	/// <summary>
	/// Budget is the enemy's starting strength × 1.5 for a town or × 1.3 otherwise, then × (1 +
	/// 0.05 per looting level), capped at 30000; with no curArmy it is 0. Example: town strength
	/// 1000 with looting 2 gives 1650.
	/// </summary>
	public virtual int GetMaxLootValue()
	{
		int maxLootValue = 0;
		if ((bool)this.curArmy)
		{
			if ((bool)(Location)this.curArmy.GetComponent(typeof(Location)))
			{
				maxLootValue = (int)(((Army)this.curArmy.GetComponent(typeof(Army))).combatStartStrength * 1.5f);
			}
			else
			{
				maxLootValue = (int)(((Army)this.curArmy.GetComponent(typeof(Army))).combatStartStrength * 1.3f);
			}
			maxLootValue = (int)(maxLootValue * (1.0f + looting * 0.05f));
		}
		if (maxLootValue > 30000)
		{
			maxLootValue = 30000;
		}
		return maxLootValue;
	}

	public virtual void ShowLoot()
	{
		Army enemyArmy = (Army)this.curArmy.GetComponent(typeof(Army));
		this.lootStorage.maxSlots = 100;
		UIResult.code.gameObject.SetActive(false);
		this.GetMaxLootValue();
		// Experience is 20% of the enemy's starting strength, scaled 10% per training level.
		// Example: strength 1000 with training 5 gives 300 for every unit.
		int expGained = (int)(((Army)this.curArmy.GetComponent(typeof(Army))).combatStartStrength * 0.2f);
		expGained = (int)(expGained * (1.0f + training * 0.1f));
		int language = UISettings.code.language;
		if (language == 0)
		{
			UICombat.code.AddRollHint("Your party gained " + expGained.ToString() + " exp", Color.white, null);
		}
		else if (language == 1)
		{
			UICombat.code.AddRollHint("你的部队获得经验+" + expGained.ToString() + " exp", Color.white, null);
		}
		this._Army.AddExpToAllUnits(expGained);
		Transform[] lootPrefabs = RM.code.lootPresets[enemyArmy.lootPresetIndex].loots;
		bool generateRandomItems = RM.code.lootPresets[enemyArmy.lootPresetIndex].generateRandomItems;
		int lootValue = this.lootStorage.GetAllItemCost();
		int coinAmount=default(int);
		Transform coinStack = null;
		// If the loot already stored is below budget, coins worth half the gap are added first.
		// Example: an empty store and a 1650 budget get 825 coins.
		if (lootValue < this.GetMaxLootValue())
		{
			coinAmount = (int)((this.GetMaxLootValue() - lootValue) * 0.5f);
			lootValue += coinAmount;
			coinStack = Utility.Instantiate(RM.code.coin);
			((Item)coinStack.GetComponent(typeof(Item))).amount = coinAmount;
			((Item)coinStack.GetComponent(typeof(Item))).cost = coinAmount;
			this.lootStorage.AddItem(coinStack);
		}
		// Up to 30 random items are then drawn from the enemy army's loot preset, each adding its
		// sellCost, until the budget is reached.
		for (int i = 0; i < 30; i++)
		{
			if (lootValue < this.GetMaxLootValue())
			{
				if (Extensions.get_length(lootPrefabs) > 0)
				{
					Transform lootItem = lootPrefabs[UnityEngine.Random.Range(0, Extensions.get_length(lootPrefabs))];
					if ((bool)lootItem)
					{
						lootItem = Utility.Instantiate(lootItem);
						((Item)lootItem.GetComponent(typeof(Item))).GetCost();
						this.lootStorage.AddItem(lootItem);
						lootValue += ((Item)lootItem.GetComponent(typeof(Item))).sellCost;
					}
				}
			}
			else
			{
				break;
			}
		}
		// Whatever gap remains after the item draws is filled with coins, so the total reaches the
		// budget exactly whenever it started below.
		if (lootValue < this.GetMaxLootValue())
		{
			coinAmount = this.GetMaxLootValue() - lootValue;
			lootValue += coinAmount;
			coinStack = Utility.Instantiate(RM.code.coin);
			((Item)coinStack.GetComponent(typeof(Item))).amount = coinAmount;
			((Item)coinStack.GetComponent(typeof(Item))).cost = coinAmount;
			this.lootStorage.AddItem(coinStack);
		}
		// The storage is then shrunk to 8 slots plus two per entry before opening.
		this.lootStorage.maxSlots = 8 + Extensions.get_length(this.lootStorage.items.items) * 2;
		this.lootStorage.OpenStorage();
	}

	/// <summary>
	/// Pays the town's pay-and-go price; returns false, with nothing paid, when credits fall short
	/// or the price is zero.
	/// </summary>
	public virtual bool PayAndGo()
	{
		return this.AddCoin(-((Army)this.curLocation.GetComponent(typeof(Army))).GetPayAndGoPrice());
	}

	public virtual void DeathPenalty()
	{
		// Credit loss is 25% of credits times a random 0.8–1.2, so 20–30%. Example: 1000 credits
		// lose between 200 and 300. With no credits, AddCoin gets 0 and does nothing.
		int creditLoss = (int)(-this._Storage.credits * 0.25f);
		creditLoss = (int)(creditLoss * UnityEngine.Random.Range(0.8f, 1.2f));
		this.AddCoin(creditLoss);
		UnityScript.Lang.Array lostItems = new UnityScript.Lang.Array();
		int i = default(int);
		// The number of items lost is 10% of the storage's item slots, kept between 1 and 4.
		// Example: 48 slots give 4. Picks are random, so the same slot can be picked more than
		// once; an empty storage loses nothing.
		int lossCount = (int)(Extensions.get_length(this._Storage.items.items) * 0.1f);
		if (lossCount < 1)
		{
			lossCount = 1;
		}
		if (lossCount > 4)
		{
			lossCount = 4;
		}
		Transform lostItem = null;
		// The loop also stops once the storage is empty; lost items are taken out of storage, not
		// destroyed here.
		for (i = 0; i < lossCount && Extensions.get_length(this._Storage.items.items) > 0; i++)
		{
			lostItem = this._Storage.items.items[UnityEngine.Random.Range(0, Extensions.get_length(this._Storage.items.items))];
			this._Storage.RemoveItem(lostItem);
			int language = UISettings.code.language;
			if (language == 0)
			{
				UICombat.code.AddRollHint("You lost " + ((Item)lostItem.GetComponent(typeof(Item))).GetName(), Color.white, null);
			}
			else if (language == 1)
			{
				UICombat.code.AddRollHint("失去物品 " + ((Item)lostItem.GetComponent(typeof(Item))).GetName(), Color.white, null);
			}
			lostItems.Add(lostItem);
		}
	}

	/// <summary>
	/// Destroys 40% of the storage entries, rounded down, picked at random. Example: 48 entries
	/// lose 19. Fewer than 3 entries lose nothing.
	/// </summary>
	public virtual void ShowLosses()
	{
		UIResult.code.gameObject.SetActive(false);
		int lossCount = (int)(Extensions.get_length(this._Storage.items.items) * 0.4f);
		Transform lostItem = null;
		for (int i = 0; i < lossCount; i++)
		{
			lostItem = this._Storage.items.items[UnityEngine.Random.Range(0, Extensions.get_length(this._Storage.items.items))];
			UICombat.code.AddRollHint("You lost " + ((Item)lostItem.GetComponent(typeof(Item))).GetName(), Color.white, null);
			this._Storage.items.DestroyItem(lostItem);
		}
		lostItem = null;
	}

	/// <summary>
	/// A zero value changes nothing and shows no hint; a negative one is shown in red with the
	/// minus sign coming from ToString.
	/// </summary>
	public virtual void AddReputation(int val)
	{
		this.reputation += val;
		if (val > 0)
		{
			UICombat.code.AddRollHint("Reputation+" + val.ToString(), Color.white, null);
		}
		else if (val < 0)
		{
			UICombat.code.AddRollHint("Reputation" + val.ToString(), Color.red, null);
		}
	}

	public virtual void AddKarma(int val)
	{
		this.karma += val;
		if (val > 0)
		{
			UICombat.code.AddRollHint("Karma+" + val.ToString(), Color.white, null);
		}
		else if (val < 0)
		{
			UICombat.code.AddRollHint("Karma" + val.ToString(), Color.red, null);
		}
	}

	/// <summary>
	/// A positive amount is always accepted: it adds to moneyMade and credits, plays the coin sound
	/// and returns true. A negative amount is applied only if credits stay at zero or above;
	/// otherwise a prompt is shown and credits are unchanged. Zero returns false. Example: 100
	/// credits with -150 is refused.
	/// </summary>
	public virtual bool AddCoin(int amount)
	{
		int accepted;
		if (amount > 0)
		{
			MapAgent.code.moneyMade = MapAgent.code.moneyMade + amount;
			((Storage)this.GetComponent(typeof(Storage)).GetComponent(typeof(Storage))).credits = ((Storage)this.GetComponent(typeof(Storage)).GetComponent(typeof(Storage))).credits + amount;
			((AudioSource)RM.code.GetComponent(typeof(AudioSource)).GetComponent(typeof(AudioSource))).PlayOneShot(RM.code.sndCoin);
			int language = UISettings.code.language;
			if (language == 0)
			{
				UICombat.code.AddRollHint("Received " + amount.ToString() + " Credits", Color.white, null);
			}
			else if (language == 1)
			{
				UICombat.code.AddRollHint("获得" + amount.ToString() + "金钱", Color.white, null);
			}
			accepted = 1;
		}
		else if (amount < 0)
		{
			if (((Storage)this.GetComponent(typeof(Storage)).GetComponent(typeof(Storage))).credits + amount >= 0)
			{
				((AudioSource)RM.code.GetComponent(typeof(AudioSource)).GetComponent(typeof(AudioSource))).PlayOneShot(RM.code.sndCoin);
				((Storage)this.GetComponent(typeof(Storage)).GetComponent(typeof(Storage))).credits = ((Storage)this.GetComponent(typeof(Storage)).GetComponent(typeof(Storage))).credits + amount;
				int language = UISettings.code.language;
				if (language == 0)
				{
					UICombat.code.AddRollHint("Lost " + (-amount).ToString() + " Credits", Color.white, null);
				}
				else if (language == 1)
				{
					UICombat.code.AddRollHint("失去 " + (-amount).ToString() + "金钱", Color.white, null);
				}
				accepted = 1;
			}
			else
			{
				int language = UISettings.code.language;
				if (language == 0)
				{
					UICombat.code.AddPrompt("You have not enough credits");
				}
				else if (language == 1)
				{
					UICombat.code.AddPrompt("余额不足");
				}
				accepted = 0;
			}
		}
		else
		{
			accepted = 0;
		}
		return accepted != 0;
	}

	public virtual void SetCanMove(bool can)
	{
		this.canMove = can;
	}

	/// <summary>
	/// Maps world x and z to alphamap cells, taking the terrain's origin as the world origin, and
	/// returns the weight of each texture layer in that one cell. Example: x 500 on a 1000-wide
	/// terrain with a 512-wide alphamap reads column 256.
	/// </summary>
	public virtual float[] GetTexturesAtPoint(Vector3 WorldPos)
	{
		TerrainData terrainData = ((UnityEngine.Terrain)TerrainControl.code.GetComponent(typeof(UnityEngine.Terrain))).terrainData;
		Vector3 terrainOrigin = default(Vector3);
		int mapX = UnityBuiltins.parseInt((WorldPos.x - terrainOrigin.x) / terrainData.size.x * terrainData.alphamapWidth);
		int mapZ = UnityBuiltins.parseInt((WorldPos.z - terrainOrigin.z) / terrainData.size.z * terrainData.alphamapHeight);
		float[,,] alphamaps = (float[,,])terrainData.GetAlphamaps(mapX, mapZ, 1, 1);
		float[] weights = new float[alphamaps.GetUpperBound(2) + 1];
		
		for (var i = 0; i < weights.Length; i++)
		{
			weights[i] = alphamaps[0, 0, i];
		}
		return weights;
	}

	/// <summary>
	/// Returns the layer with the largest weight; ties keep the lower index, and all-zero weights
	/// give 0.
	/// </summary>
	public virtual int GetTerrainTextureIndex(Vector3 WorldPos)
	{
		float[] weights = this.GetTexturesAtPoint(WorldPos);
		float maxWeight = 0;
		int strongestIndex = 0;
		for (int i = 0; i < Extensions.get_length(weights); i++)
		{
			if (!(weights[i] <= maxWeight))
			{
				strongestIndex = i;
				maxWeight = weights[i];
			}
		}
		return strongestIndex;
	}

	public virtual int GetPopulationCap()
	{
		int populationCap=default(int);
		// Cap is 10 + 5 per leadership + 0.5 per level, truncated. Example: leadership 3 at level
		// 5 gives 27.
		populationCap = (int)(10 + this.gen.leadership * 5 + this.gen.level * 0.5f);
		return populationCap;
	}

	public virtual int GetDeploymentCap()
	{
		int deploymentCap=default(int);
		// Cap is 15 + 5 per leadership level; the Floor leaves this integer unchanged.
		deploymentCap = 15 + this.gen.leadership * 5;
		deploymentCap = (int)Mathf.Floor(deploymentCap);
		return deploymentCap;
	}

	/// <summary>
	/// Counts hired companions that have the given perk; entries that are not Transforms are
	/// coerced first, and null entries are skipped.
	/// </summary>
	public virtual int GetPartyPerkCount(Perk perk)
	{
		Transform companion = null;
		int count = 0;
		IEnumerator enumerator = Global.code.companions.items.GetEnumerator();
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			companion = (Transform)current;
			if ((bool)companion && ((NPCGen)companion.GetComponent(typeof(NPCGen))).isHiredCompanion && (bool)((NPCGen)companion.GetComponent(typeof(NPCGen))).GetPerk(perk))
			{
				count++;
			}
		}
		companion = null;
		return count;
	}

	/// <summary>
	/// Returns the first slot from hea1 to hea10 whose object name equals itemName, or null; the he
	/// slots are not searched.
	/// </summary>
	public virtual Transform GetMiscItem(string itemName)
	{
		return (!((bool)this.hea1) || !(this.hea1.name==(itemName))) ? ((!((bool)this.hea2) || !(this.hea2.name==(itemName))) ? ((!((bool)this.hea3) || !(this.hea3.name==(itemName))) ? ((!((bool)this.hea4) || !(this.hea4.name==(itemName))) ? ((!((bool)this.hea5) || !(this.hea5.name==(itemName))) ? ((!((bool)this.hea6) || !(this.hea6.name==(itemName))) ? ((!((bool)this.hea7) || !(this.hea7.name==(itemName))) ? ((!((bool)this.hea8) || !(this.hea8.name==(itemName))) ? ((!((bool)this.hea9) || !(this.hea9.name==(itemName))) ? ((!((bool)this.hea10) || !(this.hea10.name==(itemName))) ? null : this.hea10) : this.hea9) : this.hea8) : this.hea7) : this.hea6) : this.hea5) : this.hea4) : this.hea3) : this.hea2) : this.hea1;
	}

	/// <summary>
	/// Counts the matches across hea1–hea10 only, so the result lies from 0 to 10.
	/// </summary>
	public virtual int GetMiscItemCount(string itemName)
	{
		int count=default(int);
		if ((bool)this.hea1 && this.hea1.name==(itemName))
		{
			count++;
		}
		if ((bool)this.hea2 && this.hea2.name==(itemName))
		{
			count++;
		}
		if ((bool)this.hea3 && this.hea3.name==(itemName))
		{
			count++;
		}
		if ((bool)this.hea4 && this.hea4.name==(itemName))
		{
			count++;
		}
		if ((bool)this.hea5 && this.hea5.name==(itemName))
		{
			count++;
		}
		if ((bool)this.hea6 && this.hea6.name==(itemName))
		{
			count++;
		}
		if ((bool)this.hea7 && this.hea7.name==(itemName))
		{
			count++;
		}
		if ((bool)this.hea8 && this.hea8.name==(itemName))
		{
			count++;
		}
		if ((bool)this.hea9 && this.hea9.name==(itemName))
		{
			count++;
		}
		if ((bool)this.hea10 && this.hea10.name==(itemName))
		{
			count++;
		}
		return count;
	}

	/// <summary>
	/// Destroys and clears only the first matching hea slot, even when several match.
	/// </summary>
	public virtual void RemoveMisc(string miscName)
	{
		if ((bool)this.hea1 && this.hea1.name==(miscName))
		{
			Object.Destroy(this.hea1.gameObject);
			this.hea1 = null;
		}
		else if ((bool)this.hea2 && this.hea2.name==(miscName))
		{
			Object.Destroy(this.hea2.gameObject);
			this.hea2 = null;
		}
		else if ((bool)this.hea3 && this.hea3.name==(miscName))
		{
			Object.Destroy(this.hea3.gameObject);
			this.hea3 = null;
		}
		else if ((bool)this.hea4 && this.hea4.name==(miscName))
		{
			Object.Destroy(this.hea4.gameObject);
			this.hea4 = null;
		}
		else if ((bool)this.hea5 && this.hea5.name==(miscName))
		{
			Object.Destroy(this.hea5.gameObject);
			this.hea5 = null;
		}
		else if ((bool)this.hea6 && this.hea6.name==(miscName))
		{
			Object.Destroy(this.hea6.gameObject);
			this.hea6 = null;
		}
		else if ((bool)this.hea7 && this.hea7.name==(miscName))
		{
			Object.Destroy(this.hea7.gameObject);
			this.hea7 = null;
		}
		else if ((bool)this.hea8 && this.hea8.name==(miscName))
		{
			Object.Destroy(this.hea8.gameObject);
			this.hea8 = null;
		}
		else if ((bool)this.hea9 && this.hea9.name==(miscName))
		{
			Object.Destroy(this.hea9.gameObject);
			this.hea9 = null;
		}
		else if ((bool)this.hea10 && this.hea10.name==(miscName))
		{
			Object.Destroy(this.hea10.gameObject);
			this.hea10 = null;
		}
	}

	/// <summary>
	/// Each filled slot not tagged "Insta" is replaced by a clone. The slot is nulled before
	/// AddItem so that AddItem does not destroy the referenced original when it installs the clone.
	/// </summary>
	public virtual void InstantiateEquipment()
	{
		if ((bool)this.he1 && !((this.he1.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.he1);
			this.he1 = null;
			this.AddItem(clone, "he1", true);
		}
		if ((bool)this.he2 && !((this.he2.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.he2);
			this.he2 = null;
			this.AddItem(clone, "he2", true);
		}
		if ((bool)this.he3 && !((this.he3.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.he3);
			this.he3 = null;
			this.AddItem(clone, "he3", true);
		}
		if ((bool)this.he4 && !((this.he4.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.he4);
			this.he4 = null;
			this.AddItem(clone, "he4", true);
		}
		if ((bool)this.he5 && !((this.he5.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.he5);
			this.he5 = null;
			this.AddItem(clone, "he5", true);
		}
		if ((bool)this.hea1 && !((this.hea1.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.hea1);
			this.hea1 = null;
			this.AddItem(clone, "hea1", true);
		}
		if ((bool)this.hea2 && !((this.hea2.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.hea2);
			this.hea2 = null;
			this.AddItem(clone, "hea2", true);
		}
		if ((bool)this.hea3 && !((this.hea3.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.hea3);
			this.hea3 = null;
			this.AddItem(clone, "hea3", true);
		}
		if ((bool)this.hea4 && !((this.hea4.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.hea4);
			this.hea4 = null;
			this.AddItem(clone, "hea4", true);
		}
		if ((bool)this.hea5 && !((this.hea5.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.hea5);
			this.hea5 = null;
			this.AddItem(clone, "hea5", true);
		}
		if ((bool)this.hea6 && !((this.hea6.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.hea6);
			this.hea6 = null;
			this.AddItem(clone, "hea6", true);
		}
		if ((bool)this.hea7 && !((this.hea7.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.hea7);
			this.hea7 = null;
			this.AddItem(clone, "hea7", true);
		}
		if ((bool)this.hea8 && !((this.hea8.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.hea8);
			this.hea8 = null;
			this.AddItem(clone, "hea8", true);
		}
		if ((bool)this.hea9 && !((this.hea9.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.hea9);
			this.hea9 = null;
			this.AddItem(clone, "hea9", true);
		}
		if ((bool)this.hea10 && !((this.hea10.tag)==("Insta")))
		{
			Transform clone = Utility.Instantiate(this.hea10);
			this.hea10 = null;
			this.AddItem(clone, "hea10", true);
		}
	}

	/// <summary>
	/// Parents the item to the agent and makes the agent its owner. It replaces the named slot,
	/// destroying any object already there, then updates the item's cost and deactivates it. A null
	/// item only returns. An unknown place name still parents and deactivates the item but stores
	/// it in no slot.
	/// </summary>
	public virtual bool AddItem(Transform _item, string place, bool forced)
	{
		int added;
		if (!((bool)_item))
		{
			added = 0;
		}
		else
		{
			Item item = (Item)_item.GetComponent(typeof(Item));
			item.owner = this.transform;
			_item.parent = this.transform;
			_item.gameObject.SetActive(true);
			if (place=="he1")
			{
				if ((bool)this.he1)
				{
					Object.Destroy(this.he1.gameObject);
				}
				this.he1 = _item;
				_item.parent = this.transform;
			}
			else if (place=="he2")
			{
				if ((bool)this.he2)
				{
					Object.Destroy(this.he2.gameObject);
				}
				this.he2 = _item;
				_item.parent = this.transform;
			}
			else if (place=="he3")
			{
				if ((bool)this.he3)
				{
					Object.Destroy(this.he3.gameObject);
				}
				this.he3 = _item;
				_item.parent = this.transform;
			}
			else if (place=="he4")
			{
				if ((bool)this.he4)
				{
					Object.Destroy(this.he4.gameObject);
				}
				this.he4 = _item;
				_item.parent = this.transform;
			}
			else if (place=="he5")
			{
				if ((bool)this.he5)
				{
					Object.Destroy(this.he5.gameObject);
				}
				this.he5 = _item;
				_item.parent = this.transform;
			}
			else if (place=="hea1")
			{
				if ((bool)this.hea1)
				{
					Object.Destroy(this.hea1.gameObject);
				}
				this.hea1 = _item;
				_item.parent = this.transform;
			}
			else if (place=="hea2")
			{
				if ((bool)this.hea2)
				{
					Object.Destroy(this.hea2.gameObject);
				}
				this.hea2 = _item;
				_item.parent = this.transform;
			}
			else if (place=="hea3")
			{
				if ((bool)this.hea3)
				{
					Object.Destroy(this.hea3.gameObject);
				}
				this.hea3 = _item;
				_item.parent = this.transform;
			}
			else if (place=="hea4")
			{
				if ((bool)this.hea4)
				{
					Object.Destroy(this.hea4.gameObject);
				}
				this.hea4 = _item;
				_item.parent = this.transform;
			}
			else if (place=="hea5")
			{
				if ((bool)this.hea5)
				{
					Object.Destroy(this.hea5.gameObject);
				}
				this.hea5 = _item;
				_item.parent = this.transform;
			}
			else if (place=="hea6")
			{
				if ((bool)this.hea6)
				{
					Object.Destroy(this.hea6.gameObject);
				}
				this.hea6 = _item;
				_item.parent = this.transform;
			}
			else if (place=="hea7")
			{
				if ((bool)this.hea7)
				{
					Object.Destroy(this.hea7.gameObject);
				}
				this.hea7 = _item;
				_item.parent = this.transform;
			}
			else if (place=="hea8")
			{
				if ((bool)this.hea8)
				{
					Object.Destroy(this.hea8.gameObject);
				}
				this.hea8 = _item;
				_item.parent = this.transform;
			}
			else if (place=="hea9")
			{
				if ((bool)this.hea9)
				{
					Object.Destroy(this.hea9.gameObject);
				}
				this.hea9 = _item;
				_item.parent = this.transform;
			}
			else if (place=="hea10")
			{
				if ((bool)this.hea10)
				{
					Object.Destroy(this.hea10.gameObject);
				}
				this.hea10 = _item;
				_item.parent = this.transform;
			}
			item.GetCost();
			item = null;
			_item.gameObject.SetActive(false);
			added = 0;
		}
		return added != 0;
	}

	/// <summary>
	/// Finds the slot holding this exact item, sends it DisMount (no error if no receiver),
	/// deactivates it and clears the slot. The owner is cleared only when it is this agent, even if
	/// no slot matched.
	/// </summary>
	public virtual void RemoveItem(Transform _item)
	{
		if (!((bool)_item))
		{
			return;
		}
		Item item = (Item)_item.GetComponent(typeof(Item));
		if (this.he1==(_item))
		{
			this.he1.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.he1.gameObject.SetActive(false);
			this.he1 = null;
		}
		else if (this.he2==(_item))
		{
			this.he2.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.he2.gameObject.SetActive(false);
			this.he2 = null;
		}
		else if (this.he3==(_item))
		{
			this.he3.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.he3.gameObject.SetActive(false);
			this.he3 = null;
		}
		else if (this.he4==(_item))
		{
			this.he4.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.he4.gameObject.SetActive(false);
			this.he4 = null;
		}
		else if (this.he5==(_item))
		{
			this.he5.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.he5.gameObject.SetActive(false);
			this.he5 = null;
		}
		else if (this.hea1==(_item))
		{
			this.hea1.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.hea1.gameObject.SetActive(false);
			this.hea1 = null;
		}
		else if (this.hea2==(_item))
		{
			this.hea2.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.hea2.gameObject.SetActive(false);
			this.hea2 = null;
		}
		else if (this.hea3==(_item))
		{
			this.hea3.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.hea3.gameObject.SetActive(false);
			this.hea3 = null;
		}
		else if (this.hea4==(_item))
		{
			this.hea4.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.hea4.gameObject.SetActive(false);
			this.hea4 = null;
		}
		else if (this.hea5==(_item))
		{
			this.hea5.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.hea5.gameObject.SetActive(false);
			this.hea5 = null;
		}
		else if (this.hea6==(_item))
		{
			this.hea6.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.hea6.gameObject.SetActive(false);
			this.hea6 = null;
		}
		else if (this.hea7==(_item))
		{
			this.hea7.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.hea7.gameObject.SetActive(false);
			this.hea7 = null;
		}
		else if (this.hea8==(_item))
		{
			this.hea8.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.hea8.gameObject.SetActive(false);
			this.hea8 = null;
		}
		else if (this.hea9==(_item))
		{
			this.hea9.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.hea9.gameObject.SetActive(false);
			this.hea9 = null;
		}
		else if (this.hea10==(_item))
		{
			this.hea10.SendMessage("DisMount", SendMessageOptions.DontRequireReceiver);
			this.hea10.gameObject.SetActive(false);
			this.hea10 = null;
		}
		if ((bool)item.owner && item.owner==(this.transform))
		{
			item.owner = null;
		}
	}

	public virtual void Main()
	{
	}
}
