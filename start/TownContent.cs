// The town's content (jobs J11 to J14): the town screen's parts that the code looks components up
// on, a construction, a job offer, and the labels that the screens write into a button's child.
using UnityEngine;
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
        Label(canvas.Find("UIParty").GetComponent<UIParty>().btnRecruit.transform);
    }

    /// <summary>A blank label under a button (the code writes child 0's text).</summary>
    static Transform Label(Transform parent) => Obj("Label", parent, typeof(RawImage), typeof(Text)).transform;

    public static partial class Prefabs
    {
        static partial void TownResources()
        {
            var construction = Make<Construction>("Barracks");
            construction.prosperity = 1;
            construction.security = 1;
            construction.squad = Resources.Load<Transform>("Factions/Player/Squads/Mercenaries");
            Host.RegisterResource("Constructions/Barracks", construction.gameObject);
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
