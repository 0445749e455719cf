/*
 * Shows the free-diamond timer as text and a scaled gauge bar, and swaps to a claim button when
 * the timer finishes. On enable it copies ADFreeDiaTimer's current state, then subscribes to its
 * four events; on disable it unsubscribes. Claiming opens the "dlgAdView" dialogue, and choosing
 * option 0 there shows a reward ad and idles the timer. The ad helper's finished event grants
 * diamonds, and its failed event restarts the timer with a five-minute wait.
 */
using UnityEngine;
using System;

public class ADFreeDiaTimerGauge : MonoBehaviour
{
	public UnityEngine.UI.Text leftTimeText;
	public UnityEngine.UI.Image leftTimeGauge;
	public GameObject completeButton;
	public GameObject gaugeAnchor;
	
	void OnEnable()
	{
		if(ADFreeDiaTimer.Instance == null) return;
		// Updated and TimeComplete both still show the gauge; only Complete shows the claim
		// button.
		switch(ADFreeDiaTimer.Instance.state)
		{
		case TimerState.Idle:
			TimerExit();
			break;
		case TimerState.Updated:
		case TimerState.TimeComplete:
			TimerStart();
			break;
		case TimerState.Complete:
			TimerComplete();
			break;
		}
		DCAnimation.Stop(this.gameObject);
		
		ADFreeDiaTimer.Instance.OnTimerStart.OnAction += TimerStart;
		ADFreeDiaTimer.Instance.OnTimerUpdate.OnAction += TimerUpdate;
		ADFreeDiaTimer.Instance.OnTimerExit.OnAction += TimerExit;
		ADFreeDiaTimer.Instance.OnTimerComplete.OnAction += TimerComplete;
	}
	
	void OnDisable()
	{
		if(ADFreeDiaTimer.Instance == null) return;
		ADFreeDiaTimer.Instance.OnTimerStart.OnAction -= TimerStart;
		ADFreeDiaTimer.Instance.OnTimerUpdate.OnAction -= TimerUpdate;
		ADFreeDiaTimer.Instance.OnTimerExit.OnAction -= TimerExit;
		ADFreeDiaTimer.Instance.OnTimerComplete.OnAction -= TimerComplete;
	}
	
	string FreeTimeString()
	{
		TimeSpan t = ADFreeDiaTimer.Instance.GetLeftTime();
		// Once the end time has passed but no ad is ready yet, the waiting text replaces the
		// remaining time.
		if(t.TotalSeconds > 0)
			return DCUtility.GetTimeString(t);
		else
			return "AD Wating..";
	}
	
	void TimerStart()
	{
		completeButton.SetActive(false);
		gaugeAnchor.SetActive(true);
		leftTimeText.text = FreeTimeString();
		// The gauge width is its x scale, set to the progress from 0 to 1.
		leftTimeGauge.transform.localScale = new Vector3(ADFreeDiaTimer.Instance.GetTimerProgress(), 1, 1);
	}
	
	void TimerUpdate(float progress)
	{
		leftTimeText.text = FreeTimeString();
		leftTimeGauge.transform.localScale = new Vector3(ADFreeDiaTimer.Instance.GetTimerProgress(), 1, 1);
	}
	
	void TimerComplete()
	{
		completeButton.SetActive(true);
		gaugeAnchor.SetActive(false);
	}
	
	void TimerExit()
	{
		completeButton.SetActive(false);
		gaugeAnchor.SetActive(false);
	}
	
	void ADFinished()
	{
		// Both handlers are removed on either outcome, so each ad result is handled once and the
		// next ad starts with fresh subscriptions.
		UnityAdsHelper.OnADFailed.OnAction -= ADFailed;
		UnityAdsHelper.OnADFinished.OnAction -= ADFinished;
		
		DCUtility.soundPopAtOrigin("statUp");
		if(ToasterMessage.Instance != null)
		{
			DCAnimation.AddWaitAnim(this.gameObject, 0.5f, delegate() {
				ToasterMessage.Instance.SetSimpleMessage(Localization.Get("getDiaSuccess"), "pop");
			}, true, true);
		}
		
		GameControl.Instance.PlayerGetFreeDia();
	}
	
	void ADFailed()
	{
		UnityAdsHelper.OnADFailed.OnAction -= ADFailed;
		UnityAdsHelper.OnADFinished.OnAction -= ADFinished;
		
		DCAnimation.AddWaitAnim(this.gameObject, 0.5f, delegate() {
			ToasterMessage.Instance.SetSimpleMessage(Localization.Get("getDiaFailed"), "pop");
			}, true, true);
		
		// A failed ad starts a new five-minute wait instead of granting diamonds.
		ADFreeDiaTimer.Instance.StartTimer(5);
	}
	
	public void ActionAd(int selectNum)
	{
		if(selectNum == 0)
		{				
			if(UnityAdsHelper.isReady("reward"))
			{
				UnityAdsHelper.OnADFailed.OnAction += ADFailed;
				UnityAdsHelper.OnADFinished.OnAction += ADFinished;
				UnityAdsHelper.ShowAd("reward", true);
				// Exiting sets the timer to Idle, which hides both the gauge and the button until
				// the ad result arrives.
				ADFreeDiaTimer.Instance.ExitTimer();
			}
		}
	}
	
	public void ButtonAct_FreeDiaGet()
	{
		DialogueSimple dlg = GameObjectProvider.Instance.InstancePrefab("dlgAdView", null, "UIAnchor").GetComponent<DialogueSimple>();
		dlg.Init(ActionAd, false);
	}
}
