/*
 * Shows a popup describing one character's active skill. Init selects tab 1 when the character has
 * no skill. Otherwise it selects tab 0 and fills in the slot, the name with its one-based level,
 * the description, and the option lines for the current level. Below level 999 it also shows the
 * upgrade cost and the next level's option lines. ButtonActUpgrade checks experience against the
 * curve, pays the cost, raises the level, destroys the option rows and reruns Init, then asks
 * "partyInfo" to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillDesc : DCAnimateClose
{
	public DCTab				skillTypeTab;
	
	public SkillSimpleSlot		skillSlot;
	public Text					skillNameText;
	public Text					descText;
	
	public DCTab				nextLevelTab;
	public DCCostControl		upgradeCost;

	public Transform[]			skillOptionParent;
	public Transform			skillOptionPrefab;

	private CharData			charData;

	void OnEnable()
	{
		DCUtility.soundPopAtOrigin("pop", false);
	}

	public void Init(CharData data)
	{
		charData = data;
		
		if (charData.stat.skill == SkillType.None)
		{
			skillTypeTab.TabSelect(1);
		}
		else
		{
			skillTypeTab.TabSelect(0);
			UpdateSlot();
		}
	}
	
	private void	UpdateSlot()
	{
		skillSlot.Init(charData);

		string skillName = Localization.Get(SkillOriginalData.dict[charData.stat.skill].fullName);

		// For example, a SkillLevel of 2 renders as the name followed by "(3 level)" in yellow
		// rich text, with "level" localized.
		skillNameText.text = string.Format("{0} <color=yellow>({1} {2})</color>", skillName, charData.SkillLevel + 1, Localization.Get("level"));
		
		descText.text = Localization.Get(SkillOriginalData.dict[charData.stat.skill].desc);

		// Option rows for the current level go under skillOptionParent[0], and rows for the next
		// level go under index 1.
		UpdateSkillOptionDesc(0);

		// A level of 999 or more counts as maxed, so no cost or next-level options are shown.
		if (charData.SkillLevel >= 999)
		{
			nextLevelTab.TabSelect(1);
		}
		else
		{
			nextLevelTab.TabSelect(0);
			UpdateNextLevelDesc();
			UpdateSkillOptionDesc(1);
		}
	}

	public void	ButtonActUpgrade()
	{
		AppData ad = DataClass.Instance.appData;
		// The curve is evaluated at the current level and truncated to int. For example, a curve
		// value of 149.7 means 149 exp is enough.
		if (charData.SkillExp < (int)ad.reqExpAtSkillLevel.Evaluate(charData.SkillLevel))
			return;
		DCCost cost = ad.GetSkillUpgradeCost(charData.SkillLevel);
		// If payment fails, the level and exp are left untouched.
		if (!DataClass.Instance.userData.ConsumeCost(cost))
		{
			NotEnoughCredit.PopNotEnoughDig(cost);
			return;
		}
		DCUtility.soundPopAtOrigin("statUp");
		charData.SkillLevel++;
		// Exp resets to zero, and any surplus is dropped.
		charData.SkillExp = 0;
		// The existing rows are destroyed before Init rebuilds them, because UpdateSkillOptionDesc
		// only appends rows.
		foreach (Transform parent in skillOptionParent)
			foreach (Transform child in parent)
				Destroy(child.gameObject);
		Init(charData);
		// The result of GetObject is used without a null check, so a "partyInfo" object must exist
		// at this point.
		GameObjectProvider.Instance.GetObject("partyInfo").SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
	}

	private void	UpdateNextLevelDesc()
	{
		upgradeCost.Cost = DataClass.Instance.appData.GetSkillUpgradeCost(charData.SkillLevel);
	}

	private void	UpdateSkillOptionDesc(int next)
	{
		SkillOriginalData data = SkillOriginalData.dict[charData.stat.skill];

		for (int i = 0; i < data.skillOptionList.Length; i++)
		{
			// An option whose text is null or empty at this level gets no row.
			string effectString = data.skillOptionList[i].GetEffectString(charData.SkillLevel + next);
			if (!string.IsNullOrEmpty(effectString))
			{
				// Resetting localScale after reparenting keeps each row at unit scale under its UI
				// parent.
				Transform trans = Instantiate(skillOptionPrefab);
				trans.SetParent(skillOptionParent[next]);
				trans.localScale = Vector3.one;
				Text t = trans.FindChild("Text").GetComponent<Text>();

				t.text = data.skillOptionList[i].GetEffectString(charData.SkillLevel + next);
			}
		}
	}
}
