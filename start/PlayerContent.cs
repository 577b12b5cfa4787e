// The first person's content: the kit on RM.fpsPlayer (its controller, the view's mouse look, the
// camera named FPSCamera, the weapon manager with the weapons the hands hold, the hit parts), the
// items that its keys use (in the Resources folders, the rifle with its scope), the hit effects'
// pool; and on each battle map what the player meets
// there: loot, a crate to shoot at; in the town its dealers and a door into the bar, whose
// own map has the exit back.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public const string BarMap = "Town Bar";

    static partial void PlayerContent(Logics logics, bool town)
    {
        Host.RegisterScene(BarMap, () => BuildBattle(false));
        var spot = new Vector3(500, 0, 300);
        if (Application.loadedLevelName == BarMap)
        {
            Obj("Exit", null, typeof(Entrance), typeof(BoxCollider)).transform.position = spot + new Vector3(0, 1, 6);
            return;
        }
        var loot = Utility.Instantiate(Resources.Load<Transform>("Props/Items/Medkit"));
        loot.gameObject.AddComponent<BoxCollider>();
        loot.position = spot + new Vector3(-6, 0, 0);
        var crate = Obj("Crate", null, typeof(Health), typeof(BoxCollider));
        crate.transform.position = spot + new Vector3(0, 1.5f, 20);
        crate.GetComponent<BoxCollider>().size = new Vector3(2, 3, 2);
        crate.GetComponent<Health>().health = new Stats { max = 100, cur = 100 };
        if (!town) return;
        var npcs = new[] { ("Weapon Dealer", NPCType.weapontrader), ("Equipment Dealer", NPCType.clothingtrader), ("Merchant", NPCType.itemstrader), ("Mercenary", NPCType.merc) };
        for (int i = 0; i < npcs.Length; i++)
        {
            var npc = Obj(npcs[i].Item1, null, typeof(NPC), typeof(Animator), typeof(CapsuleCollider));
            npc.GetComponent<NPC>().npcType = npcs[i].Item2;
            npc.transform.position = spot + new Vector3(10 + i * 10, 0, 0);
        }
        Obj("Bar Door", null, typeof(Entrance), typeof(BoxCollider)).GetComponent<Entrance>().sceneName = BarMap;
        GameObject.Find("Bar Door").transform.position = spot + new Vector3(-15, 1, 0);
    }

    public static partial class Prefabs
    {
        /// <summary>The items that the player's keys and weapons use, by name.</summary>
        public static readonly Dictionary<string, Transform> PlayerItems = new Dictionary<string, Transform>();

        /// <summary>The pool of hit effects (Health.SprayBlood) for each material's index.</summary>
        internal static PoolObject[] HitEffects()
        {
            var fx = Make("Hit Fx").transform;
            var pool = new PoolObject[9];
            for (int i = 0; i < pool.Length; i++) pool[i] = new PoolObject { pref = fx, counts = 2, pooledObjects = new CommonArray() };
            return pool;
        }

        /// <summary>A kit item, registered in its kind's folder so that traders, loot and cheats give it.</summary>
        static Transform KitItem(string folder, string name, ItemType type, int cost, params System.Type[] more) =>
            PlayerItems[name] = Item(folder, name, type, cost, more);

        static partial void PlayerPrefabs(RM rm)
        {
            // the kit's items are registered once, after the rifle that the kit shares with the soldiers
            if (!Resources.Load("Props/Attachments/Scope")) KitItems();
            var player = rm.fpsPlayer.gameObject;
            Host.Build(() =>
            {
                player.AddComponent<KitController>();
                var view = player.GetComponent<Player>().cam;
                view.gameObject.AddComponent<KitLook>();
                Obj("FPSCamera", view, typeof(KitCamera));
                var head = player.GetComponent<Player>().head.GetComponent<Health>();
                head.bodyPart = BodyParts.head;
                head.root = player;
                head.gameObject.layer = 11;
                // the eye that sight rays start from is a point of its own, not the head's collider
                player.GetComponent<ID>().eye = Part(player, "Eye", head.transform.localPosition);
                var torso = Part(player, "Torso", new Vector3(0, 1.2f, 0), typeof(Health), typeof(BoxCollider)).GetComponent<Health>();
                torso.bodyPart = BodyParts.torso;
                torso.root = player;
                torso.gameObject.layer = 11;
                player.GetComponent<Health>().root = player;
                var hands = player.GetComponent<Player>().playerWeaponManager;
                hands.gameObject.AddComponent<KitWeaponManager>();
                foreach (var name in new[] { "Assault Rifle", "Launcher", "Pistol", "Binocular", "M35 Frag Grenade" })
                {
                    var weapon = Obj(name, hands, typeof(KitWeapon));
                    weapon.SetActive(false);
                    if (name == "Binocular") continue;
                    if (name == "M35 Frag Grenade")
                    {
                        weapon.AddComponent<ThrowGrenade>().ammoPrefab = Resources.Load<Transform>("Props/Items/" + name);
                        weapon.GetComponent<KitWeapon>().projectile = rm.grenade.gameObject;
                        continue;
                    }
                    var fps = weapon.AddComponent<FPSWeapon>();
                    fps.locator = Obj("Locator", weapon.transform).transform;
                    fps.attachmentGroup = Obj("Attachments", weapon.transform).transform;
                }
                Blanks.Fill(player, assets: true);
                Host.MakeAsset(player);
            });
        }

        static void KitItems()
        {
            KitItem("Props/Items", "First Aid Kit", ItemType.misc, 0, typeof(Equipment)).GetComponent<Equipment>().health = 30;
            KitItem("Props/Clothing", "Night Vision Goggles", ItemType.mask, 0, typeof(Equipment), typeof(Appeal));
            KitItem("Props/Items", "Binocular", ItemType.misc, 100);
            var magazine = KitItem("Props/Ammo", "Rifle Magazine", ItemType.misc, 30, typeof(Ammo));
            var rifle = Resources.Load<Weapon>("Props/Weapons/Assault Rifle");
            var launcher = Gun("Props/Weapons", "Launcher", ItemType.launcher, WeaponType.launcher, 100, 1);
            foreach (var gun in new[] { rifle, launcher }) PlayerItems[gun.name] = gun.transform;
            // the rifle's scope is the scope item, set on a mount named after it (Weapon.CheckAttachment)
            var scope = KitItem("Props/Attachments", "Scope", ItemType.rifleScope, 300, typeof(Scope)).GetComponent<Scope>();
            Host.Build(() =>
            {
                scope.cam = Obj("Scope Camera", scope.transform, typeof(Camera));
                Host.MakeAsset(scope.gameObject);
                rifle.firingNoise = 50;
                rifle.ammoPrefab = launcher.ammoPrefab = magazine;
                var mount = Obj(scope.name, rifle.transform).transform;
                var preset = Utility.Instantiate(scope.transform);
                preset.SetParent(mount, false);
                rifle.attachments = new[] { new WeaponAttachment { model = mount, instantiated = preset } };
                Host.MakeAsset(rifle.gameObject);
            });
        }
    }
}
