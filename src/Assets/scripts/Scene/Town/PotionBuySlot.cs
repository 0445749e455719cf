/*
 * Sells one kind of potion, named by potionId, and shows its icon, restore ratio, price and how
 * many the user holds. Each purchase adds one to the stack or creates it, invests the cost,
 * refreshes the display and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class PotionBuySlot : MonoBehaviour {
    public string potionId;
    public Image potionImage;
    public Text potionValText;
    public DCCostControl potionCost;
    public Text potionOverlapCountText;
    public GameObject buyEffect;

    void OnEnable()
    {
        if (DataClass.Instance == null)
            return;
        buyEffect.SetActive(false);
        UpdatePotionData();
    }

    void UpdatePotionData()
    {
        // potionId must be a key in ItemOriginalData.dict; the first sNameVal entry supplies the
        // icon and the ratio.
        ItemOriginalData io = ItemOriginalData.dict[potionId];
        potionImage.sprite = io.sNameVal[0].GetSprite();
        potionValText.text = string.Format(Localization.Get("hpRestoreRatio"), io.sNameVal[0].val);
        potionCost.Cost = io.standardCost;
        ItemData item = DataClass.Instance.userData.GetItemDataById(potionId);
        // A potion missing from the inventory is shown as 0.
        potionOverlapCountText.text = ((item == null) ? "0" : item.overlapCount.ToString());
    }

    public void ButtonActBuy()
    {
        DCUtility.soundPopAtOrigin("click", false);
        UserData user = DataClass.Instance.userData;
        ItemOriginalData io = ItemOriginalData.dict[potionId];
        if (user.ConsumeCost(io.standardCost))
        {
            DCUtility.soundPopAtOrigin("buySell", false);
            ItemData item = user.GetItemDataById(potionId);
            user.townData.InvestTemple(io.standardCost, 1.0f);
            if (item == null)
            {
                user.inventory.Add(new ItemData(io, 0, ItemGradeType.Common));
            }
            else
            {
                // An existing stack grows by one instead of adding a new inventory entry.
                item.overlapCount++;
            }
            UpdatePotionData();
            DataClass.Instance.SaveUserData();
            // Turning the effect off and on restarts it for each purchase.
            buyEffect.SetActive(false);
            buyEffect.SetActive(true);
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDig(io.standardCost);
        }
    }
}
