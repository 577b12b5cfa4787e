/*
 * Runs one squad of up to nine unit slots from its roster through combat. Awake starts Initiate,
 * which copies the roster templates, builds the formation and prices the squad. EnterCombat spawns
 * live characters at the formation's locators, and InitiateCombat then starts three timers: CS
 * decays alert and cooldowns every second, Tactics picks a stance or move every ten seconds, and
 * AIStrategy picks objectives for non-player squads every thirty seconds. Moves go through the
 * waypoint queue, MoveToWaypoint and MoveTo. Hits, deaths and sounds raise alertLevel and lower
 * morale, and low morale can start Flee and Retreat, which ends in ExitCombat near the spawn
 * point.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Two unit lists are kept apart: originalUnits is the persistent roster of NPCGen templates
/// parented to the squad, and units holds the characters spawned from it for the current fight.
/// </summary>
[System.Serializable]
public class Squad : MonoBehaviour
{
    /// <summary>
    /// When set, Initiate leaves the faction alone, ExitCombat removes an emptied squad from
    /// army.squads, and the order and charge helpers loop over the squads of this army.
    /// </summary>
    public Army army;
    public FactionIndex factionIndex;
    public Faction faction;
    /// <summary>
    /// A test squad enters combat on its own, one second after its units are generated.
    /// </summary>
    public bool isTest;
    /// <summary>
    /// Mercenary squads cost 30% more in GetCost, with the result truncated to an int.
    /// </summary>
    public bool isMerc;

    //language
    public string[] names;

    //visual
    public Texture2D icon;

    //unit
    public int cost;
    public int curExp;
    public int nextExp;
    private int curStarExp;
    public int stars;
    public int points;
    public bool basicSquad;
    /// <summary>
    /// The slot index matters: slot i is placed at locators[i] and stored in NPCGen.squadUnitIndex.
    /// Empty slots are the places that CheckRefillProgress fills.
    /// </summary>
    public Transform[] originalUnits;
    /// <summary>
    /// Live combat characters. They are only generated while this list is empty, and the list is
    /// emptied again on EnterCombat and ExitCombat.
    /// </summary>
    public CommonArray units;
    public bool nv;

    //spawning
    public Vector3 spawningPos;
    /// <summary>
    /// Loadout values that EnterCombat copies back into grenades, rifleGrenades and smokes at the
    /// start of each fight.
    /// </summary>
    [HideInInspector] public int originalGrenades;
    [HideInInspector] public int originalRifleGrenades;
    [HideInInspector] public int originalSmokes;

    /// <summary>
    /// Counts down by one per throw. Tactics only tries a throw while the count is not zero.
    /// </summary>
    public int grenades;
    public int rifleGrenades;
    public int smokes;

    //formation
    public Transform formation;
    /// <summary>
    /// Children of the formation, gathered in child order by GenerateFormation. Locator i positions
    /// the unit from slot i.
    /// </summary>
    public Transform[] locators;

    //combat
    public bool deployed;
    /// <summary>
    /// Both flags are set together in GenerateCombatUnits and cleared together in ExitCombat.
    /// deployed guards ExitCombat, and inCombat guards EnterCombat and the AI timers.
    /// </summary>
    public bool inCombat;
    /// <summary>
    /// Copied to every spawned character. FollowMe and CheckFollowMe read followMePoints[squadIndex
    /// - 1], so the value must be 1 or more before following.
    /// </summary>
    public int squadIndex;
    /// <summary>
    /// UI panel of the squad. When it is present, events play radio lines; when it is absent,
    /// TargetSpotted and ManDown may pull in other squads instead. It is destroyed on retreat, on
    /// wipe-out and on ExitCombat.
    /// </summary>
    public SquadInfo squadInfo;
    public Transform mapIcon;
    public Transform squadRevealer;

    public bool selected;

    public Transform moveToTarget;
    /// <summary>
    /// Target of the last MoveTo call. Stop resets it to Vector3.zero, and MoveTo treats zero as
    /// "no target" and leaves the formation where it is.
    /// </summary>
    public Vector3 moveToPos;

    //tactic
    public float alertLevel;
    /// <summary>
    /// This one and the CD fields below are counted down once per second by CS, so a value of 60
    /// means about a minute before that radio line can play again. They can go below zero, which is
    /// why every check uses ≤0.
    /// </summary>
    private int targetSpottedCD;
    public int clearCD;
    public int coverCD;
    public int helpCD;
    public int idleCD;
    /// <summary>
    /// Grows by 0.1 per second while refills are queued. A replacement arrives when it reaches 1.
    /// </summary>
    public float refillProgress;
    /// <summary>
    /// Number of queued replacements: Refill adds one and each finished refill removes one.
    /// </summary>
    public int refillAmount;
    /// <summary>
    /// Compared as text, with the values "safe", "caution" and "danger".
    /// </summary>
    public string situation;
    public bool ceasefire;
    /// <summary>
    /// onCharge is the standing order set by Charge and Caution, while charging is the mode in use.
    /// Player squads copy onCharge into charging only while they have waypoints, and AI squads
    /// reroll charging on every Tactics call.
    /// </summary>
    public bool charging;
    public bool onCharge;
    /// <summary>
    /// While true, AIStrategy, the main Tactics branch, MoveTo, MoveToWaypoint and Select do
    /// nothing, and each Tactics call instead walks the units back to spawningPos.
    /// </summary>
    public bool retreating;
    /// <summary>
    /// Lets Flee run only once per fight. EnterCombat clears it.
    /// </summary>
    public bool fleeing;
    public bool followMe;

    //ai
    public bool aiAggressive;
    /// <summary>
    /// Set by AIStrategy. When it is true, a non-player squad with no waypoints picks no objective.
    /// </summary>
    public bool aiHold;
    /// <summary>
    /// Once AIStrategy sets it, the squad only targets cores. Nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool coreOnly;
    /// <summary>
    /// Rolled on EnterCombat: true 70% of the time in Skirmish and 90% otherwise. ExitCombat clears
    /// it.
    /// </summary>
    public bool noChasing;

    //waypoint
    public CommonArray waypoints;
    /// <summary>
    /// Random horizontal offset added to every waypoint position, so squads sent to the same point
    /// spread out. Each of x and z lies within ±bias.
    /// </summary>
    public Vector3 waypointBias;
    /// <summary>
    /// Set by SetUnitsLeft so that GenerateOriginalUnits keeps the chosen count instead of randomly
    /// emptying slots.
    /// </summary>
    private bool noRandomUnitCount;

    /// <summary>
    /// Initiate runs as a coroutine. CheckRefillProgress runs every second from the first second
    /// for the life of the squad, in or out of combat.
    /// </summary>
    public virtual void Awake()
    {
        StartCoroutine(Initiate());
        InvokeRepeating("CheckRefillProgress", 1, 1);
    }

    /// <summary>
    /// Fills both language entries with one string, so GetName returns it for language 0 or 1.
    /// </summary>
    public virtual void SetName(string str)
    {
        names = new string[2];
        names[0] = str;
        names[1] = str;
    }

    /// <summary>
    /// Empty entries are overwritten with the transform name for good. A language index past the
    /// end of the array also falls back to that name. Example: two names and language 2 give
    /// transform.name.
    /// </summary>
    public virtual string GetName()
    {
        for (int i = 0; i < names.Length; i++)
            if (names[i] == string.Empty) names[i] = transform.name;
        string str = null;
        if (names.Length > UISettings.code.language) str = names[UISettings.code.language];
        else str = transform.name;
        return str;
    }

    /// <summary>
    /// The one-frame wait lets a caller that runs SetUnitsLeft right after creating the squad set
    /// noRandomUnitCount before the slots are rolled. The later one-second wait comes before the
    /// faction lookup and the test-combat start.
    /// </summary>
    public virtual IEnumerator Initiate()
    {
        yield return null;
        GenerateOriginalUnits();
        GenerateFormation();
        GetCost();
        inCombat = false;
        deployed = false;
        yield return new WaitForSeconds(1);
        if (!army)
            SetFaction(factionIndex);
        if (isTest)
            EnterCombat();
    }

    /// <summary>
    /// Adds up the NPCGen cost of every non-null slot, whatever its tag. Example: a mercenary base
    /// of 7 gives (int)9.1 = 9.
    /// </summary>
    public virtual int GetCost()
    {
        cost = 0;
        foreach (Transform t in originalUnits)
            if (t) cost += t.GetComponent<NPCGen>().GetCost();

        if (isMerc) cost = (int)(cost * 1.3f);

        return cost;
    }

    /// <summary>
    /// Sum of unit wages, with no mercenary markup.
    /// </summary>
    public virtual int GetWage()
    {
        int wage = 0;
        foreach (Transform t in originalUnits)
            if (t) wage += t.GetComponent<NPCGen>().GetWage();
        return wage;
    }

    /// <summary>
    /// Each slot of a non-player squad is emptied with 20% chance unless noRandomUnitCount is set,
    /// so nine slots keep about 7.2 on average. Every slot left is replaced by its own instantiated
    /// copy through AddUnit, so this must run only once per squad.
    /// </summary>
    public virtual void GenerateOriginalUnits()
    {
        for (int i = 0; i < originalUnits.Length; i++)
        {
            if (factionIndex != FactionIndex.player && !noRandomUnitCount)
            {
                if (Random.Range(0f, 1f) < 0.2f) originalUnits[i] = null;
            }

            if (originalUnits[i])
            {
                originalUnits[i] = Utility.Instantiate(originalUnits[i]);
                AddUnit(originalUnits[i], i);
            }
        }
    }

    /// <summary>
    /// Builds the formation only when there is none. The locators then follow the child order of
    /// the formation prefab.
    /// </summary>
    public virtual void GenerateFormation()
    {
        if (!formation)
        {
            formation = Utility.Instantiate(RM.code.formationV);
            formation.parent = transform;
            formation.localPosition = Vector3.zero;

            ArrayList list = new ArrayList();
            foreach (Transform child in formation)
                if (child) list.Add(child);
            locators = (Transform[])list.ToArray(typeof(Transform));
        }
    }

    /// <summary>
    /// Cancels only the three timers that InitiateCombat started; CheckRefillProgress and
    /// CheckFollowMe keep running. ClearWaypoints also calls Stop. The squad leaves its army only
    /// when no roster slot remains at all, whatever the tags.
    /// </summary>
    public virtual void ExitCombat()
    {
        if (deployed)
        {
            CancelInvoke("CS");
            CancelInvoke("Tactics");
            CancelInvoke("AIStrategy");
            deployed = false;
            inCombat = false;
            charging = false;
            onCharge = false;
            ceasefire = false;
            retreating = false;
            noChasing = false;
            alertLevel = 0;
            waypointBias = Vector3.zero;
            situation = "safe";

            units.DeleteItems();
            ClearWaypoints();

            if (squadInfo) Destroy(squadInfo.gameObject);
            if (mapIcon) Destroy(mapIcon.gameObject);
            UIStrategy.code.RefreshSquad();
            if (GetAllUnitsCount() <= 0 && army) army.squads.DestroyItem(transform);
        }
    }

    /// <summary>
    /// The inCombat guard stops a second spawn. Setting clearCD to 300 holds back the first "clear"
    /// radio line for about five minutes of CS ticks.
    /// </summary>
    public virtual void EnterCombat()
    {
        if (!inCombat)
        {
            if (!formation) GenerateFormation();

            if (MapAgent.code.agentAction == "Skirmish")
            {
                if (Random.Range(0f, 1f) < 0.7f) noChasing = true;
            }
            else
            {
                if (Random.Range(0f, 1f) < 0.9f) noChasing = true;
            }
            
            grenades = originalGrenades;
            rifleGrenades = originalRifleGrenades;
            smokes = originalSmokes;
            fleeing = false;
            clearCD = 300;

            // The squad is snapped to the terrain, and the formation is reset and turned toward
            // the first waypoint before spawningPos is recorded, because Retreat and Tactics send
            // units back to that point.
            transform.position = TerrainControl.code.GetPointOnMap(transform.position);
            units.DeleteItems();
            formation.parent = transform;
            formation.localPosition = Vector3.zero;
            formation.localEulerAngles = Vector3.zero;
            if (waypoints.items.Length > 0)
                formation.forward = waypoints.items[0].position - formation.position;
            formation.GetComponent<Formation>().UpdatePos();
            spawningPos = formation.position;

            GenerateCombatUnits();
        }
    }

    /// <summary>
    /// Does nothing unless a faction is set and no live units exist, and in that case inCombat
    /// stays false. The fixed loop of nine requires originalUnits and locators to have at least
    /// nine entries.
    /// </summary>
    public virtual void GenerateCombatUnits()
    {
        if (faction && units.items.Length == 0)
        {
            inCombat = true;
            deployed = true;
            Transform t = null;
            for (int i = 0; i < 9; i++)
            {
                if (originalUnits[i] && originalUnits[i].gameObject.tag != "D")
                {
                    t = originalUnits[i].GetComponent<NPCGen>().Generate(-1);
                    // The agent stays off while the character is moved to its locator and dropped
                    // to terrain height, and is turned back on at the final position.
                    t.GetComponent<NavMeshAgent>().enabled = false;
                    t.GetComponent<Character>().squad = this;
                    t.GetComponent<Character>().squadIndex = squadIndex;
                    units.AddItem(t);
                    t.GetComponent<ID>().SetFaction(factionIndex);

                    t.position = locators[i].position;
                    t.forward = locators[i].forward;
                    float y = TerrainControl.code.GetYOnMap(t.position);
                    Vector3 pos = t.position;
                    pos.y = y;
                    t.position = pos;
                    t.GetComponent<NavMeshAgent>().enabled = true;

                    // Only player squad units get a cyan map marker above their heads.
                    if (faction.factionIndex == FactionIndex.player)
                    {
                        if (!t.GetComponent<MapIcon>()) t.gameObject.AddComponent<MapIcon>();
                        t.GetComponent<MapIcon>().SetMapIcon(null, RM.code.indicatorIconPlayerSquadUnit, new Vector3(0, 2.5f, 0), 0, Color.cyan, 0.1f);
                    }
                }
            }

            if (squadInfo)
            {
                squadInfo.txtStats.text = "Waiting";

                if (Random.Range(0f, 1f) < 1f) Global.code.PlayRadio(RM.code.maleVoices[0].idle[Random.Range(0, RM.code.maleVoices[0].idle.Length)], this);
            }

            // inCombat is already true here, so a second EnterCombat call cannot spawn the units
            // again.
            StartCoroutine(InitiateCombat());
        }
    }

    /// <summary>
    /// Units draw weapons one second after spawning. Tactics first runs after 1 s and then every 10
    /// s, and AIStrategy first runs after 2 s and then every 30 s. Reselecting updates the colours
    /// now that inCombat is true.
    /// </summary>
    public virtual IEnumerator InitiateCombat()
    {
        yield return new WaitForSeconds(1);

        foreach (Transform t in units.items)
        {
            t.SendMessage("AIDrawWeapon", SendMessageOptions.DontRequireReceiver);
        }

        InvokeRepeating("CS", 1, 1);
        InvokeRepeating("Tactics", 1, 10);
        InvokeRepeating("AIStrategy", 2, 30);

        if (selected) Select();
    }

    /// <summary>
    /// The cap is applied before the decay, so 90 becomes 80 and then 76.5 on the same tick.
    /// </summary>
    public virtual void CS()
    {
        if (alertLevel >80) alertLevel = 80;
        if (alertLevel > 0) alertLevel -= 3.5f;
        if (targetSpottedCD > 0) targetSpottedCD--;

        clearCD--;
        coverCD--;
        helpCD--;
        idleCD--;
    }

    /// <summary>
    /// The grenade appears 80 units above the target, offset by an integer from -30 to 29 on x and
    /// z, and owner is set to the throwing unit.
    /// </summary>
    public virtual void UseGrenade(Vector3 pos, Transform unit)
    {
        print("frag out");
        grenades--;

        Transform t = Instantiate(RM.code.grenade, pos, Quaternion.identity);
        t.position = pos + new Vector3(Random.Range(-30, 30), 80, Random.Range(-30, 30));
        t.GetComponent<Explosive>().owner = unit;
        StartCoroutine(t.GetComponent<Grenade>().Trigger());
    }

    /// <summary>
    /// Same as UseGrenade with a wider integer offset of -50 to 49, matching the 300-unit range
    /// that Tactics allows for rifle grenades.
    /// </summary>
    public virtual void UseRifleGrenade(Vector3 pos, Transform unit)
    {
        rifleGrenades--;
        Transform t = Instantiate(RM.code.rifleGrenade, pos, Quaternion.identity);
        t.position = pos + new Vector3(Random.Range(-50, 50), 80, Random.Range(-50, 50));
        t.GetComponent<Explosive>().owner = unit;
        StartCoroutine(t.GetComponent<Grenade>().Trigger());
    }

    /// <summary>
    /// The smoke is placed at ground height near the given point, offset by -10 to 9 on x and z.
    /// Tactics passes the thrower's own position.
    /// </summary>
    public virtual void UseSmoke(Vector3 pos)
    {
        smokes--;
        Transform t = Instantiate(RM.code.smokeGrenade, pos, Quaternion.identity);
        t.position = pos + new Vector3(Random.Range(-10, 10), 0, Random.Range(-10, 10));
    }

    /// <summary>
    /// With secondary objectives present, no hold and no coreOnly, the odds are 0.8 × 0.7 = 56% for
    /// a core, 24% for a secondary and 20% for a stance change. Global.code.cores must not be
    /// empty. The chosen objective is only queued here; the squad moves toward it on the next
    /// Tactics call.
    /// </summary>
    public virtual void AIStrategy()
    {
        if (GetUnitsLeft() > 0 && !retreating && inCombat)
        {
            if (Random.Range(0f, 1f) < 0.3f) coreOnly = true;

            if (Random.Range(0f, 1f) < 0.7f)
            {
                if (MapAgent.code.agentAction == "Invasion")
                {
                    if (Random.Range(0f, 1f) < 0.3f) aiHold = true;
                    else aiHold = false;
                }
                else aiHold = false;
            }


            float score = Random.Range(0f, 1f);
            Transform dest = null;
            float bias = 0;

            if (factionIndex != FactionIndex.player)
            {
                if (waypoints.items.Length == 0)
                {
                    score = Random.Range(0f, 1f);
                    if (score < 0.8f && !aiHold)
                    {
                        if (!coreOnly)
                        {
                            // With no braces, the inner else goes with the 70% roll and the else
                            // below goes with the secondaries check, so squads fall back to cores
                            // when no secondaries exist.
                            if (Global.code.secondaries.items.Length > 0)
                                if (Random.Range(0f, 1f) < 0.7f) dest = Global.code.cores.items[Random.Range(0, Global.code.cores.items.Length)];
                                else dest = Global.code.secondaries.items[Random.Range(0, Global.code.secondaries.items.Length)];
                            else dest = Global.code.cores.items[Random.Range(0, Global.code.cores.items.Length)];
                        }
                        else dest = Global.code.cores.items[Random.Range(0, Global.code.cores.items.Length)];
                    }
                    else
                    {
                        if (Random.Range(0f, 1f) < 0.7f) StartCoroutine(GetDown());
                        else StartCoroutine(FindCover());
                    }

                    if (dest)
                    {
                        waypoints.AddItemDifferentObject(dest);
                        if (dest.GetComponent<Waypoint>())
                            bias = dest.GetComponent<Waypoint>().radius;
                        waypointBias = new Vector3(Random.Range(-bias, bias), 0, Random.Range(-bias, bias));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs every ten seconds and also right away from Charge and Caution. The main branch needs
    /// survivors, no retreat and combat. Each call throws at most one grenade, one rifle grenade
    /// and one smoke, each by the first unit in list order whose target is within range.
    /// </summary>
    public virtual void Tactics()
    {
        if (GetUnitsLeft() > 0 && !retreating && inCombat)
        {
            if (factionIndex == FactionIndex.player)
            {
                if (waypoints.items.Length == 0)
                    charging = false;
                else
                    charging = onCharge;
            }

            if (alertLevel <= 0)
            {
                situation = "safe";
                if (squadInfo && clearCD <= 0) {
                    if (Random.Range(0f, 1f) < 0.5f)
                    {
                        Global.code.PlayRadio(RM.code.maleVoices[0].clear[Random.Range(0, RM.code.maleVoices[0].clear.Length)], this);
                        clearCD = 300;
                    }
                }
            }
            else if (alertLevel <= 10)
            {
                situation = "caution";
                // Both caution and danger set the same music tension for player squads.
                if (factionIndex == FactionIndex.player) MusicPlayer.code.mediumTensionInt = 30;
            }
            else if (alertLevel > 10)
            {
                situation = "danger";
                if (factionIndex == FactionIndex.player) MusicPlayer.code.mediumTensionInt = 30;
            }

            if (factionIndex == FactionIndex.player)
                PlayerSquadBehaviour();
            else
                AISquadBehaviour();

            // Frag grenades need a target closer than 50 and fire on 40% of calls.
            if (grenades != 0 && Random.Range(0f, 1f) < 0.4f)
            {
                foreach (Transform t in units.items)
                {
                    if (t && t.tag != "D" && t.GetComponent<Character>().target)
                    {
                        if (Vector3.Distance(t.position, t.GetComponent<Character>().target.position) < 50)
                        {
                            UseGrenade(t.GetComponent<Character>().target.position, t);
                            break;
                        }
                    }
                }
            }

            if (rifleGrenades != 0 && Random.Range(0f, 1f) < 0.4f)
            {
                foreach (Transform t in units.items)
                {
                    if (t && t.tag != "D" && t.GetComponent<Character>().target)
                    {
                        if (Vector3.Distance(t.position, t.GetComponent<Character>().target.position) < 300)
                        {
                            UseRifleGrenade(t.GetComponent<Character>().target.position, t);
                            break;
                        }
                    }
                }
            }

            // Smoke needs the danger state and has only a 10% chance per call.
            if (smokes != 0 && Random.Range(0f, 1f) < 0.1f && situation == "danger")
            {
                foreach (Transform t in units.items)
                {
                    if (t && t.tag != "D" && t.GetComponent<Character>().target)
                    {
                        if (Vector3.Distance(t.position, t.GetComponent<Character>().target.position) < 300)
                        {
                            UseSmoke(t.position);
                            break;
                        }
                    }
                }
            }
        }
        // This check sits outside the main branch, so a retreating squad is sent home again on
        // every call. Combat ends once its centre is within 30 of spawningPos.
        if (retreating)
        {
            StartCoroutine(GetUp());
            print(transform.name + " retreat");

            for (int i = 0; i < units.items.Length; i++)
                if (units.items[i] && units.items[i].tag != "D") units.items[i].SendMessage("GoTo", spawningPos, SendMessageOptions.DontRequireReceiver);

            if (Vector3.Distance(GetSquadCenter(), spawningPos) < 30)
            {
                ExitCombat();
            }

        }
    }

    /// <summary>
    /// One score is drawn and reused across the bands, so they split up one roll. Caution gives 40%
    /// cover, 40% move and 20% get down; danger gives 50%, 30% and 20%. Example: 0.65 in caution
    /// moves. When not charging, 30% of calls do nothing.
    /// </summary>
    public virtual void PlayerSquadBehaviour()
    {
        float score = Random.Range(0f, 1f);
        if (!charging)
        {
            if (Random.Range(0f, 1f) < 0.7f)
            {
                if (situation == "safe")
                {
                    if (waypoints.items.Length > 0) MoveToWaypoint();
                }
                else if (situation == "caution")
                {
                    if (score < 0.4f) StartCoroutine(FindCover());
                    else if (score < 0.8f)
                    {
                        if (waypoints.items.Length > 0) MoveToWaypoint();
                    }
                    else StartCoroutine(GetDown());

                }
                else if (situation == "danger")
                {
                    if (score < 0.5f) StartCoroutine(FindCover());
                    else if (score < 0.8f) StartCoroutine(GetDown());
                    else if (waypoints.items.Length > 0) MoveToWaypoint();
                }
            }
        }
        else
        {
            if (waypoints.items.Length > 0)
            {
                MoveToWaypoint();
                StartCoroutine(GetUp());
            }
        }
    }

    /// <summary>
    /// charging is rerolled here on every call, so an AI squad charges on about one call in ten,
    /// whatever value it held before. When not charging, 20% of calls do nothing. Danger gives 60%
    /// cover, 30% get down and 10% move.
    /// </summary>
    public virtual void AISquadBehaviour()
    {
        float score = Random.Range(0f, 1f);

        if (Random.Range(0f, 1f) < 0.1f) charging = true;
        else charging = false;

        if (!charging)
        {
            if (Random.Range(0f, 1f) < 0.8f)
            {
                if (situation == "safe")
                {
                    if (waypoints.items.Length > 0)
                    {
                        if (Random.Range(0f, 1f) < 0.9f) MoveToWaypoint();
                        else
                        {
                            if (Random.Range(0f, 1f) < 0.7f) StartCoroutine(GetDown());
                            else StartCoroutine(FindCover());
                        }
                    }
                    else
                    {
                        if (Random.Range(0f, 1f) < 0.7f) StartCoroutine(GetDown());
                        else StartCoroutine(FindCover());
                    }

                }
                else if (situation == "caution")
                {
                    if (score < 0.4f) StartCoroutine(FindCover());
                    else if (score < 0.8f)
                    {
                        if (waypoints.items.Length > 0) MoveToWaypoint();
                    }
                    else StartCoroutine(GetDown());
                }
                else if (situation == "danger")
                {
                    if (score < 0.6f) StartCoroutine(FindCover());
                    else if (score < 0.9f) StartCoroutine(GetDown());
                    else if (waypoints.items.Length > 0) MoveToWaypoint();
                }
            }
        }
        else
        {
            if (waypoints.items.Length > 0)
            {
                MoveToWaypoint();
                StartCoroutine(GetUp());
            }
        }

    }

    /// <summary>
    /// A waypoint counts as reached when the squad centre is within 20 of its biased position. It
    /// is then dropped, its alertLevel is taken over if positive, the formation settles there and a
    /// map destination icon is destroyed. The same call then heads for the next waypoint or stops.
    /// Nothing happens outside combat.
    /// </summary>
    public virtual void MoveToWaypoint()
    {
        waypoints.ArrangeItems();

        if (GetUnitsLeft() > 0 && !retreating && waypoints.items.Length > 0)
        {
            Transform dest = waypoints.items[0];

            if (inCombat)
            {
                if (Vector3.Distance(GetSquadCenter(), dest.position + waypointBias) < 20)
                {
                    if (dest.GetComponent<Waypoint>() && dest.GetComponent<Waypoint>().alertLevel > 0)
                        alertLevel = dest.GetComponent<Waypoint>().alertLevel;

                    waypoints.RemoveItem(dest);
                    formation.position = dest.position + waypointBias;
                    formation.GetComponent<Formation>().UpdatePos();

                    if (dest.GetComponent<SquadMapDestinationIcon>()) Destroy(dest.gameObject);
                }

                if (waypoints.items.Length > 0) StartCoroutine(MoveTo(waypoints.items[0].position + waypointBias));
                else
                {
                    Stop();
                    // With no waypoints left, an idle radio line plays with 30% chance, at most
                    // once a minute through idleCD.
                    if (Random.Range(0f, 1f) < 0.3f && idleCD <= 0)
                    {
                        Global.code.PlayRadio(RM.code.maleVoices[0].idle[Random.Range(0, RM.code.maleVoices[0].idle.Length)], this);
                        idleCD = 60;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends stance 2 to each unit in turn with a random pause of up to 2.5 s, so the squad drops
    /// gradually. The pause also happens for skipped units, and the whole call is skipped while
    /// charging.
    /// </summary>
    public virtual IEnumerator GetDown()
    {
        if (!charging)
        {
            for (int i = 0; i < units.items.Length; i++)
            {
                if (units.items[i] && units.items[i].tag != "D") units.items[i].SendMessage("SetStance", 2, SendMessageOptions.DontRequireReceiver);
                yield return new WaitForSeconds(Random.Range(0f, 2.5f));
            }
        }
    }

    /// <summary>
    /// Sends stance 0 with pauses of up to 1.5 s. Unlike GetDown, it also runs while charging.
    /// </summary>
    public virtual IEnumerator GetUp()
    {
        for (int i = 0; i < units.items.Length; i++)
        {
            if (units.items[i] && units.items[i].tag != "D") units.items[i].SendMessage("SetStance", 0, SendMessageOptions.DontRequireReceiver);
            yield return new WaitForSeconds(Random.Range(0f, 1.5f));
        }
    }

    /// <summary>
    /// ClearWaypoints also stops the squad before the player's follow point becomes its only
    /// waypoint, and the point is checked again every three seconds.
    /// </summary>
    public virtual void FollowMe()
    {
        if (!followMe)
        {
            followMe = true;
            ClearWaypoints();
            waypoints.AddItemDifferentObject(Player.code.followMePoints[squadIndex - 1]);
            waypointBias = Vector3.zero;
            InvokeRepeating("CheckFollowMe", 3, 3);
        }
    }

    public virtual void Unfollow()
    {
        if (followMe)
        {
            followMe = false;
            ClearWaypoints();
            CancelInvoke("CheckFollowMe");
        }
    }

    /// <summary>
    /// MoveToWaypoint drops the follow point once the squad is within 20 of it, so each check adds
    /// it again and the squad keeps chasing a moving player. The check only acts when safe or under
    /// a charge order.
    /// </summary>
    public virtual void CheckFollowMe()
    {
        if (followMe)
        {
            if (situation == "safe" || onCharge)
            {
                // squadIndex counts from 1, so the squad's own point is squadIndex - 1.
                waypoints.AddItemDifferentObject(Player.code.followMePoints[squadIndex - 1]);
                waypointBias = Vector3.zero;
                MoveToWaypoint();
            }
        }
    }

    /// <summary>
    /// Each sighting adds 2 to alertLevel and sets clearCD to 60. A squad without a panel has a 2%
    /// chance to call others to the target. It has a 1% chance to order a general charge, which
    /// happens only when the MapAgent army's strength is under half of its own army's (example: 40
    /// against 100 is below 50).
    /// </summary>
    public virtual void TargetSpotted(Transform trg)
    {
        alertLevel += 2;
        clearCD = 60;

        if (squadInfo)
        {
            if (Random.Range(0f, 1f) < 0.1f && targetSpottedCD <= 0 && !ceasefire)
            {
                Global.code.PlayRadio(RM.code.maleVoices[0].engaging[Random.Range(0, RM.code.maleVoices[0].engaging.Length)], this);
                targetSpottedCD = 60;
            }
        }
        else
        {
            if (Random.Range(0f, 1f) < 0.02f) OrderOtherSquadTo(trg.position);
            if (Random.Range(0f, 1f) < 0.01f && army)
                if (MapAgent.code.GetComponent<Army>().GetStrength() < army.GetStrength() * 0.5f)
                    AllSquadChargeToEnemy();
        }

        // Only squads of the MapAgent army's faction mark targets on the map, on half of their
        // sightings. A target gets a red icon once, and later sightings only move that icon.
        if (Random.Range(0f, 1f) < 0.5f)
        {
            if (faction == MapAgent.code.GetComponent<Army>().faction)
            {
                if (!trg.GetComponent<ID>().mapIcon)
                {
                    Transform mapIcon = Utility.Instantiate(RM.code.unitMapIcon);
                    trg.GetComponent<ID>().mapIcon = mapIcon;
                    mapIcon.position = trg.position;
                    mapIcon.forward = trg.forward;
                    mapIcon.GetComponent<MeshRenderer>().material.color = Color.red;
                    trg.GetComponent<ID>().mapIconCD = 30;
                }
                else
                {
                    trg.GetComponent<ID>().mapIcon.position = trg.position;
                    trg.GetComponent<ID>().mapIcon.forward = trg.forward;
                }
            }
        }
    }

    /// <summary>
    /// The formation only moves on once it is within 35 of the squad centre, meaning the units have
    /// caught up. Within 20 of the target it snaps onto it; otherwise it jumps from the centre
    /// toward the target by 40 to 59 units, or 70 to 89 while charging. Example: a target 200 away
    /// is reached over several Tactics calls.
    /// </summary>
    public virtual IEnumerator MoveTo(Vector3 dest)
    {
        if (!retreating)
        {
            if (squadInfo)
            {
                if (charging) squadInfo.txtStats.text = "Charging";
                else squadInfo.txtStats.text = "Moving";
            }

            moveToPos = dest;
            if (moveToPos != Vector3.zero)
            {
                formation.forward = moveToPos - GetSquadCenter();

                if (Vector3.Distance(formation.position, GetSquadCenter()) < 35)
                {
                    if (Vector3.Distance(formation.position, moveToPos) <= 20)
                    {
                        formation.position = moveToPos;
                        formation.GetComponent<Formation>().UpdatePos();
                    }
                    else
                    {
                        formation.position = GetSquadCenter();
                        formation.forward = moveToPos - GetSquadCenter();
                        if (charging)
                            formation.Translate(Vector3.forward * Random.Range(70, 90));
                        else formation.Translate(Vector3.forward * Random.Range(40, 60));
                    }
                }
            }

            formation.GetComponent<Formation>().UpdatePos();

            // After half a second, unit i is sent to locators[i]. Units that retreat in the
            // meantime are skipped.
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < units.items.Length; i++)
            {
                if (units.items[i] && units.items[i].tag != "D" && !retreating) units.items[i].SendMessage("GoTo", locators[i].position, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Does nothing once no survivors remain. ResetPath is only called on agents that are on the
    /// NavMesh.
    /// </summary>
    public virtual void Stop()
    {
        if (GetUnitsLeft() > 0)
        {
            moveToPos = Vector3.zero;
            formation.position = GetSquadCenter();
            formation.GetComponent<Formation>().UpdatePos();

            if (squadInfo) squadInfo.txtStats.text = "Waiting";

            if (units.items.Length > 0)
                foreach (Transform t in units.items)
                    if (t && t.tag != "D" && t.GetComponent<NavMeshAgent>().isOnNavMesh)
                    {
                        t.GetComponent<NavMeshAgent>().ResetPath();
                    }
        }
    }

    /// <summary>
    /// Besides +20 alert, AddMorale(-10) goes through GetMorale and can start a flight. The panel
    /// shows survivors out of filled slots, for example "3/5", in yellow below full strength and
    /// red at one or fewer. The panel is refreshed before the wipe-out check may destroy it in the
    /// same call.
    /// </summary>
    public virtual void ManDown()
    {
        alertLevel += 20;
        AddMorale(-10);

        if (squadInfo)
        {
            squadInfo.txtPop.text = GetUnitsLeft() + "/" + GetAllUnitsCount();

            if (GetUnitsLeft() < GetAllUnitsCount())
                squadInfo.txtPop.color = Color.yellow;
            else squadInfo.txtPop.color = Color.white;

            if (GetUnitsLeft() <= 1)
            {
                squadInfo.txtPop.color = Color.red;
                if (Random.Range(0f, 1f) < 1f) Global.code.PlayRadio(RM.code.maleVoices[0].takingCasualty[Random.Range(0, RM.code.maleVoices[0].takingCasualty.Length)], this);
            }
            else if (Random.Range(0f, 1f) < 0.6f) Global.code.PlayRadio(RM.code.maleVoices[0].takingCasualty[Random.Range(0, RM.code.maleVoices[0].takingCasualty.Length)], this);

        }
        else if (Random.Range(0f, 1f) < 0.1f) OrderOtherSquadTo(GetSquadCenter());

        // When the last unit is lost, the map icon is greyed out and shows the death sign.
        // Waypoints are only cleared when a map icon exists.
        if (GetUnitsLeft() <= 0)
        {
            if (mapIcon)
            {
                mapIcon.GetComponent<MeshRenderer>().material.color = Color.grey;
                mapIcon.GetChild(0).GetComponent<MeshRenderer>().material.color = Color.grey;
                mapIcon.GetComponent<SquadMapIcon>().deathSign.SetActive(true);
                mapIcon.GetComponent<SquadMapIcon>().retreatSign.SetActive(false);

                if (mapIcon.GetComponent<LineRenderer>()) Destroy(mapIcon.GetComponent<LineRenderer>());

                ClearWaypoints();
            }
            if (squadInfo) Destroy(squadInfo.gameObject);
        }

        if (Random.Range(0f, 1f) < 0.4f)
            if (factionIndex != FactionIndex.player) Caution();

        StartCoroutine(GetDown());
    }

    /// <summary>
    /// A squad with no waypoints always checks a sound, and a busy one on 15% of sounds. The reach
    /// is loudness × 6 capped at 250, so loudness 20 reaches 120 and loudness 50 is held to 250.
    /// Reacting replaces all existing waypoints.
    /// </summary>
    public virtual void SoundDetected(Transform source, int loudness)
    {
        if (GetUnitsLeft() > 0)
        {
            bool aiCheck = false;
            if (waypoints.items.Length == 0) aiCheck = true;
            else if (Random.Range(0f, 1f) < 0.15f) aiCheck = true;

            if (aiCheck)
            {
                float d = Vector3.Distance(GetSquadCenter(), source.position);
                if (d < loudness * 6 && d < 250)
                    AIAddWaypoint(source.position, 100);
            }
        }
    }

    /// <summary>
    /// The loop does not skip the calling squad. Squads in combat within 250 of the point take the
    /// order 60% of the time when idle and 10% when they already have waypoints. Every transform in
    /// army.squads must carry a Squad component.
    /// </summary>
    public virtual void OrderOtherSquadTo(Vector3 dest)
    {
        if (army)
        {
            Squad sq = null;
            foreach (Transform t in army.squads.items)
                if (t)
                {
                    sq = t.GetComponent<Squad>();
                    if (sq.inCombat && Vector3.Distance(t.position, dest) < 250)
                    {
                        bool toAdd = false;
                        if (sq.waypoints.items.Length == 0)
                        {
                            if (Random.Range(0f, 1f) < 0.6f) toAdd = true;
                        }
                        else
                        {
                            if (Random.Range(0f, 1f) < 0.1f) toAdd = true;
                        }

                        if (toAdd) sq.AIAddWaypoint(dest, 150);
                    }
                }
        }
    }

    /// <summary>
    /// Each squad in combat joins with 50% chance, heading for the player's position with a
    /// 150-unit spread before being put on charge.
    /// </summary>
    public virtual void AllSquadChargeToEnemy()
    {
        if (army)
        {
            Squad sq = null;
            foreach (Transform t in army.squads.items)
                if (t)
                {
                    if (Random.Range(0f, 1f) < 0.5f)
                    {
                        sq = t.GetComponent<Squad>();
                        if (sq.inCombat)
                        {
                            sq.AIAddWaypoint(Player.code.transform.position, 150);
                            sq.Charge();
                        }
                    }
                }
        }
    }

    /// <summary>
    /// Replaces the queue with one bare object snapped to the terrain, rolls a new offset of ±bias
    /// and starts moving right away.
    /// </summary>
    public virtual void AIAddWaypoint(Vector3 dest, float bias)
    {
        ClearWaypoints();

        Transform t = null;
        t = new GameObject().transform;
        t.position = dest;
        t.position = TerrainControl.code.GetPointOnMap(t.position);
        waypoints.AddItemDifferentObject(t);
        waypointBias = new Vector3(Random.Range(-bias, bias), 0, Random.Range(-bias, bias));
        MoveToWaypoint();
    }

    /// <summary>
    /// Only destination-icon objects are destroyed; follow points and objectives are just dropped
    /// from the list. Stop at the end means every caller also halts the squad.
    /// </summary>
    public virtual void ClearWaypoints()
    {
        if (waypoints.items.Length > 0)
            foreach (Transform t in waypoints.items)
                if (t && t.GetComponent<SquadMapDestinationIcon>()) Destroy(t.gameObject);

        waypoints.ClearItems();
        Stop();
    }

    /// <summary>
    /// Hints exist for language 0 and language 1 only, so other languages show none. The fleeing
    /// flag is set before Retreat, so later low-morale rolls cannot start a second flight.
    /// </summary>
    public virtual void Flee()
    {
        if (!fleeing)
        {
            if (factionIndex == FactionIndex.player)
            {
                switch (UISettings.code.language)
                {
                    case 0: UICombat.code.AddRollHint(GetName() + " is fleeing from the battlefield!", Color.yellow, null); break;
                    case 1: UICombat.code.AddRollHint(GetName()+" 临阵脱逃了！", Color.yellow, null); break;
                }

                if (Random.Range(0f, 1f) < 0.5f) Global.code.PlayRadio(RM.code.maleVoices[0].retreat[Random.Range(0, RM.code.maleVoices[0].retreat.Length)], this);
            }
            else
            {
                switch (UISettings.code.language)
                {
                    case 0: UICombat.code.AddRollHint("Enemy squad is fleeing!", Color.white, null); break;
                    case 1: UICombat.code.AddRollHint("敌方小队逃跑了!", Color.white, null); break;
                }
            }
            fleeing = true;
            Retreat();
        }
    }

    /// <summary>
    /// Needs combat and survivors. The squad stands up, drops its orders and panel, marks itself
    /// and its units as retreating, and walks home. Tactics then finishes with ExitCombat near
    /// spawningPos.
    /// </summary>
    public virtual void Retreat()
    {
        if (inCombat&&GetUnitsLeft()>0)
        {
            retreating = true;
            StartCoroutine(GetUp());
            ClearWaypoints();
            if (squadInfo) Destroy(squadInfo.gameObject);
            if (mapIcon) mapIcon.GetComponent<SquadMapIcon>().retreatSign.SetActive(true);

            for (int i = 0; i < units.items.Length; i++)
                if (units.items[i] && units.items[i].tag != "D")
                {
                    units.items[i].SendMessage("GoTo", spawningPos, SendMessageOptions.DontRequireReceiver);
                    if (units.items[i].GetComponent<MapIcon>()) units.items[i].GetComponent<MapIcon>().SetMapIcon(null, RM.code.indicatorRetreat, new Vector3(0, 2.5f, 0), 0, Color.red, 0.1f);
                }
        }
    }

    /// <summary>
    /// A hit costs one morale point and adds 10 alert. The call for help only plays in danger, on
    /// 20% of hits, and at most once every 15 seconds.
    /// </summary>
    public virtual void ManHit()
    {
        alertLevel += 10;
        AddMorale(-1);

        if (Random.Range(0f, 1f) < 0.2f)
            if (factionIndex != FactionIndex.player) Caution();

        if (Random.Range(0f, 1f) < 0.5f) StartCoroutine(GetDown());
        if (squadInfo && Random.Range(0f, 1f) < 0.2f)
        {
            if (helpCD <= 0 && situation == "danger")
            {
                Global.code.PlayRadio(RM.code.maleVoices[0].needHelp[Random.Range(0, RM.code.maleVoices[0].needHelp.Length)], this);
                helpCD = 15;
            }
        }
    }

    /// <summary>
    /// Runs Tactics straight away so the order takes effect without waiting up to ten seconds.
    /// </summary>
    public virtual void Charge()
    {
        charging = true;
        onCharge = true;
        Tactics();
    }

    public virtual void Caution()
    {
        charging = false;
        onCharge = false;
        Tactics();
    }

    /// <summary>
    /// Inside this class the flag only mutes the engaging radio line in TargetSpotted.
    /// </summary>
    public virtual void OpenFire()
    {
        ceasefire = false;
    }

    public virtual void CeaseFire()
    {
        ceasefire = true;
    }

    /// <summary>
    /// Sets the status text, may play the take-cover line at most once a minute, and then orders
    /// units into cover with pauses of up to 1.5 s.
    /// </summary>
    public virtual IEnumerator FindCover()
    {
        if (squadInfo)
        {
            squadInfo.txtStats.text = "Taking Cover";
            if (Random.Range(0f, 1f) < 0.5f && coverCD <= 0)
            {
                Global.code.PlayRadio(RM.code.maleVoices[0].takecover[Random.Range(0, RM.code.maleVoices[0].takecover.Length)], this);
                coverCD = 60;
            }
        }

        for (int i = 0; i < units.items.Length; i++)
        {
            if (units.items[i] && units.items[i].tag != "D") units.items[i].SendMessage("FindCover", SendMessageOptions.DontRequireReceiver);
            yield return new WaitForSeconds(Random.Range(0f, 1.5f));
        }
    }

    /// <summary>
    /// Average position of the live units not tagged "D". Example: units at x=0 and x=10 give x=5.
    /// Without survivors it falls back to the map icon's position, or to zero when there is no
    /// icon.
    /// </summary>
    public virtual Vector3 GetSquadCenter()
    {
        Vector3 center = Vector3.zero;

        int i = 0;
        if (units.items.Length > 0)
        {
            foreach (Transform t in units.items)
                if (t && t.tag != "D")
                {
                    center += t.position;
                    i++;
                }

            if (GetUnitsLeft() > 0)
            {
                center /= i;
                return center;
            }
        }
        return mapIcon ? mapIcon.position : Vector3.zero;
    }

    /// <summary>
    /// Adds up the strength of every filled slot, whatever its tag.
    /// </summary>
    public virtual int GetStrength()
    {
        int str = 0;
        foreach (Transform t in originalUnits)
            if (t) str += t.GetComponent<NPCGen>().strength;

        return str;
    }

    /// <summary>
    /// Parents the unit to the squad and sets the back-references that RemoveUnit and the refill
    /// logic rely on. A null unit is ignored.
    /// </summary>
    public virtual void AddUnit(Transform unit, int index)
    {
        if (unit)
        {
            unit.parent = transform;
            originalUnits[index] = unit;
            unit.GetComponent<NPCGen>().squadUnitIndex = index;
            unit.GetComponent<NPCGen>().squad = this;
        }
    }

    /// <summary>
    /// Empties the slot and unlinks the NPCGen, but neither unparents nor destroys the unit.
    /// </summary>
    public virtual void RemoveUnit(Transform unit)
    {
        if (unit)
        {
            for (int i = 0; i < originalUnits.Length; i++)
                if (originalUnits[i] && originalUnits[i] == unit)
                {
                    unit.GetComponent<NPCGen>().squad = null;
                    originalUnits[i] = null;
                }
        }
    }

    /// <summary>
    /// The morale of all filled slots is summed and divided, as integers, by the slots not tagged
    /// "D". Example: 50 + 40 + 30 over three gives 40, shown yellow.
    /// </summary>
    public virtual int GetMorale()
    {
        int morale = 0;
        int unitsMorale = 0;
        Transform t = null;
        foreach (Transform tr in originalUnits)
        {
            t = tr;
            if (t)
                unitsMorale += t.GetComponent<NPCGen>().morale;
        }
        int unitsLeft = GetUnitsLeft();
        if (unitsLeft > 0)
            morale = unitsMorale / GetUnitsLeft();
        else
            morale = 0;

        if (squadInfo)
            if (morale < 30) squadInfo.moraleIcon.color = Color.red;
            else if (morale < 60) squadInfo.moraleIcon.color = Color.yellow;
            else if (morale < 80) squadInfo.moraleIcon.color = Color.green;
            else squadInfo.moraleIcon.color = Color.cyan;

        // Random.Range(0, morale + 30) with ints returns 0 to morale + 29, so flight odds are 5 /
        // (morale + 30): 10% at morale 20 and about 16.7% at 0, rolled on every morale change
        // during combat.
        if (morale < 30 && inCombat && Random.Range(0, morale + 30) < 5&&inCombat&&!fleeing) Flee();

        return morale;
    }

    /// <summary>
    /// The change goes to each unit, then GetMorale runs to recolour the icon and roll for flight.
    /// </summary>
    public virtual void AddMorale(float pt)
    {
        foreach (Transform t in originalUnits)
            if (t) t.GetComponent<NPCGen>().AddMorale(pt);

        GetMorale();
    }

    /// <summary>
    /// Counts filled slots, whatever their tag. GetUnitsLeft below also leaves out units tagged
    /// "D".
    /// </summary>
    public virtual int GetAllUnitsCount()
    {
        int i = 0;
        foreach (Transform t in originalUnits)
            if (t) i++;
        return i;
    }

    public virtual int GetUnitsLeft()
    {
        int i = 0;
        foreach (Transform t in originalUnits)
            if (t && t.gameObject.tag != "D") i++;
        return i;
    }

    /// <summary>
    /// Keeps the first unitsLeft filled slots and empties the rest. Example: [A, null, B, C] with 2
    /// keeps A and B. Zero or less empties every slot. It also turns off random thinning, so it
    /// must be called before Initiate's first frame ends.
    /// </summary>
    public virtual void SetUnitsLeft(int unitsLeft)
    {
        noRandomUnitCount = true;
        int count = 1;
        for (int i = 0; i < originalUnits.Length; i++)
            if (originalUnits[i])
            {
                if (count > unitsLeft) originalUnits[i] = null;
                count++;
            }
    }

    /// <summary>
    /// Destroys the object in the first filled slot. The slot then holds a destroyed object, which
    /// Unity treats as false, so the counts drop from the next frame.
    /// </summary>
    public virtual void KillRandomUnit()
    {
        foreach (Transform t in originalUnits)
            if (t)
            {
                Destroy(t.gameObject);
                break;
            }
    }

    /// <summary>
    /// FactionIndex.none changes the index but leaves the faction reference as it was.
    /// </summary>
    public virtual void SetFaction(FactionIndex _factionIndex)
    {
        factionIndex = _factionIndex;
        if (factionIndex != FactionIndex.none)
            faction = Global.code.GetFactionByIndex(factionIndex);
    }

    /// <summary>
    /// Unless Shift is held or a box selection is in progress, every squad of the MapAgent army is
    /// unselected first, this one included, and this one is then added back. The map colour is
    /// green in combat and red outside it, and unit icons turn cyan.
    /// </summary>
    public virtual void Select()
    {
        print("select " + transform.name);

        if (GetUnitsLeft() > 0 && !retreating)
        {
            foreach (Transform t in MapAgent.code.GetComponent<Army>().squads.items)
                if (t && !Input.GetKey(KeyCode.LeftShift) && !UIStrategy.code.isSelecting)
                    t.GetComponent<Squad>().Unselect();

            UIStrategy.code.selectedSquad.AddItem(transform);
            selected = true;
            if (squadInfo) squadInfo.selectionBox.SetActive(true);
            if (mapIcon)
                if (inCombat) mapIcon.GetComponent<SquadMapIcon>().SetColor(Color.green);
                else mapIcon.GetComponent<SquadMapIcon>().SetColor(new Color(1, 0, 0, 1));

            foreach (Transform t in waypoints.items)
                if (t && t.GetComponent<SquadMapDestinationIcon>())
                    if (inCombat) t.GetComponent<SquadMapDestinationIcon>().SetColor(Color.green);
                    else t.GetComponent<SquadMapDestinationIcon>().SetColor(new Color(1, 0, 0, 1));

            foreach (Transform t in units.items)
                if (t && t.gameObject.tag != "D" && t.GetComponent<ID>().mapIcon)
                    t.GetComponent<ID>().mapIcon.GetComponent<Renderer>().material.color = Color.cyan;
        }
    }

    /// <summary>
    /// Reverses Select with white in combat and black outside it, marks destination icons as
    /// unselected and turns unit icons blue.
    /// </summary>
    public virtual void Unselect()
    {
        selected = false;
        UIStrategy.code.selectedSquad.RemoveItem(transform);

        if (mapIcon) if (inCombat) mapIcon.GetComponent<SquadMapIcon>().SetColor(Color.white);
            else mapIcon.GetComponent<SquadMapIcon>().SetColor(new Color(0, 0, 0, 1));

        foreach (Transform t in waypoints.items)
            if (t && t.GetComponent<SquadMapDestinationIcon>())
            {
                if (inCombat) t.GetComponent<SquadMapDestinationIcon>().SetColor(Color.white);
                else t.GetComponent<SquadMapDestinationIcon>().SetColor(new Color(0, 0, 0, 1));
                t.GetComponent<SquadMapDestinationIcon>().selected = false;
            }

        if (squadInfo) squadInfo.selectionBox.SetActive(false);

        foreach (Transform t in units.items)
            if (t && t.gameObject.tag != "D" && t.GetComponent<ID>().mapIcon)
                t.GetComponent<ID>().mapIcon.GetComponent<Renderer>().material.color = Color.blue;
    }

    public virtual void GenerateSquadInfo()
    {
        // AddMorale(0) leaves morale unchanged and only runs GetMorale for the icon colour and the
        // flight check.
        Transform t = Utility.Instantiate(RM.code.squadInfo);
        t.GetComponent<SquadInfo>().Initialize(this);
        AddMorale(0);
    }

    public virtual void Refill()
    {
        // Only queues one replacement; CheckRefillProgress does the work over time.
        refillAmount++;
    }

    /// <summary>
    /// Runs every second: a queued replacement arrives after ten seconds as a fresh copy of the
    /// first lost unit that the squad's prefab holds, in its empty place.
    /// </summary>
    public virtual void CheckRefillProgress()
    {
        if (refillAmount > 0)
        {
            refillProgress += 0.1f;
            if (refillProgress >= 1)
            {
                // The template is looked up by this squad's transform name, so the name must match
                // a known squad. If no empty slot matches a template unit, the refill is still
                // used up.
                Transform prefab = Global.code.FindSquad(transform.name);
                for (int i = 0; i < originalUnits.Length; i++)
                    if (!originalUnits[i] && prefab && prefab.GetComponent<Squad>().originalUnits[i])
                    {
                        AddUnit(Utility.Instantiate(prefab.GetComponent<Squad>().originalUnits[i]), i);
                        break;
                    }
                refillProgress = 0;
                refillAmount--;
                // Refreshes the party screen when it is open on this squad, so the new unit shows
                // up.
                if (UIParty.code.gameObject.activeSelf && UIParty.code.selectedSquad == transform)
                    UIParty.code.ButtonSelectSquad(transform);
            }
        }
    }

    /// <summary>
    /// Editor-only lines from the squad to its first waypoint and then along the queue.
    /// </summary>
    public virtual void OnDrawGizmos()
    {
        if (waypoints.items.Length > 0)
        {
            if (waypoints.items[0])
            {
                Gizmos.color = Color.green;
                Gizmos.DrawLine(transform.position, waypoints.items[0].position);
            }

            for (int i = 0; i < waypoints.items.Length; i++)
                if (i < waypoints.items.Length - 1)
                    Gizmos.DrawLine(waypoints.items[i].position, waypoints.items[i + 1].position);
        }
    }
}
