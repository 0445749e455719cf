using UnityEngine;
using System;

public class SalaryTimer : MonoBehaviour
{
	public static SalaryTimer Instance;
	public float updateInterval = 1f;
	float updateTime;

	[HideInNormalInspector]
	public TimerState state;

	void Awake()
	{
		Instance = this;
	}

	public void StartTimer(int addMinute)
	{
		UserData data = DataClass.Instance.userData;
		data.lastSalaryTime = DateTime.Now.ToOADate();
		data.nexSalaryTime = DateTime.Now.AddMinutes(addMinute).ToOADate();

		state = TimerState.Updated;
		updateTime = 0;
	}

	public float GetTimerProgress()
	{
		UserData data = DataClass.Instance.userData;
		return DCUtility.InverseLerpDouble(data.lastSalaryTime, data.nexSalaryTime, DateTime.Now.ToOADate(), true);
	}

	void Update()
	{
		if (Time.realtimeSinceStartup < updateTime || string.IsNullOrEmpty(DataClass.Instance.userData.currentJob)) return;
		updateTime = Time.realtimeSinceStartup + updateInterval;

		if (GetTimerProgress() < 1f)
		{
			state = TimerState.Updated;
			return;
		}
		state = TimerState.Standby;
		GameControl.Instance.PlayerGetSalary();
	}
}
