using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class AppData {
	public AnimationCurve reqExpAtLevel;
	public AnimationCurve reqExpAtSpcLevel;
	public AnimationCurve reqExpAtSkillLevel;
	public AnimationCurve reqExpAtShopLevel;
	public AnimationCurve reqExpAtMercLevel;
	public AnimationCurve reqExpAtTempleLevel;

	public AnimationCurve spcBonusAtLevel;
	public AnimationCurve spcUpgradeCostAtLevel;
	public AnimationCurve skillUpgradeCostAtLevel;

	public AnimationCurve mobStatUpAtk;
	public AnimationCurve mobStatUpDef;
	public AnimationCurve mobStatUpCon;
	public AnimationCurve mobStatUpHp;
	public AnimationCurve mobStatUpSpd;
	public AnimationCurve interviewerBalanveCurve;
	public RangeCurve mobRewardGoldPerLevel;
	public RangeCurve mobRewardExpPerLevel;

	public AnimationCurve blessingValAtLevel;
	public AnimationCurve blessingCostAtLevel;
	public AnimationCurve templeInvestCostAtLevel;
	public DCCost specialBlessingCost;
	public DCCost rebornCost;

	public ObscuredInt miniumStartGold;
	public ObscuredInt foodUnit;
	public DCCost foodCost;
	public DCCost recoveryCost;
	public DCCost towerTeleportCost;
	public DCCost townPortalCost;

	public DCCost bossReward;
	public DCCost devilkingReward;
	public DCCost adFreeDiaReward;
	public int[] mercCharLevel;
	public ObscuredInt mercUpdateMinute;
	public DiaItemData[] diaItemData;

	public float GetSpcBonus(int level) {
		return spcBonusAtLevel.Evaluate(level);
	}

	public DCCost GetSpcUpgradeCost(int level) {
		return new DCCost(DCCostType.gold, Mathf.FloorToInt(spcUpgradeCostAtLevel.Evaluate(level)));
	}

	public DCCost GetSkillUpgradeCost(int level) {
		return new DCCost(DCCostType.gold, Mathf.FloorToInt(skillUpgradeCostAtLevel.Evaluate(level)));
	}
}
