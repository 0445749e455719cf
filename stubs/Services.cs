// Stand-ins for the device services that are not rebuilt: Unity Ads (UnityAdsHelper), banners (AdManager),
// Google Play billing (BillingManager, PurchaseHandler), analytics (GPAnalyticsManager), native dialogs
// (AndroidMessage). An ad is ready and reported watched when shown (no real ad plays); a test's own call
// (TestSetAd) may make it unready or failed. Nothing pays a purchase unless a test's own call (TestPay) says so.
// Answers arrive on a later frame, as from a device.
using System;
using System.Collections.Generic;
using UnityEngine;

// runs the answers of the stand-in services on the next frame
public class ServiceAnswers : MonoBehaviour
{
	static readonly Queue<Action> queue = new Queue<Action>();
	static ServiceAnswers runner;

	public static void Later(Action answer)
	{
		queue.Enqueue(answer);
		if (runner != null) return;
		GameObject go = new GameObject("ServiceAnswers");
		DontDestroyOnLoad(go);
		runner = go.AddComponent<ServiceAnswers>();
	}

	void Update()
	{
		for (int n = queue.Count; n > 0; n--) queue.Dequeue()();
	}
}

public static class UnityAdsHelper
{
	public class AdEvent
	{
		public event Action OnAction;
		public void doAction() { if (OnAction != null) OnAction(); }
	}

	public static readonly AdEvent OnADFinished = new AdEvent();
	public static readonly AdEvent OnADFailed = new AdEvent();
	static bool ready = true, watched = true;

	public static void TestSetAd(bool isReady, bool isWatched) { ready = isReady; watched = isWatched; }

	public static bool isReady(string zoneId = null) { return ready; }

	public static void ShowAd(string zoneId = null, bool rewarded = false)
	{
		Debug.Log("UnityAds: show " + zoneId + (ready && watched ? " (watched)" : " (failed)"));
		ServiceAnswers.Later(ready && watched ? (Action)OnADFinished.doAction : OnADFailed.doAction);
	}
}

public class AdManager
{
	static AdManager instance;
	public static AdManager Instance { get { return instance ?? (instance = new AdManager()); } }
	public void ShowTimeBanner() { }
	public void HideBanner() { }
	public void BannerAddMarzine(bool add) { }
}

public static class BillingManager
{
	// there is no store on this machine: billing is up only when a test or the host says so
	public static bool isInited;
}

public class PurchaseHandler
{
	public const int Paid = 0, Failed = -1;
	static readonly List<string> testPaid = new List<string>();
	readonly string productId;
	readonly Action<int> onResult;

	PurchaseHandler(string productId, Action<int> onResult) { this.productId = productId; this.onResult = onResult; }

	public static PurchaseHandler NewPurchaseHandler(string productId, Action<int> onResult) { return new PurchaseHandler(productId, onResult); }

	// test only: the next purchase (or consume) of this product is paid
	public static void TestPay(string productId) { testPaid.Add(productId); }

	public void PurchaseItem() { Answer("purchase"); }
	public void ConsumeItem() { Answer("consume"); }

	void Answer(string what)
	{
		int result = testPaid.Remove(productId) ? Paid : Failed;
		Debug.Log("Billing: " + what + " " + productId + (result == Paid ? " paid" : " not paid"));
		ServiceAnswers.Later(() => { if (onResult != null) onResult(result); });
	}
}

public class GPAnalyticsManager
{
	static GPAnalyticsManager instance;
	public static GPAnalyticsManager Instance { get { return instance ?? (instance = new GPAnalyticsManager()); } }
	public void SendEvent(string category, string action, string label)
	{
		Debug.Log("Analytics: " + category + " / " + action + " / " + label);
	}
}

public class AndroidMessage
{
	public static AndroidMessage last;
	public string title;

	public static AndroidMessage Create(string title, string message)
	{
		Debug.Log("[" + title + "] " + message);
		return last = new AndroidMessage { title = title };
	}
}
