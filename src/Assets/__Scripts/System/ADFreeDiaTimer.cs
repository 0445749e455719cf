/*
 * Counts down to the next free-diamond reward using two OLE Automation timestamps stored in the
 * user data. StartTimer stamps both ends. Update polls progress every updateInterval seconds of
 * real time and raises OnTimerUpdate. When the wait ends it holds in TimeComplete until a "reward"
 * ad is ready, then raises OnTimerComplete and stops in Complete. Listeners subscribe to the four
 * DCAction events and read state to stay in sync.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ADFreeDiaTimer : MonoBehaviour
{
	public static ADFreeDiaTimer Instance;
	public float updateInterval;
	/// <summary>
	/// Real-time moment after which Update may refresh again; resetting it to 0 forces a refresh on
	/// the next frame.
	/// </summary>
	float updateTime;
	
	[HideInNormalInspector]
	public TimerState state;
	
	public DCAction OnTimerStart;
	public DCAction<float> OnTimerUpdate;
	public DCAction OnTimerComplete;
	public DCAction OnTimerExit;
	
	void Awake()
	{
		Instance = this;
	}
	
	void OnEnable()
	{
		if(DataClass.Instance == null) return;
		InitTimer();
	}
	
	public void StartTimer(int addMinute)
	{
		UserData data = DataClass.Instance.userData;
		data.lastADFreeDiaTime = DateTime.Now.ToOADate();
		data.nextADFreeDiaTime = DateTime.Now.AddMinutes(addMinute).ToOADate();
		
		state = TimerState.Updated;
		updateTime = 0;
		OnTimerStart.doAction();
	}
	
	public void RestartTimer()
	{
		state = TimerState.Updated;
		OnTimerStart.doAction();
	}
	
	public void ExitTimer()
	{
		state = TimerState.Idle;
		OnTimerExit.doAction();
	}
	
	public void TimeSkipTimer()
	{
		UserData data = DataClass.Instance.userData;
		// Moving the end time to now makes progress reach 1, so the next Update tick switches to
		// TimeComplete.
		data.nextADFreeDiaTime = DateTime.Now.ToOADate();
		updateTime = 0;
	}
	
	public TimeSpan GetLeftTime()
	{
		UserData data = DataClass.Instance.userData;
		return DateTime.FromOADate(data.nextADFreeDiaTime) - DateTime.Now;
	}
	
	public float GetTimerProgress()
	{
		UserData data = DataClass.Instance.userData;
		// This is the elapsed fraction of the wait: with last 10:00, next 10:30 and now 10:15 it
		// returns 0.5.
		return DCUtility.InverseLerpDouble(data.lastADFreeDiaTime, data.nextADFreeDiaTime, DateTime.Now.ToOADate(), true);
	}
	
	void InitTimer()
	{
		if(GetTimerProgress() >= 1)
		{
			state = TimerState.TimeComplete;
		}
		else
		{
			state = TimerState.Updated;
			updateTime = 0;
		}
	}
	
	void Update()
	{
		if(state == TimerState.Idle || state == TimerState.Complete) return;
		
		if(state == TimerState.TimeComplete)
		{
			if(UnityAdsHelper.isReady("reward"))
			{
				OnTimerComplete.doAction();
				state = TimerState.Complete;
			}
		}
		else
		{
			// With updateInterval 1 and real time 10.2 past updateTime 10.0, the next refresh
			// waits until 11.2.
			if(Time.realtimeSinceStartup > updateTime)
			{
				updateTime = Time.realtimeSinceStartup + updateInterval;
				OnTimerUpdate.doAction(GetTimerProgress());
				
				if(GetTimerProgress() >= 1)
				{
					state = TimerState.TimeComplete;
				}
			}
		}
	}
}
