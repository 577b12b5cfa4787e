/*
 * Sets up a loaded battle map and runs its countdown. Awake publishes the static instance and sets
 * the timer to 10 minutes for skirmish or 20 otherwise. It then blacks out the fader, clears the
 * shared Global lists, starts Initiate and schedules CS to run every second. CS counts mapTime,
 * adjusts grass distance and ticks the timer while combat is running. At 0:00 it keeps revealer
 * objects over the fighting squads of MapAgent.code.curArmy. The query helpers either raycast down
 * against layer 10 (mask 1024 is 1 << 10), which Awake puts this object on, or read tree instances
 * of the active terrain.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class TerrainControl : MonoBehaviour {
    [NonSerialized]
    public static TerrainControl code;
    public float terrainCamoFactor;
    public int mapTime;
    public int minutes;
    public int seconds;
    public bool timerDone;
    public Terrain terrain;

    /// <summary>
    /// Awake always overwrites code, so the most recently loaded map's instance wins.
    /// </summary>
    public virtual void Awake() {
        code = this;
        gameObject.name = "TerrainControl";
        gameObject.layer = 10;
        DynamicGI.UpdateEnvironment();
        terrain = ((Terrain)(GetComponent(typeof(Terrain))));
        if (MapAgent.code && MapAgent.code.agentAction == "Skirmish") {
            seconds = 0;
            minutes = 10;
        } else {
            seconds = 0;
            minutes = 20;
        }

        if (Fader.code) {
            // Alpha 1 together with toBlack makes the map open on a fully black screen. Initiate
            // later calls UIGame.FadeOut.
            int alpha = 1;
            Color faderColor = Fader.code.img.color;
            faderColor.a = alpha;
            Fader.code.img.color = faderColor;
            Fader.code.toBlack = true;
        }

        // CleanUpGlobal empties the lists right away, while the body of Initiate only runs in
        // later frames.
        StartCoroutine(Initiate());
        CleanUpGlobal();
        // The first CS call comes after 1 second and then repeats every second, so each call is
        // one timer second.
        InvokeRepeating("CS", 1, 1);
    }

    /// <summary>
    /// Everything below requires Player.code. Once the player exists, it also relies on UIStrategy,
    /// UISettings and UICombat instances being present.
    /// </summary>
    public virtual void CS() {
        mapTime++;
        if (Player.code) {
            if (UIStrategy.code.gameObject.activeSelf) {
                // Grass details are hidden while the strategy overlay is up and restored to the
                // settings distance otherwise.
                terrain.detailObjectDistance = 0;
            } else {
                terrain.detailObjectDistance = UISettings.code.grassDistance;
            }

            // Trace from 10:00: the second branch gives 9:59. The first branch then counts down to
            // 9:00, after which 8:59 follows. At 0:00 neither branch fires, so the timer stays at
            // zero.
            if (UIStrategy.code.combatStarted) {
                if (minutes >= 0 && seconds != 0) {
                    seconds -= 1;
                } else if (seconds <= 0 && minutes > 0) {
                    minutes -= 1;
                    seconds = 59;
                }
            }

            // The prompt appears only once because of timerDone, but the revealers below are
            // updated on every tick after zero.
            if (minutes <= 0) {
                minutes = 0;
                if (seconds <= 0) {
                    if (!timerDone) {
                        timerDone = true;
                        UICombat.code.AddPrompt("Enemy's Location Revealed!");
                    }

                    int index = 0;
                    Transform[] squads = ((Army)(MapAgent.code.curArmy.GetComponent(typeof(Army)))).squads.items;
                    for (int count = squads.Length; index < count; index++) {
                        if (squads[index]) {
                            // A non-null squad gets a revealer only while it is in combat, has
                            // units left, and is neither fleeing nor retreating. The revealer is
                            // created once at the squad centre and moved there every second.
                            // Otherwise any existing revealer is destroyed.
                            if (((Squad)(squads[index].GetComponent(typeof(Squad)))).inCombat && ((Squad)(squads[index].GetComponent(typeof(Squad)))).GetUnitsLeft() > 0 && !((Squad)(squads[index].GetComponent(typeof(Squad)))).fleeing && !((Squad)(squads[index].GetComponent(typeof(Squad)))).retreating) {
                                if (!((Squad)(squads[index].GetComponent(typeof(Squad)))).squadRevealer) {
                                    ((Squad)(squads[index].GetComponent(typeof(Squad)))).squadRevealer = Instantiate(RM.code.squadRevealer, ((Squad)(squads[index].GetComponent(typeof(Squad)))).GetSquadCenter(), Quaternion.identity);
                                }

                                if (((Squad)(squads[index].GetComponent(typeof(Squad)))).squadRevealer) {
                                    ((Squad)(squads[index].GetComponent(typeof(Squad)))).squadRevealer.position = ((Squad)(squads[index].GetComponent(typeof(Squad)))).GetSquadCenter();
                                }
                            } else if (((Squad)(squads[index].GetComponent(typeof(Squad)))).squadRevealer) {
                                Destroy(((Squad)(squads[index].GetComponent(typeof(Squad)))).squadRevealer.gameObject);
                            }
                        }
                    }
                }
            }

            // Seconds below 10 get a leading zero, so the display shows 9:05 rather than 9:5.
            // Minutes are never padded.
            if (seconds > 9) {
                UICombat.code.timer.text = (minutes + (":" + seconds));
            } else {
                UICombat.code.timer.text = (minutes + (":0" + seconds));
            }

            // The timer turns red only at exactly 0:00.
            if (minutes > 0 || seconds != 0) {
                UICombat.code.timer.color = Color.white;
            } else {
                UICombat.code.timer.color = Color.red;
            }
        }
    }

    /// <summary>
    /// Empties seven shared Global lists when the map starts. Nothing happens if Global.code is
    /// absent.
    /// </summary>
    public virtual void CleanUpGlobal() {
        if (Global.code) {
            foreach (CommonArray list in new[] { Global.code.squadSpawners, Global.code.cores, Global.code.secondaries, Global.code.reinforcementPositions,
                Global.code.covers, Global.code.defendZones, Global.code.deployedEquipments }) {
                list.ClearItems();
            }
        }
    }

    /// <summary>
    /// Waits one frame plus 0.1 s. If Global has an entry position for this level name, the
    /// coroutine ends there and skips both the player placement and FadeOut.
    /// </summary>
    public virtual IEnumerator Initiate() {
        Transform entry;
        yield return null;
        yield return new WaitForSeconds(0.1F);
        if (Global.code) {
            entry = Global.code.GetEnterPos(Application.loadedLevelName);
            if (entry) {
                yield break;
            }
        }

        if (Player.code && Camera.main) {
            yield return new WaitForSeconds(0.1F);
            if (Camera.main) {
                // The player is first placed at the terrain box centre, half the height included,
                // then lowered by its distance to the ground point below. Example: a 1000×600×1000
                // terrain at the origin gives (500,300,500), and ground at y 40 means a 260 drop
                // to y 40. A missed raycast returns the zero vector, so the distance is measured
                // to the origin instead.
                Player.code.transform.position = transform.position + terrain.terrainData.size / 2;
                float distanceToGround = Vector3.Distance(Player.code.transform.position, GetPointOnMap(Player.code.transform.position));
                Player.code.transform.position = Player.code.transform.position - Vector3.up * distanceToGround;
                // The camera sits 4 units up and 8 units behind in the player's local space and
                // looks at the player. Roll is then cleared.
                Camera.main.transform.position = Player.code.transform.TransformPoint(0, 4, -8);
                Camera.main.transform.LookAt(Player.code.transform, Player.code.transform.up);
                Vector3 angles = Camera.main.transform.localEulerAngles;
                angles.z = 0;
                Camera.main.transform.localEulerAngles = angles;
            }
        }

        if (UIGame.code) {
            UIGame.code.FadeOut();
        }
    }

    /// <summary>
    /// Returns the world centre of the terrain box, half the height included.
    /// </summary>
    public virtual Vector3 GetCenter() {
        return transform.position + (((Terrain)(GetComponent(typeof(Terrain))))).terrainData.size / 2;
    }

    /// <summary>
    /// distFromEdge narrows the sampling range. For example, size.x 1000 with distFromEdge 50 gives
    /// an x offset within ±450 of the centre. The ray starts at y 1000, and a miss returns
    /// Vector3.zero.
    /// </summary>
    public virtual Vector3 GetRandomPositionOnMap(int distFromEdge) {
        Vector3 pos = GetCenter();
        pos.x = (pos.x + UnityEngine.Random.Range(-(((Terrain)(GetComponent(typeof(Terrain)))).terrainData.size.x / 2 - distFromEdge), ((Terrain)(GetComponent(typeof(Terrain)))).terrainData.size.x / 2 - distFromEdge));
        pos.z = (pos.z + UnityEngine.Random.Range(-(((Terrain)(GetComponent(typeof(Terrain)))).terrainData.size.z / 2 - distFromEdge), ((Terrain)(GetComponent(typeof(Terrain)))).terrainData.size.z / 2 - distFromEdge));
        pos.y = 1000;
        int mask = 1024;
        RaycastHit hit = default(RaycastHit);
        Vector3 fallback = default(Vector3);
        return !Physics.Raycast(pos, Vector3.down, out hit, 300000, mask) ? fallback : hit.point;
    }

    public virtual Vector3 GetPointOnMap(Vector3 pos) {
        int mask = 1024;
        RaycastHit hit = default(RaycastHit);
        // Starts the ray at y 10000, higher than GetRandomPositionOnMap does. A miss returns the
        // zero vector.
        pos.y = 10000;
        Vector3 fallback = default(Vector3);
        return !Physics.Raycast(pos, Vector3.down, out hit, 300000, mask) ? fallback : hit.point;
    }

    public virtual float GetYOnMap(Vector3 pos) {
        int mask = 1024;
        RaycastHit hit = default(RaycastHit);
        Vector3 origin = pos;
        origin.y = 10000;
        // A miss returns 0, which looks the same as ground at height 0.
        return !Physics.Raycast(origin, Vector3.down, out hit, 300000, mask) ? 0 : hit.point.y;
    }

    /// <summary>
    /// Returns a random tree within 25 units rather than the closest one, or Vector3.zero if there
    /// is none. It reads Terrain.activeTerrain, not this object's terrain.
    /// </summary>
    public virtual Vector3 GetNearestTreePos(Vector3 pos) {
        Terrain activeTerrain = Terrain.activeTerrain;
        TerrainData data = activeTerrain.terrainData;
        TreeInstance[] trees = activeTerrain.terrainData.treeInstances;
        Vector3 treePos = default(Vector3);
        UnityScript.Lang.Array nearby = new UnityScript.Lang.Array();
        for (int i = 0, count = trees.Length; i < count; i = i + 1) {
            // Tree positions are normalised 0–1. For example, (0.5, 0, 0.25) on a 1000×600×1000
            // terrain at the origin becomes (500, 0, 250).
            treePos = Vector3.Scale(trees[i].position, data.size) + activeTerrain.transform.position;
            float distance = Vector3.Distance(pos, treePos);
            if (!(distance >= 25)) {
                nearby.Push(trees[i].position);
            }
        }

        return nearby.length > 0 ? Vector3.Scale((Vector3)(nearby[UnityEngine.Random.Range(0, nearby.length)]), data.size) + activeTerrain.transform.position : Vector3.zero;
    }

    /// <summary>
    /// Same as GetCenter, but for the active terrain.
    /// </summary>
    public virtual Vector3 GetTerrainCenter() {
        Terrain activeTerrain = Terrain.activeTerrain;
        TerrainData data = activeTerrain.terrainData;
        return activeTerrain.transform.position + data.size / 2;
    }

    public virtual void Main() {}
} // class TerrainControl
