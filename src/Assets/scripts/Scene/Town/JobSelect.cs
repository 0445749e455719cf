using UnityEngine;
using UnityEngine.UI;

// The job board of the "job" state: a job open to the player is chosen, its interview paid, and the interview starts.
public class JobSelect : MonoBehaviour
{
	public Text[] jobText;

	void OnEnable()
	{
		if (DataClass.Instance == null) return;

		for (int i = 0; i < jobText.Length; i++)
		{
			jobText[i].gameObject.SetActive(i < JobData.list.Count);
			if (i >= JobData.list.Count) continue;
			JobData job = JobData.list[i];
			jobText[i].text = !job.unlockCond.IsUnlockAvailable() ? "???" : string.Format("{0} ({1} {2}, {3} {4})", Localization.Get(job.fullName),
				Localization.Get("salary"), job.salary.ToString(999), Localization.Get("interviewCost"), job.interviewCost.ToString(999));
		}
	}

	public void ButtonAct_Interview(int index)
	{
		JobData job = JobData.list[index];
		if (!job.unlockCond.IsUnlockAvailable()) return;

		if (!DataClass.Instance.userData.ConsumeCost(job.interviewCost))
		{
			NotEnoughCredit.PopNotEnoughDig(job.interviewCost);
			return;
		}
		DataClass.Instance.gameData.currentTargetedJob = job;
		GameControl.Instance.fsm.SendEvent("INTERVIEW");
	}
}
