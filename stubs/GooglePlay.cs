// Stand-ins for Google Play Games (Android Native plugin: GooglePlayConnection, GooglePlayManager,
// GooglePlaySavedGamesManager, GP* types): the player starts signed out; a sign-in request signs in (a device with an
// account). Achievements are those this session revealed, incremented or unlocked, with their steps and state; an
// unlock prints. Saved games are files under Application.persistentDataPath, each with a blank cover screenshot.
// Leaderboard requests answer without scores.
using System;
using System.Collections.Generic;
using System.IO;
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

public class GooglePlayConnectionResult
{
	public bool IsSuccess;
}

public class GooglePlayConnection
{
	static GooglePlayConnection _instance;
	public static GooglePlayConnection instance { get { return _instance ?? (_instance = new GooglePlayConnection()); } }
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public void connect()
	{
		state = GPConnectionState.STATE_CONNECTING;
		ServiceAnswers.Later(() =>
		{
			state = GPConnectionState.STATE_CONNECTED;
			Debug.Log("Google Play: signed in");
			if (ActionConnectionResultReceived != null) ActionConnectionResultReceived(new GooglePlayConnectionResult { IsSuccess = true });
		});
	}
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

	GPAchievement Achievement(string achievementId)
	{
		GPAchievement a = Achievements.Find(x => x.id == achievementId);
		if (a == null) Achievements.Add(a = new GPAchievement { id = achievementId });
		return a;
	}

	public void RevealAchievementById(string achievementId)
	{
		if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) return;
		GPAchievement a = Achievement(achievementId);
		if (a.state == GPAchievementState.STATE_HIDDEN) a.state = GPAchievementState.STATE_REVEALED;
	}

	public void IncrementAchievementById(string achievementId, int numsteps)
	{
		Achievement(achievementId).currentSteps += numsteps;
	}

	public void UnlockAchievementById(string achievementId)
	{
		GPAchievement a = Achievement(achievementId);
		a.currentSteps = a.totalSteps;
		a.state = GPAchievementState.STATE_UNLOCKED;
		Debug.Log("Google Play: achievement unlocked " + achievementId);
	}

	public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		GooglePlayResult result = Result();
		ServiceAnswers.Later(() => { if (ActionScoreRequestReceivedSpaned != null) ActionScoreRequestReceivedSpaned(leaderboardId, span, collection, result); });
	}
}

public class GP_SnapshotMeta
{
	public string CoverImageUrl;
}

public class GP_Snapshot
{
	public GP_SnapshotMeta meta = new GP_SnapshotMeta();
	public byte[] bytes;
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
	public GP_Snapshot Snapshot;
	public GP_SpanshotLoadResult(bool success) : base(success) { }
}

public class GooglePlaySavedGamesManager
{
	static GooglePlaySavedGamesManager _instance;
	public static GooglePlaySavedGamesManager instance { get { return _instance ?? (_instance = new GooglePlaySavedGamesManager()); } }
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;

	static string SnapshotPath(string name) { return Path.Combine(Application.persistentDataPath, "snapshot-" + name); }

	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] spanshotData, long playedTime)
	{
		if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) return;
		File.WriteAllBytes(SnapshotPath(name) + ".dat", spanshotData);
		// the cover: a blank PNG of the image's size (its signature and size header only)
		byte[] png = { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 0, 0, 0, 0, 0 };
		for (int i = 0; i < 4; i++) { png[19 - i] = (byte)(coverImage.width >> 8 * i); png[23 - i] = (byte)(coverImage.height >> 8 * i); }
		File.WriteAllBytes(SnapshotPath(name) + ".png", png);
		Debug.Log("Google Play: game saved as " + name);
	}

	public void LoadSpanshotByName(string name)
	{
		string path = SnapshotPath(name);
		GP_SpanshotLoadResult result = new GP_SpanshotLoadResult(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED && File.Exists(path + ".dat"));
		if (result.isSuccess) result.Snapshot = new GP_Snapshot { bytes = File.ReadAllBytes(path + ".dat"), meta = { CoverImageUrl = path + ".png" } };
		ServiceAnswers.Later(() => { if (ActionGameSaveLoaded != null) ActionGameSaveLoaded(result); });
	}
}
