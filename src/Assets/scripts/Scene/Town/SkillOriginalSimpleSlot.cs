/*
 * Shows a base character's active skill icon, or the "none" sprite when there is no skill.
 * Pressing it opens a SkillOriginalDesc popup for the same data.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillOriginalSimpleSlot : MonoBehaviour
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
		skillImage.sprite = charData.stat.skill == SkillType.None ? SpriteProvider.Instance.GetSprite("none") : SkillOriginalData.dict[charData.stat.skill].iconSprite;

		if (skillLevelText != null)
		{
			// The label is fixed at "1" because base data stores no level, and levels are shown
			// one-based.
			skillLevelText.text = charData.stat.skill == SkillType.None ? string.Empty : "1";
		}
	}

	public void ButtonAct_Self()
	{
		GameObject obj = GameObjectProvider.Instance.InstancePrefab("skillOriginalDesc", null, "UIAnchor");
		SkillOriginalDesc prefab = obj.GetComponent<SkillOriginalDesc>();

		prefab.Init(charData);
	}
}
