/*
 * Holds one character's definition, covering identity, appearance indices, equipment slots,
 * attributes and progression, and turns it into a live, equipped unit. Awake rolls morale, will
 * and immunities, then primes the experience threshold and strength. Start randomizes gear and
 * looks, gives the player and companions live equipment instances, and then re-runs UpdateStats
 * once a second through CheckStats. Equipment lives in named Transform fields. AddItem fills a
 * slot chosen by a place string, and RemoveItem clears a slot found by reference; both then
 * refresh ammunition, restart weapon attachment checks and recompute armor. Derived figures such
 * as maxHealth, strength, cost, wage and armor are recomputed from the fields when their methods
 * run, and several of these call UpdateStats first, which also caps the attributes.
 */
using System;

/// <summary>
/// Each equipment slot field holds either a prefab reference or a live instance. The prefab
/// reference comes from the inspector or from RandomizeCharacter. The live instance is parented
/// under this transform once InstantiateEquipment or AddItem has run. A slot object tagged Insta is
/// skipped by InstantiateEquipment. For the shirt, armor, pants and shoes slots, AddItem destroys
/// an Insta-tagged occupant when it replaces it. The misc1 to misc12 fields act as a fixed
/// twelve-slot bag that is filled from misc1 upward.
/// </summary>
[System.Serializable]
public class NPCGen : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Only Sex.female selects the female head, complexion and hair tables in RandomizeCharacter;
    /// every other value uses the male tables. Without override models, Generate builds a base
    /// model only for male or female.
    /// </summary>
    public Sex sex;
    /// <summary>
    /// When non-empty, GetName copies this into every entry of names, so it overrides all
    /// per-language names. It is also the last fallback when the name picked for the current
    /// language is null or empty.
    /// </summary>
    public string characterName;
    /// <summary>
    /// Display names indexed by UISettings.code.language. GetName rewrites entries in place, and
    /// Generate hands this same array reference to the model's ID component, so those rewrites are
    /// visible through the model as well.
    /// </summary>
    public string[] names;
    public string[] characterNames;
    public int characterNameIndex;
    public Character character;
    /// <summary>
    /// The player and companion flags decide whether Start instantiates equipment and whether
    /// AddExp skips the 1.5 multiplier and training bonus. Only the player receives level-up and
    /// experience hints and the map point.
    /// </summary>
    public bool isPlayer;
    public bool isCompanion;
    public bool isHiredCompanion;
    public UnityEngine.Texture2D icon;
    public UnityEngine.Texture2D iconFemale;
    public float femaleRate;
    /// <summary>
    /// Running total that GetStrength adds onto and then returns. It is not reset inside
    /// GetStrength, so Awake zeroes it before its own call. GetCost and GetWage reach it through
    /// GetStrength.
    /// </summary>
    public int strength;
    /// <summary>
    /// Candidate promotion targets. CanUpgrade reads the NPCGen on each entry and compares only its
    /// level against this one.
    /// </summary>
    public UnityEngine.Transform[] nextUnits;
    public Squad squad;
    public int squadUnitIndex;
    /// <summary>
    /// Kept within 0 to 100 by AddMorale. A value of 0 at Awake counts as unset and is replaced by
    /// a roll from 70 to 89.
    /// </summary>
    public int morale;
    /// <summary>
    /// When non-empty, Generate instantiates one of these instead of the sex-based base body from
    /// RM.code.
    /// </summary>
    public UnityEngine.Transform[] overrideModels;
    /// <summary>
    /// A value of -1 asks RandomizeCharacter to roll an index into the sex-specific head table. Any
    /// other value is kept as it is and is not range-checked here.
    /// </summary>
    public int headIndex;
    /// <summary>
    /// A value of -1 rolls an index into the sex-specific complexion table. Other values are kept
    /// without a range check.
    /// </summary>
    public int complexionIndex;
    private UnityEngine.Texture2D complexion;
    /// <summary>
    /// A value of -1 rolls an index into the sex-specific hair table. Other values are kept without
    /// a range check.
    /// </summary>
    public int hairIndex;
    /// <summary>
    /// A value of -1 rolls a random eye texture. Any value past the end of RM.code.eyeTextures is
    /// pulled back to the last index.
    /// </summary>
    public int eyeIndex;
    /// <summary>
    /// A value of -1 rolls a random entry of RM.code.hairColors. Too large an index is clamped to
    /// the last entry, and the chosen colour is copied into hairColor.
    /// </summary>
    public int hairColorIndex;
    /// <summary>
    /// Derived from hairColorIndex by RandomizeCharacter. A value set here directly is overwritten
    /// whenever randomization runs with noRandomize false.
    /// </summary>
    public UnityEngine.Color hairColor;
    /// <summary>
    /// When true, RandomizeCharacter changes nothing: equipment slots and appearance indices stay
    /// exactly as serialized, including any -1 values.
    /// </summary>
    public bool noRandomize;
    /// <summary>
    /// Random pools, one per slot. When a pool is non-empty, RandomizeCharacter copies one of its
    /// entries into the matching slot. GetStrength prices only entry 0 of each pool, whichever
    /// entry was picked.
    /// </summary>
    public UnityEngine.Transform[] riflesRnd;
    public UnityEngine.Transform[] pistolsRnd;
    public UnityEngine.Transform[] helmetsRnd;
    public UnityEngine.Transform[] shirtsRnd;
    public UnityEngine.Transform[] armorsRnd;
    public UnityEngine.Transform[] pantsRnd;
    public UnityEngine.Transform[] shoesRnd;
    public UnityEngine.Transform[] masksRnd;
    public UnityEngine.Transform[] glovesRnd;
    public UnityEngine.Transform issuedRifle;
    public UnityEngine.Transform issuedPistol;
    public UnityEngine.Transform issuedLauncher;
    public UnityEngine.Transform issuedShirt;
    public UnityEngine.Transform issuedPants;
    public UnityEngine.Transform issuedShoes;
    public UnityEngine.Transform issuedMask;
    public UnityEngine.Transform issuedGlove;
    public UnityEngine.Transform issuedHelmet;
    public UnityEngine.Transform issuedArmor;
    public UnityEngine.Transform issuedRifleScope;
    /// <summary>
    /// Equipped slots. Each holds a prefab reference until InstantiateEquipment or AddItem stores a
    /// live instance here. RemoveItem deactivates the object and clears the field.
    /// </summary>
    public UnityEngine.Transform helmet;
    public UnityEngine.Transform shirt;
    public UnityEngine.Transform armor;
    public UnityEngine.Transform pants;
    public UnityEngine.Transform shoes;
    public UnityEngine.Transform mask;
    public UnityEngine.Transform kneepad;
    public UnityEngine.Transform glove;
    public UnityEngine.Transform pistol;
    public UnityEngine.Transform rifle;
    public UnityEngine.Transform launcher;
    /// <summary>
    /// Twelve misc slots forming an ordered bag. AutoAddItem fills the lowest empty one,
    /// GetMiscItem searches from misc1 upward, and RemoveMisc searches from misc12 downward.
    /// </summary>
    public UnityEngine.Transform misc1;
    public UnityEngine.Transform misc2;
    public UnityEngine.Transform misc3;
    public UnityEngine.Transform misc4;
    public UnityEngine.Transform misc5;
    public UnityEngine.Transform misc6;
    public UnityEngine.Transform misc7;
    public UnityEngine.Transform misc8;
    public UnityEngine.Transform misc9;
    public UnityEngine.Transform misc10;
    public UnityEngine.Transform misc11;
    public UnityEngine.Transform misc12;
    /// <summary>
    /// Weapon attachments. When any of these leaves through RemoveItem, Player.code.HolsterWeapon
    /// is also called.
    /// </summary>
    public UnityEngine.Transform rifleScope;
    public UnityEngine.Transform rifleSilencer;
    public UnityEngine.Transform pistolSilencer;
    public UnityEngine.Transform rifleFlashlight;
    public UnityEngine.Transform pistolFlashlight;
    public int smokeGrenade;
    public int grenade;
    /// <summary>
    /// Per-region armor totals written by CalculateArmor. Head comes from helmet and mask, torso
    /// from shirt, armor and glove, and legs from pants, shoes and kneepad.
    /// </summary>
    public int armorHead;
    public int armorTorso;
    public int armorLeg;
    /// <summary>
    /// Summed by CalculateArmor from all eight worn slots. Weapons and attachments add nothing.
    /// </summary>
    public int camouflage;
    /// <summary>
    /// Recomputed by UpdateStats as 90 + 2 × level + 10 × constitution. For example, level 3 with
    /// constitution 5 gives 90 + 6 + 50 = 146.
    /// </summary>
    public float maxHealth;
    /// <summary>
    /// Clamped into 0..maxHealth by UpdateStats. Awake sets it high so the first clamp leaves the
    /// character at full health.
    /// </summary>
    public float curHealth;
    /// <summary>
    /// Raised to 1 by Awake when left at 0. AddExp raises it by at most one per call.
    /// </summary>
    public int level;
    public int reputation;
    /// <summary>
    /// Cumulative experience. Levelling up does not subtract the threshold, so each new nextExp is
    /// compared against the running total.
    /// </summary>
    public int curExp;
    /// <summary>
    /// Threshold for the next level: level × 800 + level² × 300, which is 1100 at level 1, 2800 at
    /// level 2 and 5100 at level 3. AddExp recomputes it on every call.
    /// </summary>
    [UnityEngine.HideInInspector]
    public int nextExp;
    /// <summary>
    /// This field and weaponPoints each gain 2 on every level-up in AddExp.
    /// </summary>
    public int attributePoints;
    public int weaponPoints;
    /// <summary>
    /// The five attributes are capped at 15 by UpdateStats and have no lower bound. Constitution
    /// and marksmanship also feed maxHealth, strength and the weapon point ceiling, and
    /// intelligence scales positive experience.
    /// </summary>
    public int constitution;
    public int marksmanship;
    public int agility;
    public int leadership;
    public int intelligence;
    public int pistolPoints;
    public int smgPoints;
    public int shotgunPoints;
    public int riflePoints;
    public int assaultRiflePoints;
    public int machinegunPoints;
    public int launcherPoints;
    /// <summary>
    /// Scanned linearly by GetPerk.
    /// </summary>
    public Perk[] perks;
    /// <summary>
    /// Awake overwrites will with a roll from 0 to 39 and resets attempts to 3. It rolls each
    /// immunity flag below with an independent 50% chance. Awake only ever assigns true to those
    /// flags, so a flag serialized as true stays true.
    /// </summary>
    public int will;
    public int attempts;
    public bool bribeImmune;
    public bool tortureImmune;
    public bool speechImmune;

    /// <summary>
    /// Unity creates components itself; all setup happens in Awake and Start.
    /// </summary>
    public NPCGen() {
    }
    /// <summary>
    /// Sets per-instance rolls and derived numbers before Start randomizes equipment. The order
    /// matters. The level must be at least 1 before AddExp computes nextExp. Strength must be
    /// zeroed before GetStrength adds onto it. GetStrength comes last because its UpdateStats call
    /// also clamps the health set here.
    /// </summary>
    public virtual void Awake() {
        // Zero means unset. The integer Random.Range excludes its upper bound, so the roll lands
        // between 70 and 89.
        if (this.morale == 0)
            this.morale = UnityEngine.Random.Range(70, 90);
        // Set above any ordinary maxHealth. GetStrength at the end of Awake calls UpdateStats,
        // which clamps this down, so the unit starts at full health.
        this.curHealth = 10000;
        // A level of 0 would give a threshold of 0 in AddExp, and the next call would level up
        // from any total.
        if (this.level == 0)
            this.level = 1;
        // AddExp(0) adds nothing but computes nextExp. It also levels up once if a serialized
        // curExp already meets the threshold. For a unit that is neither player nor companion it
        // reads MapAgent.code.training, so MapAgent.code must already exist when Awake runs.
        this.AddExp(0);
        // GetStrength adds onto this field, so it starts from zero here.
        this.strength = 0;
        this.attempts = 3;
        this.will = UnityEngine.Random.Range(0, 40);
        // Each immunity is rolled separately, so any combination of the three flags can come out.
        if (UnityEngine.Random.Range((float) 0, (float) 1) < 0.5f)
            this.bribeImmune = true;
        if (UnityEngine.Random.Range((float) 0, (float) 1) < 0.5f)
            this.tortureImmune = true;
        if (UnityEngine.Random.Range((float) 0, (float) 1) < 0.5f)
            this.speechImmune = true;
        // The return value is discarded. The call is made for its effects on strength and, through
        // UpdateStats, on maxHealth, curHealth and the attribute caps.
        this.GetStrength();
    }
    /// <summary>
    /// Randomizes look and gear, then gives the player and companions live equipment instances.
    /// Other units keep whatever prefab references sit in their slots. Finally it schedules the
    /// once-a-second stat refresh.
    /// </summary>
    public virtual void Start() {
        // Initiate is virtual, so a subclass can change what setup runs before equipment is
        // instantiated.
        this.Initiate();
        if (this.isPlayer || this.isCompanion)
            this.InstantiateEquipment();
        // Starts immediately and repeats every second. The method is found by its name string, so
        // renaming CheckStats breaks this without a compiler error.
        this.InvokeRepeating("CheckStats", (float) 0, (float) 1);
    }
    /// <summary>
    /// Overridable hook called from Start; the base version only randomizes.
    /// </summary>
    public virtual void Initiate() {
        this.RandomizeCharacter();
    }
    /// <summary>
    /// The base implementation returns null, and GetName does not call it.
    /// </summary>
    public virtual string GetCharacterName() {
        return null;
    }
    /// <summary>
    /// Resolves the display name for the current UI language and returns null while UISettings.code
    /// does not exist. Example: names is {"", "Sentry"}, characterName is empty, the transform is
    /// named Guard and the language is 1. Entry 0 becomes Guard and Sentry is returned. With
    /// language 2 the array is too short, so Guard is returned.
    /// </summary>
    public virtual string GetName() {
        string localizedName = null;
        if (UISettings.code != null) {
            for (System.Int32 index = 0; index < this.names.Length; index++) {
                // A non-empty characterName replaces every language's entry, rewriting the array
                // for later calls and for the model's ID that shares it.
                if (!System.String.IsNullOrEmpty(this.characterName))
                    this.names[index] = this.characterName;
                // Only the exact empty string is filled in. A null entry stays null and is caught
                // by the later fallback if it is the one selected.
                if (this.names[index] == System.String.Empty)
                    this.names[index] = this.transform.name;
            }
            // An out-of-range language index falls back to the transform's name instead of
            // throwing.
            if (this.names.Length > UISettings.code.language)
                localizedName = this.names[UISettings.code.language];
            else
                localizedName = this.transform.name;
            // Last fallback. The result can still be null or empty if characterName is.
            if (System.String.IsNullOrEmpty(localizedName))
                localizedName = this.characterName;
        }
        return localizedName;
    }
    /// <summary>
    /// Target of Start's InvokeRepeating. It skips the refresh until Global.code exists.
    /// </summary>
    private void CheckStats() {
        if (Global.code != null)
            this.UpdateStats();
    }
    /// <summary>
    /// Recomputes maxHealth, clamps curHealth into 0..maxHealth, and caps the attributes at 15.
    /// maxHealth is computed before the caps, so an over-cap constitution counts once. For example,
    /// constitution 20 at level 1 gives 292 on that call and 242 on later calls, after it has been
    /// cut to 15.
    /// </summary>
    public virtual void UpdateStats() {
        this.maxHealth = ((90 + (this.level * 2)) + (this.constitution * 10));
        // Written as a negated comparison, so a NaN curHealth also fails the test and is replaced
        // by maxHealth.
        if (!(this.curHealth <= this.maxHealth))
            this.curHealth = this.maxHealth;
        // Damage below zero is floored at 0.
        if (!(this.curHealth >= 0))
            this.curHealth = 0;
        // Only upper caps are applied; negative attribute values pass through unchanged.
        if (this.constitution > 15)
            this.constitution = 15;
        if (this.marksmanship > 15)
            this.marksmanship = 15;
        if (this.intelligence > 15)
            this.intelligence = 15;
        if (this.agility > 15)
            this.agility = 15;
        if (this.leadership > 15)
            this.leadership = 15;
    }
    /// <summary>
    /// Builds the visual model for this character and links it back. The new model must carry
    /// Character and ID components. It takes this transform's name, position and rotation, and its
    /// Character.gen points to this NPCGen. UpdateStats runs first so derived health is current
    /// when the model is wired up.
    /// </summary>
    public virtual UnityEngine.Transform Generate(System.Int32 modelIndex) {
        this.UpdateStats();
        UnityEngine.Transform model = null;
        // Without override models the body comes from RM.code by sex. Only male and female have a
        // branch, so any other value leaves model null.
        if (this.overrideModels.Length == 0) {
            if (this.sex == Sex.male)
                model = Utility.Instantiate(RM.code.baseMale);
            else
                if (this.sex == Sex.female)
                    model = Utility.Instantiate(RM.code.baseFemale);
        }
        else {
            // A value of -1 requests a random override. The integer Range excludes its upper
            // bound, so every index is reachable.
            if (modelIndex == -1)
                modelIndex = UnityEngine.Random.Range(0, this.overrideModels.Length);
            // Indices past the end are clamped; for example, 5 with three overrides becomes 2.
            // Negative values other than -1 are not adjusted.
            if (modelIndex >= this.overrideModels.Length)
                modelIndex = (this.overrideModels.Length - 1);
            model = Utility.Instantiate(this.overrideModels[modelIndex]);
        }
        // The following lines copy the name, link Character.gen back to this generator, and give
        // ID the same names array reference. Because of that shared reference, GetName's in-place
        // edits show up through the model.
        model.name = this.transform.name;
        ((Character) model.GetComponent(typeof(Character))).gen = this;
        ((ID) model.GetComponent(typeof(ID))).names = this.names;
        // The model spawns at this generator's position and facing.
        model.position = this.transform.position;
        model.rotation = this.transform.rotation;
        return model;
    }
    /// <summary>
    /// Fills equipment slots from the random pools and resolves -1 appearance indices; all of it is
    /// skipped when noRandomize is set. It only assigns prefab references. Live instances are
    /// created later by InstantiateEquipment, and only for the player and companions.
    /// </summary>
    public virtual void RandomizeCharacter() {
        if (this.noRandomize == false) {
            // An empty pool leaves the slot as serialized. Kneepad, launcher, attachment and misc
            // slots have no pool and are not randomized here.
            if (this.riflesRnd.Length > 0)
                this.rifle = this.riflesRnd[UnityEngine.Random.Range(0, this.riflesRnd.Length)];
            if (this.pistolsRnd.Length > 0)
                this.pistol = this.pistolsRnd[UnityEngine.Random.Range(0, this.pistolsRnd.Length)];
            if (this.helmetsRnd.Length > 0)
                this.helmet = this.helmetsRnd[UnityEngine.Random.Range(0, this.helmetsRnd.Length)];
            if (this.shirtsRnd.Length > 0)
                this.shirt = this.shirtsRnd[UnityEngine.Random.Range(0, this.shirtsRnd.Length)];
            if (this.armorsRnd.Length > 0)
                this.armor = this.armorsRnd[UnityEngine.Random.Range(0, this.armorsRnd.Length)];
            if (this.pantsRnd.Length > 0)
                this.pants = this.pantsRnd[UnityEngine.Random.Range(0, this.pantsRnd.Length)];
            if (this.shoesRnd.Length > 0)
                this.shoes = this.shoesRnd[UnityEngine.Random.Range(0, this.shoesRnd.Length)];
            if (this.masksRnd.Length > 0)
                this.mask = this.masksRnd[UnityEngine.Random.Range(0, this.masksRnd.Length)];
            if (this.glovesRnd.Length > 0)
                this.glove = this.glovesRnd[UnityEngine.Random.Range(0, this.glovesRnd.Length)];
            // Female uses the female head table and every other sex value uses the male table. The
            // same split applies to complexion and hair below.
            if (this.headIndex == -1) {
                if (this.sex == Sex.female)
                    this.headIndex = UnityEngine.Random.Range(0, RM.code.femaleHeads.Length);
                else
                    this.headIndex = UnityEngine.Random.Range(0, RM.code.maleHeads.Length);
            }
            if (this.complexionIndex == -1) {
                if (this.sex == Sex.female)
                    this.complexionIndex = UnityEngine.Random.Range(0, RM.code.femaleComplexions.Length);
                else
                    this.complexionIndex = UnityEngine.Random.Range(0, RM.code.maleComplexions.Length);
            }
            if (this.hairIndex == -1) {
                if (this.sex == Sex.female)
                    this.hairIndex = UnityEngine.Random.Range(0, RM.code.femaleHairs.Length);
                else
                    this.hairIndex = UnityEngine.Random.Range(0, RM.code.maleHairs.Length);
            }
            // Hair colour and eye rolls use tables shared by both sexes.
            if (this.hairColorIndex == -1)
                this.hairColorIndex = UnityEngine.Random.Range(0, RM.code.hairColors.Length);
            if (this.eyeIndex == -1)
                this.eyeIndex = UnityEngine.Random.Range(0, RM.code.eyeTextures.Length);
            // Unlike head, complexion and hair, the eye index is clamped. A serialized 9 with six
            // eye textures becomes 5.
            if (this.eyeIndex > RM.code.eyeTextures.Length - 1)
                this.eyeIndex = (RM.code.eyeTextures.Length - 1);
            // At this point hairColorIndex cannot be -1, because it was either rolled above or
            // serialized as something else, so this branch always runs. It clamps the index and
            // copies the colour into hairColor.
            if (this.hairColorIndex != -1) {
                if (this.hairColorIndex > RM.code.hairColors.Length - 1)
                    this.hairColorIndex = (RM.code.hairColors.Length - 1);
                this.hairColor = RM.code.hairColors[this.hairColorIndex];
            }
        }
    }
    /// <summary>
    /// Replaces each non-Insta prefab reference in the slots with a live instance equipped through
    /// AddItem with forced set, so marksmanship requirements are ignored here. AddItem deactivates
    /// the item, restarts attachment checks and recomputes armor on every call, so those steps
    /// repeat once per filled slot. Weapons are handled before attachments and misc items.
    /// </summary>
    public virtual void InstantiateEquipment() {
        // A slot object tagged Insta is skipped and stays exactly as it is.
        if (this.rifle != null && this.rifle.tag != "Insta") {
            var instance = Utility.Instantiate(this.rifle);
            // The slot is emptied before AddItem so that AddItem sees no previous occupant and
            // stores the new instance there.
            this.rifle = null;
            // forced set to true bypasses AddItem's marksmanship check, and AddItem's return value
            // is ignored.
            this.AddItem(instance, "rifle", true);
        }
        if (this.pistol != null && this.pistol.tag != "Insta") {
            var instance = Utility.Instantiate(this.pistol);
            this.pistol = null;
            this.AddItem(instance, "pistol", true);
        }
        if (this.launcher != null && this.launcher.tag != "Insta") {
            var instance = Utility.Instantiate(this.launcher);
            this.launcher = null;
            this.AddItem(instance, "launcher", true);
        }
        if (this.shirt != null && this.shirt.tag != "Insta") {
            var instance = Utility.Instantiate(this.shirt);
            this.shirt = null;
            this.AddItem(instance, "shirt", true);
        }
        if (this.armor != null && this.armor.tag != "Insta") {
            var instance = Utility.Instantiate(this.armor);
            this.armor = null;
            this.AddItem(instance, "armor", true);
        }
        if (this.pants != null && this.pants.tag != "Insta") {
            var instance = Utility.Instantiate(this.pants);
            this.pants = null;
            this.AddItem(instance, "pants", true);
        }
        if (this.shoes != null && this.shoes.tag != "Insta") {
            var instance = Utility.Instantiate(this.shoes);
            this.shoes = null;
            this.AddItem(instance, "shoes", true);
        }
        if (this.helmet != null && this.helmet.tag != "Insta") {
            var instance = Utility.Instantiate(this.helmet);
            this.helmet = null;
            this.AddItem(instance, "helmet", true);
        }
        if (this.mask != null && this.mask.tag != "Insta") {
            var instance = Utility.Instantiate(this.mask);
            this.mask = null;
            this.AddItem(instance, "mask", true);
        }
        // The kneepad has no random pool, so only a serialized kneepad reaches this block.
        if (this.kneepad != null && this.kneepad.tag != "Insta") {
            var instance = Utility.Instantiate(this.kneepad);
            this.kneepad = null;
            this.AddItem(instance, "kneepad", true);
        }
        if (this.glove != null && this.glove.tag != "Insta") {
            var instance = Utility.Instantiate(this.glove);
            this.glove = null;
            this.AddItem(instance, "glove", true);
        }
        if (this.rifleScope != null && this.rifleScope.tag != "Insta") {
            var instance = Utility.Instantiate(this.rifleScope);
            this.rifleScope = null;
            this.AddItem(instance, "rifleScope", true);
        }
        if (this.rifleSilencer != null && this.rifleSilencer.tag != "Insta") {
            var instance = Utility.Instantiate(this.rifleSilencer);
            this.rifleSilencer = null;
            this.AddItem(instance, "rifleSilencer", true);
        }
        if (this.pistolSilencer != null && this.pistolSilencer.tag != "Insta") {
            var instance = Utility.Instantiate(this.pistolSilencer);
            this.pistolSilencer = null;
            this.AddItem(instance, "pistolSilencer", true);
        }
        if (this.rifleFlashlight != null && this.rifleFlashlight.tag != "Insta") {
            var instance = Utility.Instantiate(this.rifleFlashlight);
            this.rifleFlashlight = null;
            this.AddItem(instance, "rifleFlashlight", true);
        }
        if (this.pistolFlashlight != null && this.pistolFlashlight.tag != "Insta") {
            var instance = Utility.Instantiate(this.pistolFlashlight);
            this.pistolFlashlight = null;
            this.AddItem(instance, "pistolFlashlight", true);
        }
        if (this.misc1 != null && this.misc1.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc1);
            // Clearing first matters most for the misc slots. There AddItem destroys whatever the
            // slot still holds, so without this line the prefab reference itself would be passed
            // to Destroy.
            this.misc1 = null;
            this.AddItem(instance, "misc1", true);
        }
        if (this.misc2 != null && this.misc2.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc2);
            this.misc2 = null;
            this.AddItem(instance, "misc2", true);
        }
        if (this.misc3 != null && this.misc3.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc3);
            this.misc3 = null;
            this.AddItem(instance, "misc3", true);
        }
        if (this.misc4 != null && this.misc4.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc4);
            this.misc4 = null;
            this.AddItem(instance, "misc4", true);
        }
        if (this.misc5 != null && this.misc5.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc5);
            this.misc5 = null;
            this.AddItem(instance, "misc5", true);
        }
        if (this.misc6 != null && this.misc6.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc6);
            this.misc6 = null;
            this.AddItem(instance, "misc6", true);
        }
        if (this.misc7 != null && this.misc7.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc7);
            this.misc7 = null;
            this.AddItem(instance, "misc7", true);
        }
        if (this.misc8 != null && this.misc8.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc8);
            this.misc8 = null;
            this.AddItem(instance, "misc8", true);
        }
        if (this.misc9 != null && this.misc9.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc9);
            this.misc9 = null;
            this.AddItem(instance, "misc9", true);
        }
        if (this.misc10 != null && this.misc10.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc10);
            this.misc10 = null;
            this.AddItem(instance, "misc10", true);
        }
        if (this.misc11 != null && this.misc11.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc11);
            this.misc11 = null;
            this.AddItem(instance, "misc11", true);
        }
        if (this.misc12 != null && this.misc12.tag != "Insta") {
            var instance = Utility.Instantiate(this.misc12);
            this.misc12 = null;
            this.AddItem(instance, "misc12", true);
        }
    }
    /// <summary>
    /// Equips an item into the slot matching its Item.itemType, but only when that slot is empty;
    /// an occupied slot is never replaced. The result is true when a free slot was found and
    /// AddItem was called. AddItem's own result is not consulted, so an item rejected for low
    /// marksmanship still yields true. Item types with no branch here give false.
    /// </summary>
    public virtual System.Boolean AutoAddItem(UnityEngine.Transform item) {
        System.Boolean value = false;
        // The item must carry an Item component. Its type selects at most one branch of the chain
        // below.
        var itemType = ((Item) item.GetComponent(typeof(Item))).itemType;
        // forced is false in this chain, so AddItem applies the marksmanship requirement.
        if (itemType == ItemType.pistol) {
            if (this.pistol == null) {
                this.AddItem(item, "pistol", false);
                value = true;
            }
        }
        else
            if (itemType == ItemType.rifle) {
                if (this.rifle == null) {
                    this.AddItem(item, "rifle", false);
                    value = true;
                }
            }
            else
                if (itemType == ItemType.launcher) {
                    if (this.launcher == null) {
                        this.AddItem(item, "launcher", false);
                        value = true;
                    }
                }
                else
                    if (itemType == ItemType.shirt) {
                        if (this.shirt == null) {
                            this.AddItem(item, "shirt", false);
                            value = true;
                        }
                    }
                    else
                        if (itemType == ItemType.armor) {
                            if (this.armor == null) {
                                this.AddItem(item, "armor", false);
                                value = true;
                            }
                        }
                        else
                            if (itemType == ItemType.pants) {
                                if (this.pants == null) {
                                    this.AddItem(item, "pants", false);
                                    value = true;
                                }
                            }
                            else
                                if (itemType == ItemType.shoes) {
                                    if (this.shoes == null) {
                                        this.AddItem(item, "shoes", false);
                                        value = true;
                                    }
                                }
                                else
                                    if (itemType == ItemType.helmet) {
                                        if (this.helmet == null) {
                                            this.AddItem(item, "helmet", false);
                                            value = true;
                                        }
                                    }
                                    else
                                        if (itemType == ItemType.mask) {
                                            if (this.mask == null) {
                                                this.AddItem(item, "mask", false);
                                                value = true;
                                            }
                                        }
                                        else
                                            if (itemType == ItemType.kneepad) {
                                                if (this.kneepad == null) {
                                                    this.AddItem(item, "kneepad", false);
                                                    value = true;
                                                }
                                            }
                                            else
                                                if (itemType == ItemType.glove) {
                                                    if (this.glove == null) {
                                                        this.AddItem(item, "glove", false);
                                                        value = true;
                                                    }
                                                }
                                                else
                                                    if (itemType == ItemType.rifleSilencer) {
                                                        if (this.rifleSilencer == null) {
                                                            this.AddItem(item, "rifleSilencer", false);
                                                            value = true;
                                                        }
                                                    }
                                                    else
                                                        if (itemType == ItemType.rifleScope) {
                                                            if (this.rifleScope == null) {
                                                                this.AddItem(item, "rifleScope", false);
                                                                value = true;
                                                            }
                                                        }
                                                        else
                                                            if (itemType == ItemType.pistolSilencer) {
                                                                if (this.pistolSilencer == null) {
                                                                    this.AddItem(item, "pistolSilencer", false);
                                                                    value = true;
                                                                }
                                                            }
                                                            else
                                                                if (itemType == ItemType.rifleFlashlight) {
                                                                    if (this.rifleFlashlight == null) {
                                                                        this.AddItem(item, "rifleFlashlight", false);
                                                                        value = true;
                                                                    }
                                                                }
                                                                else
                                                                    if (itemType == ItemType.pistolFlashlight) {
                                                                        if (this.pistolFlashlight == null) {
                                                                            this.AddItem(item, "pistolFlashlight", false);
                                                                            value = true;
                                                                        }
                                                                    }
        // Misc items take the lowest-numbered empty slot. With misc1 and misc2 filled the item
        // goes to misc3; with all twelve filled nothing happens and the result stays false. This
        // check sits outside the chain above and reads the component again.
        if (((Item) item.GetComponent(typeof(Item))).itemType == ItemType.misc) {
            if (this.misc1 == null) {
                this.AddItem(item, "misc1", false);
                value = true;
            }
            else
                if (this.misc2 == null) {
                    this.AddItem(item, "misc2", false);
                    value = true;
                }
                else
                    if (this.misc3 == null) {
                        this.AddItem(item, "misc3", false);
                        value = true;
                    }
                    else
                        if (this.misc4 == null) {
                            this.AddItem(item, "misc4", false);
                            value = true;
                        }
                        else
                            if (this.misc5 == null) {
                                this.AddItem(item, "misc5", false);
                                value = true;
                            }
                            else
                                if (this.misc6 == null) {
                                    this.AddItem(item, "misc6", false);
                                    value = true;
                                }
                                else
                                    if (this.misc7 == null) {
                                        this.AddItem(item, "misc7", false);
                                        value = true;
                                    }
                                    else
                                        if (this.misc8 == null) {
                                            this.AddItem(item, "misc8", false);
                                            value = true;
                                        }
                                        else
                                            if (this.misc9 == null) {
                                                this.AddItem(item, "misc9", false);
                                                value = true;
                                            }
                                            else
                                                if (this.misc10 == null) {
                                                    this.AddItem(item, "misc10", false);
                                                    value = true;
                                                }
                                                else
                                                    if (this.misc11 == null) {
                                                        this.AddItem(item, "misc11", false);
                                                        value = true;
                                                    }
                                                    else
                                                        if (this.misc12 == null) {
                                                            this.AddItem(item, "misc12", false);
                                                            value = true;
                                                        }
        }
        // False means either no matching slot was free or the item type is not handled.
        return value;
    }
    /// <summary>
    /// Puts an item into the slot named by place and refreshes everything that depends on
    /// equipment. Every path returns false, so callers cannot tell success from rejection by the
    /// result. An unrecognised place string fills no slot but still runs the ownership, refresh and
    /// armor steps.
    /// </summary>
    public virtual System.Boolean AddItem(UnityEngine.Transform _item, System.String place, System.Boolean forced) {
        // A null item is ignored before any state changes.
        if (_item == null)
            return false;
        var item = (Item) _item.GetComponent(typeof(Item));
        // Ownership, parenting and activation happen before the requirement check. An item
        // rejected below is therefore left owned by this character, parented under it and active.
        item.owner = this.transform;
        _item.parent = this.transform;
        _item.gameObject.SetActive(true);
        // The check applies only when forced is false and the requirement is non-zero. For
        // example, requirement 8 with marksmanship 6 is rejected, while requirement 0 never is.
        if (forced == false && ((Item) _item.GetComponent(typeof(Item))).marksmanshipRequirement != 0 && this.marksmanship < ((Item) _item.GetComponent(typeof(Item))).marksmanshipRequirement)
            return false;
        // Weapon, helmet, mask, kneepad, glove and attachment slots overwrite their previous
        // occupant without destroying or deactivating it.
        if (place == "pistol") {
            this.pistol = _item;
            this.pistol.gameObject.SetActive(true);
        }
        else
            if (place == "rifle") {
                this.rifle = _item;
                this.rifle.gameObject.SetActive(true);
            }
            else
                if (place == "launcher") {
                    this.launcher = _item;
                    this.launcher.gameObject.SetActive(true);
                }
                else
                    if (place == "shirt") {
                        // Shirt, armor, pants and shoes destroy the previous occupant only when it
                        // is tagged Insta. Any other previous item is simply no longer referenced
                        // by the slot.
                        if (this.shirt != null && this.shirt.tag == "Insta")
                            UnityEngine.Object.Destroy(this.shirt.gameObject);
                        this.shirt = _item;
                        this.shirt.gameObject.SetActive(true);
                    }
                    else
                        if (place == "armor") {
                            if (this.armor != null && this.armor.tag == "Insta")
                                UnityEngine.Object.Destroy(this.armor.gameObject);
                            this.armor = _item;
                            this.armor.gameObject.SetActive(true);
                        }
                        else
                            if (place == "pants") {
                                if (this.pants != null && this.pants.tag == "Insta")
                                    UnityEngine.Object.Destroy(this.pants.gameObject);
                                this.pants = _item;
                                this.pants.gameObject.SetActive(true);
                            }
                            else
                                if (place == "shoes") {
                                    if (this.shoes != null && this.shoes.tag == "Insta")
                                        UnityEngine.Object.Destroy(this.shoes.gameObject);
                                    this.shoes = _item;
                                    this.shoes.gameObject.SetActive(true);
                                }
                                else
                                    if (place == "helmet") {
                                        this.helmet = _item;
                                        this.helmet.gameObject.SetActive(true);
                                    }
                                    else
                                        if (place == "mask") {
                                            this.mask = _item;
                                            this.mask.gameObject.SetActive(true);
                                        }
                                        else
                                            if (place == "kneepad") {
                                                this.kneepad = _item;
                                                this.kneepad.gameObject.SetActive(true);
                                            }
                                            else
                                                if (place == "glove") {
                                                    this.glove = _item;
                                                    this.glove.gameObject.SetActive(true);
                                                }
                                                else
                                                    if (place == "rifleScope") {
                                                        this.rifleScope = _item;
                                                        this.rifleScope.gameObject.SetActive(true);
                                                    }
                                                    else
                                                        if (place == "rifleSilencer") {
                                                            this.rifleSilencer = _item;
                                                            this.rifleSilencer.gameObject.SetActive(true);
                                                        }
                                                        else
                                                            if (place == "pistolSilencer") {
                                                                this.pistolSilencer = _item;
                                                                this.pistolSilencer.gameObject.SetActive(true);
                                                            }
                                                            else
                                                                if (place == "pistolFlashlight") {
                                                                    this.pistolFlashlight = _item;
                                                                    this.pistolFlashlight.gameObject.SetActive(true);
                                                                }
                                                                else
                                                                    if (place == "rifleFlashlight") {
                                                                        this.rifleFlashlight = _item;
                                                                        this.rifleFlashlight.gameObject.SetActive(true);
                                                                    }
                                                                    else
                                                                        if (place == "misc1") {
                                                                            // Misc slots destroy any previous occupant before
                                                                            // storing the new item. A caller that wants the old
                                                                            // object to survive must empty the slot first, as
                                                                            // InstantiateEquipment does.
                                                                            if (this.misc1 != null)
                                                                                UnityEngine.Object.Destroy(this.misc1.gameObject);
                                                                            this.misc1 = _item;
                                                                            _item.parent = this.transform;
                                                                        }
                                                                        else
                                                                            if (place == "misc2") {
                                                                                if (this.misc2 != null)
                                                                                    UnityEngine.Object.Destroy(this.misc2.gameObject);
                                                                                this.misc2 = _item;
                                                                                _item.parent = this.transform;
                                                                            }
                                                                            else
                                                                                if (place == "misc3") {
                                                                                    if (this.misc3 != null)
                                                                                        UnityEngine.Object.Destroy(this.misc3.gameObject);
                                                                                    this.misc3 = _item;
                                                                                    _item.parent = this.transform;
                                                                                }
                                                                                else
                                                                                    if (place == "misc4") {
                                                                                        if (this.misc4 != null)
                                                                                            UnityEngine.Object.Destroy(this.misc4.gameObject);
                                                                                        this.misc4 = _item;
                                                                                        _item.parent = this.transform;
                                                                                    }
                                                                                    else
                                                                                        if (place == "misc5") {
                                                                                            if (this.misc5 != null)
                                                                                                UnityEngine.Object.Destroy(this.misc5.gameObject);
                                                                                            this.misc5 = _item;
                                                                                            _item.parent = this.transform;
                                                                                        }
                                                                                        else
                                                                                            if (place == "misc6") {
                                                                                                if (this.misc6 != null)
                                                                                                    UnityEngine.Object.Destroy(this.misc6.gameObject);
                                                                                                this.misc6 = _item;
                                                                                                _item.parent = this.transform;
                                                                                            }
                                                                                            else
                                                                                                if (place == "misc7") {
                                                                                                    if (this.misc7 != null)
                                                                                                        UnityEngine.Object.Destroy(this.misc7.gameObject);
                                                                                                    this.misc7 = _item;
                                                                                                    _item.parent = this.transform;
                                                                                                }
                                                                                                else
                                                                                                    if (place == "misc8") {
                                                                                                        if (this.misc8 != null)
                                                                                                            UnityEngine.Object.Destroy(this.misc8.gameObject);
                                                                                                        this.misc8 = _item;
                                                                                                        _item.parent = this.transform;
                                                                                                    }
                                                                                                    else
                                                                                                        if (place == "misc9") {
                                                                                                            if (this.misc9 != null)
                                                                                                                UnityEngine.Object.Destroy(this.misc9.gameObject);
                                                                                                            this.misc9 = _item;
                                                                                                            _item.parent = this.transform;
                                                                                                        }
                                                                                                        else
                                                                                                            if (place == "misc10") {
                                                                                                                if (this.misc10 != null)
                                                                                                                    UnityEngine.Object.Destroy(this.misc10.gameObject);
                                                                                                                this.misc10 = _item;
                                                                                                                _item.parent = this.transform;
                                                                                                            }
                                                                                                            else
                                                                                                                if (place == "misc11") {
                                                                                                                    if (this.misc11 != null)
                                                                                                                        UnityEngine.Object.Destroy(this.misc11.gameObject);
                                                                                                                    this.misc11 = _item;
                                                                                                                    _item.parent = this.transform;
                                                                                                                }
                                                                                                                else
                                                                                                                    if (place == "misc12") {
                                                                                                                        if (this.misc12 != null)
                                                                                                                            UnityEngine.Object.Destroy(this.misc12.gameObject);
                                                                                                                        this.misc12 = _item;
                                                                                                                        _item.parent = this.transform;
                                                                                                                    }
        // Player.code refreshes its ammunition whenever it exists, whichever character is
        // receiving the item.
        if (Player.code != null)
            Player.code.RefreshAmmunition();
        // Both equipped weapons are linked to this generator and re-check attachments on every
        // add, not only the weapon that changed. The coroutines run on this component, so they
        // keep going after the item itself is deactivated below.
        if (this.pistol != null) {
            ((Weapon) this.pistol.GetComponent(typeof(Weapon))).gen = this;
            this.StartCoroutine(((Weapon) this.pistol.GetComponent(typeof(Weapon))).CheckAttachment());
        }
        if (this.rifle != null) {
            ((Weapon) this.rifle.GetComponent(typeof(Weapon))).gen = this;
            this.StartCoroutine(((Weapon) this.rifle.GetComponent(typeof(Weapon))).CheckAttachment());
        }
        // The cost value is discarded; only the call is made.
        item.GetCost();
        item = null;
        // Stored items end up inactive even though they were activated above; that activation
        // lasts only while this method runs.
        _item.gameObject.SetActive(false);
        // Armor and camouflage change only while combat has not started; see CalculateArmor.
        this.CalculateArmor();
        return false;
    }
    /// <summary>
    /// Unequips an item by reference. The first slot holding it, checked in order from rifle down
    /// to misc12, is deactivated and cleared. The object is neither destroyed nor unparented and
    /// stays under this transform, unlike RemoveMisc, which destroys. Afterwards ammunition,
    /// attachments and armor are refreshed and ownership is released.
    /// </summary>
    public virtual void RemoveItem(UnityEngine.Transform _item) {
        if (_item == null)
            return;
        var item = (Item) _item.GetComponent(typeof(Item));
        // Weapons, the kneepad, attachments and misc items get a DisMount message that may find no
        // receiver. Worn clothing calls Appeal.DisMount directly instead, so those items must
        // carry an Appeal component.
        if (this.rifle == _item) {
            this.rifle.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
            this.rifle.gameObject.SetActive(false);
            this.rifle = null;
        }
        else
            if (this.pistol == _item) {
                this.pistol.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                this.pistol.gameObject.SetActive(false);
                this.pistol = null;
            }
            else
                if (this.launcher == _item) {
                    this.launcher.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                    this.launcher.gameObject.SetActive(false);
                    this.launcher = null;
                    // Removing the launcher, a scope, a silencer or a flashlight calls
                    // Player.code.HolsterWeapon, whichever character loses the item.
                    if (Player.code != null)
                        Player.code.HolsterWeapon();
                }
                else
                    if (this.shirt == _item) {
                        ((Appeal) this.shirt.GetComponent(typeof(Appeal))).DisMount();
                        this.shirt.gameObject.SetActive(false);
                        this.shirt = null;
                    }
                    else
                        if (this.armor == _item) {
                            ((Appeal) this.armor.GetComponent(typeof(Appeal))).DisMount();
                            this.armor.gameObject.SetActive(false);
                            this.armor = null;
                        }
                        else
                            if (this.pants == _item) {
                                ((Appeal) this.pants.GetComponent(typeof(Appeal))).DisMount();
                                this.pants.gameObject.SetActive(false);
                                this.pants = null;
                            }
                            else
                                if (this.shoes == _item) {
                                    ((Appeal) this.shoes.GetComponent(typeof(Appeal))).DisMount();
                                    this.shoes.gameObject.SetActive(false);
                                    this.shoes = null;
                                }
                                else
                                    if (this.helmet == _item) {
                                        ((Appeal) this.helmet.GetComponent(typeof(Appeal))).DisMount();
                                        this.helmet.gameObject.SetActive(false);
                                        this.helmet = null;
                                    }
                                    else
                                        if (this.mask == _item) {
                                            ((Appeal) this.mask.GetComponent(typeof(Appeal))).DisMount();
                                            this.mask.gameObject.SetActive(false);
                                            this.mask = null;
                                            // Removing the mask calls Player.code.ToggleNV
                                            // whenever Player.code exists.
                                            if (Player.code != null)
                                                Player.code.ToggleNV();
                                        }
                                        else
                                            if (this.kneepad == _item) {
                                                this.kneepad.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                this.kneepad.gameObject.SetActive(false);
                                                this.kneepad = null;
                                            }
                                            else
                                                if (this.glove == _item) {
                                                    ((Appeal) this.glove.GetComponent(typeof(Appeal))).DisMount();
                                                    this.glove.gameObject.SetActive(false);
                                                    this.glove = null;
                                                }
                                                else
                                                    if (this.rifleScope == _item) {
                                                        // Here HolsterWeapon runs while rifleScope still
                                                        // refers to the item, and the slot is cleared
                                                        // afterwards. The launcher branch clears first. The
                                                        // same scope-style order holds for the silencer and
                                                        // flashlight branches.
                                                        this.rifleScope.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                        this.rifleScope.gameObject.SetActive(false);
                                                        if (Player.code != null)
                                                            Player.code.HolsterWeapon();
                                                        this.rifleScope = null;
                                                    }
                                                    else
                                                        if (this.rifleSilencer == _item) {
                                                            this.rifleSilencer.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                            this.rifleSilencer.gameObject.SetActive(false);
                                                            if (Player.code != null)
                                                                Player.code.HolsterWeapon();
                                                            this.rifleSilencer = null;
                                                        }
                                                        else
                                                            if (this.pistolSilencer == _item) {
                                                                this.pistolSilencer.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                this.pistolSilencer.gameObject.SetActive(false);
                                                                if (Player.code != null)
                                                                    Player.code.HolsterWeapon();
                                                                this.pistolSilencer = null;
                                                            }
                                                            else
                                                                if (this.pistolFlashlight == _item) {
                                                                    this.pistolFlashlight.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                    this.pistolFlashlight.gameObject.SetActive(false);
                                                                    if (Player.code != null)
                                                                        Player.code.HolsterWeapon();
                                                                    this.pistolFlashlight = null;
                                                                }
                                                                else
                                                                    if (this.rifleFlashlight == _item) {
                                                                        this.rifleFlashlight.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                        this.rifleFlashlight.gameObject.SetActive(false);
                                                                        if (Player.code != null)
                                                                            Player.code.HolsterWeapon();
                                                                        this.rifleFlashlight = null;
                                                                    }
                                                                    else
                                                                        if (this.misc1 == _item) {
                                                                            this.misc1.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                            this.misc1.gameObject.SetActive(false);
                                                                            this.misc1 = null;
                                                                        }
                                                                        else
                                                                            if (this.misc2 == _item) {
                                                                                this.misc2.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                                this.misc2.gameObject.SetActive(false);
                                                                                this.misc2 = null;
                                                                            }
                                                                            else
                                                                                if (this.misc3 == _item) {
                                                                                    this.misc3.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                                    this.misc3.gameObject.SetActive(false);
                                                                                    this.misc3 = null;
                                                                                }
                                                                                else
                                                                                    if (this.misc4 == _item) {
                                                                                        this.misc4.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                                        this.misc4.gameObject.SetActive(false);
                                                                                        this.misc4 = null;
                                                                                    }
                                                                                    else
                                                                                        if (this.misc5 == _item) {
                                                                                            this.misc5.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                                            this.misc5.gameObject.SetActive(false);
                                                                                            this.misc5 = null;
                                                                                        }
                                                                                        else
                                                                                            if (this.misc6 == _item) {
                                                                                                this.misc6.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                                                this.misc6.gameObject.SetActive(false);
                                                                                                this.misc6 = null;
                                                                                            }
                                                                                            else
                                                                                                if (this.misc7 == _item) {
                                                                                                    this.misc7.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                                                    this.misc7.gameObject.SetActive(false);
                                                                                                    this.misc7 = null;
                                                                                                }
                                                                                                else
                                                                                                    if (this.misc8 == _item) {
                                                                                                        this.misc8.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                                                        this.misc8.gameObject.SetActive(false);
                                                                                                        this.misc8 = null;
                                                                                                    }
                                                                                                    else
                                                                                                        if (this.misc9 == _item) {
                                                                                                            this.misc9.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                                                            this.misc9.gameObject.SetActive(false);
                                                                                                            this.misc9 = null;
                                                                                                        }
                                                                                                        else
                                                                                                            if (this.misc10 == _item) {
                                                                                                                this.misc10.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                                                                this.misc10.gameObject.SetActive(false);
                                                                                                                this.misc10 = null;
                                                                                                            }
                                                                                                            else
                                                                                                                if (this.misc11 == _item) {
                                                                                                                    this.misc11.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                                                                    this.misc11.gameObject.SetActive(false);
                                                                                                                    this.misc11 = null;
                                                                                                                }
                                                                                                                else
                                                                                                                    if (this.misc12 == _item) {
                                                                                                                        this.misc12.SendMessage("DisMount", UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                                                                                        this.misc12.gameObject.SetActive(false);
                                                                                                                        this.misc12 = null;
                                                                                                                    }
        // If the item was in no slot, these refreshes still run.
        if (Player.code != null)
            Player.code.RefreshAmmunition();
        // Only CheckAttachment is restarted here; Weapon.gen was already set when the weapon went
        // through AddItem.
        if (this.pistol != null)
            this.StartCoroutine(((Weapon) this.pistol.GetComponent(typeof(Weapon))).CheckAttachment());
        if (this.rifle != null)
            this.StartCoroutine(((Weapon) this.rifle.GetComponent(typeof(Weapon))).CheckAttachment());
        this.CalculateArmor();
        // Ownership is released only if this character held it, so an item owned by someone else
        // keeps its owner.
        if (item.owner != null && item.owner == this.transform)
            item.owner = null;
    }
    /// <summary>
    /// Cost is twice strength. GetStrength runs first, so each call also updates the strength field
    /// and runs UpdateStats. For example, strength 83 gives 166. Floor applied to an integer value
    /// leaves it unchanged.
    /// </summary>
    public virtual System.Int32 GetCost() {
        var value = (this.GetStrength() * 2);
        value = ((System.Int32) UnityEngine.Mathf.Floor((System.Single) value));
        return value;
    }
    /// <summary>
    /// The wage is 13% of cost, truncated: cost 166 gives 21.58, which is returned as 21.
    /// </summary>
    public virtual System.Int32 GetWage() {
        return (System.Int32) (this.GetCost() * 0.13f);
    }
    /// <summary>
    /// Scores the unit from gear price and two attributes, adds onto the current strength field and
    /// stores the result there. UpdateStats caps the attributes first. Worked example from zero:
    /// first-entry item costs totalling 2500 become 50, marksmanship 4 adds 24 to reach 74, and
    /// constitution 3 adds 9 for 83.
    /// </summary>
    public virtual System.Int32 GetStrength() {
        this.UpdateStats();
        // Only entry 0 of each pool is priced, not the item RandomizeCharacter picked. A null or
        // empty pool adds nothing.
        if (this.helmetsRnd.Length > 0 && this.helmetsRnd[0] != null)
            this.strength += ((Item) this.helmetsRnd[0].GetComponent(typeof(Item))).GetCost();
        if (this.shirtsRnd.Length > 0 && this.shirtsRnd[0] != null)
            this.strength += ((Item) this.shirtsRnd[0].GetComponent(typeof(Item))).GetCost();
        if (this.armorsRnd.Length > 0 && this.armorsRnd[0] != null)
            this.strength += ((Item) this.armorsRnd[0].GetComponent(typeof(Item))).GetCost();
        if (this.pantsRnd.Length > 0 && this.pantsRnd[0] != null)
            this.strength += ((Item) this.pantsRnd[0].GetComponent(typeof(Item))).GetCost();
        if (this.shoesRnd.Length > 0 && this.shoesRnd[0] != null)
            this.strength += ((Item) this.shoesRnd[0].GetComponent(typeof(Item))).GetCost();
        if (this.masksRnd.Length > 0 && this.masksRnd[0] != null)
            this.strength += ((Item) this.masksRnd[0].GetComponent(typeof(Item))).GetCost();
        if (this.glovesRnd.Length > 0 && this.glovesRnd[0] != null)
            this.strength += ((Item) this.glovesRnd[0].GetComponent(typeof(Item))).GetCost();
        if (this.pistolsRnd.Length > 0 && this.pistolsRnd[0] != null)
            this.strength += ((Item) this.pistolsRnd[0].GetComponent(typeof(Item))).GetCost();
        if (this.riflesRnd.Length > 0 && this.riflesRnd[0] != null)
            this.strength += ((Item) this.riflesRnd[0].GetComponent(typeof(Item))).GetCost();
        // Scales the summed value down to 2%, truncated toward zero.
        this.strength = ((System.Int32) (this.strength * 0.02f));
        // Marksmanship counts quadratically with weight 1.5. At the cap of 15 it adds 337.5 before
        // the sum is truncated.
        this.strength = ((System.Int32) (this.strength + ((this.marksmanship * this.marksmanship) * 1.5f)));
        // Constitution squared; at the cap of 15 this adds 225.
        this.strength += (this.constitution * this.constitution);
        return this.strength;
    }
    /// <summary>
    /// Recomputes the totals, then sums the three regions. During combat CalculateArmor is skipped,
    /// so this returns the values last computed outside combat.
    /// </summary>
    public virtual System.Int32 GetTotalArmor() {
        this.CalculateArmor();
        return (this.armorHead + this.armorTorso) + this.armorLeg;
    }
    /// <summary>
    /// Adds scaled experience, grants at most one level per call, and shows hints for the player.
    /// Example: 100 experience with intelligence 5 becomes 150, and a unit that is neither player
    /// nor companion then gets 225 when training is 0. A gain large enough to pass two thresholds
    /// still raises the level by one; the next call, even AddExp(0), raises it again.
    /// </summary>
    public virtual void AddExp(System.Int32 exp) {
        // Only positive amounts are boosted by intelligence. Negative amounts pass unscaled and
        // can lower curExp, but the level never drops.
        if (exp > 0)
            exp = ((System.Int32) (exp * (1 + (this.intelligence * 0.1f))));
        // Units that are neither player nor companion get the 1.5 multiplier and the training
        // bonus on any amount, negative ones included. This path needs MapAgent.code to exist.
        if (this.isPlayer == false && this.isCompanion == false) {
            exp = ((System.Int32) (exp * 1.5f));
            exp = ((System.Int32) (exp * (1 + (MapAgent.code.training * 0.1f))));
        }
        this.curExp += exp;
        // Threshold for the current level, computed before the comparison.
        this.nextExp = ((this.level * 800) + ((this.level * this.level) * 300));
        // curExp is not reduced on level-up; only the threshold grows.
        if (this.curExp >= this.nextExp) {
            this.level += 1;
            this.attributePoints += 2;
            this.weaponPoints += 2;
            // Hint text exists for languages 0 and 1 only, so any other language shows nothing.
            // The player also earns one map point per level gained.
            if (this.level > 1 && this.isPlayer) {
                var language = UISettings.code.language;
                if (language == 0)
                    UICombat.code.AddRollHint("You leveled up to Lv" + this.level, UnityEngine.Color.white, null);
                else
                    if (language == 1)
                        UICombat.code.AddRollHint("你升级到了LV" + this.level, UnityEngine.Color.white, null);
                // Incremented through MapAgent.code, so that object must exist when the player
                // levels up.
                MapAgent.code.playerPoints = MapAgent.code.playerPoints + 1;
            }
        }
        // Recomputed so that nextExp reflects the new level after a level-up.
        this.nextExp = ((this.level * 800) + ((this.level * this.level) * 300));
        // The hint reports the amount after all scaling.
        if (exp > 0 && this.isPlayer) {
            var language = UISettings.code.language;
            if (language == 0)
                UICombat.code.AddRollHint("Get " + exp + " Experience", UnityEngine.Color.white, null);
            else
                if (language == 1)
                    UICombat.code.AddRollHint("获得" + exp + "经验值", UnityEngine.Color.white, null);
        }
    }
    /// <summary>
    /// Rebuilds the armor and camouflage totals from worn items, but only while combat has not
    /// started; during combat the fields keep their last values. Items without an Equipment
    /// component add nothing. Example: helmet 10, mask 5, shirt 3, armor 20 and glove 1 give head
    /// 15 and torso 24.
    /// </summary>
    public virtual void CalculateArmor() {
        // UIStrategy.code must exist whenever equipment changes, because AddItem and RemoveItem
        // both call this.
        if (UIStrategy.code.combatStarted == false) {
            // The totals are reset before summing, so repeated calls do not accumulate.
            this.armorHead = 0;
            this.armorTorso = 0;
            this.armorLeg = 0;
            this.camouflage = 0;
            if (this.helmet != null && ((Equipment) this.helmet.GetComponent(typeof(Equipment))) != null) {
                this.armorHead += ((Equipment) this.helmet.GetComponent(typeof(Equipment))).armor;
                this.camouflage += ((Equipment) this.helmet.GetComponent(typeof(Equipment))).camouflage;
            }
            if (this.mask != null && ((Equipment) this.mask.GetComponent(typeof(Equipment))) != null) {
                this.armorHead += ((Equipment) this.mask.GetComponent(typeof(Equipment))).armor;
                this.camouflage += ((Equipment) this.mask.GetComponent(typeof(Equipment))).camouflage;
            }
            if (this.shirt != null && ((Equipment) this.shirt.GetComponent(typeof(Equipment))) != null) {
                this.armorTorso += ((Equipment) this.shirt.GetComponent(typeof(Equipment))).armor;
                this.camouflage += ((Equipment) this.shirt.GetComponent(typeof(Equipment))).camouflage;
            }
            if (this.armor != null && ((Equipment) this.armor.GetComponent(typeof(Equipment))) != null) {
                this.armorTorso += ((Equipment) this.armor.GetComponent(typeof(Equipment))).armor;
                this.camouflage += ((Equipment) this.armor.GetComponent(typeof(Equipment))).camouflage;
            }
            // Pants, shoes and kneepad make up leg armor.
            if (this.pants != null && ((Equipment) this.pants.GetComponent(typeof(Equipment))) != null) {
                this.armorLeg += ((Equipment) this.pants.GetComponent(typeof(Equipment))).armor;
                this.camouflage += ((Equipment) this.pants.GetComponent(typeof(Equipment))).camouflage;
            }
            if (this.shoes != null && ((Equipment) this.shoes.GetComponent(typeof(Equipment))) != null) {
                this.armorLeg += ((Equipment) this.shoes.GetComponent(typeof(Equipment))).armor;
                this.camouflage += ((Equipment) this.shoes.GetComponent(typeof(Equipment))).camouflage;
            }
            if (this.kneepad != null && ((Equipment) this.kneepad.GetComponent(typeof(Equipment))) != null) {
                this.armorLeg += ((Equipment) this.kneepad.GetComponent(typeof(Equipment))).armor;
                this.camouflage += ((Equipment) this.kneepad.GetComponent(typeof(Equipment))).camouflage;
            }
            // Gloves count toward torso armor rather than a region of their own.
            if (this.glove != null && ((Equipment) this.glove.GetComponent(typeof(Equipment))) != null) {
                this.armorTorso += ((Equipment) this.glove.GetComponent(typeof(Equipment))).armor;
                this.camouflage += ((Equipment) this.glove.GetComponent(typeof(Equipment))).camouflage;
            }
        }
    }
    /// <summary>
    /// Returns the first misc slot, from misc1 upward, whose object name equals itemName exactly,
    /// or null when none does.
    /// </summary>
    public virtual UnityEngine.Transform GetMiscItem(System.String itemName) {
        return this.misc1 != null && this.misc1.name == itemName ? this.misc1 : this.misc2 != null && this.misc2.name == itemName ? this.misc2 : this.misc3 != null && this.misc3.name == itemName ? this.misc3 : this.misc4 != null && this.misc4.name == itemName ? this.misc4 : this.misc5 != null && this.misc5.name == itemName ? this.misc5 : this.misc6 != null && this.misc6.name == itemName ? this.misc6 : this.misc7 != null && this.misc7.name == itemName ? this.misc7 : this.misc8 != null && this.misc8.name == itemName ? this.misc8 : this.misc9 != null && this.misc9.name == itemName ? this.misc9 : this.misc10 != null && this.misc10.name == itemName ? this.misc10 : this.misc11 != null && this.misc11.name == itemName ? this.misc11 : this.misc12 != null && this.misc12.name == itemName ? this.misc12 : null;
    }
    /// <summary>
    /// Counts exact name matches across all twelve slots; several slots can hold items with the
    /// same name.
    /// </summary>
    public virtual System.Int32 GetMiscItemCount(System.String itemName) {
        System.Int32 value = 0;
        if (this.misc1 != null && this.misc1.name == itemName)
            value += 1;
        if (this.misc2 != null && this.misc2.name == itemName)
            value += 1;
        if (this.misc3 != null && this.misc3.name == itemName)
            value += 1;
        if (this.misc4 != null && this.misc4.name == itemName)
            value += 1;
        if (this.misc5 != null && this.misc5.name == itemName)
            value += 1;
        if (this.misc6 != null && this.misc6.name == itemName)
            value += 1;
        if (this.misc7 != null && this.misc7.name == itemName)
            value += 1;
        if (this.misc8 != null && this.misc8.name == itemName)
            value += 1;
        if (this.misc9 != null && this.misc9.name == itemName)
            value += 1;
        if (this.misc10 != null && this.misc10.name == itemName)
            value += 1;
        if (this.misc11 != null && this.misc11.name == itemName)
            value += 1;
        if (this.misc12 != null && this.misc12.name == itemName)
            value += 1;
        return value;
    }
    /// <summary>
    /// Destroys one misc item with the given name, searching from misc12 down so the
    /// highest-numbered match goes first. For example, matches in misc2 and misc5 remove the one in
    /// misc5. The field is cleared at once. Unlike RemoveItem, no ammunition, attachment or armor
    /// refresh follows, and a name with no match changes nothing.
    /// </summary>
    public virtual void RemoveMisc(System.String miscName) {
        if (this.misc12 != null && this.misc12.name == miscName) {
            UnityEngine.Object.Destroy(this.misc12.gameObject);
            this.misc12 = null;
        }
        else
            if (this.misc11 != null && this.misc11.name == miscName) {
                UnityEngine.Object.Destroy(this.misc11.gameObject);
                this.misc11 = null;
            }
            else
                if (this.misc10 != null && this.misc10.name == miscName) {
                    UnityEngine.Object.Destroy(this.misc10.gameObject);
                    this.misc10 = null;
                }
                else
                    if (this.misc9 != null && this.misc9.name == miscName) {
                        UnityEngine.Object.Destroy(this.misc9.gameObject);
                        this.misc9 = null;
                    }
                    else
                        if (this.misc8 != null && this.misc8.name == miscName) {
                            UnityEngine.Object.Destroy(this.misc8.gameObject);
                            this.misc8 = null;
                        }
                        else
                            if (this.misc7 != null && this.misc7.name == miscName) {
                                UnityEngine.Object.Destroy(this.misc7.gameObject);
                                this.misc7 = null;
                            }
                            else
                                if (this.misc6 != null && this.misc6.name == miscName) {
                                    UnityEngine.Object.Destroy(this.misc6.gameObject);
                                    this.misc6 = null;
                                }
                                else
                                    if (this.misc5 != null && this.misc5.name == miscName) {
                                        UnityEngine.Object.Destroy(this.misc5.gameObject);
                                        this.misc5 = null;
                                    }
                                    else
                                        if (this.misc4 != null && this.misc4.name == miscName) {
                                            UnityEngine.Object.Destroy(this.misc4.gameObject);
                                            this.misc4 = null;
                                        }
                                        else
                                            if (this.misc3 != null && this.misc3.name == miscName) {
                                                UnityEngine.Object.Destroy(this.misc3.gameObject);
                                                this.misc3 = null;
                                            }
                                            else
                                                if (this.misc2 != null && this.misc2.name == miscName) {
                                                    UnityEngine.Object.Destroy(this.misc2.gameObject);
                                                    this.misc2 = null;
                                                }
                                                else
                                                    if (this.misc1 != null && this.misc1.name == miscName) {
                                                        UnityEngine.Object.Destroy(this.misc1.gameObject);
                                                        this.misc1 = null;
                                                    }
    }
    /// <summary>
    /// Empty hook for subclasses; no equipment is cleaned up here.
    /// </summary>
    public virtual void OnDestroy() {
    }
    /// <summary>
    /// Linear scan comparing with ==; an empty perks array gives false.
    /// </summary>
    public virtual System.Boolean GetPerk(Perk perk) {
        foreach (var owned in this.perks) {
            if (owned == perk)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Walks RM.code.ranks in order, keeping the last rank whose level is at or below this level
    /// and stopping at the first one above it. This relies on the ranks being sorted by ascending
    /// level. For example, ranks at levels 1, 5 and 10 give a level 7 unit the level 5 rank. Null
    /// is returned when the first rank already exceeds the level.
    /// </summary>
    public virtual Rank GetRank() {
        Rank value = null;
        foreach (var rank in RM.code.ranks) {
            // The break means a lower rank listed after a higher one is never reached.
            if (rank.level <= this.level)
                value = rank;
            else
                break;
        }
        return value;
    }
    /// <summary>
    /// 50 plus 10 per marksmanship point; at the cap of 15 this is 200.
    /// </summary>
    public virtual System.Int32 GetMaxWeaponPoints() {
        System.Int32 value = 0;
        value = (50 + (this.marksmanship * 10));
        return value;
    }
    /// <summary>
    /// True when this unit's level reaches the level of any one next unit. For example, level 6
    /// against next units at levels 5 and 8 gives true. Each entry must carry an NPCGen component.
    /// </summary>
    public virtual System.Boolean CanUpgrade() {
        if (this.nextUnits.Length > 0)
            foreach (var unit in this.nextUnits) {
                if (this.level >= ((NPCGen) unit.GetComponent(typeof(NPCGen))).level)
                    return true;
            }
        return false;
    }
    /// <summary>
    /// Adds pt, truncates toward zero, then clamps to 0..100. Morale 95 plus 10.7 becomes 105 and
    /// then 100, and 50 minus 3.9 gives 46.
    /// </summary>
    public virtual void AddMorale(System.Single pt) {
        this.morale = (System.Int32) (this.morale + pt);
        if (this.morale > 100)
            this.morale = 100;
        if (this.morale < 0)
            this.morale = 0;
    }
}
