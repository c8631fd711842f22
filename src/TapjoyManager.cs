/*
 * Polls the Tapjoy Java SDK for the user's point balance, spends any balance it finds and turns it
 * into store credits. Update calls SpendTapPoints every frame and restarts a balance query on a
 * schedule. Both queries are two-phase: a request is sent once, then later frames check for its
 * answer until success or failure clears the pending flag. Returning from pause or losing focus
 * forces an immediate query and opens a window of faster polling. Off Android no balance is ever
 * read, and ShowOffers credits 1000 points directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapjoyManager : MonoBehaviour
{
	public static bool DISPLAY_LOGS = false;
	
	public static TapjoyManager singleton = null;
	
	public AndroidJavaClass tapjoyConnect;
	public AndroidJavaObject tapjoyConnectInstance;
	public AndroidJavaObject currentActivity;
	
	bool queryingTapPoints;
	bool queryingSpend;
	int tapPoints;
	float lastTimePointQuery;
	float lastUnpauseTime = float.NegativeInfinity;
	
	void Awake()
	{
		if(singleton != null) Debug.LogError("There are two TapjoyManagers in the scene");
		singleton= this;
	}
	
	void Start()
	{
		/*As long as the game stays in background, we need to keep checking if there are new points to collect, because it's impossible to catch the event of playing a video ad, since the whole application goes in background.
		 * we don't activate the automatic point polling to not flood the Tapjoy server with our requests every second */
		
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass cls_TapjoyLog =  new AndroidJavaClass("com.tapjoy.TapjoyLog");
			cls_TapjoyLog.CallStatic("enableLogging", true);
			
			AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			tapjoyConnect = new AndroidJavaClass("com.tapjoy.TapjoyConnect");
			tapjoyConnect.CallStatic("requestTapjoyConnect", currentActivity, "YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");
			tapjoyConnectInstance = tapjoyConnect.CallStatic<AndroidJavaObject>("getTapjoyConnectInstance");
			tapjoyConnectInstance.Call("initVideoAd");
		}
		else if(DISPLAY_LOGS)
			Debug.Log("Tapjoy : Init");
	}
	
	void Update()
	{
		SpendTapPoints();
		// Queries while a request is pending, every 15 s otherwise, and at most once a second
		// within 10 s of an unpause. For example, unpausing at t=100 allows a new request whenever
		// more than a second has passed, until t=110.
		if(queryingTapPoints || lastTimePointQuery + 15 < Time.time || (lastTimePointQuery + 1 < Time.time && lastUnpauseTime + 10 > Time.time))
			GetTapPoints();
	}
	
	public void ShowOffers()
	{
		if(Application.platform == RuntimePlatform.Android)
			tapjoyConnectInstance.Call("showOffers");
		else
		{
			if(DISPLAY_LOGS)
				Debug.Log("Tapjoy : Show offers");
			TapPointsSpent(1000);
		}
	}
	
	public void GetTapPoints()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			if(queryingTapPoints)
			{
				if(tapjoyConnectInstance.Call<bool>("didReceiveGetTapPointsData"))
				{
					// The fetched total becomes the amount that SpendTapPoints will spend on the
					// next frame.
					tapPoints = tapjoyConnectInstance.Call<int>("getTapPointsTotal");
					queryingTapPoints = false;
				}
				else if(tapjoyConnectInstance.Call<bool>("didReceiveGetTapPointsDataFail"))
					queryingTapPoints = false;
			}
			else
			{
				tapjoyConnectInstance.Call("getTapPoints");
				lastTimePointQuery= Time.time;
				queryingTapPoints = true;
			}
		}
		else
		{
			lastTimePointQuery = Time.time;
			if(DISPLAY_LOGS)
				Debug.Log("Tapjoy : Querying tap points");
		}
	}
	
	void SpendTapPoints()
	{
		// A zero balance means there is nothing to spend; off Android, tapPoints never leaves
		// zero.
		if(tapPoints == 0) return;
		if(Application.platform == RuntimePlatform.Android)
		{
			if(queryingSpend)
			{
				if(tapjoyConnectInstance.Call<bool>("didReceiveSpendTapPointsData"))
				{
					TapPointsSpent(tapPoints);
					tapPoints = 0;
					queryingSpend = false;
				}
				else if(tapjoyConnectInstance.Call<bool>("didReceiveSpendTapPointsDataFail"))
				{
					// The flag is cleared while tapPoints is left unchanged, so the next frame
					// sends the spend request again.
					Debug.LogError("Spend Points failed");
					queryingSpend = false;
				}
			}
			else
			{
				tapjoyConnectInstance.Call("spendTapPoints", tapPoints);
				queryingSpend = true;
			}
		}	
	}
	
	void OnApplicationPause(bool pause)
	{
		if(!pause)
		{
			GetTapPoints();
			lastUnpauseTime = Time.time;
		}
	}
	
	void OnApplicationFocus(bool focus)
	{
		if(!focus)
		{
			GetTapPoints();
			lastUnpauseTime = Time.time;
		}
	}

	void TapPointsSpent(int tapPoints)
	{
		Dictionary<string, string> infos = new Dictionary<string, string>();
		infos.Add("Credits", tapPoints.ToString());
		// Read before BonusCaptured so the log records the balance from before this award.
		infos.Add("Credits before", Store.singleton.credits.ToString());
		infos.Add("Total played time", PlayerPrefs.GetInt("PLAY_TIME", 0).ToString());
		FlurryAgent.singleton.logEvent("Spend TapPoints", infos);

		Store.singleton.BonusCaptured(tapPoints);
		WarmupManager.singleton.DisplayTapPoints(tapPoints);
	}
}
