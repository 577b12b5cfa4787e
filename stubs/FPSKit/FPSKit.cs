// Stand-in for the first-person controller and weapon kit that Player and FPSWeapon talk to: only
// the receivers of its messages that the game's jobs need. It keeps what it is told and shows the
// weapon chosen; it moves, aims, draws and plays nothing.
using UnityEngine;

/// <summary>The controller on the player's body: the stats that the player hands it each tick.</summary>
public class KitController : MonoBehaviour
{
    public float energy, speedMult = 1, recoilRate;
    public void SetEnergy(float value) { energy = value; }
    public void SetSpeedMult(float value) { speedMult = value; }
    public void SetRecoilRate(float value) { recoilRate = value; }
}

/// <summary>The kit's camera, the object named "FPSCamera": night vision on or off.</summary>
public class KitCamera : MonoBehaviour
{
    public bool nvEnabled;
    public void SetNVEnabled(bool on) { nvEnabled = on; }
}

/// <summary>The weapon manager: its children are the weapons the hands can hold, each named after
/// the item it shows; the one chosen is shown and told which item it is.</summary>
public class KitWeaponManager : MonoBehaviour
{
    public Transform inHand;

    public void SelectWeaponByName(Transform item)
    {
        Transform chosen = transform.Find(item.name);
        if (!chosen) return;
        foreach (Transform weapon in transform) weapon.gameObject.SetActive(weapon == chosen);
        inHand = chosen;
        chosen.SendMessage("ScyncFPSWeapon", item, SendMessageOptions.DontRequireReceiver);
    }

    public void TemporaryHideWeapon() { if (inHand) inHand.gameObject.SetActive(false); }
    public void SelectPreviousWeapon() { if (inHand) inHand.gameObject.SetActive(true); }
    public void HolsterWeapon() { TemporaryHideWeapon(); inHand = null; }

    public void RefreshAmmunition()
    {
        if (inHand && inHand.GetComponent<KitWeapon>())
            inHand.SendMessage("UpdateAmmoGUI", inHand.GetComponent<KitWeapon>().bulletsLeft, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>A weapon of the kit: what the game tells it about sound, magazine, rate, rounds left
/// in reserve and the scope's camera.</summary>
public class KitWeapon : MonoBehaviour
{
    public AudioClip fireSound, reloadSound;
    public int clipSize, bulletsLeft, ammo;
    public float fireRate;
    public GameObject scopeCamera;
    public void SetFireSound(AudioClip clip) { fireSound = clip; }
    public void SetReloadSound(AudioClip clip) { reloadSound = clip; }
    public void SetClipSize(int size) { clipSize = bulletsLeft = size; }
    public void SetFireRate(float rate) { fireRate = rate; }
    public void SetAmmo(int rounds) { ammo = rounds; }
    public void SetScopeCamera(GameObject cam) { scopeCamera = cam; }
}
