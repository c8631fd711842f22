/// <summary>
/// Forwards dashboard, score and achievement requests to a shared static OpenFeintFacade, acting
/// only on Android. Awake publishes the instance through singleton, and Start creates the facade
/// that the three public methods rely on.
/// </summary>
public class OpenFeintController : UnityEngine.MonoBehaviour
{
	public static OpenFeintController singleton;
	
	private static OpenFeintFacade openFeint;
	
	private void Awake()
	{
		if (singleton != null)
		{
			UnityEngine.Debug.LogError("There are two OpenFeintControllers in the scene");
		}
		// A second instance only logs an error, then still replaces the earlier singleton.
		singleton = this;
	}
	
	private void Start()
	{
		openFeint = new OpenFeintFacade();
	}

	public void LoadOFDashboard()
	{
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
		{
			openFeint.OpenDashboard();
		}
		else if (FlurryAgent.DISPLAY_LOGS)
		{
			UnityEngine.Debug.Log("Opening dashboard");
		}
	}

	public void SubmitScore(int score)
	{
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
		{
			// The display text joins the raw score after Tools.ConvertToKm.
			openFeint.SubmitHighScore(score, "Record: " + Tools.ConvertToKm(score), "1151627", true);
		}
	}

	public void UnlockAchievement(int achievementId)
	{
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
		{
			openFeint.UnlockAchievement(achievementId);
		}
	}
}
