using UnityEngine;
using System.Collections.Generic;

public class DataClass : MonoBehaviour {
	public static DataClass Instance = null;

	public AppData appData;
	public GameData gameData = new GameData() { currentParty = new List<CharData>(), currentMobSwarm = new List<MobData>(), selectedTileList = new List<TileSlot>() };
	public UserData userData { get; set; }

	public Material reachableTileMat;
	public Material tileSelectedMat;

	void Awake() {
		if (Instance != null || GameObject.FindGameObjectWithTag("StartScene") == null) {
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
	}

	void Start() {
		TowerOriginalData.MakeList();
		MobOriginalData.MakeList();
		JobData.MakeList();
		ItemOriginalData.MakeList();
		LoadUserData();
	}

	public void LoadUserData() {
		SaveGameUserData save = DCFileManager.getFileData("userData").FileBody as SaveGameUserData;
		if (save == null) {
			userData = new UserData();
			userData.GoldNum = appData.miniumStartGold;
			userData.FoodNum = 333;
			return;
		}
		userData = save.Synchronization();
		foreach (CharData c in userData.charData) c.UpdateFinalStat();
		foreach (CharData c in userData.townData.mercCharData) c.UpdateFinalStat();
	}

	public void SaveUserData() {
		DCFileManager.getFileData("userData").FileBody = new SaveGameUserData();
		DCFileManager.saveFileData("userData");
	}
}
