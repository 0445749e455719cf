/*
 * Holds the serializable state of the current run: timer, party and mob lists, targeting, and
 * last-battle results. It also holds battle helpers that read this state. Target choice first
 * honours forced-target effects and otherwise falls back to random picks. Reward multipliers
 * combine party stats with the user's special blessing taken from DataClass.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class GameData {	
	public ObscuredFloat timer;

	public DCAction<float> OnTimerChange;
	public float Timer {
		get {
			return timer;
		}
		// Negative values are clamped to 0 before listeners are notified, so OnTimerChange never
		// receives a value below zero.
		set {
			timer = value;
			if(timer < 0) {
				timer = 0;
			}
			OnTimerChange.doAction(timer);
		}
	}

	public bool autoSkill;

	[HideInNormalInspector]
	public MobTeam mobTeam;
	[HideInNormalInspector]
	public PartyTeam partyTeam;
	public List<CharData> currentParty;
	public List<MobData> currentMobSwarm;
	public ObscuredInt mobSeqPoint;

	public ObscuredInt playerTargetedTileNum;
	public ObscuredInt playerTargetedFloorNum;
	public ObscuredFloat battleStartTime;

	public JobData currentTargetedJob;

	public CharData playerBackup;
	public ObscuredString playerLastPlayTower;

	public ObscuredBool retreatFlag;

	public List<TileSlot> selectedTileList;
	public int playerPosInSelectedTile;

	public ObscuredString playerAcquireNewJob;
	public ItemData playerAcquireNewItem;
	public FloorTileType lastBattleTileType;
	public string lastBattleMobId;

	public DCCost playerAcquireDefeatReward;
	public ObscuredInt lastFloorScore;

	public GameData() {
		getHitRateTable = new List<int[]>();
		getHitRateTable.Add(new int[]{1});
		getHitRateTable.Add(new int[]{10,13});
		getHitRateTable.Add(new int[]{10,13,16});
		getHitRateTable.Add(new int[]{10,13,16,19});
		getHitRateTable.Add(new int[]{10,13,16,19,22});
	}


	/// <summary>
	/// Each member's goldRatio is a percentage added to a base of 1, and a GoldCollect blessing
	/// then doubles the total. For example, ratios of 20 and 30 give 1.5, or 3.0 with the blessing;
	/// the float cast keeps the division fractional.
	/// </summary>
	public float GetPartyGoldBoostMultiplier() {
		ObscuredFloat result = 1;
		for(int i=0; i<currentParty.Count; i++) {
			result += (float)currentParty[i].finalStat.goldRatio/100;
		}
		var userData = DataClass.Instance.userData;
		if(userData.blessingSpecial != null && userData.blessingSpecial.type == BlessingType.GoldCollect) {
			result *= 2;
		}
		return result;
	}
	
	public float GetPartyExpBoostMultiplier() {
		ObscuredFloat result = 1;
		var userData = DataClass.Instance.userData;
		if(userData.blessingSpecial != null && userData.blessingSpecial.type == BlessingType.EXP) {
			result *= 2;
		}
		return result;
	}

	List<int[]> getHitRateTable;

	/// <summary>
	/// The first mob under OPA is always chosen; otherwise every mob has an equal chance, so the
	/// swarm must hold at least one mob.
	/// </summary>
	public MobSlot ChooseMobTarget() {
		for(int i=0; i<currentMobSwarm.Count; i++) {
			if(currentMobSwarm[i].IsSkillEffected(SKillEffect.OPA)) {
				return mobTeam.GetMobSlot(currentMobSwarm[i]);
			}
		}
		return mobTeam.GetMobSlot(currentMobSwarm[Random.Range(0, currentMobSwarm.Count)]);
	}

	public PartySlot ChoosePartyTarget() {
		for(int i=0; i<currentParty.Count; i++) {
			if(currentParty[i].IsSkillEffected(SKillEffect.Taunt)) {
				return partyTeam.GetPartySlot(currentParty[i]);
			}
		}
		// A taunting member wins outright; otherwise the slot index comes from the weighted table
		// row that matches the party size.
		return partyTeam.partySlot[GetRandomHitIndex(currentParty.Count)];
	}

	/// <summary>
	/// Row size-1 of the table holds one weight per slot, so sizes 1 to 5 are valid. For size 3 the
	/// weights 10, 13 and 16 sum to 39. A roll of 0–9 picks index 0, 10–22 picks 1, and 23–38 picks
	/// 2, so later slots are hit more often. Size 1 always returns 0.
	/// </summary>
	int GetRandomHitIndex(int size) {
		var rateTable = getHitRateTable[size-1];
		int weightSum = 0;
		for(int i=0; i<rateTable.Length; i++) {
			weightSum += rateTable[i];
		}
		int randomValue = Random.Range(0, weightSum);
		weightSum = 0;
		for(int i=0; i<rateTable.Length; i++) {
			weightSum += rateTable[i];
			if(randomValue < weightSum) {
				return i;
			}
		}
		return 0;
	}
}
