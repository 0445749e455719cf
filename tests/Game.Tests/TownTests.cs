using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TownTests : StartTest
{
	UserData User { get { return DataClass.Instance.userData; } }

	// from the intro through the town's welcome and the new hero into the town
	void EnterTown(bool temple = false)
	{
		foreach (string command in new[] { "fsm START", "wait 1", "send townStart ButtonAct_Close", "send charSelect ButtonActStart", "wait 1" }) Type(command);
		if (temple) Type("send town TabSelect 1");
	}

	static string TextOf(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

	[Fact]
	public void TownOpensWithItsWelcomePausingTheGameThenTheTopBar()
	{
		Type("fsm START");
		Type("wait 1");
		Assert.Equal("town", User.playerPos);
		Assert.Contains("Welcome to town!", Screen());
		Assert.Null(GameObject.Find("topUI"));
		Assert.Equal(0f, Time.timeScale);
		Type("send townStart ButtonAct_Close");
		Assert.Equal(1f, Time.timeScale);
		Type("send charSelect ButtonActStart");
		Type("wait 1");
		string screen = Screen();
		Assert.DoesNotContain("Welcome to town!", screen);
		Assert.Contains("gold: 300", screen);
		Assert.Contains("num: 333", screen);
		Assert.Contains("lv: 1", screen);
	}

	[Fact]
	public void FoodBoughtForGoldUntilGoldRunsShort()
	{
		EnterTown();
		Transform gauge = GameObject.Find("topUI/food/gauge").transform;
		Assert.Equal(333 / 500f, gauge.localScale.x, 3);
		Type("send buyFood ButtonActBuy");
		Assert.Equal(250, User.GoldNum);
		Assert.Equal(433, User.FoodNum);
		Assert.Equal(50, User.townData.TempleExp);
		Type("wait 0.2");
		Assert.InRange(long.Parse(TextOf("topUI/gold")), 251, 299);
		Type("wait 1");
		Assert.Equal("250", TextOf("topUI/gold"));
		Assert.Equal("250", TextOf("shopGold"));
		Assert.Equal("433", TextOf("topUI/food/num"));
		Assert.InRange(gauge.localScale.x, 0.7f, 433 / 500f);
		Assert.Contains("You bought food.", Screen());

		for (int i = 0; i < 5; i++) Type("send buyPotion01 ButtonActBuy");
		Assert.Equal(5, User.GetItemDataById("potion01").overlapCount);
		Assert.Equal("5", TextOf("buyPotion01/have"));
		Type("send buyFood ButtonActBuy");
		Assert.Equal(0, User.GoldNum);
		Assert.Equal(433, User.FoodNum);
		Assert.Equal("Not enough gold", TextOf("dlg/title"));
		Type("send dlg ButtonActSelect 0");
		Assert.NotNull(GameObject.Find("credit"));
	}

	[Fact]
	public void FoodRefusedWhenTheBagIsFull()
	{
		EnterTown();
		Type("send buyFood ButtonActBuy");
		Type("send buyFood ButtonActBuy");
		Type("wait 2");
		Type("send buyFood ButtonActBuy");
		Assert.Equal(533, User.FoodNum);
		Assert.Equal(200, User.GoldNum);
		Assert.Contains("Your food bag is full.", Screen());
	}

	[Fact]
	public void HealingChargesEachMemberOnlyWhenSomeoneIsHurt()
	{
		EnterTown();
		Type("send buyHeal ButtonActBuy");
		Assert.Equal(300, User.GoldNum);
		Assert.Contains("Everyone is already at full health.", Screen());
		Type("wait 2");
		User.charData[0].CurrentHp = 10;
		Type("send buyHeal ButtonActBuy");
		Assert.Equal(270, User.GoldNum);
		Assert.Equal((int)User.charData[0].finalStat.hp, User.charData[0].CurrentHp);
		Assert.Contains("The whole party is healed.", Screen());
	}

	[Fact]
	public void BlessingBoughtAndCountedDownToNone()
	{
		EnterTown(temple: true);
		Assert.Equal("<color=white>For 20 battles, </color>ATK+5", TextOf("blessing/atk"));
		Type("send blessing ButtonActATK");
		Assert.Equal(200, User.GoldNum);
		Assert.Equal(BlessingType.ATK, User.blessingNormal.type);
		Assert.Equal(5, User.blessingNormal.val);
		Assert.Equal("For 20 battles, ATK+5", TextOf("dlgBlessing/text"));
		Assert.Equal("20", TextOf("topUI/blessingNormal/on/turns"));
		Type("send dlgBlessing ButtonActSelect 0");

		Type("fsm TOWER01");
		Type("wait 0.5");
		Assert.Equal("tower", GameControl.Instance.fsm.ActiveStateName);
		for (int i = 0; i < 19; i++) Type("send GameControl BattleEndRecord");
		Assert.Equal(1, User.blessingNormal.RemainTurn);
		Assert.Equal("1", TextOf("topUI/blessingNormal/on/turns"));
		Type("send GameControl BattleEndRecord");
		Assert.Equal(0, User.blessingNormal.RemainTurn);
		Assert.Equal(BlessingType.None, User.blessingNormal.type);
		Assert.NotNull(GameObject.Find("topUI/blessingNormal/none"));
	}

	[Fact]
	public void BlessingForDiaRefusedWhenShortAndReplacingAsksFirst()
	{
		EnterTown(temple: true);
		Type("send blessing ButtonActExp");
		Assert.Null(User.blessingSpecial);
		Assert.Equal("Not enough dia", TextOf("dlg/title"));
		Type("send dlg ButtonActSelect 1");

		Type("send blessing ButtonActATK");
		Type("send dlgBlessing ButtonActSelect 0");
		Type("send blessing ButtonActDEF");
		Assert.Equal("A blessing is already active. Replace it?", TextOf("dlg/message"));
		Type("send dlg ButtonActSelect 1");
		Assert.Equal(BlessingType.ATK, User.blessingNormal.type);
		Assert.Equal(200, User.GoldNum);
		Type("send blessing ButtonActDEF");
		Type("send dlg ButtonActSelect 0");
		Assert.Equal(BlessingType.DEF, User.blessingNormal.type);
		Assert.Equal(100, User.GoldNum);
	}

	[Fact]
	public void InvestmentRaisesTheTempleLevel()
	{
		EnterTown(temple: true);
		for (int i = 0; i < 3; i++) Type("send invest ButtonAct_Invest");
		Assert.Equal(0, User.GoldNum);
		Assert.Equal(1, User.townData.TempleLevel);
		Assert.Equal(100, User.townData.TempleExp);
		Assert.Equal("Invested in the Temple", TextOf("dlgInvestResult/title"));
		Assert.Equal("100/1,450 (Lv 2)", TextOf("dlgInvestResult/desc"));
		Assert.Equal("Lv2", TextOf("toaster/display/msgTownLvUp(Clone)/level"));
		Assert.Equal("<color=white>For 20 battles, </color>ATK+8", TextOf("blessing/atk"));
		Assert.Equal("1,096", TextOf("temple/invest/cost"));
		Type("wait 3");
		Assert.Null(GameObject.Find("dlgInvestResult"));

		Type("send invest ButtonAct_Invest");
		Assert.Equal(1, User.townData.TempleLevel);
		Assert.Equal("Not enough gold", TextOf("dlg/title"));
	}

	[Fact]
	public void TownTipsFollowKillsAndFlagsOneAtATime()
	{
		EnterTown();
		User.gameRecord.totalKillNum0 = 25;
		User.SetFlag("firstItemGet", (int)DCUserFlag.ItemGetReady);
		foreach (string tip in new[] { "tipEquip", "tipShop", "tipMerc1" }) {
			Type("send GameControl TownTipTest");
			Assert.NotNull(GameObject.Find(tip));
			Assert.Equal(0f, Time.timeScale);
			Type("send " + tip + " ButtonAct_Close");
			Assert.Equal(1f, Time.timeScale);
		}
		Type("send GameControl TownTipTest");
		Assert.Null(GameObject.Find("tipInterview"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AlarmsWarnOfBurdenAndHunger()
	{
		EnterTown();
		for (int i = 0; i <= User.charData[0].GetBurdenLimit(); i++) User.inventory.Add(new ItemData(ItemOriginalData.dict["sword01"], 0, ItemGradeType.Common));
		Type("wait 1.5");
		Assert.NotNull(GameObject.Find("burdenAlarm/heavy"));
		Assert.Contains("You carry too much!", Screen());
		Type("send tipBurden ButtonAct_Close");
		Type("wait 2");

		User.FoodNum = 0;
		Assert.NotNull(GameObject.Find("foodAlarm/hungry"));
		Assert.Null(GameObject.Find("tipHungry2"));
		User.FoodNum -= 1;
		Assert.Equal(1, User.HungerDay);
		Type("wait 0.1");
		Assert.NotNull(GameObject.Find("tipHungry2"));
		Assert.Contains("You are too hungry!", Screen());
	}

	[Fact]
	public void RebirthOpensAtLevelFiftyAndCostsDia()
	{
		EnterTown(temple: true);
		Assert.False(GameObject.Find("temple/reborn").GetComponent<Button>().interactable);
		User.charData[0].Level = 49;
		Assert.True(GameObject.Find("temple/reborn").GetComponent<Button>().interactable);
		Type("send reborn ButtonAct_Rebirth");
		Assert.Equal("Not enough dia", TextOf("dlg/title"));
		Type("send dlg ButtonActSelect 1");
		User.DiaNum = 50;
		Type("send reborn ButtonAct_Rebirth");
		Type("send dlgReborn ButtonActSelect 0");
		Assert.Equal(0, User.DiaNum);
		Assert.Equal("charSelect", GameControl.Instance.fsm.ActiveStateName);
	}
}
