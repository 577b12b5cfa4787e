// The town's content (jobs J11 to J14): the town screen's parts that the code looks components up
// on, a construction, a job offer, and the labels that the screens write into a button's child.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void TownContent(Transform core)
    {
        var town = core.Find("Locations/Town");
        // the party chases its target while outside the target's sphere
        town.gameObject.AddComponent<SphereCollider>().radius = 5;
        town.GetComponent<Location>().jobs.AddItem(Resources.Load<Transform>("Factions/Player/Squads/Mercenaries"));
        var canvas = core.Find("Canvas");
        var ui = canvas.Find("UITown").GetComponent<UITown>();
        ui.prefConstructionIcon = Prefabs.Widget<TownDialogButton>("Construction Icon", typeof(RawImage)).transform;
        Label(ui.btnCollectTax.transform);
        var party = canvas.Find("UIParty").GetComponent<UIParty>();
        Label(party.btnRecruit.transform);
        Label(party.btnPaySalery.transform);
        Label(party.btnRewardSquad.transform);
        party.agentLocators = new Transform[9];
        for (int i = 0; i < 9; i++) party.agentLocators[i] = Obj("Place " + i, party.transform).transform;
        party.unassignedUnitButtonPrefab = Prefabs.Widget<UnitButton>("Unit", typeof(Image)).transform;
        foreach (var f in typeof(UIParty).GetFields())
            if (f.Name.StartsWith("issued") && f.Name.EndsWith("Slot"))
            {
                var slot = Obj(f.Name, party.transform, typeof(IssuedEquipmentSlot)).transform;
                Label(slot);
                f.SetValue(party, slot);
            }
    }

    /// <summary>A blank label under a button that has none (the code writes child 0's text).</summary>
    static void Label(Transform parent)
    {
        if (parent.childCount == 0) Obj("Label", parent, typeof(RawImage), typeof(Text));
    }

    public static partial class Prefabs
    {
        static partial void TownResources()
        {
            var construction = Make<Construction>("Barracks");
            construction.prosperity = 1;
            construction.security = 1;
            construction.squad = Resources.Load<Transform>("Factions/Player/Squads/Mercenaries");
            Host.RegisterResource("Constructions/Barracks", construction.gameObject);
            // a squad's price comes from its units' strength
            foreach (var unit in Resources.LoadAll<NPCGen>("Factions"))
                if (unit.constitution == 0) unit.constitution = 5;
            // a weapon's details on the trading screen name its ammunition
            var ammo = Make<Item>("Ammo", typeof(Ammo)).transform;
            foreach (var weapon in Resources.LoadAll<Weapon>("Props/Weapons"))
                if (!weapon.ammoPrefab) weapon.ammoPrefab = ammo;
        }

        static partial void TownPrefabs(RM rm)
        {
            rm.rollHintText = Labelled<Text>("Roll Hint");
            rm.townDialogButton = Labelled<TownDialogButton>("Town Dialog Button");
            rm.inventorySlot = Labelled<InventorySlot>("Inventory Slot");
            // the hire preview shows the squad's units on a model
            rm.ranks = new[] { new Rank { level = 0, names = new[] { "Recruit", "Recruit" } } };
            rm.baseMale = rm.baseFemale = Make<Character>("Model", typeof(ID), typeof(Health), typeof(Animator), typeof(NavMeshAgent)).transform;
        }

        /// <summary>A widget prefab with a blank label as its child 0.</summary>
        static Transform Labelled<T>(string name) where T : Component
        {
            Transform t = null;
            Host.Build(() =>
            {
                t = Obj(name, null, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Distinct(new[] { typeof(T), typeof(RawImage), typeof(Text) }))).transform;
                Label(t);
                Blanks.Fill(t.gameObject, assets: true, transforms: true);
                Host.MakeAsset(t.gameObject);
            });
            return t;
        }
    }
}
