using UnityEngine;

public class FXManager : MonoBehaviour
{
	public static bool  graphicsHQOn;

	/// <summary>
	/// The shield animation.
	/// </summary>
	public Animation shieldAnimation;
	
	/// <summary>
	/// The megaboost FX.
	/// </summary>
	public GameObject megaboostFX;

	/// <summary>
	/// The blocker destroy FX.
	/// </summary>
	public GameObject blockerDestroyFXPrefab;
	
	/// <summary>
	/// The incapacitor destroy FX.
	/// </summary>
	public GameObject incapacitorDestroyFXPrefab;

	/// <summary>
	/// The ship explosion FX.
	/// </summary>
	public GameObject shipExplosionPrefab;
	
	/// <summary>
	/// The busted animation.
	/// </summary>
	public Animation bustedAnimation;

	/// <summary>
	/// The camera incapacitor impact animation.
	/// </summary>
	public Animation cameraIncapacitorImpactAnimation;
	
	/// <summary>
	/// The camera blocker impact animation.
	/// </summary>
	public Animation cameraBlockerImpactAnimation;


	/// <summary>
	/// The camera speed lines FX.
	/// </summary>
	public Renderer	speedLines;
	
	/// <summary>
	/// The dummy100m placed at 100m in front of the ship.
	/// It is used to position the speed lines effect.
	/// </summary>
	public Transform dummy100m;


	/// <summary>
	/// Light 0 color for dynamic troopers lights.
	/// </summary>
	public Color 	trooperLight0;

	/// <summary>
	/// Light 1 color for dynamic troopers lights.
	/// </summary>
	public Color 	trooperLight1;


	/// <summary>
	/// The speed at which the fog color is changed when speed changes.
	/// </summary>
	public float		engineColorBlendSpeed;

	/// <summary>
	/// The blend from colorLow (= base color) to colorHigh (fast color).
	/// </summary>
	public float		engineColorBlend;
	
	/// <summary>
	/// The low speed color.
	/// </summary>
	public Color	engineColorLow;
	
	/// <summary>
	/// The high speed color.
	/// </summary>
	public Color	engineColorHigh;

	/// <summary>
	/// The color factor applied to dynamic light oranges.
	/// </summary>
	public float	engineColorLightFactor;
	
	/// <summary>
	/// The speed at which the fog color is changed when speed changes.
	/// </summary>
	public float		megaboostColorBlendSpeed;
	
	/// <summary>
	/// The blend from colorLow (= base color) to colorHigh (fast color).
	/// </summary>
	public float		megaboostColorBlend;
	
	/// <summary>
	/// The low speed color.
	/// </summary>
	public Color	megaboostColorLow;
	
	/// <summary>
	/// The high speed color.
	/// </summary>
	public Color	megaboostColorHigh;

	/// <summary>
	/// The color of the fog for the background.
	/// The background fog is mostly transparent with a bit of this color (white).
	/// </summary>
	public Color	fogColor;

	/// <summary>
	/// The color of the first gradient element.
	/// </summary>
	public Color	fogRampColor1;
	
	/// <summary>
	/// The color of the second gradient element.
	/// </summary>
	public Color	fogRampColor2;

	/// <summary>
	/// The parameters of the gradient (defined in a 0..1 range).
	/// Controls how the color progressively changes from color1 to color2.
	/// </summary>
	public Vector4	fogParameters;

	/// <summary>
	/// The scale of the fog/gradient along the world x, y and z axes.
	/// </summary>
	public Vector4	fogScale;
	
	/// <summary>
	/// The max distance for fog in front of the ship.
	/// </summary>
	public float	fogDepth;
	
	/// <summary>
	/// The color of the ground.
	/// </summary>
	public Color	groundColor;

	/// <summary>
	/// The light exponential decay factor.
	/// </summary>
	public float	lightDecay;

	/// <summary>
	/// The current (smoothed) speed lines filling.
	/// </summary>
	static float	currentSpeedLineFill;

	/// <summary>
	/// The speed lines filling velocity used for smoothing.
	/// </summary>
	static float	currentSpeedLineFillSpeed;

	/// <summary>
	/// The trooper distance used for the dynamic lights glow.
	/// </summary>
	static float	trooperDistance;


	/// <summary>
	/// Last FXManager to run Awake wins. Every static request method below goes through this
	/// reference and assumes a live manager, so calling one before Awake runs, or after the manager
	/// is destroyed, dereferences null.
	/// </summary>
	public static FXManager singleton = null;


	void  Awake()
	{
		// A second manager only logs an error. It still replaces the first as the singleton, so
		// shader globals end up with whichever manager's values are written last.
		if (singleton)
		{
			Debug.LogError ("There are several FXManagers in the scene");
		}
		
		singleton = this;

		// High-quality graphics start as ToggleHQ last saved them, off by default, and the menu
		// button is synced to that state.
		graphicsHQOn=PlayerPrefs.GetInt("GRAPHICS_HIGH", 0)==1;
		if(MenuManager.singleton)
		{
			MenuManager.singleton.SetGraphicsButtonState(graphicsHQOn);
		}
	}
	
	
	/// <summary>
	/// Shader globals are pushed once, so changing these colours or fog fields in the inspector at
	/// runtime has no effect until Start runs again. Only the two blend amounts are refreshed every
	/// frame.
	/// </summary>
	void  Start()
	{
		Shader.SetGlobalColor ("_engineColor1", engineColorLow);
		Shader.SetGlobalColor ("_engineColor2", engineColorHigh);

		Shader.SetGlobalColor ("_megaboostColor1", megaboostColorLow);
		Shader.SetGlobalColor ("_megaboostColor2", megaboostColorHigh);

		Shader.SetGlobalColor ("_FogColor", fogColor);
		Shader.SetGlobalColor ("_FogRampColor1", fogRampColor1);
		Shader.SetGlobalColor ("_FogRampColor2", fogRampColor2);
		Shader.SetGlobalFloat  ("_FogDepth", fogDepth);	
		Shader.SetGlobalVector ("_FogScale", fogScale);	
		Shader.SetGlobalVector ("_FogParameters", fogParameters);	

		Shader.SetGlobalColor	("_GroundColor", groundColor);	
		// Light decay is authored a hundred times larger than the shader uses it. An inspector
		// value of 5 reaches the shader as 0.05.
		Shader.SetGlobalFloat	("_LightDecay", lightDecay*0.01f);	
	}


	void  Update()
	{
		// The blend amounts are sent before UpdateLights changes megaboostColorBlend, so the
		// shader lags the tunnel lights by one frame.
		Shader.SetGlobalFloat ("_engineFill", engineColorBlend);
		Shader.SetGlobalFloat ("_megaboostFill", megaboostColorBlend);

		UpdateLights ();
	}


	#region FX request

	/// <summary>
	/// Plays the shield impact animation.
	/// </summary>
	public static void  PlayShieldImpactAnimation()
	{
		// Impact only shows while a shield is up. The removal and explosion animations below skip
		// this check because they run as the shield goes away.
		if (GameEngine.singleton.HasShield () && singleton.shieldAnimation)
			singleton.shieldAnimation.Play ("SFX_Shield_Impact");
	}

	/// <summary>
	/// Hides the shield instantly.
	/// </summary>
	public static void  HideShieldInstantly()
	{
		if (singleton.shieldAnimation)
			singleton.shieldAnimation.Play ("SFX_Shield_HideInstantaneously");
	}

	/// <summary>
	/// Plays the shield removal animation (can happen when the helmet got hit by an ogrid ray).
	/// </summary>
	public static void  PlayShieldRemoveAnimation()
	{
		if (singleton.shieldAnimation)
			singleton.shieldAnimation.Play ("SFX_Shield_Remove");
	}
	
	/// <summary>
	/// Plays the shield exploding animation.
	/// </summary>
	public static void  PlayShieldExplodeAnimation()
	{
		if (singleton.shieldAnimation)
			singleton.shieldAnimation.Play ("SFX_Shield_Explode");
	}

	/// <summary>
	/// Plays the shield going up animation.
	/// </summary>
	public static void  PlayShieldUpAnimation()
	{
		if (singleton.shieldAnimation)
			singleton.shieldAnimation.Play ("SFX_Shield_Up");
	}


	/// <summary>
	/// Plays the busted animation, showing the scene's light switching off for some time.
	/// </summary>
	public static void  PlayBustedAnimation()
	{
		if (singleton.bustedAnimation)
			singleton.bustedAnimation.Play ();
	}


	/// <summary>
	/// Activates the megaboost FX.
	/// </summary>
	public static void  ActivateMegaboost()
	{
		if (singleton.megaboostFX)
			singleton.megaboostFX.SetActiveRecursively (true);
	}

	/// <summary>
	/// Deactivates the megaboost FX.
	/// </summary>
	public static void  DeactivateMegaboost()
	{
		if (singleton.megaboostFX)
			singleton.megaboostFX.SetActiveRecursively (false);
	}


	/// <summary>
	/// Spawns the incapacitor destroy FX at the given position.
	/// Typically used when the ship destroys an apparatus.
	/// </summary>
	public static void SpawnIncapacitorDestroyFX (Vector3 position, Quaternion rotation)
	{
		if(singleton.incapacitorDestroyFXPrefab)
			Destroy(Instantiate (singleton.incapacitorDestroyFXPrefab, position, rotation), 5.0f);
	}
	
	/// <summary>
	/// Spawns the blocker destroy FX at the given position.
	/// Typically used when the ship's ogrid is down.
	/// </summary>
	public static void SpawnBlockerDestroyFX (Vector3 position, Quaternion rotation)
	{
		if(singleton.blockerDestroyFXPrefab)
			Destroy(Instantiate (singleton.blockerDestroyFXPrefab, position, rotation), 5.0f);
		
		// The camera shake plays even when no blocker prefab is assigned. It is still subject to
		// the high-quality check.
		PlayCameraBlockerImpactAnimation ();
	}


	/// <summary>
	/// Spawns the ship explosion FX at the ship's position.
	/// Typically used when the ship is busted.
	/// </summary>
	public static GameObject SpawnShipExplosionFX ()
	{
		if (singleton.shipExplosionPrefab)
		{
			GameObject	newShipExplosion = (GameObject) Instantiate (singleton.shipExplosionPrefab, MainShip.singleton.actualShip.transform.position, MainShip.singleton.actualShip.transform.rotation);
			// The explosion is parented to the ship so it follows the ship's motion. Callers get
			// null when no prefab is set and must handle that.
			newShipExplosion.transform.parent = MainShip.singleton.actualShip;
		return newShipExplosion;}
		else
		{
			return null;
		}
	}


	/// <summary>
	/// Enables or disables the speed lines post process FX.
	/// </summary>
	public static void  EnableSpeedLinesPostFX (bool enable, float targetProportion)
	{
		// Update speed lines position
		Vector3	dummy100mScreenPos = GameCamera.singleton.cam.WorldToScreenPoint (singleton.dummy100m.position);
		// The point is projected back onto a plane 2 units in front of the camera. This keeps the
		// speed-line quad on the screen line toward the 100 m dummy but right in front of the
		// camera.
		dummy100mScreenPos.z = 2;
		singleton.speedLines.transform.position = GameCamera.singleton.cam.ScreenToWorldPoint (dummy100mScreenPos);
		
		//Note: Convert the target proportion from [0;1] to [0;0.5] since we're talking about a proportion of half screen)
		currentSpeedLineFill=Mathf.SmoothDamp (currentSpeedLineFill, targetProportion, ref currentSpeedLineFillSpeed, 0.1f);
		// The shader fill measures half the screen, so a smoothed target of 1 reaches the material
		// as 0.5.
		singleton.speedLines.material.SetFloat ("_Fill", currentSpeedLineFill*0.5f);
	
		// Show speed lines when there is something to show
		enable=currentSpeedLineFill>=0.001f;
		// The renderer is only assigned on change, so it is not written every frame.
		if (singleton.speedLines.enabled != enable)
			singleton.speedLines.enabled = enable;
	}


	public static void  PlayStartGameAnimation ()
	{
		PlayCameraIncapacitorImpactAnimation ();
	}


	/// <summary>
	/// Plays the camera incapacitor impact animation.
	/// </summary>
	public static void  PlayCameraIncapacitorImpactAnimation()
	{
		// Camera animations play only in high-quality mode. In low quality this call, and
		// PlayStartGameAnimation, do nothing.
		if (graphicsHQOn && singleton.cameraIncapacitorImpactAnimation)
			singleton.cameraIncapacitorImpactAnimation.Play ();
	}

	/// <summary>
	/// Plays the camera blocker impact animation.
	/// </summary>
	public static void  PlayCameraBlockerImpactAnimation()
	{
		if (graphicsHQOn && singleton.cameraBlockerImpactAnimation)
			singleton.cameraBlockerImpactAnimation.Play ();
	}


	/// <summary>
	/// Sets the trooper distance used to perform created dynamic lights glow.
	/// </summary>
	public static void  SetTrooperLightsDistance (float trooperDistance)
	{
		FXManager.trooperDistance = trooperDistance;
	}


	/// <summary>
	/// Updates the tunnel light of the previous tunnel section, the current one and the 2 next ones (order -1, 0, 1, 2).
	/// Light properties are updated to the ship position and to the current ship speed (faster = lighter).
	/// </summary>
	void  UpdateLights ()
	{
		// Outside play the megaboost blend freezes and the tunnel lights keep their last colour.
		if (!GameEngine.singleton.IsPlaying ())
			return;
		
		// megaboost FX
		if (GameEngine.singleton.megaboostActive)
		{
			singleton.megaboostColorBlend += singleton.megaboostColorBlendSpeed * Time.deltaTime;
		}
		else
		{
			singleton.megaboostColorBlend -= singleton.megaboostColorBlendSpeed * Time.deltaTime;
		}
		// The blend ramps linearly by the set speed. With a speed of 2 it takes 0.5 s to go from 0
		// to 1.
		singleton.megaboostColorBlend = Mathf.Clamp01 (singleton.megaboostColorBlend);
		
		// setup dynamic light
		Color	light = Color.black;

		// trooper glow - between two lights
		if (trooperDistance != 0)
		{
			// The factor is 0 while the ship is at least the warning distance short of the
			// trooper, and rises linearly to 1 as it reaches it. It stays at 1 once the ship is
			// level with or past the trooper.
			float	factor = 1-Mathf.Clamp01 (-(MainShip.singleton.GetDistance () - trooperDistance)/Parameters.singleton.trooperWarningWidgetGyroDistance);
			// Sin goes negative, so weights run from -1 to 1 on light0 and from 2 to 0 on light1.
			// At factor 1 the result can reach twice each colour or a negative component.
			float	pulse = Mathf.Sin (Time.time*4);

			light = (pulse*singleton.trooperLight0*2 + (1-pulse)*singleton.trooperLight1*2) * factor;
		}
		
		Color	orangeLight = engineColorHigh * engineColorBlend;
		Color	shipLight = Color.black;

		shipLight += light;
		shipLight += megaboostColorHigh * megaboostColorBlend;
		shipLight += orangeLight*engineColorLightFactor;
		// The ship is lit across four sections. They run from one section behind to two ahead,
		// each located by ship distance plus i times section length.
		for (int i=-1 ; i<=2 ; ++i)
		{
			VirtualTunnelSection	tunnelSection = TunnelManager.singleton.GetTunnelSection (MainShip.singleton.GetDistance () + i*Parameters.singleton.sectionLength);

			if (tunnelSection && tunnelSection.graphicalTunnelSection)
				tunnelSection.graphicalTunnelSection.SwitchOnLight (MainShip.singleton.actualShip.position, shipLight);
		}
	}
	
	#endregion
	
	#region Graphics HQ on/off
	
	public void ToggleHQ()
	{
		graphicsHQOn=!graphicsHQOn;
		// The stored preference is read back by Awake on the next start.
		PlayerPrefs.SetInt("GRAPHICS_HIGH", graphicsHQOn?1:0);
		
		// update UI
		MenuManager.singleton.SetGraphicsButtonState(graphicsHQOn);
	}

	
	#endregion
}
