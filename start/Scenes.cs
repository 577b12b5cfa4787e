// The scenes' objects, built in code as the engine's scene files would hold them: the first scene
// (Mainframe, the Loader and the persistent Core tree) and "World". Content is the smallest that
// lets the jobs run; every unset slot for art holds a blank (Blanks.Fill).
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    public const string First = "Mainframe";

    /// <summary>A fresh engine with every scene and prefab registered, and the first scene loaded.</summary>
    public static void Boot()
    {
        // The order matters: the engine is reset, the scenes and prefabs are registered, and only
        // then is the first scene loaded, because LoadScene needs BuildFirst to be registered
        // under First already.
        Host.Reset();
        Register();
        Host.LoadScene(First);
    }

    public static void Register()
    {
        // Prefabs are registered before any scene is built because BuildCore loads the player and
        // FCA squads from Resources at 574 and 579.
        Prefabs.Register();
        Host.RegisterScene(First, BuildFirst);
        Host.RegisterScene("World", BuildWorld);
        RegisterBattles();
    }

    internal static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        // SetParent with false keeps the new object's local position at zero under its parent. A
        // null parent leaves the object at the scene root.
        if (parent != null) go.transform.SetParent(parent, false);
        // Components are added in the order given. Add<T> and Make<T> rely on this to put their
        // main type first.
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    internal static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    static void BuildFirst()
    {
        var main = Obj("Mainframe", null, typeof(Mainframe));
        var loader = Obj("Loader", null, typeof(Loader)).GetComponent<Loader>();
        loader.txt = Add<Text>("Text", loader.transform);
        // Only the Mainframe object is filled with blanks here. The Core tree fills itself in
        // BuildCore.
        Blanks.Fill(main);
        BuildCore();
    }

    static void BuildWorld()
    {
        var map = Obj("Terrain", null, typeof(Terrain), typeof(TerrainCollider), typeof(TerrainControl));
        map.layer = 11;
        // The collider is given the terrain's own terrainData so that its shape matches the
        // terrain it sits on.
        map.GetComponent<TerrainCollider>().terrainData = map.GetComponent<Terrain>().terrainData;
        var cam = Obj("World Camera", null, typeof(Camera), typeof(WorldCamera), typeof(AudioListener));
        // The tag lets Camera.main find this camera.
        cam.tag = "MainCamera";
        // The camera is tilted 60 degrees down toward the map.
        cam.transform.rotation = Quaternion.Euler(60, 0, 0);
        // The party's gear is reckoned against the battle screen, which the world map keeps hidden
        // and switched off: no combat starts when it hides.
        var ui = Obj("World Canvas", null, typeof(Canvas));
        Add<UIStrategy>("UIStrategy", ui.transform).enabled = false;
        Blanks.Fill(ui, transforms: true);
        Blanks.Fill(map);
        Blanks.Fill(cam);
        // The World scene builds a Core tree of its own as well. A copy built later removes itself
        // when one is already kept.
        BuildCore();
    }

    /// <summary>The persistent tree: a later copy removes itself where one is kept.</summary>
    static void BuildCore()
    {
        var core = Obj("Core", null, typeof(Core)).transform;

        var rm = Obj("RM", core, typeof(RM), typeof(AudioSource)).GetComponent<RM>();
        // RM's prefab slots are filled as part of every Core build.
        Prefabs.Fill(rm);

        var global = Obj("Global", core, typeof(Global), typeof(AudioSource)).GetComponent<Global>();
        global.audioSFX = global.GetComponent<AudioSource>();
        global.sunLight = Add<Light>("Sun", global.transform);
        global.armyFolder = Obj("Armies", core).transform;
        var companion = Obj("Companion", global.transform, typeof(NPCGen)).GetComponent<NPCGen>();
        companion.isCompanion = true;
        companion.characterName = "Companion";
        // The companion is a child of Global and is added to the companions list, not placed in
        // the Armies folder.
        global.companions.AddItem(companion.transform);

        var agent = Obj("MapAgent", core, typeof(MapAgent), typeof(Army), typeof(Storage), typeof(NavMeshAgent),
            typeof(AudioSource), typeof(Animator), typeof(CapsuleCollider)).GetComponent<MapAgent>();
        agent.GetComponent<Army>().factionIndex = FactionIndex.player;
        // The Model child must be added before the Player Character, so that it stays the first
        // child.
        Obj("Model", agent.transform);   // the party's map model: Army.Awake takes the first child
        agent.gen = Obj("Player Character", agent.transform, typeof(NPCGen)).GetComponent<NPCGen>();
        agent.transform.position = new Vector3(500, 0, 500);

        var factions = Obj("Factions", core).transform;
        var player = Add<Faction>("Player", factions);
        player.factionIndex = FactionIndex.player;
        player.names = new[] { "Player", "Player" };
        player.basicSquad = Resources.Load<Transform>("Factions/Player/Squads/Mercenaries");
        var fca = Add<Faction>("FCA", factions);
        fca.factionIndex = FactionIndex.fca;
        fca.names = new[] { "FCA", "FCA" };
        // Only FCA lists an enemy here: the player faction.
        fca.enemyFactions.AddItem(player.transform);
        fca.basicSquad = Resources.Load<Transform>("Factions/FCA/Squads/FCA Squad");

        var towns = Obj("Locations", core).transform;
        foreach (var (name, at) in new[] { ("Town", new Vector3(600, 0, 600)), ("Town 2", new Vector3(700, 0, 300)) })
        {
            // Both towns are held by the FCA and have a 10-unit box collider at their position.
            var town = Obj(name, towns, typeof(Location), typeof(Army), typeof(Storage), typeof(BoxCollider)).GetComponent<Location>();
            town.GetComponent<Army>().factionIndex = FactionIndex.fca;
            town.transform.position = at;
            town.GetComponent<BoxCollider>().size = new Vector3(10, 10, 10);
        }

        var canvas = Obj("Canvas", core, typeof(Canvas)).transform;
        foreach (var ui in new[] { typeof(UIDesktop), typeof(UISettings), typeof(UIGameMode), typeof(UIGovernment), typeof(UIParty),
            typeof(UIConfirmation), typeof(UICombat), typeof(UIInventory), typeof(UITrading), typeof(UITown), typeof(UIData),
            typeof(UIDialog), typeof(UIMission), typeof(UIGarrison), typeof(UIInstruction), typeof(UIPrisoners), typeof(UIGameResult),
            typeof(UICheat), typeof(UINotice), typeof(UIResult), typeof(UIGame), typeof(UIMenu), typeof(UIEvent), typeof(UIArmy), typeof(UIAchievement) })
            Obj(ui.Name, canvas, ui);
        canvas.Find("UIDesktop").GetComponent<UIDesktop>().version = "1.0";
        canvas.Find("UIGovernment").GetComponent<UIGovernment>().flagButtonPref = Prefabs.Widget<FlagButton>("Flag Button", typeof(RawImage)).transform;
        // This fill runs before pausePanel is read at the next line, so that slot already holds an
        // object that can be switched off.
        Blanks.Fill(canvas.gameObject, transforms: true);
        canvas.Find("UICombat").GetComponent<UICombat>().pausePanel.SetActive(false);
        var inventory = canvas.Find("UIInventory").GetComponent<UIInventory>();
        inventory.playerInventory = Add<Inventory>("Player Inventory", inventory.transform);
        var trading = canvas.Find("UITrading").GetComponent<UITrading>();
        trading.playerInventory = Add<Inventory>("Player Inventory", trading.transform);
        trading.merchantInventory = Add<Inventory>("Merchant Inventory", trading.transform);
        Obj("Fader", canvas, typeof(Image), typeof(Fader));
        Obj("Sky", core, typeof(Sky), typeof(SkyCycle)).GetComponent<SkyCycle>().hour = 12;
        Obj("MusicPlayer", core, typeof(MusicPlayer));
        Obj("Listener", core, typeof(Listener), typeof(AudioListener));
        // HitEffects returns nine pool entries that all use one shared effect prefab.
        Obj("ObjectPoolManager", core, typeof(ObjectPoolManager)).GetComponent<ObjectPoolManager>().poolObjects = Prefabs.HitEffects();

        // The part hooks run after the base tree exists because they find objects by name, for
        // example "MapAgent" and "Canvas/UIParty" in PartyContent.
        SettingsContent(core); TownContent(core); PartyContent(core); DataContent(core); WorldContent(core); FightContent(core);
        // The canvas is filled a second time so that widgets added by the parts also get blanks in
        // their Transform slots.
        Blanks.Fill(canvas.gameObject, transforms: true);
        Blanks.Fill(core.gameObject);
        // the banner is the player's choice, not a slot of the scene
        canvas.Find("UIGovernment").GetComponent<UIGovernment>().playerGuildIcon = null;
    }

    // Each part of the game adds its own scene content in its own file (start/*Content.cs).
    static partial void SettingsContent(Transform core);
    /// <summary>
    /// As with the prefab hooks, any declaration here that has no implementation is dropped
    /// together with its call at 611.
    /// </summary>
    static partial void TownContent(Transform core);
    static partial void PartyContent(Transform core);
    static partial void DataContent(Transform core);
    static partial void WorldContent(Transform core);
    static partial void FightContent(Transform core);
}
