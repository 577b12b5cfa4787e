/*
 * Checks campaign-wide state reached through Global.code: faction lookup by index, the pause an
 * open screen puts on a town's clock, night following Sky.code.hour, the daily tax tick, and a
 * full save and load round trip. Each test calls Launch from GameTest first, and most then call
 * UIDesktop.code.Skip to leave the main menu so the map runs. Time only moves through Host.Step,
 * Host.Run and Host.RunUntil, so each value is read after a known number of frames.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GlobalTests : GameTest
{
    [Fact]
    public void FactionsAreFoundByTheirIndex()
    {
        Launch();
        Assert.Equal("Player", Global.code.GetFactionByIndex(FactionIndex.player).name);
        Assert.Equal("FCA", Global.code.GetFactionByIndex(FactionIndex.fca).name);
        // FactionIndex.none has no faction, so the lookup is expected to give null rather than a
        // faction.
        Assert.Null(Global.code.GetFactionByIndex(FactionIndex.none));
    }

    [Fact]
    public void AnOpenScreenPausesTheMapAndTheClock()
    {
        Launch();
        var town = Global.code.locations.items[0].GetComponent<Location>();
        // Right after Launch the main menu is up, and it counts as an open screen; Skip plus one
        // step must clear onGUI before the clock is sampled.
        Assert.True(Global.code.onGUI);
        UIDesktop.code.Skip();
        Host.Step();
        Assert.False(Global.code.onGUI);
        // The first sample shows the clock advancing with no screen open, so the later equality
        // after the party panel opens shows a pause and not a clock that never ran.
        int time = town.time;
        Host.Run(60);
        Assert.True(town.time > time);

        // Activating the party panel's GameObject directly, without any button, is enough for
        // onGUI to turn on after one step.
        UIParty.code.gameObject.SetActive(true);
        Host.Step();
        Assert.True(Global.code.onGUI);
        time = town.time;
        Host.Run(60);
        Assert.Equal(time, town.time);
    }

    [Fact]
    public void NightFollowsTheHourOfTheSky()
    {
        Launch();
        // Each hour change needs one Host.Step before Global reflects it; hour 22 is expected to
        // count as night with the sun below half, hour 12 as day at full intensity.
        Sky.code.hour = 22;
        Host.Step();
        Assert.True(Global.code.atNight);
        Assert.True(Global.code.sunLight.intensity < 0.5f);
        Sky.code.hour = 12;
        Host.Step();
        Assert.False(Global.code.atNight);
        Assert.Equal(1, Global.code.sunLight.intensity);
    }

    [Fact]
    public void ADayEndsEveryThreeHundredTicksOfTheClock()
    {
        Launch();
        UIDesktop.code.Skip();
        // A large immunity keeps the party from being attacked while hundreds of frames run, so no
        // fight interrupts the clock.
        MapAgent.code.GetComponent<Army>().immuneOfAttack = 100000;
        var town = Global.code.locations.items[0].GetComponent<Location>();
        // The tax checks run on a town the player owns.
        town.GetComponent<Army>().SetFaction(FactionIndex.player);
        // Longer frames move the clock further per step, keeping a full day inside the frame
        // limits of the waits below.
        Host.frameTime = 0.25f;
        Host.RunUntil(() => town.time >= 5, 400);
        Assert.Equal(0, town.tax);
        // The recruit array is kept from before the day ends; the last assertion expects the day's
        // end to replace it so its first squad is gone.
        var recruits = town.recruitableSquads.items;
        Assert.True(Host.RunUntil(() => town.tax > 0, 2000));
        // Tax equal to taxperday shows one day was paid, and time below 5 shows the clock wrapped
        // back when the day ended.
        Assert.Equal(town.taxperday, town.tax);
        Assert.True(town.time < 5);
        Assert.DoesNotContain(recruits[0], town.recruitableSquads.items);
    }

    [Fact]
    public void ASavedCampaignComesBackIntoAFreshWorld()
    {
        Launch();
        UIDesktop.code.Skip();
        Host.Run(120);
        var agent = MapAgent.code;
        // Every value set from here to the save is read back after loading, covering the agent,
        // its gear and storage, a squad and its unit, a faction, a town and the sky.
        agent.GetComponent<Storage>().credits = 1234;
        agent.trading = 3;
        agent.battlesWon = 2;
        agent.transform.position = new Vector3(520, 0, 480);
        agent.gen.characterName = "Hero";
        agent.gen.level = 4;
        // After loading, the test checks both the rifle's name and that a child named Scope is
        // present under it.
        agent.gen.AddItem(Utility.Instantiate(RM.code.FindPrefab("Assault Rifle", RM.code.allItems)), "rifle", true);
        agent.GetComponent<Storage>().AddItem(Utility.Instantiate(RM.code.FindPrefab("Medkit", RM.code.allItems)));
        var squad = Utility.Instantiate(RM.code.mercSquads.items[0]);
        agent.GetComponent<Army>().AddSquad(squad);
        squad.GetComponent<Squad>().SetName("Alpha");
        // More frames run before originalUnits[0] is renamed, giving the newly added squad time in
        // play first.
        Host.Run(120);
        squad.GetComponent<Squad>().originalUnits[0].GetComponent<NPCGen>().characterName = "Scout";
        var fca = Global.code.GetFactionByIndex(FactionIndex.fca);
        fca.wealth = 777;
        fca.relationship = -20;
        var town = Global.code.locations.items[0].GetComponent<Location>();
        town.loyalty = 55;
        Sky.code.day = 9;

        // Global.txt lands in saveDir because GameTest points persistentDataPath there.
        Global.code.SaveGame();
        Assert.True(File.Exists(Path.Combine(saveDir, "Global.txt")));
        Global.code.LoadGame();
        // Loading builds a fresh world, so the wait requires a MapAgent other than the one
        // captured before and the main menu closed.
        Assert.True(Host.RunUntil(() => MapAgent.code && MapAgent.code != agent && !UIDesktop.code.gameObject.activeSelf, 600));
        Host.Run(10);

        // The old agent reference belongs to the discarded world, so every check below reads the
        // newly loaded MapAgent.code.
        agent = MapAgent.code;
        Assert.Equal(1234, agent.GetComponent<Storage>().credits);
        Assert.Equal(3, agent.trading);
        Assert.Equal(2, agent.battlesWon);
        Assert.Equal(new Vector3(520, 0, 480), agent.transform.position);
        Assert.Equal("Hero", agent.gen.characterName);
        Assert.Equal(4, agent.gen.level);
        Assert.Equal("Assault Rifle", agent.gen.rifle.name);
        Assert.True(agent.gen.rifle.Find("Scope"));
        Assert.Equal("Medkit", agent.GetComponent<Storage>().items.items.Single().name);
        var loaded = agent.GetComponent<Army>().squads.items.Single().GetComponent<Squad>();
        Assert.Equal("Alpha", loaded.GetName());
        Assert.Equal("Scout", loaded.originalUnits[0].GetComponent<NPCGen>().characterName);
        Assert.Equal(777, Global.code.GetFactionByIndex(FactionIndex.fca).wealth);
        Assert.Equal(-20, Global.code.GetFactionByIndex(FactionIndex.fca).relationship);
        Assert.Equal(55, Global.code.locations.items[0].GetComponent<Location>().loyalty);
        Assert.Equal(9, Sky.code.day);
        // Loading straight into the campaign leaves neither the main menu nor the game mode screen
        // open.
        Assert.False(UIDesktop.code.gameObject.activeSelf);
        Assert.False(UIGameMode.code.gameObject.activeSelf);
    }
}
