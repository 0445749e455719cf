using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CreditTests : StartTest
{
	UserData User { get { return DataClass.Instance.userData; } }

	void StartInTown()
	{
		User.SetMainCharacter("knight", new ObscuredInt[3]);
		User.SetFlag("townIntro", (int)DCUserFlag.WorldIntroEnd);
		Type("fsm START");
		Type("wait 0.5");
		GameObjectProvider.Instance.StartupObject("topUI");
	}

	// opened as the top bar and the not-enough-credit dialogue open it
	void OpenCredit()
	{
		StartInTown();
		GameObjectProvider.Instance.StartupObject("credit");
		Type("wait 0.1");
	}

	static string TextOf(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

	[Fact]
	public void DiaPackGoesThroughBillingUnpaidGrantsNothingPaidGrantsDiaAndBonus()
	{
		OpenCredit();
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("500", TextOf("credit/dia1/dia"));
		Assert.Equal("+10%", TextOf("credit/dia1/bonus"));
		Assert.Equal("8.99", TextOf("credit/dia1/buy/price"));
		BillingManager.isInited = true;

		Type("send credit/dia1 ButtonAct");
		Type("wait 0.1");
		Assert.Equal(0, User.DiaNum);

		PurchaseHandler.TestPay("dia_550");
		Type("send credit/dia1 ButtonAct");
		Type("wait 0.1");
		Assert.Equal(550, User.DiaNum);

		Type("key Escape");
		Assert.False(GameObjectProvider.Instance.GetObject("credit").activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void WithoutTheStoreNothingIsBoughtAndAPendingPurchaseIsRetriedByConsuming()
	{
		OpenCredit();
		Type("send credit/dia0 ButtonAct");
		Type("wait 0.1");
		Assert.Equal("Billing manager Error", AndroidMessage.last.title);
		Assert.Equal(0, User.DiaNum);

		BillingManager.isInited = true;
		DiaItemData pack = DataClass.Instance.appData.diaItemData[0];
		pack.state = -1;
		GameObject.Find("credit").GetComponent<CreditBuy>().diaSlot[0].Init(pack);
		Assert.NotNull(GameObject.Find("credit/dia0/retry"));
		Type("send credit/dia0 ButtonAct");
		Type("wait 0.1");
		Assert.Equal(0, User.DiaNum);
		Assert.NotNull(GameObject.Find("credit/dia0/retry"));

		PurchaseHandler.TestPay("dia_100");
		Type("send credit/dia0 ButtonAct");
		Type("wait 0.1");
		Assert.Equal(100, User.DiaNum);
		Assert.Null(GameObject.Find("credit/dia0/retry"));
		Assert.NotNull(GameObject.Find("credit/dia0/buy"));
	}

	[Fact]
	public void DiaTurnsIntoGoldOnlyWhenThereIsEnough()
	{
		OpenCredit();
		long gold = User.GoldNum;
		Type("send credit/gold0 ButtonAct");
		Assert.Equal(gold, User.GoldNum);
		Assert.NotNull(GameObject.Find("dlg"));

		User.DiaNum = 15;
		Type("send credit/gold0 ButtonAct");
		Assert.Equal(gold + 1000, User.GoldNum);
		Assert.Equal(5, User.DiaNum);
	}

	[Fact]
	public void FreeDiaByAdIsPaidOnceThenWaitsForTheTimer()
	{
		OpenCredit();
		Assert.Equal("2", TextOf("credit/freeDia/reward/amount"));
		Assert.Equal(TimerState.Complete, ADFreeDiaTimer.Instance.state);
		Assert.NotNull(GameObject.Find("credit/freeDia/getButton"));

		Type("send credit/freeDia ButtonAct_FreeDiaGet");
		Assert.Contains("message: Watch an ad to get free dia?", Type("show dlgAdView"));
		Type("send dlgAdView ButtonActSelect 0");
		Type("wait 0.1");
		Assert.Equal(2, User.DiaNum);
		Assert.Equal(TimerState.Updated, ADFreeDiaTimer.Instance.state);
		Assert.Null(GameObject.Find("credit/freeDia/getButton"));
		Assert.StartsWith("59:", TextOf("credit/freeDia/gauge/leftTime"));

		Type("send GameControl PlayerGetFreeDia");
		Type("wait 1");
		Assert.Equal(2, User.DiaNum);
		Assert.Equal(TimerState.Updated, ADFreeDiaTimer.Instance.state);
	}

	[Fact]
	public void AFailedAdGivesNoDiaAndRetriesInFiveMinutes()
	{
		OpenCredit();
		UnityAdsHelper.TestSetAd(true, false);
		Type("wait 0.1");
		Type("send credit/freeDia ButtonAct_FreeDiaGet");
		Type("send dlgAdView ButtonActSelect 0");
		Type("wait 0.6");
		Assert.Equal(0, User.DiaNum);
		Assert.InRange(ADFreeDiaTimer.Instance.GetLeftTime().TotalMinutes, 4.9, 5);
	}

	[Fact]
	public void PowerupAdWatchedRaisesThePowerShownOnTheFloorAndIsOfferedOnce()
	{
		StartInTown();
		Type("fsm TOWER01");
		Type("wait 0.5");
		Assert.Contains("desc: Attack power 30%", Type("show powerupAD"));
		Type("send powerupAD ButtonAct_Powerup");
		Type("wait 0.1");
		Assert.Equal(0.3f, GameControl.GetPowerup());
		Assert.Null(GameObject.Find("powerupAD"));
		Assert.Contains("Attack power 30%", Type("show currentFloor"));

		LeaveTheTowerAndEnterAgain();
		Assert.Null(GameObject.Find("powerupAD"));
	}

	// the tower's first tip closed, back to town and into the tower again; what it printed
	string LeaveTheTowerAndEnterAgain()
	{
		return Type("send tipAttack1 ButtonAct_Close") + Type("fsm TOWN") + Type("wait 0.5") + Type("fsm TOWER01") + Type("wait 0.5");
	}

	[Fact]
	public void PowerupAdHidesWithoutAnAdAndAFailedAdLetsItBeOfferedAgain()
	{
		StartInTown();
		UnityAdsHelper.TestSetAd(true, false);
		Type("fsm TOWER01");
		Type("wait 0.5");
		Type("send powerupAD ButtonAct_Powerup");
		Type("wait 0.1");
		Assert.Equal(0f, GameControl.GetPowerup());
		Assert.False(GameControl.UnityRead);

		UnityAdsHelper.TestSetAd(false, false);
		string offered = LeaveTheTowerAndEnterAgain();
		Assert.Contains("PowerupAD_Off", offered);
		Assert.Null(GameObject.Find("powerupAD"));
	}

	[Fact]
	public void FoodAdFillsTheFoodOnceItRanOut()
	{
		StartInTown();
		foreach (string tip in new[] { "tipAttack1", "tipAttack2", "tipStair", "tipHungry1", "tipPortal" }) User.SetFlag(tip, 1);
		User.FoodNum = 1;
		Type("fsm TOWER01");
		Type("wait 0.5");
		Assert.Null(GameObject.Find("topUI/food/foodAd"));
		TowerData tower = User.GetTowerDataPlayerPos();
		tower.tileData[19].tileType = FloorTileType.UpStair;
		Type("send floor-tower01 Refresh");
		Type("send tile19 SelectSlot");
		Type("send tile19 SelectSlot");
		Type("send dlgPortal ButtonActSelect 0");
		Type("wait 0.5");
		Assert.Equal(0, User.FoodNum);
		Type("fsm TOWN");
		Type("wait 0.5");
		Assert.Equal("town", GameControl.Instance.fsm.ActiveStateName);
		Assert.NotNull(GameObject.Find("topUI/food/foodAd")); // still offered after the way back to town
		Type("send topUI/food ButtonAct_FoodAd");
		Type("send dlg ButtonActSelect 0");
		Type("wait 0.1");
		Assert.Equal(500, User.FoodNum);
		Assert.Null(GameObject.Find("topUI/food/foodAd"));
	}

	[Fact]
	public void AfterSignInTheAchievementsMirrorGooglePlayAndAnUnlockIsReported()
	{
		StartInTown();
		GPAchievement onGooglePlay = new GPAchievement { id = "reborn", currentSteps = 1, totalSteps = 2, state = GPAchievementState.STATE_REVEALED };
		GooglePlayManager.instance.Achievements.Add(onGooglePlay);
		Type("send saveLoadShortcut ButtonActSaveLoad");
		Type("send dlg ButtonActSelect 0");
		Type("wait 0.1");
		DCAchievementEntity reborn = DCAchievementManager.Instance.GetAchieveEntityByName("reborn");
		Assert.Equal(2, reborn.goalStep);
		Assert.False(reborn.isComplete);

		Assert.Contains("Google Play: achievement unlocked reborn", Type("fsm REBIRTH"));
		Assert.Equal(2, reborn.currentStep);
		Assert.True(reborn.isComplete);
		Assert.Equal(GPAchievementState.STATE_UNLOCKED, onGooglePlay.state);
		Assert.Equal(2, onGooglePlay.currentSteps);
	}

	[Fact]
	public void SignedOutNothingIsLoadedOrSentRanksAnswerNoneAndTheTownShowsTheRatePopOnceAfterAMinute()
	{
		StartInTown();
		bool? loaded = null;
		int rank = 0;
		new GPLoadAchievement(ok => loaded = ok).AchievementLoad();
		GPRankHandler.NewGPRankHandler(1, 0, (type, window, r) => rank = r).GetRank();
		Type("wait 0.1");
		Assert.False(loaded);
		Assert.Equal(-1, rank);
		Assert.Null(GameObject.Find("rankHandle"));
		Type("send town TabSelect 1");
		Assert.DoesNotContain("unlocked", Type("send invest ButtonAct_Invest"));
		Assert.True(DCAchievementManager.Instance.GetAchieveEntityByName("investTemple").isComplete);
		Assert.Empty(GooglePlayManager.instance.Achievements);
		Assert.Null(AndroidMessage.last);

		Type("wait 60");
		Assert.Contains("[Rate]", ReturnToTown());
		Assert.DoesNotContain("[Rate]", ReturnToTown());
	}

	// the job board left at once: the town state entered again
	string ReturnToTown()
	{
		return Type("fsm JOB") + Type("fsm BACK") + Type("wait 0.5");
	}

	[Fact]
	public void APermissionRequestIsAnsweredByMessagesToTheManager()
	{
		PermissionPlugin.AndroidPermission[] storage = { PermissionPlugin.AndroidPermission.WRITE_EXTERNAL_STORAGE };
		PermissionManager manager = PermissionManager.Instance;
		bool? granted = null, answered = null;
		manager.OnCheckPermissions.OnAction += ok => granted = ok;
		manager.OnRequestPermissions.OnAction += ok => answered = ok;
		manager.CheckPermissions(storage);
		Type("wait 0.1");
		Assert.False(granted);

		manager.RequestPermissions(storage);
		Type("wait 0.1");
		Assert.True(answered);
		manager.CheckPermissions(storage);
		Type("wait 0.1");
		Assert.True(granted);
		Assert.Contains("hi_by Unity", Type("send PermissionManager SendTestMessage hi") + Type("wait 0.1"));
	}

	[Fact]
	public void ASocialStateOfAGraphCallsTheSocialManagerByName()
	{
		GameObject go = new GameObject("social");
		go.SetActive(false);
		PlayMakerFSM graph = go.AddComponent<PlayMakerFSM>();
		HutongGames.PlayMaker.Actions.PMSocialManager rate = new HutongGames.PlayMaker.Actions.PMSocialManager { methodName = "RatePop", parameters = new HutongGames.PlayMaker.FsmVar[0] };
		graph.startState = "rate";
		graph.states = new[] { new HutongGames.PlayMaker.FsmStateData { name = "rate", actions = new HutongGames.PlayMaker.FsmStateAction[] { rate } } };
		go.SetActive(true);
		Type("wait 0.1");
		Assert.Equal("Rate", AndroidMessage.last.title);
	}
}
