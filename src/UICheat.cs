/*
 * Holds cheat flags and actions. The first instance becomes UICheat.code and deactivates its own
 * object one frame after Awake. The flag methods only set booleans for other code to read. The
 * other methods kill units, kill the player, add credits or experience, or fill storage with
 * copies of every clothing or weapon prefab.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UICheat : MonoBehaviour {
    [NonSerialized]
    public static UICheat code;
    public bool infiniteAmmo;
    public bool invinsible;
    public bool captureAll;
    public bool canFastForward;

    /// <summary>
    /// Later instances skip this and stay active. The static code keeps pointing to the first
    /// instance after it is deactivated, so its methods can still be called.
    /// </summary>
    public virtual void Awake() {
        if (!(UICheat.code)) {
            UICheat.code = this;
            StartCoroutine(Initiate());
        }
    }

    public virtual IEnumerator Initiate() {
        // Deactivation happens one frame later, so the object is active for its first frame.
        yield return null;
        gameObject.SetActive(false);
    }

    public virtual void InfiniteAmmo() {
        infiniteAmmo = true;
    }

    public virtual void CaptureAll() {
        captureAll = true;
    }

    public virtual void Invinsible() {
        invinsible = true;
    }

    public virtual void NB() {
    }

    public virtual void KillAllEnemies() {
        DoKillAllEnemies();
    }

    /// <summary>
    /// Null squads and units are skipped. Each unit's damageSource is set to the player before Die
    /// is sent, and units without a Die receiver are ignored.
    /// </summary>
    public virtual void DoKillAllEnemies() {
        Transform squad;
        int squadIndex = 0;
        Transform[] squads = ((Army)(MapAgent.code.curArmy.GetComponent(typeof(Army)))).squads.items;
        for (int squadCount = squads.Length; squadIndex < squadCount; squadIndex++) {
            squad = squads[squadIndex];
            if (squad) {
                int unitIndex = 0;
                Transform[] units = ((Squad)(squad.GetComponent(typeof(Squad)))).units.items;
                for (int unitCount = units.Length; unitIndex < unitCount; unitIndex++) {
                    Transform squadMate = units[unitIndex];
                    if (squadMate) {
                        ((Health)(squadMate.GetComponent(typeof(Health)))).damageSource = Player.code.transform;
                        ((Character)(squadMate.GetComponent(typeof(Character)))).SendMessage("Die", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    public virtual void KillPlayer() {
        Player.code.AddHealth(-800.0f);
    }

    public virtual void KillCompanions() {
        Transform squadMate;
        int squadIndex = 0;
        // Reads the Army component on the MapAgent object itself, not curArmy. Die is sent without
        // DontRequireReceiver, so a unit without a Die method logs an error.
        Transform[] squads = ((Army)(MapAgent.code.GetComponent(typeof(Army)))).squads.items;
        for (int squadCount = squads.Length; squadIndex < squadCount; squadIndex++) {
            Transform squad = squads[squadIndex];
            if (!squad) continue;
            IEnumerator units = UnityRuntimeServices.GetEnumerator(((Squad)(squad.GetComponent(typeof(Squad)))).units.items);
            for (; units.MoveNext();) {
                object current = units.Current;
                if (!(current is Transform)) {
                    current = RuntimeServices.Coerce(current, typeof(Transform));
                }

                squadMate = (Transform)current;
                if (squadMate) {
                    squadMate.SendMessage("Die");
                    UnityRuntimeServices.Update(units, squadMate);
                }
            }
        }
    }

    /// <summary>
    /// Adds 10000 credits per call.
    /// </summary>
    public virtual void Add1000() {
        MapAgent.code._Storage.credits += 10000;
    }

    public virtual void AddExp() {
        MapAgent.code.gen.AddExp(10000);
    }

    /// <summary>
    /// maxSlots is raised to 150 before adding items. Each call instantiates every non-null prefab
    /// again, so repeated calls add duplicates.
    /// </summary>
    public virtual void GetAllClothes() {
        ((Storage)(MapAgent.code.GetComponent(typeof(Storage)))).maxSlots = 150;
        Transform item = null;
        int index = 0;
        Transform[] clothing = RM.code.clothing;
        for (int count = clothing.Length; index < count; index++) {
            if (clothing[index]) {
                item = Utility.Instantiate(clothing[index]);
                ((Storage)(MapAgent.code.GetComponent(typeof(Storage)))).AddItem(item);
            }
        }
    }

    /// <summary>
    /// Works the same way as GetAllClothes, but for RM.code.weapons.
    /// </summary>
    public virtual void GetAllWeapons() {
        ((Storage)(MapAgent.code.GetComponent(typeof(Storage)))).maxSlots = 150;
        Transform item = null;
        int index = 0;
        Transform[] weapons = RM.code.weapons;
        for (int count = weapons.Length; index < count; index++) {
            if (weapons[index]) {
                item = Utility.Instantiate(weapons[index]);
                ((Storage)(MapAgent.code.GetComponent(typeof(Storage)))).AddItem(item);
            }
        }
    }

    /// <summary>
    /// Only sets the flag that other code reads.
    /// </summary>
    public virtual void EnableFastForward() {
        canFastForward = true;
    }

    public virtual void Main() {}
} // class UICheat
