/*
 * Gives one faction its timed map behaviour: recruiting, sieges, cooldowns, relationship with the
 * player, and a list of enemy units it can target. Start schedules four repeating timers and then
 * calls Initiate, which loads the faction's prefabs and registers it globally. CS ticks once a
 * second and counts every cooldown down in seconds of unpaused time on the World level, CS10
 * re-derives war with the player from relationship every ten seconds, CheckTargets rebuilds
 * targets every five, and GrandStrategy spends wealth on new armies every minute. Enemy links are
 * kept on both sides through AddEnemyFaction and RemoveEnemyFaction.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Faction : MonoBehaviour
{
    public string[] names;
    public bool dontShowOnPDA = false;

    /// <summary>
    /// Against the player; CheckRelationship treats -50 or lower as war and anything above as
    /// peace.
    /// </summary>
    public int relationship = 0;
    public FactionIndex factionIndex;
    public CommonArray enemyFactions;
    public string description;
    public string strength;
    public string weakness;
    public string[] strengthes;
    public string[] weaknesses;
    public int wealth = 0;

    public Texture2D icon;
    public Color color;
    public Color textColor;
    public bool askPayment;


    public Transform[] armyPresets;
    public Transform[] factionUnits;
    public Transform[] factionSquads;
    public Transform basicSquad;
    public CommonArray targets;


    public CommonArray units;
    public CommonArray territories;
    public CommonArray armies;

    /// <summary>
    /// Latch so the war hint appears once per slide to -50; it is cleared whenever relationship is
    /// back above -50.
    /// </summary>
    public bool enemyMessageShown = false;
    public int killedByPlayer = 0;

    /// <summary>
    /// truceCD and demandTributeCD are only counted down here, one per CS tick; siegingCD and
    /// immune are also set by SiegeVillage.
    /// </summary>
    public int truceCD = 0;
    public int demandTributeCD = 0;
    public int siegingCD = 0;
    /// <summary>
    /// Seconds during which SiegeVillage of any faction skips targets owned by this faction;
    /// SiegeVillage on an attacker sets it to 200 and this faction's own CS counts it down.
    /// </summary>
    public int immune = 0;

    public void Start()
    {
        // Cancelling first keeps a second call to this public Start from stacking a duplicate of
        // each timer.
        CancelInvoke("CS");
        CancelInvoke("CS10");
        CancelInvoke("GrandStrategy");
        CancelInvoke("CheckTargets");

        // Arguments are first delay and repeat interval in seconds, so CS runs at 1, 2, 3 s and
        // GrandStrategy at 10, 70, 130 s.
        InvokeRepeating("CS", 1, 1);
        InvokeRepeating("CS10", 10, 10);
        InvokeRepeating("GrandStrategy", 10, 60);
        InvokeRepeating("CheckTargets", 5, 5);
        Initiate();

    }

    public void Initiate()
    {
        // Every call resets the treasury to 20000, whatever was there.
        wealth = 20000;

        // Resources are looked up by this GameObject's name, so a faction named X loads
        // Factions/X/Armies, Squads and Units.
        armyPresets = Resources.LoadAll<Transform>("Factions/" + transform.name + "/Armies");
        factionSquads = Resources.LoadAll<Transform>("Factions/" + transform.name + "/Squads");

        factionUnits = Resources.LoadAll<Transform>("Factions/" + transform.name + "/Units");

        // Adds this faction to each enemy's own list so enmity set up before play is held on both
        // sides.
        foreach (Transform f in enemyFactions.items)
            ((Faction)f.GetComponent(typeof(Faction))).enemyFactions.AddItemDifferentName(transform);

        // Stamps this faction's index onto the loaded army prefabs, so instances GrandStrategy
        // creates from them carry it.
        foreach (Transform at in armyPresets)
            if (at)
                ((Army)at.GetComponent(typeof(Army))).factionIndex = factionIndex;

        Global.code.factions.AddItem(transform);


        foreach (Transform p in factionSquads)
            if (p)
            {
                ((Squad)p.GetComponent(typeof(Squad))).factionIndex = factionIndex;
                RM.code.allSquads.AddItemDifferentObject(p);
            }

        foreach (Transform p in factionUnits)
            if (p)
            {
                RM.code.allUnits.AddItemDifferentObject(p);
            }
    }
    public void SetName(string str)
    {
        for (int i = 0; i < names.Length; i++)
            names[i] = str;
    }
    public string GetName()
    {
        // Fills blank entries in place with the object name, so names is changed by the first
        // call.
        for (int i = 0; i < names.Length; i++)
            if (names[i] == string.Empty)
                names[i] = transform.name;

        string localizedName = null;
        // The language setting indexes names directly; with one name and language 1 the object
        // name is returned instead.
        if (names.Length > UISettings.code.language)
            localizedName = names[UISettings.code.language];
        else
            localizedName = transform.name;

        return localizedName;
    }


    public void GrandStrategy()
    {
        if (Application.loadedLevelName == "World")
        {
            // All four lists are tidied before the counts below are read.
            targets.ArrangeItems();
            units.ArrangeItems();
            territories.ArrangeItems();
            armies.ArrangeItems();

            // The cap of 10 is checked once, before the loop, and the player faction never
            // recruits here.
            if (factionIndex != FactionIndex.player && armies.items.Length < 10)
            {
                if (wealth > 2000)
                {
                    Transform recruitMilitia = null;

                    foreach (Transform t in territories.items)
                        if (t)
                        {
                            // Each territory has a 70% chance on its own, so 3 territories yield
                            // about 2 new armies per pass.
                            if (Random.Range(0f, 1f) < 0.7f)
                                if (armyPresets.Length > 0)
                                {
                                    recruitMilitia = Utility.Instantiate(armyPresets[Random.Range(0, armyPresets.Length)]);

                                    recruitMilitia.parent = Global.code.armyFolder;
                                    // Integer Random.Range excludes its maximum, so the offset
                                    // runs from -50 to 49 on each of x and z.
                                    recruitMilitia.position = t.position
                                         + new Vector3(Random.Range(-50, 50), 0, Random.Range(-50, 50));
                                    Quaternion rotation = recruitMilitia.rotation;
                                    // A random heading about the vertical axis.
                                    rotation = Quaternion.Euler(rotation.eulerAngles.x, Random.Range(0, 360), rotation.eulerAngles.z);
                                    recruitMilitia.rotation = rotation;

                                    ((MapArmy)recruitMilitia.GetComponent(typeof(MapArmy))).GoToRandomLocation();
                                    ((Army)recruitMilitia.GetComponent(typeof(Army))).SetFaction(factionIndex);
                                }
                        }


                    // One charge of 1000 to 2999 per pass, however many armies were spawned, so
                    // from 20000 recruiting goes on until wealth falls to 2000 or below.
                    wealth -= Random.Range(1000, 3000);
                }
            }
        }


    }
    public void SiegeVillage()
    {
        // Only non-player factions off cooldown attack, and never while the pause panel is open.
        if (siegingCD <= 0 && !UICombat.code.pausePanel.activeSelf && factionIndex != FactionIndex.player)
        {
            // Integer range with an exclusive maximum: 2, 3 or 4 picks.
            int sendTrooper = Random.Range(2, 5);


            Transform finalTarget = null;
            List<Transform> enemyTowns = new List<Transform>();


            // A location qualifies when its owner lists this faction as an enemy, judged from the
            // owner's side.
            foreach (Transform loc in Global.code.locations.items)
                if (loc)
                    if (((Army)loc.GetComponent(typeof(Army))).faction.IsEnemyFaction(transform))
                        enemyTowns.Add(loc);

            Transform[] ent = enemyTowns.ToArray();
            if (ent.Length > 0)
                finalTarget = ent[Random.Range(0, ent.Length)];

            enemyTowns = null;



            // Skips a target already in auto combat, one whose owning faction is still immune, or
            // a siege with no armies to send.
            if (finalTarget
                && !((Army)finalTarget.GetComponent(typeof(Army))).autoCombatTargetArmy
                && ((Army)finalTarget.GetComponent(typeof(Army))).faction.immune <= 0
                && armies.items.Length > 0)
            {
                print(finalTarget.name);
                // The 100-second cooldown starts only when a siege is really sent.
                siegingCD = 100;
                Transform siegeArmy = null;

                for (int i = 0; i < sendTrooper; i++)
                {
                    // Picks are drawn with replacement, so one army can be chosen twice and fewer
                    // distinct armies may go; null picks and those without MapArmy are skipped.
                    siegeArmy = armies.items[Random.Range(0, armies.items.Length)];

                    if (siegeArmy)
                        if (siegeArmy.GetComponent(typeof(MapArmy)))
                        {
                            ((MapArmy)siegeArmy.GetComponent(typeof(MapArmy))).strategy = MapArmyStrategy.siegevillage;
                            ((MapArmy)siegeArmy.GetComponent(typeof(MapArmy))).goToTarget = finalTarget;
                        }
                }

                ((Army)finalTarget.GetComponent(typeof(Army))).faction.immune = 200;

            }
        }
    }


    public void CS()
    {
        // Timers freeze off the World level and while paused, so every cooldown counts unpaused
        // map seconds.
        if (Application.loadedLevelName == "World"
            && !UICombat.code.pausePanel.activeSelf)
        {
            if (demandTributeCD > 0)
                demandTributeCD -= 1;

            if (truceCD > 0)
                truceCD -= 1;

            if (siegingCD > 0)
                siegingCD -= 1;

            if (immune > 0)
                immune -= 1;

            if (factionIndex == FactionIndex.player)
                wealth = MapAgent.code._Storage.credits;
            else
            {
                // A 5% roll each second means a free faction tries SiegeVillage about once every
                // 20 seconds.
                if (Random.Range(0f, 1f) < 0.05f)
                    SiegeVillage();
            }
        }
    }
    public void CS10()
    {
        CheckRelationship();
    }


    public void AddRelationship(int point)
    {
        // Example: -45 plus -10 gives -55, a decrease hint is shown, and CheckRelationship below
        // starts war.
        relationship += point;
        // A point of zero is reported as a decrease; only languages 0 and 1 show a hint.
        if (point > 0)
        {
            switch (UISettings.code.language)
            {
                case 0:
                    {
                        UICombat.code.AddRollHint("Relationship with " + GetName() + " increased to " + relationship.ToString(), Color.white, null);
                        break;
                    }

                case 1:
                    {
                        UICombat.code.AddRollHint("和" + GetName() + "的关系上升到" + relationship.ToString(), Color.white, null);
                        break;
                    }

            }

        }
        else
        {
            switch (UISettings.code.language)
            {
                case 0:
                    {
                        UICombat.code.AddRollHint("Relationship with " + GetName() + " decreased to " + relationship.ToString(), Color.white, null);
                        break;
                    }

                case 1:
                    {
                        UICombat.code.AddRollHint("和" + GetName() + "的关系下降到" + relationship.ToString(), Color.white, null);
                        break;
                    }

            }

        }


        CheckRelationship();


    }

    public void SetRelationship(int point)
    {
        relationship = point;
        // The wording follows the sign of the new value, not its change, so any zero or negative
        // value reads as a decrease.
        if (point > 0)
        {
            switch (UISettings.code.language)
            {
                case 0:
                    {
                        UICombat.code.AddRollHint("Relationship with " + GetName() + " increased to " + relationship.ToString(), Color.white, null);
                        break;
                    }

                case 1:
                    {
                        UICombat.code.AddRollHint("和" + GetName() + "的关系上升到" + relationship.ToString(), Color.white, null);
                        break;
                    }

            }

        }
        else
        {
            switch (UISettings.code.language)
            {
                case 0:
                    {
                        UICombat.code.AddRollHint("Relationship with " + GetName() + " decreased to " + relationship.ToString(), Color.white, null);
                        break;
                    }

                case 1:
                    {
                        UICombat.code.AddRollHint("和" + GetName() + "的关系下降到" + relationship.ToString(), Color.white, null);
                        break;
                    }

            }

        }


        CheckRelationship();
    }


    public void CheckRelationship()
    {
        // Run every ten seconds by CS10, so war with the player is re-derived from relationship
        // alone: an enemy link to the player added elsewhere is removed on the next tick unless
        // relationship is at -50 or below.
        if (relationship <= -50)
        {
            AddEnemyFaction(Global.code.GetFactionByIndex(FactionIndex.player).transform);
            if (!enemyMessageShown)
            {
                enemyMessageShown = true;

                switch (UISettings.code.language)
                {
                    case 0:
                        {
                            UICombat.code.AddRollHint("You are at war with " + GetName(), Color.red, null);
                            break;
                        }

                    case 1:
                        {
                            UICombat.code.AddRollHint("你和" + GetName() + "开战了", Color.red, null);
                            break;
                        }

                }

            }
        }
        else
        {
            RemoveEnemyFaction(Global.code.GetFactionByIndex(FactionIndex.player).transform);
            enemyMessageShown = false;
        }

    }


    public bool AddEnemyFaction(Transform enemyFaction)
    {
        bool success = false;
        // The returned flag reflects only this side's list; the other side is updated regardless.
        if (enemyFactions.AddItemDifferentName(enemyFaction))
            success = true;

        ((Faction)enemyFaction.GetComponent(typeof(Faction))).enemyFactions.AddItemDifferentName(transform);

        // Only this faction's targets are rebuilt now; the other side refreshes its own on its
        // five-second timer.
        CheckTargets();

        return success;

    }
    public void RemoveEnemyFaction(Transform enemyFaction)
    {
        // Both sides are cleared, mirroring AddEnemyFaction.
        enemyFactions.RemoveItem(enemyFaction);
        ((Faction)enemyFaction.GetComponent(typeof(Faction))).enemyFactions.RemoveItem(transform);
        CheckTargets();
    }

    public bool IsEnemyFaction(Transform f)
    {
        // Matching is by object name, so a different object with the same name also counts as an
        // enemy.
        foreach (Transform enemyKey in enemyFactions.items)
            if (enemyKey)
                if (f.name == enemyKey.name)
                    return true;

        return false;
    }

    public bool IsEnemyFactionToPlayer()
    {
        foreach (Transform ef in enemyFactions.items)
            if (ef)
                if (((Faction)ef.GetComponent(typeof(Faction))).factionIndex == FactionIndex.player)
                    return true;

        return false;
    }





    public void CheckTargets()
    {
        // Rebuilt from nothing each time, so units of factions no longer enemies drop out.
        targets.ClearItems();

        foreach (Transform f in enemyFactions.items)
            if (f)
                foreach (Transform u in ((Faction)f.GetComponent(typeof(Faction))).units.items)
                    if (u)
                        if (u.tag != "D")
                            AddTarget(u);
    }


    public void AddTarget(Transform _people)
    {
        targets.AddItemDifferentObject(_people);
    }

    public void RemoveTarget(Transform _people)
    {
        targets.RemoveItem(_people);
    }

    public int GetTotalStrength()
    {
        int totalStrength = 0;

        // Armies on the map and held territories both add their Army strength.
        foreach (Transform army in armies.items)
            if (army)
                totalStrength += ((Army)army.GetComponent(typeof(Army))).GetStrength();


        foreach (Transform t in territories.items)
            if (t)
                totalStrength += ((Army)t.GetComponent(typeof(Army))).GetStrength();

        return totalStrength;
    }

    public int GetTotalUnits()
    {
        int totalUnits = 0;


        foreach (Transform army in armies.items)
            if (army)
                totalUnits += ((Army)army.GetComponent(typeof(Army))).GetUnitsLeft();



        // Territories carry an Army too, so their garrisons count toward the total.
        foreach (Transform t in territories.items)
            if (t)
                totalUnits += ((Army)t.GetComponent(typeof(Army))).GetUnitsLeft();

        return totalUnits;
    }


    public int GetIncome()
    {
        int income = 0;
        // Sums the daily tax of every held territory; a territory without a Location component
        // would fail the cast.
        foreach (Transform t in territories.items)
            if (t)
                income += ((Location)(t.transform.GetComponent(typeof(Location)))).taxperday;

        return income;
    }
}
