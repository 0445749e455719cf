using UnityEngine;
using UnityEngine.UI;

public class SkillPassiveDesc : DCAnimateClose
{
	public DCTab				skillTypeTab;
	
	public SkillPassiveSimpleSlot		skillSlot;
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
		
		if (charData.stat.skillPassive == SkillType.None)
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
		
		string skillName = Localization.Get(SkillOriginalData.dict[charData.stat.skillPassive].fullName);
		
		skillNameText.text = string.Format("{0} <color=yellow>({1} {2})</color>", skillName, charData.SkillPassiveLevel + 1, Localization.Get("level"));
		
		descText.text = Localization.Get(SkillOriginalData.dict[charData.stat.skillPassive].desc);

		UpdateSkillOptionDesc(0);
		
		if (charData.SkillPassiveLevel >= 999)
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
	
	private void	UpdateNextLevelDesc()
	{
		upgradeCost.Cost = DataClass.Instance.appData.GetSkillUpgradeCost(charData.SkillPassiveLevel);
	}
	
	private void	UpdateSkillOptionDesc(int next)
	{
		SkillOriginalData data = SkillOriginalData.dict[charData.stat.skillPassive];
		
		for (int i = 0; i < data.skillOptionList.Length; i++)
		{
			string effectString = data.skillOptionList[i].GetEffectString(charData.SkillPassiveLevel);
			if (!string.IsNullOrEmpty(effectString))
			{
				Transform trans = Instantiate(skillOptionPrefab) as Transform;
				trans.SetParent(skillOptionParent[next]);
				trans.localScale = Vector3.one;
				Text t = trans.FindChild("Text").GetComponent<Text>();
				
				t.text = data.skillOptionList[i].GetEffectString(charData.SkillPassiveLevel + next);
			}
		}
	}
}
