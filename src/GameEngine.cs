/*
 * Runs one play session as a state machine over State. Assigning the state property stores the new
 * value and calls StateChanged, which sets the black screen fade, the HUD and the score display
 * for the new state. StartGame resets the listed managers and enters Warmup, where items can be
 * bought or removed, and SkipWarmup moves to InGame. Blocker hits, busting and abandoning all lead
 * to EndGame, which enters Ending and schedules EndGamePostponed a tenth of a second later to
 * record the score. Equipped item counts are written to PlayerPrefs by UpdateEquipedItems, and
 * Awake reads them back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// State pattern

public class GameEngine : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; a later instance only logs an error and leaves this reference as it
	/// is.
	/// </summary>
	public static GameEngine singleton;
	
	public Camera gameCamera;
	
	public enum State
	{
		MainMenu,
		Notification,
		Warmup,
		InGame,
		Busting,
		Pause,
		Ending,
		ScoreBoard
	}
	private State currentState;
	/// <summary>
	/// The setter calls StateChanged even when the value is unchanged. StateChanged reads the new
	/// state back through singleton.state, so the field must be written before the call.
	/// </summary>
	public State state
	{
		get
		{
			return currentState;
		}
		set
		{
			// The old state is passed on so StateChanged can, for example, tell a resume from
			// Pause apart from a fresh entry into InGame.
			State previousState = currentState;
			currentState = value;
			StateChanged(previousState);
		}
	}
	
	/// <summary>
	/// Holds the state that was active when PauseGame ran; ResumeGame restores it.
	/// </summary>
	public State pausedState;
	
	/// <summary>
	/// speedLow of the zone at the ship's distance on the last InGame frame; a change triggers the
	/// speed-up message.
	/// </summary>
	private float previousLowSpeed;
	
	/// <summary>
	/// Seconds counted by Update only while IsPlaying is true. The megaboost and shield timers
	/// compare against it, so they stop while the game is paused.
	/// </summary>
	public float gameTime;
	public string gameOverCause;
	
	/// <summary>
	/// Time of the last blocker hit that was handled, used to ignore a repeated hit within 0.25 s.
	/// </summary>
	private float lastImpactTime;
	
	// high score
	[HideInInspector]
	public int lastScore;
	[HideInInspector]
	public bool highScore;
	[HideInInspector]
	public int nbTroopersExploded;
	
	// items
	[HideInInspector]
	public bool magnetActive;
	/// <summary>
	/// Shield charges left for this run; each blocker hit taken while the shield is up uses one.
	/// </summary>
	[HideInInspector]
	public int nbShields;
	/// <summary>
	/// Copy of nbShields taken when SkipWarmup starts the run.
	/// </summary>
	[HideInInspector]
	public int nbShieldsAtStart;
	/// <summary>
	/// Whether the shield is up right now; it is false during recovery after a hit and when no
	/// charges remain.
	/// </summary>
	[HideInInspector]
	public bool shieldAvailable;
	private int nbShieldsUsed;
	/// <summary>
	/// gameTime from which Update may raise the shield again.
	/// </summary>
	[HideInInspector]
	public float shieldReactivationTime;
	[HideInInspector]
	public bool megaboostActive;
	/// <summary>
	/// Stays true for megaboostProtectionDuration after the boost itself ends.
	/// </summary>
	[HideInInspector]
	public bool megaboostProtectionActive;
	/// <summary>
	/// gameTime at which the boost ends. StartGame sets it to float.MinValue, so the remaining
	/// protection duration is hugely negative until a boost is used.
	/// </summary>
	private float megaboostEndTime;
	[HideInInspector]
	public int nbMegaboosts;
	private int nbMegaboostsUsed;
	
	
	void Awake()
	{
		if(singleton == null)
		{
			singleton = this;
		}
		else
		{
			Debug.LogError("There is already another GameEngine");
		}
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		if(Parameters.singleton)
		{
			// Restores the items equipped before, clamped to the per-game maxima; for example, a
			// stored 5 with a maximum of 3 gives 3 shields. This only happens when a Parameters
			// instance exists.
			magnetActive = PlayerPrefs.GetInt("EQUIPED_MAGNET", 0) == 1;
			nbShields = Mathf.Clamp(PlayerPrefs.GetInt("EQUIPED_SHIELDS", 0), 0, Parameters.singleton.maxShieldsPerGame);
			shieldAvailable = nbShields != 0;
			nbMegaboosts = Mathf.Clamp(PlayerPrefs.GetInt("EQUIPED_MEGABOOSTS", 0), 0, Parameters.singleton.maxMegaboostsPerGame);
		}
		
		// In the editor, loads the SceneLoader scene when no object of that name is present.
		if(Application.isEditor && GameObject.Find("SceneLoader") == null)
		{
			Application.LoadLevel("SceneLoader");
		}
	}
	
	
	private void Start()
	{
		// currentState starts at its default, MainMenu (the first enum value), so this applies the
		// main menu layout without going through the setter.
		StateChanged(State.MainMenu);
	}
	
	public void StartGame()
	{
		if(FrameRateAnalyser.singleton)
		{
			FrameRateAnalyser.singleton.Reset();
		}
		
		// Resets the listed managers and effects so a new run starts from a clean scene, then
		// clears this class's per-run counters below.
		EndingManager.singleton.DeactivateEnding();
		MainShip.singleton.Reset();
		HUDManager.singleton.Reset();
		BlockerManager.singleton.Reset();
		CreditBonusManager.singleton.Reset();
		IncapacitorManager.singleton.Reset();
		TrooperManager.singleton.Reset();
		ZoneManager.singleton.Reset();
		Store.singleton.Reset();
		PatternManager.singleton.Reset();
		TunnelManager.singleton.Reset();
		AudioManager.singleton.Reset();
		BustingSequence.singleton.Reset();
		DummyEntity.Reset();
		TutorialManager.singleton.Reset();
		NotificationList.singleton.Reset();
		Milestone.singleton.Reset();
		
		FXManager.HideShieldInstantly();
		FXManager.DeactivateMegaboost();
		if(MainShip.singleton.magnetVisual)
		{
			MainShip.singleton.magnetVisual.SetActiveRecursively(false);
		}
		    
		gameTime = 0;
		shieldReactivationTime = 0;
		megaboostActive = false;
		megaboostProtectionActive = false;
		// Because nbShields may be non-zero and shieldReactivationTime is 0, Update raises the
		// shield again on the next frame and plays the shield-up effect.
		shieldAvailable = false;
		nbShieldsUsed = 0;
		nbMegaboostsUsed = 0;
		nbTroopersExploded = 0;
		megaboostEndTime = float.MinValue;
		lastImpactTime = 0;
		// Seeded with the speed at distance 0 so the first InGame frame does not report a speed-up
		// at the starting distance.
		previousLowSpeed = ZoneManager.singleton.GetSpeed(0).speedLow;
        
		singleton.state = State.Warmup;
		
		FXManager.PlayStartGameAnimation();
		AudioManager.singleton.PlayWarmupSound();
	}
	
	void Update()
	{
		if(IsPlaying())
		{
			gameTime += Time.deltaTime;
		}
		
		// Right Control or joystick button 2 requests a boost; ActivateMegaboost rejects it
		// outside InGame and Busting.
		if(Input.GetKeyDown(KeyCode.RightControl) || Input.GetKeyDown(KeyCode.JoystickButton2))
		{
			ActivateMegaboost();
		}
		
		// For example, a 5 s boost started at gameTime 20 ends on the first frame after 25.
		if(megaboostActive && gameTime > megaboostEndTime)
    	{
    		megaboostActive = false;
			FXManager.DeactivateMegaboost();
			AudioManager.singleton.PlayEngineSound(false);
    	}
    	
    	// Protection ends megaboostProtectionDuration later; with 1 s in the example above, that
    	// is after 26.
    	if(megaboostProtectionActive && gameTime > megaboostEndTime + Parameters.singleton.megaboostProtectionDuration)
    	{
    		megaboostProtectionActive = false;
    	}
    	    	
    	// shield regeneration
        if(!shieldAvailable && nbShields != 0 && shieldReactivationTime <= gameTime && state != State.Ending)
        {
        	// The shield comes back once charges remain and the recovery time has passed. This is
        	// not done during Ending.
        	shieldAvailable = true;
        	FXManager.PlayShieldUpAnimation();
        	HUDManager.singleton.RefreshShieldStatus();
        	AudioManager.singleton.StopShieldRegenSound();
        	AudioManager.singleton.PlayShieldEffectSound();
        }
        
        // Of the states that count as playing, this leaves only InGame.
        if(IsPlaying() && state != State.Warmup && state != State.Ending)
        {
	        // check for speed increase
	        if(previousLowSpeed != ZoneManager.singleton.GetSpeed(MainShip.singleton.GetDistance()).speedLow)
	        {
	        	HUDManager.singleton.ShowSpeedupMessage();
	        }
	        // Refreshed on every InGame frame, so each change in speedLow shows the message once.
	        previousLowSpeed = ZoneManager.singleton.GetSpeed(MainShip.singleton.GetDistance()).speedLow;
        }
        
        // -1 means no end of game is pending; otherwise the end runs on the first frame after the
        // stored Time.time.
        if(postponedEndGameTime != -1 && postponedEndGameTime < Time.time)
	    {
	    	EndGamePostponed();
	    }
	}
	
	/// <summary>
	/// Does nothing when MenuManager.singleton is absent. Otherwise it fades both game-over labels
	/// with a final false argument and hides the in-game score. The switch on the new state then
	/// turns on only what that state needs. UpdateDiegeticStatus runs afterwards whenever singleton
	/// is set.
	/// </summary>
	public void StateChanged(State previousState)
	{
		if(MenuManager.singleton == null)
			return;
		
		if(HUDManager.singleton.gameOverOnDeathLabel) {
			Tools.FadeAlphaHierarchy(new[] { HUDManager.singleton.gameOverOnDeathLabel }, 0.6f, new[] { 0f }, 1f, false);
		}
		
		if(HUDManager.singleton.gameOverOnBustedLabel) {
			Tools.FadeAlphaHierarchy(new[] { HUDManager.singleton.gameOverOnBustedLabel }, 0.6f, new[] { 0f }, 1f, false);
		}
			
		if(MenuManager.singleton.ingameScore)
		{
			MenuManager.singleton.ingameScore.gameObject.SetActiveRecursively(false);
		}
		
		if(singleton) {
			switch(singleton.state)
			{
				case GameEngine.State.InGame:
					
					HUDManager.singleton.pauseButton.SetActiveRecursively(true);
                    MenuManager.singleton.SetBlackScreenTarget(0.0f, Time.time + 0.2f);
                    if(MenuManager.singleton.ingameScore)
					{ 
			            MenuManager.singleton.ingameScore.gameObject.SetActiveRecursively(true);
					}
					// These refreshes are told whether the game is resuming from Pause.
					HUDManager.singleton.RefreshShieldStatus(previousState == State.Pause);
					HUDManager.singleton.RefreshMegaboostStatus(previousState == State.Pause);
					
					break;
					
				case GameEngine.State.Busting:
					
                    MenuManager.singleton.SetBlackScreenTarget(0.0f, Time.time + 0.2f);
                    if(MenuManager.singleton.ingameScore)
					{ 
			            MenuManager.singleton.ingameScore.gameObject.SetActiveRecursively(true);
					}
					break;
					
				case GameEngine.State.Notification:
					// Unlike the other states, Notification passes 0 rather than a Time.time-based
					// value.
					MenuManager.singleton.SetBlackScreenTarget(1.0f, 0.0f);
					break;
								
				case GameEngine.State.MainMenu:
                    MenuManager.singleton.SetBlackScreenTarget(1, Time.time);
					HUDManager.singleton.hudGameObject.SetActiveRecursively(false);
					
					// Entering the main menu checks for pending notifications.
					NotificationDisplayer.singleton.CheckForNotifications();
					
					break;
				case GameEngine.State.Pause:
					MenuManager.singleton.SetBlackScreenTarget(0.7f, Time.time+0.5f);
					HUDManager.singleton.hudGameObject.SetActiveRecursively(false);
					if(MenuManager.singleton.ingameScore)
					{ 
			            MenuManager.singleton.ingameScore.gameObject.SetActiveRecursively(true);
					}
					break;
				case GameEngine.State.Ending:
					
					HUDManager.singleton.hudGameObject.SetActiveRecursively(false);
					// The fade to black is timed to finish when the ending does.
					MenuManager.singleton.SetBlackScreenTarget(1.0f, Time.time + EndingManager.singleton.endingDuration);
					
					if(MenuManager.singleton.ingameScore)
					{ 
			            MenuManager.singleton.ingameScore.gameObject.SetActiveRecursively(true);
					}
										
					// gameOverCause holds one of the three values passed to EndGame: "death",
					// "busted" or "abandon". "abandon" shows no label, and any other value logs an
					// error.
					if(singleton.gameOverCause == "death")
					{
						if(HUDManager.singleton.gameOverOnDeathLabel)
						{
							HUDManager.singleton.gameOverOnDeathLabel.SetActiveRecursively(true);
							Tools.FadeAlphaHierarchy(new[] { HUDManager.singleton.gameOverOnDeathLabel }, 0.6f, new[] { 0f }, 1f, true);
						}
					}
					else if(singleton.gameOverCause == "busted")
					{
						if(HUDManager.singleton.gameOverOnBustedLabel)
						{
							HUDManager.singleton.gameOverOnBustedLabel.SetActiveRecursively(true);
							Tools.FadeAlphaHierarchy(new[] { HUDManager.singleton.gameOverOnBustedLabel }, 0.6f, new[] { 0f }, 1f, true);
						}
					}
					else if(singleton.gameOverCause == "abandon")
					{ }
					else
					{
						Debug.LogError("Unknown game over cause : " + singleton.gameOverCause);
					}
					
					break;
				case GameEngine.State.ScoreBoard:
					AudioManager.singleton.StopSounds();
					MenuManager.singleton.SetBlackScreenTarget(1, Time.time);
					MenuManager.singleton.LoadGameoverMenu();
					HUDManager.singleton.hudGameObject.SetActiveRecursively(false);
					break;
				case GameEngine.State.Warmup:
					MenuManager.singleton.SetBlackScreenTarget(0.2f, Time.time + 1f);
					WarmupManager.singleton.ShowWarmup();
					break;
			}
			HUDManager.singleton.UpdateDiegeticStatus();
		}
	}
	
	/// <summary>
	/// Works only in Busting or InGame, with no boost already running and at least one charge left.
	/// It uses one charge, stores the new counts, starts the boost on the ship, cancels an active
	/// busting sequence and logs an analytics event.
	/// </summary>
	public void ActivateMegaboost()
	{
		if(state != State.Busting && state != State.InGame)
		{
			return;
		}
		if(megaboostActive || nbMegaboosts == 0)
		{
			return;
		}
		
		megaboostActive = true;
		megaboostProtectionActive = true;
    	// For example, gameTime 20 and megaBoostDuration 5 give an end time of 25.
    	megaboostEndTime = gameTime + Parameters.singleton.megaBoostDuration;
    	nbMegaboosts -= 1;
    	UpdateEquipedItems();
    	
    	FXManager.ActivateMegaboost();
    	nbMegaboostsUsed++;
     	
     	MainShip.singleton.StartMegaboost();
     	AudioManager.singleton.PlayMegaboostSound();
     	  
        if(BustingSequence.singleton.isActive)
        {
        	BustingSequence.singleton.CancelBusting();
        }
        
        HUDManager.singleton.RefreshMegaboostStatus();
        
        Dictionary<string, string> valueByName = new Dictionary<string, string>();
        // Gives the rounded gap from the ship to the closest trooper; for example, 130.6 − 100
        // logs "31", or "None" when there is no trooper. The busting flag below is read after
        // CancelBusting has been called.
        valueByName.Add("Closest trooper distance", TrooperManager.singleton.closestTrooper != null?Mathf.RoundToInt(TrooperManager.singleton.closestTrooper.GetDistance() - MainShip.singleton.GetDistance()).ToString():"None");
		valueByName.Add("In busting sequence", BustingSequence.singleton.isActive?"true":"false");
		valueByName.Add("Time", gameTime.ToString());
		FlurryAgent.singleton.logEvent("Activate megaboost", valueByName);
	}
	
	public void ImpactBlocker()
	{
		// A second hit less than 0.25 s after the last handled one is ignored; for example, hits
		// at 5.0 and 5.1 count once.
		if(gameTime - lastImpactTime < 0.25f) { return; } //avoid double collision
		if(state == State.Ending) { return; }
		// Updated before branching, so the 0.25 s wait applies whether the shield absorbs the hit
		// or not.
		lastImpactTime = gameTime;
		
		if(shieldAvailable)
		{
			nbShieldsUsed++;
			nbShields -= 1;
			UpdateEquipedItems();
			shieldAvailable = false;
			// For example, gameTime 40 with a recovery of 2 lets Update raise the shield after 42,
			// as long as charges remain.
			shieldReactivationTime = gameTime + Parameters.singleton.shieldRecoveryDuration;
			
			FXManager.PlayShieldExplodeAnimation();
			AudioManager.singleton.PlayImpactShieldBlockerSound();
			// The regen sound plays only when a charge is left, which is the same condition Update
			// needs to raise the shield.
			if(nbShields > 0)
				AudioManager.singleton.PlayShieldRegenSound();
			
			HUDManager.singleton.RefreshShieldStatus();
		}
		else
		{
			// With no shield up, the hit destroys the ship and ends the game with cause "death".
			MainShip.singleton.Explode();
			BustingSequence.singleton.CancelBusting();
			AudioManager.singleton.StopSounds();
        	AudioManager.singleton.PlayDeathSound();
			
			EndGame("death");
		}
	}
	
	public void CollideIncapacitor()
	{
		// Incapacitor hits are passed to the ship only in Busting or InGame.
		if(state != State.Busting && state != State.InGame)
		{
			return;
		}
		MainShip.singleton.CollideIncapacitor();
	}
	
	public void ExplodeTrooper()
	{
		nbTroopersExploded++;
	}
	
	public void AbandonGame()
	{
		AudioManager.singleton.StopSounds();
        AudioManager.singleton.PlayAbandonSound();
        EndGame("abandon");
	}
	
	/// <summary>
	/// Clears the magnet and writes 0 for it to PlayerPrefs.
	/// </summary>
	public void RemoveMagnetOnRestart()
	{
		magnetActive = false;
		UpdateEquipedItems();
	}
	
	/// <summary>
	/// A second end while already in Ending is logged and ignored, so the first cause stays. The
	/// method adds the truncated gameTime to PLAY_TIME (59.9 adds 59). highScore compares the
	/// truncated distance with BEST_SCORE, which defaults to -1, so any score counts as high when
	/// none is stored.
	/// </summary>
	void EndGame(string cause)
	{
		if(state == State.Ending)
		{
			FlurryAgent.LogError("Double game ending : " + gameOverCause + " + " + cause);
			return;
		}
		PlayerPrefs.SetInt("PLAY_TIME", PlayerPrefs.GetInt("PLAY_TIME", 0) + (int)gameTime);
		highScore = (int)MainShip.singleton.GetDistance() > PlayerPrefs.GetInt("BEST_SCORE", -1);
		gameOverCause = cause;
    	EndingManager.singleton.ActivateEnding(cause);
    	// Setting Ending calls StateChanged, which reads gameOverCause to pick the label, so the
    	// cause must be assigned first.
    	state = State.Ending;
    	
    	// Measured in Time.time rather than gameTime.
    	postponedEndGameTime = Time.time + 0.1f;
	}
	
	float postponedEndGameTime = -1;
	void EndGamePostponed()
	{
		// Cleared first so Update runs this only once per end of game.
		postponedEndGameTime = -1;
		TrooperManager.singleton.ClearTroopers();
		MenuManager.singleton.UpdateScore((int)MainShip.singleton.GetDistance(), true);
    	
		// The magnet lasts for one run only; the shield and megaboost counts stay as they were at
		// the end.
		magnetActive = false;
		UpdateEquipedItems();
		
		lastScore = (int)MainShip.singleton.GetDistance();
        Dictionary<string, string> valueByName = new Dictionary<string, string>();
        valueByName.Add("Death type", gameOverCause);
		valueByName.Add("Score", lastScore.ToString());
		valueByName.Add("Credits picked up", Store.singleton.GetNewCredits().ToString());
		valueByName.Add("Duration", ((int)gameTime).ToString());
		valueByName.Add("Shields used", nbShieldsUsed.ToString());
		valueByName.Add("Megaboosts used", nbMegaboostsUsed.ToString());
		valueByName.Add("Total played time", PlayerPrefs.GetInt("PLAY_TIME", 0).ToString());
		if(FrameRateAnalyser.singleton)
		{
			valueByName.Add("Min framerate", FrameRateAnalyser.singleton.GetMinFPS().ToString());
			valueByName.Add("Average framerate", FrameRateAnalyser.singleton.GetAverageFPS().ToString());
			valueByName.Add("Max framerate", FrameRateAnalyser.singleton.GetMaxFPS().ToString());
		}
		FlurryAgent.singleton.logEvent("Game ended", valueByName);
		
		// Submits the same truncated distance that was logged as Score.
		OpenFeintController.singleton.SubmitScore(lastScore);
	}
	
	public void Busted()
	{
		FXManager.PlayBustedAnimation();
		AudioManager.singleton.StopSounds();
		AudioManager.singleton.PlayBustedSound();
		EndGame("busted");
	}
	
	/// <summary>
	/// Items can be bought only during Warmup. Each purchase is limited by the per-game maximum and
	/// by Store's own check.
	/// </summary>
	public bool CanBuyMagnet()
	{
		if(state != State.Warmup) { return false; }
		return !magnetActive && Store.singleton.CanBuyMagnet();
	}
	
	public bool CanUnbuyMagnet()
	{
		if(state != State.Warmup) { return false; }
		return magnetActive;
	}
	
	public bool CanBuyShield()
	{
		if(state != State.Warmup) { return false; }
		return nbShields < Parameters.singleton.maxShieldsPerGame && Store.singleton.CanBuyShield();
	}
	
	public bool CanUnbuyShield()
	{
		if(state != State.Warmup) { return false; }
		return nbShields > 0;
	}
	
	public bool CanBuyMegaboost()
	{
		if(state != State.Warmup) { return false; }
		return nbMegaboosts < Parameters.singleton.maxMegaboostsPerGame && Store.singleton.CanBuyMegaboost();
	}
	
	public bool CanUnbuyMegaboost()
	{
		if(state != State.Warmup) { return false; }
		return nbMegaboosts > 0;
	}
	
	/// <summary>
	/// Makes no state or availability check of its own; those conditions are in CanBuyMagnet.
	/// </summary>
	public void BuyMagnet()
	{
		magnetActive = true;
		Store.singleton.BuyMagnet();
		UpdateEquipedItems();
		if(MainShip.singleton.magnetVisual)
		{
			MainShip.singleton.magnetVisual.SetActiveRecursively(true);
		}
		AudioManager.singleton.PlayEquipMagnetSound();
	}
	
	public void UnbuyMagnet()
	{
		magnetActive = false;
		UpdateEquipedItems();
		Store.singleton.UnbuyMagnet();
		AudioManager.singleton.PlayUnequipMagnetSound();
	}
	
	public void BuyShield()
	{
		// Capped at maxShieldsPerGame. The first shield plays the shield-up animation, and
		// shieldAvailable is set at once rather than waiting for Update.
		if(nbShields < Parameters.singleton.maxShieldsPerGame)
		{
			if(nbShields == 0)
			{
				FXManager.PlayShieldUpAnimation();
			}
			nbShields++;
			shieldAvailable = true;
			Store.singleton.BuyShield();
			UpdateEquipedItems();
			AudioManager.singleton.PlayEquipShieldSound();
		}
	}
	
	public void UnbuyShield()
	{
		if(nbShields != 0)
		{
			nbShields--;
			UpdateEquipedItems();
			Store.singleton.UnbuyShield();
			// Removing the last charge lowers the shield and plays the remove animation.
			if(nbShields == 0)
			{
				FXManager.PlayShieldRemoveAnimation();
				shieldAvailable = false;
			}
			AudioManager.singleton.PlayUnequipShieldSound();
		}
	}
	
	public void BuyMegaboost()
	{
		// Capped at maxMegaboostsPerGame; UnbuyMegaboost below does nothing when the count is
		// already zero.
		if(nbMegaboosts < Parameters.singleton.maxMegaboostsPerGame)
		{
			nbMegaboosts++;
			Store.singleton.BuyMegaboost();
			UpdateEquipedItems();
			AudioManager.singleton.PlayEquipMegaboostSound();
		}
	}
	
	public void UnbuyMegaboost()
	{
		if(nbMegaboosts != 0)
		{
			nbMegaboosts--;
			UpdateEquipedItems();
			Store.singleton.UnbuyMegaboost();
			AudioManager.singleton.PlayUnequipMegaboostSound();
		}
	}
	
	public void CancelWarmup()
	{
		// Goes back to the main menu through the setter, so StateChanged applies the menu layout.
		state = State.MainMenu;
		
		AudioManager.singleton.StopSounds();
		AudioManager.singleton.PlayMenuOnClickSound();
	}
	
	public bool IsPlaying()
	{
		// True only in InGame, Warmup and Ending; Update advances gameTime only in these states.
		return state == State.InGame || state == State.Warmup || state == State.Ending;
	}
	
	public bool HasShield()
	{
		// Unlike shieldAvailable, this becomes true as soon as the recovery time has passed, even
		// before Update raises the shield.
		return nbShields > 0 && shieldReactivationTime <= gameTime;
	}
	
	public void PauseGame()
	{
		// The current state is stored so ResumeGame can return to it.
		pausedState = state;
		state = State.Pause;
		AudioManager.singleton.PauseSounds();
		MenuManager.singleton.UpdateScore((int)MainShip.singleton.GetDistance());
	}
	
	public void ResumeGame()
	{
		// Resuming is allowed only from Pause; any other call is logged and ignored.
		if(state != State.Pause)
		{
			FlurryAgent.LogError("Trying to resume but the game is not paused");
			return;
		}
		state = pausedState;
		AudioManager.singleton.ResumeSounds();
	}
	
	public void QuitGame()
	{
		AudioManager.singleton.StopSounds();
		Application.Quit();
	}
	
	public void SkipWarmup()
	{
		AudioManager.singleton.PlayEngineSound(true);
		AudioManager.singleton.PlayTunnelSound();
	    // Time spent in Warmup is discarded, so gameTime counts from the start of InGame.
	    gameTime = 0;
	    
	    nbShieldsAtStart = nbShields;
	        
	    state = State.InGame;
	    
	    AudioManager.singleton.PlayEndWarmUpSound();
	    
	    UnlockSchemeManager.singleton.StartGame();
	    
	    WarmupManager.singleton.HideWarmup();
	    Store.singleton.SkipWarmup();
	    // The state is now InGame, so the magnet is stored as 0 while the shield and megaboost
	    // counts are stored as they are.
	    UpdateEquipedItems();
	    
	    Dictionary<string, string> valueByName = new Dictionary<string, string>();
		valueByName.Add("Shield equiped", nbShields.ToString());
		valueByName.Add("Magnet equiped", magnetActive?"1":"0");
		valueByName.Add("Megaboosts equiped", nbMegaboosts.ToString());
		FlurryAgent.singleton.logEvent("Game started", valueByName);
	}
	
	public int GetMegaboostCount()
	{
		return nbMegaboosts;
	}
	
	public float GetMegaboostProtectionRemainingDuration()
	{
		// For example, an end time of 25 with 1 s of protection at gameTime 24.5 gives 1.5; the
		// result is negative once protection has expired.
		return megaboostEndTime + Parameters.singleton.megaboostProtectionDuration - gameTime;
	}
	
	private void UpdateEquipedItems()
	{
		// The magnet is stored as 1 only in MainMenu, Notification or Warmup. The shield and
		// megaboost counts are stored in any state, so charges used during play lower the saved
		// counts.
		PlayerPrefs.SetInt("EQUIPED_MAGNET", magnetActive && (state == State.MainMenu || state == State.Notification || state == State.Warmup) ? 1 : 0);
		PlayerPrefs.SetInt("EQUIPED_SHIELDS", nbShields);
		PlayerPrefs.SetInt("EQUIPED_MEGABOOSTS", nbMegaboosts);
	}
}
