/*
 * Exercises the datapad and the quest flow on a launched game. The datapad key opens pages for
 * factions, quests, email, report and finances, and wages fall due and are paid from credits.
 * Tribute and truce requests are answered through the confirmation screen and then locked until a
 * cooldown passes. The single quest is accepted, tracked step by step and completed. The bound
 * keys for prisoners, quick save and quick load are checked last.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DataTests : GameTest
{
    UIData data => UIData.code;
    Faction fca => Global.code.GetFactionByIndex(FactionIndex.fca);

    /// <summary>Passes game time fast (a frame is half a second).</summary>
    void Wait(int seconds) { Host.frameTime = 0.5f; Host.Run(seconds * 2); Host.frameTime = 0.02f; }

    /// <summary>A started game on the map where the other faction has weighed its relationship,
    /// with the datapad opened by its key.</summary>
    void OpenDatapad(int relationship = 0)
    {
        Launch();
        UIDesktop.code.Skip();
        fca.relationship = relationship;
        Wait(12);
        Key(UISettings.code.keyDatapad);
        Assert.True(data.gameObject.activeSelf);
    }

    /// <summary>
    /// One label per child of holder, in child order: a QuestButton's text when the child has one,
    /// otherwise the child's own Text component.
    /// </summary>
    string[] Texts(Transform holder) => holder.Cast<Transform>().Select(t => t.GetComponent<QuestButton>() ? t.GetComponent<QuestButton>().text.text : t.GetComponent<Text>().text).ToArray();

    /// <summary>Closes the confirmation as its close button does; the datapad comes back.</summary>
    void CloseConfirmation() { UIConfirmation.code.gameObject.SetActive(false); Host.Step(); }

    [Fact]
    public void TheDatapadShowsItsPages()
    {
        OpenDatapad();
        data.Quit();
        // A corner hint is raised first, so the test can see that opening the datapad hides its
        // panel.
        UICombat.code.AddCornerHint("Hint", 0);
        Key(UISettings.code.keyDatapad);
        Assert.True(data.panelFactions.activeSelf);
        Assert.False(UICombat.code.cornerHintPanel.activeSelf);
        Assert.Equal("FCA", data.factionName.text);
        // Relationship 0 reads as Neutral; below, -55 reads as At War and 10 as Neutral.
        Assert.Equal("0(Neutral)", data.factionRelationship.text);
        Assert.Equal(new[] { "Player", "FCA" }, Texts(data.factionButtonGroup));
        // The first faction button is the player's own faction; once it is picked, paying tribute
        // is not offered.
        data.factionButtonGroup.GetChild(0).GetComponent<QuestButton>().Clicked();
        Assert.Equal("Player", data.factionName.text);
        Assert.False(data.btnPayTribute.interactable);

        data.ButtonQuests();
        Host.Step();
        Assert.True(data.panelQuests.activeSelf && !data.panelFactions.activeSelf);
        Assert.Equal(new[] { "Main Quest" }, Texts(data.questButtonGroup));
        data.questButtonGroup.GetChild(0).GetComponent<QuestButton>().Clicked();
        Host.Step();
        // Each step line is numbered and carries its progress; both steps start at 0%.
        Assert.Equal(new[] { "1.Hold 2 towns. (0% Complete)", "2.Eliminate FCA.  (0% Complete)" }, Texts(data.stepTextHolder));

        data.ButtonEmail();
        Assert.True(data.panelEmail.activeSelf && !data.panelQuests.activeSelf);
        MapAgent.code.battlesWon = 3;
        data.ButtonReport();
        Assert.True(data.panelReport.activeSelf);
        Assert.Equal("Battles Won: 3", data.battlesWon.text);
        data.ButtonFinancal();
        Assert.True(data.panelFinancial.activeSelf);
        // With nothing due, the wage shows 0 and the pay button is disabled.
        Assert.Equal("0", data.textWageDue.text);
        Assert.False(data.btnPayWage.interactable);

        // a day passes with a fed squad in the party and its wage falls due
        data.Quit();
        var merc = Utility.Instantiate(RM.code.mercSquads.items[0]).GetComponent<Squad>();
        MapAgent.code.GetComponent<Army>().AddSquad(merc.transform);
        MapAgent.code._Storage.AddItem(Utility.Instantiate(RM.code.FindPrefab("Ration", RM.code.allItems)));
        // Half-second frames speed up game time; up to 1000 of them (500 s) are allowed for the
        // wage to fall due.
        Host.frameTime = 0.5f;
        Assert.True(Host.RunUntil(() => MapAgent.code.wageDue > 0, 1000));
        Host.frameTime = 0.02f;
        int wage = merc.GetWage();
        Key(UISettings.code.keyDatapad);
        data.ButtonFinancal();
        Assert.Equal(wage.ToString(), data.textWageDue.text);
        Assert.True(data.btnPayWage.interactable);
        // Credits are short here, so paying only prompts and leaves the due amount unchanged. With
        // wage + 5 credits, the payment takes exactly the wage, leaving 5.
        data.PayWage();
        Assert.Equal("You have not enough credits", UICombat.code.prompt.text);
        Assert.Equal(wage.ToString(), data.textWageDue.text);
        MapAgent.code._Storage.credits = wage + 5;
        data.PayWage();
        Assert.Equal(5, MapAgent.code._Storage.credits);
        Assert.Equal("0", data.textWageDue.text);
        Assert.False(data.btnPayWage.interactable);

        data.Quit();
        Host.Step();
        Assert.False(data.gameObject.activeSelf);
    }

    [Fact]
    public void DemandingTributeAndTruceAreRefusedThenWaitOutTheirCooldowns()
    {
        // Starts at -50. A refused demand lowers it by 5 to -55, and the demand closes the datapad
        // while the confirmation shows.
        OpenDatapad(-50);
        Assert.True(data.btnDemandTribute.interactable && data.btnTruce.interactable);
        data.ButtonDemandTribute();
        Assert.False(data.gameObject.activeSelf);
        Assert.Equal("FCA refused to pay you any tribute. Your relationship with them decreased to -55", UIConfirmation.code.txt.text);
        CloseConfirmation();
        Assert.True(data.gameObject.activeSelf && data.panelFactions.activeSelf);
        Assert.Equal("-55(At War)", data.factionRelationship.text);
        // Once refused, the demand button stays disabled until its cooldown has passed.
        Assert.False(data.btnDemandTribute.interactable);

        data.ButtonTruce();
        Assert.Equal("FCA rejected your request to truce.", UIConfirmation.code.txt.text);
        Assert.True(fca.IsEnemyFactionToPlayer());
        CloseConfirmation();
        Assert.False(data.btnTruce.interactable);

        data.Quit();
        // at war, the militia would catch the idle party in that time
        MapAgent.code.GetComponent<Army>().immuneOfAttack = 100000;
        // Wait(100) is 200 half-second frames; by then both buttons are enabled again.
        Wait(100);
        Key(UISettings.code.keyDatapad);
        Assert.True(data.btnDemandTribute.interactable && data.btnTruce.interactable);
    }

    [Fact]
    public void TributeIsPaidWithTheCoinsOrRefusedWithoutThem()
    {
        OpenDatapad();
        data.ButtonPayTribute();
        // Below 1000 credits the tribute is refused and the relationship stays at 0.
        Assert.Equal("You need at least 1000 credits to pay a tribute!", UIConfirmation.code.txt.text);
        Assert.Equal(0, fca.relationship);
        CloseConfirmation();

        // With 1500 credits, the tribute costs 1000 (500 remain) and raises the relationship by
        // 10.
        MapAgent.code._Storage.credits = 1500;
        data.ButtonPayTribute();
        Assert.Equal("FCA accepted your tribute. Your relationship with them increased to 10", UIConfirmation.code.txt.text);
        Assert.Equal(10, fca.relationship);
        Assert.Equal(500, MapAgent.code._Storage.credits);
        CloseConfirmation();
        Assert.Equal("10(Neutral)", data.factionRelationship.text);
    }

    /// <summary>A started game whose quest is accepted.</summary>
    Quest StartQuest()
    {
        Launch();
        UIDesktop.code.Skip();
        var quest = Object.FindObjectsOfType<Quest>().Single();
        // The quest must become active within 200 steps, announced by the New Quest corner hint.
        Assert.True(Host.RunUntil(() => data.activeQuests.items.Contains(quest.transform), 200));
        Assert.Equal("New Quest", UICombat.code.cornerHintText.text);
        return quest;
    }

    /// <summary>
    /// Hands the first towns of Global's location list to the player faction; Conquer(2) after
    /// Conquer(1) covers the same first town again.
    /// </summary>
    void Conquer(int towns) { foreach (var t in Global.code.locations.items.Take(towns)) t.GetComponent<Army>().SetFaction(FactionIndex.player); }

    [Fact]
    public void AWinningQuestIsAcceptedAndCompletedAndItsResultClosed()
    {
        var quest = StartQuest();
        Conquer(2);
        // Holding two towns is enough for completion within 400 steps, and the finished quest
        // leaves the active list.
        Assert.True(Host.RunUntil(() => quest.isCompleted, 400));
        Assert.DoesNotContain(quest.transform, data.activeQuests.items);
        Assert.Equal("Quest Complete", UICombat.code.cornerHintText.text);
        Assert.True(UIGameResult.code.gameObject.activeSelf);
        UIGameResult.code.ButtonOK();
        Host.Step();
        Assert.False(UIGameResult.code.gameObject.activeSelf);
        Assert.False(Global.code.onGUI);
    }

    [Fact]
    public void AQuestCompletesOnlyWhenEveryStepIsDoneAndOnlyAWinnerShowsTheResult()
    {
        var quest = StartQuest();
        // As a non-winner the quest still completes but, as the last assertion shows, opens no
        // result screen.
        quest.isWinner = false;
        var steps = quest.GetComponentsInChildren<Step>();
        Conquer(1);
        // One of two towns held is 50% of the first step.
        Assert.Equal("Hold 2 towns. (50% Complete)", steps[0].GetDescription());
        Assert.Equal("Eliminate FCA.  (0% Complete)", steps[1].GetDescription());
        Host.Run(400);
        Assert.False(quest.isCompleted);

        Conquer(2);
        // Only after both towns do both steps report 100, and only then does the quest complete.
        Assert.Equal(100, steps[0].GetProgress());
        Assert.Equal(100, steps[1].GetProgress());
        Assert.True(Host.RunUntil(() => quest.isCompleted, 400));
        Assert.False(UIGameResult.code.gameObject.activeSelf);
    }

    [Fact]
    public void TheResultScreenReturnsToTheMainMenu()
    {
        Launch();
        UIDesktop.code.Skip();
        UIGameResult.code.gameObject.SetActive(true);
        UIGameResult.code.ButtonDesktop();
        Host.Step();
        Assert.False(UIGameResult.code.gameObject.activeSelf);
        Assert.True(UIDesktop.code.gameObject.activeSelf && UIDesktop.code.btnResume.activeSelf);
    }

    [Fact]
    public void TheBoundKeysOpenThePrisonersAndQuickSaveAndLoadWhileTheMapHasTheInput()
    {
        Launch();
        // Before the desktop menu is skipped, the datapad key opens nothing.
        Key(UISettings.code.keyDatapad);
        Assert.False(data.gameObject.activeSelf);
        UIDesktop.code.Skip();
        Host.Step();
        // With isCapture set, the prisoners key opens the screen with the propaganda button shown.
        UIPrisoners.code.isCapture = true;
        Key(UISettings.code.keyPrisoners);
        Assert.True(UIPrisoners.code.gameObject.activeSelf && UIPrisoners.code.btnPropaganda.gameObject.activeSelf);
        // A quick save while the prisoners screen is open writes no Global.txt.
        Key(UISettings.code.keyQuickSave);
        Assert.False(File.Exists(Path.Combine(saveDir, "Global.txt")));
        UIPrisoners.code.gameObject.SetActive(false);
        Host.Step();

        MapAgent.code._Storage.credits = 321;
        Key(UISettings.code.keyQuickSave);
        Assert.True(File.Exists(Path.Combine(saveDir, "Global.txt")));
        MapAgent.code._Storage.credits = 0;
        // Credits are zeroed after saving, so the quick load can be seen to restore 321.
        // MapAgent.code is checked first, so the condition does not touch a missing agent while
        // the game loads.
        Key(UISettings.code.keyQuickLoad);
        Assert.True(Host.RunUntil(() => MapAgent.code && MapAgent.code._Storage.credits == 321, 600));
    }
}
