/*
 * Drives first-person play in a running game host. Most tests start a game next to an enemy army,
 * attack it from the map and wait for the battle to initiate. They then press bound keys, place
 * the player and check weapons, health, prompts and the map's result. The town test walks between
 * scenes and the music test checks the music sources. Input.Press, Release and SetAxis simulate
 * the devices and Host.Step and Host.Run advance frames, so each key press spans one frame; Face
 * and WalkTo aim the player at a target before interact prompts or shots.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    static NPCGen Gen => MapAgent.code.gen;
    static UISettings Keys => UISettings.code;
    /// <summary>
    /// A new instance of the named player item prefab.
    /// </summary>
    static Transform Item(string name) => Utility.Instantiate(Scenes.Prefabs.PlayerItems[name]);

    /// <summary>A started game whose party fights an FCA patrol in first person, the character
    /// wearing the kit's items that are named.</summary>
    Army Fight(params string[] kit)
    {
        // StartWithEnemy returns the enemy army, which is also what this helper returns.
        var army = StartWithEnemy();
        foreach (var name in kit) Gen.AutoAddItem(Item(name));
        Host.Step();
        // Attacking the enemy army's location starts the battle; up to 600 frames for the battle
        // logic to exist and be initiated, existence checked first.
        MapAgent.code.curLocation = army.transform;
        MapAgent.code.Attack();
        Assert.True(Host.RunUntil(() => Logics.code && Logics.code.initiated, 600));
        // Picks the first squad on the strategy screen and leaves with Escape before 100 settling
        // frames.
        UIStrategy.code.groupSquads.GetComponentInChildren<SquadMemberButton>().Clicked();
        Press(KeyCode.Escape);
        Host.Run(100);
        return army;
    }

    static void Press(KeyCode key)
    {
        // The key is held for exactly one frame so the game sees it go down and come up.
        Input.Press(key);
        Host.Step();
        Input.Release(key);
    }

    /// <summary>Stands the player a distance from the target and looks at it, as the mouse would.</summary>
    static void Face(Transform target, float distance)
    {
        var p = Player.code.transform;
        // Target point at the player's own height, so only the horizontal distance is set.
        var flat = new Vector3(target.position.x, p.position.y, target.position.z);
        // Moves along the current line to the target; if the player stands on the target, the zero
        // vector normalizes to zero and he stays there.
        p.position = flat + (p.position - flat).normalized * distance;
        p.LookAt(flat);
        // The body turns level while the camera aims at the target itself, height included.
        Player.code.cam.LookAt(target);
        Host.Step();
    }

    [Fact]
    public void KeysToggleNightVisionHealAndDrawTheWeapons()
    {
        Fight();
        Gen.AutoAddItem(Item("Night Vision Goggles"));
        // Goggles added during the battle are switched on by the key, with the camera's effect.
        Press(Keys.keyNV);
        Assert.True(Player.code.nvOn);
        Assert.True(GameObject.Find("FPSCamera").GetComponent<KitCamera>().nvEnabled);

        Gen.AutoAddItem(Item("First Aid Kit"));
        MapAgent.code.firstaid = 5;
        var health = Player.code.GetComponent<Health>().health;
        // Hurt by 50, then the key starts a heal shown by the indicator; within 260 frames it ends
        // having restored 40 to 41 points and used up the kit.
        Player.code.AddHealth(-50);
        Host.Step();
        float hurt = health.cur;
        Press(Keys.keyMedkit);
        Assert.True(UICombat.code.healingIndicatorPanel.activeSelf);
        Host.Run(260);
        Assert.False(UICombat.code.healingIndicatorPanel.activeSelf);
        Assert.InRange(health.cur, hurt + 40, hurt + 41);
        Assert.Equal(0, Gen.GetMiscItemCount("First Aid Kit"));

        var hands = Player.code.playerWeaponManager.GetComponent<KitWeaponManager>();
        Gen.AutoAddItem(Item("Assault Rifle"));
        // The rifle in hand is backed by the worn rifle's Weapon, with 30 rounds per clip.
        Press(Keys.keyDrawRifle);
        Assert.Equal("Assault Rifle", hands.inHand.name);
        var rifle = hands.inHand.GetComponent<FPSWeapon>();
        Assert.Same(Gen.rifle.GetComponent<Weapon>(), rifle.weapon);
        Assert.Equal(30, hands.inHand.GetComponent<KitWeapon>().clipSize);
        Gen.AutoAddItem(Item("Binocular"));
        // The binocular key replaces the rifle in hand and hides it.
        Press(Keys.keyBinocular);
        Assert.Equal("Binocular", hands.inHand.name);
        Assert.False(rifle.gameObject.activeSelf);

        // standing still gives back 30 energy a second; on a map with no trees only the terrain hides him
        Player.code.energy = 0;
        Host.Run(50);
        // 50 frames at 0.02 s, the frame time the other tests return to, are one second, so about
        // 30 energy.
        Assert.InRange(Player.code.energy, 27, 33);
        Terrain.activeTerrain.terrainData.treeInstances = new TreeInstance[0];
        Host.Run(260);
        // Without trees, after 260 frames the player's terrain camouflage equals the terrain's
        // factor, truncated to int.
        Assert.Equal((int)TerrainControl.code.terrainCamoFactor, Player.code.GetComponent<ID>().terrainCamouflage);
    }

    [Fact]
    public void InteractPicksUpLootAndOpensTheInventoryBox()
    {
        Fight();
        // The medkit lying in the world is the one with a collider.
        var loot = Object.FindObjectsOfType<Item>().First(i => i.name == "Medkit" && i.GetComponent<Collider>());
        // At 1.5 units the hint names it and interact takes it, deactivating the loot.
        Face(loot.transform, 1.5f);
        Assert.Equal("Medkit", UICombat.code.hint.text);
        Press(Keys.keyInteract);
        Assert.False(loot.gameObject.activeSelf);

        Face(Object.FindObjectOfType<InventoryBox>().transform, 3);
        Press(Keys.keyInteract);
        Assert.True(UIInventory.code.gameObject.activeSelf);
        // Stats is set to "Withdraw" before Confirm, so confirming withdraws to the World scene
        // with the loot in storage.
        UIConfirmation.code.stats = "Withdraw";
        UIConfirmation.code.Confirm();
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "World", 300));
        Assert.Contains(loot.transform, MapAgent.code._Storage.items.items);
    }

    [Fact]
    public void TheBoundKeysFireReloadSwitchModeAndThrowGrenadesAndNightFalls()
    {
        var enemy = Fight("Assault Rifle", "Scope", "Rifle Magazine", "Rifle Magazine", "Rifle Magazine");
        var hands = Player.code.playerWeaponManager;
        Press(Keys.keyDrawRifle);
        var rifle = hands.Find("Assault Rifle");
        // The worn scope is the rifle's only attachment and gives it a scope camera.
        Assert.Single(rifle.GetComponent<FPSWeapon>().instantiatedAttachments.items);
        Assert.True(rifle.GetComponent<KitWeapon>().scopeCamera);
        // Ammo text is clip rounds over carried magazines.
        Assert.Equal("30/3", UICombat.code.ammoText.text);

        var crate = GameObject.Find("Crate").GetComponent<Health>();
        var id = Player.code.GetComponent<ID>();
        Face(crate.transform, 10);
        // One shot from 10 units takes the crate to 65–75 health and makes 50 firing noise.
        Press(Keys.keyFire);
        Assert.Equal("29/3", UICombat.code.ammoText.text);
        Assert.InRange(crate.health.cur, 65, 75);
        Assert.Equal(50, id.firingNoise);

        // Reload uses a magazine: clip full, 2 magazines and 60 rounds left.
        Press(Keys.keyReload);
        Assert.Equal("30/2", UICombat.code.ammoText.text);
        Assert.Equal(60, rifle.GetComponent<KitWeapon>().ammo);
        // Burst mode shows the burst icon; one burst spends three rounds.
        Press(Keys.keyFireMode);
        Assert.Same(RM.code.iconBurst, UICombat.code.fireMode.texture);
        Press(Keys.keyFire);
        Host.Run(15);
        Assert.Equal("27/2", UICombat.code.ammoText.text);

        // the settings screen rebinds the fire key and sets the look's sensitivity and inversion
        Keys.gameObject.SetActive(true);
        Host.Step();
        Keys.ButtonControls();
        Keys.panelControls.transform.Find("keyFire").GetComponent<KeybindingButton>().Select();
        Host.Step();
        // With the fire binding selected, pressing K rebinds fire to K; another burst takes 27 to
        // 24.
        Press(KeyCode.K);
        // Sensitivity 3 and inverted X: a Mouse X of 2 for one frame turns the yaw by -6 degrees,
        // wrapped to 0–360 and compared to 3 decimal places.
        Keys.ChangeSensitivity(3);
        Keys.InvertFPSX(true);
        Keys.gameObject.SetActive(false);
        Host.Step();
        Press(Keys.keyFire);
        Host.Run(15);
        Assert.Equal(KeyCode.K, Keys.keyFire);
        Assert.Equal("24/2", UICombat.code.ammoText.text);
        float yaw = Player.code.transform.eulerAngles.y;
        Input.SetAxis("Mouse X", 2);
        Host.Step();
        Input.SetAxis("Mouse X", 0);
        Assert.Equal(Mathf.Repeat(yaw - 6, 360), Player.code.transform.eulerAngles.y, 3);

        // the hour passes with the sky's day length; at night only night vision sees the player
        // from afar, and a shot is heard farther
        Sky.code.hour = 19;
        Sky.code.Load();
        // One-second frames let the evening pass within 400 frames; back at 0.02 s, 60 frames
        // later the sky reads hour 20.
        Host.frameTime = 1;
        Assert.True(Host.RunUntil(() => Global.code.atNight, 400));
        Host.frameTime = 0.02f;
        Host.Run(60);
        Assert.Equal(20, Sky.code.hour);
        var foe = enemy.squads.items[0].GetComponent<Squad>().units.items.First(u => u);
        // A live foe is put 120 units behind the player, facing him; the check fails until his
        // squad has night vision.
        foe.position = Player.code.transform.position - Player.code.transform.forward * 120;
        foe.LookAt(Player.code.transform);
        Assert.False(Utility.IsVisible(foe, Player.code.transform));
        foe.GetComponent<Character>().squad.nv = true;
        Assert.True(Utility.IsVisible(foe, Player.code.transform));
        // The earlier noise has died away; a night shot makes 69–75, more than the 50 before
        // nightfall.
        Assert.Equal(0, id.firingNoise);
        Press(Keys.keyFire);
        Assert.InRange(id.firingNoise, 69, 75);

        Gen.AutoAddItem(Utility.Instantiate(Resources.Load<Transform>("Props/Items/M35 Frag Grenade")));
        Gen.AutoAddItem(Utility.Instantiate(Resources.Load<Transform>("Props/Items/M35 Frag Grenade")));
        // Throwing uses one of two grenades and hides the hand model; the grenade owned by the
        // player is 8–30 units away horizontally once its body turns kinematic.
        Press(Keys.keyGrenade);
        Assert.Equal(1, Gen.GetMiscItemCount("M35 Frag Grenade"));
        Assert.Equal("1", UICombat.code.grenadeText.text);
        var grenade = Object.FindObjectsOfType<Explosive>().First(e => e.owner == Player.code.transform);
        Assert.False(hands.Find("M35 Frag Grenade").gameObject.activeSelf);
        Assert.True(Host.RunUntil(() => grenade.GetComponent<Rigidbody>().isKinematic, 200));
        var thrown = grenade.transform.position - Player.code.transform.position;
        Assert.InRange(new Vector3(thrown.x, 0, thrown.z).magnitude, 8, 30);

        // an item equipped through the battle's inventory box leaves the worn scope on the rifle
        var medkit = Item("First Aid Kit");
        MapAgent.code._Storage.AddItem(medkit);
        Face(Object.FindObjectOfType<InventoryBox>().transform, 3);
        Press(Keys.keyInteract);
        Host.Run(30);
        // Right-clicking the medkit's inventory slot equips it as a misc item.
        UIInventory.code.playerInventory.slots.Select(s => s.GetComponent<InventorySlot>()).First(s => s.item == medkit).OnPointerEnter();
        Key(KeyCode.Mouse1);
        Assert.Equal(1, Gen.GetMiscItemCount("First Aid Kit"));
        UIInventory.code.Done();
        Host.Run(5);
        // After Done the rifle still has exactly one attachment, the scope.
        Assert.Single(rifle.GetComponent<FPSWeapon>().instantiatedAttachments.items);
    }

    [Fact]
    public void HitsWearArmourAndBleedAndNoHealthKillsThePlayer()
    {
        var enemy = Fight();
        var source = enemy.squads.items[0].GetComponent<Squad>().units.items.First(u => u);
        var health = Player.code.GetComponent<Health>().health;
        float before = health.cur;
        // A 20-point head hit lowers health, starts bleeding and sets high tension to 40.
        Player.code.head.GetComponent<Health>().TakeDamage(new Damage(20, 0, source));
        Assert.True(health.cur < before);
        Assert.True(BleedBehavior.BloodAmount > 0);
        Assert.Equal(40, MusicPlayer.code.highTensionInt);
        // 1000 to the torso empties health and tags the player "D", and within 400 frames the map
        // result becomes PlayerDie.
        Player.code.GetComponentsInChildren<Health>().First(h => h.bodyPart == BodyParts.torso).TakeDamage(new Damage(1000, 0, source));
        Assert.Equal(0, health.cur);
        Assert.Equal("D", Player.code.tag);
        Assert.True(Host.RunUntil(() => MapAgent.code.result == "PlayerDie", 400));
    }

    /// <summary>Walks the player, as the first-person controller moves him, until he stands the distance from the
    /// target, and looks at it.</summary>
    static void WalkTo(Transform target, float distance)
    {
        var p = Player.code.transform;
        // At most 1000 steps; each moves up to 0.5 toward the target, or away when too close, and
        // stops within 0.01 of the distance. From 5.2 to 3 it moves 0.5 four times, then 0.2, then
        // stops.
        for (int i = 0; i < 1000; i++)
        {
            var flat = new Vector3(target.position.x, p.position.y, target.position.z);
            float step = Mathf.Clamp(Vector3.Distance(p.position, flat) - distance, -0.5f, 0.5f);
            if (Mathf.Abs(step) < 0.01f) break;
            // Moving through the CharacterController keeps collisions, so obstacles can end the
            // walk short; callers check the distance afterwards.
            Player.code.GetComponent<CharacterController>().Move((flat - p.position).normalized * step);
            Host.Step();
        }
        p.LookAt(new Vector3(target.position.x, p.position.y, target.position.z));
        Player.code.cam.LookAt(target);
        Host.Step();
    }

    /// <summary>
    /// Ground distance, height ignored.
    /// </summary>
    static float Apart(Transform a, Transform b) => Vector2.Distance(new Vector2(a.position.x, a.position.z), new Vector2(b.position.x, b.position.z));

    [Fact]
    public void InTownThePlayerWalksTalksToEachDealerGoesThroughTheBarDoorAndBack()
    {
        Launch();
        UIDesktop.code.Skip();
        Host.Run(30);
        // Going to the first location opens the town screen within 2000 frames, and Bar loads the
        // Town scene.
        var town = Global.code.locations.items[0].GetComponent<Location>();
        MapAgent.code.GoToArmy(town.transform);
        Assert.True(Host.RunUntil(() => UITown.code.gameObject.activeSelf, 2000));
        MapAgent.code.Bar();
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Town" && Player.code, 300));
        Host.Run(100);
        // Each dealer is paired with the trader whose storage the trading screen must show.
        foreach (var (dealer, trader) in new[] { ("Weapon Dealer", town.traderWeapons), ("Equipment Dealer", town.traderClothing), ("Merchant", town.traderItems) })
        {
            var npc = GameObject.Find(dealer).transform;
            WalkTo(npc, 3);
            // WalkTo must end within 0.1 of 3 units.
            Assert.InRange(Apart(Player.code.transform, npc), 2.9f, 3.1f);
            Press(Keys.keyInteract);
            Assert.True(UITrading.code.gameObject.activeSelf);
            Assert.Same(trader.GetComponent<Storage>(), UITrading.code.merchantInventory.storage);
            UITrading.code.Quit();
            Host.Step();
        }
        // The mercenary opens a dialog instead of trading.
        WalkTo(GameObject.Find("Mercenary").transform, 3);
        Press(Keys.keyInteract);
        Assert.True(UIDialog.code.gameObject.activeSelf);
        UIDialog.code.gameObject.SetActive(false);
        Host.Step();

        var door = GameObject.Find("Bar Door").transform;
        WalkTo(door, 2);
        // The hint includes the bound key's name.
        Assert.Equal("Enter (" + Keys.keyInteract + ")", UICombat.code.hint.text);
        Press(Keys.keyInteract);
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == Scenes.BarMap && Player.code, 300));
        Host.Run(30);
        var exit = GameObject.Find("Exit").transform;
        // The bar scene places the player on its exit, and leaving puts him back at the bar door.
        Assert.True(Apart(Player.code.transform, exit) < 0.1f);
        WalkTo(exit, 2);
        Assert.Equal("Exit (" + Keys.keyInteract + ")", UICombat.code.hint.text);
        Press(Keys.keyInteract);
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Town" && Player.code, 300));
        Host.Run(30);
        Assert.True(Apart(Player.code.transform, GameObject.Find("Bar Door").transform) < 0.1f);

        // killed in the town with troops in the party: there is no army to fight on against
        MapAgent.code.GetComponent<Army>().AddSquad(Utility.Instantiate(RM.code.mercSquads.items[0]));
        // With a squad in the party the result still offers only Continue, with no enemies killed.
        UICheat.code.KillPlayer();
        Assert.True(Host.RunUntil(() => UIResult.code.gameObject.activeSelf, 400));
        Assert.Equal("PlayerDie", MapAgent.code.result);
        Assert.True(UIResult.code.btnContinue.activeSelf && !UIResult.code.btnEngageWithoutYou.activeSelf);
        Assert.Equal("0", UIResult.code.kiaEnemy.text);
    }

    [Fact]
    public void TouchingTheEVPointAsksToWithdrawUnlessBeingAttacked()
    {
        Fight();
        Host.Run(120);
        var ev = Object.FindObjectOfType<EVPoint>().transform;
        var body = Player.code.GetComponent<Rigidbody>();
        // One unit short of the point along z, slightly raised, and moving at 30 toward it, so one
        // frame carries the body into it.
        Player.code.transform.position = ev.position + new Vector3(0, 0.2f, -1);
        body.velocity = new Vector3(0, 0, 30);
        Host.Step();
        Assert.True(UIConfirmation.code.gameObject.activeSelf);
        Assert.Equal("Withdraw", UIConfirmation.code.stats);

        UIConfirmation.code.gameObject.SetActive(false);
        // While the map event is BeingAttacked the same touch only prompts a refusal.
        MapAgent.code.@event = "BeingAttacked";
        Player.code.transform.position = ev.position + new Vector3(0, 0.2f, -1);
        body.velocity = new Vector3(0, 0, 30);
        Host.Step();
        Assert.False(UIConfirmation.code.gameObject.activeSelf);
        Assert.Equal("Cannot leave the battlefield!", UICombat.code.prompt.text);
    }

    [Fact]
    public void RefusalsAndPromptsOfTheKeys()
    {
        Fight();
        // Without goggles, binocular or first aid kit the keys refuse with a prompt or do nothing.
        Press(Keys.keyNV);
        Assert.False(Player.code.nvOn);
        Assert.Equal("You don't have night vision goggles equipped", UICombat.code.prompt.text);
        Press(Keys.keyBinocular);
        Assert.Equal("You don't have a binocular equipped", UICombat.code.prompt.text);
        Press(Keys.keyMedkit);
        Assert.False(UICombat.code.healingIndicatorPanel.activeSelf);
        // Even with a kit carried the key starts no healing here.
        Gen.AutoAddItem(Item("First Aid Kit"));
        Press(Keys.keyMedkit);
        Assert.False(UICombat.code.healingIndicatorPanel.activeSelf);

        var loot = Object.FindObjectsOfType<Item>().First(i => i.name == "Medkit" && i.GetComponent<Collider>());
        // At 3 units the interact key leaves the loot, unlike at 1.5 units.
        Face(loot.transform, 3);
        Press(Keys.keyInteract);
        Assert.True(loot.gameObject.activeSelf);
    }

    [Fact]
    public void CheatButtonsDoWhatTheirNamesSay()
    {
        var enemy = Fight();
        var cheat = UICheat.code;
        var storage = MapAgent.code._Storage;
        int credits = storage.credits, exp = Gen.curExp;
        // Add1000 raises the credits by 10000, and AddExp raises experience.
        cheat.Add1000();
        cheat.AddExp();
        Assert.Equal(credits + 10000, storage.credits);
        Assert.True(Gen.curExp > exp);
        cheat.GetAllClothes();
        cheat.GetAllWeapons();
        foreach (var name in new[] { "Armor", "Rifle", "Pistol" }) Assert.Contains(storage.items.items, i => i && i.name == name);

        var health = Player.code.GetComponent<Health>().health;
        float before = health.cur;
        // While invincible a head hit leaves health unchanged.
        cheat.Invinsible();
        Player.code.HitHead(new Damage(50, 0, null));
        Assert.Equal(before, health.cur);

        Gen.AutoAddItem(Item("Assault Rifle"));
        Gen.AutoAddItem(Item("Rifle Magazine"));
        Press(Keys.keyDrawRifle);
        // With infinite ammo a reload keeps the magazine.
        cheat.InfiniteAmmo();
        Player.code.playerWeaponManager.Find("Assault Rifle").SendMessage("Reload");
        Host.Step();
        Assert.Equal(1, Gen.GetMiscItemCount("Rifle Magazine"));

        // Live units are listed before the kills; afterwards every one is tagged "D".
        var foes = enemy.squads.items.SelectMany(s => s.GetComponent<Squad>().units.items).Where(u => u).ToList();
        var mates = MapAgent.code.GetComponent<Army>().squads.items.SelectMany(s => s.GetComponent<Squad>().units.items).Where(u => u).ToList();
        cheat.KillAllEnemies();
        cheat.KillCompanions();
        Assert.All(foes.Concat(mates), u => Assert.Equal("D", u.tag));
        // Checks there were companions, so the All above could not pass on an empty list.
        Assert.NotEmpty(mates);
        // Invincibility is turned off so KillPlayer takes effect.
        cheat.invinsible = false;
        cheat.KillPlayer();
        Assert.Equal("D", Player.code.tag);
    }

    [Fact]
    public void MusicFollowsTensionAndTheVolumeSetting()
    {
        Launch();
        var music = MusicPlayer.code;
        Host.Run(100);
        // The four sources play the clips of the current music set, the ambient one playing at
        // half to all of the volume setting.
        var set = RM.code.musicSets[music.curMusicSetIndex];
        Assert.Equal(new[] { set.ambient, set.low, set.med, set.high }, new[] { music.ambient.clip, music.low.clip, music.med.clip, music.high.clip });
        Assert.True(set.ambient && music.ambient.isPlaying);
        Assert.InRange(music.ambient.volume, 0.5f * UISettings.code.musicVolume, UISettings.code.musicVolume);
        Fight();
        music = MusicPlayer.code;
        // After a hit, 100 frames later the high source is on and louder than the low, at a
        // tension of 37–39.
        Player.code.HitTorso(new Damage(10, 0, null));
        Host.Run(100);
        Assert.True(music.high.enabled);
        Assert.True(music.high.volume > music.low.volume);
        Assert.InRange(music.highTensionInt, 37, 39);
        // With tension cleared, medium falls to 0 within 150 frames and the low source becomes the
        // louder.
        music.highTensionInt = 0;
        music.mediumTensionInt = 1;
        Host.Run(150);
        Assert.Equal(0, music.mediumTensionInt);
        Assert.True(music.low.enabled);
        Assert.True(music.low.volume > music.high.volume);
    }
}
