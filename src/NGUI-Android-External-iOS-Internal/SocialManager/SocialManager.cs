using UnityEngine;
using System;

public class SocialManager : MonoBehaviour
{
	public static SocialManager Instance;
	bool ratePopShown;
	Action<bool> signResult;

	void Awake() { Instance = this; }
	void OnDestroy() { if (Instance == this) Instance = null; }

	public void SignToSocialAction(Action<bool> result)
	{
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) { if (result != null) result(true); return; }
		signResult = result;
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		GooglePlayConnection.instance.connect();
	}

	void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		if (result.IsSuccess) new GPLoadAchievement(null).AchievementLoad();
		if (signResult != null) signResult(result.IsSuccess);
	}

	public void RatePop()
	{
		if (ratePopShown) return;
		ratePopShown = true;
		AndroidMessage.Create(Localization.Get("ratePop"), Localization.Get("ratePopDesc"));
	}
}
