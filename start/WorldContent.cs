// The world map's content: FCA at war with the player and asking a toll, the
// spheres that the party follows a target by, a mission, an army spawner, the army that FCA raises
// and the spawner places (a squad of militia each), and food for the party.
using UnityEngine;
using UnityEngine.AI;

public static partial class Scenes
{
    static partial void WorldContent(Transform core)
    {
        // FCA lists the player as its enemy: the relationship that keeps it so (Faction.CheckRelationship)
        var fca = core.Find("Factions/FCA").GetComponent<Faction>();
        fca.relationship = -50;
        fca.askPayment = true;
        var mission = Obj("Mission", core, typeof(Mission), typeof(Army), typeof(SphereCollider)).GetComponent<Army>();
        mission.factionIndex = FactionIndex.fca;
        mission.squadCountRange = new Range { min = 1, max = 1 };
        mission.transform.position = new Vector3(400, 0, 600);
        var spawner = Add<ArmySpawner>("Army Spawner", core);
        spawner.transform.position = new Vector3(300, 0, 300);
        spawner.range = 100;
        spawner.maxAmount = 1;
        spawner.possibleItems = new[] { Resources.Load<Transform>("Factions/FCA/Armies/FCA Army") };
    }

    public static partial class Prefabs
    {
        static partial void WorldResources()
        {
            // trained men, strong enough to go after a small party (MapArmy.Tactics); under Factions/,
            // so that they carry the soldiers' rifle (FightPrefabs)
            var recruit = Unit("Factions/FCA/Militia", "FCA Recruit", 1);
            recruit.GetComponent<NPCGen>().constitution = recruit.GetComponent<NPCGen>().marksmanship = 15;
            var militia = Squad(null, "FCA Militia", FactionIndex.fca, recruit, recruit);
            GameObject army = null;
            Host.Build(() =>
            {
                army = Obj("FCA Army", null, typeof(Army), typeof(MapArmy), typeof(NavMeshAgent), typeof(SphereCollider));
                Obj("Model", army.transform, typeof(Animator));
                army.GetComponent<Army>().squadCountRange = new Range { min = 1, max = 1 };
                army.GetComponent<Army>().possibleSquads = new[] { militia };
                Blanks.Fill(army, assets: true);
                Host.MakeAsset(army);
            });
            Host.RegisterResource("Factions/FCA/Armies/FCA Army", army);
            // a ration pack: food by its amount (Storage.GetFoodAmount), worth half a credit a meal
            var ration = Item("Props/Items", "Ration", ItemType.misc, 0, typeof(Food));
            ration.GetComponent<Food>().isFood = true;
            ration.GetComponent<Item>().amount = 100;
        }
    }
}
