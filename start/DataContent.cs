// The datapad's and the quests' content: one winning quest, active from the start, whose steps
// are to hold the world's two towns and to eliminate the other faction; and the
// roll hint that a change of coins or relationship shows.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void DataContent(Transform core)
    {
        var quest = Obj("Main Quest", core, typeof(Quest)).GetComponent<Quest>();
        quest.questName = "Main Quest";
        quest.isActive = true;
        quest.isWinner = true;
        Obj("Hold two towns", quest.transform, typeof(Step), typeof(ConquerTerritory)).GetComponent<ConquerTerritory>().captureNumbers = 2;
        Obj("Eliminate FCA", quest.transform, typeof(Step), typeof(EliminateFaction)).GetComponent<EliminateFaction>()
            .factions.AddItem(core.Find("Factions/FCA"));
    }

    public static partial class Prefabs
    {
        static partial void DataPrefabs(RM rm)
        {
            // A roll hint's first child is its icon.
            Host.Build(() =>
            {
                var hint = Obj("Roll Hint Text", null, typeof(Text), typeof(RollHintText));
                Obj("Icon", hint.transform, typeof(RawImage));
                rm.rollHintText = Host.MakeAsset(hint).transform;
            });
        }
    }
}
