// Stand-ins for Google Play Games (Android Native plugin: GooglePlayManager, GooglePlayConnection, GP* types)
// and the game's SocialManager: the player starts signed out; a sign-in request signs in (a device with an
// account). Achievements are those this session revealed; leaderboard requests answer without scores.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }
public enum GPAchievementState { STATE_UNLOCKED, STATE_REVEALED, STATE_HIDDEN }
public enum GPBoardTimeSpan { TODAY, WEEK, ALL_TIME }
public enum GPCollectionType { GLOBAL }

public class GooglePlayResult
{
	public bool isSuccess { get; private set; }
	public GooglePlayResult(bool success) { isSuccess = success; }
}

public class GPAchievement
{
	public string id;
	public int currentSteps, totalSteps;
	public GPAchievementState state = GPAchievementState.STATE_HIDDEN;
}

public static class GooglePlayConnection
{
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
}

public class GooglePlayManager
{
	static GooglePlayManager _instance;
	public static GooglePlayManager instance { get { return _instance ?? (_instance = new GooglePlayManager()); } }
	public static event Action<GooglePlayResult> ActionAchievementsLoaded;
	public static event Action<string, GPBoardTimeSpan, GPCollectionType, GooglePlayResult> ActionScoreRequestReceivedSpaned;
	public readonly List<GPAchievement> Achievements = new List<GPAchievement>();

	static GooglePlayResult Result() { return new GooglePlayResult(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED); }

	public void LoadAchievements()
	{
		GooglePlayResult result = Result();
		ServiceAnswers.Later(() => { if (ActionAchievementsLoaded != null) ActionAchievementsLoaded(result); });
	}

	public void RevealAchievementById(string achievementId)
	{
		if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) return;
		GPAchievement a = Achievements.Find(x => x.id == achievementId);
		if (a == null) Achievements.Add(a = new GPAchievement { id = achievementId });
		if (a.state == GPAchievementState.STATE_HIDDEN) a.state = GPAchievementState.STATE_REVEALED;
	}

	public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		GooglePlayResult result = Result();
		ServiceAnswers.Later(() => { if (ActionScoreRequestReceivedSpaned != null) ActionScoreRequestReceivedSpaned(leaderboardId, span, collection, result); });
	}
}

public class SocialManager : MonoBehaviour
{
	public static SocialManager Instance;
	bool ratePopShown;

	void Awake() { Instance = this; }
	void OnDestroy() { if (Instance == this) Instance = null; }

	public void SignToSocialAction(Action<bool> result)
	{
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) { if (result != null) result(true); return; }
		GooglePlayConnection.state = GPConnectionState.STATE_CONNECTING;
		ServiceAnswers.Later(() =>
		{
			GooglePlayConnection.state = GPConnectionState.STATE_CONNECTED;
			Debug.Log("Google Play: signed in");
			if (result != null) result(true);
		});
	}

	public void RatePop()
	{
		if (ratePopShown) return;
		ratePopShown = true;
		AndroidMessage.Create("Rate", "Do you enjoy the game? Please rate it.");
	}
}
