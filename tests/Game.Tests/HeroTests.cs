using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// Jobs 2, 3 and 11: a new hero and rebirth (character select), save and load, death.
public class HeroTests : StartTest
{
	class Fresh : EngineTest { }

	// a new start of the program (every static fresh) on the save under path
	void Restart(string path)
	{
		new Fresh();
		Application.persistentDataPath = path;
		HostProgram.Start();
	}

	static UserData User { get { return DataClass.Instance.userData; } }
	static string State { get { return GameControl.Instance.fsm.ActiveStateName; } }

	// the intro, the town's welcome tip closed, the first hero (the knight) chosen
	void NewHero()
	{
		Type("fsm START");
		Type("wait 1");
		Type("send townStart ButtonAct_Close");
		Type("send charSelect ButtonActStart");
		Type("wait 1");
	}

	static byte[] Saved()
	{
		MemoryStream stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, new SaveGameUserData());
		return stream.ToArray();
	}

	[Fact]
	public void NewGameChoosesHeroAndUnlocksOnlyWhenPaid()
	{
		Type("fsm START");
		Type("wait 1");
		Assert.Equal("charSelect", State);
		Assert.Contains("Choose your hero (generation 1)", Screen());
		Type("send townStart ButtonAct_Close");
		Type("send charSelect ButtonActNext");
		string page = Type("show charSelect");
		Assert.Contains("name: Archer", page);
		Assert.Contains("page: 2/2", page);
		Assert.Contains("  lock", page);

		Type("send charSelect ButtonActUnlock");
		Assert.Contains("cost: 30", Type("show dlgUnlock"));
		Type("send dlgUnlock ButtonActSelect 0");
		Assert.Contains("Not enough dia", Type("show dlg"));
		Assert.False(User.IsUnlockedObj("archer"));
		Type("send dlg ButtonActSelect 1");

		User.DiaNum = 40;
		Type("send charSelect ButtonActUnlock");
		Type("send dlgUnlock ButtonActSelect 0");
		Assert.True(User.IsUnlockedObj("archer"));
		Assert.Equal(10, User.DiaNum);
		Assert.DoesNotContain("  lock", Type("show charSelect"));

		Type("send charSelect ButtonActStart");
		Type("wait 1");
		Assert.Equal("town", State);
		Assert.Equal("archer", User.charData[0].id);
		Assert.Equal(1, User.GetFlag("charSelectType"));
		Assert.DoesNotContain("charSelect", Screen());
	}

	[Fact]
	public void UnlockCancelledPaysNothing()
	{
		Type("fsm START");
		Type("wait 1");
		Type("send charSelect ButtonActNext");
		User.DiaNum = 40;
		Type("send charSelect ButtonActUnlock");
		Type("send dlgUnlock ButtonActSelect 1");
		Assert.False(User.IsUnlockedObj("archer"));
		Assert.Equal(40, User.DiaNum);
	}

	[Fact]
	public void RebirthGivesSixBonusPointsToSpend()
	{
		NewHero();
		User.charData[0].level = 49;
		User.charData[0].atkItem = new ItemData(ItemOriginalData.dict["sword01"], 1, ItemGradeType.Common);
		User.DiaNum = 50;
		Type("send town TabSelect 1");
		Type("send reborn ButtonAct_Rebirth");
		Assert.Contains("level 50 hero", Type("show dlgReborn"));
		Type("send dlgReborn ButtonActSelect 0");
		Type("wait 1");

		Assert.Equal("charSelect", State);
		Assert.Equal(0, User.DiaNum);
		Assert.Equal(1, (int)User.gameRecord.rebornNum);
		Assert.Equal("sword01", User.inventory[0].id);
		string page = Type("show charSelect");
		Assert.Contains("Choose your hero (generation 2)", page);
		Assert.Contains("Bonus points left: 6", page);
		Assert.Contains("rebornMark", page);
		CharSelect select = Object.FindObjectOfType<CharSelect>();
		Assert.False(select.startBtn.interactable);

		for (int i = 0; i < 5; i++) Type("send charSelect ButtonActBonusAddSelect 0");
		Type("send charSelect ButtonActBonusSubSelect 1");
		Type("send charSelect ButtonActBonusAddSelect 1");
		Type("send charSelect ButtonActBonusAddSelect 2");
		Assert.Contains("Bonus points left: 0", Type("show charSelect"));
		Assert.Contains("ATK : 62 <color=#ffdd00>(+50)</color>", Type("show charSelect"));
		Assert.True(select.startBtn.interactable);

		Type("send charSelect ButtonActStart");
		Type("wait 1");
		CharData hero = User.charData[0];
		Assert.Equal("town", State);
		Assert.Equal(0, hero.Level);
		Assert.Equal(new[] { 5, 1, 0 }, new[] { (int)User.rebirthAtkBonus, (int)User.rebirthDefBonus, (int)User.rebirthConBonus });
		Assert.Equal(new[] { 12 + 50, 5 + 10, 150 + 200 }, new[] { (int)hero.stat.atk, (int)hero.stat.def, (int)hero.stat.hp });
	}

	[Fact]
	public void RebirthRefusedWhenShort()
	{
		NewHero();
		User.DiaNum = 49;
		Type("send town TabSelect 1");
		Type("send reborn ButtonAct_Rebirth");
		Assert.Contains("Not enough dia", Type("show dlg"));
		Assert.Equal("town", State);
		Assert.Equal(0, (int)User.gameRecord.rebornNum);
	}

	[Fact]
	public void SaveIsReadBackEqualOnTheNextStart()
	{
		NewHero();
		User.GoldNum = 1234;
		User.charData[0].level = 3;
		User.charData[0].exp = 20;
		CharData hero = User.charData[0];
		hero.spcLevel = 1; hero.spcExp = 2; hero.skillLevel = 3; hero.skillExp = 4; hero.skillPassiveLevel = 5; hero.skillPassiveExp = 6;
		User.inventory.Add(new ItemData(ItemOriginalData.dict["sword01"], 2, ItemGradeType.Rare));
		User.charData[0].atkItem = new ItemData(ItemOriginalData.dict["sword01"], 1, ItemGradeType.Magic);
		User.charData[0].defItem = new ItemData(ItemOriginalData.dict["armor01"], 1, ItemGradeType.Common);
		User.towerData.Add(new TowerData(TowerOriginalData.dict["tower01"]) { maxFloor = 4 });
		User.townData.templeLevel = 2;
		CharData merc = new CharData(CharOriginalData.dict["archer"], 0, 0);
		merc.level = 5;
		merc.atkItem = new ItemData(ItemOriginalData.dict["bow01"], 1, ItemGradeType.Common);
		merc.defItem = new ItemData(ItemOriginalData.dict["armor01"], 1, ItemGradeType.Common);
		User.townData.mercCharData.Add(merc);
		DataClass.Instance.SaveUserData();
		byte[] saved = Saved();

		Restart(Application.persistentDataPath);
		Assert.Equal(saved, Saved());
		Assert.Equal(3, User.charData[0].Level);
		hero = User.charData[0];
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, new[] { hero.SpcLevel, hero.SpcExp, hero.SkillLevel, hero.SkillExp, hero.SkillPassiveLevel, hero.SkillPassiveExp });
		Assert.Equal(SkillType.WeaponMaster, User.charData[0].stat.skillPassive);
		Assert.Equal(0.8f, (float)User.charData[0].stat.blockFactor);
		Assert.Null(GameObject.Find("levelUp"));

		Type("fsm START");
		Type("wait 1");
		Assert.Equal("town", State);
		Assert.Contains("shopGold: 1234", Screen());
	}

	[Fact]
	public void NoSaveOrBrokenSaveStartsNewGame()
	{
		Assert.Empty(User.charData);
		Assert.Equal(300, User.GoldNum);
		File.WriteAllText(DCFileManager.getFilePath("userData"), "not a save");
		Restart(Application.persistentDataPath);
		Assert.Empty(User.charData);
		Type("fsm START");
		Type("wait 1");
		Assert.Equal("charSelect", State);
		DataClass.Instance.SaveUserData();
		Assert.Equal("not a save", File.ReadAllText(DCFileManager.getFilePath("userData") + ".unreadable")); // kept, not overwritten

		MemoryStream other = new MemoryStream();
		new BinaryFormatter().Serialize(other, new DCFileData("userData", new System.Text.StringBuilder("not a save")));
		Assert.Throws<SerializationException>(() => DCFileManager.readFileData(other.ToArray()));
	}

	[Fact]
	public void AnUpdateVersionOfAFileTakesTheNewKeysAndDropsTheGoneOnes()
	{
		Dictionary<string, Hashtable> kept = new Dictionary<string, Hashtable> { { "a", new Hashtable { { "x", 1 } } }, { "gone", new Hashtable() } };
		Dictionary<string, Hashtable> newer = new Dictionary<string, Hashtable> { { "a", new Hashtable { { "x", 5 }, { "y", 3 } } }, { "b", new Hashtable() } };
		DCFileData file = new DCFileData("data", kept);
		file.versionControl(new DCFileData(new System.Version(1, 0, 0), "data", DCFileVersionControlType.update, newer));
		Assert.Equal(new[] { "a", "b" }, kept.Keys.OrderBy(k => k));
		Assert.Equal(1, kept["a"]["x"]);
		Assert.Equal(3, kept["a"]["y"]);
		Assert.Equal(new System.Version(1, 0, 0), file.version);
	}

	[Fact]
	public void CloudSaveAsksToSignInThenLoadsTheSavedGameBackOnlyOnYes()
	{
		NewHero();
		Type("send saveLoadShortcut ButtonActSaveLoad");
		Assert.Contains("Log in to Google Play", Type("show dlg"));
		Assert.Null(GameObject.Find("saveLoad"));
		Type("send dlg ButtonActSelect 0");
		Type("wait 0.1");
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		Type("send saveLoadShortcut ButtonActSaveLoad");
		Assert.Contains("label: Save this game", Type("show saveLoad"));
		Assert.Contains("Google Play: game saved", Type("send saveLoad ButtonActSave"));
		Type("key Escape");
		Type("send buyFood ButtonActBuy");
		Assert.Equal(250, User.GoldNum);

		Type("send saveLoadShortcut ButtonActSaveLoad");
		Type("send saveLoad ButtonActLoad");
		Type("wait 0.1");
		string shown = Type("show dlgLoad");
		Assert.Contains("desc: Lv <color=yellow>1</color> / Jobless / Town", shown);
		Assert.Contains("gold: 300", shown);
		Type("send dlgLoad ButtonActSelect 1");
		Assert.Equal(250, User.GoldNum);

		Type("send saveLoad ButtonActLoad");
		Type("wait 0.1");
		Type("send dlgLoad ButtonActSelect 0");
		Assert.Equal(300, User.GoldNum);
		Assert.Equal(300, ((SaveGameUserData)DCFileManager.loadFileData("userData").FileBody).GoldNum);
		Type("wait 1");
		Assert.Equal("town", State);
		Assert.Contains("shopGold: 300", Screen());
	}

	[Fact]
	public void DeathInBattleShowsTheDeathScreenThenANewHero()
	{
		NewHero();
		foreach (string tip in new[] { "tipAttack1", "tipAttack2", "tipPortal", "tipStair", "tipBoss", "tipDevilKing" }) User.SetFlag(tip, 1);
		Type("fsm TOWER01");
		Type("wait 0.5");
		FloorTileData tile = User.GetTowerDataPlayerPos().tileData[19];
		tile.tileType = FloorTileType.Mob;
		tile.mobID = "goblin";
		tile.mobNum = 1;
		Type("send floor-tower01 Refresh");
		Type("send tile19 SelectSlot");
		Type("send tile19 SelectSlot");
		Assert.Equal("battle", State);
		User.charData[0].CurrentHp = 1;
		for (int i = 0; i < 100 && GameObject.Find("dlgQuickResurrect") == null; i++) Type("wait 0.1");
		Type("send dlgQuickResurrect ButtonActSelect 1");

		Assert.Equal("lose", State);
		string screen = Type("show playerDie");
		Assert.Contains("name: Knight - <color=yellow>(Jobless)</color>", screen);
		Assert.Contains("label: Continue", screen); // its way on, pressed with fsm NEXT
		Assert.Equal("town", User.playerPos);
		Type("fsm NEXT");
		Type("wait 1");
		Assert.Equal("charSelect", State);
		Assert.DoesNotContain("rebornMark", Type("show charSelect"));
		Type("send charSelect ButtonActStart");
		Type("wait 1");
		Assert.Equal("town", State);
		Assert.Equal(0, User.charData[0].Level);
	}

	[Fact]
	public void DeathSendsMercsToTownResetsTowersAndRestoresOnlyWhatIsShort()
	{
		NewHero();
		CharData merc = new CharData(CharOriginalData.dict["archer"], 0, 0);
		User.charData.Add(merc);
		TowerData tower = new TowerData(TowerOriginalData.dict["tower01"]) { currentFloorNum = 3, playerPos = 20, maxFloor = 3 };
		tower.towerRecord.floorPlayTime = 50;
		User.towerData.Add(tower);
		User.playerPos = "tower01";
		User.GoldNum = 100;
		User.FoodNum = 0;
		Type("send GameControl PlayerDie");

		Assert.Single(User.charData);
		Assert.Same(merc, User.townData.mercCharData[0]);
		Assert.Equal(new[] { 0, 18, 3 }, new[] { (int)tower.currentFloorNum, (int)tower.playerPos, (int)tower.maxFloor });
		Assert.Equal(0f, (float)tower.towerRecord.floorPlayTime);
		Assert.Equal("town", User.playerPos);
		Assert.Equal(1, (int)User.gameRecord.deathNum);
		Assert.Equal(-1, User.GetFlag("charSelectType"));
		Assert.Equal(new[] { 300, 333 }, new[] { User.GoldNum, User.FoodNum });
		Assert.Equal(1, ((SaveGameUserData)DCFileManager.loadFileData("userData").FileBody).gameRecord.deathNum);

		User.GoldNum = 500;
		User.FoodNum = 7;
		Type("send GameControl PlayerDie");
		Assert.Equal(new[] { 500, 7 }, new[] { User.GoldNum, User.FoodNum });
	}
}
