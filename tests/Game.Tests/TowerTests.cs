using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class TowerTests : StartTest
{
	PlayMakerFSM Fsm { get { return GameControl.Instance.fsm; } }
	UserData User { get { return DataClass.Instance.userData; } }
	TowerData Tower { get { return User.GetTowerData("tower01"); } }

	void StartInTown(bool tipsSeen = true)
	{
		User.SetMainCharacter("knight", new ObscuredInt[3]);
		if (tipsSeen) {
			foreach (string tip in new[] { "townIntro", "tipAttack1", "tipAttack2", "tipPortal", "tipStair", "tipBoss", "tipDevilKing" }) User.SetFlag(tip, (int)DCUserFlag.TipEnd);
		}
		Type("fsm START");
		Type("wait 0.5");
		Assert.Equal("town", Fsm.ActiveStateName);
	}

	void EnterTower1()
	{
		Type("send gate-tower01 ButtonAct");
		Type("send floorSelect ButtonAct_Go");
		Type("wait 0.5");
		Assert.Equal("tower", Fsm.ActiveStateName);
	}

	// the tile next to the player (the down stair, 18) made of the given kind and tapped twice
	void StepOnto(FloorTileType type)
	{
		Tower.tileData[19].tileType = type;
		Type("send floor-tower01 Refresh");
		Type("send tile19 SelectSlot");
		Type("send tile19 SelectSlot");
	}

	[Fact]
	public void TheGateOpensTheFloorSelectAndGoEntersTheFirstFloor()
	{
		StartInTown(false);
		Type("send townStart ButtonAct_Close");
		Type("send gate-tower01 ButtonAct");
		string select = Type("show floorSelect");
		Assert.Contains("floor: 1F", select);
		Assert.Contains("msg0: From the first floor: free", select);
		Type("send floorSelect ButtonAct_Go");
		Type("wait 0.5");

		Assert.Equal("tower", Fsm.ActiveStateName);
		Assert.Equal("tower01", User.playerPos);
		Assert.Equal(0, (int)Tower.currentFloorNum);
		string screen = Screen();
		Assert.Contains("currentFloor: Goblin Tower\n(1 F)", screen.Replace("\r", ""));
		Assert.Contains("tile44", screen);
		Assert.Contains("tipAttack1", screen);
		Assert.Same(GameObject.Find("floor-tower01").GetComponent<TowerFloor>(), TowerFloor.Instance);
		Type("send tipAttack1 ButtonAct_Close");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AReachedFloorCostsTheTeleportAndIsRefusedWhenShort()
	{
		StartInTown();
		TowerData tower = new TowerData(TowerOriginalData.dict["tower01"]);
		tower.maxFloor = 1;
		User.towerData.Add(tower);

		Type("send gate-tower01 ButtonAct");
		Type("send spinner0 ButtonAct_Up");
		Type("send spinner0 ButtonAct_Up");
		Type("wait 0.2");
		Assert.Contains("msg3: You have not reached", Type("show floorSelect"));
		Type("send spinner0 ButtonAct_Down");
		Type("wait 0.2");
		Assert.Contains("msg2: Teleport", Type("show floorSelect"));
		Type("send floorSelect ButtonAct_Go");
		Assert.Equal("town", Fsm.ActiveStateName);
		Assert.Contains("Not enough dia", Screen());
		Type("send dlg ButtonActSelect 1");

		User.DiaNum = 7;
		Type("send floorSelect ButtonAct_Go");
		Type("wait 0.5");
		Assert.Equal("tower", Fsm.ActiveStateName);
		Assert.Equal(2, User.DiaNum);
		Assert.Equal(1, (int)tower.currentFloorNum);
		Assert.Contains("(2 F)", Screen());
	}

	[Fact]
	public void AnEmptyTileIsWalkedOntoAndTheFloorComesBack()
	{
		StartInTown();
		EnterTower1();
		StepOnto(FloorTileType.Empty);
		Assert.Equal("emptyField", Fsm.ActiveStateName);
		Assert.True(GameObject.Find("field-tower01") != null);
		Type("wait 0.2");
		Transform bg = GameObject.Find("field-tower01/bg").transform;
		float x = bg.localPosition.x;
		Assert.True(x < 0f); // the background scrolls as the party walks
		Object.FindObjectOfType<FieldBGMoveAnim>().AnimBG(10f, 2f); // a new move goes on from where the last one is
		Type("wait 0.03");
		Assert.True(bg.localPosition.x < x);
		Type("wait 0.8");

		Assert.Equal("tower", Fsm.ActiveStateName);
		Assert.Equal(19, (int)Tower.playerPos);
		Assert.Null(GameObject.Find("field-tower01"));
	}

	[Fact]
	public void StairsChangeTheFloorForFoodAndAnEmptyLarderMakesThePartyHungry()
	{
		StartInTown();
		EnterTower1();
		int food = User.FoodNum;
		StepOnto(FloorTileType.UpStair);
		Assert.Equal("upStairInfield", Fsm.ActiveStateName);
		Type("send dlgPortal ButtonActSelect 0");
		Type("wait 0.5");

		Assert.Equal("tower", Fsm.ActiveStateName);
		Assert.Equal(1, (int)Tower.currentFloorNum);
		Assert.Equal(1, (int)Tower.maxFloor);
		Assert.Equal(TowerData.downStairPos, (int)Tower.playerPos);
		Assert.Equal(food - User.charData.Count, User.FoodNum);
		Assert.Contains("(2 F)", Screen());

		User.FoodNum = 0;
		Type("send tile18 SelectSlot");
		Type("send tile18 SelectSlot");
		Assert.Equal("downStairInfield", Fsm.ActiveStateName);
		Type("send dlgPortal ButtonActSelect 0");
		Type("wait 0.5");
		Assert.Equal(0, (int)Tower.currentFloorNum);
		Assert.Equal(TowerData.upStairPos, (int)Tower.playerPos);
		Assert.Equal(1, User.HungerDay);
		Assert.Contains("You are too hungry!", Screen());
	}

	[Fact]
	public void ThePortalTileIsFreeAndTheBeltPortalCostsGold()
	{
		StartInTown();
		EnterTower1();
		int gold = User.GoldNum;
		StepOnto(FloorTileType.TownPotal);
		Type("send dlgPortal ButtonActSelect 0");
		Type("wait 0.5");
		Assert.Equal("town", Fsm.ActiveStateName);
		Assert.Equal("town", User.playerPos);
		Assert.Equal(gold, User.GoldNum);

		EnterTower1();
		Type("send floorBelt ButtonActPortal");
		Type("send dlgPortal ButtonActSelect 0");
		Type("wait 0.5");
		Assert.Equal("town", Fsm.ActiveStateName);
		Assert.Equal(gold - (int)DataClass.Instance.appData.townPortalCost.amount, User.GoldNum);
	}

	[Fact]
	public void OnlyReachableTilesAreTappedAndAChainedPathIsWalkedTileByTile()
	{
		StartInTown();
		EnterTower1();
		Tower.tileData[19].tileType = Tower.tileData[20].tileType = FloorTileType.Empty;
		Tower.tileData[27].tileType = Tower.tileData[40].tileType = FloorTileType.Mob;
		Type("send floor-tower01 Refresh");
		Assert.True(GameObject.Find("tile27/reach") != null);
		Assert.Null(GameObject.Find("tile40/reach"));

		Type("send tile40 SelectSlot");
		Type("send tile40 SelectSlot");
		Assert.Equal("tower", Fsm.ActiveStateName);
		Type("send tile19 SelectSlot");
		Type("send tile20 SelectSlot");
		Assert.True(GameObject.Find("tile20/sel") != null);
		Type("send tile20 SelectSlot");
		Assert.Equal(2, DataClass.Instance.gameData.selectedTileList.Count);
		Type("wait 0.6");
		Assert.Equal("emptyField", Fsm.ActiveStateName);
		Assert.Equal(20, (int)DataClass.Instance.gameData.playerTargetedTileNum);
		Type("wait 1");
		Assert.Equal("tower", Fsm.ActiveStateName);
		Assert.Equal(20, (int)Tower.playerPos);
	}

	[Fact]
	public void TheFountainHealsThePartyAndTheChestGivesAnItem()
	{
		StartInTown();
		EnterTower1();
		CharData hero = User.charData[0];
		hero.CurrentHp = 1;
		StepOnto(FloorTileType.Recovery);
		Assert.Equal("recoveryField", Fsm.ActiveStateName);
		Type("send dlgRecoveryQ ButtonActSelect 0");
		Assert.Equal((int)hero.finalStat.hp, (int)hero.CurrentHp);
		Type("send dlgRecovery ButtonActSelect 0");
		Type("wait 0.5");
		Assert.Equal("tower", Fsm.ActiveStateName);
		Assert.Equal(FloorTileType.Empty, Tower.tileData[19].tileType);

		int items = User.inventory.Count;
		Tower.tileData[20].tileType = FloorTileType.Treasure;
		Type("send floor-tower01 Refresh");
		Type("send tile20 SelectSlot");
		Type("send tile20 SelectSlot");
		Assert.Equal("boxInfield", Fsm.ActiveStateName);
		Assert.Contains("discoverBox", Screen());
		Assert.Equal(items + 1, User.inventory.Count);
		Type("send discoverBox/item ButtonActSelectThis");
		Assert.True(GameObject.Find("itemDetail") != null);
		Type("wait 2");
		Assert.Equal("tower", Fsm.ActiveStateName);
		Assert.Equal(FloorTileType.Empty, Tower.tileData[20].tileType);
		Assert.Equal(20, (int)Tower.playerPos);
	}

	[Fact]
	public void AStairCanBeDeclinedAndTheFirstDownStairLeadsToTown()
	{
		StartInTown();
		EnterTower1();
		StepOnto(FloorTileType.UpStair);
		Type("send dlgPortal ButtonActSelect 1");
		Type("wait 0.5");
		Assert.Equal("tower", Fsm.ActiveStateName);
		Assert.Equal(0, (int)Tower.currentFloorNum);

		Type("send tile18 SelectSlot");
		Type("send tile18 SelectSlot");
		Type("wait 0.5");
		Assert.Equal("town", Fsm.ActiveStateName);
		Assert.Equal("town", User.playerPos);
	}

	[Fact]
	public void ALockedTowerOpensForItsUnlockCost()
	{
		StartInTown();
		Type("send gate-tower02 ButtonAct");
		Assert.Null(GameObject.Find("floorSelect"));
		Type("send dlgUnlock ButtonActSelect 0");
		Assert.Contains("Not enough dia", Screen());
		Type("send dlg ButtonActSelect 1");

		User.DiaNum = 30;
		Type("send gate-tower02 ButtonAct");
		Type("send dlgUnlock ButtonActSelect 0");
		Assert.Equal(0, User.DiaNum);
		Type("send gate-tower02 ButtonAct");
		Type("send floorSelect ButtonAct_Go");
		Type("wait 0.5");
		Assert.Equal("tower02", User.playerPos);
		Assert.Contains("Frost Tower", Screen());
	}
}
