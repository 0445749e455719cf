/*
 * Shows a read-only popup for a base character's passive skill. It selects tab 1 when there is
 * none. Otherwise it selects tab 0 and fills in the icon slot, the localized name and the
 * description, with no level or upgrade information.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillPassiveOriginalDesc : MonoBehaviour
{
	public DCTab				skillTypeTab;
	
	public SkillPassiveOriginalSimpleSlot		skillSlot;
	public Text					skillNameText;
	public Text					descText;

	private CharOriginalData charData;

	public void Init(CharOriginalData data)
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
		
		// This lookup requires a dict entry for every passive skill other than None.
		string skillName = Localization.Get(SkillOriginalData.dict[charData.stat.skillPassive].fullName);
		
		skillNameText.text = skillName;
		
		descText.text = Localization.Get(SkillOriginalData.dict[charData.stat.skillPassive].desc);
	}
}
