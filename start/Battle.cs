// The battle maps: the scenes whose names RM gives (plainforestsSmall/Large, MapAgent.testMap) and
// a town's own scene, named after its Location. Each holds what src/ finds there: a Terrain with
// TerrainControl, Logics with a set-up for each action (squad spawners and waypoints), the
// DeploymentZone with the player's map icon, an EVPoint, the strategy camera and the battle screen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public const string SmallMap = "Forest Small", LargeMap = "Forest Large";

    static void RegisterBattles()
    {
        Host.RegisterScene(SmallMap, () => BuildBattle(false));
        Host.RegisterScene(LargeMap, () => BuildBattle(false));
        Host.RegisterScene("Town", () => BuildBattle(true));
    }

    static void BuildBattle(bool town)
    {
        var map = Obj("Terrain", null, typeof(Terrain), typeof(TerrainCollider), typeof(TerrainControl));
        var center = new Vector3(500, 0, 500);

        var logics = Obj("Logics", null, typeof(Logics)).GetComponent<Logics>();
        logics.setSkirmish = SetUp("Skirmish", logics.transform, center);
        logics.setInvasion = SetUp("Invasion", logics.transform, center);
        logics.setDefence = SetUp("Defence", logics.transform, center);
        logics.setEscort = SetUp("Escort", logics.transform, center);

        var zone = Obj("Deployment Zone", null, typeof(DeploymentZone), typeof(BoxCollider));
        zone.transform.position = center + new Vector3(0, 0, -200);
        zone.GetComponent<BoxCollider>().size = new Vector3(80, 1, 80);
        var icon = Obj("Player Map Icon", zone.transform, typeof(PlayerMapIcon), typeof(SphereCollider), typeof(MeshRenderer));
        icon.transform.position = zone.transform.position;

        var ev = Obj("EV Point", null, typeof(EVPoint), typeof(BoxCollider), typeof(MeshRenderer));
        ev.transform.position = center + new Vector3(0, 0, -240);

        var cam = Obj("Strategy Camera", null, typeof(Camera), typeof(StrategyCamera));
        cam.GetComponent<StrategyCamera>().cam = cam.GetComponent<Camera>();
        cam.transform.position = center + new Vector3(0, 400, -300);
        cam.transform.rotation = Quaternion.Euler(60, 0, 0);

        var ui = Obj("Battle Canvas", null, typeof(Canvas));
        Obj("UIStrategy", ui.transform, typeof(UIStrategy));
        Blanks.Fill(ui, transforms: true);
        foreach (var go in new[] { map, logics.gameObject, zone, ev, cam }) Blanks.Fill(go);
    }

    /// <summary>A mission set-up: where squads spawn and the waypoints they fight over.</summary>
    static GameObject SetUp(string name, Transform logics, Vector3 center)
    {
        var set = Obj(name, logics);
        var spawner = Add<SquadSpawner>("Squad Spawner", set.transform);
        spawner.radius = 30;
        spawner.transform.position = center + new Vector3(0, 0, 200);
        var types = new[] { WayPointType.core, WayPointType.secondary, WayPointType.reinforcement };
        for (int i = 0; i < types.Length; i++)
        {
            var waypoint = Add<Waypoint>(types[i] + " waypoint", set.transform);
            waypoint.waypointType = types[i];
            waypoint.transform.position = center + new Vector3((i - 1) * 100, 0, 50);
        }
        return set;
    }
}
