// The party screen, the character screen and the name field: the slots, buttons and widgets that
// UIParty, UIInventory and UICombat look up, the model and ranks the screens show, an empty squad,
// an upgrade path between the two unit types and a helmet to issue.
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    static readonly string[] issuedSlots = { "rifle", "pistol", "launcher", "shirt", "pants", "shoes", "mask", "glove", "helmet", "armor", "rifleScope" };
    static readonly string[] skills = { "constitution", "marksmanship", "agility", "leadership", "intelligence", "firstaid", "inventorymanagement",
        "heavyequipment", "trading", "navigation", "medical", "looting", "training", "commanding", "pistol", "smg", "shotgun", "rifle",
        "assaultrifle", "machinegun", "launcher" };

    static partial void PartyContent(Transform core)
    {
        // The character's name has an entry for each language, which its given name fills.
        core.Find("MapAgent").GetComponent<MapAgent>().gen.names = new[] { "", "" };
        var canvas = core.Find("Canvas");
        var party = canvas.Find("UIParty").GetComponent<UIParty>();
        foreach (var button in new Component[] { party.btnPaySalery, party.btnRewardSquad })
            Add<Text>("Text", button.transform);
        party.agentLocators = new Transform[9];
        for (int i = 0; i < 9; i++)
            party.agentLocators[i] = Obj("Locator " + i, party.transform).transform;
        var unitButton = Prefabs.Widget<UnitButton>("Unit Button", typeof(Image));
        unitButton.gen = null;
        party.unassignedUnitButtonPrefab = unitButton.transform;
        party.btnUpgradePrefab = Prefabs.Holder("Upgrade Button", typeof(Text), typeof(Button));
        party.refillIconPrefab = Prefabs.Widget<RefillQueueIcon>("Refill Icon").transform;
        party.weaponIconPref = Prefabs.Holder("Equipment Icon", typeof(RawImage), typeof(UnitEquipmentSlot));
        party.squadIconButtonPrefab = Prefabs.Holder("Squad Icon Button", typeof(RawImage), typeof(Button));
        foreach (var slot in issuedSlots)
        {
            var t = Obj(slot, party.transform, typeof(IssuedEquipmentSlot), typeof(Button)).transform;
            Add<RawImage>("Icon", t);
            typeof(UIParty).GetField("issued" + char.ToUpper(slot[0]) + slot.Substring(1) + "Slot").SetValue(party, t);
        }

        canvas.Find("UICombat").GetComponent<UICombat>().itemSelectorButtonPrefab = Prefabs.Holder("Item Selector Button", typeof(RawImage), typeof(ItemSelectorButton));

        // Each equipment slot is named after its place and takes the items of its kind.
        var inventory = canvas.Find("UIInventory").GetComponent<UIInventory>();
        var places = Obj("Equipment", inventory.transform).transform;
        var skillButtons = Obj("Skills", inventory.transform).transform;
        foreach (var f in typeof(UIInventory).GetFields())
        {
            if (!f.Name.EndsWith("Slot")) continue;
            var place = f.Name.Substring(0, f.Name.Length - 4);
            var slot = Obj(place, places, typeof(EquipmentSlot), typeof(Button), typeof(RawImage)).GetComponent<EquipmentSlot>();
            slot.itemType = (ItemType)Enum.Parse(typeof(ItemType), place.TrimEnd("0123456789".ToCharArray()));
            f.SetValue(inventory, slot.transform);
        }
        // A skill button is named after what it raises.
        foreach (var skill in skills)
        {
            var button = Add<SkillButton>(skill, skillButtons);
            button.pointBars = new Transform[15];
            for (int i = 0; i < 15; i++)
                button.pointBars[i] = Add<Image>("Bar", button.transform).transform;
        }
    }

    public static partial class Prefabs
    {
        /// <summary>A widget prefab whose first child holds the given part (its label or icon).</summary>
        internal static Transform Holder(string name, Type part, params Type[] components)
        {
            GameObject go = null;
            Host.Build(() =>
            {
                go = Obj(name, null, components);
                Obj(part.Name, go.transform, part);
                Blanks.Fill(go, assets: true, transforms: true);
                Host.MakeAsset(go);
            });
            return go.transform;
        }

        static partial void PartyPrefabs(RM rm)
        {
            rm.ranks = new[] { new Rank { level = 1, names = new[] { "Private", "Private" } } };
            rm.inventorySlot = Holder("Inventory Slot", typeof(RawImage), typeof(InventorySlot));
            rm.emptySquadPrefab = Squad(null, "Empty Squad", FactionIndex.player, new Transform[4]);
        }

        static partial void PartyResources()
        {
            var gunner = Resources.Load<NPCGen>("Factions/Player/Units/Gunner");
            gunner.marksmanship = 10;
            Resources.Load<NPCGen>("Factions/Player/Units/Rifleman").nextUnits = new[] { gunner.transform };
            Resources.Load<Medicine>("Props/Items/Medkit").health = 30;
            Item("Props/Clothing", "Helmet", ItemType.helmet, 200, typeof(Equipment), typeof(Appeal)).GetComponent<Equipment>().armor = 20;
            Host.RegisterResource("SquadIcons/Squad Icon 2", new Texture2D { name = "Squad Icon 2" });
        }
    }
}
