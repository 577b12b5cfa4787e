/*
 * A UI slot that holds one equipped item of a fixed ItemType and moves items between itself, the
 * item UICombat.code.selectedItem is carrying, and an owner: UIInventory.code.gen for most types,
 * or MapAgent.code for ItemType.he and ItemType.hea. Select places, swaps or picks up an item, and
 * Update sends the item to MapAgent's storage on a right-click release. SetItem only redraws the
 * slot and its button. Pointer enter sets init and pointer exit clears it, so right-click acts
 * only while the cursor is over the slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class EquipmentSlot : MonoBehaviour
{
	/// <summary>
	/// Texture shown when SetItem is called with change true and a null item.
	/// </summary>
	public Texture2D emptyIcon;
	public Transform storage;
	/// <summary>
	/// The currently equipped transform; set by Select and SetItem, and null means the slot is
	/// empty.
	/// </summary>
	public Transform item;
	/// <summary>
	/// Select accepts a carried item only when its Item.itemType equals this; the value also
	/// chooses which owner (gen or MapAgent.code) receives add and remove calls.
	/// </summary>
	public ItemType itemType;
	/// <summary>
	/// Set while hovered; Update's right-click handling does nothing unless it is true.
	/// </summary>
	public bool init;
	public EquipmentSlot()
	{
	}

	/// <summary>
	/// Clears any hover state left from before the slot was disabled, so a right-click after
	/// re-enabling doesn't act until the pointer enters again.
	/// </summary>
	public virtual void OnEnable()
	{
		init = false;
	}

	/// <summary>
	/// There are three cases: carrying a matching item onto a filled slot swaps them, carrying one
	/// onto an empty slot places it, and carrying nothing picks up the equipped item. Carrying an
	/// item of another type changes nothing, but OnPointerExit still runs.
	/// </summary>
	public virtual void Select()
	{
		if ((bool) UICombat.code.selectedItem)
		{
			if (((Item) UICombat.code.selectedItem.GetComponent(typeof(Item))).itemType == itemType)
			{
				print("sa");
				if ((bool) item)
				{
					// The old item must be saved before item is overwritten, because it becomes
					// the new carried item.
					Transform previousItem = this.item;
					// The old item is removed from its owner before the new one is added under
					// this slot's transform name.
					if (itemType != ItemType.he && itemType != ItemType.hea)
					{
						UIInventory.code.gen.RemoveItem(this.item);
						UIInventory.code.gen.AddItem(UICombat.code.selectedItem, transform.name, false);
					}
					else
					{
						MapAgent.code.RemoveItem(this.item);
						MapAgent.code.AddItem(UICombat.code.selectedItem, transform.name, false);
					}
					// These two lines complete the swap: the slot takes the carried item and the
					// hand takes the old one, so the hand is never empty after a swap.
					this.item = UICombat.code.selectedItem;
					UICombat.code.selectedItem = previousItem;
					StartCoroutine(UIInventory.code.RefreshEquipment());
				}
				else
				{
					if (itemType != ItemType.he && itemType != ItemType.hea)
					{
						UIInventory.code.gen.AddItem(UICombat.code.selectedItem, transform.name, false);
					}
					else
					{
						MapAgent.code.AddItem(UICombat.code.selectedItem, transform.name, false);
					}
					item = UICombat.code.selectedItem;
					// Placing into an empty slot leaves nothing carried.
					UICombat.code.selectedItem = null;
					StartCoroutine(UIInventory.code.RefreshEquipment());
				}
			}
		}
		else if ((bool) item)
		{
			// Picking up detaches the item from the owner that matches its type and puts it in the
			// hand.
			if (itemType != ItemType.he && itemType != ItemType.hea)
			{
				UIInventory.code.gen.RemoveItem(item);
			}
			else
			{
				MapAgent.code.RemoveItem(item);
			}
			UICombat.code.selectedItem = item;
			StartCoroutine(UIInventory.code.RefreshEquipment());
		}
		// Runs after every click, hiding info and tooltip and clearing init, so right-click needs
		// a fresh pointer enter.
		OnPointerExit();
	}

	/// <summary>
	/// On a right mouse release while hovered over a filled slot, the item is offered to
	/// MapAgent.code._Storage. Only if AddItem returns true is it removed from both gen and
	/// MapAgent.code, whatever its type, and the equipment display refreshed.
	/// </summary>
	public virtual void Update()
	{
		if (init && (bool) item)
		{
			if (Input.GetMouseButtonUp(1))
			{
				if (MapAgent.code._Storage.AddItem(item))
				{
					init = false;
					UIInventory.code.gen.RemoveItem(item);
					MapAgent.code.RemoveItem(item);
					StartCoroutine(UIInventory.code.RefreshEquipment());
					OnPointerExit();
				}
			}
		}
	}

	/// <summary>
	/// With change false the slot is locked: the button is disabled and RM's locked icon is shown.
	/// With change true the button is enabled and the slot shows the item's icon in white, or
	/// emptyIcon when _item is null.
	/// </summary>
	public virtual void SetItem(bool change, Transform _item)
	{
		if (change)
		{
			((Button) GetComponent(typeof(Button))).interactable = true;
			if ((bool) _item)
			{
				item = _item;
				((RawImage) GetComponent(typeof(RawImage))).texture = ((Item) _item.GetComponent(typeof(Item))).icon;
				((RawImage) GetComponent(typeof(RawImage))).color = Color.white;
				// A scope is tinted red unless it fits. It fits when no rifle is equipped, or when
				// one of the rifle's attachment models has the same name as the scope. For
				// example, with attachment models "A" and "B", a scope named "B" stays white and
				// one named "C" turns red. A rifle with zero attachments also turns every scope
				// red.
				if (((Item) _item.GetComponent(typeof(Item))).itemType == ItemType.rifleScope)
				{
					bool scopeFits = default(bool);
					if ((bool) UIInventory.code.gen.rifle)
					{
						if (((Weapon) UIInventory.code.gen.rifle.GetComponent(typeof(Weapon))).attachments.Length > 0)
						{
							int i = 0;
							WeaponAttachment[] rifleAttachments = ((Weapon) UIInventory.code.gen.rifle.GetComponent(typeof(Weapon))).attachments;
							for (int length = rifleAttachments.Length; i < length; i++)
							{
								if ((bool) rifleAttachments[i].model && rifleAttachments[i].model.name == _item.name)
								{
									scopeFits = true;
									break;
								}
							}
						}
					}
					else
					{
						scopeFits = true;
					}
					if (!scopeFits)
					{
						((RawImage) GetComponent(typeof(RawImage))).color = Color.red;
					}
				}
			}
			else
			{
				item = null;
				((RawImage) GetComponent(typeof(RawImage))).color = Color.white;
				((RawImage) GetComponent(typeof(RawImage))).texture = emptyIcon;
			}
		}
		else
		{
			((Button) GetComponent(typeof(Button))).interactable = false;
			((RawImage) GetComponent(typeof(RawImage))).color = Color.white;
			((RawImage) GetComponent(typeof(RawImage))).texture = RM.code.iconLocked;
		}
	}

	/// <summary>
	/// Shows info for the item, which may be null, and arms right-click. On an empty slot it adds a
	/// tooltip chosen by the slot's transform name. Only languages 0 and 1 are handled, misc1 to
	/// misc12 share one label, and an unlisted name or other language adds no tooltip.
	/// </summary>
	public virtual void OnPointerEnter()
	{
		UICombat.code.ShowInfo(item);
		init = true;
		if (!item)
		{
			if (UISettings.code.language == 0)
			{
				string name = transform.name;
				if (name == "shirt")
				{
					UICombat.code.AddTooltip("Clothes");
				}
				else if (name == "armor")
				{
					UICombat.code.AddTooltip("Body Armor");
				}
				else if (name == "pants")
				{
					UICombat.code.AddTooltip("Pants");
				}
				else if (name == "shoes")
				{
					UICombat.code.AddTooltip("Shoes");
				}
				else if (name == "pistol")
				{
					UICombat.code.AddTooltip("Pistol");
				}
				else if (name == "rifle")
				{
					UICombat.code.AddTooltip("Rifle");
				}
				else if (name == "launcher")
				{
					UICombat.code.AddTooltip("Launcher");
				}
				else if (name == "helmet")
				{
					UICombat.code.AddTooltip("Helmet");
				}
				else if (name == "mask")
				{
					UICombat.code.AddTooltip("Mask/Goggle");
				}
				else if (name == "kneepad")
				{
					UICombat.code.AddTooltip("Knee Protection");
				}
				else if (name == "glove")
				{
					UICombat.code.AddTooltip("Gloves");
				}
				else if (name == "misc1")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "misc2")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "misc3")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "misc4")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "misc5")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "misc6")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "misc7")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "misc8")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "misc9")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "misc10")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "misc11")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "misc12")
				{
					UICombat.code.AddTooltip("Belt");
				}
				else if (name == "rifleScope")
				{
					UICombat.code.AddTooltip("Rifle Scope");
				}
				else if (name == "rifleSilencer")
				{
					UICombat.code.AddTooltip("Rifle Silencer");
				}
				else if (name == "pistolSilencer")
				{
					UICombat.code.AddTooltip("Pistol Silencer");
				}
				else if (name == "rifleFlashlight")
				{
					UICombat.code.AddTooltip("Rifle Flashlight");
				}
				else if (name == "pistolFlashlight")
				{
					UICombat.code.AddTooltip("Pistol Flashlight");
				}
			}
			else if (UISettings.code.language == 1)
			{
				string name2 = transform.name;
				if (name2 == "shirt")
				{
					UICombat.code.AddTooltip("衣服");
				}
				else if (name2 == "armor")
				{
					UICombat.code.AddTooltip("身体护甲");
				}
				else if (name2 == "pants")
				{
					UICombat.code.AddTooltip("裤子");
				}
				else if (name2 == "shoes")
				{
					UICombat.code.AddTooltip("鞋子");
				}
				else if (name2 == "pistol")
				{
					UICombat.code.AddTooltip("手枪");
				}
				else if (name2 == "rifle")
				{
					UICombat.code.AddTooltip("主武器");
				}
				else if (name2 == "launcher")
				{
					UICombat.code.AddTooltip("发射器");
				}
				else if (name2 == "helmet")
				{
					UICombat.code.AddTooltip("头盔");
				}
				else if (name2 == "mask")
				{
					UICombat.code.AddTooltip("面罩/头戴设备");
				}
				else if (name2 == "kneepad")
				{
					UICombat.code.AddTooltip("腿部护具");
				}
				else if (name2 == "glove")
				{
					UICombat.code.AddTooltip("手套");
				}
				else if (name2 == "misc1")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "misc2")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "misc3")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "misc4")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "misc5")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "misc6")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "misc7")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "misc8")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "misc9")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "misc10")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "misc11")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "misc12")
				{
					UICombat.code.AddTooltip("腰带");
				}
				else if (name2 == "rifleScope")
				{
					UICombat.code.AddTooltip("主武器瞄准具");
				}
				else if (name2 == "rifleSilencer")
				{
					UICombat.code.AddTooltip("主武器消声器");
				}
				else if (name2 == "pistolSilencer")
				{
					UICombat.code.AddTooltip("手枪消声器");
				}
				else if (name2 == "rifleFlashlight")
				{
					UICombat.code.AddTooltip("步枪手电附件");
				}
				else if (name2 == "pistolFlashlight")
				{
					UICombat.code.AddTooltip("手枪手电附件");
				}
			}
		}
	}

	/// <summary>
	/// Hides both info and tooltip, unlike the plain hover exits of the other slot types.
	/// </summary>
	public virtual void OnPointerExit()
	{
		UICombat.code.HideInfo();
		UICombat.code.HideTooltip();
		init = false;
	}

	public virtual void Main()
	{
	}
}
