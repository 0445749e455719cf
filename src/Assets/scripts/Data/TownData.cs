using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class TownData {
	public ObscuredInt shopLevel;
	public ObscuredInt shopExp;
	public ObscuredInt mercLevel;
	public ObscuredInt mercExp;
	public ObscuredInt templeLevel;
	public ObscuredInt templeExp;

	[System.NonSerialized]
	public DCAction<int> OnTempleLevelChange;

	public List<ItemData> shopInventory = new List<ItemData>();
	public List<CharData> mercCharData = new List<CharData>();
	public List<CharData> mercWaitCharData = new List<CharData>();

	public double lastShopUpdateTime;
	public double nextShopUpdateTime;
	public double lastMercUpdateTime;
	public double nextMercUpdateTime;

	public int ShopLevel { get { return shopLevel; } set { shopLevel = value; } }
	public int ShopExp { get { return shopExp; } set { shopExp = value; } }
	public int MercLevel { get { return mercLevel; } set { mercLevel = value; } }
	public int MercExp { get { return mercExp; } set { mercExp = value; } }
	public int TempleExp { get { return templeExp; } set { templeExp = value; } }
	public int TempleLevel {
		get { return templeLevel; }
		set {
			templeLevel = value;
			OnTempleLevelChange.doAction(templeLevel);
		}
	}

	public void InvestTemple(DCCost cost, float ratio = 1f) {
		AppData appData = DataClass.Instance.appData;
		TempleExp += Mathf.FloorToInt((int)cost.amount * ratio);
		int reqExp = (int)appData.reqExpAtTempleLevel.Evaluate(TempleLevel), oldLevel = TempleLevel;
		while (reqExp > 0 && TempleExp >= reqExp) {
			TempleExp -= reqExp;
			TempleLevel++;
			reqExp = (int)appData.reqExpAtTempleLevel.Evaluate(TempleLevel);
		}
		if (TempleLevel > oldLevel && ToasterMessage.Instance != null) {
			MsgTownLvUp msg = Object.Instantiate(GameObjectProvider.Instance.GetPrefabObject("msgTownLvUp")).GetComponent<MsgTownLvUp>();
			msg.Init(0, TempleLevel);
			ToasterMessage.Instance.SetObject(msg.transform);
		}
	}

	public DCCost GetCurrentTempleInvestCost() {
		return new DCCost(DCCostType.gold, Mathf.FloorToInt(DataClass.Instance.appData.templeInvestCostAtLevel.Evaluate(TempleLevel)));
	}

	// the camp's roster is drawn anew once its time has passed (so also on a new game)
	public void UpdateMercCharData() {
		AppData appData = DataClass.Instance.appData;
		if (System.DateTime.Now.ToOADate() < nextMercUpdateTime)
			return;
		List<CharOriginalData> originals = new List<CharOriginalData>(CharOriginalData.dict.Values);
		mercCharData.Clear();
		foreach (int level in appData.mercCharLevel)
			mercCharData.Add(new CharData(originals[Random.Range(0, originals.Count)], level, 0, true));
		lastMercUpdateTime = System.DateTime.Now.ToOADate();
		nextMercUpdateTime = System.DateTime.Now.AddMinutes(appData.mercUpdateMinute).ToOADate();
	}

	public int GetMercWaitRoomCapacity() {
		return 3 + MercLevel;
	}
}
