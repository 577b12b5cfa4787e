// What the fighting and the end of a battle find: the soldiers' rifle (WeaponRaycast),
// their hit parts (an arm and a leg beside head and pelvis), blood decals, a grenade that falls and
// bursts, the enemy revealer, the loot storage, coins and a second loot preset, the reinforcement
// dropship (its clips call Dropin and Dropout), the escort's destination with the VIP squad, and
// the prisoners' option buttons.
using UnityEngine;

public static partial class Scenes
{
    static partial void FightContent(Logics logics, bool town)
    {
        if (!MapAgent.code.lootStorage)
            MapAgent.code.lootStorage = Add<Storage>("Loot", MapAgent.code.transform);
        foreach (var w in logics.GetComponentsInChildren<Waypoint>(true))
            w.dropship = w.waypointType == WayPointType.reinforcement;
        var destination = Add<VIPDestination>("VIP Destination", logics.setEscort.transform);
        destination.transform.position = new Vector3(500, 0, 550);
        destination.vipSquadPref = Prefabs.Squad(null, "VIP", FactionIndex.player, Prefabs.Unit(null, "VIP", 1));
    }

    /// <summary>The prisoners' screen of every Core tree: its options are told apart by their buttons'
    /// names; each prisoner has a button.</summary>
    static partial void FightContent(Transform core)
    {
        var prisoners = core.Find("Canvas/UIPrisoners").GetComponent<UIPrisoners>();
        prisoners.squadButtonPref = Prefabs.Widget<PrisonerButton>("Prisoner Button").transform;
        var options = new[] { prisoners.btnPersuade, prisoners.btnPropaganda, prisoners.btnBribe, prisoners.btnThreaten,
            prisoners.btnTorture, prisoners.btnExecute, prisoners.btnRelease, prisoners.btnImprison };
        var names = new[] { "surrender", "propaganda", "bribe", "threaten", "torture", "execute", "release", "imprison" };
        for (int i = 0; i < options.Length; i++) options[i].name = names[i];
    }

    public static partial class Prefabs
    {
        static partial void FightPrefabs(RM rm)
        {
            rm.bloodDecals = new[] { Make("Blood Decal").transform };
            rm.squadRevealer = Make("Squad Revealer").transform;
            rm.coin = Make<Item>("Coin", typeof(Coin)).transform;
            rm.reinforcementDropship = Dropship();
            foreach (var body in new[] { rm.baseMale, rm.baseFemale }) Limbs(body.gameObject);
            // a thrown grenade falls and bursts (Squad.UseGrenade)
            rm.grenade.gameObject.AddComponent<Rigidbody>();
            rm.grenade.GetComponent<Explosive>().damage = new Damage(100, 1, null);
            var rifle = Resources.Load<Weapon>("Props/Weapons/Assault Rifle") ?? Rifle();
            rm.lootPresets = new[] { rm.lootPresets[0], new LootPreset { presetName = "Arms", loots = new[] { rifle.transform } } };
        }

        /// <summary>The one rifle of the soldiers and the first person; the kit gives it its scope and magazine.</summary>
        static Weapon Rifle()
        {
            var rifle = Gun("Props/Weapons", "Assault Rifle", ItemType.rifle, WeaponType.assaultrifle, 30, 30);
            (rifle.interval, rifle.range) = (0.1f, 100);
            foreach (var unit in Resources.LoadAll<NPCGen>("Factions")) unit.rifle = rifle.transform;
            return rifle;
        }

        /// <summary>A soldier's hit parts (head, pelvis, an arm, a leg) pass the hit to the body (Health.root).</summary>
        static void Limbs(GameObject body)
        {
            Host.Build(() =>
            {
                Part(body, "arm", new Vector3(0, 1.3f, 0), typeof(Health), typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(1.6f, 0.2f, 0.2f);
                Part(body, "thigh", new Vector3(0, 0.25f, 0), typeof(Health), typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(1, 0.5f, 1);
                body.transform.Find("arm").GetComponent<Health>().bodyPart = BodyParts.arm;
                body.transform.Find("thigh").GetComponent<Health>().bodyPart = BodyParts.leg;
                foreach (var part in body.GetComponentsInChildren<Health>(true)) part.root = body;
            });
            Host.MakeAsset(body);
        }

        /// <summary>The reinforcement dropship: its "dropship in" clip lands the squad (Dropin),
        /// its "dropship out" clip takes it away (Dropout).</summary>
        static Transform Dropship()
        {
            GameObject go = null;
            Host.Build(() =>
            {
                go = Obj("Reinforcement Dropship", null);
                var ship = Obj("Dropship", go.transform, typeof(ReinforcementDropship), typeof(Animation), typeof(AudioSource));
                var clips = ship.GetComponent<Animation>();
                clips.AddClip(Clip(3, "Dropin"), "dropship in");
                clips.AddClip(Clip(2, "Dropout"), "dropship out");
                Blanks.Fill(go, assets: true);
                Host.MakeAsset(go);
            });
            return go.transform;
        }

        static AnimationClip Clip(float length, string atEnd)
        {
            var clip = new AnimationClip { length = length };
            clip.AddEvent(new AnimationEvent { time = length, functionName = atEnd });
            return clip;
        }
    }
}
