/*
 * Shows the user's food as a gauge and a count, and offers a free refill through a rewarded ad
 * when food runs out. A finished ad sets food to 500.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class FoodSlot : MonoBehaviour {
    public DCGaugeLerpScaleAnim foodGauge;
    public DCNumberCounting foodText;
    public Text consumeFoodNum;
    public GameObject foodGetObject;

    private void OnEnable()
    {
        if (DataClass.Instance == null)
            return;
        UserData ud = DataClass.Instance.userData;
        ud.OnFoodNumChange.OnAction += UpdateFood;
        UpdateFood(ud.FoodNum);
    }

    private void OnDisable()
    {
        if (DataClass.Instance == null)
            return;
        UserData ud = DataClass.Instance.userData;
        ud.OnFoodNumChange.OnAction -= UpdateFood;
    }

    private void UpdateFood(int num)
    {
        UserData ud = DataClass.Instance.userData;
        // A full gauge is 500 food, so 250 food gives 0.5.
        foodGauge.Val = num / 500.0f;
        foodText.Val = num;
        // Shows the number of characters in userData.charData as the amount taken, e.g. "(-4)" for
        // four characters.
        consumeFoodNum.text = string.Format("(-{0})", ud.charData.Count);

        // The ad offer appears only when food is zero or below and the ad timer reports Complete.
        if (num <= 0 && ADFreeDiaTimer.Instance.state == TimerState.Complete)
        {
            foodGetObject.SetActive(true);
        }
        else
        {
            foodGetObject.SetActive(false);
        }
    }

    public void ButtonAct_FoodAd()
    {
        Dialogue dlg = GameObjectProvider.Instance.InstancePrefab("dlg", null, "UIAnchor").GetComponent<Dialogue>();
        dlg.Init(Localization.Get("getFood"), null, Localization.Get("getFoodAD"), Localization.Get("yes"), Localization.Get("no"), ActionFoodAd);
    }

    void ActionFoodAd(int num)
    {
        // Choice 0 is the dialogue's first button ("yes"); nothing happens if the reward ad is not
        // ready.
        if (num == 0 && UnityAdsHelper.isReady("reward"))
        {
            UnityAdsHelper.OnADFailed.OnAction += ADFailed;
            UnityAdsHelper.OnADFinished.OnAction += ADFinished;
            UnityAdsHelper.ShowAd("reward", true);
        }
    }

    private void ADFinished()
    {
        // Each outcome handler removes both handlers, so only one of them runs per ad and neither
        // stays bound.
        UnityAdsHelper.OnADFailed.OnAction -= ADFailed;
        UnityAdsHelper.OnADFinished.OnAction -= ADFinished;
        UserData ud = DataClass.Instance.userData;
        ud.FoodNum = 500;
    }

    private void ADFailed()
    {
        UnityAdsHelper.OnADFailed.OnAction -= ADFailed;
        UnityAdsHelper.OnADFinished.OnAction -= ADFinished;
    }
}
