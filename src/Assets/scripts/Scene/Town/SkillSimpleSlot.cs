/*
 * Shows a character's active skill as an icon, a name, a one-based level, an exp gauge, an
 * "exp/required" label and an upgrade mark. Each optional element is skipped when it is not
 * assigned. Pressing it opens a SkillDesc popup for the same character.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillSimpleSlot : MonoBehaviour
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
		skillImage.sprite = charData.stat.skill == SkillType.None ? SpriteProvider.Instance.GetSprite("none") : SkillOriginalData.dict[charData.stat.skill].iconSprite;

		if (skillNameText != null)
		{
			skillNameText.text = charData.stat.skill == SkillType.None ? string.Empty : Localization.Get(SkillOriginalData.dict[charData.stat.skill].fullName);
		}

		if (skillLevelText != null)
		{
			skillLevelText.text = charData.stat.skill == SkillType.None ? string.Empty : (charData.SkillLevel + 1).ToString();
		}

		if (skillExpGauge != null)
		{
			// The gauge scales x by exp divided by the untruncated curve value. For example, 50
			// exp against a requirement of 200 gives 0.25.
			skillExpGauge.localScale = new Vector3(charData.SkillExp / DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate(charData.SkillLevel), 1f, 1f);
		}

		if (expText != null)
		{
			expText.text = string.Format("{0}/{1}", charData.SkillExp, (int)DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate(charData.SkillLevel));
		}

		if (upgradeMarkObject != null)
		{
			// The mark uses the same truncated requirement as SkillDesc.ButtonActUpgrade, so it
			// shows exactly when an upgrade would pass the exp check.
			upgradeMarkObject.SetActive(charData.SkillExp >= (int)DataClass.Instance.appData.reqExpAtSkillLevel.Evaluate(charData.SkillLevel));
		}
	}

	public void ButtonAct_Self()
	{
		DCUtility.soundPopAtOrigin("click", false);

		GameObject obj = GameObjectProvider.Instance.InstancePrefab("skillDesc", null, "UIAnchor");
		SkillDesc prefab = obj.GetComponent<SkillDesc>();
		
		prefab.Init(charData);
	}
}
