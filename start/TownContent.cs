// The town's content: the sphere that the party chases a town by, a job offer,
// the bar companion's worth, a construction, the town screen's icon and button prefabs with their
// labels, and the ammunition that a weapon's details name on the trading screen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void TownContent(Transform core)
    {
        foreach (Transform town in core.Find("Locations"))
        {
            town.gameObject.AddComponent<SphereCollider>().radius = 5;
            town.GetComponent<Location>().jobs.AddItem(Resources.Load<Transform>("Factions/Player/Squads/Mercenaries"));
        }
        // the bar's companion has a price
        core.Find("Global/Companion").GetComponent<NPCGen>().constitution = 5;
        var canvas = core.Find("Canvas");
        var ui = canvas.Find("UITown").GetComponent<UITown>();
        ui.prefConstructionIcon = Prefabs.Widget<TownDialogButton>("Construction Icon", typeof(RawImage)).transform;
        Add<Text>("Text", ui.btnCollectTax.transform);
        Add<Text>("Text", canvas.Find("UIParty").GetComponent<UIParty>().btnRecruit.transform);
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
            // a faction's squad has a price
            Resources.Load<NPCGen>("Factions/FCA/Units/FCA Soldier").constitution = 5;
            var ammo = Item("Props/Ammo", "Ammo", ItemType.misc, 20, typeof(Ammo));
            foreach (var weapon in Resources.LoadAll<Weapon>("Props/Weapons"))
                if (!weapon.ammoPrefab) weapon.ammoPrefab = ammo;
        }

        static partial void TownPrefabs(RM rm)
        {
            rm.townDialogButton = Holder("Town Dialog Button", typeof(Text), typeof(TownDialogButton));
        }
    }
}
