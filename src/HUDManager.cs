/*
 * Drives the in-game HUD from a single registered instance. Each frame while a game engine exists,
 * it pushes ship, shield, trooper and busting state into shader fill values, indicator visibility
 * and an engine color blend. The shield and megaboost panels are not polled: RefreshShieldStatus
 * and RefreshMegaboostStatus rebuild them on demand. Their comeFromPause flag chooses between
 * replaying the auxiliary panel fade and simply hiding it. The speed bar keeps its smoothed value
 * and damping velocity in fields across frames, and the buttons forward to GameEngine for
 * megaboost and pause.
 */
using UnityEngine;
using System;

public class HUDManager : MonoBehaviour
{
   /// <summary>
   /// Holds the last instance to run Awake; a second instance logs an error and then replaces the
   /// first.
   /// </summary>
   public static HUDManager singleton;

   public GameObject hudGameObject;
   
   public Camera hudCamera;
   
   public GameObject gameOverOnDeathLabel;
   public GameObject gameOverOnBustedLabel;
   
   public GameObject trooperStatusWidget;
   public GameObject trooperRuler;
   public PackedSprite trooperDistanceStripes;
   public Color trooperDistanceStripesColorOn;
   public Color trooperDistanceStripesColorOff;

   public GameObject shieldHudContainer;
   public GameObject shieldHudAuxContainer;
   public Renderer shieldTimerClock;
   public SpriteText shieldCounter;
   public SpriteText shieldChargingCountdown;
   public GameObject shieldStatusActive;
   public GameObject shieldStatusInactive;
   public GameObject shieldStatusCharging;

   public GameObject boosterHudContainer;
   public GameObject boosterHudAuxContainer;
   public SpriteText megaboostCounterLabel;
   public GameObject megaboostButtonActive;
   public GameObject megaboostButtonDisabled;
   public GameObject boosterStatusActive;
   public GameObject boosterStatusInactive;
   public GameObject boosterStatusCharging;
   public GameObject boosterCentralHudContainer;
   public Renderer boosterCentralHudClock;

   public GameObject pauseButton;

   public GameObject trooperShakeOffLabel;
   
   public GameObject speedupLabel;
   
   /// <summary>
   /// Seconds passed to the second fade call on the shield and booster aux containers, after the
   /// first call has faded them in.
   /// </summary>
   public float auxContainerFadeOutTime = 5f;

	/// <summary>
	/// Smoothed speed bar fill, 0 to 1, together with the velocity Mathf.SmoothDamp carries between
	/// frames; both must live in fields or the damping would restart every frame.
	/// </summary>
	private float currentSpeedBarValue;
	private float speedBarSpeed;
	

   void Awake()
   	{
   		if(singleton!=null)
   		{
   			Debug.LogError("There are several HUDs in the scene");
   		}
   		singleton = this;
		
		if(MenuManager.singleton)
		{
   			// Builds the HUD layer's bit mask by raising 2 to the layer index and rounding to an
   			// int, so a layer index of 8 yields 256. The camera is only registered when a
   			// MenuManager exists.
   			MenuManager.singleton.uiManager.AddCamera(hudCamera, Mathf.ClosestPowerOfTwo(Mathf.RoundToInt(Mathf.Pow(2.0f,LayerMask.NameToLayer("HUD")))), float.PositiveInfinity, 1);
		}		
	}
	
	// Use this for initialization
	void Start () 
	{
		// The HUD starts hidden; nothing in this class reactivates hudGameObject.
		hudGameObject.SetActiveRecursively(false);
	}
	
	public void Reset()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// UpdateDiegeticStatus reads GameEngine.singleton without checks, so it only runs once a
		// game engine exists.
		if(GameEngine.singleton)
		{
			UpdateDiegeticStatus();
		}
	}
	
	public void UpdateDiegeticStatus()
	{
		//incapacited status
		if(MainShip.singleton.diegeticIncapacitedStatus)
		{
			// The incapacitated indicator shows while the incapacitation end time is still ahead
			// of game time and the ship has not exploded. Comparing with .active first avoids
			// calling SetActiveRecursively every frame.
			bool shouldBeVisible = ((MainShip.singleton.incapacitedEndTime > GameEngine.singleton.gameTime) && !MainShip.singleton.exploded);
			if(MainShip.singleton.diegeticIncapacitedStatus.active != shouldBeVisible)
			{
				MainShip.singleton.diegeticIncapacitedStatus.SetActiveRecursively(shouldBeVisible);
			}
			
			// An extra indicator appears when turbo is held while the ship is incapacitated.
			bool buttonShouldBeVisible = (shouldBeVisible &&  AbstractInput.singleton.GetTurboSpeed());
			if(MainShip.singleton.turboButIncapacitedIndicator && MainShip.singleton.turboButIncapacitedIndicator.active != buttonShouldBeVisible)
			{
				MainShip.singleton.turboButIncapacitedIndicator.SetActiveRecursively(buttonShouldBeVisible);
			}
		}

		//fx
		bool shouldBeFast = (AbstractInput.singleton.GetTurboSpeed() && (MainShip.singleton.incapacitedEndTime < GameEngine.singleton.gameTime) && GameEngine.singleton.state != GameEngine.State.Warmup && !MainShip.singleton.exploded && GameEngine.singleton.IsPlaying() && !BustingSequence.singleton.isActive);
		// Turbo only counts when it is held, incapacitation has ended, warmup is over, the ship is
		// intact, the game is playing and no busting sequence runs.
		if(shouldBeFast)
		{
			// The blend moves engineColorBlendSpeed per second toward 1 while fast and toward 0
			// otherwise, then is clamped; with a speed of 2, a full swing takes 0.5 s.
			FXManager.singleton.engineColorBlend += FXManager.singleton.engineColorBlendSpeed*Time.deltaTime;
		}
		else
		{
			FXManager.singleton.engineColorBlend -= FXManager.singleton.engineColorBlendSpeed*Time.deltaTime;		
		}
		FXManager.singleton.engineColorBlend =  Mathf.Clamp01(FXManager.singleton.engineColorBlend);
		
		//update shield gauge
		if(GameEngine.singleton.nbShields == 0	|| GameEngine.singleton.shieldAvailable || GameEngine.singleton.state == GameEngine.State.Ending)
		{
			// This branch covers no shields left, a shield ready, or the Ending state. After
			// clamping, a count of zero gives an empty gauge and any count of one or more gives a
			// full one.
			shieldTimerClock.material.SetFloat("_Fill", Mathf.Clamp01(GameEngine.singleton.nbShields));
		}
		else
		{
			// While recharging, the fill is the elapsed fraction of shieldRecoveryDuration: with a
			// 10 s duration and 4 s left, 1 - 4/10 = 0.6. The countdown label puts the remaining
			// seconds, formatted by Tools.ConvertOneDecimal, in place of XXXX in the translated
			// text.
			shieldTimerClock.material.SetFloat("_Fill", 1 - (GameEngine.singleton.shieldReactivationTime - GameEngine.singleton.gameTime)/Parameters.singleton.shieldRecoveryDuration);
			
			Tools.SetLabelText(shieldChargingCountdown, LanguageManager.Translate("INGAME_SHIELD_COOLDOWN").Replace("XXXX",Tools.ConvertOneDecimal(GameEngine.singleton.shieldReactivationTime - GameEngine.singleton.gameTime)));
		}
		
		
		//check if the trooper ruler should be displayed
		if(TrooperManager.singleton.HasActiveTroopers() != trooperRuler.active)
		{
			// The ruler follows whether any trooper is active and is only toggled when that
			// changes.
			trooperRuler.SetActiveRecursively(TrooperManager.singleton.HasActiveTroopers());
		}
		
		//calculate speed bar fill value
		float targetBarFillValue;
		if(MainShip.singleton.hasHighSpeed)
		{
			// The bar is full at the zone's high speed for the ship's distance, raised by half of
			// speedCurveFactorExtFast. A speedHigh of 20 and a factor of 1 give a max of 30, so a
			// ship speed of 15 fills half the bar.
			float maxSpeed = ZoneManager.singleton.GetSpeed(MainShip.singleton.GetDistance()).speedHigh * (1+0.5f*Parameters.singleton.speedCurveFactorExtFast);
			float currentSpeed = MainShip.singleton.shipSpeed;
			
			targetBarFillValue = Mathf.Clamp01(currentSpeed / maxSpeed);
		}
		else
		{
			// Without high speed the target is 0, and the renderer is also disabled below.
			targetBarFillValue = 0;		
		}	
		// A 0.3 s smooth time eases the bar toward its target instead of snapping to it.
		currentSpeedBarValue = Mathf.SmoothDamp(currentSpeedBarValue, targetBarFillValue ,ref speedBarSpeed, 0.3f);
		
		MainShip.singleton.speedBarRenderer.material.SetFloat("_Fill", currentSpeedBarValue);
		MainShip.singleton.speedBarRenderer.enabled = MainShip.singleton.hasHighSpeed;
		
		//update boost gauge
		if(BustingSequence.singleton.isActive)
		{
			// The central booster clock empties as BustingSequence.GetProportion grows.
			boosterCentralHudClock.material.SetFloat("_Fill", 1 - BustingSequence.singleton.GetProportion());
		}
	}
	
	/// <summary>
	/// With comeFromPause set, the aux container is hidden at once instead of replaying its fade in
	/// and timed fade out.
	/// </summary>
	public void RefreshShieldStatus(bool comeFromPause = false)
	{
		// The shield panel only exists in the InGame state, and only for runs that started with
		// shields.
		if((GameEngine.singleton.state == GameEngine.State.InGame) && (GameEngine.singleton.nbShieldsAtStart != 0))
		{
			shieldHudContainer.SetActiveRecursively(true);
			
			// Exactly one of the charging, active and inactive statuses is shown. Charging means
			// shields remain but none is available, active means one is available, and inactive
			// means the count is zero.
			shieldStatusCharging.SetActiveRecursively(GameEngine.singleton.nbShields != 0 && !GameEngine.singleton.shieldAvailable);
			shieldChargingCountdown.gameObject.SetActiveRecursively(GameEngine.singleton.nbShields != 0 && !GameEngine.singleton.shieldAvailable);
			
			shieldStatusActive.SetActiveRecursively(GameEngine.singleton.nbShields != 0 && GameEngine.singleton.shieldAvailable);
			shieldStatusInactive.SetActiveRecursively(GameEngine.singleton.nbShields == 0);
			
			Tools.SetLabelText(shieldCounter, GameEngine.singleton.nbShields.ToString());
			
			if(!comeFromPause)
			{
				// The first call is flagged true with a zero entry; the second is flagged false
				// with auxContainerFadeOutTime, so the panel appears and later goes away.
				Tools.FadeAlphaHierarchy(new GameObject[]{shieldHudAuxContainer},0.8f,new float[]{0},1,true);
				Tools.FadeAlphaHierarchy(new GameObject[]{shieldHudAuxContainer},0.8f,new float[]{auxContainerFadeOutTime},1,false);
			}	
			else
			{
				shieldHudAuxContainer.SetActiveRecursively(false);	
			}
		}
		else
		{
			shieldHudContainer.SetActiveRecursively(false);	
		}
	}
	
	/// <summary>
	/// Follows the same pattern as RefreshShieldStatus for megaboosts, except that the whole
	/// booster container is hidden once none remain.
	/// </summary>
	public void RefreshMegaboostStatus(bool comeFromPause = false)
	{
		if(GameEngine.singleton.state == GameEngine.State.InGame)
		{
			boosterHudContainer.SetActiveRecursively(true);
			
			if(GameEngine.singleton.nbMegaboosts != 0)
			{
				megaboostButtonActive.SetActiveRecursively(true);
				megaboostButtonDisabled.SetActiveRecursively(false);
				boosterStatusActive.SetActiveRecursively(GameEngine.singleton.nbMegaboosts!=0);
				boosterStatusInactive.SetActiveRecursively(GameEngine.singleton.nbMegaboosts==0);

				// XXXX in the translated text becomes the remaining megaboost count.
				Tools.SetLabelText(megaboostCounterLabel,LanguageManager.Translate("INGAME_MEGABOOST_LEFT").Replace("XXXX",GameEngine.singleton.nbMegaboosts.ToString()));
			
				if(!comeFromPause)
				{
					Tools.FadeAlphaHierarchy(new GameObject[]{boosterHudAuxContainer},0.8f,new float[]{0},1,true);
					Tools.FadeAlphaHierarchy(new GameObject[]{boosterHudAuxContainer},0.8f,new float[]{auxContainerFadeOutTime},1,false);
				}	
				else
				{
					boosterHudAuxContainer.SetActiveRecursively(false);	
				}
			}
			else
			{
				boosterHudContainer.SetActiveRecursively(false);	
			}
			
			
			if(BustingSequence.singleton.isActive)
			{
				// While a busting sequence runs, the central booster clock is faded in as well.
				Tools.FadeAlphaHierarchy(new GameObject[]{boosterCentralHudContainer},0.8f,new float[]{0},1,true);
			}
		}
		else
		{	
			boosterHudContainer.SetActiveRecursively(false);	
		}
	}
	
	public void ShowSpeedupMessage()
	{
		speedupLabel.SetActiveRecursively(true);
		// Fades in right away, then makes a second call flagged false with a 2.0 entry and 0.4
		// instead of 0.8.
		Tools.FadeAlphaHierarchy(new GameObject[]{speedupLabel},0.8f,new float[]{0},1,true);
		Tools.FadeAlphaHierarchy(new GameObject[]{speedupLabel},0.4f,new float[]{2.0f},1,false);
					
	}
	
	public void ActivateMegaboost()
	{
		GameEngine.singleton.ActivateMegaboost();
	}
	
	public void PauseGame()
	{
		// An analytics event is logged before the game pauses.
		FlurryAgent.singleton.logEvent("Press PAUSE GAME");
		GameEngine.singleton.PauseGame();
	}
}
