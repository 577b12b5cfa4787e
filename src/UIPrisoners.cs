/*
 * Drives the prisoner-handling screen, where the player picks a prisoner, picks an action, then
 * confirms it to roll for the outcome. Start registers a single shared instance and hides the
 * panel one frame later. Each OnEnable resets the selection and rebuilds the prisoner list through
 * RefreshSquad. ButtonSelectPrisoner stores the chosen prisoner in gen, and ButtonOptions stores
 * the chosen action in curButton. ButtonConfirm reads both and changes the prisoner's will,
 * attempts, the army lists, or karma and reputation. It then calls RefreshSquad again, which
 * re-selects gen if it survived.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class UIPrisoners : MonoBehaviour
{

	/// <summary>
	/// Shared instance set by the first Start call; other scripts reach the panel through it.
	/// </summary>
	[System.NonSerialized]
    public static UIPrisoners code;

	/// <summary>
	/// Parent of the generated prisoner buttons; RefreshSquad destroys and refills its children.
	/// </summary>
	public Transform groupSquads;
	/// <summary>
	/// Currently selected prisoner. It is null when nothing is selected, or after the prisoner
	/// joins, is executed or is released.
	/// </summary>
	public NPCGen gen;
	public Transform squadButtonPref;
    public Transform[] agentLocators;
    public CommonArray agents;

    public Button btnPersuade, btnPropaganda, btnThreaten, btnTorture, btnBribe, btnExecute, btnRelease, btnConfirm, btnImprison;

    public Text txtDesc;
    public Transform complianceBar;
    public Text complianceText;
    public Text txtExp, txtHealth, txtAttack, txtSpeed, txtSquadName, txtMoney, txtAttempts;

	/// <summary>
	/// Whole-number bribe amount set through SetMoney and spent by the bribe action.
	/// </summary>
	public int money=0;

	public GameObject moneyGroup;
	public Slider moneySlider;

    /// <summary>
    /// Action button last chosen in ButtonOptions; ButtonConfirm branches on its name.
    /// </summary>
    public Transform curButton;

    /// <summary>
    /// Switches between two modes. True lists Global.code.surrenderedUnits and offers imprison;
    /// false lists the army's prisoners and offers the full set of persuasion actions.
    /// </summary>
    public bool isCapture = false;

	public virtual void Start()
	{
		// Only the first instance to start registers itself; later instances never run Initiate.
		if(!code)
		{
			code = this;
			StartCoroutine(Initiate());
		}
	}

	public virtual IEnumerator  Initiate (){
		// Waiting one frame lets other objects' Start and Awake run while the panel is still
		// active, before it is hidden.
		yield return null;
		gameObject.SetActive(false);
	}

    public virtual void OnEnable()
    {
        // Without Global.code the panel keeps its previous state; no buttons or lists are
        // refreshed.
        if (Global.code)
        {
			if(UICombat.code) UICombat.code.HidePanels();
            if (RM.code) Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
            // In capture mode only persuade, execute, release, imprison and confirm are shown; in
            // prisoner mode every action except imprison is shown.
            if (isCapture)
            {
                btnPersuade.gameObject.SetActive(true);
                btnPropaganda.gameObject.SetActive(false);
                btnThreaten.gameObject.SetActive(false);
                btnTorture.gameObject.SetActive(false);
                btnBribe.gameObject.SetActive(false);
                btnExecute.gameObject.SetActive(true);
                btnRelease.gameObject.SetActive(true);
                btnImprison.gameObject.SetActive(true);
                btnConfirm.gameObject.SetActive(true);
            }
            else
            {
                btnPersuade.gameObject.SetActive(true);
                btnPropaganda.gameObject.SetActive(true);
                btnThreaten.gameObject.SetActive(true);
                btnTorture.gameObject.SetActive(true);
                btnBribe.gameObject.SetActive(true);
                btnExecute.gameObject.SetActive(true);
                btnRelease.gameObject.SetActive(true);
                btnImprison.gameObject.SetActive(false);
                btnConfirm.gameObject.SetActive(true);
            }
			
			// gen is cleared before RefreshSquad, so opening the panel never re-selects a prisoner
			// from an earlier visit.
			gen = null;
			SetMoney(0.0f);
			txtDesc.text = string.Empty;
			// Confirm stays disabled until ButtonOptions picks an action.
			btnConfirm.interactable = false;
			RefreshSquad();

            // Language 0 gives English and 1 gives Chinese; any other value keeps the empty text
            // set above.
            int l = UISettings.code.language;
            if(l == 0) txtDesc.text = "Try to persuade the prisoners to join your side. The higher Compliance rate the prisoners has, the greater chance you can persuade them.";
            else if(l == 1) txtDesc.text = "尝试招降你的俘虏。俘虏的顺从度越高招降成功率就越高。";
        }		
	}
	
	/** 
	* Refreshes the squad UI
	*/ 
	public virtual void  RefreshSquad (){
		// Does nothing unless a MapAgent instance exists.
		if(MapAgent.code)
		{
			Transform unit = null;
            Transform squad = null;
            Army curArmy = null;

            // Destroy takes effect at the end of the frame, so the old buttons are still children
            // while the new ones are added.
            foreach (Transform tr in groupSquads)
            {
                squad = tr;
                if (squad)
                {
                    Destroy(squad.gameObject);
                }
            }

            // Capture mode lists units that surrendered; otherwise the list comes from the
            // MapAgent's own Army prisoners.
            if (isCapture)
            {
                curArmy = ((Army)MapAgent.code.curArmy.GetComponent(typeof(Army)));
                foreach (Transform g in Global.code.surrenderedUnits.items)
                {
                    unit = g;
                    // Null entries in the source list are skipped rather than given a button.
                    if (unit)
                    {
                        squad = Instantiate(squadButtonPref, this.transform.position, Quaternion.identity);
                        ((PrisonerButton)squad.GetComponent(typeof(PrisonerButton))).Initiate(unit);
                        squad.parent = groupSquads;
                        squad.localScale = Vector3.one;
                    }
                }
            }
            else
            {
                curArmy = ((Army)MapAgent.code.GetComponent(typeof(Army)));
                foreach (Transform g in curArmy.prisoners.items)
                {
                    unit = g;
                    if (unit)
                    {
                        squad = Instantiate(squadButtonPref, this.transform.position, Quaternion.identity);
                        ((PrisonerButton)squad.GetComponent(typeof(PrisonerButton))).Initiate(unit);
                        squad.parent = groupSquads;
                        squad.localScale = Vector3.one;
                    }
                }
            }

            // Every action button is disabled until a prisoner is selected; btnConfirm keeps its
            // current interactable state here.
            btnPersuade.interactable = false;
            btnPropaganda.interactable = false;
            btnThreaten.interactable = false;
            btnTorture.interactable = false;
            btnBribe.interactable = false;
            btnExecute.interactable = false;
            btnRelease.interactable = false;

			// The compliance bar shrinks to zero width until ButtonSelectPrisoner sets it from a
			// prisoner's will.
			Vector3 scl = complianceBar.localScale;
			scl.x = 0;
			complianceBar.localScale = scl;

            int l = UISettings.code.language;
            if (l == 0) complianceText.text = "Compliance";
            else if (l == 1) complianceText.text = "顺从度";
            // The bribe slider cannot go above the credits held in the MapAgent's Storage.
            moneySlider.maxValue = MapAgent.code.GetComponent<Storage>().credits;

            RefreshButtons();

			// After an action, this re-selects the surviving prisoner so the bar, attempts and
			// buttons show the new values.
			if(gen)ButtonSelectPrisoner(gen.transform);
		}
	}

	/// <summary>
	/// Called when a prisoner button is chosen, and by RefreshSquad after an action. Prisoner must
	/// carry an NPCGen.
	/// </summary>
	public virtual void  ButtonSelectPrisoner ( Transform prisoner  ){
		gen = ((NPCGen)prisoner.GetComponent(typeof(NPCGen)));

        btnPersuade.interactable = false;
        btnPropaganda.interactable = false;
        btnThreaten.interactable = false;
        btnTorture.interactable = false;
        btnBribe.interactable = false;
        // Execute and release are always available for a selected prisoner, whatever attempts
        // remain.
        btnExecute.interactable = true;
        btnRelease.interactable = true;
        // Confirm is disabled again, so a new action must be picked for each newly selected
        // prisoner.
        btnConfirm.interactable = false;

		// Will is treated as a percentage of full bar width; will 35 gives x scale 0.35.
		float barScale = (float)gen.will*1.0f/100.0f;
		Vector3 scl = complianceBar.localScale;
		scl.x = barScale;
		complianceBar.localScale = scl;

        int l = UISettings.code.language;
        if (l == 0) complianceText.text = "Compliance:" + gen.will;
        else if (l == 1) complianceText.text = "顺从度:" + gen.will;

        // The five persuasion actions need at least one attempt left. With zero attempts only
        // execute and release can be used.
        if(gen.attempts > 0)
        {
            btnPersuade.interactable = true;
            btnPropaganda.interactable = true;
            btnThreaten.interactable = true;
            btnTorture.interactable = true;
            btnBribe.interactable = true;
        }

        l = UISettings.code.language;
        if (l == 0) txtAttempts.text = "Attempts: " + gen.attempts;
        else if(l==1) txtAttempts.text = "剩余尝试次数: " + gen.attempts;

		txtSquadName.text = prisoner.name;


        Transform squad;
        // Each list button refreshes so it can show the current selection and values.
        foreach(Transform tr in groupSquads)
        {
            squad = tr;
			if(squad && ((PrisonerButton)squad.GetComponent(typeof(PrisonerButton))))
			{
				((PrisonerButton)squad.GetComponent(typeof(PrisonerButton))).Refresh();
			}
        }
	}
	

	/// <summary>
	/// Copies the locator's rotation and position onto the agent.
	/// </summary>
	public virtual void  SetPosition ( Transform agent  ,   Transform locator  ){
		agent.rotation = locator.rotation;
		agent.position = locator.position;
	}

    public virtual void OnDisable()
    {

		if(UICombat.code) UICombat.code.HidePanels();

        // Leaving capture mode outside the "World" scene, with a current army, sends the player
        // back to the world map.
        if (Application.loadedLevelName != "World" && MapAgent.code.curArmy && isCapture)   MapAgent.code.LoadWorld();
    }

    /// <summary>
    /// Clears any highlight and hides the bribe amount controls; ButtonOptions calls this before
    /// marking its own choice.
    /// </summary>
    public virtual void RefreshButtons()
    {
		moneyGroup.gameObject.SetActive(false);

        ((Image)btnPersuade.GetComponent(typeof(Image))).color = Color.white;
        ((Image)btnPropaganda.GetComponent(typeof(Image))).color = Color.white;
        ((Image)btnThreaten.GetComponent(typeof(Image))).color = Color.white;
        ((Image)btnTorture.GetComponent(typeof(Image))).color = Color.white;
        ((Image)btnBribe.GetComponent(typeof(Image))).color = Color.white;
        ((Image)btnExecute.GetComponent(typeof(Image))).color = Color.white;
        ((Image)btnRelease.GetComponent(typeof(Image))).color = Color.white;
        ((Image)btnImprison.GetComponent(typeof(Image))).color = Color.white;
    }

    /// <summary>
    /// The button's GameObject name, not its field, decides the action. A name matching no branch
    /// still enables confirm but highlights nothing.
    /// </summary>
    public virtual void ButtonOptions(Transform button)
    {
        RefreshButtons();

        curButton = button;

        string btnName = button.name;
        if (btnName == "surrender")
        {
            ((Image)btnPersuade.GetComponent(typeof(Image))).color = Color.yellow;
            int l = UISettings.code.language;
            if (l == 0) txtDesc.text = "Try to convince the prisoners to join your side.";
            else if (l == 1) txtDesc.text = "尝试说服俘虏加入你的阵营。";
        }
        else if (btnName == "propaganda")
        {
            ((Image)btnPropaganda.GetComponent(typeof(Image))).color = Color.yellow;
            int l = UISettings.code.language;
            if (l == 0) txtDesc.text = "Give the prisoners some political propaganda to break their mental defence.";
            else if (l == 1) txtDesc.text = "对俘虏进行思想政治教育来提高顺从度。";
        }
        else if (btnName == "bribe")
        {
            ((Image)btnBribe.GetComponent(typeof(Image))).color = Color.yellow;
			// Only the bribe option shows the money slider group.
			moneyGroup.gameObject.SetActive(true);
            int l = UISettings.code.language;
            if (l == 0) txtDesc.text = "Money can buy anything, including loyalty.";
            else if (l == 1) txtDesc.text = "用钱收买俘虏。";
        }
        else if (btnName == "threaten")
        {
            ((Image)btnThreaten.GetComponent(typeof(Image))).color = Color.yellow;
            int l = UISettings.code.language;
            if (l == 0) txtDesc.text = "Threaten to kill them! This action can potentially increase Compliance of the prisoners.";
            else if (l == 1) txtDesc.text = "威胁俘虏, 有可能提高俘虏顺从度。";
        }
        else if (btnName == "torture")
        {
            ((Image)btnTorture.GetComponent(typeof(Image))).color = Color.yellow;
            int l = UISettings.code.language;
            if (l == 0) txtDesc.text = "Torture them! This action can potentially massively increase Compliance of the prisoners with the risk of killing them.";
            else if (l == 1) txtDesc.text = "严刑拷打俘虏, 有极大可能大幅提高顺从度但有造成俘虏死亡的风险。";
        }
        else if (btnName == "execute")
        {
            ((Image)btnExecute.GetComponent(typeof(Image))).color = Color.yellow;
            int l = UISettings.code.language;
            if (l == 0) txtDesc.text = "Execute the prisoners. This action will reduce Karma by 3 and increase Compliance of other prisoners.";
            else if (l == 1) txtDesc.text = "处决俘虏以威慑其他俘虏。";
        }
        else if (btnName == "release")
        {
            ((Image)btnRelease.GetComponent(typeof(Image))).color = Color.yellow;
            int l = UISettings.code.language;
            if (l == 0) txtDesc.text = "Let them go. You will gain+1 Karma.";
            else if (l == 1) txtDesc.text = "释放俘虏。";
        }
        else if (btnName == "imprison")
        {
            ((Image)btnImprison.GetComponent(typeof(Image))).color = Color.yellow;
            int l = UISettings.code.language;
            if (l == 0) txtDesc.text = "Take the prisoners hostage.";
            else if (l == 1) txtDesc.text = "收押俘虏以便后续处置。";
        }

        // Confirm becomes usable as soon as an action is chosen; it still does nothing in
        // ButtonConfirm unless a prisoner is selected.
        btnConfirm.interactable = true;
    }

    public virtual void SetMoney(float _money)
	{
		// The cast drops the fraction, so a slider value of 37.9 gives a bribe of 37.
		money = (int)_money;
		txtMoney.text = "Money: " + money.ToString();
	}

	public virtual void  ButtonConfirm (){
		// Without a selected prisoner, confirming has no effect and the list is not rebuilt.
		if(gen)
		{
            int num = 0;
            string status = null;


            // A negative attempt count is raised to zero before any action spends from it.
            if (gen.attempts < 0) gen.attempts = 0;

            if (curButton.name == "surrender")
            {
                // Random.Range(0, 100) gives 0 to 99, so will is the percent chance of success.
                // Will 100 always succeeds and will 0 never does.
                if(Random.Range(0, 100) < gen.will)
                {
                    // Joining needs room under the population cap. When the army is full, a prompt
                    // is shown and no attempt is spent.
                    if(((Army)MapAgent.code.GetComponent(typeof(Army))).GetUnitsLeft() < MapAgent.code.GetPopulationCap())
                    {
                        ((Army)MapAgent.code.GetComponent(typeof(Army))).AddUnit(gen.transform);
                        ((Army)MapAgent.code.GetComponent(typeof(Army))).prisoners.RemoveItem(gen.transform);
                        Global.code.surrenderedUnits.RemoveItem(gen.transform);
                        int l = UISettings.code.language;
                        if (l == 0) txtDesc.text = "You convinced " + gen.GetName() + " to join your side! Your army grows in strength!";
                        else if (l == 1) txtDesc.text = gen.GetName() + "加入你的阵营! 你的部队壮大了!";
                        // The prisoner is now a unit, so the selection is cleared and the later
                        // will clamp is skipped.
                        gen = null;
                    }else{
                        int l = UISettings.code.language;
                        if (l == 0) UICombat.code.AddPrompt("Increase Leadership skill to hire more men!");
                        else if (l == 1) UICombat.code.AddPrompt("增加领导力以雇佣更多士兵!");
                    }
                }else
                {
                    // Only a refusal costs an attempt; a success or a full army does not.
                    gen.attempts -= 1;
                    int l = UISettings.code.language;
                    if (l == 0) txtDesc.text = gen.GetName() + " refused to join your side.";
                    else if (l == 1) txtDesc.text = gen.GetName() + " 拒绝加入.";
                }
            }
            else if (curButton.name == "propaganda")
            {
                gen.attempts -= 1;
                // Immunity to speeches drops the success chance from 80 to 20 percent.
                if (gen.speechImmune) num = 20;
                else num = 80;
				if(Random.Range(0,100) < num)
				{
                    // A success adds 50 will; the clamp below caps it, so 80 becomes 130 and then
                    // 100.
                    gen.will = gen.will + 50;
                    int l = UISettings.code.language;
                    if (l == 0) txtDesc.text = "You gave some political lessons to the prisoner. The prisoner listened carefully. Compliance+50.";
                    else if (l == 1) txtDesc.text = "你对俘虏进行了政治思想教育. 顺从度+50.";
                }else
                {
                    int l = UISettings.code.language;
                    if (l == 0) txtDesc.text = "You tried to give some political lesson to the prisoner. But he didn't pay attention.";
                    else if (l == 1) txtDesc.text = "你尝试对俘虏进行政治思想教育但是对方心不在焉。没有达到任何效果。";
                }
            }
            else if (curButton.name == "bribe")
            {
                // The attempt is spent before the roll, whatever the outcome.
                gen.attempts -= 1;
                if (gen.bribeImmune) num = 20;
                else num = 80;
                if (Random.Range(0, 100) < num)
				{
                    // AddCoin with a negative amount spends the bribe. If it returns false, the
                    // attempt is still used but will is unchanged and no message is set.
                    if (MapAgent.code.AddCoin(-money))
                    {
                        // Half the bribe, truncated, becomes will; a bribe of 75 adds 37.
                        num = (int)(money * 0.5f);
                        gen.will = gen.will + num;
                        int l = UISettings.code.language;
                        if (l == 0) txtDesc.text = "You tried to bribe the prisoner. He accepted your money and seemed to be happy about it. Compliance+" + num;
                        else if (l == 1) txtDesc.text = "你用金钱贿赂俘虏。他欣然接受。顺从度+" + num;
                    }
                }else
                {
                    // A refused bribe costs 10 will, and no money is spent.
                    gen.will = gen.will - 10;
                    int l = UISettings.code.language;
                    if (l == 0) txtDesc.text = "You tried to bribe the prisoner but he refused to take any money and gave you a disgusting look. Compliance-10.";
                    else if (l == 1) txtDesc.text = "你尝试贿赂俘虏但是他拒绝了，顺从度-10.";
                }
            }
            else if (curButton.name == "threaten")
            {
                gen.attempts -= 1;
                // Threatening uses the torture immunity flag; the chance is 20 percent if immune,
                // 60 if not.
                if (gen.tortureImmune) num = 20;
                else num = 60;
                if (Random.Range(0, 100) < num)
                {
                    // The integer Random.Range excludes its upper bound, so the gain is 40 to 49.
                    num = Random.Range(40, 50);
                    gen.will = gen.will + num;
                    int l = UISettings.code.language;
                    if (l == 0) txtDesc.text = "You threatened to kill the prisoner. He was scared and begged for forgiveness. Compliance+" + num;
                    else if (l == 1) txtDesc.text = "你用言语威胁俘虏并扬言要杀死他。他感到了恐惧。 顺从度+" + num;
                }else
                {
                    int l = UISettings.code.language;
                    if (l == 0) txtDesc.text = "You threatened to kill the prisoners but they ignored you and weren't scared.";
                    else if (l == 1) txtDesc.text = "你用言语威胁俘虏并扬言要杀死他但是没有起到任何效果。";
                }
            }
            else if (curButton.name == "torture")
            {
                gen.attempts -= 1;
                // Torture succeeds 90 percent of the time, or 40 if immune. A failed roll still
                // raises will, by 10 to 19 instead of 50 to 79.
                if (gen.tortureImmune) num = 40;
                else num = 90;
                if (Random.Range(0, 100) < num)
				{
                    num = Random.Range(50, 80);
                    gen.will = gen.will + num;
                    int l = UISettings.code.language;
                    if (l == 0) txtDesc.text = "You tortured the prisoner with the most nasty method. The prisoner screamed and begged you to stop. Compliance+" + num;
                    else if (l == 1) txtDesc.text = "你用最残忍的手段折磨俘虏。他请求你停手。顺从度+" + num;
                }else
                {
                    num = Random.Range(10, 20);
                    gen.will = gen.will + num;
                    int l = UISettings.code.language;
                    // status is never assigned, so it adds nothing to the message.
                    if (l == 0) txtDesc.text = "You tortured the prisoners with the most nasty method. Despite the extreme pain, the prisoners refused to comply." + status + " Compliance+" + num;
                    else if (l == 1) txtDesc.text = "你用最残忍的手段折磨俘虏但是他们仍拒绝屈服。" + status + " 顺从度+" + num;
                }
            }
            else if (curButton.name == "execute")
            {
                gen.attempts -= 1;
                // Every prisoner in the army's list gains 10 to 29 will, including the one about
                // to be executed, before it is removed.
                foreach (Transform tr in ((Army)MapAgent.code.GetComponent(typeof(Army))).prisoners.items)
                {
                    ((NPCGen)tr.GetComponent(typeof(NPCGen))).will = ((NPCGen)tr.GetComponent(typeof(NPCGen))).will + Random.Range(10, 30);
                }
                Global.code.surrenderedUnits.RemoveItem(gen.transform);
                ((Army)MapAgent.code.GetComponent(typeof(Army))).prisoners.RemoveItem(gen.transform);
                // The prisoner is removed from both lists before its object is destroyed, so
                // neither list keeps a reference to it.
                Destroy(gen.gameObject);
                gen = null;
                MapAgent.code.AddKarma(-3);
                int l = UISettings.code.language;
                if (l == 0) txtDesc.text = "You executed the prisoners and fear spread amoung the crowd.";
                else if (l == 1) txtDesc.text = "你处决了俘虏并在军中散播恐惧。";
            }
            else if (curButton.name == "release")
            {
                // Release lowers every listed prisoner's will by 10 to 29 and, unlike execute,
                // spends no attempt.
                foreach (Transform tr in ((Army)MapAgent.code.GetComponent(typeof(Army))).prisoners.items)
                {
                    ((NPCGen)tr.GetComponent(typeof(NPCGen))).will = ((NPCGen)tr.GetComponent(typeof(NPCGen))).will - Random.Range(10, 30);
                }
                Global.code.surrenderedUnits.RemoveItem(gen.transform);
                ((Army)MapAgent.code.GetComponent(typeof(Army))).prisoners.RemoveItem(gen.transform);
                Destroy(gen.gameObject);
                gen = null;
                MapAgent.code.AddKarma(1);
                MapAgent.code.AddReputation(1);
                int l = UISettings.code.language;
                if (l == 0) txtDesc.text = "You released the prisoners. Reputation+1";
                else if (l == 1) txtDesc.text = "你释放了俘虏。声望+1。";
            }
            else if (curButton.name == "imprison")
            {
                // Needs a current army. The prisoner is added to the MapAgent's Army prisoners,
                // and gen stays selected.
                if (MapAgent.code.curArmy)
                {
                    ((Army)MapAgent.code.GetComponent(typeof(Army))).AddPrisoner(gen.transform);
                    int l = UISettings.code.language;
                    if (l == 0) txtDesc.text = "You imprisoned the captured soldiers.";
                    else if (l == 1) txtDesc.text = "你把俘虏的敌人收监。";
                }
            }

            // Keeps will in 0 to 100 for any prisoner still selected; for example, 5 minus a
            // refused bribe's 10 becomes 0.
            if (gen)
            {
                if (gen.will < 0) gen.will = 0;
                if (gen.will > 100) gen.will = 100;
            }
            // Rebuilds the list from the updated collections and re-selects gen if it still
            // exists.
            RefreshSquad();
		}
	}
}
