/*
 * Sells a unit of food for a set cost and refuses when food is at 500 or more. On success it adds
 * the unit, invests the cost in the temple and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class FoodBuySlot : MonoBehaviour {
    public Text foodText;
    public DCCostControl foodCost;

    void OnEnable()
    {
        if (DataClass.Instance == null)
            return;
        UpdateFoodData();
    }

    void OnLocalize()
    {
        UpdateFoodData();
    }

    void UpdateFoodData()
    {
        AppData app = DataClass.Instance.appData;
        foodText.text = string.Format(Localization.Get("foodPurchase"), app.foodUnit);
        foodCost.Cost = app.foodCost;
    }

    public void ButtonActBuy()
    {
        UserData user = DataClass.Instance.userData;
        AppData app = DataClass.Instance.appData;
        // The check happens before buying, so food can pass 500: at 450 with a unit of 100, it
        // ends at 550.
        if (user.FoodNum >= 500)
        {
            // A toast is shown only when none is already on screen.
            if(ToasterMessage.Instance != null && ToasterMessage.Instance.displayAnchor.childCount == 0)
                ToasterMessage.Instance.SetSimpleMessage(Localization.Get("allFullFood"), "alarm");
            return;
        }
        if (user.ConsumeCost(app.foodCost))
        {
            user.FoodNum += (int)app.foodUnit;
            DCUtility.soundPopAtOrigin("buySell", false);
            if (ToasterMessage.Instance != null && ToasterMessage.Instance.displayAnchor.childCount == 0)
                ToasterMessage.Instance.SetSimpleMessage(Localization.Get("foodBuy"), "alarm");
            user.townData.InvestTemple(app.foodCost, 1.0f);
            DataClass.Instance.SaveUserData();
        }
        else
        {
            // A failed payment shows the not-enough dialogue for the cost's currency.
            NotEnoughCredit.PopNotEnoughDig(app.foodCost);
        }
    }
}
