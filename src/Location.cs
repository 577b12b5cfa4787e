/*
 * Runs a town on the world map. A one-second tick counts time while the World scene is unpaused,
 * rebuilds prosperity and security from the built constructions, caps loyalty and derives the
 * daily tax rate. Every 300 ticks EndDay adds a day's tax and hands it to the owning faction
 * unless the player holds the town. EndDay also replaces the recruitable squads, refills an empty
 * garrison from the constructions and refreshes the weapon, clothing and item traders. Initiate,
 * run one frame after Start, registers the town, creates any missing traders and runs the first
 * EndDay.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Random = UnityEngine.Random;

[System.Serializable]
public class Location : MonoBehaviour
{
    public string description;
    /// <summary>
    /// Tax added per day. CS recomputes it every tick, so a value set anywhere else lasts at most
    /// one second.
    /// </summary>
    public int taxperday;
    /// <summary>
    /// Tax accrued and not yet taken. In a town not held by the player it is emptied into faction
    /// wealth on the same day it accrues, so only player towns build up a balance for CollectTax.
    /// </summary>
    public int tax;
    public int prosperity;
    public int security;
    public int loyalty;
    public CitySize citySize;
    public string sceneName;
    public CommonArray recruitableSquads;
    public CommonArray recruitableFactionSquads;
    public CommonArray jobs;
    public CommonArray companions;
    /// <summary>
    /// Counts ticks of unpaused World time since the last EndDay.
    /// </summary>
    public int time;
    public Transform traderWeapons;
    public Transform traderClothing;
    public Transform traderItems;
    public Transform traderHeavyEquipment;
    public int maxBuildingSlots;
    public CommonArray builtConstructions;
    public bool notOpen;

    public virtual void Start ()
    {
        // Start overwrites any Inspector values for loyalty, prosperity, security and
        // maxBuildingSlots.
        loyalty = 70;
        prosperity = 0;
        security = 0;
        maxBuildingSlots = 4;
        // Initiate runs up to its first yield here and resumes on the next frame. The time of 301
        // set below therefore lasts only until the first EndDay resets it to 0.
        StartCoroutine(Initiate());
        time = 301;
        ((Army)GetComponent(typeof(Army))).maxSquadCount = Random.Range(15, 25);
        InvokeRepeating("CS", 1, 1);
    }

    public virtual IEnumerator Initiate ()
    {
        yield return null;
        // Registration order decides which town is items[0], the only one whose EndDay adds the
        // party's wages.
        Global.code.locations.AddItem(this.transform);
        // Traders set in the Inspector are kept. Only missing ones are cloned from RM.code.trader
        // and parented to this town.
        if (!(bool)traderWeapons)
        {
            traderWeapons = Utility.Instantiate(RM.code.trader);
            traderWeapons.parent = this.transform;
            traderWeapons.name = "Trader (Weapon)";
            ((Merchant)traderWeapons.GetComponent(typeof(Merchant))).merchantType = MerchantType.weapon;
        }
        if (!(bool)traderClothing)
        {
            traderClothing = Utility.Instantiate(RM.code.trader);
            traderClothing.parent = this.transform;
            traderClothing.name = "Trader (Clothes)";
            ((Merchant)traderClothing.GetComponent(typeof(Merchant))).merchantType = MerchantType.clothing;
        }
        if (!(bool)traderItems)
        {
            traderItems = Utility.Instantiate(RM.code.trader);
            traderItems.parent = this.transform;
            traderItems.name = "Trader (Items)";
            ((Merchant)traderItems.GetComponent(typeof(Merchant))).merchantType = MerchantType.items;
        }
        if (!(bool)traderHeavyEquipment)
        {
            traderHeavyEquipment = Utility.Instantiate(RM.code.trader);
            traderHeavyEquipment.parent = this.transform;
            traderHeavyEquipment.name = "Trader (Heavy Equipment)";
            ((Merchant)traderHeavyEquipment.GetComponent(typeof(Merchant))).merchantType = MerchantType.heavyequipment;
        }
        StartCoroutine(EndDay());
    }

    public virtual IEnumerator EndDay ()
    {
        // A day lasts 300 ticks of the clock.
        time = 0;
        yield return null;
        // The day's tax is added one frame after time is reset.
        tax = tax + taxperday;
        // The party's daily wage falls due once a day, by the first town's clock.
        if (this.transform == Global.code.locations.items[0])
            foreach (Transform squad in ((Army)MapAgent.code.GetComponent(typeof(Army))).squads.items)
                if ((bool)squad) MapAgent.code.wageDue += ((Squad)squad.GetComponent(typeof(Squad))).GetWage();
        // For a town not held by the player, the accrued tax moves into the owning faction's
        // wealth, and tax returns to 0.
        if (((Army)GetComponent(typeof(Army))).factionIndex != FactionIndex.player)
        {
            ((Army)GetComponent(typeof(Army))).faction.wealth = ((Army)GetComponent(typeof(Army))).faction.wealth + tax;
            tax = 0;
        }
        // The previous day's recruits are cleared before the new ones are made.
        recruitableSquads.DeleteItems();
        recruitableFactionSquads.DeleteItems();
        // The integer form of Random.Range excludes its upper bound: this gives 3 to 5 mercenary
        // squads and 4 to 6 faction squads.
        int mercCount = Random.Range(3, 6);
        int factionCount = Random.Range(4, 7);
        Transform SQUAD = null;
        int index = 0;
        while (index < mercCount)
        {
            SQUAD = RM.code.mercSquads.items[Random.Range(0, Extensions.get_length(RM.code.mercSquads.items))];
            SQUAD = Utility.Instantiate(SQUAD);
            ((Squad)SQUAD.GetComponent(typeof(Squad))).inCombat = false;
            ((Squad)SQUAD.GetComponent(typeof(Squad))).deployed = false;
            SQUAD.parent = this.transform;
            recruitableSquads.AddItem(SQUAD);
            index++;
        }
        index = 0;
        while (index < factionCount)
        {
            SQUAD = ((Army)GetComponent(typeof(Army))).faction.basicSquad;
            SQUAD = Utility.Instantiate(SQUAD);
            ((Squad)SQUAD.GetComponent(typeof(Squad))).inCombat = false;
            ((Squad)SQUAD.GetComponent(typeof(Squad))).deployed = false;
            SQUAD.parent = this.transform;
            recruitableFactionSquads.AddItem(SQUAD);
            index++;
        }
        // Only when the town's army has no squads does each construction with a squad template add
        // one new squad to it. Each such squad is set to the player faction.
        if (Extensions.get_length(((Army)GetComponent(typeof(Army))).squads.items) <= 0)
        {
            int constructionIndex = 0;
            Transform[] collection = builtConstructions.items;
            int length = collection.Length;
            while (constructionIndex < length)
            {
                if ((bool)collection[constructionIndex] && (bool)((Construction)collection[constructionIndex].GetComponent(typeof(Construction))).squad)
                {
                    SQUAD = Utility.Instantiate(((Construction)collection[constructionIndex].GetComponent(typeof(Construction))).squad);
                    ((Squad)SQUAD.GetComponent(typeof(Squad))).inCombat = false;
                    ((Squad)SQUAD.GetComponent(typeof(Squad))).deployed = false;
                    ((Squad)SQUAD.GetComponent(typeof(Squad))).SetFaction(FactionIndex.player);
                    SQUAD.parent = this.transform;
                    ((Army)GetComponent(typeof(Army))).AddSquad(SQUAD);
                }
                constructionIndex++;
            }
        }
        if ((bool)traderWeapons)
        {
            StartCoroutine(((Merchant)traderWeapons.GetComponent(typeof(Merchant))).Refresh());
        }
        if ((bool)traderClothing)
        {
            StartCoroutine(((Merchant)traderClothing.GetComponent(typeof(Merchant))).Refresh());
        }
        if ((bool)traderItems)
        {
            StartCoroutine(((Merchant)traderItems.GetComponent(typeof(Merchant))).Refresh());
        }
    }

    public virtual void CollectTax ()
    {
        // CollectTax pays out only a positive balance and then clears it.
        if (tax > 0)
        {
            MapAgent.code.AddCoin(tax);
            tax = 0;
        }
    }

    public virtual void Donate ()
    {
        // Donate can push loyalty above 100; the next CS tick caps it.
        loyalty += 20;
    }

    public virtual void AddLoyalty (int point)
    {
        loyalty += point;
        // A point of 0 takes the "decreased" branch. For languages other than 0 and 1, loyalty
        // still changes but no hint is shown.
        if (point > 0)
        {
            int language = UISettings.code.language;
            if (language == 0)
            {
                UICombat.code.AddRollHint(string.Concat("Relationship with ", ((Army)GetComponent(typeof(Army))).GetName(), " increased to ", loyalty.ToString()), Color.green, null);
            }
            else
            {
                if (language == 1)
                {
                    UICombat.code.AddRollHint(string.Concat("和", ((Army)GetComponent(typeof(Army))).GetName(), "的关系上升到", loyalty.ToString()), Color.green, null);
                }
            }
        }
        else
        {
            int language = UISettings.code.language;
            if (language == 0)
            {
                UICombat.code.AddRollHint(string.Concat("Relationship with ", ((Army)GetComponent(typeof(Army))).GetName(), " decreased to ", loyalty.ToString()), Color.red, null);
            }
            else
            {
                if (language == 1)
                {
                    UICombat.code.AddRollHint(string.Concat("和", ((Army)GetComponent(typeof(Army))).GetName(), "的关系下降到", loyalty.ToString()), Color.red, null);
                }
            }
        }
    }

    public virtual void CS ()
    {
        // Time advances only in the World scene while neither Global.code.onGUI nor the pause
        // panel is active. The stats below are rebuilt regardless.
        if (Application.loadedLevelName == "World" && !Global.code.onGUI && !UICombat.code.pausePanel.activeSelf)
        {
            time++;
            // EndDay sets time to 0 before its first yield, so the next tick cannot start a second
            // EndDay.
            if (time > 300)
                StartCoroutine(EndDay());
        }
        // Prosperity and security are rebuilt from zero each tick by summing over the non-null
        // constructions, so a removed construction lowers them on the next tick.
        prosperity = 0;
        security = 0;
        int index = 0;
        Transform[] collection = builtConstructions.items;
        int length = collection.Length;
        while (index < length)
        {
            if ((bool)collection[index])
            {
                prosperity += ((Construction)collection[index].GetComponent(typeof(Construction))).prosperity;
                security += ((Construction)collection[index].GetComponent(typeof(Construction))).security;
            }
            index++;
        }
        // Only an upper cap is applied; no lower bound is set here.
        if (loyalty > 100)
        {
            loyalty = 100;
        }
        // For example, prosperity 2 and loyalty 50 give (500 + 300) × 0.5 = 400 per day. The int
        // cast drops any fraction.
        taxperday = (int)((500 + prosperity * 150) * (loyalty * 1f / 100f));
    }

    public virtual void SiegeAutoCombat ()
    {
    }

    public virtual void Main ()
    {
    }
}
