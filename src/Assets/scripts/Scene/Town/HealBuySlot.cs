/*
 * Sells a full heal for the whole roster, priced per character, and refuses when every character
 * is already at full HP.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class HealBuySlot : MonoBehaviour {
    public DCCostControl healCost;

    void OnEnable()
    {
        if (DataClass.Instance == null)
            return;
        UpdateData();
    }

    void UpdateData()
    {
        AppData app = DataClass.Instance.appData;
        UserData user = DataClass.Instance.userData;
        // Price is recoveryCost.amount times the roster size, set when the slot is enabled: 50 per
        // character with 4 characters costs 200.
        healCost.Cost = new DCCost(app.recoveryCost.type, (int)app.recoveryCost.amount * user.charData.Count);
    }
    
	void RecoveryAllChar()
	{
        UserData user = DataClass.Instance.userData;
        DCUtility.soundPopAtOrigin("recovery", false);
        for (int i = 0; i < user.charData.Count; i++)
		{
			user.charData[i].CurrentHp = (int)user.charData[i].finalStat.hp;
		}
	}

    /// <summary>
    /// True only when every character's HP equals its max exactly; an empty roster also counts as
    /// all full, so the purchase is refused.
    /// </summary>
    bool CheckAllChar()
    {
        UserData user = DataClass.Instance.userData;
        for (int i = 0; i < user.charData.Count; i++)
        {
            if (user.charData[i].CurrentHp != (int)user.charData[i].finalStat.hp)
                return false;
        }
        return true;
    }

    public void ButtonActBuy()
    {
        UserData user = DataClass.Instance.userData;
        if (CheckAllChar())
        {
            if (ToasterMessage.Instance != null && ToasterMessage.Instance.displayAnchor.childCount == 0)
                ToasterMessage.Instance.SetSimpleMessage(Localization.Get("allFullHeath"), "alarm");
            return;
        }
        // Payment uses the price shown, as set in UpdateData.
        if (user.ConsumeCost(healCost.Cost))
        {
            // HP is restored only after the payment succeeds.
            RecoveryAllChar();
            user.townData.InvestTemple(healCost.Cost, 1.0f);
            if (ToasterMessage.Instance != null)
                ToasterMessage.Instance.SetSimpleMessage(Localization.Get("recoveryAll"), "alarm");
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDig(healCost.Cost);
        }
    }
}
