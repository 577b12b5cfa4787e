/*
 * Runs one combat humanoid: Awake caches components and starts a once-per-second decision tick
 * (CS), and LateUpdate turns the body and feeds the animator every frame. The tick finds a visible
 * target, rolls stance changes, sets firing mode and trigger odds from distance, then sets agent
 * speed and pulls or releases the trigger; the frame update and the tick share target, stance,
 * triggerChance and weaponInHand. Hit methods take damage through per-zone armor that wears down,
 * and AddHealth scales it, plays reactions and passes it to Health. Die makes a corpse by tagging
 * it "D", spawning a ragdoll, freeing cover, crediting the kill and dropping loot. Start calls
 * RefreshAppearence, which builds the body, clothes and weapons from the gen record and copies its
 * health and armor.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using System;

[System.Serializable]
public class Character : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake and used in place of transform.
    /// </summary>
    private Transform myTransform;
    /// <summary>
    /// Supplies faction, display name and map icon; Die and AddHealth read it without a null check.
    /// </summary>
    private ID _ID;
    /// <summary>
    /// Holds current and max health and the last damageSource, which Die uses to credit the kill.
    /// </summary>
    private Health _Health;
    private AudioSource audioSource;
    private Animator anim;
    /// <summary>
    /// May be missing: LateUpdate, CheckCombatStats and SetDestination check it before use.
    /// </summary>
    private UnityEngine.AI.NavMeshAgent agent;
    /// <summary>
    /// Record that supplies health, armor, looks and weapon prefabs. AddHealth writes curHealth
    /// back to it, and Die either destroys its GameObject or detaches it.
    /// </summary>
    public NPCGen gen;
    public int squadIndex;
    public Squad squad;
    /// <summary>
    /// Hash of "nomove". CheckCombatStats compares it with the tag of the current base-layer state
    /// to freeze the agent.
    /// </summary>
    private int nomoveHash;
    /// <summary>
    /// Cover the character has claimed. When it falls back to a tree it holds the character's own
    /// transform, which has no Cover component.
    /// </summary>
    public Transform curCover;
    public Transform target;
    private bool firing;
    /// <summary>
    /// Filled from the target's ID.eye in SetTarget and cleared with the target.
    /// </summary>
    [HideInInspector]
    public Transform targetHead;
    /// <summary>
    /// Filled from the target's ID.head in SetTarget.
    /// </summary>
    [HideInInspector]
    public Transform targetBody;
    /// <summary>
    /// Last destination asked for. It is kept even when the agent can't take it.
    /// </summary>
    private Vector3 dest;
    /// <summary>
    /// Signed turn from ContAngle, sent to the animator's "Angle" float.
    /// </summary>
    private float angle;
    private Vector3 facingDir;
    /// <summary>
    /// SetStance sends these to "VerAimAngle" for stances 0, 1 and 2. Awake treats zero as unset.
    /// </summary>
    public float vertAngleStand;
    public float vertAngleCrouch;
    public float vertAngleProne;
    /// <summary>
    /// Chance per tick of pulling the trigger. CheckStats sets it and floors it at 0.2, and
    /// CheckCombatStats rolls against it.
    /// </summary>
    private float triggerChance;
    /// <summary>
    /// 0 stands, 1 crouches, 2 goes prone, going by which vertical aim angle SetStance uses for
    /// each.
    /// </summary>
    public int stance;
    /// <summary>
    /// SetTarget resets it to 1 whenever the target changes or is cleared. AddHealth multiplies it
    /// by 1.1 only while it is below 1.
    /// </summary>
    public float spreadRate;
    public Transform holsterRifle;
    public Transform holsterPistol;
    public Transform locatorHead;
    /// <summary>
    /// The weapon in hand is parented to rGrip. For weapons other than pistols, LateUpdate points
    /// rGrip at lGrip.
    /// </summary>
    public Transform rGrip;
    public Transform lGrip;
    /// <summary>
    /// Null while holstered. DrawWeapon and display mode set it, and HolsterWeapon clears it.
    /// </summary>
    public Transform weaponInHand;
    /// <summary>
    /// Set one second after DrawWeapon finishes its setup. HolsterWeapon clears it only when a
    /// weapon was in hand.
    /// </summary>
    public bool weaponReady;
    /// <summary>
    /// Turns the two-hand grip alignment in LateUpdate on and off. Reload clears it and Reloaded
    /// sets it again.
    /// </summary>
    public bool handleWeapon;
    /// <summary>
    /// Initiate copies the pose between entries that share a name.
    /// </summary>
    public Transform[] bones;
    /// <summary>
    /// pelvis and headBone carry the Health components whose physical material UpdateBodyparts
    /// picks from armor values.
    /// </summary>
    public Transform pelvis;
    public Transform headBone;
    /// <summary>
    /// Base body parts. RefreshAppearence looks them up by child name when they are unassigned, and
    /// UpdateBodyparts shows them again before clothing hides parts of them.
    /// </summary>
    public Transform body;
    public Transform leg;
    public Transform hands;
    public Transform head;
    public Transform feet;
    public Transform hair;
    /// <summary>
    /// RefreshAppearence replaces these with copies made from gen's prefabs; DropLoots hands those
    /// copies to loot storage.
    /// </summary>
    public Transform helmet;
    public Transform shirt;
    public Transform armor;
    public Transform pants;
    public Transform shoes;
    public Transform mask;
    public Transform kneepad;
    public Transform glove;
    /// <summary>
    /// Live weapon copies built by RefreshAppearence from gen's prefabs.
    /// </summary>
    public Transform pistol;
    public Transform rifle;
    public Transform launcher;

    /// <summary>
    /// Grows by 0.5 per torso hit and by 1 per head hit, then eases back to zero in LateUpdate.
    /// </summary>
    public float stagger;
    /// <summary>
    /// Current armor per zone, copied from gen and worn down by hits. Wear is worked out from gen's
    /// values, not from these.
    /// </summary>
    public int armorHead;
    public int armorTorso;
    public int armorLeg;
    /// <summary>
    /// Prefab that Die spawns in the character's pose.
    /// </summary>
    public Transform ragdollInstance;
    /// <summary>
    /// Display mode puts the rifle, or else the pistol, straight into the hand and skips holstering
    /// them.
    /// </summary>
    public bool isDisplay;

    public virtual void Awake()
    {
        // Later code uses the Animator and Health without checks, so the object needs both.
        anim = (Animator)GetComponent(typeof(Animator));
        _Health = (Health)GetComponent(typeof(Health));
        audioSource = (AudioSource)GetComponent(typeof(AudioSource));
        _ID = (ID)GetComponent(typeof(ID));
        agent = (UnityEngine.AI.NavMeshAgent)GetComponent(typeof(UnityEngine.AI.NavMeshAgent));

        // Root motion is off, so the NavMeshAgent alone moves the body.
        anim.applyRootMotion = false;
        anim.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
        myTransform = transform;

        // Starts with the grip alignment on.
        HandleWeapon();

        // Zero counts as unset. Standing keeps 0, and a deliberate 0 for crouch or prone becomes
        // 11 or 10.
        if (vertAngleStand == 0)
            vertAngleStand = 0.0f;
        if (vertAngleCrouch == 0)
            vertAngleCrouch = 11.0f;
        if (vertAngleProne == 0)
            vertAngleProne = 10.0f;

        // The weapon layer stays off until DrawWeapon sets it to 1.
        anim.SetLayerWeight(1, 0.0f);

        // Runs the decision tick by method name, at once and then every second. Renaming CS stops
        // it silently.
        InvokeRepeating("CS", 0.0f, 1.0f);

        // Puts the GameObject on layer 0, the Default layer.
        gameObject.layer = 0;
        nomoveHash = Animator.StringToHash("nomove");
    }

    /// <summary>
    /// Runs after every Awake, so anim and _Health are cached before RefreshAppearence writes to
    /// them.
    /// </summary>
    public virtual void Start()
    {
        RefreshAppearence();
    }

    /// <summary>
    /// Matches bones by name so that copies sharing a name with a skeleton bone take its pose. It
    /// handles one source bone per frame, then repeats the whole pass after two seconds. When two
    /// entries share a name, the earlier one wins: the later one is set to its pose first and then
    /// copies that same pose back.
    /// </summary>
    public virtual IEnumerator Initiate()
    {
        foreach (Transform sourceBone in this.bones)
        {
            if (sourceBone)
            {
                foreach (Transform bone in this.bones)
                {
                    if (bone && sourceBone.name == bone.name && bone != sourceBone)
                    {
                        // Logs the source bone's parent for every match it finds.
                        MonoBehaviour.print(sourceBone.parent);
                        bone.position = sourceBone.position;
                        bone.rotation = sourceBone.rotation;
                    }
                }
            }
            yield return null;
        }
        yield return new WaitForSeconds(2.0f);
        foreach (Transform sourceBone in this.bones)
        {
            if (sourceBone)
            {
                foreach (Transform bone in this.bones)
                {
                    if (bone && sourceBone.name == bone.name && bone != sourceBone)
                    {
                        MonoBehaviour.print(sourceBone.parent);
                        bone.position = sourceBone.position;
                        bone.rotation = sourceBone.rotation;
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Order matters: ScanTargets picks the target, CheckStats sets stance, reload and
    /// triggerChance from it, and CheckCombatStats uses those values in the same tick to set speed
    /// and fire.
    /// </summary>
    public virtual void CS()
    {
        ScanTargets();
        CheckStats();
        CheckCombatStats();
        Strategy();
    }

    public virtual void LateUpdate()
    {
        // Negated so that a NaN value, which fails every comparison, is also reset to max. A heal
        // above max is cut back here.
        if (!(((double)_Health.health.cur <= (double)_Health.health.max)))
        {
            _Health.health.cur = _Health.health.max;
        }
        // Die sets the "D" tag. Dead characters skip turning and animation, but the grip code
        // below still runs.
        if ((((gameObject.tag) != ("D"))))
        {
            // Framerate-scaled ease toward zero. At 60 fps each frame keeps about 99.6% of the
            // stagger.
            stagger = Mathf.Lerp(stagger, 0.0f, ((Time.deltaTime) * (0.25f)));
            if (agent)
            {
                // Above 0.5 m/s, Speed is damped toward 1 over one second. Below it, Speed and
                // Angle snap to 0.
                if (!(agent.velocity.magnitude <= (double)0.5f))
                {
                    anim.SetFloat("Speed", 1.0f, 1.0f, (Time.deltaTime));
                }
                else
                {
                    anim.SetFloat("Speed", 0.0f);
                    anim.SetFloat("Angle", 0.0f);
                }
                // The else branch covers both a retreating squad and having no squad, so a
                // squadless character always sprint-faces its path.
                if ((((squad) && (!squad.retreating))))
                {
                    if ((target))
                    {
                        // Uses last frame's facingDir, because facingDir is only refreshed on the
                        // next line.
                        angle = ContAngle(facingDir, (agent.desiredVelocity), (Vector3.up));
                        facingDir = (target.position) - (myTransform.position);
                        anim.SetFloat("Angle", angle, 1.0f, ((Time.deltaTime) * (5)));
                        // Prone characters turn at half the rate. At 60 fps t is about 0.0033
                        // prone and 0.0067 otherwise, so each frame moves the forward vector a
                        // small step toward the target.
                        if ((((stance) == (2))))
                        {
                            myTransform.forward = UnityEngine.Vector3.LerpUnclamped((myTransform.forward), facingDir, ((Time.deltaTime) * (0.2f)));
                        }
                        else
                        {
                            myTransform.forward = UnityEngine.Vector3.LerpUnclamped((myTransform.forward), facingDir, ((Time.deltaTime) * (0.4f)));
                        }
                        // Zeroes pitch so the body stays upright when the target is above or below
                        // it.
                        int pitch = 0;
                        UnityEngine.Vector3 euler = myTransform.eulerAngles;
                        euler.x = ((float)pitch);
                        myTransform.eulerAngles = euler;
                    }
                    else
                    {
                        // With no target the body faces along its path, turning faster than in
                        // combat.
                        facingDir = agent.desiredVelocity;
                        myTransform.forward = UnityEngine.Vector3.LerpUnclamped((myTransform.forward), facingDir, ((Time.deltaTime) * (0.8f)));
                        anim.SetFloat("Angle", 0.0f);
                    }
                }
                else
                {
                    anim.SetBool("Sprint", true);
                    facingDir = agent.desiredVelocity;
                    myTransform.forward = UnityEngine.Vector3.LerpUnclamped((myTransform.forward), facingDir, ((Time.deltaTime) * (0.5f)));
                    anim.SetFloat("Angle", 0.0f);
                }
            }
        }
        // Long guns sit along both hands. Pistols are held one-handed and are left alone. The
        // weapon needs an Item component.
        if (((weaponInHand) && (((Item)weaponInHand.GetComponent(typeof(Item))).itemType != ItemType.pistol) && (handleWeapon)))
        {
            rGrip.forward = (lGrip.position) - (rGrip.position);
        }
    }

    public virtual void SetAnimation(int index)
    {
        // Hit reactions use Action values 100 to 102. StopAnimation puts it back to -1.
        anim.SetInteger("Action", index);
    }

    public virtual IEnumerator StopAnimation()
    {
        // Resets half a second later, however long the clip is.
        yield return new WaitForSeconds(0.5f);
        anim.SetInteger("Action", -1);
    }

    public virtual void SetDirection(Vector3 dir)
    {
    }

    public virtual void Evade()
    {
        // Only dodges while roughly standing still. Random.Range with ints leaves out the upper
        // bound, so each axis offset is a whole number from -3 to 2.
        if (!squad || !squad.retreating)
        {
            if ((agent.velocity.magnitude < (double)0.5f))
            {
                SetDestination((myTransform.position) + new Vector3((float)UnityEngine.Random.Range(-3, 3), 0.0f, (float)UnityEngine.Random.Range(-3, 3)));
            }
        }
    }

    public virtual IEnumerator DrawWeapon(string type)
    {
        // Corpses don't draw.
        if ((((myTransform.tag) == ("D"))))
            yield break;
        // Puts both weapons back in their holsters and clears weaponInHand before choosing.
        HolsterWeapon();
        // A type other than "pistol" or "rifle", or a missing weapon, leaves weaponInHand null.
        // The weapon layer then stays off, but the character still stands and weaponReady still
        // turns true after a second.
        if ((((type) == ("pistol"))))
        {
            if (pistol)
            {
                // WeaponIndex is 1 for a pistol, 2 for a rifle and 0 when holstered.
                if (anim)
                    anim.SetInteger("WeaponIndex", 1);
                weaponInHand = pistol;
            }
        }
        else
        {
            if ((((type) == ("rifle"))) && (rifle))
            {
                if (anim)
                    anim.SetInteger("WeaponIndex", 2);
                weaponInHand = rifle;
            }
        }
        SetEquipmentLocation(weaponInHand, rGrip);
        if ((weaponInHand))
            anim.SetLayerWeight(1, 1.0f);
        // Drawing always forces the standing stance.
        SetStance(0);
        HandleWeapon();
        yield return new WaitForSeconds(((float)1));
        weaponReady = true;
    }

    public virtual void HolsterWeapon()
    {
        // Clears the hand state only when armed, but always turns the weapon layer off and
        // re-holsters.
        if ((weaponInHand))
        {
            anim.SetInteger("WeaponIndex", 0);
            weaponInHand = null;
            weaponReady = false;
        }
        anim.SetLayerWeight(1, 0.0f);
        if ((rifle))
            SetEquipmentLocation(rifle, holsterRifle);
        if ((pistol))
            SetEquipmentLocation(pistol, holsterPistol);
    }

    public virtual void HitTorso(Damage damage)
    {
        if ((((gameObject.tag) != ("D"))))
        {
            // 80% chance of a flinch animation. StopAnimation is started even when no flinch was
            // chosen.
            if (!(((double)UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.8f)))
            {
                SetAnimation(UnityEngine.Random.Range(100, 103));
            }
            StartCoroutine(StopAnimation());
            // Keeps the last attacker for crediting in Die.
            if ((damage.source))
            {
                _Health.damageSource = damage.source;
            }
            float armorLoss;
            armorLoss = default(float);
            // 75% of hits land on torso armor and 25% on leg armor, and leg hits also lose 40%.
            // Torso example: gen.armorTorso 20, pd 40, current armorTorso 20 gives wear 20*40/400
            // = 2, pd 20, armor 18. Leg example: current armorLeg 10, pd 40 gives (40-10)*0.6 =
            // 18. The int cast truncates the wear.
            if (!(((double)UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.75f)))
            {
                armorLoss = (((((((float)(gen.armorTorso)) * 1.0f) * (damage.pd)) * 1.0f) / ((float)400)));
                damage.pd -= armorTorso;
                armorTorso = (int)(armorTorso - armorLoss);
                if ((((armorTorso) < (0))))
                {
                    armorTorso = 0;
                }
            }
            else
            {
                armorLoss = (((((((float)(gen.armorLeg)) * 1.0f) * (damage.pd)) * 1.0f) / ((float)400)));
                damage.pd -= armorLeg;
                damage.pd *= 0.6f;
                armorLeg = (int)(armorLeg - armorLoss);
                if ((((armorLeg) < (0))))
                {
                    armorLeg = 0;
                }
            }
            // 10% critical chance triples what armor let through, for example 18 becomes 54.
            if (!(((double)UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.1f)))
            {
                damage.pd *= 3;
            }
            // If armor stopped everything, a random 0 to 3 points still get through, and there is
            // no stagger.
            if (!(((double)damage.pd <= (double)0)))
            {
                AddHealth(-(damage.pd));
                stagger += 0.5f;
            }
            else
            {
                AddHealth(-(((float)(((double)UnityEngine.Random.Range(0.0f, 1.0f) * (double)3)))));
            }
        }
    }

    public virtual void HitHead(Damage damage)
    {
        if ((((gameObject.tag) != ("D"))))
        {
            if (!(((double)UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.8f)))
            {
                SetAnimation(UnityEngine.Random.Range(100, 103));
            }
            StartCoroutine(StopAnimation());
            if ((damage.source))
            {
                _Health.damageSource = damage.source;
            }
            float armorLoss;
            armorLoss = default(float);
            // Head-armour wear is taken from gen.armorHead, divided by 200. For example 20 * 30 /
            // 200 = 3 points lost for a 30-damage hit.
            armorLoss = (float)((((((gen.armorHead) * 1.0f) * (damage.pd)) * 1.0f) / ((float)200)));
            damage.pd -= armorHead;
            // Thin armor under 10 lets the leftover through at 1.5x and thicker armor at 1.2x.
            // Example: armor 5 and pd 30 give 25*1.5 = 37.5, while armor 12 gives 18*1.2 = 21.6.
            if ((((armorHead) < (10))))
            {
                damage.pd *= 1.5f;
            }
            else
            {
                damage.pd *= 1.2f;
            }
            // Wear is applied after the multiplier, so this hit's damage uses the armor value from
            // before it.
            armorHead = (int)(armorHead - armorLoss);
            if ((((armorHead) < (0))))
            {
                armorHead = 0;
            }
            if (!(((double)damage.pd <= (double)0)))
            {
                AddHealth(-(damage.pd));
                stagger += ((float)1);
            }
            else
            {
                // Fully blocked head hits still take 0 to 5 points.
                AddHealth(-(((float)(((double)UnityEngine.Random.Range(0.0f, 1.0f) * (double)5)))));
            }
        }
    }

    public virtual void HitArm(Damage damage)
    {
        // Arm and leg hits go through HitTorso, so they also roll the 75/25 torso or leg armor
        // choice.
        HitTorso(damage);
    }

    public virtual void HitLeg(Damage damage)
    {
        HitTorso(damage);
    }

    public virtual void AddHealth(float point)
    {
        // Negative means damage. Heals skip the reactions and go straight to Health.
        if (!(((double)point >= (double)0)))
        {
            bool flag = true;
            // Damage to the player's faction is scaled twice. For example, 20 damage with
            // multipliers of 1.5 and 0.5 becomes 15.
            if ((((_ID.factionIndex) == (FactionIndex.player))))
            {
                point *= MapAgent.code.enemyDifficultyMultipier;
                point *= UISettings.code.damageToPlayer;
            }
            if (flag)
            {
                // Needs at least one blood decal, because indexing an empty array throws. The
                // decal is placed at the feet facing down.
                Transform decal = Transform.Instantiate<Transform>(RM.code.bloodDecals[UnityEngine.Random.Range(0, RM.code.bloodDecals.Length)]);
                decal.position = myTransform.position;
                decal.forward = -(Vector3.up);

                // Each hit makes the weapon in hand shake 3 more.
                if ((weaponInHand))
                {
                    ((WeaponRaycast)weaponInHand.GetComponent(typeof(WeaponRaycast))).newShakeness = ((WeaponRaycast)weaponInHand.GetComponent(typeof(WeaponRaycast))).newShakeness + 3;
                }
                Evade();
                // A value of 1 or more is left as it is.
                if (!(((double)spreadRate >= (double)1)))
                {
                    spreadRate *= 1.1f;
                }
                if ((squad))
                {
                    squad.ManHit();
                }
                // Unless the squad is charging: a roll under 0.5 goes prone, 0.5 to 0.8 crouches
                // unless already prone, and 0.8 or more keeps the stance.
                if ((((!squad) || (!squad.charging))))
                {
                    float roll = UnityEngine.Random.Range(0.0f, 1.0f);
                    if (!(((double)roll >= (double)0.5f)))
                    {
                        SetStance(2);
                    }
                    else
                    {
                        if (!(((double)roll >= (double)0.8f)))
                        {
                            if ((((stance) != (2))))
                            {
                                SetStance(1);
                            }
                        }
                    }
                }
            }
            else
            {
                point = ((float)0);
            }
        }
        // Health.AddHealth is a coroutine. gen.curHealth is read right after it starts, so it
        // shows what the coroutine applied before its first yield, floored (57.8 becomes 57).
        StartCoroutine(_Health.AddHealth(point));
        gen.curHealth = UnityEngine.Mathf.Floor(_Health.health.cur);
        gen.UpdateStats();
    }

    public virtual IEnumerator Die()
    {
        // The tag guard makes repeated calls harmless.
        if ((((gameObject.tag) != ("D"))))
        {
            // Both the character and its gen record are tagged, so code that checks either one
            // sees the death.
            gameObject.tag = "D";
            gen.tag = "D";
            if ((ragdollInstance))
            {
                Transform ragdoll = (Transform)Transform.Instantiate(ragdollInstance, myTransform.position, myTransform.rotation);
                ragdoll.gameObject.SetActive(true);
                ((Ragdoll)ragdoll.GetComponent(typeof(Ragdoll))).Die(this);
            }
            // With the agent off, SetDestination ignores later moves.
            if ((agent))
                agent.enabled = false;
            if ((((MapIcon)gameObject.GetComponent(typeof(MapIcon)))))
                Destroy(((MapIcon)gameObject.GetComponent(typeof(MapIcon))));
            if ((((Rigidbody)gameObject.GetComponent(typeof(Rigidbody)))))
                ((Rigidbody)gameObject.GetComponent(typeof(Rigidbody))).isKinematic = true;
            if ((((Animator)gameObject.GetComponent(typeof(Animator)))))
                ((Animator)gameObject.GetComponent(typeof(Animator))).enabled = false;
            if ((((CharacterController)gameObject.GetComponent(typeof(CharacterController)))))
                ((CharacterController)gameObject.GetComponent(typeof(CharacterController))).enabled = false;
            // Frees the claimed cover so others can take it. A tree fallback has no Cover
            // component, so curCover stays set.
            if (curCover)
            {
                if ((((Cover)curCover.GetComponent(typeof(Cover)))))
                {
                    ((Cover)curCover.GetComponent(typeof(Cover))).occupied = false;
                    curCover = null;
                }
            }
            // The icon is detached, greyed and tagged so it stays on the map as a marker of the
            // death.
            if ((_ID.mapIcon))
            {
                _ID.mapIcon.parent = null;
                ((UnityEngine.Renderer)_ID.mapIcon.GetComponent(typeof(Renderer))).material.color = Color.grey;
                _ID.mapIcon.gameObject.tag = "D";
            }
            // A blast that credits itself (a launcher's grenade has no owner) has no ID and counts
            // as no source.
            if ((_Health.damageSource) && (_Health.damageSource.GetComponent(typeof(ID))))
            {
                // A killer from the player faction with a Player component counts as a player
                // kill. Any other player-faction killer counts as a party kill. Loot and surrender
                // rolls happen only in this branch.
                if ((((ID)_Health.damageSource.GetComponent(typeof(ID))).faction) && (((ID)_Health.damageSource.GetComponent(typeof(ID))).faction.factionIndex == FactionIndex.player))
                {
                    if ((((Player)_Health.damageSource.GetComponent(typeof(Player)))))
                    {
                        int language = UISettings.code.language;
                        // Language 0 and 1 choose the message text. Any other value shows no
                        // message but still counts the kill.
                        if (language == 0)
                        {
                            UICombat.code.AddRollHint("You killed " + _ID.GetName(), Color.green, (Texture)null);
                        }
                        else
                        {
                            if (language == 1)
                            {
                                UICombat.code.AddRollHint("你击毙了 " + _ID.GetName(), Color.green, (Texture)null);
                            }
                        }
                        MapAgent.code.playerTotalKills = MapAgent.code.playerTotalKills + 1;
                        MapAgent.code.playerKills = MapAgent.code.playerKills + 1;
                        // The killer gains experience equal to the victim's strength.
                        MapAgent.code.gen.AddExp(gen.GetStrength());
                    }
                    else
                    {
                        if ((((ID)_Health.damageSource.GetComponent(typeof(ID)))))
                        {
                            int language = UISettings.code.language;
                            if (language == 0)
                            {
                                UICombat.code.AddRollHint(_ID.GetName() + " killed by " + (_Health.damageSource.GetComponent<ID>() as ID).GetName(), Color.green, (Texture)null);
                            }
                            else
                            {
                                if (language == 1)
                                {
                                    UICombat.code.AddRollHint(_ID.GetName() + "被" + (_Health.damageSource.GetComponent<ID>() as ID).GetName() + "击毙", Color.green, (Texture)null);
                                }
                            }
                        }
                        MapAgent.code.partyKills = MapAgent.code.partyKills + 1;
                        if ((((Character)_Health.damageSource.GetComponent(typeof(Character)))))
                        {
                            (_Health.damageSource.GetComponent<Character>() as Character).gen.AddExp(gen.GetStrength());
                            // Half of party kills play a random confirmation line from the first
                            // male voice set over the killer's squad radio.
                            if (((double)UnityEngine.Random.Range(0.0f, 1.0f) < (double)0.5f))
                            {
                                Global.code.PlayRadio(RM.code.maleVoices[0].tangoDown[UnityEngine.Random.Range(0, RM.code.maleVoices[0].tangoDown.Length)], (_Health.damageSource.GetComponent<Character>() as Character).squad);
                            }
                        }
                    }
                    DropLoots();
                    // 10% of these victims surrender: their gen record is kept in surrenderedUnits
                    // and taken out of the squad and hierarchy instead of being destroyed.
                    if ((((double)UnityEngine.Random.Range(0.0f, 1.0f) < (double)0.1f)))
                    {
                        Global.code.surrenderedUnits.AddItem(gen.transform);
                        if ((squad))
                        {
                            squad.RemoveUnit(gen.transform);
                        }
                        gen.transform.parent = null;
                    }
                    else
                    {
                        Destroy(gen.gameObject);
                    }
                }
                else
                {
                    // Only deaths on the player's side from a non-player-faction killer reach
                    // here. Other victims get no message and no loot.
                    if (_ID.faction.factionIndex == FactionIndex.player)
                    {
                        // Int Range(0,100) gives 0 to 99. With firstaid 2 the cutoff is 4*2*5 =
                        // 40, so 41 of 100 rolls mean only an injury. Companions are always only
                        // injured.
                        if (!(((UnityEngine.Random.Range(0, 100) <= (4 * ((MapAgent.code.firstaid) * (5)))) || (gen.isCompanion))))
                        {
                            int language = UISettings.code.language;
                            if (language == 0)
                            {
                                UICombat.code.AddRollHint(_ID.GetName() + " killed by " + (_Health.damageSource.GetComponent<ID>() as ID).GetName(), Color.red, (Texture)null);
                            }
                            else
                            {
                                if (language == 1)
                                {
                                    UICombat.code.AddRollHint(_ID.GetName() + "被" + (_Health.damageSource.GetComponent<ID>() as ID).GetName() + "杀死", Color.red, (Texture)null);
                                }
                            }
                            MapAgent.code.partyDeathes = MapAgent.code.partyDeathes + 1;
                            Destroy(gen.gameObject);
                        }
                        else
                        {
                            int language = UISettings.code.language;
                            if (language == 0)
                            {
                                UICombat.code.AddRollHint(_ID.GetName() + " injured by " + (_Health.damageSource.GetComponent<ID>() as ID).GetName(), Color.yellow, (Texture)null);
                            }
                            else
                            {
                                if (language == 1)
                                {
                                    UICombat.code.AddRollHint(_ID.GetName() + "被" + (_Health.damageSource.GetComponent<ID>() as ID).GetName() + "击伤", Color.yellow, (Texture)null);
                                }
                            }
                        }
                    }
                }
            }
            // The squad hears of every death, whoever the killer was.
            if ((squad))
            {
                squad.ManDown();
            }
            // Deactivating the GameObject stops its coroutines, this one included, so the
            // ten-second wait after it does not resume.
            gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(((float)10));
    }

    public virtual void DropLoots()
    {
        // Each slot rolls on its own: weapons, helmet and armor 30%, clothing 10%, launcher 20%.
        if((rifle) && !(UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.3f))
            DropItem(rifle);
        if ((pistol) && !(UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.3f))
            DropItem(pistol);
       if ((helmet) && !(UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.3f))
            DropItem(helmet);
        if ((armor) && !(UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.3f))
            DropItem(armor);
        if ((shirt) && !(UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.1f))
            DropItem(shirt);
        if ((pants) && !(UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.1f))
            DropItem(pants);
        if ((shoes) && !(UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.1f))
            DropItem(shoes);
        if ((mask) && !(UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.1f))
            DropItem(mask);
        if ((launcher) && !(UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.2f))
            DropItem(launcher);
        Transform ammo = null;
        // Ammo gets its own 30% roll per weapon and is a fresh copy of the weapon's ammo prefab.
        if ((rifle) && !(UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.3f))
        {
            ammo = Utility.Instantiate((((Weapon)rifle.GetComponent(typeof(Weapon))).ammoPrefab));
            DropItem(ammo);
            // If storage does not report the new ammo as held after DropItem, the copy is
            // destroyed so no stray object is left.
            if (!MapAgent.code.lootStorage.items.CheckItem(ammo))
                Destroy(ammo.gameObject);
        }
        if ((pistol) && !(UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.3f))
        {
            ammo = Utility.Instantiate((((Weapon)pistol.GetComponent(typeof(Weapon))).ammoPrefab));
            DropItem(ammo);
            if (!MapAgent.code.lootStorage.items.CheckItem(ammo))
                Destroy(ammo.gameObject);
        }
        
    }

    public virtual void DropItem(Transform item)
    {
        // The cap is checked before adding, so one item can push the total over it.
        if ((((Item)item.GetComponent(typeof(Item))).CanDrop()) && (MapAgent.code.lootStorage.GetAllItemCost() < (MapAgent.code.GetMaxLootValue())))
            MapAgent.code.lootStorage.AddItem(item);
    }

    public virtual void OnDestroy()
    {
        // Runs on any destruction and removes the map icon and the gen record.
        if ((_ID) && _ID.mapIcon)
        {
            Destroy((_ID.mapIcon.gameObject));
        }
        // Only destroys gen if it still points at this character.
        if ((gen) && (gen.character == this))
        {
            Destroy((gen.gameObject));
        }
    }

    public virtual void Step()
    {
    }

    public virtual void HandleWeapon()
    {
        handleWeapon = true;
    }

    public virtual void DetachWeapon()
    {
        handleWeapon = false;
    }

    public virtual void ScanTargets()
    {
        // Skipped when dead, squadless, retreating or factionless.
        if ((((gameObject.tag) != ("D"))) && (squad))
        {
            if ((squad.retreating))
                return;
            if (!(_ID.faction))
                return;
            // This local shadows the field, which is why the field is written this.target below.
            Transform target = Utility.GetNearestVisibleTarget(_ID.faction.targets.items, (transform));
            if ((target))
            {
                // The stance roll happens only when the first target is spotted: under 0.4
                // crouches, 0.4 to 0.75 goes prone unless charging, and the rest keep their
                // stance.
                if (!(this.target))
                {
                    float roll = UnityEngine.Random.Range(0.0f, 1.0f);
                    if (!(((double)roll >= (double)0.4f)))
                    {
                        SetStance(1);
                    }
                    else
                    {
                        if (!(((double)roll >= (double)0.75f)) && !(squad.charging))
                        {
                            SetStance(2);
                        }
                    }
                }
                SetTarget(target);
                squad.TargetSpotted(target);
            }
            else
            {
                // Losing sight drops the target with 30% chance per tick, so it is kept about 3.3
                // seconds on average.
                if ((((double)UnityEngine.Random.Range(0.0f, 1.0f) < (double)0.3f)))
                {
                    SetTarget(((Transform)null));
                }
            }
        }
    }

    public virtual void CheckStats()
    {
        if ((((gameObject.tag) != ("D"))) && (squad))
        {
            // 40% of ticks re-roll stance. "safe" and unknown situations give 0, "caution" 0.3 and
            // "danger" 0.6.
            if (!(((double)UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.4f)))
            {
                float responsiveness = default(float);
                string situation = squad.situation;
                if ((((situation) != ("safe"))))
                {
                    if ((((situation) != ("caution"))))
                    {
                        if ((((situation) == ("danger"))))
                        {
                            responsiveness = 0.6f;
                        }
                    }
                    else
                    {
                        responsiveness = 0.3f;
                    }
                }
                else
                {
                    responsiveness = ((float)0);
                }
                if (!(squad.charging))
                {
                    float roll = UnityEngine.Random.Range(0.0f, 1.0f);
                    // Prone below responsiveness, crouch below responsiveness plus 0.3, otherwise
                    // stand. In danger, a roll of 0.7 crouches and 0.95 stands. A safe squad never
                    // goes prone.
                    if (!(((double)roll >= (double)responsiveness)))
                    {
                        SetStance(2);
                    }
                    else
                    {
                        if (!(((double)roll >= (((double)responsiveness) + ((double)0.3f)))))
                        {
                            SetStance(1);
                        }
                        else
                        {
                            SetStance(0);
                        }
                    }
                }
            }
            // Reloads when the magazine is empty but the weapon still has reserve ammo.
            if (((weaponInHand) && (((WeaponRaycast)weaponInHand.GetComponent(typeof(WeaponRaycast))).curMag <= (0))))
            {
                if (!(((WeaponRaycast)weaponInHand.GetComponent(typeof(WeaponRaycast))).noAmmo))
                {
                    Reload();
                }
            }
            if (((target) && (weaponInHand)))
            {
                float distance = Vector3.Distance((target.position), (myTransform.position));
                Weapon weapon = ((Weapon)weaponInHand.GetComponent(typeof(Weapon)));
                float modeRoll = UnityEngine.Random.Range(0.0f, 1.0f);
                // Distance bands: over 150 m gives 0.1, over 100 up to 150 gives 0.3, under 20
                // gives 0.9, 20 up to under 50 gives 0.7, and 50 to 100 gives 0.5. Exactly 100
                // falls in the 0.5 band. In each band the chance of auto fire equals the trigger
                // chance.
                if (!(distance <= ((float)150)))
                {
                    triggerChance = 0.1f;
                    if (!(((double)modeRoll >= (double)0.1f)))
                    {
                        weapon.firingMode = FiringMode.auto;
                    }
                    else
                    {
                        weapon.firingMode = FiringMode.single;
                    }
                }
                else
                {
                    if (!(distance <= ((float)100)))
                    {
                        triggerChance = 0.3f;
                        if (!(((double)modeRoll >= (double)0.3f)))
                        {
                            weapon.firingMode = FiringMode.auto;
                        }
                        else
                        {
                            weapon.firingMode = FiringMode.single;
                        }
                    }
                    else
                    {
                        if (!(distance >= ((float)20)))
                        {
                            triggerChance = 0.9f;
                            if (!(((double)modeRoll >= (double)0.9f)))
                            {
                                weapon.firingMode = FiringMode.auto;
                            }
                            else
                            {
                                weapon.firingMode = FiringMode.single;
                            }
                        }
                        else
                        {
                            if (!(distance >= ((float)50)))
                            {
                                triggerChance = 0.7f;
                                if (!(((double)modeRoll >= (double)0.7f)))
                                {
                                    weapon.firingMode = FiringMode.auto;
                                }
                                else
                                {
                                    weapon.firingMode = FiringMode.single;
                                }
                            }
                            else
                            {
                                if ((((double)distance <= (double)100)))
                                {
                                    triggerChance = 0.5f;
                                    if (!(((double)modeRoll >= (double)0.5f)))
                                    {
                                        weapon.firingMode = FiringMode.auto;
                                    }
                                    else
                                    {
                                        weapon.firingMode = FiringMode.single;
                                    }
                                }
                            }
                        }
                    }
                }
                // With 70% chance, a magazine over 40 rounds forces auto at 0.5. This can lower
                // close-range odds from 0.9.
                if (!(((double)UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.7f)))
                {
                    if (!(((weapon.magSize) <= ((int)40))))
                    {
                        triggerChance = 0.5f;
                        weapon.firingMode = FiringMode.auto;
                    }
                }
                if ((((squad) && (squad.charging))))
                {
                    if (!(((double)UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.4f)))
                    {
                        triggerChance = 0.5f;
                        weapon.firingMode = FiringMode.auto;
                    }
                }
                // The floor lifts the 0.1 long-range value to 0.2.
                if (!(((double)triggerChance >= (double)0.2f)))
                {
                    triggerChance = 0.2f;
                }
                // Drops a target that has died.
                if ((((target.tag) == ("D"))))
                {
                    SetTarget(((Transform)null));
                }
            }
        }
    }

    public virtual void CheckCombatStats()
    {
        if ((((squad) && (gameObject.activeSelf))))
        {
            if ((agent))
            {
                // While the current animator state is tagged "nomove", the agent is held still.
                if ((((anim.GetCurrentAnimatorStateInfo(0)).tagHash) == (nomoveHash)))
                {
                    agent.speed = ((float)0);
                    agent.velocity = Vector3.zero;
                }
                else
                {
                    if ((squad.retreating))
                    {
                        agent.speed = 5.5f;
                    }
                    else
                    {
                        // Standing speed grows 3% per agility point, for example agility 10 gives
                        // 2.8*1.3 = 3.64. Prone sets no speed and keeps the last value.
                        if ((((stance) == (0))))
                        {
                            if ((squad) && ((squad.charging)))
                            {
                                agent.speed = 3.3f;
                            }
                            else
                            {
                                agent.speed = 2.8f;
                            }
                            agent.speed *= (1 + (gen.agility * 0.03f));
                        }
                        else
                        {
                            if ((((stance) == (1))))
                            {
                                agent.speed = 1.4f;
                            }
                        }
                    }
                }
            }
            if ((weaponInHand))
            {
                if ((!(squad.ceasefire)) && (!(squad.retreating)))
                {
                    if (target)
                    {
                        // A passed roll while not facing within 50 degrees sends nothing, so the
                        // weapon keeps its last trigger state. A failed roll or a dead target
                        // releases it.
                        if (((double)UnityEngine.Random.Range(0.0f, 1.0f) < ((double)triggerChance)) && ((target.tag) != ("D")))
                        {
                            if (IsLookingAtTarget(this.transform, target, ((float)50)))
                            {
                                // Sent by message. A weapon without a Trigger method simply
                                // ignores it.
                                weaponInHand.SendMessage("Trigger", SendMessageOptions.DontRequireReceiver);
                                HandleWeapon();
                            }
                        }
                        else
                        {
                            weaponInHand.SendMessage("StopTrigger", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
                else
                {
                    weaponInHand.SendMessage("StopTrigger", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public virtual void Strategy()
    {
        if ((((gameObject.tag) != ("D"))) && (_ID.faction))
        {
            if (squad.retreating)
                return;
            float strategy;
            strategy = default(float);
            strategy = UnityEngine.Random.Range(0.0f, 1.0f);
            if ((Extensions.get_length(_ID.faction.targets.items))>0)
            {
            }
        }
    }

    public virtual void SetStance(int _stance)
    {
        // Inactive characters, such as dead ones, keep their stance.
        if (((gameObject.activeSelf)))
        {
            stance = _stance;
            anim.SetInteger("Stance", stance);
            // Uses the default SendMessage options, so some component on this object has to handle
            // ChangeStance.
            SendMessage("ChangeStance", stance);
            // The aim angle is updated only while armed. Values outside 0 to 2 set Stance but
            // leave the angle as it was.
            if (((weaponInHand)))
            {
                if ((((_stance) == (0))))
                {
                    anim.SetFloat("VerAimAngle", vertAngleStand);
                }
                else
                {
                    if ((((_stance) == (1))))
                    {
                        anim.SetFloat("VerAimAngle", vertAngleCrouch);
                    }
                    else
                    {
                        if ((((_stance) == (2))))
                        {
                            anim.SetFloat("VerAimAngle", vertAngleProne);
                        }
                    }
                }
            }
        }
    }

    public virtual void ThrowGrenade()
    {
    }

    public virtual void Reload()
    {
        if ((weaponInHand))
        {
            // Turns the grip alignment off until Reloaded turns it back on.
            weaponInHand.SendMessage("Reload", SendMessageOptions.DontRequireReceiver);
        }
        DetachWeapon();
    }

    public virtual void Reloaded()
    {
        if ((weaponInHand))
        {
            weaponInHand.SendMessage("Reloaded", SendMessageOptions.DontRequireReceiver);
        }
        HandleWeapon();
    }

    public virtual void FindCover()
    {
        // Holding cover gives a 50% chance to give it up and search again. If that inner search
        // finds nothing, the outer call goes on and rolls its own 70% search, so one call can try
        // twice.
        if ((curCover) && ((((double)UnityEngine.Random.Range(0.0f, 1.0f) < (double)0.5f))))
        {
            if ((((Cover)curCover.GetComponent(typeof(Cover)))))
                ((Cover)curCover.GetComponent(typeof(Cover))).occupied = false;
            curCover = null;
            FindCover();
        }
        if (!(curCover))
        {
            if (!(((double)UnityEngine.Random.Range(0.0f, 1.0f) >= (double)0.7f)))
            {
                // Takes the first free cover within 25 m in list order, not the nearest. The cover
                // needs a Cover component.
                foreach (Transform cover in Global.code.covers.items)
                {
                    if ((((((cover) && (!(((Cover)cover.GetComponent(typeof(Cover))).occupied)))) && ((Vector3.Distance(cover.position, myTransform.position)) < ((float)25)))))
                    {
                        curCover = cover;
                        ((Cover)curCover.GetComponent(typeof(Cover))).occupied = true;
                        Transform _object = null;
                        if ((target))
                        {
                            // With a target it uses the cover spot farthest from the target,
                            // otherwise the spot nearest itself.
                            _object = Utility.GetFarestObject((((UnityScript.Lang.Array)(((Cover)curCover.GetComponent(typeof(Cover))).coverPoses))), (target));
                        }
                        else
                        {
                            _object = Utility.GetNearestObject((((UnityScript.Lang.Array)(((Cover)curCover.GetComponent(typeof(Cover))).coverPoses))), this.transform);
                        }
                        GoTo(_object.position);
                        break;
                    }
                }
            }
            if (!(curCover))
            {
                Vector3 position = TerrainControl.code.GetNearestTreePos((myTransform.position));
                // Vector3.zero means no tree was found. The character's own transform then stands
                // in as the cover marker.
                if ((((position) != (Vector3.zero))))
                {
                    curCover = this.transform;
                    GoTo(position);
                }
            }
        }
    }

    public virtual void Charge()
    {
        Strategy();
    }

    public virtual void GoTo(Vector3 dest)
    {
        // Half of all moves stand up from prone first. A crouching stance is kept.
        if ((((double)UnityEngine.Random.Range(0.0f, 1.0f) < (double)0.5f)))
        {
            if ((((stance) == (2))))
            {
                SetStance(0);
            }
        }
        SetDestination(dest);
    }

    public virtual IEnumerator AIDrawWeapon()
    {
        if ((((gameObject.activeSelf))))
        {
            // Waits a frame, then draws the rifle if it has ammo, else the pistol if it has ammo,
            // else nothing.
            yield return null;
            if ((((rifle) && (!(((WeaponRaycast)rifle.GetComponent(typeof(WeaponRaycast))).noAmmo)))))
            {
                StartCoroutine(DrawWeapon("rifle"));
            }
            else
            {
                if ((((pistol) && (!(((WeaponRaycast)pistol.GetComponent(typeof(WeaponRaycast))).noAmmo)))))
                {
                    StartCoroutine(DrawWeapon("pistol"));
                }
            }
        }
    }

    public virtual void SetDestination(Vector3 _destination)
    {
        dest = _destination;
        // Skips dead, disabled or off-mesh agents, but dest is still recorded.
        if ((agent) && (((gameObject.tag) != ("D"))) && (((agent).enabled)) && (((agent).isOnNavMesh)))
            agent.destination = _destination;
    }

    public virtual float ContAngle(Vector3 fwd, Vector3 targetDir, Vector3 upDir)
    {
        float unsigned = Vector3.Angle(fwd, targetDir);
        // Right is positive and left negative. Facing +z with a target along +x, the cross product
        // is +y, so the result is +90. Straight ahead or behind gives direction 0 and keeps the
        // positive angle.
        return AngleDir(fwd, targetDir, upDir) != -1 ? unsigned : -unsigned;
    }

    public static float AngleDir (Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        // The sign of the cross product along up tells which side targetDir is on. Parallel
        // vectors give 0.
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);

        if (dir > 0.0)
        {
            return 1.0F;
        }
        else if (dir < 0.0)
        {
            return -1.0F;
        }
        else
        {
            return 0.0F;
        }
    }

    public virtual void SetTarget(Transform trg)
    {
        if ((trg))
        {
            // These steps run every time a player target is passed in, including each tick the
            // same target is rescanned. The evade check measures distance to the Player singleton.
            if ((((Player)trg.GetComponent(typeof(Player)))))
            {
                ((ID)trg.GetComponent(typeof(ID))).Discovered();
                MusicPlayer.code.highTensionInt = 30;
                if ((Vector3.Distance((Player.code.transform.position), (transform.position))) < ((float)4))
                {
                    Evade();
                }
            }
            // Aim points and spread are reset only when the target changes. The new target needs
            // an ID component.
            if (this.target != trg)
            {
                this.target = trg;
                targetHead = ((ID)target.GetComponent(typeof(ID))).eye;
                targetBody = ((ID)target.GetComponent(typeof(ID))).head;
                spreadRate = ((float)1);
            }
        }
        else
        {
            // Clearing the target always releases the trigger.
            if ((weaponInHand))
            {
                weaponInHand.SendMessage("StopTrigger", SendMessageOptions.DontRequireReceiver);
            }
            target = null;
            targetHead = null;
            targetBody = null;
            spreadRate = ((float)1);
        }
    }

    public virtual bool IsLookingAtTarget(Transform origin, Transform target, float _angle)
    {
        if ((!(target)))
        {
            return false;
        }
        Vector3 from = ((target.position) - (origin.position));
        Vector3 forward = origin.forward;
        // Strict comparison in degrees between the character's forward and the line to the target.
        if ((((Vector3.Angle(from, forward)) < (_angle))))
        {
            return true;
        }
        return false;
    }

    public virtual void UpdateBodyparts()
    {
        // Every base part is shown again first, so hiding left over from removed clothing doesn't
        // last. Then each worn Appeal item hides what it covers.
        if ((leg))
            leg.gameObject.SetActive(true);
        if ((body))
            body.gameObject.SetActive(true);
        if ((hair))
            hair.gameObject.SetActive(true);
        if ((feet))
            feet.gameObject.SetActive(true);
        if ((hands))
            hands.gameObject.SetActive(true);
        if ((head))
            head.gameObject.SetActive(true);
        if ((helmet) && (((Appeal)helmet.GetComponent(typeof(Appeal)))))
            ((Appeal)helmet.GetComponent(typeof(Appeal))).OccludeBodyparts();
        if ((mask) && (((Appeal)mask.GetComponent(typeof(Appeal)))))
            ((Appeal)mask.GetComponent(typeof(Appeal))).OccludeBodyparts();
        if ((shirt) && (((Appeal)shirt.GetComponent(typeof(Appeal)))))
            ((Appeal)shirt.GetComponent(typeof(Appeal))).OccludeBodyparts();
        if ((armor) && (((Appeal)armor.GetComponent(typeof(Appeal)))))
            ((Appeal)armor.GetComponent(typeof(Appeal))).OccludeBodyparts();
        if ((pants) && (((Appeal)pants.GetComponent(typeof(Appeal)))))
            ((Appeal)pants.GetComponent(typeof(Appeal))).OccludeBodyparts();
        if ((shoes) && (((Appeal)shoes.GetComponent(typeof(Appeal)))))
            ((Appeal)shoes.GetComponent(typeof(Appeal))).OccludeBodyparts();
        if ((kneepad) && (((Appeal)kneepad.GetComponent(typeof(Appeal)))))
            ((Appeal)kneepad.GetComponent(typeof(Appeal))).OccludeBodyparts();
        if ((glove) && (((Appeal)glove.GetComponent(typeof(Appeal)))))
            ((Appeal)glove.GetComponent(typeof(Appeal))).OccludeBodyparts();

        // Uses gen's armor values rather than the worn-down ones. Values over 10 pick the armored
        // material.
        if ((((gen.armorHead) > (10))))
        {
            ((Health)headBone.GetComponent(typeof(Health))).material = PhysicalMaterial.metal;
        }
        else
        {
            ((Health)headBone.GetComponent(typeof(Health))).material = PhysicalMaterial.flesh;
        }
        if ((((gen.armorTorso) > (10))))
        {
            ((Health)pelvis.GetComponent(typeof(Health))).material = PhysicalMaterial.softbody;
        }
        else
        {
            ((Health)pelvis.GetComponent(typeof(Health))).material = PhysicalMaterial.chain;
        }
    }

    public virtual void RefreshAppearence()
    {
        // Restores health and full armor from gen, which also clears earlier armor wear.
        _Health.health.max = gen.maxHealth;
        _Health.health.cur = gen.curHealth;
        armorHead = gen.armorHead;
        armorTorso = gen.armorTorso;
        armorLeg = gen.armorLeg;
        if ((((gen.sex) == (Sex.female))))
        {
            anim.SetBool("Female", true);
        }
        else
        {
            anim.SetBool("Female", false);
        }
        // Body, hair, head and clothing are built only when gen has no override models. Weapons
        // are always built.
        if (((Extensions.get_length(gen.overrideModels))==(0)))
        {
            if ((!(body)))
            {
                body = transform.Find("body");
            }
            if ((!(leg)))
            {
                leg = transform.Find("leg");
            }
            if ((!(feet)))
            {
                feet = transform.Find("feet");
            }
            if ((!(hands)))
            {
                hands = transform.Find("hands");
            }
            if (((gen.hairIndex) != (-1)))
            {
                if ((((gen.sex) == (Sex.female))))
                {
                    // Out-of-range indexes are clamped to the last entry and written back to gen,
                    // so 7 with five hairs becomes 4. With an empty list the index becomes -1,
                    // which then means no hair.
                    if ((((gen.hairIndex) > ((Extensions.get_length(RM.code.femaleHairs))-(1)))))
                    {
                        gen.hairIndex = (((Extensions.get_length(RM.code.femaleHairs))-(1)));
                    }
                    if ((((Extensions.get_length(RM.code.femaleHairs)) > (0))) && (RM.code.femaleHairs[gen.hairIndex])) hair = RM.code.femaleHairs[gen.hairIndex];
                }
                else
                {
                    if ((((gen.hairIndex) > ((Extensions.get_length(RM.code.maleHairs))-(1)))))
                    {
                        gen.hairIndex = (((Extensions.get_length(RM.code.maleHairs))-(1)));
                    }
                    if ((((Extensions.get_length(RM.code.maleHairs)) > (0))) && (RM.code.maleHairs[gen.hairIndex])) hair = RM.code.maleHairs[gen.hairIndex];
                }
            }
            if (((gen.headIndex) != (-1)))
            {
                if ((((gen.sex) == (Sex.female))))
                {
                    if ((((gen.headIndex) > ((Extensions.get_length(RM.code.femaleHeads))-(1)))))
                    {
                        gen.headIndex = (((Extensions.get_length(RM.code.femaleHeads))-(1)));
                    }
                    if ((((Extensions.get_length(RM.code.femaleHeads)) > (0))) && (RM.code.femaleHeads[gen.headIndex])) head = RM.code.femaleHeads[gen.headIndex];
                }
                else
                {
                    if ((((gen.headIndex) > ((Extensions.get_length(RM.code.maleHeads))-(1)))))
                    {
                        gen.headIndex = (((Extensions.get_length(RM.code.maleHeads))-(1)));
                    }
                    if ((((Extensions.get_length(RM.code.maleHeads)) > (0))) && (RM.code.maleHeads[gen.headIndex])) head = RM.code.maleHeads[gen.headIndex];
                }
            }
            // A hair tagged "Insta" is used as is, without copying, mounting or recoloring.
            if (hair && hair.tag != "Insta")
            {
                hair = Utility.Instantiate((hair));
                hair.gameObject.SetActive(true);
                if ((((SkinnedMeshRenderer)hair.GetComponent(typeof(SkinnedMeshRenderer)))))
                {
                    Utility.MountClothing(hair, transform);
                    // Tints every material of the copied hair with gen's hair color.
                    foreach (Material mat in (((SkinnedMeshRenderer)hair.GetComponent(typeof(SkinnedMeshRenderer))).materials))
                    {
                        mat.SetColor("_Color", gen.hairColor);
                    }
                }
                // SetParent waits a frame before parenting it to the character.
                if ((hair)) StartCoroutine(SetParent(hair));
            }
            if ((head))
            {
                head = Utility.Instantiate((head));
                head.gameObject.SetActive(true);
                if ((((SkinnedMeshRenderer)head.GetComponent(typeof(SkinnedMeshRenderer)))))
                {
                    Utility.MountClothing(head, transform);
                }
                if ((head)) StartCoroutine(SetParent(head));
            }
            // Each piece of clothing is copied from gen's prefab, and its Appeal component sets
            // itself up on this character.
            if ((gen.shirt))
            {
                shirt = Utility.Instantiate((gen.shirt));
                shirt.gameObject.SetActive(true);
                ((Appeal)shirt.GetComponent(typeof(Appeal))).InstantiateSet(this);
            }
            if ((gen.armor))
            {
                armor = Utility.Instantiate((gen.armor));
                armor.gameObject.SetActive(true);
                ((Appeal)armor.GetComponent(typeof(Appeal))).InstantiateSet(this);
            }
            if ((gen.pants))
            {
                pants = Utility.Instantiate((gen.pants));
                pants.gameObject.SetActive(true);
                ((Appeal)pants.GetComponent(typeof(Appeal))).InstantiateSet(this);
            }
            if ((gen.shoes))
            {
                shoes = Utility.Instantiate((gen.shoes));
                shoes.gameObject.SetActive(true);
                ((Appeal)shoes.GetComponent(typeof(Appeal))).InstantiateSet(this);
            }
            if ((gen.helmet))
            {
                helmet = Utility.Instantiate((gen.helmet));
                helmet.gameObject.SetActive(true);
                ((Appeal)helmet.GetComponent(typeof(Appeal))).InstantiateSet(this);
            }
            if ((gen.mask))
            {
                mask = Utility.Instantiate((gen.mask));
                mask.gameObject.SetActive(true);
                ((Appeal)mask.GetComponent(typeof(Appeal))).InstantiateSet(this);
            }
            if ((gen.kneepad))
            {
                kneepad = Utility.Instantiate((gen.kneepad));
                kneepad.gameObject.SetActive(true);
                ((Appeal)kneepad.GetComponent(typeof(Appeal))).InstantiateSet(this);
            }
            if ((gen.glove))
            {
                glove = Utility.Instantiate((gen.glove));
                glove.gameObject.SetActive(true);
                ((Appeal)glove.GetComponent(typeof(Appeal))).InstantiateSet(this);
            }
            UpdateBodyparts();
        }
        if ((gen.pistol))
        {
            pistol = Utility.Instantiate((gen.pistol));
            // Keeps the prefab's parent and scale before Mount and holstering move it.
            pistol.parent = gen.pistol.parent;
            pistol.localScale = gen.pistol.localScale;
            pistol.gameObject.SetActive(true);
            StartCoroutine(((WeaponRaycast)pistol.GetComponent(typeof(WeaponRaycast))).Mount(transform));
            if (!isDisplay)
                SetEquipmentLocation(pistol, holsterPistol);
        }
        if ((gen.rifle))
        {
            rifle = Utility.Instantiate((gen.rifle));
            rifle.parent = gen.rifle.parent;
            rifle.localScale = gen.rifle.localScale;
            rifle.gameObject.SetActive(true);
            StartCoroutine(((WeaponRaycast)rifle.GetComponent(typeof(WeaponRaycast))).Mount(transform));
            if (!isDisplay)
                SetEquipmentLocation(rifle, holsterRifle);
        }
        if ((gen.launcher))
        {
            launcher = Utility.Instantiate((gen.launcher));
            launcher.gameObject.SetActive(true);
            StartCoroutine(((WeaponRaycast)launcher.GetComponent(typeof(WeaponRaycast))).Mount(transform));
            // The launcher always goes to the rifle holster, even in display mode.
            SetEquipmentLocation(launcher, holsterRifle);
        }

        // Display mode parents the weapon straight to the grip with an identity local pose and
        // skips DrawWeapon's animator changes.
        if ((isDisplay))
        {
            if (((rifle)))
            {
                rifle.parent = rGrip;
                rifle.localScale = UnityEngine.Vector3.one;
                rifle.localPosition = UnityEngine.Vector3.zero;
                rifle.localEulerAngles = UnityEngine.Vector3.zero;
                weaponInHand = rifle;
            }
            else
            {
                if ((pistol))
                {
                    pistol.parent = rGrip;
                    pistol.localScale = UnityEngine.Vector3.one;
                    pistol.localPosition = UnityEngine.Vector3.zero;
                    pistol.localEulerAngles = UnityEngine.Vector3.zero;
                    weaponInHand = pistol;
                }
            }
        }
        // Switches to AlwaysAnimate and straight back, ending in the mode Awake set.
        anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        anim.cullingMode = AnimatorCullingMode.CullUpdateTransforms;

        // Runs the bone pose copy once all parts are built.
        StartCoroutine(Initiate());
    }

    public virtual IEnumerator SetParent(Transform child)
    {
        yield return null;
        if ((child))
        {
            // Parents a child that was not destroyed during the one-frame wait.
            child.parent = transform;
        }
    }

    public virtual void SetEquipmentLocation(Transform equipment, Transform locator)
    {
        // Does nothing unless both equipment and locator exist.
        if ((equipment) && (locator))
        {
            // Turns off the item's collider so carried gear doesn't collide.
            if ((((Collider)equipment.GetComponent(typeof(Collider))))) ((Collider)equipment.GetComponent(typeof(Collider))).enabled = false;
            equipment.gameObject.SetActive(true);
            equipment.parent = locator;
            equipment.position = locator.position;
            equipment.rotation = locator.rotation;
            // Snaps to the locator's pose with a local scale of 1 relative to the locator.
            equipment.localScale = UnityEngine.Vector3.one;
        }
    }
}
