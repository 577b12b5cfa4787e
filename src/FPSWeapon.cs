/*
 * Drives a first-person weapon: it fires volleys of randomly spread shots, reports firing noise,
 * and mirrors the current Weapon's stats and attachments onto this object. ScyncFPSWeapon loads a
 * Weapon component, pushes its sounds, magazine size and fire rate to sibling components through
 * SendMessage, then calls CheckAttachment to rebuild the attachment models. OpenFire calls
 * ShotsFired once per shot. Each shot spawns a tracer and, unless the tracer is a grenade,
 * raycasts for a hit that applies damage and a delayed physics push. Start must run before any
 * firing, because it stores the locator's resting angles and builds the raycast layer mask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class FPSWeapon : MonoBehaviour
{
	/// <summary>
	/// Resting local rotation of the locator, captured in Start. ShotsFired restores it before
	/// every shot so random spread does not build up from shot to shot.
	/// </summary>
	private Vector3 originalLocatorAngles;
	public Weapon weapon;
	public Transform locator;
	public Transform attachmentGroup;
	public GameObject warhead;
	/// <summary>
	/// Attachment transforms spawned by InstantiateAttachment. CheckAttachment empties it first, so
	/// re-syncing a weapon does not stack copies.
	/// </summary>
	public CommonArray instantiatedAttachments;
	public bool silenced;

	private int layerMask;
	private RaycastHit hit;

	public virtual void Start()
	{
		if (this.locator)
		{
			this.originalLocatorAngles = this.locator.localEulerAngles;
		}
		this.layerMask = 1 << 11;
		int ignoreRaycast = 4;
		int itemlayer = 1 << 15;
		int enviolayer = 1 << 16;
		int constructlayer = 1 << 17;
		// The mask excludes layer 11, bit value 4 (layer 2, Unity's Ignore Raycast layer) and
		// layers 15, 16 and 17. The raycast in ShotsFired can hit every other layer.
		this.layerMask = ~(this.layerMask | ignoreRaycast | itemlayer | enviolayer | constructlayer);
	}

	public virtual void OpenFire()
	{
		// Each iteration is one ShotsFired call, so a weapon with shotNum 8 rolls spread and
		// damage eight times per volley.
		for (int i = 0; i < this.weapon.shotNum; i++)
		{
			this.ShotsFired();
			if (this.warhead)
			{
				this.warhead.SetActive(false);
			}
		}
		// Example: firingNoise 50 gives 10 when silenced, and at night 10 * 1.2 + 15 = 27.
		// Unsilenced at night it gives 50 * 1.2 + 15 = 75.
		float noise = 0f;
		if (this.silenced)
		{
			noise += this.weapon.firingNoise * 0.2f;
		}
		else
		{
			noise += this.weapon.firingNoise;
		}
		if (Global.code.atNight)
		{
			noise *= 1.2f;
			noise += 15f;
		}
		ID idComponent = (ID)Player.code.GetComponent(typeof(ID));
		// The noise is added to the player's running firingNoise total and truncated to an int.
		idComponent.firingNoise = (int)((float)idComponent.firingNoise + noise);
		// About one volley in twenty alerts squads, and only when a current army exists with at
		// least one squad. Each non-null squad receives the player's transform and this volley's
		// noise.
		if (UnityEngine.Random.Range(0f, 1f) < 0.05f && MapAgent.code.curArmy && Extensions.get_length(((Army)MapAgent.code.curArmy.GetComponent(typeof(Army))).squads.items) > 0)
		{
			foreach (Transform squad in ((Army)MapAgent.code.curArmy.GetComponent(typeof(Army))).squads.items)
			{
				if (squad)
				{
					((Squad)squad.GetComponent(typeof(Squad))).SoundDetected(Player.code.transform, (int)noise);
				}
			}
		}
	}

	/// <summary>
	/// Run as a coroutine, this shows the warhead again 0.1 seconds later, undoing the hide done in
	/// OpenFire.
	/// </summary>
	public virtual IEnumerator ReloadWarhead()
	{
		yield return new WaitForSeconds(0.1f);
		if (this.warhead)
		{
			this.warhead.SetActive(true);
		}
	}

	public virtual void Reload()
	{
		// A magazine is taken from the misc slots that UpdateAmmoGUI counts, as ThrowGrenade does.
		if (!UICheat.code.infiniteAmmo)
		{
			MapAgent.code.gen.RemoveMisc(this.weapon.ammoPrefab.name);
		}
	}

	public virtual void ShotsFired()
	{
		float distanceToTarget = 0f;
		Health health = null;
		Damage damage = null;
		// A silencer cuts damage by a fifth, e.g. 50 becomes 40.
		float _damage = this.weapon.damage;
		if (this.silenced)
		{
			_damage *= 0.8f;
		}
		float curSpread;
		// The spread shrinks by 0.1 per weaponPoint, e.g. spread 2 with weaponPoint 5 gives 2 *
		// (1.5 - 0.5) = 2.
		curSpread = this.weapon.spread * (1.5f - (float)this.weapon.weaponPoint * 0.1f);
		float gMarksmanship = MapAgent.code.gen.marksmanship;
		// A quadratic in marksmanship scales the spread: at 0 the factor is 1, and at 10 it is 1 -
		// 0.223 - 0.325 ≈ 0.45, so a spread of 2 becomes about 0.9.
		curSpread = (-0.0022307693f * gMarksmanship * gMarksmanship - 0.032538462f * gMarksmanship + 1f) * curSpread;
		this.locator.localEulerAngles = this.originalLocatorAngles;
		Transform tracerClone = null;
		// Pitch and yaw each get a uniform offset in [-curSpread, curSpread] degrees. The offset
		// turns the locator, so the tracer and the raycast below both follow the spread direction.
		float pitch = this.locator.eulerAngles.x - UnityEngine.Random.Range(0f - curSpread, curSpread);
		Vector3 angles = this.locator.eulerAngles;
		angles.x = pitch;
		this.locator.eulerAngles = angles;
		float yaw = this.locator.eulerAngles.y - UnityEngine.Random.Range(0f - curSpread, curSpread);
		angles = this.locator.eulerAngles;
		angles.y = yaw;
		this.locator.eulerAngles = angles;
		if (this.weapon.tracer)
		{
			// Rocket tracers spawn 1 unit ahead of the locator and all others 30 units. Collision
			// with the player's collider is then ignored so the clone cannot hit the shooter.
			if (this.weapon.tracer.GetComponent(typeof(Rocket)))
			{
				tracerClone = Transform.Instantiate(this.weapon.tracer, this.locator.position + this.locator.forward * 1f, this.locator.rotation);
			}
			else
			{
				tracerClone = Transform.Instantiate(this.weapon.tracer, this.locator.position + this.locator.forward * 30f, this.locator.rotation);
			}
			Physics.IgnoreCollision((Collider)tracerClone.GetComponent(typeof(Collider)), (Collider)Player.code.GetComponent(typeof(Collider)), true);
			if (this.silenced)
			{
				((Rigidbody)tracerClone.GetComponent(typeof(Rigidbody))).AddForce(this.locator.forward * this.weapon.bulletSpeed * 0.8f);
			}
			else
			{
				((Rigidbody)tracerClone.GetComponent(typeof(Rigidbody))).AddForce(this.locator.forward * this.weapon.bulletSpeed);
			}
			if (tracerClone.GetComponent(typeof(Explosive)))
			{
				((Explosive)tracerClone.GetComponent(typeof(Explosive))).owner = Player.code.transform;
			}
			if (tracerClone.GetComponent(typeof(Projectile)))
			{
				((Projectile)tracerClone.GetComponent(typeof(Projectile))).damage = _damage * 1f;
				// About one projectile in four has its rend component destroyed, so only part of
				// the shots keep it.
				if (UnityEngine.Random.Range(0, 100) < 25 && ((Projectile)tracerClone.GetComponent(typeof(Projectile))).rend)
				{
					UnityEngine.Object.Destroy(((Projectile)tracerClone.GetComponent(typeof(Projectile))).rend);
				}
			}
		}
		// A grenade skips the instant raycast: its time is set to 0 and the clone itself carries
		// the shot.
		if (tracerClone && tracerClone.GetComponent(typeof(Grenade)))
		{
			((Grenade)tracerClone.GetComponent(typeof(Grenade))).time = 0;
		}
		else
		{
			// The hit test is instant and reaches 40 units. On a miss, any tracer keeps flying. A
			// Character hit returns before damage is applied and before the tracer is destroyed.
			if (!Physics.Raycast(this.locator.position, this.locator.forward, out this.hit, 40f, this.layerMask))
			{
				return;
			}
			if (this.hit.collider.GetComponent(typeof(Character)))
			{
				return;
			}
			distanceToTarget = Vector3.Distance(this.hit.point, this.locator.position);
			health = (Health)this.hit.collider.GetComponent(typeof(Health));
			if (tracerClone)
			{
				UnityEngine.Object.Destroy(tracerClone.gameObject);
			}
			if ((bool)health)
			{
				damage = new Damage(_damage, 0, Player.code.transform);
				// Damage is randomized to 90–100 percent, e.g. 40 becomes between 36 and 40.
				damage.pd = damage.pd * UnityEngine.Random.Range(0.9f, 1f);
				// The hit indicator becomes fully opaque only when the struck Health has a body
				// part.
				if (health.bodyPart != BodyParts.none)
				{
					Color indicatorColor = UICombat.code.hitIndicator.color;
					indicatorColor.a = 1f;
					UICombat.code.hitIndicator.color = indicatorColor;
				}
				health.SprayBlood(this.hit.point, this.hit.normal);
				health.TakeDamage(damage);
				// The push uses the randomized damage and is applied by AddForce one frame later.
				StartCoroutine(AddForce(this.hit, damage.pd));
				damage = null;
			}
		}
	}

    /// <summary>
    /// After waiting one frame, pushes any hit rigidbody at the hit point along this object's
    /// forward with strength damage * 20, e.g. 36 gives 720.
    /// </summary>
    public virtual IEnumerator AddForce(RaycastHit hit, float _damage)
	{
		yield return null;
		if (hit.rigidbody)
		{
			hit.rigidbody.AddForceAtPosition(_damage * 20f * this.transform.forward, hit.point);
		}
	}

	/// <summary>
	/// Example: 12 bullets left with 3 magazines in the misc slots shows "12/3", and with magSize
	/// 30 it sends SetAmmo 90.
	/// </summary>
	public virtual void UpdateAmmoGUI(int bulletsLeft)
	{
		int magazineCount = 0;
		magazineCount = MapAgent.code.gen.GetMiscItemCount(this.weapon.ammoPrefab.name);
		if (UICombat.code)
		{
			UICombat.code.ammoText.text = (bulletsLeft.ToString() + "/") + magazineCount;
		}
		this.SendMessage("SetAmmo", magazineCount * this.weapon.magSize);
		Player.code.weaponInHand = this;
	}

	public virtual void FPSWeaponReload()
	{
	}

	/// <summary>
	/// These SendMessage calls use the default options, so each expects a receiver on this
	/// GameObject. CheckAttachment has to follow, since it reads the newly assigned weapon.
	/// </summary>
	public virtual void ScyncFPSWeapon(Transform _weapon)
	{
		this.weapon = (Weapon)_weapon.GetComponent(typeof(Weapon));
		this.SendMessage("SetFireSound", this.weapon.sndUnsilenced);
		this.SendMessage("SetReloadSound", this.weapon.sndReload);
		this.SendMessage("SetClipSize", this.weapon.magSize);
		this.SendMessage("SetFireRate", this.weapon.interval);
		this.CheckAttachment();
	}

	public virtual void CheckAttachment()
	{
		this.instantiatedAttachments.DeleteItems();
		if (this.weapon.shotNum == 0)
		{
			// OpenFire loops shotNum times, so raising 0 to 1 keeps every volley at least one
			// shot.
			this.weapon.shotNum = 1;
		}
		if (this.weapon.spread == 0)
		{
			this.weapon.spread = 0;
		}
		this.silenced = false;
		this.SendMessage("SetPitch", this.weapon.pitch, SendMessageOptions.DontRequireReceiver);
		if (this.weapon.curAimingPos != Vector3.zero)
		{
			this.SendMessage("SetAimingPos", this.weapon.curAimingPos, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			this.SendMessage("ResetAimingPos", SendMessageOptions.DontRequireReceiver);
		}
		// Attachments with an instantiated prefab are always spawned. An "Iron Sight" model is
		// spawned only while its GameObject is active.
		foreach (WeaponAttachment attachment in this.weapon.attachments)
		{
			if (attachment != null)
			{
				if (attachment != null && attachment.instantiated)
				{
					InstantiateAttachment(attachment);
				}
				if (attachment.model.name == "Iron Sight")
				{
					if (attachment.model.gameObject.activeSelf)
					{
						InstantiateAttachment(attachment);
					}
				}
			}
		}
	}

	public virtual void InstantiateAttachment(WeaponAttachment attachment)
	{
		Transform attach = null;
		// The instantiated prefab takes precedence over the model. Either way the copy takes the
		// model's local rotation, scale and position under attachmentGroup.
		if (attachment.instantiated)
		{
			attach = Utility.Instantiate(attachment.instantiated);
		}
		else if (attachment.model)
		{
			attach = Utility.Instantiate(attachment.model);
		}
		attach.gameObject.SetActive(true);
		attach.parent = this.attachmentGroup;
		attach.localEulerAngles = attachment.model.localEulerAngles;
		attach.localScale = attachment.model.localScale;
		attach.localPosition = attachment.model.localPosition;
		// A scope hands its camera to the sibling receiver of SetScopeCamera.
		if (attach.GetComponent(typeof(Scope)) && ((Scope)attach.GetComponent(typeof(Scope))))
		{
			this.SendMessage("SetScopeCamera", ((Scope)attach.GetComponent(typeof(Scope))).cam);
		}
		instantiatedAttachments.AddItem(attach);
		UnityScript.Lang.Array componentsInChildren = (UnityScript.Lang.Array)(System.Array)attach.GetComponentsInChildren(typeof(Transform));
		foreach (Transform child in componentsInChildren)
		{
			if ((bool)child)
			{
				// GetComponentsInChildren includes the attachment itself, so the root and all its
				// children move to layer 8.
				child.gameObject.layer = 8;
			}
		}
	}

	public virtual void SwitchToBurst()
	{
		// The three Switch methods only swap the fire-mode icon shown by UICombat.
		UICombat.code.fireMode.texture = (Texture)RM.code.iconBurst;
	}

	public virtual void SwitchToAuto()
	{
		UICombat.code.fireMode.texture = (Texture)RM.code.iconAuto;
	}

	public virtual void SwitchToSemi()
	{
		UICombat.code.fireMode.texture = (Texture)RM.code.iconSingle;
	}

	/// <summary>
	/// Writes a sight position into the live weapon and into the same-named weapon in
	/// RM.code.weapons. The position goes to every sight attachment, or to ironAimingPos when there
	/// is none.
	/// </summary>
	public virtual void EditorSetSightPos(Vector3 pos)
	{
		Transform diskWeapon = null;
		foreach (Transform weapKey in RM.code.weapons)
		{
			if ((bool)weapKey && weapKey.name == this.weapon.name)
			{
				diskWeapon = weapKey;
				break;
			}
		}
    	bool hasSightAttachment = false;
        foreach (WeaponAttachment attachment in this.weapon.attachments)
        {
            if (attachment != null)
            {
                if ((bool)attachment.instantiated)
                {
                    MonoBehaviour.print(this.transform.name + attachment.instantiated.name);
                    attachment.pos = pos;
                    hasSightAttachment = true;
                }
                if (attachment.model.name == "Iron Sight" && attachment.model.gameObject.activeSelf)
                {
                    MonoBehaviour.print(this.transform.name + " Iron Sight");
                    attachment.pos = pos;
                    hasSightAttachment = true;
                }
            }
        }
        if (!hasSightAttachment)
        {
            weapon.ironAimingPos = pos;
            MonoBehaviour.print(this.transform.name + " Iron Sight");
        }
		// Positions are copied by index, which requires a matching weapon to be found and both
		// attachment arrays to line up in order and count.
		for (int i = 0; i < Extensions.get_length(this.weapon.attachments); i++)
		{
			((Weapon)diskWeapon.GetComponent(typeof(Weapon))).attachments[i].pos = this.weapon.attachments[i].pos;
		}
		((Weapon)diskWeapon.GetComponent(typeof(Weapon))).ironAimingPos = this.weapon.ironAimingPos;
	}
	public virtual void Main()
	{
	}
}
