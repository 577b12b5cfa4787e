/*
 * Runs a world-map army's behaviour on two repeating timers: CS once a second and CSFast every 0.1
 * s. Both do nothing unless the World level is loaded and the pause panel is hidden. CS counts
 * down to Strategy (choose patrol or a trip to an own territory) and Tactics (pick a chase target,
 * roam, travel or siege). It also moves the army by NavMeshAgent when Army.inDistance holds, or by
 * sliding it by hand otherwise. CSFast watches contact with the chased army. StartAutoCombat links
 * both armies through Army.autoCombatTargetArmy, and EndAutoCombat resolves the fight and unlinks
 * them once the starter's autoCombatCD runs out.
 */
using UnityEngine;
using UnityEngine.AI;

[System.Serializable]
public class MapArmy : MonoBehaviour {
	private NavMeshAgent agent;
	private Animator anim;
	private Army _Army;
	public bool noStrategy;
	public MapArmyStrategy strategy;
	public Transform goToTarget;
	public Transform chaseTargetArmy;
	public bool noTravelToCity;
	public int autoCombatCD;
	private bool autoCombatStarter;
	private int strategyCD;
	private int tacticsCD;
	private Vector3 newDestination;
	private Transform battleSound;
	public void  Awake (){
		agent = (NavMeshAgent) GetComponent (typeof(NavMeshAgent));
		anim = (Animator) transform.GetChild(0).GetComponent (typeof(Animator));
		_Army = (Army) GetComponent (typeof(Army));
	}
	public void  Start (){
		// The army's model is shown at five times its authored size on the map.
		transform.localScale = new Vector3 (5, 5, 5);
		agent.enabled = false;
		agent.enabled = true;
		// Random.Range with ints excludes the upper bound, so this gives 25 to 28; CS fires
		// Strategy when the count passes 30, so the first strategy comes after 3 to 6 seconds (28
		// gives 29, 30, 31).
		strategyCD = Random.Range(25, 29);
		if(!(Random.Range(0.0f, 1.0f) >= 0.7f))
			noTravelToCity = true;
		noTravelToCity = false;
		InvokeRepeating("CS", 1, 1);
		InvokeRepeating("CSFast", 0.1f, 0.1f);
	}
	public void  CSFast (){
		if(gameObject.activeSelf){
			// No contact checks while this army is already in an auto-combat, while paused, or
			// outside the World level.
			if(!_Army.autoCombatTargetArmy && !UICombat.code.pausePanel.activeSelf && Application.loadedLevelName == "World"){
				if(chaseTargetArmy){
					if(((Army) chaseTargetArmy.GetComponent (typeof(Army))).immuneOfAttack <= 0){
						var dist = Vector3.Distance(chaseTargetArmy.position, transform.position);
						// Contact range is 8 units; a chased army with a MapAgent goes through
						// BeingAttacked, any other army starts a 30-tick auto-combat.
						if(dist < 8){
							if(((MapAgent) chaseTargetArmy.GetComponent (typeof(MapAgent)))){
								// Only reports the attack when MapAgent's current army is unset or
								// another army, so this army does not call BeingAttacked again
								// while it is curArmy.
								if(!MapAgent.code.curArmy || MapAgent.code.curArmy != transform)
									MapAgent.code.BeingAttacked(transform);
							}
							else{
								StartAutoCombat(chaseTargetArmy, 30);
							}
						}
					}
					else
						chaseTargetArmy = null;
				}
			}
		}
	}
	public void  CS (){
		if(gameObject.activeSelf){
			if(!UICombat.code.pausePanel.activeSelf && Application.loadedLevelName == "World"){
				if(!_Army.autoCombatTargetArmy){
					// After a reset to 0, Strategy fires on the 31st tick, so it runs every 31
					// seconds.
					strategyCD ++;
					if(strategyCD > 30){
						strategyCD = 0;
						Strategy();
					}
					// Tactics likewise runs every 11 seconds.
					tacticsCD ++;
					if(tacticsCD > 10){
						tacticsCD = 0;
						Tactics();
					}
					// Out of range the agent is disabled and the army is slid straight toward
					// newDestination by hand, up to 80 units each second, stopping within 15 units of it.
					if(_Army.inDistance){
						// Zeroes the raw quaternion x and z components one at a time, not Euler
						// angles, leaving only y and w.
						Quaternion rot = transform.rotation;
						rot.x = 0;
						transform.rotation = rot;
						rot = transform.rotation;
						rot.z = 0;
						transform.rotation = rot;
						// When the army comes back into range, the agent is switched back on and
						// the army is dropped to the terrain height, since the hand slide follows
						// the full 3D direction to the target.
						if(!agent.enabled){
							agent.enabled = true;
							float groundY = TerrainControl.code.GetYOnMap(transform.position);
							Vector3 pos = transform.position;
							pos.y = groundY;
							transform.position = pos;
						}
					}
					else{
						// On the first out-of-range tick the agent is still enabled, so this
						// clears newDestination. After that the agent is off and StopMoving does
						// nothing, so destinations set later through SetDestination are still
						// followed by the slide below.
						StopMoving();
						agent.enabled = false;
						if(newDestination != Vector3.zero){
							transform.forward = newDestination - transform.position;
							// Example: 200 units away the army moves 80. At 50 units it moves the
							// full 50 and lands on the target, which the next check then clears.
							transform.Translate(Vector3.forward * Mathf.Min(80, Vector3.Distance(transform.position, newDestination)));
							if(Vector3.Distance(transform.position, newDestination) < 15){
								newDestination = Vector3.zero;
							}
						}
					}
					// Chase upkeep: beyond 150 units the target is dropped. Within range there is
					// a 5% chance each second of giving up, and an immune target is also dropped;
					// otherwise the path is refreshed to the target's current position.
					if(chaseTargetArmy){
						var dist = Vector3.Distance(chaseTargetArmy.position, transform.position);
						if(dist < 150){
							if(!(Random.Range(0.0f, 1.0f) >= 0.05f))
								chaseTargetArmy = null;
							if(chaseTargetArmy && ((Army) chaseTargetArmy.GetComponent (typeof(Army))).immuneOfAttack > 0)
								chaseTargetArmy = null;
							if(chaseTargetArmy)
								SetDestination(chaseTargetArmy.position);
						}
						else{
							chaseTargetArmy = null;
						}
					}
				}
				else{
					// Both linked armies count down, but only the side with autoCombatStarter set
					// acts in EndAutoCombat.
					autoCombatCD --;
					if(autoCombatCD <= 0){
						EndAutoCombat();
					}
				}
			}
		}
	}
	/// <summary>
	/// Vector3.zero means no destination and is ignored, as is the agent's current destination.
	/// newDestination is stored even when the agent is off, so the hand slide in CS can use it.
	/// </summary>
	public void  SetDestination (Vector3 dest){
		if(dest != Vector3.zero && agent.destination != dest){
			newDestination = dest;
			if(agent.enabled && agent.isOnNavMesh)
				agent.SetDestination(dest);
		}
	}
	/// <summary>
	/// Clears nothing while the agent is disabled or off the NavMesh, so newDestination survives
	/// then.
	/// </summary>
	public void  StopMoving (){
		if(agent.enabled && agent.isOnNavMesh){
			agent.ResetPath();
			newDestination = Vector3.zero;
		}
	}
	/// <summary>
	/// The collider is re-enabled here because StartAutoCombat turns it off.
	/// </summary>
	public void  Tactics (){
		if(!_Army.autoCombatTargetArmy){
			((Collider) GetComponent (typeof(Collider))).enabled = true;
			// Sieging armies never look for chase targets.
			if(strategy != MapArmyStrategy.siegevillage){
				if(Global.code.armies.items.Length > 0){
					if(!chaseTargetArmy){
						Transform armyToChase = null;
						var armyGroup= new UnityScript.Lang.Array();
						foreach(Transform otherArmy in Global.code.armies.items){
							if(otherArmy && ((Army) otherArmy.GetComponent (typeof(Army))).faction.IsEnemyFaction(((Army) GetComponent (typeof(Army))).faction.transform))
								armyGroup.Add(otherArmy);
						}
						// The candidate is the nearest army whose faction this army's faction
						// counts as an enemy; it is considered only if it is not immune and is
						// within 200 units.
						armyToChase = Utility.GetNearestObject(armyGroup, transform);
						armyGroup = null;
						if(armyToChase && ((Army) armyToChase.GetComponent (typeof(Army))).immuneOfAttack <= 0 && Vector3.Distance(armyToChase.position, transform.position) < 200){
							var newTargetingRate = 0.0f;
							// The chase chance follows the strength ratio. For an enemy of
							// strength 100: 160 gives 50%, 120 gives 30%, 60 gives 10%, and 40
							// gives 0.
							if(_Army.GetStrength() > ((Army) armyToChase.GetComponent (typeof(Army))).GetStrength() * 1.5f)
								newTargetingRate = 0.5f;
							else if(_Army.GetStrength() > ((Army) armyToChase.GetComponent (typeof(Army))).GetStrength())
								newTargetingRate = 0.3f;
							else if(_Army.GetStrength() > ((Army) armyToChase.GetComponent (typeof(Army))).GetStrength() * 0.5f)
								newTargetingRate = 0.1f;
							else newTargetingRate = 0;
							// The test is true when the roll is below the rate, so the rate is the
							// probability.
							if(!(Random.Range(0.0f, 1.0f) >= newTargetingRate))
								chaseTargetArmy = armyToChase;
						}
					}
				}
			}
			if(strategy == MapArmyStrategy.patrol){
				// Patrols pick a new random spot on 75% of tactics ticks.
				if(!(Random.Range(0.0f, 1.0f) >= 0.75f)){
					GoToRandomLocation();
				}
			}
			else if(strategy == MapArmyStrategy.gotolocation){
				if(goToTarget){
					// Coming within 100 units clears goToTarget, which lets the next Strategy run
					// choose again. Until then the army heads to a point offset by -100 to 99 on x
					// and z.
					if(Vector3.Distance(goToTarget.position, transform.position) <= 100)
						goToTarget = null;
					else
						SetDestination(goToTarget.position + new Vector3(Random.Range(-100, 100), 0, Random.Range(-100, 100)));
				}
			}
			else if(strategy == MapArmyStrategy.siegevillage){
				if(goToTarget){
					// Inside 30 units the siege starts a 60-tick auto-combat. The announcement is
					// skipped when the target is already in an auto-combat, and is red when the
					// target belongs to the player.
					if(!(Vector3.Distance(goToTarget.position, transform.position) >= 30)){
						if(!((Army) goToTarget.GetComponent (typeof(Army))).autoCombatTargetArmy){
							if(((Army) goToTarget.GetComponent (typeof(Army))).faction.factionIndex == FactionIndex.player)
								UICombat.code.AddRollHint(goToTarget.name + " is under siege by a " + ((Faction) ((Army) transform.GetComponent (typeof(Army))).faction.GetComponent (typeof(Faction))).GetName() + " army of " + ((Army) GetComponent (typeof(Army))).GetUnitsLeft().ToString() + " men!", Color.red);
							else
								UICombat.code.AddRollHint(goToTarget.name + " is under siege by a " + ((Faction) ((Army) transform.GetComponent (typeof(Army))).faction.GetComponent (typeof(Faction))).GetName() + " army of " + ((Army) GetComponent (typeof(Army))).GetUnitsLeft().ToString() + " men!", Color.white);
						}
						StartAutoCombat(goToTarget, 60);
						goToTarget = null;
					}
					else
						SetDestination(goToTarget.position);
				}
			}
		}
	}
	/// <summary>
	/// Re-enables the agent before deciding. Nothing changes while the army is fighting, has
	/// noStrategy set, or still has a goToTarget. A roll under 0.2 (20%) sends it to a random
	/// territory of its own faction unless noTravelToCity is set. A faction with no territories
	/// leaves the strategy unchanged, and any other roll means patrol.
	/// </summary>
	public void  Strategy (){
		agent.enabled = true;
		if(!_Army.autoCombatTargetArmy && !noStrategy && !goToTarget){
			float roll = Random.Range(0.0f, 1.0f);
			if(roll < 0.2f && !noTravelToCity){
				if(!goToTarget){
					if(((Army) GetComponent (typeof(Army))).faction.territories.items.Length > 0){
						strategy = MapArmyStrategy.gotolocation;
						goToTarget = ((Army) GetComponent (typeof(Army))).faction.territories.items[Random.Range(0, ((Army) GetComponent (typeof(Army))).faction.territories.items.Length)];
					}
				}
			}
			else{
				strategy = MapArmyStrategy.patrol;
			}
		}
	}
	/// <summary>
	/// Ignored while this army is already fighting. The caller becomes the starter whose countdown
	/// ends the fight; both sides stop and lose their colliders, and the duration is truncated to
	/// whole CS ticks.
	/// </summary>
	public void  StartAutoCombat (Transform autoCombatTargetArmy, float duration){
		if(!_Army.autoCombatTargetArmy){
			AddBattleSound();
			autoCombatStarter = true;
			_Army.autoCombatTargetArmy = autoCombatTargetArmy;
			((Army) _Army.autoCombatTargetArmy.GetComponent (typeof(Army))).autoCombatTargetArmy = transform;
			autoCombatCD = (int) duration;
			((Collider) GetComponent (typeof(Collider))).enabled = false;
			StopMoving();
			if(((MapArmy) _Army.autoCombatTargetArmy.GetComponent (typeof(MapArmy)))){
				((Collider) _Army.autoCombatTargetArmy.GetComponent (typeof(Collider))).enabled = false;
				((MapArmy) _Army.autoCombatTargetArmy.GetComponent (typeof(MapArmy))).StopMoving();
			}
			chaseTargetArmy = null;
		}
	}
	/// <summary>
	/// Only the starter resolves the fight through Army.AutoCombat, restores both colliders, clears
	/// both links and removes the battle sound it created.
	/// </summary>
	public void  EndAutoCombat (){
		if(autoCombatStarter){
			autoCombatStarter = false;
			if(_Army.autoCombatTargetArmy)
				_Army.AutoCombat((Army) _Army.autoCombatTargetArmy.GetComponent (typeof(Army)));
			((Collider) GetComponent (typeof(Collider))).enabled = true;
			if(((MapArmy) _Army.autoCombatTargetArmy.GetComponent (typeof(MapArmy))))
				((Collider) _Army.autoCombatTargetArmy.GetComponent (typeof(Collider))).enabled = true;
			((Army) _Army.autoCombatTargetArmy.GetComponent (typeof(Army))).autoCombatTargetArmy = null;
			_Army.autoCombatTargetArmy = null;
			if(battleSound){
				Global.code.battleSounds.RemoveItem(battleSound);
				Destroy(battleSound.gameObject);
			}
		}
	}
	/// <summary>
	/// Skips creating a sound when one already plays within 60 units, so overlapping fights share
	/// one. The instance is registered in Global.code.battleSounds and is removed again in
	/// EndAutoCombat.
	/// </summary>
	public void  AddBattleSound (){
		if(!battleSound){
			foreach(Transform sound in Global.code.battleSounds.items){
				if(sound && Vector3.Distance(transform.position, sound.position) < 60)
					return;
			}
			battleSound = Instantiate(RM.code.battleSound, transform.position, Quaternion.identity);
			Global.code.battleSounds.AddItem(battleSound);
		}
	}
	public void  GoToRandomLocation (){
		agent = (NavMeshAgent) GetComponent (typeof (NavMeshAgent));
		// The offset is -300 to 299 on x and z, and the point is then mapped through
		// TerrainControl.GetPointOnMap.
		Vector3 position = transform.position + new Vector3(Random.Range(-300, 300), 0 ,Random.Range(-300, 300));
		position = TerrainControl.code.GetPointOnMap(position);
		SetDestination(position);
	}
	public void  OnDestroy (){
		// Losing a weak army (strength at most 200) lowers its parent spawner's maxAmount by one,
		// never below 0; for example 1 becomes 0, and 0 stays 0.
		if(transform.parent && transform.parent.GetComponent(typeof(ArmySpawner)) && ((Army) GetComponent (typeof(Army))).GetStrength() <= 200){
			((ArmySpawner) transform.parent.GetComponent (typeof(ArmySpawner))).maxAmount = ((ArmySpawner) transform.parent.GetComponent (typeof(ArmySpawner))).maxAmount - 1;
			if(((ArmySpawner) transform.parent.GetComponent (typeof(ArmySpawner))).maxAmount < 0)
				((ArmySpawner) transform.parent.GetComponent (typeof(ArmySpawner))).maxAmount = 0;
		}
	}
	public void  CheckUpdate (){
		if(_Army.inDistance){
			if(Global.code.onGUI || UICombat.code.pausePanel.activeSelf){
				if(anim && anim.gameObject.activeSelf)
					anim.SetFloat("speed", 0);
				agent.speed = 0;
			}
			else{
				// Bigger armies move slower: 100 units give 11, and 200 or more units hit the
				// floor of 4.
				agent.speed = 18 - _Army.GetUnitsLeft() * 0.07f;
				if(agent.speed < 4)
					agent.speed = 4;
				if(anim && anim.gameObject.activeSelf)
					anim.SetFloat("speed", agent.velocity.magnitude);
			}
		}
	}
}
