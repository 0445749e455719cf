using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class UserData {
	public Dictionary<string, int> flag = new Dictionary<string, int>();

	public ObscuredInt goldNum;
	[System.NonSerialized]
	public DCAction<long> OnGoldNumChange;
	public ObscuredInt diaNum;
	[System.NonSerialized]
	public DCAction<int> OnDiaNumChange;
	public ObscuredInt foodNum;
	[System.NonSerialized]
	public DCAction<int> OnFoodNumChange;
	public ObscuredInt hungerDay;

	public string currentJob;
	public double lastSalaryTime, nexSalaryTime;
	public double lastADFreeDiaTime, nextADFreeDiaTime;

	public ObscuredInt rebirthAtkBonus;
	public ObscuredInt rebirthDefBonus;
	public ObscuredInt rebirthConBonus;
	public BlessingData blessingNormal;
	public BlessingData blessingSpecial;
	[System.NonSerialized]
	public DCAction OnBlessingChange;

	public List<TowerData> towerData = new List<TowerData>();
	public TownData townData = new TownData();
	public List<CharData> charData = new List<CharData>();
	public List<ItemData> inventory = new List<ItemData>();
	public List<string> unlockObjID = new List<string>();
	public GameRecord gameRecord = new GameRecord() { playerJob = new List<string>() };
	public string playerPos;

	#region money
	public int GoldNum {
		get { return goldNum; }
		set {
			goldNum = value;
			OnGoldNumChange.doAction(goldNum);
		}
	}

	public int DiaNum {
		get { return diaNum; }
		set {
			diaNum = value;
			OnDiaNumChange.doAction(diaNum);
		}
	}

	public int FoodNum {
		get { return foodNum; }
		set {
			if (value < 0) {
				value = 0;
				hungerDay = Mathf.Min(hungerDay + 1, 10);
			} else if (value > 0) {
				hungerDay = 0;
			}
			foodNum = value;
			OnFoodNumChange.doAction(foodNum);
		}
	}

	public int HungerDay {
		get { return hungerDay; }
		set { hungerDay = value; }
	}

	public bool IsExistCost(DCCost cost) {
		switch (cost.type) {
		case DCCostType.free: return true;
		case DCCostType.gold: return GoldNum >= cost.amount;
		case DCCostType.dia: return DiaNum >= cost.amount;
		}
		return false;
	}

	public bool ConsumeCost(DCCost cost) {
		if (!IsExistCost(cost)) return false;
		AddCost(new DCCost(cost.type, -(int)cost.amount));
		return true;
	}

	public void AddCost(DCCost cost) {
		if (cost == null) return;
		if (cost.type == DCCostType.gold) GoldNum += cost.amount;
		if (cost.type == DCCostType.dia) DiaNum += cost.amount;
	}
	#endregion

	#region flag
	public int GetFlag(string key) {
		int val;
		return flag.TryGetValue(key, out val) ? val : -1;
	}

	public void SetFlag(string key, int val) {
		flag[key] = val;
	}

	public bool IsUnlockedObj(string id) {
		return unlockObjID.Contains(id);
	}
	#endregion

	#region party
	public void SetMainCharacter(string id, ObscuredInt[] investStat) {
		if (GetFlag("charSelectType") == 0) {
			rebirthAtkBonus += investStat[0];
			rebirthDefBonus += investStat[1];
			rebirthConBonus += investStat[2];
		}
		CharData hero = new CharData(CharOriginalData.dict[id], 0, 0);
		hero.stat.atk += rebirthAtkBonus * 10;
		hero.stat.def += rebirthDefBonus * 10;
		hero.stat.con += rebirthConBonus * 10;
		hero.stat.hp += gameRecord.rebornNum * 200;
		hero.isHired = true;
		if (charData.Count == 0) {
			charData.Add(hero);
		} else {
			hero.formationPos = charData[0].formationPos;
			charData[0] = hero;
		}
		hero.UpdateFinalStat();
		hero.CurrentHp = hero.finalStat.hp;
		SetFlag("charSelectType", 1);
	}

	public List<CharData> GetFullParty() {
		List<CharData> party = charData.OrderBy(c => c.formationPos).ToList();
		for (int i = 0; i < party.Count; i++) {
			party[i].UpdateFinalStat();
		}
		return party;
	}

	public float GetHitRate(CharData data) {
		int index = charData.Count(c => c.formationPos < data.formationPos);
		return GameControl.Instance.GetHitRatio(charData.Count, index);
	}
	#endregion

	#region tower
	public TowerData GetTowerData(string id) {
		TowerData tower = towerData.Find(t => t.id == id);
		if (tower != null && tower.tileData.Count == 0) {
			tower.BuildNewFloor(tower.currentFloorNum);
		}
		return tower;
	}

	public TowerData GetTowerDataPlayerPos() {
		return GetTowerData(playerPos);
	}

	public List<FloorTileData> GetFloorDataPlayerPos() {
		return GetTowerDataPlayerPos().tileData;
	}
	#endregion

	#region inventory
	IEnumerable<ItemData> ItemsOf(ItemCategory category) {
		return inventory.Where(i => ItemData.WhichCategory(i.itemType) == category);
	}

	public int ItemCount(ItemCategory category) {
		return ItemsOf(category).Count();
	}

	public ItemData ItemAt(ItemCategory category, int index) {
		return ItemsOf(category).ElementAt(index);
	}

	public int ItemTotalOverrapCount(ItemCategory category) {
		return ItemsOf(category).Sum(i => i.overlapCount);
	}

	public ItemData GetItemDataById(string id) {
		return inventory.Find(i => i.id == id);
	}
	#endregion
}
