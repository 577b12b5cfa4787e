// Stand-in for the first-person controller and weapon kit that Player and FPSWeapon talk to: only
// the receivers of its messages that the game's jobs need. It keeps what it is told, shows the
// weapon chosen, turns the bound keys into the weapons' fire, reload, fire-mode and grenade messages
// and the mouse into the look; it walks, draws and plays nothing.
using UnityEngine;

/// <summary>The controller on the player's body: the stats that the player hands it each tick, the
/// keys and the look's inversion from the settings; each frame the bound keys work the weapons.</summary>
public class KitController : MonoBehaviour
{
    public float energy, speedMult = 1, recoilRate;
    public KeyCode keyReload, keyCrouch, keyProne, keyRun, keyJump, keyGrenade, keyFireMode, keyFire, keyAim,
        keyLeft, keyRight, keyForward, keyBack, keyLeanLeft, keyLeanRight;
    public bool invertX, invertY;
    public void SetEnergy(float value) { energy = value; }
    public void SetSpeedMult(float value) { speedMult = value; }
    public void SetRecoilRate(float value) { recoilRate = value; }
    public void SetKeyReload(KeyCode key) { keyReload = key; }
    public void SetKeyCrouch(KeyCode key) { keyCrouch = key; }
    public void SetKeyProne(KeyCode key) { keyProne = key; }
    public void SetKeyRun(KeyCode key) { keyRun = key; }
    public void SetKeyJump(KeyCode key) { keyJump = key; }
    public void SetKeyGrenade(KeyCode key) { keyGrenade = key; }
    public void SetKeyFireMode(KeyCode key) { keyFireMode = key; }
    public void SetKeyFire(KeyCode key) { keyFire = key; }
    public void SetKeyAim(KeyCode key) { keyAim = key; }
    public void SetKeyLeft(KeyCode key) { keyLeft = key; }
    public void SetKeyRight(KeyCode key) { keyRight = key; }
    public void SetKeyForward(KeyCode key) { keyForward = key; }
    public void SetKeyBack(KeyCode key) { keyBack = key; }
    public void SetKeyLeanLeft(KeyCode key) { keyLeanLeft = key; }
    public void SetKeyLeanRight(KeyCode key) { keyLeanRight = key; }
    public void SetInvertX(bool on) { invertX = on; }
    public void SetInvertY(bool on) { invertY = on; }
    /// <summary>The view looks level again.</summary>
    public void ResetRotationX() { GetComponentInChildren<KitLook>().transform.localEulerAngles = Vector3.zero; }
    /// <summary>A dead body takes no more keys.</summary>
    public void Freeze() { enabled = false; }

    void Update()
    {
        var hands = GetComponentInChildren<KitWeaponManager>();
        var held = hands.inHand && hands.inHand.gameObject.activeSelf ? hands.inHand.GetComponent<KitWeapon>() : null;
        if (held)
        {
            held.PullTrigger(Input.GetKeyDown(keyFire), Input.GetKey(keyFire));
            if (Input.GetKeyDown(keyReload)) held.ReloadClip();
            if (Input.GetKeyDown(keyFireMode)) held.NextFireMode();
        }
        if (Input.GetKeyDown(keyGrenade)) hands.Throw();
    }
}

/// <summary>The kit's mouse look on the player's view: the mouse turns the body and tilts the view by
/// the sensitivity, each way turned round where the controller inverts it.</summary>
public class KitLook : MonoBehaviour
{
    public float sensitivity = 1;
    public void SetSensitivity(float value) { sensitivity = value; }

    void Update()
    {
        var body = GetComponentInParent<KitController>();
        float x = Input.GetAxis("Mouse X") * sensitivity * (body.invertX ? -1 : 1);
        float y = Input.GetAxis("Mouse Y") * sensitivity * (body.invertY ? -1 : 1);
        if (!body.enabled || x == 0 && y == 0) return;
        body.transform.Rotate(0, x, 0);
        float pitch = Mathf.Repeat(transform.localEulerAngles.x + 180, 360) - 180 - y;
        transform.localEulerAngles = new Vector3(Mathf.Clamp(pitch, -80, 80), 0, 0);
    }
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
        RefreshAmmunition();
    }

    public void TemporaryHideWeapon() { if (inHand) inHand.gameObject.SetActive(false); }
    public void SelectPreviousWeapon() { if (inHand) inHand.gameObject.SetActive(true); }
    public void HolsterWeapon() { TemporaryHideWeapon(); inHand = null; }

    public void RefreshAmmunition()
    {
        if (inHand && inHand.GetComponent<KitWeapon>())
            inHand.SendMessage("UpdateAmmoGUI", inHand.GetComponent<KitWeapon>().bulletsLeft, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The grenade key: the hands take the thrower (the weapon with a projectile), which
    /// learns its count as it shows; if it has any, a projectile is thrown along the hand's facing
    /// and the thrower is told; then the hands hold what they held.</summary>
    public void Throw()
    {
        foreach (Transform slot in transform)
        {
            var thrower = slot.GetComponent<KitWeapon>();
            if (!thrower || !thrower.projectile) continue;
            slot.gameObject.SetActive(true);
            if (thrower.ammo > 0)
            {
                var grenade = Instantiate(thrower.projectile, slot.position + slot.forward, slot.rotation);
                if (grenade.GetComponent<Rigidbody>()) grenade.GetComponent<Rigidbody>().velocity = slot.forward * 15 + Vector3.up * 3;
                slot.SendMessage("SpawnProjectile", grenade);
            }
            slot.gameObject.SetActive(slot == inHand);
            return;
        }
    }
}

/// <summary>A weapon of the kit: what the game tells it about sound, magazine, rate, rounds left
/// in reserve and the scope's camera; the rounds in its clip and its fire mode (semi, burst of
/// three, auto). A thrower has the projectile it throws.</summary>
public class KitWeapon : MonoBehaviour
{
    public AudioClip fireSound, reloadSound;
    public int clipSize, bulletsLeft, ammo;
    public float fireRate;
    int fireMode, shotsDue;
    float nextShot;
    public GameObject scopeCamera, projectile;
    static readonly string[] modes = { "SwitchToSemi", "SwitchToBurst", "SwitchToAuto" };
    public void SetFireSound(AudioClip clip) { fireSound = clip; }
    public void SetReloadSound(AudioClip clip) { reloadSound = clip; }
    public void SetClipSize(int size) { clipSize = bulletsLeft = size; }
    public void SetFireRate(float rate) { fireRate = rate; }
    public void SetAmmo(int rounds) { ammo = rounds; }
    public void SetScopeCamera(GameObject cam) { scopeCamera = cam; }

    /// <summary>The fire key this frame: a press is one round, or three in burst; in auto the round
    /// goes on while the key is held. A round leaves the clip at most every fireRate seconds, and
    /// the weapon is told it fired and how many rounds are left.</summary>
    public void PullTrigger(bool pressed, bool held)
    {
        if (pressed) shotsDue = fireMode == 1 ? 3 : 1;
        if (fireMode == 2) shotsDue = held ? 1 : 0;
        if (bulletsLeft <= 0) shotsDue = 0;
        if (shotsDue == 0 || Time.time < nextShot) return;
        shotsDue--;
        bulletsLeft--;
        nextShot = Time.time + fireRate;
        SendMessage("OpenFire");
        SendMessage("UpdateAmmoGUI", bulletsLeft);
    }

    /// <summary>The reload key: with rounds in reserve and room in the clip, the weapon is told to
    /// reload and the clip is full.</summary>
    public void ReloadClip()
    {
        if (ammo <= 0 || bulletsLeft >= clipSize) return;
        SendMessage("Reload");
        bulletsLeft = clipSize;
        SendMessage("UpdateAmmoGUI", bulletsLeft);
    }

    /// <summary>The fire-mode key: semi, burst, auto and round again; the weapon is told the mode.</summary>
    public void NextFireMode()
    {
        fireMode = (fireMode + 1) % modes.Length;
        SendMessage(modes[fireMode]);
    }
}
