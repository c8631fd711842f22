using UnityEngine;

public class EndingManager : MonoBehaviour
{
	// static singleton property
    public static EndingManager singleton;

	/// <summary>
	/// The duration of the ending.
	/// </summary>
	[HideInInspector]public float  endingDuration;
	
	/// <summary>
	/// The ending start time.
	/// </summary>
	float  startTime;

	/// <summary>
	/// The overall duration of the ending.
	/// </summary>
	public float normalEndingDuration = 3.0f;

	/// <summary>
	/// This is the ending duration used when ActivateEnding receives "abandon".
	/// </summary>
	public float abandonEndingDuration = 0.5f;


	void Awake ()
	{
		if (singleton != null)
		{
			Debug.LogError ("There is more than one Ending in the scene");
		}
		singleton = this;
		
		// The object starts inactive so that the timer in Update runs only after ActivateEnding.
		gameObject.active=false;
	}
	

	/// <summary>
	/// Activates the ending sequence.
	/// </summary>
	public void  ActivateEnding (string type)
	{
		// Any string other than "abandon", including null, gives the normal duration.
		if (type == "abandon")
		{
			endingDuration = abandonEndingDuration;	
		}
		else
		{
			endingDuration = normalEndingDuration;		
		}

		//UnlockSchemeManager keep track of the mission progression
		UnlockSchemeManager.singleton.GameEnded();
		
		// activate ending "container"
		gameObject.active=true;
		
		// Real time is used here, unlike the busting sequence, so the ending still times out
		// whatever the game clock does.
		startTime = Time.time;
	}

	
	/// <summary>
	/// Deactivates the ending.
	/// </summary>
	public void  DeactivateEnding ()
	{
		gameObject.active=false;
	}

	
	void  Update ()
	{		
		// end of ending
		if (Time.time - startTime > endingDuration)
		{
			// ending ends
			gameObject.active=false;
			
			// Switch to scoreboard
			GameEngine.singleton.state = GameEngine.State.ScoreBoard;
		}
	}
	

}
