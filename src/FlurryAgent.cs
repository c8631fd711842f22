/*
 * Wraps the Java FlurryAgent analytics class for Unity. On Android each call is forwarded through
 * JNI; on other platforms a log line is printed, and only when DISPLAY_LOGS is set. One lazily
 * created instance is reached through singleton, and all calls go through the single Java class
 * handle held in cls_FlurryAgent. Session calls look up the current Unity activity each time and
 * release it afterwards. The parameterised logEvent copies a C# dictionary into a Java HashMap
 * before forwarding it. LogError sends a message to both the Unity console and the error report.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FlurryAgent : IDisposable
{
	public static bool DISPLAY_LOGS = false;

	/// <summary>
	/// Created together with the instance, so it exists before any method runs; Dispose releases
	/// it, and only on Android.
	/// </summary>
	AndroidJavaClass cls_FlurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");

	private static FlurryAgent singletonPriv = null;
	/// <summary>
	/// Built on first read, so the first access also creates the Java class handle.
	/// </summary>
	public static FlurryAgent singleton
	{
		get
		{
			if(singletonPriv == null)
				singletonPriv = new FlurryAgent();
			return singletonPriv;
		}
	}
	
	public void onStartSession(string apiKey)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			// The activity is fetched fresh for every call, and both JNI handles are disposed as
			// soon as the call returns.
			using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using(AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				cls_FlurryAgent.CallStatic("onStartSession", activity, apiKey);
			}
		}
		else if(DISPLAY_LOGS)
			Debug.Log("Flurry : onStartSession");
	}
	
	public void onEndSession()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using(AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				cls_FlurryAgent.CallStatic("onEndSession", activity);
			}
		}
		else if(DISPLAY_LOGS)
			Debug.Log("Flurry : onEndSession");
	}
	
	public void logEvent(string eventId)
	{
		if(Application.platform == RuntimePlatform.Android)
			cls_FlurryAgent.CallStatic("logEvent", eventId);
		else if(DISPLAY_LOGS)
			Debug.Log("Flurry : logEvent(" + eventId + ")");
	}
	
	public void setContinueSessionMillis(long milliseconds)
	{
		if(Application.platform == RuntimePlatform.Android)
			cls_FlurryAgent.CallStatic("setContinueSessionMillis", milliseconds);
		else if(DISPLAY_LOGS)
			Debug.Log("Flurry : setContinueSessionMillis(" + milliseconds + ")");
	}
	
	public void onError(string errorId, string message, string errorClass)
	{
		if(Application.platform == RuntimePlatform.Android)
			cls_FlurryAgent.CallStatic("onError", errorId, message, errorClass);
		else if(DISPLAY_LOGS)
			Debug.Log("Flurry : onError(" + errorId + ", " + message + ", " + errorClass + ")");
	}
	
	public void onPageView()
	{
		if(Application.platform == RuntimePlatform.Android)
			cls_FlurryAgent.CallStatic("onPageView");
		else if(DISPLAY_LOGS)
			Debug.Log("Flurry : onPageView");
	}

	public void setLogEnabled(bool enabled)
	{
		cls_FlurryAgent.CallStatic("setLogEnabled", enabled);
	}
	
	public void setUserID(string userId)
	{
		if(Application.platform == RuntimePlatform.Android)
			cls_FlurryAgent.CallStatic("setUserID", userId);
		else if(DISPLAY_LOGS)
			Debug.Log("Flurry : setUserID(" + userId + ")");
	}

	public void setAge(int age)
	{
		if(Application.platform == RuntimePlatform.Android)
			cls_FlurryAgent.CallStatic("setAge", age);
		else if(DISPLAY_LOGS)
			Debug.Log("Flurry : setAge(" + age + ")");
	}

	public void setReportLocation(bool reportLocation)
	{
		if(Application.platform == RuntimePlatform.Android)
			cls_FlurryAgent.CallStatic("setReportLocation", reportLocation);
		else if(DISPLAY_LOGS)
			Debug.Log("Flurry : setReportLocation(" + reportLocation + ")");
	}

	public void logEvent(string eventId, Dictionary<string, string> parameters)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			using(AndroidJavaObject hashMap = new AndroidJavaObject("java.util.HashMap"))
			{
				// Looks up HashMap.put once by its JNI signature, so the loop can call it for
				// every pair without repeating the lookup.
				System.IntPtr putMethod = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
				object[] putMethodArgs = new object[2];
				
				foreach(KeyValuePair<string, string> parameter in parameters)
				{
					// Each key and value becomes a Java String, and each is disposed right after
					// its put call.
					using(AndroidJavaObject key = new AndroidJavaObject("java.lang.String", parameter.Key))
					{
						using(AndroidJavaObject value = new AndroidJavaObject("java.lang.String", parameter.Value))
						{
							putMethodArgs[0] = key;
							putMethodArgs[1] = value;
							AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(putMethodArgs));
						}
					}
				}
				cls_FlurryAgent.CallStatic("logEvent", eventId, hashMap);
			}
		}
		else if(DISPLAY_LOGS)
		{
			// Off Android the pairs are printed instead: for {a: 1} the line reads "Flurry :
			// logEvent(id, <a=>1>)", and with no pairs the leading comma is dropped.
			string parametersString = string.Empty;
			
			foreach(KeyValuePair<string, string> parameter in parameters)
				parametersString += " <" + parameter.Key + "=>" + parameter.Value + ">"; 
			if(parametersString != string.Empty)
				parametersString = "," + parametersString;
			Debug.Log("Flurry : logEvent(" + eventId + parametersString + ")");	
		}
	}

	public void Dispose()
	{
		if(Application.platform == RuntimePlatform.Android)
			cls_FlurryAgent.Dispose();
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
		// Uses the fixed id "0" and class "error" for every message sent this way.
		singleton.onError("0", message, "error");
	}
}
