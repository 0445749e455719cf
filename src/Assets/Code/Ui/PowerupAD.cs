/*
 * Offers a power-up in exchange for watching a rewarded ad. The panel hides itself when no ad is
 * ready; a finished ad sets a 0.3 power-up and announces it, and a failed ad sets it back to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupAD : DCAnimateClose {
    public Text powerupDescText;
    public GameObject waitTimerObj;

	void OnEnable () {
        DCAnimation.Stop(waitTimerObj);
        // 30 is the percent shown, which matches the 0.3 set in ADFinished.
        powerupDescText.text = string.Format(Localization.Get("skillOpt015"), 30);
        Debug.Log("unity ads ready ? " + UnityAdsHelper.isReady());
        if (!UnityAdsHelper.isReady("reward"))
        {
            Debug.Log("PowerupAD_Off");
            gameObject.SetActive(false);
        }
        GameControl.UnityRead = true;
	}

    public void ButtonAct_Powerup()
    {
        // Both handlers are bound here and each removes both, so whichever runs first unbinds the
        // other.
        UnityAdsHelper.OnADFailed.OnAction += ADFailed;
        UnityAdsHelper.OnADFinished.OnAction += ADFinished;
        UnityAdsHelper.ShowAd("reward", true);
    }

    private void ADFinished()
    {
        UnityAdsHelper.OnADFailed.OnAction -= ADFailed;
        UnityAdsHelper.OnADFinished.OnAction -= ADFinished;
        GameControl.SetPowerup(0.3f);
        CurrentTowerName powerText = GameObjectProvider.Instance.GetObject("currentFloor").transform.Find("Text").GetComponent<CurrentTowerName>();
        powerText.Reload();
        // After half a second, the toast shows the power-up as a percent: 0.3 gives 30.
        DCAnimation.AddWaitAnim(waitTimerObj, 0.5f, () => 
        {
            ToasterMessage.Instance.SetSimpleMessage(string.Format(Localization.Get("skillOpt015"), (int)(GameControl.GetPowerup() * 100)), "pop");
        });
        gameObject.SetActive(false);
    }

    private void ADFailed()
    {
        UnityAdsHelper.OnADFailed.OnAction -= ADFailed;
        UnityAdsHelper.OnADFinished.OnAction -= ADFinished;
        GameControl.SetPowerup(0.0f);
        gameObject.SetActive(false);
    }
}
