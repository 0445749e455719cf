/*
 * Shows a read-only popup for a character's base data. It selects tab 1 when the base stats have
 * no active skill. Otherwise it selects tab 0 and fills in the icon slot, the localized name and
 * the description, with no level or upgrade information.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillOriginalDesc : MonoBehaviour
{
	public DCTab				skillTypeTab;
	
	public SkillOriginalSimpleSlot		skillSlot;
	public Text					skillNameText;
	public Text					descText;

	private CharOriginalData charData;

	public void Init(CharOriginalData data)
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
		
		// This lookup requires SkillOriginalData.dict to hold an entry for every skill other than
		// None.
		string skillName = Localization.Get(SkillOriginalData.dict[charData.stat.skill].fullName);
		
		skillNameText.text = skillName;
		
		descText.text = Localization.Get(SkillOriginalData.dict[charData.stat.skill].desc);
	}
}
