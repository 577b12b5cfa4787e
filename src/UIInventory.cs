/*
 * Runs the character and inventory screen as a singleton MonoBehaviour. The first instance
 * registers itself as code in Awake, then hides its GameObject one frame later. Each later
 * activation links the screen to MapAgent.code's character (gen) and storage, and starts
 * RefreshEquipment. RefreshEquipment rebuilds a posed preview model under locator and fills every
 * equipment slot. Update copies gen's stats into the text fields every frame, and AddPoint spends
 * attribute, skill or weapon points before refreshing again. OnDisable removes the preview model
 * and the camera group, so state is rebuilt on each open rather than kept.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

[Serializable]
public class UIInventory : MonoBehaviour
{
	/// <summary>
	/// Set only by the first instance to run Awake; the OnEnable guard compares against it, so any
	/// other instance does nothing when enabled.
	/// </summary>
	[NonSerialized]
	public static UIInventory code;

	/// <summary>
	/// Preview model created by RefreshEquipment; it is destroyed before each rebuild and in
	/// OnDisable, so at most one exists at a time.
	/// </summary>
	public Transform people;

	/// <summary>
	/// Parent for the preview model, which is placed at zero local position and rotation under it.
	/// </summary>
	public Transform locator;

	/// <summary>
	/// Character shown on screen, copied from MapAgent.code.gen in OnEnable and again in
	/// RefreshEquipment; Update leaves the texts untouched while it is unset.
	/// </summary>
	public NPCGen gen;

	public GameObject cameraGroup;

	/// <summary>
	/// Every child of this group is destroyed each time the screen is enabled.
	/// </summary>
	public Transform characterButtonGroup;

	public Transform characterButton;

	public Transform rifleFlashlightSlot;

	public Transform pistolFlashlightSlot;

	public Transform rifleScopeSlot;

	public Transform rifleSilencerSlot;

	public Transform pistolSilencerSlot;

	public Transform rifleSlot;

	public Transform pistolSlot;

	public Transform launcherSlot;

	public Transform shirtSlot;

	public Transform armorSlot;

	public Transform pantsSlot;

	public Transform shoesSlot;

	public Transform helmetSlot;

	public Transform maskSlot;

	public Transform kneepadSlot;

	public Transform gloveSlot;

	public Transform misc1Slot;

	public Transform misc2Slot;

	public Transform misc3Slot;

	public Transform misc4Slot;

	public Transform misc5Slot;

	public Transform misc6Slot;

	public Transform misc7Slot;

	public Transform misc8Slot;

	public Transform misc9Slot;

	public Transform misc10Slot;

	public Transform misc11Slot;

	public Transform misc12Slot;

	/// <summary>
	/// Each he slot is paired with two hea slots; RefreshEquipment first shows all of them with
	/// change false, then re-sets them with change true package by package, up to
	/// MapAgent.code.heavyequipment.
	/// </summary>
	public Transform he1Slot;

	public Transform he2Slot;

	public Transform he3Slot;

	public Transform he4Slot;

	public Transform he5Slot;

	public Transform hea1Slot;

	public Transform hea2Slot;

	public Transform hea3Slot;

	public Transform hea4Slot;

	public Transform hea5Slot;

	public Transform hea6Slot;

	public Transform hea7Slot;

	public Transform hea8Slot;

	public Transform hea9Slot;

	public Transform hea10Slot;

	public Text description;

	/// <summary>
	/// Linked both ways with MapAgent.code._Storage in OnEnable: this inventory gets the storage,
	/// and the storage gets this inventory.
	/// </summary>
	public Inventory playerInventory;

	public Text nameText;

	public Text txtLevel;

	public Text txtExp;

	public Text txtHealth;

	public Text armorHead;

	public Text armorTorso;

	public Text armorLeg;

	public Text camouflage;

	public Text txtAttributePoints;

	public Text txtSkillPoints;

	/// <summary>
	/// The SkillButton on each non-null entry is refreshed by RefreshEquipment.
	/// </summary>
	public CommonArray attributeButons;

	public Transform prefabPerkText;

	public Camera uicam;

	/// <summary>
	/// When a second instance runs Awake, it leaves code alone and does not start Initiate.
	/// </summary>
	public virtual void Awake()
	{
		if (!(bool)code)
		{
			code = this;
			StartCoroutine(Initiate());
		}
	}

	/// <summary>
	/// Yielding once keeps the object active through its first frame; deactivating it then triggers
	/// OnDisable, which hides the camera group until the screen is next enabled.
	/// </summary>
	public virtual IEnumerator Initiate()
	{
		yield return null;
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Every frame, e.g. curExp 40 and nextExp 100 give "40/100"; health uses the same current/max
	/// form.
	/// </summary>
	public virtual void Update()
	{
		if ((bool)gen)
		{
			armorHead.text = gen.armorHead.ToString();
			armorTorso.text = gen.armorTorso.ToString();
			armorLeg.text = gen.armorLeg.ToString();
			txtLevel.text = gen.level.ToString();
			// RuntimeServices.op_Addition is Boo's string concatenation, used here like the +
			// operator.
			txtExp.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(gen.curExp.ToString(), "/"), gen.nextExp.ToString());
			txtHealth.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(gen.curHealth.ToString(), "/"), gen.maxHealth.ToString());
			camouflage.text = gen.camouflage.ToString();
		}
	}

	public virtual void OnEnable()
	{
		// Setup runs only when a MapAgent exists and this is the registered instance; Unity calls
		// OnEnable right after Awake, so this can also run once before Initiate hides the object.
		if ((bool)MapAgent.code && (UnityEngine.Object)code == (UnityEngine.Object)this)
		{
			if ((bool)RM.code)
			{
				Cursor.SetCursor(RM.code.cursorNormal, Vector2.zero, CursorMode.Auto);
			}
			cameraGroup.SetActive(value: true);
			gen = MapAgent.code.gen;
			playerInventory.storage = MapAgent.code._Storage;
			MapAgent.code._Storage.inventory = playerInventory;
			// SetBelonging runs after both links are set, so it sees this inventory on the
			// storage.
			MapAgent.code._Storage.SetBelonging();
			if ((bool)UICombat.code)
			{
				UICombat.code.HidePanels();
			}
			// Unity's Object.Destroy is deferred until the end of the frame, so destroying
			// children while iterating the group does not disturb the loop.
			foreach (Transform item in characterButtonGroup)
			{
				if ((bool)item)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}
			// Started as a coroutine, so the preview and slots are filled one frame after
			// enabling.
			StartCoroutine(RefreshEquipment());
		}
	}

	/// <summary>
	/// The one-frame wait comes first, then gen is re-read so the latest character is used; the old
	/// preview is removed before Generate creates the new one.
	/// </summary>
	public virtual IEnumerator RefreshEquipment()
	{
		yield return null;
		gen = MapAgent.code.gen;
		if ((bool)people)
		{
			UnityEngine.Object.Destroy(people.gameObject);
		}
		nameText.text = gen.GetName();
		// The new model is the return value of gen.Generate(-1); it is then reparented under
		// locator and reset to its origin.
		people = gen.Generate(-1);
		// The NavMeshAgent is removed from the preview. The Animator is set to AlwaysAnimate,
		// which in Unity keeps it animating even when the renderer is off-screen.
		UnityEngine.Object.Destroy((NavMeshAgent)people.GetComponent(typeof(NavMeshAgent)));
		((Animator)people.GetComponent(typeof(Animator))).cullingMode = AnimatorCullingMode.AlwaysAnimate;
		people.parent = locator;
		people.localPosition = Vector3.zero;
		people.localEulerAngles = Vector3.zero;
		// The integer passed to the Animator's "Action" parameter depends on gen.sex: male gets
		// one value, every other value gets the other.
		if (gen.sex == Sex.male)
		{
			((Animator)people.GetComponent(typeof(Animator))).SetInteger("Action", 7000);
		}
		else
		{
			((Animator)people.GetComponent(typeof(Animator))).SetInteger("Action", 7001);
		}
		((EquipmentSlot)rifleFlashlightSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.rifleFlashlight);
		((EquipmentSlot)pistolFlashlightSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.pistolFlashlight);
		((EquipmentSlot)rifleScopeSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.rifleScope);
		((EquipmentSlot)rifleSilencerSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.rifleSilencer);
		((EquipmentSlot)pistolSilencerSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.pistolSilencer);
		((EquipmentSlot)rifleSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.rifle);
		((EquipmentSlot)pistolSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.pistol);
		((EquipmentSlot)launcherSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.launcher);
		((EquipmentSlot)helmetSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.helmet);
		((EquipmentSlot)maskSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.mask);
		((EquipmentSlot)kneepadSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.kneepad);
		((EquipmentSlot)gloveSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.glove);
		((EquipmentSlot)shirtSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.shirt);
		((EquipmentSlot)armorSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.armor);
		((EquipmentSlot)pantsSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.pants);
		((EquipmentSlot)shoesSlot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.shoes);
		((EquipmentSlot)misc1Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc1);
		((EquipmentSlot)misc2Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc2);
		((EquipmentSlot)misc3Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc3);
		((EquipmentSlot)misc4Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc4);
		((EquipmentSlot)misc5Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc5);
		((EquipmentSlot)misc6Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc6);
		((EquipmentSlot)misc7Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc7);
		((EquipmentSlot)misc8Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc8);
		((EquipmentSlot)misc9Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc9);
		((EquipmentSlot)misc10Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc10);
		((EquipmentSlot)misc11Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc11);
		((EquipmentSlot)misc12Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, gen.misc12);
		((EquipmentSlot)he1Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.he1);
		((EquipmentSlot)he2Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.he2);
		((EquipmentSlot)he3Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.he3);
		((EquipmentSlot)he4Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.he4);
		((EquipmentSlot)he5Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.he5);
		((EquipmentSlot)hea1Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.hea1);
		((EquipmentSlot)hea2Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.hea2);
		((EquipmentSlot)hea3Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.hea3);
		((EquipmentSlot)hea4Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.hea4);
		((EquipmentSlot)hea5Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.hea5);
		((EquipmentSlot)hea6Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.hea6);
		((EquipmentSlot)hea7Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.hea7);
		((EquipmentSlot)hea8Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.hea8);
		((EquipmentSlot)hea9Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.hea9);
		((EquipmentSlot)hea10Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: false, MapAgent.code.hea10);
		// Packages are cumulative. For example, heavyequipment 3 re-sets he1 to he3 and hea1 to
		// hea6 with change true, while he4, he5 and hea7 to hea10 keep change false. Any value
		// outside 1 to 5 re-sets nothing.
		if (MapAgent.code.heavyequipment == 1)
		{
			ShowHESlotPackage1();
		}
		else if (MapAgent.code.heavyequipment == 2)
		{
			ShowHESlotPackage1();
			ShowHESlotPackage2();
		}
		else if (MapAgent.code.heavyequipment == 3)
		{
			ShowHESlotPackage1();
			ShowHESlotPackage2();
			ShowHESlotPackage3();
		}
		else if (MapAgent.code.heavyequipment == 4)
		{
			ShowHESlotPackage1();
			ShowHESlotPackage2();
			ShowHESlotPackage3();
			ShowHESlotPackage4();
		}
		else if (MapAgent.code.heavyequipment == 5)
		{
			ShowHESlotPackage1();
			ShowHESlotPackage2();
			ShowHESlotPackage3();
			ShowHESlotPackage4();
			ShowHESlotPackage5();
		}
		// The name is set again here after the slots are filled, with the same call used above.
		nameText.text = gen.GetName();
		// Null entries in the array are skipped; every other entry must carry a SkillButton.
		int i = 0;
		Transform[] items = attributeButons.items;
		for (int length = items.Length; i < length; i++)
		{
			if ((bool)items[i])
			{
				((SkillButton)items[i].GetComponent(typeof(SkillButton))).Refresh();
			}
		}
		// Without a UISettings instance, the point texts keep whatever they last showed.
		if (!((bool)UISettings.code))
		{
			yield break;
		}
		// Language 0 gives English text and 1 gives Chinese; any other value leaves both texts
		// unchanged.
		if (UISettings.code.language == 0)
		{
			txtAttributePoints.text = RuntimeServices.op_Addition(gen.attributePoints.ToString(), " Assignable Attribute Points");
			txtSkillPoints.text = RuntimeServices.op_Addition(MapAgent.code.playerPoints.ToString(), " Assignable Skill Points");
		}
		else if (UISettings.code.language == 1)
		{
			txtAttributePoints.text = RuntimeServices.op_Addition(gen.attributePoints.ToString(), " 可分配属性点");
			txtSkillPoints.text = RuntimeServices.op_Addition(MapAgent.code.playerPoints.ToString(), " 可分配技能点");
		}
	}

	/// <summary>
	/// Package n covers he slot n and hea slots 2n-1 and 2n; e.g. package 3 covers he3, hea5 and
	/// hea6.
	/// </summary>
	public virtual void ShowHESlotPackage1()
	{
		((EquipmentSlot)he1Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.he1);
		((EquipmentSlot)hea1Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.hea1);
		((EquipmentSlot)hea2Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.hea2);
	}

	public virtual void ShowHESlotPackage2()
	{
		((EquipmentSlot)he2Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.he2);
		((EquipmentSlot)hea3Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.hea3);
		((EquipmentSlot)hea4Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.hea4);
	}

	public virtual void ShowHESlotPackage3()
	{
		((EquipmentSlot)he3Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.he3);
		((EquipmentSlot)hea5Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.hea5);
		((EquipmentSlot)hea6Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.hea6);
	}

	public virtual void ShowHESlotPackage4()
	{
		((EquipmentSlot)he4Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.he4);
		((EquipmentSlot)hea7Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.hea7);
		((EquipmentSlot)hea8Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.hea8);
	}

	public virtual void ShowHESlotPackage5()
	{
		((EquipmentSlot)he5Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.he5);
		((EquipmentSlot)hea9Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.hea9);
		((EquipmentSlot)hea10Slot.GetComponent(typeof(EquipmentSlot))).SetItem(change: true, MapAgent.code.hea10);
	}

	/// <summary>
	/// This coroutine only yields one frame. It is separate from UnityEngine.Object.Destroy, which
	/// the class always calls with the full name.
	/// </summary>
	public virtual IEnumerator Destroy()
	{
		yield return null;
	}

	/// <summary>
	/// Also runs when Initiate or Done deactivates the object. After the Destroy call, Unity's null
	/// check makes (bool)people false, so a second disable skips it.
	/// </summary>
	public virtual void OnDisable()
	{
		if ((bool)UICombat.code)
		{
			UICombat.code.HidePanels();
		}
		cameraGroup.SetActive(value: false);
		if ((bool)people)
		{
			UnityEngine.Object.Destroy(people.gameObject);
		}
	}

	/// <summary>
	/// Deactivating the object leads into OnDisable, which performs the teardown.
	/// </summary>
	public virtual void Done()
	{
		this.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Acts only when the item selected in UICombat has a Medicine component; the medicine is used
	/// on the preview model, not on gen directly.
	/// </summary>
	public virtual void ConsumeItem()
	{
		if ((bool)UICombat.code.selectedItem && (bool)(Medicine)UICombat.code.selectedItem.GetComponent(typeof(Medicine)))
		{
			MonoBehaviour.print("DS");
			((Medicine)UICombat.code.selectedItem.GetComponent(typeof(Medicine))).Use(people);
		}
	}

	/// <summary>
	/// Draws from three pools. Attributes cost gen.attributePoints and stop at 15. Skills cost
	/// MapAgent.code.playerPoints and stop at 5. Weapon types cost gen.weaponPoints and stop at
	/// gen.GetMaxWeaponPoints(). An empty pool, a capped stat or an unknown name changes nothing,
	/// but the refresh at the end still runs.
	/// </summary>
	public virtual void AddPoint(string stats)
	{
		switch (stats)
		{
		case "constitution":
			if (gen.attributePoints > 0 && gen.constitution < 15)
			{
				gen.constitution++;
				gen.attributePoints--;
			}
			break;
		case "marksmanship":
			if (gen.attributePoints > 0 && gen.marksmanship < 15)
			{
				gen.marksmanship++;
				gen.attributePoints--;
			}
			break;
		// Intelligence also grants one skill point: with attributePoints 2 and playerPoints 0,
		// spending here leaves attributePoints 1, playerPoints 1 and intelligence one higher.
		case "intelligence":
			if (gen.attributePoints > 0 && gen.intelligence < 15)
			{
				gen.intelligence++;
				MapAgent.code.playerPoints++;
				gen.attributePoints--;
			}
			break;
		case "agility":
			if (gen.attributePoints > 0 && gen.agility < 15)
			{
				gen.agility++;
				gen.attributePoints--;
			}
			break;
		case "leadership":
			if (gen.attributePoints > 0 && gen.leadership < 15)
			{
				gen.leadership++;
				gen.attributePoints--;
			}
			break;
		case "firstaid":
			if (MapAgent.code.playerPoints > 0 && MapAgent.code.firstaid < 5)
			{
				MapAgent.code.firstaid++;
				MapAgent.code.playerPoints--;
			}
			break;
		case "inventorymanagement":
			if (MapAgent.code.playerPoints > 0 && MapAgent.code.inventorymanagement < 5)
			{
				MapAgent.code.inventorymanagement++;
				MapAgent.code.playerPoints--;
			}
			break;
		// Raising this skill unlocks one more heavy-equipment package when RefreshEquipment runs
		// at the end of this call.
		case "heavyequipment":
			if (MapAgent.code.playerPoints > 0 && MapAgent.code.heavyequipment < 5)
			{
				MapAgent.code.heavyequipment++;
				MapAgent.code.playerPoints--;
			}
			break;
		case "trading":
			if (MapAgent.code.playerPoints > 0 && MapAgent.code.trading < 5)
			{
				MapAgent.code.trading++;
				MapAgent.code.playerPoints--;
			}
			break;
		case "navigation":
			if (MapAgent.code.playerPoints > 0 && MapAgent.code.navigation < 5)
			{
				MapAgent.code.navigation++;
				MapAgent.code.playerPoints--;
			}
			break;
		case "medical":
			if (MapAgent.code.playerPoints > 0 && MapAgent.code.medical < 5)
			{
				MapAgent.code.medical++;
				MapAgent.code.playerPoints--;
			}
			break;
		case "looting":
			if (MapAgent.code.playerPoints > 0 && MapAgent.code.looting < 5)
			{
				MapAgent.code.looting++;
				MapAgent.code.playerPoints--;
			}
			break;
		case "training":
			if (MapAgent.code.playerPoints > 0 && MapAgent.code.training < 5)
			{
				MapAgent.code.training++;
				MapAgent.code.playerPoints--;
			}
			break;
		case "commanding":
			if (MapAgent.code.playerPoints > 0 && MapAgent.code.commanding < 5)
			{
				MapAgent.code.commanding++;
				MapAgent.code.playerPoints--;
			}
			break;
		// The weapon cap is read from gen.GetMaxWeaponPoints() on every call, not stored, so it
		// follows whatever that method returns at the time.
		case "pistol":
			if (gen.weaponPoints > 0 && gen.pistolPoints < gen.GetMaxWeaponPoints())
			{
				gen.pistolPoints++;
				gen.weaponPoints--;
			}
			break;
		case "smg":
			if (gen.weaponPoints > 0 && gen.smgPoints < gen.GetMaxWeaponPoints())
			{
				gen.smgPoints++;
				gen.weaponPoints--;
			}
			break;
		case "shotgun":
			if (gen.weaponPoints > 0 && gen.shotgunPoints < gen.GetMaxWeaponPoints())
			{
				gen.shotgunPoints++;
				gen.weaponPoints--;
			}
			break;
		case "rifle":
			if (gen.weaponPoints > 0 && gen.riflePoints < gen.GetMaxWeaponPoints())
			{
				gen.riflePoints++;
				gen.weaponPoints--;
			}
			break;
		case "assaultrifle":
			if (gen.weaponPoints > 0 && gen.assaultRiflePoints < gen.GetMaxWeaponPoints())
			{
				gen.assaultRiflePoints++;
				gen.weaponPoints--;
			}
			break;
		case "machinegun":
			if (gen.weaponPoints > 0 && gen.machinegunPoints < gen.GetMaxWeaponPoints())
			{
				gen.machinegunPoints++;
				gen.weaponPoints--;
			}
			break;
		case "launcher":
			if (gen.weaponPoints > 0 && gen.launcherPoints < gen.GetMaxWeaponPoints())
			{
				gen.launcherPoints++;
				gen.weaponPoints--;
			}
			break;
		}
		// Runs after every case, including no change: gen recomputes its stats, then the screen
		// and the player inventory are rebuilt through their coroutines.
		gen.UpdateStats();
		StartCoroutine(RefreshEquipment());
		StartCoroutine(playerInventory.Initiate());
	}

	public virtual void Main()
	{
	}
}
