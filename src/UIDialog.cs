/*
 * Dialogue panel for meetings on the map. It shows a hiring offer for a squad, or greets the army
 * at MapAgent's current location. The text and buttons depend on whether that army is attacking,
 * hostile or friendly. Lines come in two languages, chosen by UISettings.code.language being 0 or
 * 1; any other value leaves the previous text in place. The locked flag is cleared each time the
 * panel is enabled and set by the first Attack or Withdraw, so later button presses do nothing
 * until the panel is shown again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class UIDialog : MonoBehaviour 
{
	public	Transform	npc;
	public	RawImage	profile;
	public	RawImage	flag;
	public	Text		npcName;
	public	Text		npcText;
	public	GameObject	btnAttack;
	public	GameObject	btnPay;
	public	GameObject	btnWithdraw;
	public	GameObject	btnSurrender;
	public	GameObject	btnHowAreYou;
	public	GameObject	btnTask;
	public	bool		locked;
	
	static public UIDialog code;
	
	public void Awake()
	{
		if (!code)
		{
			code = this;
			StartCoroutine(Initiate());
		}
	}
	
	/// <summary>
	/// Hiding one frame after Awake leaves the panel registered but closed at start.
	/// </summary>
	public IEnumerator Initiate()
	{
		yield return null;
		this.gameObject.SetActive(false);
	}
	
	public void OnEnable()
	{
		locked = false;
		
		if (RM.code)
			Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
	}

	public void OnDisable()
	{
	}

	/// <summary>
	/// Replaces the town panel. The offer text reads the Squad's cost, so the transform must carry
	/// a Squad component.
	/// </summary>
	public void ShowDialog(Transform _npc)
	{
		UITown.code.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
		npc						= _npc;
		profile.texture			= npc.GetComponent<Squad>().icon;
		npcName.text			= npc.name;
		npcText.text			= "Consider hiring us for " + "$" + npc.GetComponent<Squad>().cost;
	}

	/// <summary>
	/// Hides every action button so each caller turns on only the ones its case allows.
	/// </summary>
	public void ResetAllElements()
	{
		btnAttack.SetActive(false);
		btnPay.SetActive(false);
		btnWithdraw.SetActive(false);
		btnSurrender.SetActive(false);
		btnHowAreYou.SetActive(false);
		btnTask.SetActive(false);
	}

	/// <summary>
	/// Runs only when MapAgent.code.curArmy is not set, and reads the Army on curLocation. The
	/// portrait comes from one of the army's squads, picked at random. Random.Range with ints
	/// excludes the upper bound, so four squads give an index from 0 to 3.
	/// </summary>
	public void ShowArmy()
	{
		if (!MapAgent.code.curArmy)
		{
			this.gameObject.SetActive(true);
			Army army				= MapAgent.code.curLocation.GetComponent<Army>();
			ResetAllElements();
			profile.texture			= army.squads.items[Random.Range(0, army.squads.items.Length)].GetComponent<Squad>().icon;
			flag.texture			= army.faction.icon;
			npcName.text			= army.GetName();
			
			// Being attacked offers Attack, plus Pay when the faction asks for payment; Withdraw
			// is not offered in this case.
			if (MapAgent.code.@event == "BeingAttacked")
			{
				btnAttack.SetActive(true);
				
				if (army.faction.askPayment)
				{
					if (UISettings.code.language == 0)
						npcText.text = "Stop! You are not passing us without payment. Give us " + army.GetPayAndGoPrice() + " or we will crush you and your trashy army into pieces!";
					else if (UISettings.code.language == 1)
						npcText.text = "别动！要想此处过，留下买路钱！给我们" + army.GetPayAndGoPrice() + "保护费。不然我的弟兄们就弄死你!";
					
					btnPay.SetActive(true);
				}
				else
				{
					if (UISettings.code.language == 0)
						npcText.text	= "Halt! You are surrounded by our men, there is no way to go. Surrender or we will send you to hell!";
					else if (UISettings.code.language == 1)
						npcText.text	= "不许动! 我们的人已经把你包围了。你们无路可逃，快投降吧不然我们会把你打得粉碎。";
				}
			}
			else if (army.faction.IsEnemyFactionToPlayer())
			{
				btnAttack.SetActive(true);
				btnWithdraw.SetActive(true);
				
				if (UISettings.code.language == 0)
					npcText.text	= "What do you want? Don't bother us!";
				else if (UISettings.code.language == 1)
					npcText.text	= "你想干什么？别骚扰我们！";
			}
			else
			{
				btnAttack.SetActive(true);
				btnWithdraw.SetActive(true);
				btnHowAreYou.SetActive(true);
				btnTask.SetActive(true);
				
				if (UISettings.code.language == 0)
					npcText.text	= "Hello, what do you need?";
				else if (UISettings.code.language == 1)
					npcText.text	= "你好，你们需要什么？";
			}
		}
	}
	
	/// <summary>
	/// Only opens the panel with all action buttons hidden; the NPCGen argument is not read.
	/// </summary>
	public void ShowDialog(NPCGen npc)
	{
		this.gameObject.SetActive(true);
		ResetAllElements();
	}
	
	/// <summary>
	/// Picks the reply from the same three cases as ShowArmy, then commits through Attack.
	/// </summary>
	public void ButtonAttack()
	{
		if (!MapAgent.code.curArmy && !locked)
		{
			Army army = MapAgent.code.curLocation.GetComponent<Army>();
			
			if (MapAgent.code.@event == "BeingAttacked")
			{
				if (army.faction.askPayment)
				{
					if (UISettings.code.language == 0)
						npcText.text	= "Hahaha! Bring it on then, loser! We will destroy you!";
					else if (UISettings.code.language == 1)
						npcText.text	= "哈哈哈！简直不知天高地厚。兄弟们，上！";
				}
				else
				{
					if (UISettings.code.language == 0)
						npcText.text	= "My men will have no mercy!";
					else if (UISettings.code.language == 1)
						npcText.text	= "那你就尝尝我们的厉害吧！";
				}
			}
			else if (army.faction.IsEnemyFactionToPlayer())
			{
				if (UISettings.code.language == 0)
					npcText.text	= "My men will have no mercy!";
				else if (UISettings.code.language == 1)
					npcText.text	= "那你就尝尝我们的厉害吧！";
			}
			else
			{
				if (UISettings.code.language == 0)
					npcText.text	= "You will regret your decision! To battle!";
				else if (UISettings.code.language == 1)
					npcText.text	= "你会为你的决定付出代价的！ 战斗！";
			}
			
			Attack();
		}
	}
	
	/// <summary>
	/// Setting locked before calling MapAgent stops a second click from starting another attack.
	/// </summary>
	public void Attack()
	{
		if (!locked)
		{
			locked = true;
			MapAgent.code.ButtonAttack();
		}
	}

	public void ButtonPay()
	{
		if (!locked)
		{
			// PayAndGo reports whether the payment went through; when it returns false, nothing
			// changes here.
			if (MapAgent.code.PayAndGo())
			{
				if (UISettings.code.language == 0)
					this.npcText.text = "That's right! Now go away you losers!";
				else if (UISettings.code.language == 1)
					this.npcText.text = "这才算懂事，快衮犊子吧！";
				
				Withdraw();
			}
		}
	}
	
	public void ButtonWithdraw()
	{
		if (!locked)
		{
			Army army = MapAgent.code.curLocation.GetComponent<Army>();
			
			if (army.faction.IsEnemyFactionToPlayer())
			{
				if (UISettings.code.language == 0)
					npcText.text = "Be gone then!";
				else if (UISettings.code.language == 1)
					npcText.text = "那还愣着干什么？走吧！";
			}
			else
			{
				if (UISettings.code.language == 0)
					npcText.text = "Farewell";
				else if (UISettings.code.language == 1)
					npcText.text = "后会有期。";
			}
			
			Withdraw();
		}
	}

	/// <summary>
	/// Like Attack, locks the dialog before telling MapAgent to leave.
	/// </summary>
	public void Withdraw()
	{
		if (!locked)
		{
			locked = true;
			MapAgent.code.Leave();
		}
	}

	/// <summary>
	/// Flavour replies only: they neither lock the dialog nor call MapAgent.
	/// </summary>
	public void ButtonHowAreYou()
	{
		if (!locked)
		{
			if (UISettings.code.language == 0)
				npcText.text = "Our soldiers are prepared for anything! We will conquer the world!";
			else if (UISettings.code.language == 1)
				npcText.text = "我们的士兵已经做好牺牲一切的准备了！我们将会统治世界！";
		}
	}
	
	public void ButtonTask()
	{
		if (!locked)
		{
			if (UISettings.code.language == 0)
				npcText.text = "I don't have any task for you at the moment, what else do you need?";
			else if (UISettings.code.language == 1)
				npcText.text = "我现在没有什么需要你做的，以后再说吧。";
		}
	}
}
