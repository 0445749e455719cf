/*
 * Shows short popups for the party defence penalty, the two blessings, EXP and gold. OnEnable
 * hides every popup. Each Pop method fills in its text, then turns its object off and back on, so
 * the popup's enable-time behaviour restarts even when it is already showing. A single-member
 * party, a missing or None blessing, or a zero amount shows nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class StatEffect : MonoBehaviour
{
    public GameObject blessingNormalObj;
    public GameObject blessingSpecialObj;
    public GameObject partyBonus;
    public GameObject premiumBonus;
    public GameObject expObj;
    public GameObject goldObj;

    public Text blessingNormalText;
    public Text blessingSpecialText;
    public Text partyBonusText;
    public Text expText;
    public Text goldText;

    void OnEnable()
    {
        blessingNormalObj.SetActive(false);
        blessingSpecialObj.SetActive(false);
        partyBonus.SetActive(false);
        premiumBonus.SetActive(false);
        expObj.SetActive(false);
        goldObj.SetActive(false);
    }

    public void PopPartyBonus()
    {
        GameData gd = DataClass.Instance.gameData;

        // A solo party has no penalty. Each extra member costs 10% DEF, so a party of 3 shows "DEF
        // -20%".
        if (gd.currentParty.Count == 1)
        {
            return;
        }

        partyBonusText.text = string.Format("{0} -{1}%", Localization.Get("DEF"), (gd.currentParty.Count - 1) * 10);

        partyBonus.SetActive(false);
        partyBonus.SetActive(true);
    }

    public void PopBlessingNormal()
    {
        UserData ud = DataClass.Instance.userData;

        if (ud.blessingNormal == null || ud.blessingNormal.type == BlessingType.None)
        {
            return;
        }

        // A normal blessing is shown as an additive "+value"; the special blessing below uses "x
        // value".
        blessingNormalText.text = string.Format("{0}+{1}", Localization.Get(ud.blessingNormal.type.ToString()), ud.blessingNormal.val);
        blessingNormalObj.SetActive(false);
        blessingNormalObj.SetActive(true);
    }

    public void PopBlessingSpecial()
    {
        UserData ud = DataClass.Instance.userData;

        if (ud.blessingSpecial == null || ud.blessingSpecial.type == BlessingType.None)
        {
            return;
        }

        blessingSpecialText.text = string.Format("{0}x{1}", Localization.Get(ud.blessingSpecial.type.ToString()), ud.blessingSpecial.val);
        blessingSpecialObj.SetActive(false);
        blessingSpecialObj.SetActive(true);
    }

    public void PopExp(int exp)
    {
        if (exp == 0)
        {
            return;
        }

        // Amounts above 9999 go through DCUtility.intToSimple; smaller ones use N0 formatting with
        // group separators, such as 1,234.
        expText.text = string.Format("{0} {1}", Localization.Get("EXP"), exp > 9999 ? DCUtility.intToSimple(exp) : exp.ToString("N0"));
        expObj.SetActive(false);
        expObj.SetActive(true);
    }

    public void PopExp(int exp, int multiplier)
    {
        if (exp == 0)
        {
            return;
        }
        
		// Shows the amount before the multiplier, floored: exp 301 with multiplier 2 gives 150 and
		// reads "EXP 150 x 2". PopGold with a multiplier does the same.
		float _exp = Mathf.FloorToInt((float)exp / (float)multiplier);
        expText.text = string.Format("{0} {1} x {2}", Localization.Get("EXP"), _exp > 9999 ? DCUtility.intToSimple(_exp) : _exp.ToString("N0"), multiplier);
        expObj.SetActive(false);
        expObj.SetActive(true);
    }

    public void PopGold(int gold)
    {
        if (gold == 0)
        {
            return;
        }

        goldText.text = string.Format("{0} {1}", Localization.Get("gold"), gold > 9999 ? DCUtility.intToSimple(gold) : gold.ToString("N0"));
        goldObj.SetActive(false);
        goldObj.SetActive(true);
    }

    public void PopGold(int gold, int multiplier)
    {
        if (gold == 0)
        {
            return;
        }
        
		float _gold = Mathf.FloorToInt((float)gold / (float)multiplier);
        goldText.text = string.Format("{0} {1} x {2}", Localization.Get("gold"), _gold > 9999 ? DCUtility.intToSimple(_gold) : _gold.ToString("N0"), multiplier);
        goldObj.SetActive(false);
        goldObj.SetActive(true);
    }
}
