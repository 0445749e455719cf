using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class BattleTests : StartTest
{
	PlayMakerFSM Fsm { get { return GameControl.Instance.fsm; } }
	UserData User { get { return DataClass.Instance.userData; } }
	GameData Game { get { return DataClass.Instance.gameData; } }

	void StartInTown()
	{
		User.SetMainCharacter("knight", new ObscuredInt[3]);
		foreach (string tip in new[] { "townIntro", "tipAttack1", "tipAttack2", "tipPortal", "tipStair", "tipBoss", "tipDevilKing" }) User.SetFlag(tip, 1);
		Type("fsm START");
		Type("wait 0.5");
		Assert.Equal("town", Fsm.ActiveStateName);
	}

	// the first floor of tower01 with a mob of the given kind on the tile next to the player, both tiles tapped
	void WalkIntoMob(string mobId, FloorTileType type = FloorTileType.Mob)
	{
		Type("fsm TOWER01");
		Type("wait 0.5");
		Assert.Equal("tower", Fsm.ActiveStateName);
		FloorTileData tile = User.GetTowerDataPlayerPos().tileData[19];
		tile.tileType = type;
		tile.mobID = mobId;
		tile.mobNum = 1;
		Type("send floor-tower01 Refresh");
		Type("send tile19 SelectSlot");
		Type("send tile19 SelectSlot");
	}

	[Fact]
	public void ABattleWonByTapsGivesItsRewardsAndLeadsBackToTheFloor()
	{
		StartInTown();
		User.charData[0].exp = (int)DataClass.Instance.appData.reqExpAtLevel.Evaluate(0); // the next exp raises the leader's level
		AnimationCurve ten = AnimationCurve.Linear(0f, 10f, 1f, 10f);
		DataClass.Instance.appData.mobRewardGoldPerLevel = new RangeCurve { minRange = ten, maxRange = ten };
		WalkIntoMob("goblin");
		Assert.Equal("battle", Fsm.ActiveStateName);
		Assert.Contains("mob0", Screen());
		Assert.Contains("tapTip", Screen());
		int gold = User.GoldNum;

		for (int i = 0; i < 60 && Fsm.ActiveStateName == "battle"; i++) {
			Type("send mob0 BeAttack");
			Type("wait 0.3");
		}
		Assert.Equal("battleWin", Fsm.ActiveStateName);
		Assert.Equal(gold + 10, User.GoldNum);
		Assert.Equal(1, (int)User.gameRecord.totalKillNum0);
		Assert.Contains("exp: EXP", Screen());
		Assert.Contains("label: Level up!", Type("show levelUp"));
		Assert.DoesNotContain("tapTip", Screen());
		Type("wait 2");
		Assert.Equal("tower", Fsm.ActiveStateName);
		Assert.Equal(FloorTileType.Empty, User.GetTowerDataPlayerPos().tileData[19].tileType);
		Assert.Equal(19, (int)User.GetTowerDataPlayerPos().playerPos);
	}

	[Fact]
	public void ABossBattleIsLostByTimeAndLeavesTheBossOnTheFloor()
	{
		StartInTown();
		User.charData[0].stat.atk = 1;
		WalkIntoMob("orcLord", FloorTileType.Boss);
		Assert.Equal("bossIntro", Fsm.ActiveStateName);
		Assert.Contains("title: A wandering boss appears: ", Screen());
		for (int i = 0; i < 3; i++) Type("send bossBattleStart ButtonActNext");
		Assert.Equal("battle", Fsm.ActiveStateName);
		Assert.DoesNotContain("bossBattleStart", Screen());
		Assert.Contains("time: 20", Screen());

		Type("wait 10");
		Assert.Contains("time: 10", Screen());
		Type("wait 10.2");
		Assert.Equal("timeOver", Fsm.ActiveStateName);
		Type("wait 2");
		Assert.Equal("tower", Fsm.ActiveStateName);
		Assert.Equal(FloorTileType.Boss, User.GetTowerDataPlayerPos().tileData[19].tileType);
		Assert.Equal(18, (int)User.GetTowerDataPlayerPos().playerPos);
	}

	[Fact]
	public void AnInterviewWonGivesTheJobWhoseSalaryIsPaidOncePerPeriod()
	{
		StartInTown();
		User.charData[0].stat.atk = 40;
		User.charData[0].CurrentHp = 100;
		Type("fsm JOB");
		Assert.Contains("job0: Town Guard", Screen());
		int gold = User.GoldNum;
		Type("send job ButtonAct_Interview 0");
		Type("wait 0.3");
		Assert.Equal("interview", Fsm.ActiveStateName);
		Assert.Equal(gold - 100, User.GoldNum);
		Assert.Contains("currentInterviewName: Town Guard", Screen());
		for (int i = 0; i < 60 && Fsm.ActiveStateName == "interview"; i++) {
			Type("send mob0 BeAttack");
			Type("wait 0.3");
		}
		Assert.Equal("jobGet", Fsm.ActiveStateName);
		Assert.Equal("guard", User.currentJob);
		Assert.Equal(100, User.charData[0].CurrentHp);

		Type("wait 3");
		Assert.Equal("town", Fsm.ActiveStateName);
		Assert.Equal(gold - 100 + 50, User.GoldNum);
		Type("wait 3");
		Assert.Equal(gold - 100 + 50, User.GoldNum);
		User.nexSalaryTime = System.DateTime.Now.ToOADate();
		Type("wait 3");
		Assert.Equal(gold - 100 + 100, User.GoldNum);

		Type("send topUI ButtonActParty");
		Type("send partyPages TabSelect 2");
		Assert.Contains("job: <color=yellow>Job : Town Guard </color>", Screen());
	}

	// one player hit of 90 (atk 90 against def 0) on a goblin of 10000 hp: the hp it takes
	int Hit(AttackEffect ae, AttackType type = AttackType.Normal)
	{
		ae.attackType = type;
		int before = ae.mobData.CurrentHp;
		GameControl.Instance.AttackHit(ae);
		return before - ae.mobData.CurrentHp;
	}

	[Fact]
	public void DamageIsBlockedCriticalEvadedAtMostFourTimesInFiveAndRaisedBySkills()
	{
		StartInTown();
		WalkIntoMob("goblin");
		AttackEffect ae = Object.Instantiate(Resources.Load<GameObject>("attakEffect-sword")).GetComponent<AttackEffect>();
		ae.partySlot = Game.partyTeam.partySlot[0];
		ae.mobSlot = Game.mobTeam.mobSlot[0];
		CharData hero = ae.charData = ae.partySlot.charData;
		MobData mob = ae.mobData = ae.mobSlot.mobData;
		hero.finalStat.atk = 90;
		hero.finalStat.hitRatio = 1000;
		hero.finalStat.criRatio = 0;
		mob.stat.def = 0;
		mob.stat.con = 10;
		mob.stat.hp = 10000;
		mob.CurrentHp = 10000;

		mob.stat.blockFactor = 100;
		Assert.Equal(30, Hit(ae));
		mob.stat.blockFactor = 0;
		Assert.Equal(90, Hit(ae));
		hero.finalStat.criRatio = 100;
		Assert.Equal(270, Hit(ae));
		hero.finalStat.criDamage = 50;
		Assert.Equal(405, Hit(ae));
		hero.finalStat.criRatio = 0;
		Assert.Equal(SkillType.PowerStrike, hero.stat.skill);
		Assert.Equal(135, Hit(ae, AttackType.Skill));

		SkillOriginalData.dict[SkillType.GoldSense].skillOptionList = new[] { new SkillOption { skillType = SKillEffect.AttHill, ratio = 10f } };
		hero.stat.skillPassive = SkillType.GoldSense;
		hero.CurrentHp = 1;
		Assert.Equal(90, Hit(ae));
		Assert.Equal(10, hero.CurrentHp);

		hero.finalStat.hitRatio = 0;
		mob.stat.avoidFactor = 100;
		int hits = 0;
		for (int i = 0; i < 200; i++) {
			if (Hit(ae) > 0) hits++;
		}
		Assert.InRange(hits, 10, 90);
	}

	[Fact]
	public void AFallenMemberIsRevivedForDiaOrLeavesThePartyForTheTown()
	{
		StartInTown();
		CharData archer = new CharData(CharOriginalData.dict["archer"], 0, 0) { formationPos = 1 };
		User.charData.Add(archer);
		User.DiaNum = 10;
		WalkIntoMob("goblinChief");
		Game.currentMobSwarm[0].stat.hp = 10000;
		Game.currentMobSwarm[0].CurrentHp = 10000;

		archer.CurrentHp = 0;
		Type("wait 0.2");
		Assert.Contains("message: Revive Archer right away?", Type("show dlgQuickResurrect"));
		Type("send dlgQuickResurrect ButtonActSelect 0");
		Assert.Equal(9, User.DiaNum);
		Assert.Equal((int)archer.finalStat.hp, archer.CurrentHp);

		archer.CurrentHp = 0;
		Type("wait 0.2");
		Type("send dlgQuickResurrect ButtonActSelect 1");
		Assert.Equal("battle", Fsm.ActiveStateName);
		Assert.Single(User.charData);
		Assert.Same(archer, User.townData.mercCharData[0]);
		Assert.Equal((int)archer.finalStat.hp, archer.CurrentHp);
		Assert.DoesNotContain("party1", Screen());
	}
}
