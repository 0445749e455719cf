/*
 * Shows a character's passive skill as an icon, a name, a one-based level, an exp gauge, an
 * "exp/required" label and an upgrade mark. Each optional element is skipped when it is not
 * assigned. Pressing it opens a SkillPassiveDesc popup for the same character.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillPassiveSimpleSlot : MonoBehaviour
{
	public Image			skillImage;
	public Text				skillNameText;
	public Text				skillLevelText;
	public Text				expText;
	public Transform		skillExpGauge;
	public GameObject		upgradeMarkObject;
	
	[HideInNormalInspector]
	public CharData			charData;
	
	public void Init(CharData data)
	{
		charData = data;

		UpdateSlot();
	}

	private void	UpdateSlot()
	{
		skillImage.sprite = charData.stat.skillPassive == SkillType.None ? SpriteProvider.Instance.GetSprite("none") : SkillOriginalData.dict[charData.stat.skillPassive].iconSprite;
		
		if (skillNameText != null)
		{
			skillNameText.text = charData.stat.skillPassive == SkillType.None ? string.Empty : Localization.Get(SkillOriginalData.dict[charData.stat.skillPassive].fullName);
		}

		if (skillLevelText != null)
		{
			skillLevelText.text = charData.stat.skillPassive == SkillType.None ? string.Empty : (charData.SkillPassiveLevel + 1).ToString();
		}

		if (skillExpGauge != null)
		{
			// The gauge scales x by exp divided by the curve value. For example, 30 exp against a
			// requirement of 120 gives 0.25. This ratio uses the untruncated curve value, while
			// the label and the mark below truncate it to int.
			skillExpGauge.localScale = new Vector3(charData.SkillPassiveExp / DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate(charData.SkillPassiveLevel), 1f, 1f);
		}

		if (expText != null)
		{
			expText.text = string.Format("{0}/{1}", charData.SkillPassiveExp, (int)DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate(charData.SkillPassiveLevel));
		}

		if (upgradeMarkObject != null)
		{
			// The mark shows once exp reaches the truncated requirement, which is the same test
			// SkillPassiveDesc.ButtonActUpgrade uses.
			upgradeMarkObject.SetActive(charData.SkillPassiveExp >= (int)DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate(charData.SkillPassiveLevel));
		}
	}

	public void ButtonAct_Self()
	{
		DCUtility.soundPopAtOrigin("click", false);

		GameObject obj = GameObjectProvider.Instance.InstancePrefab("skillPassiveDesc", null, "UIAnchor");
		SkillPassiveDesc prefab = obj.GetComponent<SkillPassiveDesc>();

		prefab.Init(charData);
	}
}
