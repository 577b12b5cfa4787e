/*
 * Runs a gun held by a character: firing, spread, hit damage and reloading. Mount takes an owner,
 * after which Trigger loops calls to OpenFire, which spends a round and starts one ShotsFired
 * coroutine per pellet. ShotsFired aims, widens the aim by a spread angle, and then either
 * raycasts and applies damage after a travel delay, or launches a physics projectile. The flags
 * isBreaking, canFire, loopHandle and isReloading are shared across these coroutines and gate one
 * another. Mount must run before firing, because OpenFire and ShotsFired read the owner,
 * _Character and _ID that it sets.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class WeaponRaycast : MonoBehaviour
{
    public Transform owner;

    public Character _Character;

    private Weapon weapon;

    private Item _Item;

    private ID _ID;

    private Transform bullet;

    private Transform tempMuzzleFx;

    /// <summary>
    /// Rounds in the magazine; OpenFire takes one per call and starts a reload when it reaches
    /// zero.
    /// </summary>
    public int curMag = 30;

    public GameObject magPrefab;

    public bool noAmmo;

    /// <summary>
    /// True from the moment a shot starts until the fire interval ends, so a new Trigger call made
    /// during that time exits at once.
    /// </summary>
    public bool isBreaking;

    public bool loopHandle;

    /// <summary>
    /// Cleared by any mode other than auto so the Trigger loop runs once; StopTrigger sets it true
    /// again.
    /// </summary>
    public bool canFire;

    public bool isReloading;

    public Transform muzzleFx;

    public Transform locator;

    /// <summary>
    /// Raycast origin, created in Start and turned every shot toward the target plus a random
    /// spread.
    /// </summary>
    public Transform realMuzzleLocator;

    private int layerMask;

    /// <summary>
    /// Spread half-angle in degrees, rebuilt for every pellet in ShotsFired.
    /// </summary>
    public float newShakeness;

    /// <summary>
    /// Recoil that grows by 0.1 per pellet until it reaches at least 1 and decays in
    /// CheckCombatStats.
    /// </summary>
    private float recoilShakeness;

    private AudioSource audioSource;

    private SoundDistance _SoundDistance;

    /// <summary>
    /// Rounds missing at reload start, stored so that Reloaded can add them once the 3-second wait
    /// ends.
    /// </summary>
    private int neededAmount;

    private int ammoLeft;

    public virtual void Start()
    {
        // The starting value 4 is bit 2, so the mask combines layers 2, 15, 16, 17 and 20; the
        // inversion makes raycasts hit every layer except these.
        layerMask = 4;
        int layer = 20;
        int layer2 = 15;
        int layer3 = 16;
        int layer4 = 17;
        layerMask = ~(layerMask | (1 << layer) | (1 << layer2) | (1 << layer3) | (1 << layer4));
        // A new object is placed 0.5 units above the locator and parented to the weapon so that it
        // follows it.
        realMuzzleLocator = new GameObject().transform;
        realMuzzleLocator.position = locator.position;
        Vector3 muzzlePosition = realMuzzleLocator.position;
        muzzlePosition.y = realMuzzleLocator.position.y + 0.5f;
        realMuzzleLocator.position = muzzlePosition;
        realMuzzleLocator.parent = transform;
        _Item = (Item)GetComponent(typeof(Item));
        weapon = (Weapon)GetComponent(typeof(Weapon));
        audioSource = (AudioSource)GetComponent(typeof(AudioSource));
        _SoundDistance = (SoundDistance)GetComponent(typeof(SoundDistance));
        // Clears noAmmo every 10 seconds, starting 10 seconds after Start.
        InvokeRepeating("CS5", 10, 10);
    }

    public virtual void CS5()
    {
        noAmmo = false;
    }

    public virtual void OnDisable()
    {
        isBreaking = false;
        canFire = true;
        isReloading = false;
    }

    public virtual IEnumerator Mount(Transform _owner)
    {
        // Waits one frame before reading components from the owner.
        yield return null;
        noAmmo = false;
        owner = _owner;
        _Character = (Character)owner.GetComponent(typeof(Character));
        _ID = (ID)owner.GetComponent(typeof(ID));
        isBreaking = false;
        isReloading = false;
        StopTrigger();
        // Cancelling first keeps repeated mounts from stacking a second 0.1-second schedule.
        CancelInvoke("CheckCombatStats");
        InvokeRepeating("CheckCombatStats", 0.1f, 0.1f);
    }

    public virtual void CheckCombatStats()
    {
        if (!(recoilShakeness <= 0))
        {
            // Moves recoil a fraction toward zero on each tick; with a frame delta of 0.02 the
            // factor is 0.06, so recoil falls by 6% per call.
            recoilShakeness = Mathf.Lerp(recoilShakeness, 0, Time.deltaTime * 3);
        }
    }

    public virtual void DisMount()
    {
        transform.parent = RM.code.gameObject.transform;
        isBreaking = false;
        StopTrigger();
    }

    public virtual void Draw()
    {
        isBreaking = false;
        isReloading = false;
        StopTrigger();
    }

    public virtual void Holster()
    {
        isBreaking = false;
        isReloading = false;
        StopTrigger();
    }

    public virtual void Drop()
    {
        transform.parent = Global.code.gameObject.transform;
        isBreaking = false;
        StopTrigger();
    }

    public virtual IEnumerator Trigger()
    {
        loopHandle = true;
        // The loop ends when StopTrigger clears loopHandle, when a previous shot is still in its
        // interval, when a non-auto mode has cleared canFire, or when the character is not ready.
        while (loopHandle && (!isBreaking && canFire && (bool)_Character.weaponReady))
        {
            if (!isReloading)
            {
                if (weapon.firingMode != FiringMode.auto)
                {
                    canFire = false;
                }
                isBreaking = true;
                if (weapon.burstAmount > 1)
                {
                    // Burst weapons fire burstAmount rounds spaced burstInterval apart within one
                    // pass of the loop.
                    for (int i = 0; i < weapon.burstAmount; i++)
                    {
                        OpenFire();
                        yield return new WaitForSeconds(weapon.burstInterval);
                    }
                }
                else
                {
                    OpenFire();
                }
                if ((bool)weapon.sndBolt)
                {
                    // The bolt sound plays 0.4 s after the shot and adds to the wait before the
                    // next pass.
                    yield return new WaitForSeconds(0.4f);
                    StartCoroutine(_SoundDistance.Play(weapon.sndBolt));
                }
            }
            else
            {
                // A reload in progress ends the trigger loop, and the shooter has to trigger again
                // afterward.
                break;
            }
            yield return new WaitForSeconds(weapon.interval);
            isBreaking = false;
            yield return null;
        }
    }

    public virtual void StopTrigger()
    {
        loopHandle = false;
        canFire = true;
    }

    public virtual IEnumerator Reload()
    {
        if (!isReloading)
        {
            StopTrigger();
            // Example: magSize 30 and curMag 12 give 18, which Reloaded adds after the wait. A
            // full or overfull magazine gives 0 or less and sets noAmmo instead.
            neededAmount = weapon.magSize - curMag;
            if (neededAmount > 0)
            {
                isReloading = true;
                noAmmo = false;
                Global.code.audioSFX.pitch = 1;
                AudioSource.PlayClipAtPoint(weapon.sndReload, transform.position);
                if ((bool)magPrefab)
                {
                    magPrefab.SetActive(false);
                }
                if ((bool)weapon.sndBolt)
                {
                    audioSource.clip = weapon.sndBolt;
                    audioSource.Play();
                }
                ((Animator)owner.GetComponent(typeof(Animator))).SetTrigger("IsReload");
                // A fixed 3-second reload; isReloading blocks both OpenFire and new Reload calls
                // during it.
                yield return new WaitForSeconds(3);
                Reloaded();
            }
            else
            {
                noAmmo = true;
                isReloading = false;
            }
        }
    }

    public virtual void Reloaded()
    {
        isReloading = false;
        curMag += neededAmount;
        if ((bool)magPrefab)
        {
            magPrefab.SetActive(true);
        }
    }

    public virtual void OpenFire()
    {
        // Owners tagged "D" cannot fire.
        if ((bool)owner && owner.tag == "D")
        {
            return;
        }
        if (curMag > 0 && !isReloading)
        {
            curMag--;
            ((Animator)owner.GetComponent(typeof(Animator))).SetTrigger("IsShoot");
            tempMuzzleFx = ObjectPoolManager.code.SpawnPooledObj(0, locator.position, locator.rotation);
            tempMuzzleFx.forward = transform.forward;
            audioSource.pitch = weapon.pitch;
            StartCoroutine(_SoundDistance.Play(weapon.sndUnsilenced));
            // Each shot multiplies spread by 0.7 while it stays above 0.2: 1, 0.7, 0.49, 0.343,
            // 0.24, then 0.168, where it stops.
            if ((bool)_Character && !(_Character.spreadRate <= 0.2f))
            {
                _Character.spreadRate *= 0.7f;
            }
            for (int i = 0; i < weapon.shotNum; i++)
            {
                StartCoroutine(ShotsFired());
            }
        }
        // This runs after the decrement, so the shot that empties the magazine starts the reload
        // at once.
        if (curMag <= 0 && !isReloading)
        {
            StartCoroutine(Reload());
        }
    }

    public virtual IEnumerator ShotsFired()
    {
        float dist = 0;
        Health _Health = null;
        float distanceFactor = 0;
        Damage _damage = null;
        // Each pellet keeps its own hit through the travel-time wait.
        RaycastHit hit;
        if ((bool)_Character && (bool)_Character.target)
        {
            // 70% of shots aim at the body and 30% at the head, each lowered by up to 0.7 or
            // raised by up to 0.1 units.
            if (UnityEngine.Random.Range(0, 1f) < 0.7f)
            {
                realMuzzleLocator.forward = _Character.targetBody.position + new Vector3(0, UnityEngine.Random.Range(-0.7f, 0.1f), 0) - realMuzzleLocator.position;
            }
            else
            {
                realMuzzleLocator.forward = _Character.targetHead.position + new Vector3(0, UnityEngine.Random.Range(-0.7f, 0.1f), 0) - realMuzzleLocator.position;
            }
        }
        _ID.firingNoise = (int)(_ID.firingNoise + weapon.firingNoise);
        if ((bool)_Character)
        {
            newShakeness = 2.5f;
            if ((bool)_Character.target && ((ID)_Character.target.GetComponent(typeof(ID))).camouflageScore > 0)
            {
                newShakeness += ((ID)_Character.target.GetComponent(typeof(ID))).camouflageScore * 0.0025f;
            }
            if (_Character.stance == 0)
            {
                newShakeness++;
            }
            else
            {
                if (_Character.stance == 1)
                {
                    newShakeness += 0.5f;
                }
            }
            newShakeness += recoilShakeness;
            float speed = 0;
            speed = _ID.speed;
            newShakeness += speed * 0.1f;
            // Example: base 2.5, standing stance 0 gives 3.5, recoil 0.3 gives 3.8, speed 2 gives
            // 4.0; marksmanship 10 scales this by 6/15 to 1.6; spreadRate 1 keeps 1.6; weapon
            // spread 0.5 ends at 2.1 degrees. Marksmanship 16 removes every term before this line.
            newShakeness = newShakeness * ((16 - _Character.gen.marksmanship * 1f) / 15f);
            newShakeness *= 1f * _Character.spreadRate;
            if ((bool)Global.code.atNight && !_Character.squad.nv)
            {
                newShakeness *= 1.5f;
            }
            if (!(_Character.stagger <= 0))
            {
                newShakeness += _Character.stagger;
            }
            newShakeness += weapon.spread;
        }
        // A negative result is replaced with 0.05, so the random range below always has a small
        // width.
        if (!(newShakeness >= 0))
        {
            newShakeness = 0.05f;
        }
        // Pitch and yaw each move by a random amount within plus or minus newShakeness degrees.
        float angleX = realMuzzleLocator.eulerAngles.x - UnityEngine.Random.Range(-newShakeness, newShakeness);
        Vector3 angles = realMuzzleLocator.eulerAngles;
        angles.x = angleX;
        realMuzzleLocator.eulerAngles = angles;
        float angleY = realMuzzleLocator.eulerAngles.y - UnityEngine.Random.Range(-newShakeness, newShakeness);
        angles = realMuzzleLocator.eulerAngles;
        angles.y = angleY;
        realMuzzleLocator.eulerAngles = angles;
        // The visible locator copies the spread aim, so tracers and projectiles fly along the same
        // line as the raycast.
        locator.eulerAngles = realMuzzleLocator.eulerAngles;
        if (!(recoilShakeness >= 1f))
        {
            recoilShakeness += 0.1f;
        }
        if (!bullet)
        {
            Vector3 projection = locator.forward;
            Transform tracer = null;
            // A tracer appears for about 75% of pellets; its collider is removed, so it is only
            // visual and does not hit anything.
            if ((bool)weapon.tracer && UnityEngine.Random.Range(0, 100) < 75)
            {
                tracer = UnityEngine.Object.Instantiate(weapon.tracer, locator.position, locator.rotation);
                tracer.forward = projection;
                ((Rigidbody)tracer.GetComponent(typeof(Rigidbody))).AddForce(locator.forward * 10000);
                UnityEngine.Object.Destroy((Collider)tracer.GetComponent(typeof(Collider)));
            }
            if (Physics.Raycast(realMuzzleLocator.position, realMuzzleLocator.forward, out hit, 2000, layerMask))
            {
                // A hit on a collider that carries a Character ends the pellet without damage.
                if ((bool)(Character)hit.collider.GetComponent(typeof(Character)))
                {
                    yield break;
                }
                dist = Vector3.Distance(hit.point, realMuzzleLocator.position);
                _Health = (Health)hit.collider.GetComponent(typeof(Health));
                if ((bool)bullet)
                {
                    UnityEngine.Object.Destroy(bullet.gameObject);
                }
                if ((bool)_Health)
                {
                    // Damage falls off past weapon range: range 100 at distance 200 gives 0.5, and
                    // any hit within range gives 1.
                    distanceFactor = weapon.range / dist;
                    if (!(distanceFactor <= 1))
                    {
                        distanceFactor = 1;
                    }
                    _damage = new Damage(weapon.damage, 1, owner);
                    _damage.pd = _damage.pd * UnityEngine.Random.Range(0.9f, 1) * distanceFactor;
                    // Simulates bullet travel at 700 units per second, so a hit 350 units away
                    // lands 0.5 s later.
                    yield return new WaitForSeconds(dist / 700);
                    if ((bool)tracer)
                    {
                        UnityEngine.Object.Destroy(tracer.gameObject);
                    }
                    _Health.SprayBlood(hit.point, hit.normal);
                    _Health.TakeDamage(_damage);
                    StartCoroutine(AddForce(hit, _damage.pd));
                    _damage = null;
                }
            }
        }
        else
        {
            // Projectile mode launches a physics object with force 3500 and sets its Grenade time
            // to 0 instead of raycasting.
            Transform _bullet = UnityEngine.Object.Instantiate(bullet, locator.position, locator.rotation);
            ((Rigidbody)_bullet.GetComponent(typeof(Rigidbody))).AddForce(locator.forward * 3500);
            ((Grenade)_bullet.GetComponent(typeof(Grenade))).time = 0;
            if ((bool)magPrefab && curMag == 0)
            {
                magPrefab.SetActive(false);
            }
        }
    }

    public virtual IEnumerator AddForce(RaycastHit hit, float _damage)
    {
        // Waits one frame after the damage before pushing the body. The push is damage × 20 along
        // the weapon's forward direction, applied at the hit point.
        yield return null;
        if ((bool)hit.rigidbody)
        {
            hit.rigidbody.AddForceAtPosition(_damage * 20 * transform.forward, hit.point);
        }
    }

    public virtual void Main()
    {
    }
}
