// The prefabs and Resources folders that src/ looks up: the smallest content that lets the jobs
// run. A prefab is built like a scene object, filled with blanks and then made an asset (out of
// every scene), so that only Instantiate copies it.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static partial class Prefabs
    {
        // Each part of the game adds its own prefabs and Resources in its own file (start/*Content.cs).
        static partial void SettingsPrefabs(RM rm);
        /// <summary>
        /// A partial void method with no implementing declaration is removed by the compiler
        /// together with every call to it, so a part of the game without prefabs or Resources of
        /// its own needs no empty body.
        /// </summary>
        static partial void TownPrefabs(RM rm);
        static partial void PartyPrefabs(RM rm);
        static partial void DataPrefabs(RM rm);
        static partial void WorldPrefabs(RM rm);
        static partial void SettingsResources();
        static partial void TownResources();
        static partial void PartyResources();
        static partial void DataResources();
        static partial void WorldResources();

        /// <summary>A prefab: an asset hierarchy with the given components and blank art. A widget's
        /// Transform slots (its holders and parts) get blanks too; a world object's stay empty.</summary>
        internal static GameObject Make(string name, bool widget, params Type[] components)
        {
            // go is assigned inside the callback and read after Host.Build returns, so the
            // callback must have run by the time Make returns go.
            GameObject go = null;
            Host.Build(() =>
            {
                go = Obj(name, null, components);
                // The two flags are opposite: a widget such as Widget<QuestButton> gets Fill(go,
                // assets: false, transforms: true), and a world object such as Make<Grenade> gets
                // Fill(go, assets: true, transforms: false).
                Blanks.Fill(go, assets: !widget, transforms: widget);
                Host.MakeAsset(go);
            });
            return go;
        }

        /// <summary>
        /// When the second argument is a bool literal, as in Make("Map Icon", true,
        /// typeof(MeshRenderer)), C# picks the overload above; when it is a Type, this one is
        /// picked and the object is treated as a world object.
        /// </summary>
        internal static GameObject Make(string name, params Type[] components) => Make(name, false, components);

        internal static T Make<T>(string name, params Type[] more) where T : Component
        {
            // T is put before the extra types, so Make<Item>("Medkit", typeof(Medicine)) adds Item
            // and then Medicine, and GetComponent<T> returns the component that was asked for.
            var list = new System.Collections.Generic.List<Type> { typeof(T) };
            list.AddRange(more);
            return Make(name, false, list.ToArray()).GetComponent<T>();
        }

        /// <summary>A widget prefab (a button, a slot, an icon of the screens).</summary>
        internal static T Widget<T>(string name, params Type[] more) where T : Component
        {
            // Same as Make<T>, except that widget is passed as true, so Transform slots get blanks
            // instead of art slots.
            var list = new System.Collections.Generic.List<Type> { typeof(T) };
            list.AddRange(more);
            return Make(name, true, list.ToArray()).GetComponent<T>();
        }

        internal static Transform Item(string folder, string name, ItemType type, int cost, params Type[] more)
        {
            // Each item is filled with the same defaults: one unit, full condition, and the same
            // name in both entries of names, which has one entry per language.
            var item = Make<Item>(name, more);
            item.itemType = type;
            item.names = new[] { name, name };
            item.cost = cost;
            item.amount = 1;
            item.condition = 100;
            // an ammunition's price is its rounds at a credit each
            var ammo = item.GetComponent<Ammo>();
            // The ammunition's round count is taken from the cost, so the kit's "Rifle Magazine"
            // with cost 30 holds 30 rounds at 1 credit per round.
            if (ammo) (ammo.amount, ammo.costPerRound) = (cost, 1);
            // The key is folder plus name, for example "Props/Items/Medkit", and this is the path
            // that Resources.Load uses later.
            Host.RegisterResource(folder + "/" + name, item.gameObject);
            return item.transform;
        }

        /// <summary>A weapon that its holder fires (WeaponRaycast from its muzzle), priced by its stats.</summary>
        internal static Weapon Gun(string folder, string name, ItemType type, WeaponType kind, float damage, int magSize)
        {
            // The item's own cost is 0. The gun's type, damage and magazine size are set in the
            // next line.
            var gun = Item(folder, name, type, 0, typeof(Weapon), typeof(WeaponRaycast), typeof(AudioSource), typeof(AudioHighPassFilter),
                typeof(SoundDistance)).GetComponent<Weapon>();
            (gun.weaponType, gun.damage, gun.magSize) = (kind, damage, magSize);
            // The Muzzle child is created inside Host.Build at 0.6 units along local z. It becomes
            // WeaponRaycast's locator, and MakeAsset then runs again on the finished gun.
            Host.Build(() => gun.GetComponent<WeaponRaycast>().locator = Part(gun.gameObject, "Muzzle", new Vector3(0, 0, 0.6f)));
            Host.MakeAsset(gun.gameObject);
            return gun;
        }

        internal static Transform Unit(string folder, string name, int level)
        {
            var unit = Make<NPCGen>(name);
            unit.level = level;
            // With a null folder the unit is only a prefab and is not put in any Resources folder.
            if (folder != null) Host.RegisterResource(folder + "/" + name, unit.gameObject);
            return unit.transform;
        }

        internal static Transform Squad(string folder, string name, FactionIndex faction, params Transform[] units)
        {
            var squad = Make<Squad>(name);
            squad.factionIndex = faction;
            // a squad has nine places; the empty ones hold nobody
            squad.originalUnits = new Transform[9];
            units.CopyTo(squad.originalUnits, 0);
            if (folder != null) Host.RegisterResource(folder + "/" + name, squad.gameObject);
            return squad.transform;
        }

        /// <summary>Registers the Resources folders (they must exist before RM loads them).</summary>
        public static void Register()
        {
            // The base items and units are registered first. The squads at 394 and 396 take the
            // Transforms that Unit returns.
            Item("Props/Items", "M35 Frag Grenade", ItemType.misc, 50);
            Item("Props/Items", "Medkit", ItemType.misc, 100, typeof(Medicine));
            Gun("Props/Weapons", "Rifle", ItemType.rifle, WeaponType.rifle, 30, 10);
            Gun("Props/Weapons", "Pistol", ItemType.pistol, WeaponType.pistol, 20, 12);
            Item("Props/Clothing", "Armor", ItemType.armor, 400, typeof(Equipment), typeof(Appeal)).GetComponent<Equipment>().armor = 5;
            var rifleman = Unit("Factions/Player/Units", "Rifleman", 1);
            var gunner = Unit("Factions/Player/Units", "Gunner", 2);
            Squad("Factions/Player/Squads", "Mercenaries", FactionIndex.player, rifleman, gunner);
            var soldier = Unit("Factions/FCA/Units", "FCA Soldier", 1);
            Squad("Factions/FCA/Squads", "FCA Squad", FactionIndex.fca, soldier, soldier, soldier, soldier, soldier, soldier);
            // The part hooks run after the base resources because, for example, PartyResources
            // loads the Gunner, Rifleman and Medkit that were registered above and edits them.
            SettingsResources(); TownResources(); PartyResources(); DataResources(); WorldResources();
            Host.RegisterResource("Flags/Flag 1", new Texture2D { name = "Flag 1" });
            Host.RegisterResource("Flags/Flag 2", new Texture2D { name = "Flag 2" });
            Host.RegisterResource("SquadIcons/Squad Icon 1", new Texture2D { name = "Squad Icon 1" });
        }

        /// <summary>Sets the prefab slots of RM that the code looks components up on; the rest are blanks.</summary>
        public static void Fill(RM rm)
        {
            // The Flag component's renderer slot is set to the renderer on its own object.
            var flag = Make<Flag>("Flag", typeof(MeshRenderer));
            flag.flag = flag.GetComponent<MeshRenderer>();
            rm.flag = flag.transform;
            rm.worldMapIconArmy = Widget<WorldMapIcon>("World Map Icon Army").transform;
            rm.worldMapIconLocation = Widget<WorldMapIcon>("World Map Icon Location").transform;
            rm.worldMapIconMission = Widget<WorldMapIcon>("World Map Icon Mission").transform;
            rm.questButton = Widget<QuestButton>("Quest Button").transform;
            rm.trader = Make<Merchant>("Trader", typeof(Storage)).transform;
            rm.townDialogButton = Widget<TownDialogButton>("Town Dialog Button").transform;
            rm.squadButton = Widget<SquadMemberButton>("Squad Button").transform;
            rm.squadInfo = Widget<SquadInfo>("Squad Info").transform;
            // Set here before the part hooks at 445, so a later assignment by one of them replaces
            // it.
            rm.squadMapIcon = Widget<SquadMapIcon>("Squad Map Icon", typeof(MeshRenderer)).transform;
            rm.squadMapDestinationIcon = Widget<SquadMapDestinationIcon>("Squad Map Destination Icon").transform;
            // Made with widget true, so the Transform slots get blanks and the art slots do not.
            rm.mapIcon = Make("Map Icon", true, typeof(MeshRenderer)).transform;
            rm.unitMapIcon = Make("Unit Map Icon", true, typeof(MeshRenderer)).transform;
            rm.hairColors = new[] { Color.black };
            rm.plainforestsSmall = new[] { SmallMap };
            rm.plainforestsLarge = new[] { LargeMap };
            rm.grenade = Make<Grenade>("Grenade", typeof(Explosive), typeof(SphereCollider)).transform;
            rm.rifleGrenade = Make<Grenade>("Rifle Grenade", typeof(Explosive), typeof(SphereCollider)).transform;
            var formation = Make<Formation>("Formation V");
            Host.Build(() =>
            {
                formation.locators = new Transform[9];
                for (int i = 0; i < 9; i++)
                {
                    // Each call to Fill creates the nine locators anew and parents them without
                    // keeping world position.
                    formation.locators[i] = new GameObject("Locator " + i).transform;
                    formation.locators[i].SetParent(formation.transform, false);
                    // The formula lays the locators out on a 3 by 3 grid with 3 units of spacing:
                    // x is (i % 3 − 1) × 3 and z is −(i / 3) × 3. For example, i = 4 gives (0, 0,
                    // −3) and i = 8 gives (3, 0, −6). The nine locators match a squad's nine
                    // places.
                    formation.locators[i].localPosition = new Vector3((i % 3 - 1) * 3, 0, -(i / 3) * 3);
                }
                // MakeAsset runs again after the locators are added under the formation, which is
                // already an asset.
                Host.MakeAsset(formation.gameObject);
            });
            rm.formationV = formation.transform;
            rm.maleVoices = new[] { Voice() };
            rm.femaleVoices = new[] { Voice() };
            rm.musicSets = new[] { new MusicSet { ambient = new AudioClip { name = "ambient" }, low = new AudioClip { name = "low" },
                med = new AudioClip { name = "med" }, high = new AudioClip { name = "high" } } };
            // The default loot preset's list is empty, not null.
            rm.lootPresets = new[] { new LootPreset { presetName = "Default", loots = new Transform[0] } };
            // BattlePrefabs runs before the part hooks, so a part can overwrite whatever it sets.
            BattlePrefabs(rm);
            SettingsPrefabs(rm); TownPrefabs(rm); PartyPrefabs(rm); DataPrefabs(rm); WorldPrefabs(rm);
            // The final fill runs after every hook, so any RM slot left unset by all of them gets
            // a blank.
            Blanks.Fill(rm.gameObject, assets: true, transforms: true);
        }

        static Voice Voice()
        {
            // The local function wraps a single clip, named after the line, in an array for each
            // voice event.
            AudioClip[] Clip(string n) => new[] { new AudioClip { name = n } };
            return new Voice
            {
                idle = Clip("idle"), moving = Clip("moving"), ok = Clip("ok"), engaging = Clip("engaging"),
                tangoDown = Clip("tango down"), clear = Clip("clear"), takecover = Clip("take cover"),
                needHelp = Clip("need help"), takingCasualty = Clip("taking casualty"), retreat = Clip("retreat"), hurt = Clip("hurt")
            };
        }
    }
}
