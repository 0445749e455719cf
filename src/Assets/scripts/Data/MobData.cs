/*
 * Builds a mob instance at a given level from its MobOriginalData, scaling stats by appData curves
 * and a grade multiplier. HP and skill levels notify listeners when changed. Timed skill effects
 * are kept in a list that is added to, queried against Time.time, and pruned by SkillTimeCheck,
 * which fires the release events. Passive effects are read from the SkillOriginalData entry whose
 * id is stat.skillPassive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Serialization;

[Serializable]
public class MobData {

	public string id;
	public string fullName;

	public ObscuredInt levelNum;

	public MobGradeType gradeType;
	
	public CharStat stat;
	public ObscuredInt currentHp;
	public DCAction<int> OnCurrentHpChange;
	public int CurrentHp {
		get {
			return currentHp;
		}
		set {
			// Clamped at 0 before notifying; the constructor writes the field directly, so no
			// event fires there.
			currentHp = value;
			if(currentHp<0) {
				currentHp = 0;
			}
			OnCurrentHpChange.doAction(currentHp);
		}
	}

	ObscuredInt skillLevel = 0;
	public int SkillLevel { 
		get {
			return skillLevel;
		}
		set {
			skillLevel = value;
			OnSkillLevelChange.doAction(skillLevel);
		}
	}

	ObscuredInt skillPassiveLevel = 0;
	public int SkillPassiveLevel { 
		get {
			return skillPassiveLevel;
		}
		set {
			skillPassiveLevel = value;
			OnSkillPassiveLevelChange.doAction(skillPassiveLevel);
		}
	}

	/// <summary>
	/// These fields are not serialized, which is why each effect method creates skillEffeced on
	/// first use.
	/// </summary>
	[NonSerialized]
	public DCAction<int> OnSkillLevelChange;
	[NonSerialized]
	public DCAction<int> OnSkillPassiveLevelChange;

	[NonSerialized]
	public List<CharSkillEffected> skillEffeced;
	[NonSerialized]
	public DCAction<SKillEffect> OnSkillAdjusted;
	[NonSerialized]
	public DCAction<SKillEffect> OnSkillReleased;

	public MobData(MobOriginalData original, int level) {

		id = original.id;
		fullName = original.fullName;
		
		levelNum = level;

		gradeType = original.gradeType;

		AppData appData = DataClass.Instance.appData;
		// Punk and any unlisted grade keep 1; Cadre is 1.5, Boss 3 and DevilKing 4; Interviewer
		// reads its curve at the mob's level.
		ObscuredFloat gradeRateModifier = 1;
		switch(gradeType) {
			case MobGradeType.Cadre: 
				gradeRateModifier = 1.5f;
				break;
			case MobGradeType.Boss: 
				gradeRateModifier = 3;
				break;	
			case MobGradeType.DevilKing: 
				gradeRateModifier = 4;
				break;			
			case MobGradeType.Interviewer:
				gradeRateModifier = DataClass.Instance.appData.interviewerBalanveCurve.Evaluate(level);
				break;		
		}
		
		// A deep copy is taken so that the level bonuses below never change the shared original
		// stat.
		stat = DCUtility.DeepCopy(original.stat);
		// Each bonus is the curve value times the modifier, floored. For example, a Cadre with a
		// curve value of 13 gets 19.5, which becomes 19.
		stat.atk += Mathf.FloorToInt(appData.mobStatUpAtk.Evaluate(level) * gradeRateModifier);
		stat.def += Mathf.FloorToInt(appData.mobStatUpDef.Evaluate(level) * gradeRateModifier);		

		// Con uses its own multipliers of 1.5 for Boss and 2 for DevilKing; every other grade uses
		// the general modifier.
		switch(gradeType) {
			case MobGradeType.Boss: 
				stat.con += Mathf.FloorToInt(appData.mobStatUpCon.Evaluate(level)*1.5f);
				break;	
			case MobGradeType.DevilKing: 
				stat.con += Mathf.FloorToInt(appData.mobStatUpCon.Evaluate(level)*2f);
				break;				
			default:
				stat.con += Mathf.FloorToInt(appData.mobStatUpCon.Evaluate(level) * gradeRateModifier);
				break;
		}


		// Interviewers receive only a fifth of the scaled HP bonus.
		if(gradeType == MobGradeType.Interviewer) {
			stat.hp += Mathf.FloorToInt(appData.mobStatUpHp.Evaluate(level) * gradeRateModifier/5);
		} else {
			stat.hp += Mathf.FloorToInt(appData.mobStatUpHp.Evaluate(level) * gradeRateModifier);
		}

		stat.spd += Mathf.FloorToInt(appData.mobStatUpSpd.Evaluate(level) * gradeRateModifier);

		// The mob starts at full HP.
		currentHp = stat.hp;
	}

	public MobOriginalData GetOriginal() {
		return MobOriginalData.dict[id];
	}

	/// <summary>
	/// Interviewers give nothing. Otherwise the per-level value is multiplied by 1 for Punk, 2 for
	/// Cadre, 4 for Boss or 8 for DevilKing, and rounded up; for example, 2.3 for a Cadre gives
	/// 4.6, which becomes 5.
	/// </summary>
	public int GetRewardGold() {
		if(gradeType == MobGradeType.Interviewer) {
			return 0;
		}

		AppData appData = DataClass.Instance.appData;
		ObscuredFloat val = appData.mobRewardGoldPerLevel.RangeEvaluate(levelNum);
		switch(gradeType) {
		case MobGradeType.Punk: 
			return Mathf.CeilToInt(val);
		case MobGradeType.Cadre: 
			return Mathf.CeilToInt(val*2);
		case MobGradeType.Boss: 
			return Mathf.CeilToInt(val*4);
		case MobGradeType.DevilKing: 
			return Mathf.CeilToInt(val*8);
		default:
			return Mathf.CeilToInt(val);
	}
	}

	/// <summary>
	/// Uses the same grade multipliers and rounding as GetRewardGold, applied to the exp curve.
	/// </summary>
	public int GetRewardExp() {
		if(gradeType == MobGradeType.Interviewer) {
			return 0;
		}
		AppData appData = DataClass.Instance.appData;
		ObscuredFloat val = appData.mobRewardExpPerLevel.RangeEvaluate(levelNum);
		switch(gradeType) {
		case MobGradeType.Punk: 
			return Mathf.CeilToInt(val);
		case MobGradeType.Cadre: 
			return Mathf.CeilToInt(val*2);
		case MobGradeType.Boss: 
			return Mathf.CeilToInt(val*4);
		case MobGradeType.DevilKing: 
			return Mathf.CeilToInt(val*8);
		default: 
			return Mathf.CeilToInt(val);
	}
	}

	public void AdjustSkill(SKillEffect skillEffect, float duration, float magnitude) {

		if(skillEffeced == null) {
			skillEffeced = new List<CharSkillEffected>();
		}



		// Re-applying an effect already in the list, even an expired entry not yet pruned,
		// restarts its window and replaces its magnitude without firing OnSkillAdjusted; only a
		// newly added entry fires it.
		for(int i=0; i<skillEffeced.Count; i++) {
			if(skillEffeced[i].skillEffect == skillEffect) {
				skillEffeced[i].skillStartTime = Time.time;
				skillEffeced[i].skillEndTime = Time.time + duration;
				skillEffeced[i].skillMagnitude = magnitude;
				return;
			}
		}

		skillEffeced.Add(new CharSkillEffected(skillEffect, duration, magnitude));		
		OnSkillAdjusted.doAction(skillEffect);
	}

	public bool IsSkillEffected(SKillEffect skillEffect) {

		if(skillEffeced == null) {
			skillEffeced = new List<CharSkillEffected>();
		}

		for(int i=0; i<skillEffeced.Count; i++) {
			// Expired entries can remain until SkillTimeCheck runs, so the end-time test keeps
			// them from counting.
			if(skillEffeced[i].skillEffect == skillEffect && Time.time < skillEffeced[i].skillEndTime) {
				return true;
			}
		}
		return false;
	}
	
	public bool IsSkillPassiveEffected(SKillEffect skillEffect) {
		// A skillPassive of 0 means no passive; any other value is looked up in
		// SkillOriginalData.dict. Options whose skill has isAll set never count.
		SkillOriginalData skillOriginal = stat.skillPassive == 0 ? null : SkillOriginalData.dict[stat.skillPassive];
		if(skillOriginal != null) {
			for(int i=0; i<skillOriginal.skillOptionList.Length; i++) {
				if(!skillOriginal.isAll && skillOriginal.skillOptionList[i].skillType == skillEffect) {
					return true;
				}
			}
		}

		return false;
	}

	public void SkillTimeCheck() {

		if(skillEffeced == null) {
			skillEffeced = new List<CharSkillEffected>();
		}

		// The loop walks backward so that RemoveAt does not skip the next entry. An entry whose
		// end time equals Time.time survives this pass, though IsSkillEffected already treats it
		// as inactive.
		for(int i=skillEffeced.Count-1; i>=0; i--) {
			if(Time.time > skillEffeced[i].skillEndTime) {
				OnSkillReleased.doAction(skillEffeced[i].skillEffect);
				skillEffeced.RemoveAt(i);
			}
		}
	}

	public float GetSkillMagnitude(SKillEffect skillEffect) {
		float result = 0;

		if(skillEffeced == null) {
			skillEffeced = new List<CharSkillEffected>();
		}

		for(int i=0; i<skillEffeced.Count; i++) {
			// The strongest active magnitude wins, starting from 0; for example, active entries of
			// 0.2 and 0.5 give 0.5. With no active entry the result is 0.
			if(skillEffeced[i].skillEffect == skillEffect && Time.time < skillEffeced[i].skillEndTime && result < skillEffeced[i].skillMagnitude) {
				result = skillEffeced[i].skillMagnitude;
			}
		}
		return result;
	}

	public float GetSkillPassiveMagnitude(SKillEffect skillEffect) {
		float result = 0;
		SkillOriginalData skillOriginal = stat.skillPassive == 0 ? null : SkillOriginalData.dict[stat.skillPassive];
		if(skillOriginal != null) {
			for(int i=0; i<skillOriginal.skillOptionList.Length; i++) {
				// Each option's magnitude depends on the current SkillPassiveLevel, and the
				// largest matching one is kept.
				if(!skillOriginal.isAll && skillOriginal.skillOptionList[i].skillType == skillEffect && result < skillOriginal.skillOptionList[i].GetMagnitude(SkillPassiveLevel)) {
					result = skillOriginal.skillOptionList[i].GetMagnitude(SkillPassiveLevel);
				}
			}
		}
		
		return result;
	}
}
