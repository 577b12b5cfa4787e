// What deployment, squad orders and heavy equipment find on a battle map: the strategy screen's
// equipment prefabs (ability button, equipment map icon, AoE marker), squad map icons and
// waypoints that the strategy camera's ray can hit, and one heavy equipment with its ammo and the
// blast of its shell.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void OrdersContent(Logics logics, bool town)
    {
        var ui = Object.FindObjectOfType<UIStrategy>();
        ui.abilityButtonPrefab = Prefabs.Widget<AbilityButton>("Ability Button", typeof(Button)).transform;
        ui.aoeMarkerPrefab = Prefabs.Make("AoE Marker", typeof(MeshRenderer)).transform;
        GameObject icon = null;
        Host.Build(() =>
        {
            icon = Obj("Equipment Map Icon", null, typeof(EquipmentMapIcon), typeof(SphereCollider));
            var e = icon.GetComponent<EquipmentMapIcon>();
            e.icon = Add<MeshRenderer>("Icon", icon.transform);
            e.ring = Add<MeshRenderer>("Ring", icon.transform);
            e.rangeRing = Obj("Range Ring", icon.transform, typeof(MeshRenderer));
            e.deathSign = Obj("Death Sign", icon.transform, typeof(MeshRenderer));
            Blanks.Fill(icon, assets: true);
            Host.MakeAsset(icon);
        });
        ui.equipmentMapIconPrefab = icon.transform;
    }

    public static partial class Prefabs
    {
        static partial void OrdersPrefabs(RM rm)
        {
            rm.squadMapIcon = Widget<SquadMapIcon>("Squad Map Icon", typeof(MeshRenderer), typeof(SphereCollider)).transform;
            rm.squadMapIcon.GetComponent<SphereCollider>().radius = 5;
            rm.squadMapDestinationIcon = Widget<SquadMapDestinationIcon>("Squad Map Destination Icon", typeof(MeshRenderer), typeof(SphereCollider)).transform;
            if (Resources.LoadAll("Props/HeavyEquipment").Length > 0) return;
            // a mortar: deployed on the map, it fires a shell at a point within its range
            var shell = Item("Props/HeavyEquipmentAmmo", "Mortar Shell", ItemType.hea, 100);
            var mortar = Item("Props/HeavyEquipment", "Mortar", ItemType.he, 2000, typeof(HeavyEquipment)).GetComponent<HeavyEquipment>();
            mortar.ammo = shell;
            mortar.range = 150;
            mortar.maxCD = 5;
            mortar.model = Make<Health>("Mortar Model", typeof(ID), typeof(BoxCollider)).transform;
            mortar.model.GetComponent<Health>().health = new Stats { cur = 100, max = 100 };
            // its shell bursts where it lands, a blast of the player's side
            var blast = Make<Explosive>("Mortar Blast", typeof(AudioSource), typeof(ID));
            (blast.triggerOnStart, blast.damage, blast.radius) = (true, new Damage(100, 1, null), 20);
            blast.GetComponent<ID>().factionIndex = FactionIndex.player;
            mortar.finalEffectPref = blast.transform;
        }
    }
}
