using UnityEngine;
using System.Collections;

/// <summary>
/// A pickable item. Its price, sell and buy costs, level and drop chance are derived from the
/// attached stat scripts.
/// </summary>
[System.Serializable]
// Pickable Item class
public class Item : MonoBehaviour
{
	private Weapon _Weapon;			// Quick link to Weapon script
	private Ammo _Ammo;				// Quick link to Ammo script
	private Medicine _Medicine;		// Quick link to Medicine script
	private Equipment _Equipment;	// Quick link to Equipment script
	private Food _Food;				// Quick link to Food

	public string[] names;           // Names for different languages
	public Transform owner;			// Item owner
	public int level = 0;			// Your item drop Level
	private float dropChance = 0;    // Chance item can get dropped

	public int cost;				// Item cost
	private int baseCost = -1;		// The cost set in the inspector, which GetCost prices from
	public float costMultipiler;    // Set to a higher rate so the cost gets bouncing

	public int sellCost;			// How much merchant will buy
	public int buyCost;				// How much merchant will sell

	public ItemType itemType;		// Type of item
	public Texture2D icon;			// Texture of items
	public AudioClip inventorySound;    // Drop or pick sounds
	public float condition;			// Percentage of intactness
	public int amount;     			// Amount of items
	public string description;    // This description will be shown on screen
	public bool equipped;
	public Transform belongTo;		// Used when player stealing items
	public bool isSteal;			// If this item get nicked
	public int marksmanshipRequirement;



	private int count = 0;

	public int slotIndex;		// Index number in the slot

	public Item()
	{
		condition = 1;
		amount = 1;
	}
	public virtual void Start ()
	{
		GetCost ();                       // Call function get cost when the game starts

		GetName ();

		StartCoroutine (Initiate());
	}

	public virtual string GetName()
	{
		if (names.Length == 0) {
			names = new string[2];
			for (int i = 0; i < names.Length; i++)
				names [i] = transform.name;
		}
		// Empty entries fall back to the object name. Index by UISettings language, which must be
		// smaller than names.Length.
		for (int i = 0; i < names.Length; i++) if (names [i] == string.Empty) names [i] = transform.name;
		
		string localizedName = null ;
		
		localizedName = names[UISettings.code.language];
		
		return localizedName;
	}

	// Wait a second
	public virtual IEnumerator Initiate()
	{
		yield return new WaitForSeconds(1.0f);
	}

	// Take item into the storage as player owned items
	public virtual void TakeItem ()
	{
		// If the item were add into the storages of player get deactivated 
		if (MapAgent.code._Storage.AddItem (this.transform))
			this.gameObject.SetActive (false);
	}

	//Generates cost dynamically
	public virtual int GetCost ()
	{
		if (!_Weapon)                               
			_Weapon = gameObject.GetComponent<Weapon>();		// Quick weapon script
		if (!_Ammo)
			_Ammo = gameObject.GetComponent<Ammo>();			// Quick ammo script
		if (!_Medicine)
			_Medicine = gameObject.GetComponent<Medicine>();	// Quick medicine script
		if (!_Equipment)
			_Equipment = gameObject.GetComponent<Equipment>();	// Quick equipment script
		if (!_Food)
			_Food = gameObject.GetComponent<Food>();			// Quick food script

		// A multiplier of 0 is taken to mean unset, so it cannot be used to make an item free.
		if (costMultipiler == 0)				// If the cost multiplies is not set 
			costMultipiler = 1.0f;				// default cost multipiler

		if (baseCost < 0)						// Kept on the first call, before cost is overwritten
			baseCost = cost;

		// Only one branch applies, in this order: weapon, then equipment, then ammo, then food. An
		// item with several scripts is priced by the first one found.
		if(_Weapon)									// If this item is a weapon 
		{
			// For example, damage 20, mag 30, bullet speed 100 and range 10 give 200 + 450 + 100 +
			// 50 = 800.
			cost = (int)(_Weapon.damage * _Weapon.damage * 0.5f + 	// Get cost
				_Weapon.magSize * _Weapon.magSize * 0.5f +
				_Weapon.bulletSpeed * 1.0f +
				_Weapon.range * 5);

			// With 2 or 3 shots the factor is below 1, so the cost goes down. For example, 2 shots
			// gives a factor of 0.6.
			if (_Weapon.shotNum > 1)
				cost = (int)((float)cost * (_Weapon.shotNum * 0.3f));

			if (_Weapon.tracer)
				cost = (int)((float)cost * 1.1f);

			// Interval, spread and noise lower the cost, which can go negative. A negative cost
			// still falls into level 1.
			cost = (int)((float)cost - _Weapon.interval * 1000);

			if (_Weapon.shotNum <= 1)
			{
				cost = (int)((float)cost - _Weapon.spread * 2000);
				cost = (int)((float)cost - _Weapon.firingNoise * 10);
			}

			// Adjust cost for individual types
			switch(_Weapon.weaponType)
			{
			case WeaponType.pistol:
				cost = (int)((float)cost * 1.0f);
				break;
			case WeaponType.smg:
				cost = (int)((float)cost * 1.1f);
				break;
			case WeaponType.shotgun:
				cost = (int)((float)cost * 1.1f);
				break;
			case WeaponType.rifle:
				cost = (int)((float)cost * 1.3f);
				break;
			case WeaponType.assaultrifle:
				cost = (int)((float)cost * 1.4f);
				break;
			case WeaponType.machinegun:
				cost = (int)((float)cost * 1.5f);
				break;
			case WeaponType.launcher:
				cost = (int)((float)cost * 1.5f);
				break;
                

			}

			// Adjust cost with the cost multiplies
			cost = (int)((float)cost * costMultipiler);

			// A merchants' sell cost would be lower than buy cost
			
			sellCost = (int)((float)cost * 0.2f);			// Merchant's cost adjust
			buyCost = (int)((float)cost * 1.0f);			
		}
		else if(_Equipment)							// if this item is an equipment
		{
			cost = 20 + _Equipment.armor * 70 + _Equipment.armor * _Equipment.armor;
			cost += _Equipment.health;

			// Adjust cost with the cost multiplies
			cost = (int)((float)cost * costMultipiler);
			
			sellCost = (int)((float)cost * 0.2f);
			buyCost = (int)((float)cost * 0.8f);
		}
		else if(_Ammo)								// if this item is an ammo
		{
			// Ammo cost uses the Ammo script's amount, not the item's amount.
			cost = (int)((float)_Ammo.costPerRound * _Ammo.amount);
			cost = (int)((float)cost * costMultipiler);

			sellCost = cost * 1;
			buyCost = cost * 2;
		}
		else if(_Food)								// if this item is a food
		{
			// When isFood is false, cost starts from the inspector's cost and only the morale bonus
			// is added on top.
			if(_Food.isFood)						// if this one host thing in it
				cost = (int)((float)amount * 0.5f);
			else
				cost = baseCost;

			cost += _Food.moraleBuff * 20;

			cost = (int)((float)cost * costMultipiler);
			
			sellCost = (int)((float)cost * 0.8f);
			buyCost = (int)((float)cost * 1.0f);
		}
		else
		{
			// Items with no stat script keep the cost set in the inspector, times the multiplier.
			cost = (int)((float)baseCost * costMultipiler);
			
			sellCost = (int)((float)cost * 1.0f);
			buyCost = (int)((float)cost * 1.3f);
		}

		// The merchant's buying price is capped so it never goes above its selling price.
		if (sellCost > buyCost)
			sellCost = buyCost;
		

        //Generates drop chance dynamically
		
			if (cost < 100) {
				level = 1;
				dropChance = 0.8f;
			} else if (cost < 200) {
				level = 2;
				dropChance = 0.6f;
			} else if (cost < 500) {
				level = 3;
				dropChance = 0.4f;
			} else if (cost < 1000) {
				level = 4;
				dropChance = 0.3f;
			} else if (cost < 3000) {
				level = 5;
				dropChance = 0.2f;
			} else if (cost < 6000) {
				level = 6;
				dropChance = 0.1f;
			} else {
				level = 7;
				dropChance = 0.05f;
			}
		return cost;
	}

	public virtual bool CanDrop()
	{
		GetCost ();
		// Returns true with probability dropChance.
		return Random.Range (0, 1f) >= dropChance ? false : true; //return true or false if item can be dropped
	}
	

	// Get icon texture
	public virtual Texture2D GetIcon()
	{
		if (!icon) {
			// Loads the preview by object name. Instantiated copies named "(Clone)" will not find
			// it.
			icon = Resources.Load ("Textures/ItemPreviews/" + gameObject.name) as Texture2D;
			
		}
		
		return icon;
	}

	// Condition decrease 
	public virtual void DailyUpdate()
	{
		// Condition is set to 1 by default, so one call takes it to 0.
		if (condition > 0)								// If the condition is greater than zero 
			condition -= 1;								// decrease it by one 
	}

	// Parent item
	public virtual IEnumerator Mount(Transform _owner)
	{
		// Wait for a second
		yield return new WaitForSeconds(1.0f);

		owner = _owner;                                 // Get new owner
	}

	// Parent item done
	public virtual void DisMount()
	{
		owner = null;                                   // Set owner to null  
	}

	// Wearing item down, fixing time
	public virtual void Fix()
	{

	}

	// Custom item destroy event
	public virtual void OnDestroy()
	{
		
	}

	public virtual void SnapToGround()
	{
		// The ray starts 2000 units up so it lands on the highest surface below, skipping layers
		// 11, 13 and 16.
		Vector3 tmpPos = transform.position + new Vector3(0, 2000, 0);

		var laymask1 = 1 << 11;
		var laymask2 = 1 << 13;
		var laymask3 = 1 << 16;

		var finallayermask = ~(laymask1 | laymask2 | laymask3);

		RaycastHit hit;
		if(Physics.Raycast(tmpPos, Vector3.down, out hit, 100000.0f, finallayermask))
			transform.position = hit.point;
		
    }
}
