using UnityEngine;
using System;

[Serializable]
public class DCAchievementEntity
{
	public string name;
	public string id;
	public string chainedAcheveGPG;
	public int currentStep;
	public int goalStep = 1;
	public bool isComplete;
	public bool isHidden;

	public void Increase(int step = 1)
	{
		if (isComplete) return;
		currentStep = Mathf.Min(currentStep + step, goalStep);
		bool signedIn = GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
		if (currentStep < goalStep)
		{
			if (signedIn) GooglePlayManager.instance.IncrementAchievementById(id, step);
			return;
		}

		isComplete = true;
		if (signedIn) GooglePlayManager.instance.UnlockAchievementById(id);
	}
}

public class DCAchievementManager : MonoBehaviour
{
	public static DCAchievementManager Instance;
	public DCAchievementEntity[] entities = new DCAchievementEntity[0];

	void Awake()
	{
		Instance = this;
	}

	public DCAchievementEntity GetAchieveEntity(string id)
	{
		return Array.Find(entities, e => e.id == id);
	}

	public DCAchievementEntity GetAchieveEntityByName(string name)
	{
		return Array.Find(entities, e => e.name == name);
	}
}
