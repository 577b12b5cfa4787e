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
        foreach (var town in new[] { "Town", "Town 2" }) Host.RegisterScene(town, () => BuildBattle(true));
    }

    static void BuildBattle(bool town)
    {
        var map = Obj("Terrain", null, typeof(Terrain), typeof(TerrainCollider), typeof(TerrainControl));
        map.GetComponent<TerrainCollider>().terrainData = map.GetComponent<Terrain>().terrainData;
        // a tree for cover (ID.CheckTerrain measures the player's cover from the nearest one)
        map.GetComponent<Terrain>().terrainData.treeInstances = new[] { new TreeInstance { position = new Vector3(0.5f, 0, 0.31f) } };
        var center = new Vector3(500, 0, 500);

        var logics = Obj("Logics", null, typeof(Logics)).GetComponent<Logics>();
        logics.setSkirmish = SetUp("Skirmish", logics.transform, center);
        logics.setInvasion = SetUp("Invasion", logics.transform, center);
        logics.setDefence = SetUp("Defence", logics.transform, center);
        logics.setEscort = SetUp("Escort", logics.transform, center);

        var zone = Obj("Deployment Zone", null, typeof(DeploymentZone), typeof(BoxCollider));
        zone.transform.position = center + new Vector3(0, 0, -200);
        zone.GetComponent<BoxCollider>().size = new Vector3(80, 1, 80);

        var ev = Obj("EV Point", null, typeof(EVPoint), typeof(BoxCollider), typeof(MeshRenderer));
        ev.transform.position = center + new Vector3(0, 0, -240);

        var cam = Obj("Strategy Camera", null, typeof(Camera), typeof(StrategyCamera));
        cam.GetComponent<StrategyCamera>().cam = cam.GetComponent<Camera>();
        cam.transform.position = center + new Vector3(0, 400, -300);
        cam.transform.rotation = Quaternion.Euler(60, 0, 0);
        // the player's icon shows with the strategy camera: each time the map opens it goes to the zone
        var icon = Obj("Player Map Icon", cam.transform, typeof(PlayerMapIcon), typeof(SphereCollider), typeof(MeshRenderer));
        icon.transform.position = zone.transform.position;
        icon.transform.rotation = Quaternion.identity;

        var ui = Obj("Battle Canvas", null, typeof(Canvas));
        Obj("UIStrategy", ui.transform, typeof(UIStrategy));
        Blanks.Fill(ui, transforms: true);
        OrdersContent(logics, town); FightContent(logics, town); PlayerContent(logics, town);
        foreach (var go in new[] { map, logics.gameObject, zone, ev, cam }) Blanks.Fill(go);
    }

    // Each part of the battle adds its own content in its own file (start/*Content.cs).
    static partial void OrdersContent(Logics logics, bool town);
    static partial void FightContent(Logics logics, bool town);
    static partial void PlayerContent(Logics logics, bool town);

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

public static partial class Scenes
{
    public static partial class Prefabs
    {
        /// <summary>The parts of a body that the code finds by name or holds in its slots.</summary>
        static Transform Part(GameObject body, string name, Vector3 at, params System.Type[] components)
        {
            var part = Obj(name, body.transform, components).transform;
            part.localPosition = at;
            return part;
        }

        /// <summary>A soldier's body (RM.baseMale/baseFemale), which NPCGen.Generate copies for a unit in battle.</summary>
        static Transform Soldier(string name)
        {
            GameObject go = null;
            Host.Build(() =>
            {
                go = Obj(name, null, typeof(Character), typeof(ID), typeof(Health), typeof(UnityEngine.AI.NavMeshAgent),
                    typeof(Animator), typeof(AudioSource));
                var c = go.GetComponent<Character>();
                foreach (var n in new[] { "body", "leg", "feet", "hands" }) Part(go, n, Vector3.zero);
                c.locatorHead = c.headBone = c.head = Part(go, "head", new Vector3(0, 1.7f, 0), typeof(Health), typeof(SphereCollider));
                c.head.GetComponent<Health>().bodyPart = BodyParts.head;
                c.pelvis = Part(go, "pelvis", new Vector3(0, 1, 0), typeof(Health), typeof(BoxCollider));
                c.pelvis.GetComponent<Health>().bodyPart = BodyParts.torso;
                c.rGrip = Part(go, "r grip", new Vector3(0.3f, 1.2f, 0.3f));
                c.lGrip = Part(go, "l grip", new Vector3(-0.3f, 1.2f, 0.3f));
                c.holsterRifle = Part(go, "holster rifle", new Vector3(0, 1.3f, -0.2f));
                c.holsterPistol = Part(go, "holster pistol", new Vector3(0.2f, 1, 0));
                go.GetComponent<ID>().head = go.GetComponent<ID>().eye = c.head;
                Blanks.Fill(go, assets: true);
                Host.MakeAsset(go);
            });
            return go.transform;
        }

        /// <summary>The first-person player (RM.fpsPlayer) that deployment puts on the map.</summary>
        static Transform FirstPersonPlayer()
        {
            GameObject go = null;
            Host.Build(() =>
            {
                go = Obj("FPS Player", null, typeof(Player), typeof(Health), typeof(ID), typeof(CharacterController), typeof(AudioSource), typeof(Rigidbody));
                var player = go.GetComponent<Player>();
                var view = Obj("View", go.transform, typeof(Camera), typeof(AudioListener), typeof(RPGCamera));
                view.tag = "MainCamera";
                view.transform.localPosition = new Vector3(0, 1.7f, 0);
                player.cam = view.transform;
                player.gunCamera = Obj("Weapon Camera", view.transform, typeof(Camera)).GetComponent<Camera>();
                player.head = Obj("Head", go.transform, typeof(Health), typeof(SphereCollider)).transform;
                player.head.localPosition = new Vector3(0, 1.7f, 0);
                player.playerWeaponManager = Part(go, "Weapons", new Vector3(0, 1.5f, 0.3f));
                player.followMePoints = new Transform[8];
                for (int i = 0; i < 8; i++) player.followMePoints[i] = Part(go, "Follow Me " + i, new Vector3((i % 4 - 1.5f) * 3, 0, -3 - i / 4 * 3));
                go.GetComponent<ID>().head = go.GetComponent<ID>().eye = player.head;
                Blanks.Fill(go, assets: true);
                Host.MakeAsset(go);
            });
            return go.transform;
        }

        static void BattlePrefabs(RM rm)
        {
            rm.baseMale = Soldier("Base Male");
            rm.baseFemale = Soldier("Base Female");
            rm.fpsPlayer = FirstPersonPlayer();
            rm.inventoryBox = Make("Inventory Box", typeof(InventoryBox), typeof(Storage), typeof(BoxCollider)).transform;
            OrdersPrefabs(rm); FightPrefabs(rm); PlayerPrefabs(rm);
        }

        static partial void OrdersPrefabs(RM rm);
        static partial void FightPrefabs(RM rm);
        static partial void PlayerPrefabs(RM rm);
    }
}
