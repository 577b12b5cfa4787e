/*
 * Shows the end-of-combat result panel. Each outcome method writes a title and description in
 * English or Chinese, records an outcome string in MapAgent.code.result and chooses which buttons
 * to show. It then calls ShowResult, which reveals the panel, counts each side's losses and takes
 * both armies out of combat. When the player is injured, PlayerDie can offer to keep fighting
 * without them; that runs an auto-combat coroutine and sends the result to the matching win or
 * loss method by agentAction. autocombatCounts is reset whenever the panel is enabled and feeds
 * GetCanLeave.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class UIResult : MonoBehaviour {
  [System.NonSerialized]
  static public UIResult code;
  //UI
  public Text desc;
  public Text playerKill;
  public Text kiaPlayer;
  public Text kiaEnemy;
  public Text morale;
  public Text renown;
  public Text exp;
  public Text title;
  public GameObject btnContinue;
  public GameObject btnEngageWithoutYou;
  /// <summary>
  /// Auto-combat rounds run since the panel was last enabled; any nonzero value makes GetCanLeave
  /// return true.
  /// </summary>
  public int autocombatCounts;

  //--- core functions
  public virtual void Awake () {
    // Only the first instance registers and hides itself; later instances leave the shared
    // reference unchanged.
    if (!code) {
      code = this;
      Initiate();
    }
  }

  public virtual void Initiate () {
    // The panel stays hidden until an outcome method reaches ShowResult.
    gameObject.SetActive(false);
  }

  public virtual void OnEnable() {
    // Each showing of the panel starts with no auto-combat rounds counted.
    autocombatCounts = 0;
    if (RM.code) Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
  }
 
  public virtual void ShowResult() {
    // In a town there is no army against the party (curArmy is unset), so no enemy losses.
    var mA = MapAgent.code.curArmy ? MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army : null;
    var ptArmy = MapAgent.code.GetComponent(typeof(Army)) as Army;
    gameObject.SetActive(true);
    Logics.code.CancelCheckCombat();
    int playerKia = 0;
    int enemyKia = 0;

    playerKill.text = MapAgent.code.playerKills.ToString();
    
    // Losses are units at combat start minus units left; for example, 12 at start and 4 left gives
    // 8 killed.
    if (mA) enemyKia = mA.combatStartUnitsCount - mA.GetUnitsLeft();
    playerKia = ptArmy.combatStartUnitsCount - ptArmy.GetUnitsLeft();

    kiaEnemy.text = enemyKia.ToString();
    kiaPlayer.text = playerKia.ToString();

    (MapAgent.code.GetComponent(typeof(Army)) as Army).ExitCombat();
    if (mA) mA.ExitCombat();
  }

  public virtual void WinInvasion(){
		// Any language value other than 0 or 1 leaves the title and description as they were from
		// the last showing.
		if(UISettings.code.language == 0) {
      title.text = "Territory Liberated";
      // Reads curArmy with no check, so this outcome needs an enemy army to be set.
      desc.text = "You have defeated the enemy defences and liberated " + (MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army).GetName();
    } else if(UISettings.code.language == 1) {
      title.text = "解放领土";
      desc.text = "你的部队击溃了敌方守军并解放了" + (MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army).GetName();
    }
    MapAgent.code.result = "WinInvasion";
    ResetButtons();
    btnContinue.SetActive(true);
    // The victory sound plays here and in WinSkirmish and WinMission, but not in WinDefence.
    RM.code.aud.PlayOneShot(RM.code.sndUra);
    ShowResult();
  }

  public virtual void LostInvasion(){
    if(UISettings.code.language == 0) {
      title.text = "Siege Failed";
      desc.text = "Your army failed to attack " + (MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army).GetName();
    } else if(UISettings.code.language == 1) {
      title.text = "攻城失败";
      desc.text = "你的部队在攻击" + (MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army).GetName() + "的战斗中被击败。";
    }
    MapAgent.code.result = "LostInvasion";
    ResetButtons();
    btnContinue.SetActive(true);
    ShowResult();
  }

  public virtual void WinDefence(){
		if(UISettings.code.language == 0) {
      title.text = "Successful Defence";
      desc.text = "You protected your territory. Enemies are retreating.";
    } else if(UISettings.code.language == 1) {
      title.text = "防守胜利";
      // Only the Chinese text names the defended place, taken from the Army on curLocation.
      desc.text = "你成功地抵御了侵略者。 保护了" + (MapAgent.code.curLocation.GetComponent(typeof(Army)) as Army).GetName();
    }
    MapAgent.code.result = "WinDefence";
    ResetButtons();
    btnContinue.SetActive(true);
    ShowResult();
  }

  public virtual void LostDefence(){
		if(UISettings.code.language == 0) {
      title.text = "Territory Lost";
      // Names both the capturing army (curArmy) and the lost location (curLocation), so both must
      // be set.
      desc.text =(MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army).GetName() + " has took control of " + (MapAgent.code.curLocation.GetComponent(typeof(Army)) as Army).GetName() + ". Your forces are driven out of the area.";
    } else if(UISettings.code.language == 1) {
      title.text = "领地失守";
      desc.text = (MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army).GetName() + " 攻占了你的城镇 " + (MapAgent.code.curLocation.GetComponent(typeof(Army)) as Army).GetName() + "。 你的势力被驱逐出境。"
      ;
    }
    MapAgent.code.result = "LostDefence";
    ResetButtons();
    btnContinue.SetActive(true);
    ShowResult();
  }

  public virtual void WinSkirmish(){ 
		if(UISettings.code.language == 0) {
      title.text = "Victory";
      desc.text = "You are victorious! You have crushed " + (MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army).GetName() + ". Their troops are either killed or missing.";
    } else if(UISettings.code.language == 1) {
      title.text = "战斗胜利！";
      desc.text = "我们胜利了! 你的部队击溃了 " + (MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army).GetName() + "。 敌方战斗人员非死即伤。";
    }
    MapAgent.code.result = "WinSkirmish";
    ResetButtons();
		RM.code.aud.PlayOneShot(RM.code.sndUra);
    btnContinue.SetActive(true);
    ShowResult();
  }

  public virtual void LostSkirmish(){
		if(UISettings.code.language == 0) {
      title.text = "Lost Skirmish";
      desc.text = "Your army is defeated in this battle and you are badly injured.";
    } else if(UISettings.code.language == 1) {
      title.text = "战败";
      desc.text = "你地部队战败。你在战斗中身负重伤。";
    }
    MapAgent.code.result = "LostSkirmish";
    ResetButtons();
    btnContinue.SetActive(true);
    ShowResult();
  }

  /// <summary>
  /// Mission texts are English only, whatever the language setting.
  /// </summary>
  public virtual void WinMission(){
    MapAgent.code.result = "WinMission";
    RM.code.aud.PlayOneShot(RM.code.sndUra);
    title.text = "Mission Complete";
    desc.text = "You have completed this mission.";
    ResetButtons();
    btnContinue.SetActive(true);
    ShowResult();
  }

  public virtual void LoseMission(){
    MapAgent.code.result = "LoseMission";
    title.text = "Mission Failed";
    desc.text = "You have failed this mission.";
    ResetButtons();
    btnContinue.SetActive(true);
    ShowResult();
  }

  public virtual void PlayerDie(){
    MapAgent.code.result = "PlayerDie";
    // During an Escort, the player's injury becomes a mission failure, and LoseMission overwrites
    // result with "LoseMission".
    if(MapAgent.code.agentAction != "Escort") {
      ResetButtons();
      // More than one unit left means there are troops besides the player to fight on, if there is
      // an army to fight (none in a town). Otherwise only Continue is offered.
      if((MapAgent.code.GetComponent(typeof(Army)) as Army).GetUnitsLeft() > 1 && MapAgent.code.curArmy){
        btnEngageWithoutYou.gameObject.SetActive(true);
        // If leaving is allowed, Continue is offered beside fighting on; otherwise only fighting
        // on without the player is offered, so the battle cannot simply be left.
        if(GetCanLeave()){
          btnContinue.SetActive(true);
          if(UISettings.code.language == 0) {
            title.text = "Injured";
            desc.text = "You are injured during the combat. Your remaining troops retreated to safety.";
          } else if(UISettings.code.language == 1) {
            title.text = "负伤";
            desc.text = "你在战斗中负伤无法继续作战。你的部队撤退到了安全地点。";
          }
        } else{
          btnContinue.SetActive(false);
          if(UISettings.code.language == 0) {
            title.text = "Injured";
            desc.text = "You are injured during the combat. Your men covered you and kept firing back at enemies while retreating to safety.";
          } else if(UISettings.code.language == 1) {
            title.text = "负伤";
            desc.text = "你在战斗中负伤无法继续作战。你的部队掩护你撤退但是敌军已经将你们包围。";
          }
        }
      } else {
        btnEngageWithoutYou.gameObject.SetActive(false);
        btnContinue.SetActive(true);
				if(UISettings.code.language == 0) {
          title.text = "Injured";
          desc.text = "You are injured during the combat.";
        } else if(UISettings.code.language == 1) {
          title.text = "负伤";
          desc.text = "你在战斗中负伤无法继续作战。";
        }
      }
      ShowResult();
    } else LoseMission();
  }
  public virtual void EngageWithoutYou(){
    StartCoroutine(DoEngageWithoutYou());
  }

  public virtual System.Collections.IEnumerator DoEngageWithoutYou(){
    (MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army).AutoCombat((MapAgent.code.GetComponent(typeof(Army)) as Army));
    ResetButtons();
    autocombatCounts++;
    // Wait one frame before reading how many enemy units remain.
    yield return null;
    // The win and loss methods reset the buttons and turn Continue back on themselves. The
    // explicit SetActive calls matter when agentAction is none of the three: then only Continue
    // shows and the earlier text stays.
    if((MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army).GetUnitsLeft() <= 0){ //If attack succeed
      if(MapAgent.code.agentAction == "Invasion") WinInvasion();
      else if(MapAgent.code.agentAction == "Defence") WinDefence();
      else if(MapAgent.code.agentAction == "Skirmish") WinSkirmish();
      btnContinue.SetActive(true);
    } else{ //If attack failed
      btnContinue.SetActive(true);   
      if(MapAgent.code.agentAction == "Invasion") LostInvasion();
      else if(MapAgent.code.agentAction == "Defence") LostDefence();
      else if(MapAgent.code.agentAction == "Skirmish") LostSkirmish();
    }
  }

  public virtual System.Collections.IEnumerator ContinueShowResult(){
    // Waits one frame before revealing the panel and reading losses.
    yield return null;
    ShowResult();
  }

  public virtual bool GetCanLeave() {
    // True when the player's strength is at least twice the enemy's (for example, 300 against 120
    // gives 2.5), when five or fewer player units remain, or after any auto-combat round. The 1.0f
    // factor forces float division.
    if ((MapAgent.code.GetComponent(typeof(Army)) as Army).GetStrength() * 1.0f / (MapAgent.code.curArmy.GetComponent(typeof(Army)) as Army).GetStrength() * 1.0f >= 2 || (MapAgent.code.GetComponent(typeof(Army)) as Army).GetUnitsLeft() <= 5 || autocombatCounts >= 1) { //If you left the battlefield before
      return true;
    }
    return false;
  }

  public virtual void ResetButtons(){
    // Both buttons are hidden first; each outcome then turns on only the ones it needs.
    btnContinue.gameObject.SetActive(false);
    btnEngageWithoutYou.gameObject.SetActive(false);
  }

  //------------------------------
  // FLOW
  //------------------------------
  public virtual void Main () {
  }
}
