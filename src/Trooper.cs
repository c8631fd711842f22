/*
 * Moves one pursuing trooper along the tunnel's distance axis, relative to MainShip. Update works
 * in phases. Once the ship comes within trooperAnimationDistance, the trooper plays its start
 * animation and registers as pending. Within trooperStartDistance it becomes active. While moving,
 * it chases at a speed built from the zone's speed range and speedLevel until it starts busting,
 * is held back or escapes. A megaboost that passes through it explodes it.
 */
using UnityEngine;

public class Trooper : Entity
{
	public Transform trooperIndicator;
	public Transform[] trooperIndicatorGraphics;
	public Animation startChaseAnimation;
	public GameObject bustRay;
	public GameObject AnimLights;
	public GameObject GyroLights;
	public SpriteText distanceLabel;
	public TrooperManager.TrooperType type;
	public float speedLevel;
	
	private bool started;
	[HideInInspector]public bool moving;
	[HideInInspector]public bool busting;
	/// <summary>
	/// Trooper-minus-ship gap and its rate, seeded when busting starts and then advanced by
	/// SmoothDamp.
	/// </summary>
	private float bustingRelativeDistance;
	private float bustingRelativeSpeed;
	/// <summary>
	/// When set, the indicator graphics are hidden and HasActiveTroopers may ignore this trooper
	/// whenever megaboost is active.
	/// </summary>
	[HideInInspector]public bool megaboostOnAtStart;
		
	void Start()
	{
		// Detached so SetIndicatorPosition can place it in world space; DeleteTrooper therefore
		// destroys it separately.
		trooperIndicator.parent = null;
		bustRay.SetActiveRecursively(false);
	}
	
	void Update()
	{
		if(!GameEngine.singleton.IsPlaying())
		{
			return;
		}
		
		if(moving)
		{
			// distanceInt is ship minus trooper. A trooper 5 ahead shows 15 M, and one 20 ahead,
			// the busting gap, shows 0 M.
			int distanceInt = Mathf.RoundToInt(MainShip.singleton.GetDistance()-GetDistance());
			Tools.SetLabelText(distanceLabel, Mathf.Max(0,distanceInt+20).ToString()+" M");

			AnimLights.renderer.enabled = true;
			
			if(!busting)
			{
				VirtualTunnelSection tunnelSection = TunnelManager.singleton.GetTunnelSection(GetDistance());
				
				// E.g. speedLow 10, speedHigh 20 and speedLevel 0.25 give 12.5.
				float baseSpeed = ZoneManager.singleton.GetSpeed(MainShip.singleton.GetDistance()).speedLow * (1.0f - speedLevel) + ZoneManager.singleton.GetSpeed(MainShip.singleton.GetDistance()).speedHigh * speedLevel;
				float trooperSpeed = baseSpeed;
				float targetSpeed = baseSpeed;
				
				if(type == TrooperManager.TrooperType.Medium)
				{
					// Capped at 95% of speedHigh: 12.5 × 1.083 ≈ 13.5, which is under the cap of
					// 19.
					trooperSpeed = Mathf.Min(trooperSpeed * (1.0f + speedLevel/3.0f), 0.95f * ZoneManager.singleton.GetSpeed(MainShip.singleton.GetDistance()).speedHigh);
					targetSpeed = baseSpeed;
					
					// The target boost depends on a random draw that is re-rolled every frame. The
					// threshold is 0.33 up to speedLevel 0.2 and 0.25 above it.
					if(tunnelSection.HasSpeedCurve())
					{
						if(speedLevel <= 0.2)
						{
							if(Randomizer.RandomFloat() >= 0.33)
							{
								targetSpeed = GetTargetSpeedMedium(tunnelSection, targetSpeed);
							}
						}
						else
						{
							if(Randomizer.RandomFloat() >= 0.25)
							{
								targetSpeed = GetTargetSpeedMedium(tunnelSection, targetSpeed);
							}
						}
					}
				}
				else if(type == TrooperManager.TrooperType.Hard)
				{
					// Unlike Medium, Hard always uses speedCurveFactorExtFast, whatever its angle
					// to the bend.
					trooperSpeed = Mathf.Min(trooperSpeed * (1.1f + speedLevel/3.0f), 0.95f * ZoneManager.singleton.GetSpeed(MainShip.singleton.GetDistance()).speedHigh);
					targetSpeed = baseSpeed;
					
					if(tunnelSection.HasSpeedCurve())
					{
						if(speedLevel <= 0.2)
						{
							if(Randomizer.RandomFloat() >= 0.33)
							{
							    float speedCurveIntensity = tunnelSection.GetSpeedCurveIntensity();
								targetSpeed *= 1.0f + speedCurveIntensity * Randomizer.RandomFloat() * Parameters.singleton.speedCurveFactorExtFast;
							}
						}
						else
						{
							if(Randomizer.RandomFloat() >= 0.25)
							{
							    float speedCurveIntensity = tunnelSection.GetSpeedCurveIntensity();
								targetSpeed *= 1.0f + speedCurveIntensity * Randomizer.RandomFloat() * Parameters.singleton.speedCurveFactorExtFast;
							}
						}
					}	
				}
				
				
				
				// Calculating speed
				
				if(trooperSpeed < targetSpeed)
				{
					// trooperSpeed is rebuilt from baseSpeed each frame. This step therefore moves
					// it by at most one frame's acceleration or deceleration toward targetSpeed,
					// without overshooting.
					if(type == TrooperManager.TrooperType.Hard)
					{
						trooperSpeed += (1.0f+speedLevel)*Parameters.singleton.shipAcceleration*Time.deltaTime;
					}
					else
					{
						trooperSpeed += Parameters.singleton.shipAcceleration * Time.deltaTime;
					}
					
					if(trooperSpeed > targetSpeed)
					{
						trooperSpeed = targetSpeed;
					}
				}
				else if(trooperSpeed > targetSpeed)
				{
					trooperSpeed -= Parameters.singleton.shipDeceleration * Time.deltaTime;
					
					if(trooperSpeed < targetSpeed)
					{
						trooperSpeed = targetSpeed;
					}
				}
				
				float previousTrooperDistance = GetDistance();
				
				SetDistance(GetDistance() + trooperSpeed * Time.deltaTime);
				
				// Explodes the trooper when the ship's move this frame, from previousDistance to
				// now, overlaps the trooper's own move. This way a fast frame cannot skip past it.
				if(GameEngine.singleton.megaboostActive && Mathf.Min(GetDistance(),previousTrooperDistance) < MainShip.singleton.GetDistance() && 
				   Mathf.Max(GetDistance(),previousTrooperDistance) > MainShip.singleton.previousDistance)
				{
					ExplodeTrooper();
				}
				
				// end of speeding
				
				if(!BustingSequence.singleton.isActive && !GameEngine.singleton.megaboostProtectionActive && GameEngine.singleton.state != GameEngine.State.Ending && GetDistance()-MainShip.singleton.GetDistance() >= 20 && !GameEngine.singleton.megaboostActive)
				{
					// Busting needs no running sequence, no megaboost or protection, a game that
					// is not ending and a lead of at least 20. The gap and any positive closing
					// speed seed the SmoothDamp used below.
					BustingSequence.singleton.StartBusting(this);
					bustingRelativeDistance = GetDistance()-MainShip.singleton.GetDistance();
					bustingRelativeSpeed = Mathf.Max(0.0f,trooperSpeed-MainShip.singleton.shipSpeed);
				}
				else
				{
					// Non-leaders, and every trooper during busting or protection, are capped at
					// trooperStayBackDistance ahead of the ship.
					if(GameEngine.singleton.megaboostProtectionActive || BustingSequence.singleton.isActive || TrooperManager.singleton.closestTrooper != this)
					{
						if(GetDistance() > MainShip.singleton.GetDistance()+Parameters.singleton.trooperStayBackDistance)
						{
							SetDistance(MainShip.singleton.GetDistance()+Parameters.singleton.trooperStayBackDistance);
						}
					}
					
					// TrooperEscaped counts the escape and has the manager unlist and destroy this
					// trooper.
					if(GetDistance() < MainShip.singleton.GetDistance()+Parameters.singleton.trooperShakeOffDistance)
					{
						TrooperManager.singleton.TrooperEscaped(this);
					}
				}
			}
			else
			{
				bustRay.transform.LookAt(MainShip.singleton.actualShip);
				bustRay.transform.localScale = new Vector3(bustRay.transform.localScale.x,bustRay.transform.localScale.y,(MainShip.singleton.actualShip.position-bustRay.transform.position).magnitude*2.5f);
				
				// Keeps the trooper locked to the ship while easing the gap toward
				// trooperBustingDistance.
				bustingRelativeDistance = Mathf.SmoothDamp(bustingRelativeDistance, Parameters.singleton.trooperBustingDistance, ref bustingRelativeSpeed, Parameters.singleton.trooperBustingSmoothTime);
				SetDistance(MainShip.singleton.GetDistance()+bustingRelativeDistance);
			}
			
			SetIndicatorPosition();
		}
		else if(MainShip.singleton.GetDistance()+Parameters.singleton.trooperStartDistance > GetDistance())
		{
			moving = true;
			TrooperManager.singleton.SetTrooperActive(this);
		}
		else if(MainShip.singleton.GetDistance()+Parameters.singleton.trooperAnimationDistance > GetDistance())
		{
			if(!started)
			{
				startChaseAnimation.Play("TrooperStart");
				GyroLights.SetActiveRecursively(true);
				GyroLights.animation.Play();
				
				TrooperManager.singleton.SetPendingTrooper(this);
				
				if(GameEngine.singleton.megaboostActive)
				{
					megaboostOnAtStart = true;
				}
				
				started = true;
				AudioManager.singleton.playTrooperIntro();
			}
			
			SetIndicatorPosition();
			
			// The idle trooper is stationary, so only the ship's move from previousDistance to now
			// has to cross it.
			if(GameEngine.singleton.megaboostActive && GetDistance() < MainShip.singleton.GetDistance() && GetDistance() > MainShip.singleton.previousDistance)
			{
				ExplodeTrooper();
			}
		}
		
		SetAngle(MainShip.singleton.GetAngle());
	}
	
	private void ExplodeTrooper()
	{
		GyroLights.animation.Stop();
		GyroLights.SetActiveRecursively(false);
		
		TrooperManager.singleton.DeleteTrooper(this);
		AudioManager.singleton.PlayTrooperDestroySound();
		GameEngine.singleton.ExplodeTrooper();
	}
	
	private void SetIndicatorPosition()
	{
		// Hidden only while megaboost is active for a trooper that started under megaboost.
		bool renderGraphics = !GameEngine.singleton.megaboostActive || !megaboostOnAtStart;
		
		foreach(Transform t in trooperIndicatorGraphics)
		{
			t.renderer.enabled = renderGraphics;
		}
		
		// E.g. a gap of 15 over a trooperShakeOffDistance of 60 gives 0.25; GetIndicatorPosition
		// clamps values outside 0–1.
		float proportion = (GetDistance()-MainShip.singleton.GetDistance()) / Parameters.singleton.trooperShakeOffDistance;
		trooperIndicator.position = TrooperManager.singleton.GetIndicatorPosition(proportion);
	}
	
	private float GetTargetSpeedMedium(VirtualTunnelSection tunnelSection, float targetSpeed)
	{
	    float speedCurveIntensity = tunnelSection.GetSpeedCurveIntensity();
		// The bend direction is converted from radians to degrees. E.g. angle 10 with a bend of
		// π/2 gives |90+10−90| = 10.
		float angleDifference = Mathf.Abs(Tools.ClampAngle180(90.0f+GetAngle()-tunnelSection.bendDirectionAngle*180.0f/Mathf.PI));
		
		// Below the small threshold the fast factor applies, and below the large one the slow
		// factor. Otherwise the target is returned unchanged.
		if(angleDifference < Parameters.singleton.speedCurveTresholdExtSmall)
		{
			targetSpeed *= 1.0f + speedCurveIntensity * Randomizer.RandomFloat() * Parameters.singleton.speedCurveFactorExtFast;
		}
		else if(angleDifference < Parameters.singleton.speedCurveTresholdExtLarge)
		{
			targetSpeed *= 1.0f + speedCurveIntensity * Randomizer.RandomFloat() * Parameters.singleton.speedCurveFactorExtSlow;
		}
		
		return targetSpeed;
	}
	
	public void DeleteTrooper()
	{
		Destroy(gameObject);
		
		if(trooperIndicator != null)
		{			
			Destroy(trooperIndicator.gameObject);
		}
	}
	
	public void LightenSections()
	{
		FXManager.SetTrooperLightsDistance(GetDistance());
	}
	
	public void SetBusting(bool enable)
	{
		busting = enable;
		bustRay.SetActiveRecursively(enable);
	}
	
	public float GetDistanceToShip()
	{
		return GetDistance()-MainShip.singleton.GetDistance();
	}
}
