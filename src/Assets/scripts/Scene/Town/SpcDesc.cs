/*
 * Shows a popup for a character's spc, an ItemType held in stat.spc. Init selects tab 1 when the
 * spc is none. Otherwise it shows the localized name, the one-based level, and a description built
 * from GetSpcBonus. The description uses a defense template for armor and an attack template for
 * everything else. Below level 999 it also shows the next bonus and the upgrade cost. Upgrading
 * checks reqExpAtSpcLevel, pays the cost, raises the level, resets exp, recomputes final stats,
 * reruns Init and refreshes "partyInfo".
 */
using UnityEngine;
using UnityEngine.UI;

public class SpcDesc : DCAnimateClose
{
	public DCTab				spcTypeTab;
	
	public SpcSimpleSlot		spcSlot;
	public Text					spcNameText;
	public Text					descText;

	public DCTab				nextLevelTab;
	public Text					nextDescText;
	public DCCostControl		upgradeCost;
	
	private CharData			charData;

	void OnEnable()
	{
		DCUtility.soundPopAtOrigin("pop", false);
	}

	public void Init(CharData data)
	{
		charData = data;

		if (charData.stat.spc == ItemType.none)
		{
			spcTypeTab.TabSelect(1);
		}
		else
		{
			spcTypeTab.TabSelect(0);
			UpdateSlot();
		}
	}

	private void	UpdateSlot()
	{
		spcSlot.Init(charData);
		
		// The localization key is the enum name in lower case, so ItemType.armor becomes "armor".
		string spcName = Localization.Get(charData.stat.spc.ToString().ToLower());
		
		spcNameText.text = string.Format("{0} <color=yellow>({1} {2})</color>", spcName, charData.SpcLevel + 1, Localization.Get("level"));

		float upgradeValue = DataClass.Instance.appData.GetSpcBonus(charData.SpcLevel);
		// Armor uses the defense template, and every other spc type falls to the attack template.
		switch(charData.stat.spc)
		{
			case ItemType.armor:
				descText.text = string.Format(Localization.Get("spcDetailDef"), spcName, upgradeValue);
				break;

			default:
				descText.text = string.Format(Localization.Get("spcDetailAtk"), spcName, upgradeValue);
				break;
		}

		if (charData.spcLevel >= 999)
		{
			nextLevelTab.TabSelect(1);
		}
		else
		{
			nextLevelTab.TabSelect(0);
			UpdateNextLevelDesc();
		}
	}

	public void	ButtonActUpgrade()
	{
		AppData ad = DataClass.Instance.appData;
		// The curve value is truncated to int. If exp falls short, the button does nothing.
		if (charData.SpcExp < (int)ad.reqExpAtSpcLevel.Evaluate(charData.SpcLevel))
			return;
		DCCost cost = ad.GetSpcUpgradeCost(charData.SpcLevel);
		if (!DataClass.Instance.userData.ConsumeCost(cost))
		{
			NotEnoughCredit.PopNotEnoughDig(cost);
			return;
		}
		DCUtility.soundPopAtOrigin("statUp");
		charData.SpcLevel++;
		charData.SpcExp = 0;
		// Final stats are recomputed so that the new spc bonus applies beyond this popup.
		charData.UpdateFinalStat();
		Init(charData);
		GameObjectProvider.Instance.GetObject("partyInfo").SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
	}

	private void	UpdateNextLevelDesc()
	{
		switch(charData.stat.spc)
		{
			case ItemType.armor:
				// The next level's bonus is shown as a multiplier. For example, a bonus of 1.2 at
				// the next level renders as the localized "DEF" followed by "x 1.2", with 1.2 in
				// yellow.
				nextDescText.text = string.Format("{0} x <color=yellow>{1}</color>", Localization.Get("DEF"), DataClass.Instance.appData.GetSpcBonus(charData.SpcLevel + 1));
				break;
				
			default:
				nextDescText.text = string.Format("{0} x <color=yellow>{1}</color>", Localization.Get("ATK"), DataClass.Instance.appData.GetSpcBonus(charData.SpcLevel + 1));
				break;
		}

		upgradeCost.Cost = DataClass.Instance.appData.GetSpcUpgradeCost(charData.spcLevel);
	}
}
