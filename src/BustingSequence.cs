using UnityEngine;

public class BustingSequence : MonoBehaviour
{
	// static singleton property
    public static BustingSequence singleton;

	/// <summary>
	/// Is the busting sequence active?
	/// </summary>
	[HideInInspector]public bool isActive=false;

	/// <summary>
	/// The trooper who is performing the ogrid ray scan on the player.
	/// </summary>
	[HideInInspector]public Trooper bustingTrooper;
	
	/// <summary>
	/// The duration of the busting scanning sequence.
	/// </summary>
	[HideInInspector]public float  bustingDuration;
	
	/// <summary>
	/// The scanning sequence start time.
	/// </summary>
	float  startTime;


	void Awake ()
	{
		if (singleton != null)
		{
			Debug.LogError ("There is more than one BustingSequence in the scene");
		}
		singleton = this;
		
		// The object starts inactive, so Update runs only while a sequence is active.
		gameObject.active=false;
	}


	/// <summary>
	/// Resets all busting sequence parameters.
	/// </summary>
	public void  Reset ()
	{
		if (isActive)
		{
			CancelBusting ();
		}
	}


	/// <summary>
	/// Starts the busting sequence.
	/// </summary>
	public void  StartBusting (Trooper buster)
	{
		bustingTrooper = buster;
		// StartBusting has no guard against an active sequence. Starting again replaces the
		// trooper and restarts the timer, and the previous trooper is not released.
		bustingTrooper.SetBusting (true);

		AudioManager.singleton.PlayBustedRaySound ();

		// set the busting duration
		if (GameEngine.singleton.nbMegaboosts > 0)
		{
			bustingDuration=Parameters.singleton.bustingDurationWhenMegaboostAvailable;
			AdvertiseMegaboost ();
		}
		else
		{
			bustingDuration=Parameters.singleton.bustingDurationWhenNoMegaboost;
		}

		//record enter in busting
		MainShip.singleton.StartBustingMode (bustingDuration);

		// activate sequence "container"
		gameObject.active=true;
		
		// Game time is used for both the start and Update, so the countdown follows the game clock
		// rather than Time.time.
		startTime = GameEngine.singleton.gameTime;
		
		// record "sequence active"
		isActive=true;
	}


	/// <summary>
	/// Cancels the busting sequence.
	/// </summary>
	public void  CancelBusting ()
	{
		// Cancel only acts while active. This makes it a no-op after BustShip, and Reset is safe
		// to call at any time.
		if (isActive)
		{
			// restore ingame state
			GameEngine.singleton.state=GameEngine.State.InGame;
			
			// hide sequence "container"
			gameObject.active=false;
			
			// record "sequence inactive"
			isActive=false;
			
			// inform busting trooper
			bustingTrooper.SetBusting (false);

			AudioManager.singleton.StopBustedRaySound ();
			DeadvertiseMegaboost ();
		}
	}

	
	/// <summary>
	/// The ship is busted since the busting sequence is over.
	/// </summary>
	void  BustShip ()
	{
		// hide sequence container
		gameObject.active=false;

		// record "sequence inactive"
		isActive=false;

		AudioManager.singleton.StopBustedRaySound ();
		
		// ship busted!!!
		GameEngine.singleton.Busted();
		DeadvertiseMegaboost ();
	}
	
	
	void  Update ()
	{		
		// end of busting sequence
		if (GameEngine.singleton.gameTime - startTime > bustingDuration)
			BustShip ();
	}
	

	/// <summary>
	/// Gets the proportion of time passed in the busting sequence.
	/// </summary>
	/// <returns>
	/// The proportion, in range [0;1].
	/// </returns>
	public float  GetProportion ()
	{
		// A bustingDuration of 0 gives a NaN or infinite ratio. Clamp01 does not guarantee a value
		// in [0;1] for NaN.
		return	Mathf.Clamp01 ((GameEngine.singleton.gameTime - startTime) / bustingDuration);
	}


	#region Megaboost publicity
	
	void  AdvertiseMegaboost ()
	{
		HUDManager.singleton.boosterCentralHudContainer.SetActiveRecursively (true);
	}

	
	void  DeadvertiseMegaboost ()
	{
		HUDManager.singleton.boosterCentralHudContainer.SetActiveRecursively (false);
	}
	
	#endregion
}
