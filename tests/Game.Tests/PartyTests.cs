using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// Job 7: the party screen (items, dismissal), the formation and the skill upgrade, on typed input.
public class PartyTests : StartTest
{
	UserData user;
	CharData hero;

	void Town()
	{
		user = DataClass.Instance.userData;
		user.SetMainCharacter("knight", new ObscuredInt[3]);
		hero = user.charData[0];
		user.SetFlag("townIntro", 1); // the first-visit intro already seen
		Type("fsm START");
		Type("wait 0.5");
	}

	ItemData Give(string id)
	{
		ItemData item = new ItemData(ItemOriginalData.dict[id], 0, ItemGradeType.Common);
		user.inventory.Add(item);
		return item;
	}

	CharData Hire(string id)
	{
		CharData member = new CharData(CharOriginalData.dict[id], 0, 0);
		Mercenary.JoinParty(member);
		return member;
	}

	[Fact]
	public void TheCampDrawsItsRosterWhenItsTimeHasPassedAndHiresForGoldUntilThePartyIsFull()
	{
		Town();
		Type("send town TabSelect 2");
		CharData first = user.townData.mercCharData[0];
		int cost = first.GetHireCost().amount;
		Assert.Equal(4, user.townData.mercCharData.Count);
		Assert.Contains("cost: " + cost.ToString("N0"), Type("show mercenary/slot0"));
		Type("send mercenary/slot0 ButtonActSelectThis");
		Assert.Contains("Not enough gold", Type("show dlg"));
		Type("send dlg ButtonActSelect 1");
		Assert.Equal(new[] { hero }, user.charData);

		user.GoldNum = cost + 100000;
		Type("send mercenary/slot0 ButtonActSelectThis");
		Assert.Equal(new[] { hero, first }, user.charData);
		Assert.Equal(100000, user.GoldNum);
		Assert.Contains("lv: " + (first.Level + 1), Type("show topUI/char1"));
		Type("send mercenary/slot0 ButtonActSelectThis");
		Type("send mercenary/slot0 ButtonActSelectThis");
		Type("send mercenary/slot0 ButtonActSelectThis");
		Assert.Equal(4, user.charData.Count);
		Assert.Single(user.townData.mercCharData);
		Assert.Contains("Your party is full.", Screen());

		Type("send town TabSelect 0");
		Type("send town TabSelect 2");
		Assert.Single(user.townData.mercCharData);
		user.townData.nextMercUpdateTime = System.DateTime.Now.ToOADate();
		Type("send town TabSelect 0");
		Type("send town TabSelect 2");
		Assert.Equal(4, user.townData.mercCharData.Count);
	}

	[Fact]
	public void EquippingArmourFromThePartyScreenRaisesTheFinalDefence()
	{
		Town();
		ItemData armour = Give("armor01");
		Type("send town TabSelect 1");
		Type("send town TabSelect 0");
		Assert.Contains("count: 1/10", Type("show shopInventory/inventory/count"));
		Type("send topUI ButtonActParty");
		Assert.Contains("def: " + (int)hero.stat.def + "\n", Screen());

		Type("send partyInfo/inventory/inv0 ButtonActSelectThis");
		Assert.Contains("name: Leather Armour", Type("show itemDetail"));
		Type("send itemDetail ButtonActSelect 4");

		Assert.Same(armour, hero.defItem);
		Assert.Empty(user.inventory);
		string screen = Type("show partyInfo");
		Assert.Contains("def: " + ((int)hero.stat.def + armour.val) + "\n", screen);
		Assert.Contains("bonus: (+" + armour.val + ")", screen);
		Assert.DoesNotContain("itemDetail", Screen());
		Type("send topUI ButtonActParty");
		Assert.Contains("count: 0/10", Type("show shopInventory/inventory/count"));
	}

	[Fact]
	public void ItemsMoveBetweenSlotAndInventoryAndCanBeDroppedOrUsed()
	{
		Town();
		ItemData sword = Give("sword01"), potion = Give("potion01");
		potion.overlapCount = 2;
		hero.CurrentHp = 10;
		Type("send topUI ButtonActParty");

		Type("drag partyInfo/inventory/inv0 partyInfo/atkItem");
		Assert.Same(sword, hero.atkItem);
		Assert.True((int)hero.finalStat.atk > (int)hero.stat.atk + sword.val); // a sword in a swordsman's hand

		Type("send partyInfo/atkItem ButtonActSelectThis");
		Type("send itemDetail ButtonActSelect 6");
		Assert.Null(hero.atkItem);
		Assert.Equal(new[] { potion, sword }, user.inventory);
		Assert.Equal("atk: " + (int)hero.stat.atk, Type("show partyInfo/atk").Trim());

		Type("send partyInfo/inventory/inv1 ButtonActSelectThis");
		Type("send itemDetail ButtonActSelect 5");
		Assert.Contains("message: Throw this item away?", Type("show dlgIcon"));
		Type("send dlgIcon ButtonActSelect 0");
		Assert.Equal(new[] { potion }, user.inventory);

		Type("send partyInfo/inventory/inv0 ButtonActSelectThis");
		Type("send itemDetail ButtonActSelect 7");
		Assert.Equal(10 + (int)hero.finalStat.hp * potion.val / 100, hero.CurrentHp);
		Assert.Equal(1, potion.overlapCount);
	}

	[Fact]
	public void DraggingOneMemberOntoAnotherSwapsTheirPlaces()
	{
		Town();
		CharData archer = Hire("archer");
		Type("fsm TOWER01");
		Type("wait 0.5");
		FloorBelt belt = Object.FindObjectOfType<FloorBelt>();
		Assert.Same(hero, belt.skillSlot[0].charData);
		Type("send topUI ButtonActParty");
		Type("send partyPages TabSelect 1");
		Assert.DoesNotContain("partyInfo", Screen());
		Assert.Equal(1, archer.formationPos);

		Type("drag partyFormation/slot0 partyFormation/slot1");
		Assert.Equal(1, hero.formationPos);
		Assert.Equal(0, archer.formationPos);
		Assert.Equal(new[] { archer, hero }, user.GetFullParty());
		Assert.Same(archer, GameObject.Find("partyFormation/slot0").GetComponent<CharFormationSlot>().charData);
		Assert.Same(archer, belt.skillSlot[0].charData);
		Assert.Same(hero, belt.skillSlot[1].charData);

		Assert.Contains("no active object partyFormation/slot9", Type("drag partyFormation/slot1 partyFormation/slot9"));
		Type("drag partyFormation/slot1 partyFormation/slot3");
		Assert.Equal(3, hero.formationPos);
		Assert.Same(hero, GameObject.Find("partyFormation/slot3").GetComponent<CharFormationSlot>().charData);
	}

	[Fact]
	public void ASkillUpgradeIsPaidWithGoldAndRefusedWhenShort()
	{
		Town();
		DCCost cost = DataClass.Instance.appData.GetSkillUpgradeCost(0);
		hero.SkillExp = 1000;
		user.GoldNum = cost.amount - 1;
		Type("send topUI ButtonActParty");
		Type("send partyInfo/char/skill ButtonAct_Self");

		Type("send skillDesc ButtonActUpgrade");
		Assert.Equal(0, hero.SkillLevel);
		Assert.Equal(cost.amount - 1, user.GoldNum);
		Assert.Contains("Not enough gold", Type("show dlg"));
		Type("send dlg ButtonActSelect 1");

		user.GoldNum = cost.amount + 5;
		Type("send skillDesc ButtonActUpgrade");
		Assert.Equal(1, hero.SkillLevel);
		Assert.Equal(0, hero.SkillExp);
		Assert.Equal(5, user.GoldNum);
		Assert.Contains("(2 Lv)", Type("show skillDesc"));
		Assert.Contains("lv: 2", Type("show partyInfo/char/skill")); // the party screen behind shows it too

		user.GoldNum = 100000;
		Type("send skillDesc ButtonActUpgrade");
		Assert.Equal(1, hero.SkillLevel); // the experience is not full again yet
	}

	[Fact]
	public void ADismissedMemberGoesToTheWaitingRoomOrToTheGuildWhenItIsFull()
	{
		Town();
		CharData archer = Hire("archer");
		Type("send topUI ButtonActParty");
		Type("send partyInfo ButtonActNext");
		Assert.Contains("page: 2/2", Type("show partyInfo/page"));
		Type("send partyInfo ButtonActFireChar");
		Assert.Contains("Send this member to the waiting room?", Type("show dlgIcon"));
		Type("send dlgIcon ButtonActSelect 0");
		Assert.Equal(new[] { archer }, user.townData.mercWaitCharData);
		Assert.Equal(new[] { hero }, user.charData);
		Assert.Contains("The member went back to the mercenary guild.", Type("show dlgNoTitle"));
		Type("send dlgNoTitle ButtonActSelect 0");
		Type("send town TabSelect 2");
		Type("send camp TabSelect 1");
		string room = Type("show mercenaryWaitRoom");
		Assert.Contains("capacity: 1/3", room);
		Assert.Contains("name: Archer", room);
		Type("send mercenaryWaitRoom/slot0 ButtonActSelectThis");
		Assert.Equal(new[] { hero, archer }, user.charData);
		Assert.Empty(user.townData.mercWaitCharData);

		while (user.townData.mercWaitCharData.Count < user.townData.GetMercWaitRoomCapacity())
			user.townData.mercWaitCharData.Add(new CharData(CharOriginalData.dict["archer"], 0, 0));
		Type("send partyInfo ButtonActNext");
		Type("send partyInfo ButtonActFireChar");
		Assert.Contains("The waiting room is full.", Type("show dlgIcon"));
		Type("send dlgIcon ButtonActSelect 0");
		Assert.Same(archer, user.townData.mercCharData[0]);
		Assert.Equal(new[] { hero }, user.charData);
	}
}
