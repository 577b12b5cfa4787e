/*
 * Holds a weapon's firing stats and builds its attachment visuals. Start fills defaults for a shot
 * count, range, spread or bullet speed left at zero. The CheckAttachment coroutine hides every
 * attachment model and destroys its spawned copy, waits one frame, then spawns the silencer,
 * flashlight and scope prefabs from gen whose names match each model. From what it finds it sets
 * silenced, pitch and curAimingPos. The Switch methods only change the fire-mode icon that
 * UICombat shows.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Weapon : MonoBehaviour
{
    /// <summary>
    /// Provides the attachment prefabs. An attachment is recognised when its model's name equals
    /// the name of one of these prefabs.
    /// </summary>
    public NPCGen gen;

    public virtual void Start()
    {
        // Pitch starts at 1. CheckAttachment sets it to 4 for a silenced weapon and back to 1
        // otherwise.
        pitch = 1;

        // A zero here means the field was left unset, so it gets a default. For example, shotNum 0
        // becomes 1.
        if (shotNum == 0)
        {
            shotNum = 1;
        }

        if (spread == 0)
        {
            spread = 0;
        }

        if (range == 0)
        {
            range = 60;
        }

        // A spread left at 0 ends up as 0.15, so an exact zero spread cannot be kept. A very small
        // positive value has to be used instead.
        if (spread == 0)
        {
            spread = 0.15f;
        }

        if (bulletSpeed == 0)
        {
            bulletSpeed = 2000;
        }
    }

    private Vector3 originalLocatorAngles;
    public WeaponType weaponType;
    public Transform tracer;
    public Transform ammoPrefab;
    public float firingNoise;
    public float bulletSpeed;
    public float spread;
    public float damage;
    public float range;
    public int shotNum;
    public int magSize;
    public float interval;
    public FiringMode firingMode;
    public int burstAmount;
    public float burstInterval;
    public int weaponPoint;
    public GameObject warhead;
    /// <summary>
    /// Each entry pairs a placeholder model transform with the spawned prefab copy in instantiated
    /// and an aiming position in pos.
    /// </summary>
    public WeaponAttachment[] attachments;

    /// <summary>
    /// Start this with StartCoroutine, otherwise the one-frame wait between teardown and rebuild
    /// has no effect.
    /// </summary>
    public virtual IEnumerator CheckAttachment()
    {
        WeaponAttachment attachment = null;
        IEnumerator enumerator = attachments.GetEnumerator();
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is WeaponAttachment))
            {
                current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(WeaponAttachment));
            }

            attachment = (WeaponAttachment)current;
            // Teardown pass: every model is hidden, and only the models that get a prefab again
            // below are shown again.
            if (attachment.model)
            {
                attachment.model.gameObject.SetActive(false);
            }

            if (attachment != null && attachment.instantiated)
            {
                Destroy(attachment.instantiated.gameObject);
            }
        }

        // Destroy only takes effect at the end of the frame. After waiting one frame the destroyed
        // copies compare as null, so the !attachment.instantiated checks below spawn fresh ones.
        yield return null;
        silenced = false;
        // These are reset before the scan so that removing a silencer brings silenced back to
        // false and pitch back to 1.
        pitch = 1;
        bool usingScope = new bool();
        curAimingPos = Vector3.zero;
        IEnumerator iterator = attachments.GetEnumerator();
        while (iterator.MoveNext())
        {
            object current = iterator.Current;
            if (!(current is WeaponAttachment))
            {
                current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(WeaponAttachment));
            }

            attachment = (WeaponAttachment)current;
            if (attachment != null && attachment.model)
            {
                // Example: when a model has the same name as gen.rifleSilencer, a copy is spawned
                // under it, silenced becomes true and pitch becomes 4. The pistol silencer below
                // has the same effect.
                if (gen.rifleSilencer && attachment.model.name == gen.rifleSilencer.name)
                {
                    silenced = true;
                    pitch = 4;
                    if (!attachment.instantiated)
                    {
                        attachment.instantiated = Utility.Instantiate(gen.rifleSilencer);
                        attachment.instantiated.gameObject.SetActive(true);
                        // The copy is parented first and then given zero local position and
                        // rotation with unit scale, so it sits exactly on the placeholder model.
                        attachment.instantiated.parent = attachment.model;
                        attachment.instantiated.localScale = Vector3.one;
                        attachment.instantiated.localPosition = Vector3.zero;
                        attachment.instantiated.localEulerAngles = Vector3.zero;
                        attachment.model.gameObject.SetActive(true);
                    }
                }

                if (gen.pistolSilencer && attachment.model.name == gen.pistolSilencer.name)
                {
                    silenced = true;
                    pitch = 4;
                    if (!attachment.instantiated)
                    {
                        attachment.instantiated = Utility.Instantiate(gen.pistolSilencer);
                        attachment.instantiated.gameObject.SetActive(true);
                        attachment.instantiated.parent = attachment.model;
                        attachment.instantiated.localScale = Vector3.one;
                        attachment.instantiated.localPosition = Vector3.zero;
                        attachment.instantiated.localEulerAngles = Vector3.zero;
                        attachment.model.gameObject.SetActive(true);
                    }
                }

                // Flashlights only spawn a copy. They change neither silenced, pitch nor the
                // aiming position.
                if (gen.pistolFlashlight && attachment.model.name == gen.pistolFlashlight.name && !attachment.instantiated)
                {
                    attachment.instantiated = Utility.Instantiate(gen.pistolFlashlight);
                    attachment.instantiated.gameObject.SetActive(true);
                    attachment.instantiated.parent = attachment.model;
                    attachment.instantiated.localScale = Vector3.one;
                    attachment.instantiated.localPosition = Vector3.zero;
                    attachment.instantiated.localEulerAngles = Vector3.zero;
                    attachment.model.gameObject.SetActive(true);
                }

                if (gen.rifleFlashlight && attachment.model.name == gen.rifleFlashlight.name && !attachment.instantiated)
                {
                    attachment.instantiated = Utility.Instantiate(gen.rifleFlashlight);
                    attachment.instantiated.gameObject.SetActive(true);
                    attachment.instantiated.parent = attachment.model;
                    attachment.instantiated.localScale = Vector3.one;
                    attachment.instantiated.localPosition = Vector3.zero;
                    attachment.instantiated.localEulerAngles = Vector3.zero;
                    attachment.model.gameObject.SetActive(true);
                }

                // When gen has a rifleScope, only that scope can set the aim position. The "Iron
                // Sight" branch runs only when no rifleScope prefab is assigned.
                if (gen.rifleScope)
                {
                    if (attachment.model.name == gen.rifleScope.name)
                    {
                        if (!attachment.instantiated)
                        {
                            attachment.instantiated = Utility.Instantiate(gen.rifleScope);
                            attachment.instantiated.gameObject.SetActive(true);
                            attachment.instantiated.parent = attachment.model;
                            attachment.instantiated.localScale = Vector3.one;
                            attachment.instantiated.localPosition = Vector3.zero;
                            attachment.instantiated.localEulerAngles = Vector3.zero;
                            attachment.model.gameObject.SetActive(true);
                            usingScope = true;
                        }

                        // The aim position is taken from the attachment's own pos, even when the
                        // copy already existed.
                        curAimingPos = attachment.pos;
                    }
                }
                else
                {
                    // An iron sight has no prefab, so its model is shown directly and its pos is
                    // used.
                    if (attachment.model.name == "Iron Sight")
                    {
                        attachment.model.gameObject.SetActive(true);
                        curAimingPos = attachment.pos;
                        usingScope = true;
                    }
                }

                if (attachment.instantiated)
                {
                    // GetComponentsInChildren includes the root itself, so the copy and every
                    // descendant are moved to layer 0, whatever layers the prefab used.
                    UnityScript.Lang.Array childs = (UnityScript.Lang.Array)attachment.instantiated.GetComponentsInChildren(
                        typeof(Transform));
                    IEnumerator iterator2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(childs);
                    while (iterator2.MoveNext())
                    {
                        object currentChild = iterator2.Current;
                        if (!(currentChild is Transform))
                        {
                            currentChild = Boo.Lang.Runtime.RuntimeServices.Coerce(currentChild, typeof(Transform));
                        }

                        var child = (Transform)currentChild;
                        if (child)
                        {
                            child.gameObject.layer = 0;
                            UnityScript.Lang.UnityRuntimeServices.Update(iterator2, child);
                        }
                    }
                }
            }
        }

        // With no scope spawned and no Iron Sight matched, aiming falls back to ironAimingPos. For
        // example, attachments holding only a silencer end with curAimingPos equal to
        // ironAimingPos.
        if (!usingScope)
        {
            curAimingPos = ironAimingPos;
        }
    }

    /// <summary>
    /// Fallback aim position, used when no sight attachment sets curAimingPos.
    /// </summary>
    public Vector3 ironAimingPos;
    public bool silenced;
    /// <summary>
    /// Sound pitch: 1 normally and 4 when a silencer is attached.
    /// </summary>
    public float pitch;
    public Vector3 curAimingPos;
    public AudioClip sndUnsilenced;
    public AudioClip sndSilenced;
    public AudioClip sndBolt;
    public AudioClip sndReload;
    /// <summary>
    /// Only the fire-mode icon changes here. The firingMode field is not modified.
    /// </summary>
    public virtual void SwitchToBurst()
    {
        UICombat.code.fireMode.texture = RM.code.iconBurst;
    }

    /// <summary>
    /// Sets the automatic-fire icon. Like SwitchToBurst, it leaves firingMode unchanged.
    /// </summary>
    public virtual void SwitchToAuto()
    {
        UICombat.code.fireMode.texture = RM.code.iconAuto;
    }

    /// <summary>
    /// Sets the single-shot icon. The firingMode field is left unchanged.
    /// </summary>
    public virtual void SwitchToSemi()
    {
        UICombat.code.fireMode.texture = RM.code.iconSingle;
    }
}
