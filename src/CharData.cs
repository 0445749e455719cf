/*
 * Holds one character's saved state (obscured identity, base stats, equipped items, level and
 * experience counters) and derives its effective battle stats from it. The constructor copies a
 * CharOriginalData template, spreads random bonus points by specialty, computes finalStat, fills
 * hp and may roll random skills. Property setters store a value and then fire the matching
 * DCAction callback, and the experience setters cap or roll over against curves in
 * DataClass.Instance.appData. UpdateFinalStat layers items, specialty, job, mercenary, hunger,
 * burden and blessing bonuses onto stat from DataClass.Instance.userData, so it must run again
 * after any of those change. Timed skill effects are added by AdjustSkill and pruned by
 * SkillTimeCheck, and the offset queries read neighbours in gameData.currentParty.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Fields marked NonSerialized (callbacks, lastSkillUseTime, the skill effect list) are not saved,
/// so after loading they hold defaults; this is why skillEffeced is recreated lazily wherever it is
/// read.
/// </summary>
[Serializable]
public class CharData
{
    /// <summary>
    /// Key into CharOriginalData.dict for GetOriginal and the loyalty lookup in UpdateFinalStat;
    /// IsNullOrEmpty treats an empty id as no character.
    /// </summary>
    public ObscuredString id;
    /// <summary>
    /// Set only by the template constructor, from id plus the current time and a random number, so
    /// copies of one template get different values.
    /// </summary>
    public ObscuredString instanceId;
    public ObscuredString fullName;
    public ItemData atkItem;
    public ItemData defItem;
    /// <summary>
    /// Base stats: a deep copy of the template's stat, then raised by StatDistribution and
    /// RandomLevelUp. finalStat is derived from it.
    /// </summary>
    public CharStat stat;
    /// <summary>
    /// Null until UpdateFinalStat first runs; the CurrentHp setter calls UpdateFinalStat itself
    /// when this is null or its hp is 0.
    /// </summary>
    public CharStatExtend finalStat;
    public ObscuredBool isHired;
    /// <summary>
    /// Both constructors set this to 1, and UpdateFinalStat grants the mercenary bonus only when it
    /// is above 0.
    /// </summary>
    public int versionNumber;

    //Level
    public ObscuredInt level;
    [NonSerialized]
    public DCAction<int>    OnLevelChange;

    //Exp
    public ObscuredInt exp;
    [NonSerialized]
    public DCAction<int>    OnExpChange;

    //current hp
    public ObscuredInt currentHp;
    [NonSerialized]
    public DCAction<int>    OnCurrentHpChange;

    //Spc Level
    public ObscuredInt spcLevel;
    [NonSerialized]
    public DCAction<int>    OnSpcLevelChange;

    //Spc Exp
    public ObscuredInt spcExp;
    [NonSerialized]
    public DCAction<int>    OnSpcExpChange;

    //Active Skill
    private float nextAttackTime;   //for active Skill speed

    /// <summary>
    /// Set to Time.time by ActiveSkill.
    /// </summary>
    [NonSerialized]
    public float lastSkillUseTime; //for active Skill CastTime

    // Skill Level
    public ObscuredInt skillLevel;
    [NonSerialized]
    public DCAction<int>    OnSkillLevelChange;

    //Skill Exp
    public ObscuredInt skillExp;
    [NonSerialized]
    public DCAction<int>    OnSkillExpChange;

    //Passive Skill Level
    public ObscuredInt skillPassiveLevel;
    [NonSerialized]
    public DCAction<int>    OnSkillPassiveLevelChange;

    //Passive Skill Exp
    public ObscuredInt skillPassiveExp;
    [NonSerialized]
    public DCAction<int>    OnSkillPassiveExpChange;

    public int formationPos;

    //Skill Effect
    [NonSerialized]
    public List<CharSkillEffected> skillEffeced;

    /// <summary>
    /// Fired by AdjustSkill only when a new effect entry is added, not when an existing one is
    /// refreshed.
    /// </summary>
    [NonSerialized]
    public DCAction<SKillEffect> OnSkillAdjusted;

    /// <summary>
    /// Fired by SkillTimeCheck for each expired entry, just before it is removed.
    /// </summary>
    [NonSerialized]
    public DCAction<SKillEffect> OnSkillReleased;

    // Battle
    public ObscuredString weaponItem;
    public ObscuredString armorItem;

    /// <summary>
    /// Leaves every field at its default except versionNumber; finalStat stays null until
    /// UpdateFinalStat or the CurrentHp setter builds it.
    /// </summary>
    public CharData()
    {
        versionNumber = 1;
    }

    /// <summary>
    /// adjustVal sets the random stat budget in StatDistribution (4 × adjustVal points plus an hp
    /// bonus). The order of steps matters: level before distribution, distribution before
    /// UpdateFinalStat, and finalStat before hp is filled.
    /// </summary>
    public CharData(CharOriginalData originalData, int level, int adjustVal, bool isRandomSkill = false)
    {
        id = originalData.id;
        // Example: a time of 12.5 and a random 345.678 give id + "-12.500345.678".
        instanceId = id + "-" + Time.time.ToString("0.000") + UnityEngine.Random.Range (0f, 10000f).ToString ("0.000");
        fullName = originalData.fullName;
        // Deep copy, so the changes made below stay out of the shared template's stats.
        stat = DCUtility.DeepCopy(originalData.stat);        
        atkItem = null;
        defItem = null;
        AppData appData = DataClass.Instance.appData;        
        // Goes through the Level setter, so a level above the default 0 calls
        // GameControl.Instance.CharLevelUp on this object before its stats are distributed and
        // before finalStat exists.
        Level = level;
        versionNumber = 1;

        // Must follow the level assignment because the armor and default branches read level.
        StatDistribution (adjustVal);

        UpdateFinalStat ();        
        // Written to the field directly, so the clamp in CurrentHp and OnCurrentHpChange are
        // skipped; the character starts at full hp.
        currentHp = finalStat.hp;        
        exp = 0;

        // The active and passive skill are each cleared, then drawn independently with a 30%
        // chance: the integer Range(0, 100) yields 0..99, and 30 of those values are below 30.
        if (isRandomSkill) {
            stat.skill = SkillType.None;
            stat.skillPassive = SkillType.None;
            if (UnityEngine.Random.Range (0, 100) < 30) {
                // The integer Range excludes its upper bound, so the index stays inside a
                // non-empty draw list.
                stat.skill = SkillOriginalData.skillDraw [UnityEngine.Random.Range (0, SkillOriginalData.skillDraw.Count)];
            }
            if (UnityEngine.Random.Range (0, 100) < 30) {
                stat.skillPassive = SkillOriginalData.passiveDraw [UnityEngine.Random.Range (0, SkillOriginalData.passiveDraw.Count)];
            }
        }
    }

    //Level
    public int Level
    {
        // CharLevelUp runs only when the new value is above the stored one, and after the store,
        // so it sees the new level; OnLevelChange fires on every set, including equal or lower
        // values.
        set
        {
            bool isUp = false;
            if (value > (int)level) {
                isUp = true;
            }
            level = value;
            if (isUp)
            {
                GameControl.Instance.CharLevelUp(this);
            }
            OnLevelChange.doAction((int)level);
        }

        get
        {
            return (int)level;
        }
    }


    //Exp
    public int Exp
    {
        // Exp only rolls over when it is strictly above the curve value for the current level, and
        // the excess is dropped. Example: a requirement of 100 and a set of 130 give exp 0 and one
        // level up, with 30 lost. At most one level is gained per set.
        set {
            exp = value;
            if ((int)exp > DataClass.Instance.appData.reqExpAtLevel.Evaluate((int)level)) {
                exp = 0;
                if ((int)level < 1000)
                    Level++;
                // Level++ and this assignment both go through the setter, so reaching the cap of
                // 1000 fires OnLevelChange a second time with the same value.
                if (Level >= 1000)
                    Level = 1000;
            }
            OnExpChange.doAction((int)exp);
        }

        get {
            return exp;
        }

    }

    //current hp
    public int CurrentHp
    {
        // Keeps hp within 0..finalStat.hp, building finalStat first if it is missing or has 0 hp.
        // Example: with a max of 120, setting 150 stores 120 and setting -5 stores 0.
        set {
            currentHp = value;
            if (finalStat == null || (int)finalStat.hp == 0)
                UpdateFinalStat ();            

            if (currentHp > finalStat.hp)
                currentHp = finalStat.hp;
            if (currentHp < 0)
                currentHp = 0;
            OnCurrentHpChange.doAction((int)currentHp);
        }
        get {
            return (int)currentHp;
        }
    }

    //Spc Level
    public int SpcLevel
    {
        // No range check; the value is stored and reported as given.
        set
        {
            spcLevel = value;
            OnSpcLevelChange.doAction((int)spcLevel);
            
        }

        get
        {
            return (int)spcLevel;
        }

    }

    //Spc Exp
    public int SpcExp
    {
        // Once spcExp has reached the curve value for spcLevel, further sets are ignored: the
        // value is snapped to the requirement and the method returns without firing
        // OnSpcExpChange. Example: requirement 50 and stored 40, so setting 70 stores 50 and
        // fires; any later set keeps 50 silently. This setter never raises spcLevel.
        set
        {
            if ((int)spcExp >= DataClass.Instance.appData.reqExpAtSpcLevel.Evaluate ((int)spcLevel)) {
                spcExp = (int)DataClass.Instance.appData.reqExpAtSpcLevel.Evaluate ((int)spcLevel);
                return;
            }
            spcExp = value;
            if ((int)spcExp > DataClass.Instance.appData.reqExpAtSpcLevel.Evaluate ((int)spcLevel)) {
                spcExp = (int)DataClass.Instance.appData.reqExpAtSpcLevel.Evaluate ((int)spcLevel);
            }
            OnSpcExpChange.doAction((int)spcExp);
            

        }
        get
        {

            return (int)spcExp;
        }
    }


    // Skill Level
    public int SkillLevel
    {
        set
        {
            skillLevel = value;
            OnSkillLevelChange.doAction((int)skillLevel);
            
        }

        get
        {

            return (int)skillLevel;
        }

    }

    //Skill Exp
    public int SkillExp
    {
        // Same cap-and-freeze rule as SpcExp, using reqExpAtSkillLevel at skillLevel; skillLevel
        // is never raised here.
        set
        {
            if ((int)skillExp >= DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate ((int)skillLevel)) {
                skillExp = (int)DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate ((int)skillLevel);
                return;
            }
            skillExp = value;
            if ((int)skillExp >= DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate ((int)skillLevel)) {
                skillExp = (int)DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate ((int)skillLevel);
            }
            OnSkillExpChange.doAction((int)skillExp);


        }
        get
        {

            return (int)skillExp;
        }
    }

    // SkillPassive Level
    public int SkillPassiveLevel
    {
        set
        {
            skillPassiveLevel = value;
            OnSkillPassiveLevelChange.doAction((int)skillPassiveLevel);
            
        }

        get
        {

            return (int)skillPassiveLevel;
        }

    }

    //SkillPassive Exp
    public int SkillPassiveExp
    {
        // Uses the same reqExpAtSkillLevel curve as active skills, but looks it up at
        // skillPassiveLevel.
        set
        {
            if ((int)skillPassiveExp >= DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate ((int)skillPassiveLevel)) {
                skillPassiveExp = (int)DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate ((int)skillPassiveLevel);
                return;
            }
            skillPassiveExp = value;
            if ((int)skillPassiveExp >= DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate ((int)skillPassiveLevel)) {
                skillPassiveExp = (int)DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate ((int)skillPassiveLevel);
            }
            OnSkillPassiveExpChange.doAction((int)skillPassiveExp);
        }

        get
        {

            return (int)skillPassiveExp;
        }
    }	

    /// <summary>
    /// Looks up this character's template by id.
    /// </summary>
    public CharOriginalData GetOriginal()
    {
        return CharOriginalData.dict [id];
    }

    /// <summary>
    /// Static, so it can be called with a null reference.
    /// </summary>
    public static bool IsNullOrEmpty(CharData data)
    {
        if (data == null || string.IsNullOrEmpty(data.id))
        {
            return true;
        }
        else return false;        
    }

    /// <summary>
    /// For the weapon and bow branches, atk + def + con together gain exactly 4 × adjustVal,
    /// because the last stat takes whatever remains.
    /// </summary>
    private void StatDistribution(int adjustVal){

        ObscuredInt remainPoint = adjustVal * 4;
        ObscuredInt allocatePoint = 0;

        switch (stat.spc) {
        case ItemType.Sword:
        case ItemType.Axe:
        case ItemType.Staff:
        case ItemType.Spear:
            // Melee and staff specialists: atk takes adjustVal..4·adjustVal−1, def takes
            // 0..rest−1, and con gets the remainder. Example: with adjustVal 5 the budget is 20;
            // if atk rolls 12 and def rolls 3, con gets 5, and hp rises by 50.
            allocatePoint = UnityEngine.Random.Range (adjustVal, remainPoint);
            stat.atk += allocatePoint;            
            remainPoint -= allocatePoint;  

            allocatePoint = UnityEngine.Random.Range(0, remainPoint);  
            stat.def += allocatePoint;          
            remainPoint -= allocatePoint;  

            stat.con += remainPoint;  
            stat.hp = stat.hp + adjustVal * 10;
            break;
        // Ranged specialists use the same split with con first, then atk, with the remainder going
        // to def.
        case ItemType.Bow:
        case ItemType.GunCannon:
            allocatePoint = UnityEngine.Random.Range (adjustVal, remainPoint);
            stat.con += allocatePoint;            
            remainPoint -= allocatePoint;    

            allocatePoint = UnityEngine.Random.Range(0, remainPoint);
            stat.atk += allocatePoint;  
            remainPoint -= allocatePoint;            

            stat.def += remainPoint;   
            stat.hp = stat.hp + adjustVal * 10;
            break;
        // Armor specialists use a budget of 3 × level instead of 4 × adjustVal, with def first,
        // and gain 20 × adjustVal hp. Example: level 10 gives a budget of 30.
        case ItemType.armor:
            //ignore remainPoint of Item grade
            remainPoint = (int)level * 3;
            allocatePoint = UnityEngine.Random.Range (adjustVal, remainPoint);
            stat.def += allocatePoint;            
            remainPoint -= allocatePoint;

            allocatePoint = UnityEngine.Random.Range(0, remainPoint);         
            stat.atk += allocatePoint;     
            remainPoint -= allocatePoint;        

            stat.con += remainPoint;
            stat.hp = stat.hp + adjustVal * 20;
            break;
        // No specialty: there is no minimum for atk, and the hp bonus scales with level rather
        // than adjustVal.
        default:
            allocatePoint = UnityEngine.Random.Range(0, remainPoint);            
            stat.atk += allocatePoint;            
            remainPoint -= allocatePoint;            

            allocatePoint = UnityEngine.Random.Range(0, remainPoint);           
            stat.def += allocatePoint;          
            remainPoint -= allocatePoint;          

            stat.con += remainPoint;            
            stat.hp = stat.hp + (int)level * 10;
            break;
        }
    }

    /// <summary>
    /// Cost is ((atk + def) × 2 + con + spd) × 30 on base stats, times 1.2 for each of specialty,
    /// active skill and passive skill that is non-zero, rounded up, paid in gold. Example: atk 10,
    /// def 8, con 6, spd 4 gives 1380; with a specialty and one skill it becomes 1380 × 1.44 =
    /// 1987.2, so the cost is 1988.
    /// </summary>
    public DCCost GetHireCost()
    {
        ObscuredInt cost = (ObscuredInt)Mathf.CeilToInt(
            (((int)stat.atk + (int)stat.def) * 2
            + (int)stat.con + (int)stat.spd)
            * 30
            * ((int)stat.spc == 0 ? 1 : 1.2f)
            * ((int)stat.skill == 0 ? 1 : 1.2f)
            * ((int)stat.skillPassive == 0 ? 1 : 1.2f)
        );
        DCCost costData = new DCCost(DCCostType.gold, (int)cost);

        return costData;
    }	

    //Get ItemOption of ObscuredFloat
    public float GetItemOptionVal(ItemOptionType optionType, float defaultVal = 0)
    {
        // Sums defaultVal with the option value of each equipped, non-empty item.
        ObscuredFloat value = (ObscuredFloat)defaultVal;
        if (!ItemData.IsNullOrEmpty(atkItem)){
            value += atkItem.GetItemOptionVal(optionType, 0f);
        }
        if (!ItemData.IsNullOrEmpty(defItem)){
            value += defItem.GetItemOptionVal(optionType, 0f);
        }
        return value;
    }

    public void RandomLevelUp()
    {
        // Each level grants 10 hp and 3 points, each point going independently to atk, def or con
        // (the integer Range(0, 3) yields 0..2).
        stat.hp += 10;
        
        for (int i = 0; i < 3; ++i)
        {
            switch (UnityEngine.Random.Range(0, 3))
            {
                //atk
                case 0:
                    ++stat.atk;
                    break;
                //def
                case 1:
                    ++stat.def;
                    break;
                //con
                case 2:
                    ++stat.con;
                    break;
            }
        }
		// finalStat is recomputed before the heal, because CurrentHp clamps to the new max hp.
		UpdateFinalStat ();
		CurrentHp = finalStat.hp;
    }

    /// <summary>
    /// Stages are applied in order: items, specialty, job or mercenary bonus, hp clamp, hunger,
    /// burden, blessing, ratios. Moving a stage changes results, because hunger and burden scale
    /// down what came before them, but not the blessing that comes after.
    /// </summary>
    public void UpdateFinalStat()
    {
        UserData userData = DataClass.Instance.userData;
        AppData appData = DataClass.Instance.appData;
        if (finalStat == null) {
            finalStat = new CharStatExtend ();
        }
        finalStat.hp = (ObscuredInt)((int)stat.hp + (int)GetItemOptionVal (ItemOptionType.Hp));
        if (ItemData.IsNullOrEmpty (atkItem))
            finalStat.atk = (ObscuredInt)((int)stat.atk + (int)GetItemOptionVal (ItemOptionType.Atk));
        else
            finalStat.atk = (ObscuredInt)((int)stat.atk + atkItem.val + (int)GetItemOptionVal (ItemOptionType.Atk));
        if (ItemData.IsNullOrEmpty (defItem))
            finalStat.def = (ObscuredInt)((int)stat.def + (int)GetItemOptionVal (ItemOptionType.Def));
        else
            finalStat.def = (ObscuredInt)((int)stat.def + defItem.val + (int)GetItemOptionVal (ItemOptionType.Def));
        finalStat.con = (ObscuredInt)((int)stat.con + (int)GetItemOptionVal (ItemOptionType.Con));     
        finalStat.loyalty = GetOriginal().stat.loyalty;

        // A matching specialty item adds ceil(val × (b − 1) × (1 + r)), where b is
        // GetSpcBonus(SpcLevel) and r is the Specialist passive magnitude / 100. Example: val 20,
        // b 1.5, r 0.2 adds 20 × 0.6 = 12.
        if (!ItemData.IsNullOrEmpty(defItem) && defItem.itemType == stat.spc) {
            float bonusRatio = GetSkillPassiveMagnitude(SKillEffect.Specialist) / 100f;
            finalStat.def += 
                (ObscuredInt)Mathf.CeilToInt (
                    defItem.val * (appData.GetSpcBonus (SpcLevel) - 1f
                        + ((appData.GetSpcBonus (SpcLevel) - 1f) * bonusRatio)
                    ));
        }
        if (!ItemData.IsNullOrEmpty(atkItem) && atkItem.itemType == stat.spc) {
            float bonusRatio = GetSkillPassiveMagnitude(SKillEffect.Specialist) / 100f;
            finalStat.atk += 
                (ObscuredInt)Mathf.CeilToInt (
                    atkItem.val * (appData.GetSpcBonus (SpcLevel) - 1f 
                        + ((appData.GetSpcBonus (SpcLevel) - 1f) * bonusRatio)
                    ));
        }

        //job
        if (userData.charData != null && userData.charData.Count > 0 && userData.charData[0] == this
            && !string.IsNullOrEmpty (userData.currentJob)) {           
            // Applies only to the first entry of userData.charData (reference equality), and only
            // while a job is set.
            finalStat.atk += JobData.dict [userData.currentJob].statBonus;
            finalStat.def += JobData.dict [userData.currentJob].statBonus;
            finalStat.con += JobData.dict [userData.currentJob].statBonus;
        }

        // Every other character with versionNumber above 0 gets 10 × MercLevel hp and MercLevel to
        // each of atk, def and con.
        if (userData.charData != null && userData.charData.Count > 0 && userData.charData[0] != this && versionNumber > 0)
        {
            finalStat.hp += userData.townData.MercLevel * 10;
            finalStat.atk += userData.townData.MercLevel;
            finalStat.def += userData.townData.MercLevel;
            finalStat.con += userData.townData.MercLevel;
        }

        // Goes through the setter, so lowering the max hp also fires OnCurrentHpChange.
        if (CurrentHp > finalStat.hp)
            CurrentHp = finalStat.hp;

        //hungerDay
        finalStat.atk = (ObscuredInt)Mathf.CeilToInt(Mathf.Lerp ((int)finalStat.atk, 1, (int)userData.hungerDay / 10f));
        // Mathf.Lerp clamps t to 0..1, so atk and def move toward 1 and reach it at 10 hunger
        // days. Example: atk 50 after 3 days gives 50 − 49 × 0.3 = 35.3, rounded up to 36.
        finalStat.def = (ObscuredInt)Mathf.CeilToInt(Mathf.Lerp ((int)finalStat.def, 1, (int)userData.hungerDay / 10f));

        List<ItemData> inventory = userData.inventory;
        if (userData.charData != null && userData.charData.Count > 0) {
            CharData leader = userData.charData [0];
            // Burden limits always come from the leader's finalStat hp. Above the low limit, atk
            // and def are halved (rounded up); above the high limit, both become 1.
            if (inventory.Count > leader.GetBurdenLimit () && inventory.Count <= leader.GetBurdenHighLimit()) {
                finalStat.atk = (ObscuredInt)Mathf.CeilToInt ((int)finalStat.atk / 2f);
                finalStat.def = (ObscuredInt)Mathf.CeilToInt ((int)finalStat.def / 2f);
            } else if (inventory.Count > leader.GetBurdenHighLimit ()) {
                finalStat.atk = 1;
                finalStat.def = 1;
            }
        }

        //blessing
        if (userData.blessingNormal != null)
        {            
            // Added after hunger and burden, so those do not reduce the blessing.
            switch (userData.blessingNormal.type)
            {
                case BlessingType.ATK:
                    finalStat.atk += (ObscuredInt)userData.blessingNormal.val;
                    break;

                case BlessingType.DEF:
                    finalStat.def += (ObscuredInt)userData.blessingNormal.val;
                    break;

                case BlessingType.CON:
                    finalStat.con += (ObscuredInt)userData.blessingNormal.val;
                    break;
                    
            }
        }//end blessing

        //for Op

        finalStat.avoidRatio = (int)finalStat.con * (float)stat.avoidFactor + GetItemOptionVal (ItemOptionType.AvoidRatio);
        // These ratios, like avoidRatio above, use con after every bonus, times a factor from base
        // stat, plus any item option.
        finalStat.hitRatio = (int)finalStat.con * (float)stat.hitFactor + GetItemOptionVal (ItemOptionType.HitRatio);
        finalStat.criRatio = (int)finalStat.con * (float)stat.criFactor + GetItemOptionVal (ItemOptionType.CriRatio);
        finalStat.pierceRatio = (int)finalStat.con * (float)stat.pierceFactor + GetItemOptionVal (ItemOptionType.PierceRatio);
        finalStat.blockRatio = (int)finalStat.con * (float)stat.blockFactor + GetItemOptionVal (ItemOptionType.BlockRatio);
        // Critical damage and gold ratio come from equipped item options only.
        finalStat.criDamage = GetItemOptionVal (ItemOptionType.CriDamage);
        finalStat.goldRatio = GetItemOptionVal (ItemOptionType.GoldRatio);
    }

    public DCCost GetQuickResurrectCost()
    {
        UserData userData = DataClass.Instance.userData;
        // Diamonds = ceil((Level + 1) / 10), doubled for the first party member. Example: level 14
        // costs 2, or 4 for the leader.
        return new DCCost(DCCostType.dia, Mathf.CeilToInt((Level + 1) / 10f) * (this == userData.charData[0] ? 2 : 1));
    }

    /// <summary>
    /// Scales from 8 items at 0 hp to 20 at 1000 hp or more, since Lerp clamps; 500 hp gives 14.
    /// </summary>
    public int GetBurdenLimit()
    {
        return Mathf.CeilToInt (Mathf.Lerp (8f, 20f, (int)finalStat.hp / 1000f));
    }

    /// <summary>
    /// Scales from 18 to 30 items the same way; 500 hp gives 24.
    /// </summary>
    public int GetBurdenHighLimit()
    {
        return Mathf.CeilToInt (Mathf.Lerp (18f, 30f, (int)finalStat.hp / 1000f));
    }

    // active skill
    public void ActiveSkill() {
        // Nothing here reads this value back.
        lastSkillUseTime = Time.time;
    }

    public void AdjustSkill(SKillEffect skillEffect, float duration, float magnitude) {
        if (skillEffeced == null) {
            skillEffeced = new List<CharSkillEffected> ();
        }
        // Keeps one entry per effect: a repeat cast restarts the timing and replaces the
        // magnitude, even with a lower one, and returns before OnSkillAdjusted fires.
        for (int i = 0; i < skillEffeced.Count; ++i)
        {
            if (skillEffeced [i].skillEffect == skillEffect)
            {
                skillEffeced [i].skillStartTime = Time.time;
                skillEffeced [i].skillEndTime = Time.time + duration;
                skillEffeced [i].skillMagnitude = magnitude;
                return;
            }            
        }
        skillEffeced.Add (new CharSkillEffected (skillEffect, duration, magnitude));

        OnSkillAdjusted.doAction (skillEffect);
    }

    /// <summary>
    /// Finds the slot of the party member offset places away from this one in
    /// gameData.currentParty, or null when there is no party team or the position falls outside the
    /// list.
    /// </summary>
    public PartySlot GetPartySlotOfffset(int offset) {
        UserData userData = DataClass.Instance.userData;
        GameData gameData = DataClass.Instance.gameData;

        if (gameData.partyTeam == null) {
            return null;
        }

        int realPos = gameData.partyTeam.GetPartyRealPos(this);

        if ((realPos + offset) < 0 || (realPos + offset) >= gameData.currentParty.Count) {
            return null;
        }

        return gameData.partyTeam.GetPartySlot(gameData.currentParty[realPos + offset]);
    }       

    /// <summary>
    /// Same neighbour lookup, asking whether that member has the timed effect active; false when
    /// out of range.
    /// </summary>
    public bool IsSkillEffected(SKillEffect skillEffect, int offset) {
        UserData userData = DataClass.Instance.userData;
        GameData gameData = DataClass.Instance.gameData;

        if (gameData.partyTeam == null)
        {
            return false;
        }

        int realPos = gameData.partyTeam.GetPartyRealPos(this);

        if ((realPos + offset) < 0 || (realPos + offset) >= gameData.currentParty.Count) {
            return false;
        }

        return gameData.currentParty [realPos + offset].IsSkillEffected(skillEffect);

    }

    public bool IsSkillEffected(SKillEffect skillEffect) {
        if (skillEffeced == null) {
            skillEffeced = new List<CharSkillEffected> ();
        }
        for (int i = 0; i < skillEffeced.Count; ++i)
        {
            // Expired entries stay in the list until SkillTimeCheck removes them, so the end time
            // is checked here as well.
            if (skillEffeced [i].skillEffect == skillEffect && Time.time < skillEffeced [i].skillEndTime)
            {                
                return true;
            }

        }
        return false;
    }

    public bool IsSkillPassiveEffected(SKillEffect skillEffect, int offset)
    {
        UserData userData = DataClass.Instance.userData;
        GameData gameData = DataClass.Instance.gameData;

        if (gameData.partyTeam == null)
        {
            return false;
        }

        int realPos = gameData.partyTeam.GetPartyRealPos(this);

        if ((realPos + offset) < 0 || (realPos + offset) >= gameData.currentParty.Count)
        {
            return false;
        }

        return gameData.currentParty[realPos + offset].IsSkillPassiveEffected(skillEffect);

    }

    /// <summary>
    /// A skillPassive of 0 means there is no passive skill.
    /// </summary>
    public bool IsSkillPassiveEffected(SKillEffect skillEffect)
    {
        SkillOriginalData skillPassiveData = stat.skillPassive == 0 ? null : SkillOriginalData.dict[stat.skillPassive];
        if (skillPassiveData != null)
        {
            for (int i = 0; i < skillPassiveData.skillOptionList.Length; ++i)
            {
                // Options of a passive whose isAll is true are never matched, so such a skill
                // reports false here.
                if (!skillPassiveData.isAll)
                    if (skillPassiveData.skillOptionList[i].skillType == skillEffect )
                        return true;
            }
        }
        return false;
    }


    public void SkillTimeCheck() {
        if (skillEffeced == null) {
            skillEffeced = new List<CharSkillEffected> ();
        }
        // Iterates backwards so that RemoveAt does not shift entries that have not been checked
        // yet. An entry whose end time equals Time.time is neither active nor removed until a
        // later check.
        for (int i = skillEffeced.Count - 1; i >= 0; --i)
        {
            if (Time.time > skillEffeced[i].skillEndTime) {
                OnSkillReleased.doAction (skillEffeced [i].skillEffect);
                skillEffeced.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns the strongest unexpired magnitude for the effect, or 0 when there is none.
    /// </summary>
    public float GetSkillMagnitude(SKillEffect skillEffect) {
        float magnitude = 0;
        if (skillEffeced == null) {
            skillEffeced = new List<CharSkillEffected> ();
        }
        for (int i = 0; i < skillEffeced.Count; ++i)
        {            
            if (skillEffeced [i].skillEffect == skillEffect && Time.time < skillEffeced [i].skillEndTime)
            {
                if (magnitude < skillEffeced [i].skillMagnitude)
                    magnitude = skillEffeced [i].skillMagnitude;                
            }
        }
        return magnitude;
    }

    /// <summary>
    /// Neighbour version of the passive magnitude lookup; returns 0 with no party team or an
    /// out-of-range position.
    /// </summary>
    public float GetSkillPassiveMagnitude(SKillEffect skillEffect, int offset)
    {
        UserData userData = DataClass.Instance.userData;
        GameData gameData = DataClass.Instance.gameData;
        
        if (gameData.partyTeam == null)
        {
            return 0;
        }

        int realPos = gameData.partyTeam.GetPartyRealPos(this);

        if ((realPos + offset) < 0 || (realPos + offset) >= gameData.currentParty.Count)
        {
            return 0;
        }

        return gameData.currentParty[realPos + offset].GetSkillPassiveMagnitude(skillEffect);
        
    }

    /// <summary>
    /// Largest option magnitude at the current SkillPassiveLevel among matching options, under the
    /// same isAll rule; UpdateFinalStat uses it for the Specialist bonus.
    /// </summary>
    public float GetSkillPassiveMagnitude(SKillEffect skillEffect)
    {
        float magnitude = 0;
        SkillOriginalData skillPassiveData = stat.skillPassive == 0 ? null : SkillOriginalData.dict[stat.skillPassive];
        if (skillPassiveData != null)
        {
            for (int i = 0; i < skillPassiveData.skillOptionList.Length; ++i)
            {
                if (!skillPassiveData.isAll)
                    if (skillPassiveData.skillOptionList[i].skillType == skillEffect && magnitude < skillPassiveData.skillOptionList[i].GetMagnitude(SkillPassiveLevel))
                        magnitude = skillPassiveData.skillOptionList[i].GetMagnitude(SkillPassiveLevel);
            }
        }
        return magnitude;
    }

    /// <summary>
    /// Non-positive amounts are ignored.
    /// </summary>
    public void recoverHp(float magnitude)
    {
        if (magnitude <= 0) {
            return;
        }

        // The cast truncates (7.9 heals 7), and the setter caps the result at finalStat.hp.
        CurrentHp += (int)magnitude;
    }
}
