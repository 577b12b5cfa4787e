/*
 * Covers the tactical side of the campaign: an attack opens the right map with the matching action
 * set active, squads deploy up to the leadership cap, are selected, ordered and moved through
 * their map icons and waypoints, and a piece of heavy equipment goes from preparing to deployed,
 * fires, reloads and is destroyed. Attack starts with an FCA army beside the party and waits for
 * the small map; Fight adds deployment and the start of combat. Flat and ScreenAt let positions be
 * compared on the ground and turned into mouse positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OrdersTests : GameTest
{
    /// <summary>
    /// A map counts as ready only once Logics exists and has set initiated, not merely when the
    /// scene name matches.
    /// </summary>
    static void WaitForMap(string scene) =>
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == scene && Logics.code && Logics.code.initiated, 600));

    /// <summary>
    /// Computed on each access, so it reflects squads added or removed since the last read.
    /// </summary>
    static Squad[] Party => MapAgent.code.GetComponent<Army>().squads.items.Select(s => s.GetComponent<Squad>()).ToArray();

    /// <summary>Attacks the FCA army: the skirmish map opens for deployment.</summary>
    Army Attack(int squads = 1)
    {
        var enemy = StartWithEnemy(squads);
        // ButtonAttack acts on curLocation, so the enemy is made the target first.
        MapAgent.code.curLocation = enemy.transform;
        MapAgent.code.ButtonAttack();
        WaitForMap(Scenes.SmallMap);
        return enemy;
    }

    /// <summary>Deploys every squad of the party and starts the fight with the map open.</summary>
    Squad[] Fight(int squads)
    {
        Attack(squads);
        ClickSquads(squads);
        UIStrategy.code.ButtonDeploy();
        Host.Run(100);
        return Party;
    }

    static void ClickSquads(int count)
    {
        // Each pass clicks the first SquadMemberButton found under groupSquads, and the loop's
        // increment steps a frame after every click.
        for (int i = 0; i < count; i++, Host.Step()) UIStrategy.code.groupSquads.GetComponentInChildren<SquadMemberButton>().Clicked();
    }

    /// <summary>
    /// Distance in x and z only, so terrain or icon height is ignored; for example (3,7,4) and
    /// (0,0,0) are 5 apart.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;

    /// <summary>
    /// Gives the mouse position that points at a world point through the strategy camera.
    /// </summary>
    static Vector3 ScreenAt(Vector3 world) => StrategyCamera.code.GetComponent<Camera>().WorldToScreenPoint(world);

    [Theory]
    [InlineData("large army", Scenes.LargeMap, "Skirmish")]
    [InlineData("mission", Scenes.SmallMap, "Escort")]
    [InlineData("town", "Town", "Invasion")]
    [InlineData("besieged town", "Town", "Defence")]
    public void AnAttackOpensTheMapAndSetUpOfItsTarget(string target, string scene, string action)
    {
        var enemy = StartWithEnemy();
        var town = Global.code.locations.items[0];
        // Adding 31 unassigned soldiers makes this the large army case, which is expected to open
        // Scenes.LargeMap.
        if (target == "large army")
            for (int i = 0; i < 31; i++) enemy.unassignedUnits.AddItem(Resources.Load<Transform>("Factions/FCA/Units/FCA Soldier"));
        if (target == "mission") enemy.gameObject.AddComponent<Mission>();
        // Giving the town to the player and setting its auto combat target to the enemy is
        // expected to turn the attack into a Defence on the town map.
        if (target == "besieged town")
        {
            town.GetComponent<Army>().SetFaction(FactionIndex.player);
            town.GetComponent<Army>().autoCombatTargetArmy = enemy.transform;
        }
        MapAgent.code.curLocation = target.EndsWith("town") ? town : enemy.transform;
        MapAgent.code.ButtonAttack();
        // Only the town cases ask for confirmation before the map opens.
        if (target.EndsWith("town")) UIConfirmation.code.Confirm();
        WaitForMap(scene);
        Assert.Equal(action, MapAgent.code.agentAction);
        // In the besieged case curArmy is expected to be the enemy, even though the town was the
        // chosen location.
        Assert.Equal(target == "town" ? town : enemy.transform, MapAgent.code.curArmy);
        // Exactly one of the four action sets under Logics may be active, the one named by the
        // expected action.
        foreach (var set in new[] { "Skirmish", "Invasion", "Defence", "Escort" })
            Assert.Equal(set == action, Logics.code.transform.Find(set).gameObject.activeSelf);
        Assert.True(UIStrategy.code.gameObject.activeSelf);
        Assert.NotNull(UIStrategy.code.groupSquads.GetComponentInChildren<SquadMemberButton>());
        Assert.True(Player.code);
    }

    [Fact]
    public void TheBarOfAFriendlyTownPlacesThePlayerAndClosesTheMap()
    {
        Launch();
        UIDesktop.code.Skip();
        var town = Global.code.locations.items[0];
        town.GetComponent<Army>().SetFaction(FactionIndex.player);
        MapAgent.code.curLocation = town;
        UITown.code.gameObject.SetActive(true);
        // Bar is called with the town screen open; entering is expected to close it along with the
        // strategy map and camera and put the player on the map icon.
        MapAgent.code.Bar();
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Town" && Player.code, 200));
        Host.Run(10);
        Assert.Equal("Enter", MapAgent.code.agentAction);
        Assert.False(UITown.code.gameObject.activeSelf);
        Assert.False(UIStrategy.code.gameObject.activeSelf);
        Assert.False(StrategyCamera.code.gameObject.activeSelf);
        Assert.True(Vector3.Distance(PlayerMapIcon.code.transform.position, Player.code.transform.position) < 0.01f);
        // Entering through the bar is expected to leave Logics not initiated, unlike an attack.
        Assert.False(Logics.code.initiated);
    }

    [Fact]
    public void DeployingIsCappedByLeadershipAndThePlayerStartsWhereTheIconIsDragged()
    {
        var enemy = Attack(8);
        // The party has eight squads against a cap of 15; after eight clicks only seven are
        // deployed with 14 of 15 shown, so the eighth is refused with the leadership prompt.
        Assert.Equal(15, MapAgent.code.GetDeploymentCap());
        ClickSquads(8);
        Assert.Equal(7, Party.Count(s => s.deployed));
        Assert.Equal("Increase Leadership skill to deploy more squads", UICombat.code.prompt.text);
        Assert.True(UICombat.code.promptPanel.activeSelf);
        Assert.Equal("Units Deployed 14/15", UIStrategy.code.squadDeployedText.text);

        var zone = DeploymentZone.code.transform.position;
        // The press is over a point inside the zone and the mouse then moves 200 units off; after
        // the click the icon is expected back at the first point, with the player exactly on it.
        Input.mousePosition = ScreenAt(zone + new Vector3(30, 0, 10));
        PlayerMapIcon.code.OnMouseDown();
        Host.Run(3);
        Input.mousePosition = ScreenAt(zone + new Vector3(0, 0, 200));
        Host.Run(3);
        Key(KeyCode.Mouse0);
        var at = PlayerMapIcon.code.transform.position;
        Assert.True(Flat(at, zone + new Vector3(30, 0, 10)) < 0.5f, at.ToString());
        Assert.Equal(at, Player.code.transform.position);

        UIStrategy.code.ButtonDeploy();
        Host.Run(60);
        Assert.True(UIStrategy.code.combatStarted);
        Assert.Equal(7, Party.Count(s => s.inCombat));
        Assert.Contains(enemy.squads.items, s => s.GetComponent<Squad>().inCombat);
        // After combat starts the player must still stand where the icon was left.
        Assert.True(Flat(at, Player.code.transform.position) < 0.5f);
    }

    [Fact]
    public void OrdersChangeWhatTheSelectedSquadDoes()
    {
        var squads = Fight(2);
        Squad a = squads[0], b = squads[1];
        // closed with Escape, the map and its orders come back with the map key
        Key(KeyCode.Escape);
        Assert.False(UIStrategy.code.gameObject.activeSelf);
        Key(UISettings.code.keyMap);
        Assert.True(UIStrategy.code.gameObject.activeSelf);
        Key(KeyCode.F1);
        Assert.True(a.selected && !b.selected);
        // Charge, cease fire and follow me are expected to hold together on the selected squad
        // only, with its info icons shown after the frames run.
        UIStrategy.code.ButtonCharge();
        UIStrategy.code.ButtonCeaseFire();
        UIStrategy.code.ButtonFollowMe();
        Assert.True(a.onCharge && a.ceasefire && a.followMe);
        Host.Run(200);
        // Following the player, the squad's single waypoint is the player's follow point for its
        // index; squadIndex is one-based here, hence the minus one.
        Assert.Equal(new[] { Player.code.followMePoints[a.squadIndex - 1] }, a.waypoints.items);
        Assert.True(a.squadInfo.iconCharge.activeSelf && a.squadInfo.iconCeaseFire.activeSelf && a.squadInfo.iconFollowMe.activeSelf);
        Assert.False(b.onCharge || b.ceasefire || b.followMe);
        // Clearing orders empties the waypoints; pressing follow me, caution and open fire
        // afterwards is expected to leave none of the three orders on.
        UIStrategy.code.ButtonClearOrders();
        Assert.Empty(a.waypoints.items);
        UIStrategy.code.ButtonFollowMe();
        UIStrategy.code.ButtonCaution();
        UIStrategy.code.ButtonOpenFire();
        Assert.False(a.followMe || a.onCharge || a.ceasefire);
        UIStrategy.code.ButtonGetDown();
        Assert.Equal(50, a.alertLevel);
        Assert.Equal("danger", a.situation);

        // A retreating squad loses its selection and, once out of combat, its deployment and map
        // icon; its button returns to groupSquads while b fights on.
        UIStrategy.code.ButtonRetreat();
        Assert.True(a.retreating && !a.selected);
        Assert.True(Host.RunUntil(() => !a.inCombat, 1000));
        Assert.False(a.deployed || a.mapIcon);
        Assert.True(b.inCombat);
        Assert.Contains(UIStrategy.code.groupSquads.GetComponentsInChildren<SquadMemberButton>(), x => x.squad == a.transform);
        // The map key also closes an open map.
        Key(UISettings.code.keyMap);
        Assert.False(UIStrategy.code.gameObject.activeSelf);
    }

    [Fact]
    public void SquadsAreSelectedByKeysInfoPanelMapIconAndBox()
    {
        var squads = Fight(2);
        Squad a = squads[0], b = squads[1];
        // Shift held while pressing F2 adds to the selection instead of replacing it; the right
        // mouse button then clears every selection and hides the command panel.
        Key(KeyCode.F1);
        Input.Press(KeyCode.LeftShift);
        Key(KeyCode.F2);
        Input.Release(KeyCode.LeftShift);
        Assert.True(a.selected && b.selected);
        Key(KeyCode.Mouse1);
        Assert.False(a.selected || b.selected);
        Assert.False(UIStrategy.code.commandPanel.activeSelf);

        // After selecting a through its info panel, clicking b's map icon leaves only b selected
        // and opens the command panel.
        a.squadInfo.Select();
        Host.Run(30);
        Input.mousePosition = ScreenAt(b.mapIcon.position);
        Host.Step();
        Key(KeyCode.Mouse0);
        Assert.True(b.selected && !a.selected);
        Assert.True(UIStrategy.code.commandPanel.activeSelf);

        // The box runs from 30 pixels beyond the lower-left of both icons to 30 beyond their
        // upper-right; isSelecting must be true mid-drag, and releasing selects both squads.
        Vector3 pa = ScreenAt(a.mapIcon.position), pb = ScreenAt(b.mapIcon.position);
        Input.mousePosition = Vector3.Min(pa, pb) - new Vector3(30, 30, 0);
        Host.Run(20);
        Input.Press(KeyCode.Mouse0);
        Host.Step();
        Input.mousePosition = Vector3.Max(pa, pb) + new Vector3(30, 30, 0);
        Host.Step();
        Assert.True(UIStrategy.code.isSelecting);
        Input.Release(KeyCode.Mouse0);
        Host.Step();
        Assert.True(a.selected && b.selected);
    }

    [Fact]
    public void MapIconsMoveSquadsAndWaypoints()
    {
        Attack(2);
        ClickSquads(2);
        // Clicking squads only places them before combat, and the last one clicked is expected to
        // stay selected.
        Host.Run(60);
        Squad a = Party[0], b = Party[1];
        Assert.True(b.selected);
        var zone = DeploymentZone.code.transform.position;
        // Pressing on b's icon, moving and releasing drags the squad itself, and its icon ends on
        // the same spot.
        Input.mousePosition = ScreenAt(b.mapIcon.position);
        Host.Step();
        Input.Press(KeyCode.Mouse0);
        Host.Step();
        Input.mousePosition = ScreenAt(zone + new Vector3(25, 0, -25));
        Host.Step();
        Input.Release(KeyCode.Mouse0);
        Host.Step();
        Assert.True(Flat(b.transform.position, zone + new Vector3(25, 0, -25)) < 0.5f);
        Assert.Equal(b.transform.position, b.mapIcon.position);

        Key(KeyCode.F1);
        // Delete on a selected squad before combat withdraws it from deployment and removes its
        // icon.
        Key(KeyCode.Delete);
        Assert.False(a.deployed);
        Assert.False(a.mapIcon);
        UIStrategy.code.ButtonDeploy();
        Host.Run(60);
        Assert.True(b.inCombat && b.selected);

        var ground = zone + new Vector3(0, 0, 100);
        Input.mousePosition = ScreenAt(ground);
        // Two clicks on open ground leave exactly one waypoint; it can be picked up by its own
        // mouse down and dropped 40 units east, and Delete removes and destroys it without ending
        // b's combat.
        Key(KeyCode.Mouse0);
        Key(KeyCode.Mouse0);
        var waypoint = Assert.Single(b.waypoints.items).GetComponent<SquadMapDestinationIcon>();
        Assert.True(Flat(waypoint.transform.position, ground) < 0.5f);
        waypoint.OnMouseDown();
        Input.mousePosition = ScreenAt(ground + new Vector3(40, 0, 0));
        Host.Step();
        Key(KeyCode.Mouse0);
        Assert.True(Flat(waypoint.transform.position, ground + new Vector3(40, 0, 0)) < 0.5f);
        Key(KeyCode.Delete);
        Assert.Empty(b.waypoints.items);
        Assert.False(waypoint);
        Assert.True(b.inCombat);
    }

    [Fact]
    public void HeavyEquipmentIsDeployedFiredAndLost()
    {
        var enemy = StartWithEnemy();
        MapAgent.code.AddItem(Utility.Instantiate(RM.code.heavyEquipments[0]), "he1", true);
        MapAgent.code.AddItem(Utility.Instantiate(RM.code.heavyEquipmentAmmos[0]), "hea1", true);
        MapAgent.code.AddItem(Utility.Instantiate(RM.code.heavyEquipmentAmmos[0]), "hea2", true);
        MapAgent.code.curLocation = enemy.transform;
        MapAgent.code.ButtonAttack();
        WaitForMap(Scenes.SmallMap);
        Host.Run(60);
        var mortar = MapAgent.code.he1.GetComponent<HeavyEquipment>();
        var button = UIStrategy.code.abilityButtonGroup.GetComponentInChildren<AbilityButton>();
        // The button starts out preparing; clicking it then must not select the mortar, and it
        // turns deployable later.
        Assert.StartsWith("Preparing(", button.stats.text);
        button.Click();
        Assert.False(mortar.selected);
        Assert.True(Host.RunUntil(() => button.stats.text == "Deployable", 200));

        var ground = DeploymentZone.code.transform.position + new Vector3(10, 0, 0);
        // Clicking the deployable button with the mouse over ground selects the mortar and shows
        // its icon there; a right click cancels and destroys that icon, and a second click then a
        // left click places the deployed model.
        Input.mousePosition = ScreenAt(ground);
        button.Click();
        Host.Run(2);
        var icon = mortar.mapIcon;
        Assert.True(mortar.selected && Flat(icon.position, ground) < 0.5f);
        Key(KeyCode.Mouse1);
        Assert.False(mortar.selected || icon);
        button.Click();
        Host.Step();
        Key(KeyCode.Mouse0);
        Assert.True(Flat(mortar.deployedModel.position, ground) < 0.5f);
        Assert.Contains(mortar.transform, Global.code.deployedEquipments.items);
        Assert.True(Host.RunUntil(() => button.stats.text == "Can Fire", 100));

        // Firing goes through the icon's mouse up and then a click; the blast is expected where
        // the mouse was at mouse up, not at the click 400 units away.
        var target = ground + new Vector3(0, 0, 120);
        Input.mousePosition = ScreenAt(target);
        mortar.mapIcon.GetComponent<EquipmentMapIcon>().OnMouseUp();
        Host.Run(2);
        Input.mousePosition = ScreenAt(ground + new Vector3(0, 0, 400));
        Key(KeyCode.Mouse0);
        Assert.Single(Object.FindObjectsOfType<AudioSource>(), s => s.name.StartsWith("Mortar Blast") && Flat(s.transform.position, target) < 0.5f);
        Host.Step();
        // Of the two shells added as hea1 and hea2, one remains after the shot, and the cooldown
        // restarts at maxCD.
        Assert.Equal(1, MapAgent.code.GetMiscItemCount("Mortar Shell"));
        Assert.Equal(mortar.maxCD, mortar.cd);
        Assert.True(Host.RunUntil(() => button.stats.text.StartsWith("Reloading("), 100));
        Assert.True(Host.RunUntil(() => button.stats.text == "Can Fire", 300));

        // Escape leaves the map so the fight runs until the enemy squad has units to aim at.
        Key(KeyCode.Escape);
        var enemySquad = enemy.squads.items[0].GetComponent<Squad>();
        Assert.True(Host.RunUntil(() => enemySquad.units.items.Length > 0, 600));
        var shooter = enemySquad.units.items[0];

        // a shell that lands beside a soldier wounds him
        shooter.position = target + new Vector3(3, 0, 0);
        float health = shooter.GetComponent<Health>().health.cur;
        // The map key reopens the map, and the second shot aims at the first target, three units
        // from the soldier.
        Key(UISettings.code.keyMap);
        mortar.mapIcon.GetComponent<EquipmentMapIcon>().OnMouseUp();
        Host.Run(2);
        Input.mousePosition = ScreenAt(target);
        Key(KeyCode.Mouse0);
        Assert.True(shooter.GetComponent<Health>().health.cur < health);
        // a blast that no one owns, credited to the shell itself, destroys it as well
        mortar.deployedModel.GetComponent<Health>().TakeDamage(new Damage(500, 0, new GameObject("Stray Shell").transform));
        // Once the model is destroyed the party's he1 slot is empty, the equipment is tagged D and
        // no ability button remains.
        Host.Step();
        Assert.Null(MapAgent.code.he1);
        Assert.Equal("D", mortar.tag);
        Assert.Empty(UIStrategy.code.abilityButtonGroup.GetComponentsInChildren<AbilityButton>());
    }
}
