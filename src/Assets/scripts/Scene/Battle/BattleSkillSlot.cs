/*
 * Shows one party member's active skill in battle: its icon, its level, a cooldown gauge, a ready
 * mark, a lock mark for Silence or Frieze, and a passive marker. Init binds a CharData, subscribes
 * to the character's skill-adjusted and skill-released events, and caches timings from
 * SkillOriginalData for the character's skill level. OnDisable and rebinding both unsubscribe.
 * Update recomputes the gauge every frame. When the gauge is full, auto skill is on and the button
 * is interactable, the slot calls ButtonAct_Use itself, which asks the character's party slot to
 * activate the skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleSkillSlot : MonoBehaviour
{
	public Image			faceIcon;
	public Image			skillIcon;
	public Image			skillGaugeImage;
	public GameObject		skillActiveObj;
	public Text				skillNameText;
	public Text				skillLevelText;
	public GameObject		activeMarkObject;
	public GameObject		passiveTypeMarkObject;
	public GameObject		lockMark;

	[HideInNormalInspector]
	public CharData		charData;
	[HideInNormalInspector]
	public SkillOriginalData	od;
	
	private Button			skillButton;
	private PlayMakerFSM	mainFsm;

	/// <summary>
	/// Holds the time the ready mark last appeared, or the time an activation was refused. Auto use
	/// waits until 0.1 s past this value.
	/// </summary>
	private float			lastEnableTime;
	private float			coolTime;
	private float			holdTime;
	private float			prepareTime;
	
	private GameData		gd;

	void Awake()
	{
		skillButton = GetComponent<Button>();
	}

	void OnEnable()
	{
		lastEnableTime = Time.time;

		if (DataClass.Instance == null)
		{
			return;
		}

		gd = DataClass.Instance.gameData;

		if (skillActiveObj != null)
		{
			skillActiveObj.SetActive(false);
		}
		mainFsm = GameControl.Instance.fsm;
	}
	
	public void		Init(CharData data)
	{
		// Unsubscribes from the previous character before rebinding, so a reused slot stops
		// reacting to the old character's events.
		if (charData != null)
		{
			charData.OnSkillAdjusted.OnAction -= OnSkillAdjust;
			charData.OnSkillReleased.OnAction -= OnSkillRelease;
		}

		charData = data;
		// A character whose skill is SkillType.None gets a null od. Every later display and use
		// path treats a null od as "no skill".
		od = charData.stat.skill == SkillType.None ? null : SkillOriginalData.dict[charData.stat.skill];

		if (od != null)
		{
			coolTime = od.GetCoolTime(charData.SkillLevel);
			holdTime = od.GetHoldTime(charData.SkillLevel);
			prepareTime = od.skillPrepareTime;
		}
		else
		{
			// Zeroes keep the timing fields defined for a slot that has no skill.
			coolTime = 0f;
			holdTime = 0f;
			prepareTime = 0f;
		}

		faceIcon.sprite = charData.GetOriginal().faceIconSprite;

		charData.OnSkillAdjusted.OnAction += OnSkillAdjust;
		charData.OnSkillReleased.OnAction += OnSkillRelease;

		UpdateStandardInfo();
		UpdateLockMark();
	}

	void OnDisable()
	{
		if (charData != null)
		{
			charData.OnSkillAdjusted.OnAction -= OnSkillAdjust;
			charData.OnSkillReleased.OnAction -= OnSkillRelease;
		}
	}

	private void	UpdateLockMark()
	{
		if (lockMark == null)
		{
			return;
		}

		// When skillEffeced is null there is no effect state to read, so the mark keeps its
		// current state.
		if (charData == null || charData.skillEffeced == null)
		{
			return;
		}

		// The mark is rebuilt from scratch: it is cleared, then shown again if either locking
		// effect is present.
		lockMark.SetActive(false);

		if (charData.IsSkillEffected(SKillEffect.Silence) || charData.IsSkillEffected(SKillEffect.Frieze))
		{
			lockMark.SetActive(true);
		}
	}

	void OnSkillAdjust(SKillEffect skillType)
	{
		if (lockMark == null)
		{
			return;
		}

		// Only these two effects lock the slot. Any other effect leaves the mark unchanged.
		if (skillType == SKillEffect.Silence || skillType == SKillEffect.Frieze)
		{
			lockMark.SetActive(true);
		}
	}

	void OnSkillRelease(SKillEffect skillType)
	{
		if (lockMark == null)
		{
			return;
		}

		// The mark is hidden only when the other locking effect is not still active. For example,
		// releasing Silence while Frieze remains keeps the lock shown.
		if (skillType == SKillEffect.Silence && !charData.IsSkillEffected(SKillEffect.Frieze))
		{
			lockMark.SetActive(false);
		}

		if (skillType == SKillEffect.Frieze && !charData.IsSkillEffected(SKillEffect.Silence))
		{
			lockMark.SetActive(false);
		}
	}

	public void EnableSlot()
	{
		GetComponent<Button>().interactable = true;
	}

	public void DisableSlot()
	{
		GetComponent<Button>().interactable = false;
	}

	void	OnLocalize()
	{
		UpdateStandardInfo();
	}

	private void	UpdateStandardInfo()
	{
		activeMarkObject.SetActive(false);

		// The gauge image reuses the skill icon sprite, so its fill draws progress over the same
		// art.
		skillIcon.sprite = od == null ? SpriteProvider.Instance.GetSprite("none") : od.iconSprite;

		skillGaugeImage.sprite = od == null ? SpriteProvider.Instance.GetSprite("none") : od.iconSprite;

		if (skillNameText != null)
		{
			skillNameText.text = od == null ? string.Empty : Localization.Get(od.fullName);
		}

		// Levels are stored zero-based and shown one-based, so a SkillLevel of 0 displays "1".
		skillLevelText.text = od == null ? string.Empty : (charData.SkillLevel + 1).ToString();

		if (od != null && od.skillActiveType == SkillActiveType.Passive)
		{
			if (passiveTypeMarkObject != null)
			{
				passiveTypeMarkObject.SetActive(true);
			}
			// Passive skills keep a full gauge, because UpdateSkill returns before it touches the
			// gauge for them.
			skillGaugeImage.fillAmount = 1f;

		}
		else
		{
			if (passiveTypeMarkObject != null)
			{
				passiveTypeMarkObject.SetActive(false);
			}
		}
		
		UpdateSkill();
	}
	
	private void	UpdateSkill()
	{
		if (od == null)
		{
			return;
		}

		if (od.skillActiveType == SkillActiveType.Passive)
		{
			return;
		}

		// The gauge is the fraction of the cooldown window that has elapsed, where the window
		// starts after the prepare time. For example, with the last use at 10 s, a prepare time of
		// 1 s and a cool time of 4 s, the gauge reads 0 before 11 s, 0.5 at 13 s, and 1 from 15 s
		// on. InverseLerp clamps its result to the range 0 to 1.
		float gauge = Mathf.InverseLerp(charData.lastSkillUseTime + prepareTime, charData.lastSkillUseTime + prepareTime + coolTime, Time.time);

		skillGaugeImage.fillAmount = gauge;	
		
		if (gauge >= 1f)
		{
			// lastEnableTime is stamped only when the slot turns ready, so the auto delay is
			// measured from the moment the mark first appeared.
			if (!activeMarkObject.activeSelf)
			{
				lastEnableTime = Time.time;
				activeMarkObject.SetActive(true);
			}
			// This runs every frame while the slot is ready, so auto use keeps retrying until an
			// activation moves lastSkillUseTime and the gauge drops.
			UpdateAutoSkill();
		}
		else
		{
			if (activeMarkObject.activeSelf)
			{
				activeMarkObject.SetActive(false);
			}
		}


	}

	private void	UpdateAutoSkill()
	{
		// These lazy lookups cover the case where this runs before Awake or OnEnable have set the
		// fields.
		if (skillButton == null)
			skillButton = GetComponent<Button>();

		if (gd == null)
			gd = DataClass.Instance.gameData;

		// BattleSkillBelt.DisableSlot makes the buttons non-interactable, which also stops auto
		// use.
		if (!skillButton.interactable || !gd.autoSkill)
			return;

		// For example, if the ready mark appeared at 20.00 s, auto use fires on the first frame
		// after 20.10 s.
		if (Time.time > lastEnableTime + 0.1f)
		{
			ButtonAct_Use();
		}
	}

	public void ButtonAct_Use()
	{
		// Use is accepted only while the FSM is in its "battle" or "interview" state.
		if (mainFsm.ActiveStateName != "battle" && mainFsm.ActiveStateName != "interview")
		{
			return;
		}

		if (od == null)
		{
			return;
		}

		if (od.skillActiveType == SkillActiveType.Passive)
		{
			return;
		}

		// This is the same formula as in UpdateSkill, checked again so that a manual press before
		// the cooldown ends does nothing.
		float gauge = Mathf.InverseLerp(charData.lastSkillUseTime + prepareTime, charData.lastSkillUseTime + prepareTime + coolTime, Time.time);
		
		if (gauge >= 1f)
		{
			if (skillActiveObj != null)
			{
				skillActiveObj.gameObject.SetActive(true);
			}
			
			// The party slot performs the activation. If it refuses, lastEnableTime is restamped
			// so that auto use waits another 0.1 s before retrying.
			bool activated = DataClass.Instance.gameData.partyTeam.GetPartySlot(charData).ActiveSkill();
			if (!activated)
			{
				lastEnableTime = Time.time;
			}
			// Refreshes the gauge and the ready mark immediately rather than waiting for the next
			// Update.
			UpdateSkill();
		}
	}
	
	public void ButtonAct_View()
	{
		DCUtility.soundPopAtOrigin("click", false);

		// Opens a SkillDesc popup under "UIAnchor" for this slot's character.
		GameObject obj = GameObjectProvider.Instance.InstancePrefab("skillDesc", null, "UIAnchor");
		SkillDesc prefab = obj.GetComponent<SkillDesc>();
		
		prefab.Init(charData);
	}
	
	void	Update()
	{
		UpdateSkill();
	}
}
