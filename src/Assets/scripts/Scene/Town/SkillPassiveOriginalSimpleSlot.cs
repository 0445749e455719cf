/*
 * Shows a base character's passive skill icon, or the "none" sprite when there is no passive
 * skill. Pressing it opens a SkillPassiveOriginalDesc popup for the same data.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillPassiveOriginalSimpleSlot : MonoBehaviour
{
	public Image			skillImage;
	public Text				skillLevelText;

	[HideInNormalInspector]
	public CharOriginalData	charData;
	
	public void Init(CharOriginalData data)
	{
		charData = data;
		
		UpdateSlot();
	}
	
	private void	UpdateSlot()
	{
		skillImage.sprite = charData.stat.skillPassive == SkillType.None ? SpriteProvider.Instance.GetSprite("none") : SkillOriginalData.dict[charData.stat.skillPassive].iconSprite;
		
		if (skillLevelText != null)
		{
			// The label is fixed at "1" because base data stores no level, and levels are shown
			// one-based.
			skillLevelText.text = charData.stat.skillPassive == SkillType.None ? string.Empty : "1";
		}
	}
	
	public void ButtonAct_Self()
	{
		GameObject obj = GameObjectProvider.Instance.InstancePrefab("skillPassiveOriginalDesc", null, "UIAnchor");
		SkillPassiveOriginalDesc prefab = obj.GetComponent<SkillPassiveOriginalDesc>();
		
		prefab.Init(charData);
	}
}
