/*
 * Shows one character's portrait, HP, experience and level in a party slot, and stays bound to
 * that character's HP and experience events until the slot gets another character, gets null, or
 * is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharSlot : MonoBehaviour 
{
	public GameObject anchor;
    public Image faceImage;
	public Image hpGauge;
	public Image expGauge;
	public Text hpText;
	public Text lvText;

	CharData charData;

    public void Init(CharData data)
	{
		// Drop the old character's handlers before binding a new one, so the slot never updates
		// from two characters at once.
		if (data != charData && charData != null)
		{
			charData.OnCurrentHpChange.OnAction -= UpdateHP;
			charData.OnExpChange.OnAction -= UpdateExp;
		}
        if (data == null)
        {
            anchor.SetActive(false);
            return;
        }
		charData = data;
		anchor.SetActive(true);
        faceImage.sprite = charData.GetOriginal().faceIconSprite;
		charData.OnCurrentHpChange.OnAction += UpdateHP;
		charData.OnExpChange.OnAction += UpdateExp;
			
		UpdateHP(charData.CurrentHp);
		UpdateExp(charData.Exp);
		UpdateLv(charData.Level);
	}

	void OnDisable()
	{
		if (charData != null)
		{
			charData.OnCurrentHpChange.OnAction -= UpdateHP;
			charData.OnExpChange.OnAction -= UpdateExp;
		}
	}
	
	void UpdateHP(int hp)
	{
		hpText.text = hp.ToString();
		// Gauge width is current HP over max HP, capped at 1: 50 of 200 HP gives an x scale of
		// 0.25.
		hpGauge.transform.localScale = new Vector3(Mathf.Min(1, (float)hp / (int)charData.finalStat.hp), 1, 1);
	}
	
	void UpdateExp(int exp)
	{
		AppData appData = DataClass.Instance.appData;
		expGauge.transform.localScale = new Vector3(Mathf.Min(1, exp/appData.reqExpAtLevel.Evaluate(charData.Level)), 1, 1);
	}
	
	void UpdateLv(int lv)
	{
		// Level is stored from zero, so level 0 is shown as 1.
		lvText.text = (lv+1).ToString();
	}
}
