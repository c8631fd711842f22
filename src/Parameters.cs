using UnityEngine;

/// <summary>
/// Tuning values edited in the inspector and read through the singleton; the const keys below are
/// PlayerPrefs names.
/// </summary>
public class Parameters : MonoBehaviour
{

    public static Parameters singleton;

    /* ----------------------------------------------------
     * Meta-Game parameters
     */
       
    #region Safely persisted preferences (plist, unarchived when install over)
    /// <summary>
    /// Best score.
    /// </summary>
    public const string BEST_SCORE = "BEST_SCORE";
    /// <summary>
    /// Play time.
    /// </summary>
    public const string PLAY_TIME = "PLAY_TIME";
    /// <summary>
    /// Magnet equiped.
    /// </summary>
    public const string EQUIPED_MAGNET = "EQUIPED_MAGNET";
    /// <summary>
    /// Shield equiped.
    /// </summary>
    public const string EQUIPED_SHIELDS = "EQUIPED_SHIELDS";
    /// <summary>
    /// Megaboost equiped.
    /// </summary>
    public const string EQUIPED_MEGABOOSTS = "EQUIPED_MEGABOOSTS";
    /// <summary>
    /// Tutorial "tilt to control" shown.
    /// </summary>
    public const string TUTO_TILT_SHOWN = "TUTO_TILT_SHOWN";
    /// <summary>
    /// Tutorial "touch to control" shown.
    /// </summary>
    public const string TUTO_TOUCH_SHOWN = "TUTO_TOUCH_SHOWN";
    /// <summary>
    /// Tutorial "touch to control on trooper" shown.
    /// </summary>
    public const string TUTO_TOUCH_SHOWN_ON_TROOPER = "TUTO_TOUCH_SHOWN_ON_TROOPER";
    /// <summary>
    /// Tutorial "incapacitating trooper" shown.
    /// </summary>
    public const string TUTO_INC_SHOWN = "TUTO_INC_SHOWN";
    /// <summary>
    /// Tutorial "incapacitating trooper on collision" shown.
    /// </summary>
    public const string TUTO_INC_SHOWN_ON_COLLISION = "TUTO_INC_SHOWN_ON_COLLISION";
    /// <summary>
    /// Keys for the UnlockSchemeManager states; renaming one makes saved progress load as the
    /// default state again.
    /// </summary>
    public const string UNLOCK_SHIELD_STATE = "UNLOCK_SHIELD_STATE";
	public const string UNLOCK_MAGNET_STATE = "UNLOCK_MAGNET_STATE";
    public const string UNLOCK_MEGABOOST_STATE = "UNLOCK_MEGABOOST_STATE";
    #endregion
    #region Unsafely persisted preferences (plist, deleted when install over)
    /// <summary>
    /// Credits value.
    /// </summary>
    public const string CREDITS = "CREDITS";
    /// <summary>
    /// Sound activated.
    /// </summary>
	public const string SOUND_ON = "SOUND_ON";
    /// <summary>
    /// Use regular textures.
    /// </summary>
	public const string GRAPHICS_HIGH = "GRAPHICS_HIGH";
    /// <summary>
    /// Flurry in-game adverstisement index.
    /// </summary>
    public const string INGAME_NOTIFICATION_INDEX = "INGAME_NOTIFICATION_INDEX";
    #endregion

    public float centrifugalForceFactor;

    public string SeparatorMeta = "Meta";

    // Version
    public string versionName = "0.5";

    public string SeparatorGameplay = "Gameplay";

    /* ------------------------------------------------------
     * Gameplay parameters
     */
    // To modify a value in play-mode, double lck on the value located in the play field right col
    // Modifying public fields during play mode has no consequence on the instance.

    // Megaboost
    public int maxMegaboostsPerGame = 2; // Maximum number of megaboosts consumable per game (by using shift key)
    /// <summary>
    /// bustingDurationWhenMegaboostAvailable must stay above 3/2 of this value, so 2.8 needs more
    /// than 4.2.
    /// </summary>
    public float megaBoostDuration = 2.8f; // Duration of haze zone
    public float megaboostProtectionDuration = 0.5f; // Time where player is invincible after having ended haze with success
    // Shields
    public int maxShieldsPerGame = 5; // Maximum number of shields consumable per game (by pressing S)
    public float shieldRecoveryDuration = 10; // Time of regeneration between two shields
    // Trooper
    public float trooperStartDistance = -100; // Distance before player ship where trooper starts appearing
    public float trooperShakeOffDistance = -300; // Distance before player ship where trooper starts disappearing
    public float trooperWarningWidgetDistance = -300; // Warning widget appears 'distance' before shaking off
    public float trooperWarningWidgetGyroDistance = -120; // Warning widget gyro rotation
    public float trooperWarningWidgetSprites = -60; // Warning widget sprites visibility
    public float trooperAnimationDistance = 100;    // distance of animation start AFTER player ship, so trooper is ALREADY on ship.
    public float trooperStayBackDistance = -20;    // distance of animation start AFTER player ship, so trooper is ALREADY on ship.
    public float trooperBustingDistance = 20; // Distance in front of the player as the trooper's busting target position
    public float trooperBustingSmoothTime = 0.5f; // Time in which the trooper heads towards the busting position (when it's moving toward)
    /// <summary>
    /// With megaBoostDuration at 2.8 this needs to exceed 4.2.
    /// </summary>
    public float bustingDurationWhenMegaboostAvailable = 4.5f; // How long we should stay at the busting position, while waiting for the megaboost (must be > 3/2 * megaBoostDuration)
    public float bustingDurationWhenNoMegaboost = 1.5f; // How long we should stay at the busting position, when out of megaboosts
    public float coefDistanceIncapacitors = 1.75f; // During haze zone, the distance of release, centered on player +- this coef
    public float distanceDrones = 10; // After release, how long are the drones moving, before fading away
    public float inpacitedDuration = 3f; // In how much time are player controls back
    // Game economy
    public int priceShield = 100;
    public int priceMagnet = 500;
    public int priceMegaBoost = 1500;
    // Distance warm-up
    public float warmupDuration = 12; // How long until the chuttable start text disappears

    /// <summary>
    /// Text placed in front of credit amounts in EZ GUI labels; the bracketed part is read as a
    /// colour code.
    /// </summary>
    public string creditSymbol = "[#1796E5]#";

    public string SeparatorCamera = "Camera";
    // Camera
    public float viewDistance = 600; // Distance of in-tunnel clipping, can't see at a further distance
    /// <summary>
    /// Must stay above viewDistance so tunnels are built before they can be seen.
    /// </summary>
    public float precomputationDistance = 2000; // Distance for create/destroy one tunnel
    public float viewDistanceBack = -200; // Distance of opaque black fog
    /// <summary>
    /// Negative values are measured behind the ship.
    /// </summary>
    public float logicalBackwardViewDistance = -2000; // Distance of regeneration
    public float cameraBackwardPositionNormal = -16; // Player camera y position relative to ship
    public float cameraSmoothTime = 2; // Smooth coef between normal and megaboost camera positions
    public float cameraLookUpSmoothTime = 0.5f; // Smooth coef when camera is looking up (megaboost)
    public float cameraMaxOffset = 5; // When viewing from behind, the total offset (avg of several factors) can not be 'more' than this value
    public float cameraLookAtMaxOffset = 1.5f; // NOT USED
    public float cameraDownOffset = -3; // NOT USED
    public float cameraMaxSpeed = 45; // NOT USED
    public float cameraPositionAboveShip = 3; // Base height of camera
    public float cameraBaseFOV = 60; // Zoom settings, in fact this is an axial zoom
    public float cameraAccFOV = 70; // When boosting
    public float cameraDecFOV = 50; // When braking
    public float cameraFOVChangeTime = 0.2f; // Smooth time of zoom change
    public float cameraFOVReturnTime = 1; // Smooth time of only *returning* zoom change
    public float turbulenceFactor = 0.2f; // amount of camera shake
    public float cameraBackwardPositionMegaboost = -8; // NOT USED
    public float cameraMaxOffsetMegaboost = 10; // NOT USED

    public string SeparatorTunnel = "Tunnel";
    // Tunnel
    public float sectionLength = 100; // Size of one section
    public float tunnelRadius = 8.5f; // Tunnel radius
    // Curve speed
       // where the player will slow down when curving
       // formula : computed curve angle in bezier-derivative system / these parameters
    public float speedCurveMinimumAngle = 20; // if curve angle is below this, nothing happens
    public float speedCurveTresholdExtSmall = 15; // max smallest curve treshold, not used
    /// <summary>
    /// Threshold values are divisors of the bezier-derived curve angle: an angle of 100 over 50
    /// gives 2.
    /// </summary>
    public float speedCurveTresholdExtLarge = 50; // max big curve treshold
    public float speedCurveTresholdIntLarge = 40; // biggest curve inside, magnitude computation minimal value
    public float speedCurveFactorExtFast = 0.6f; // fast curve = snaking fast = fast decrease in speed
    public float speedCurveFactorExtSlow = 0.3f; // slow curve = slow snaking down sloooow increase speed
    public float speedCurveFactorIntSlow = -0.4f;
    public float speedCurveFactorIntVerySlow = -0.8f;
    /** keep trace of finite curve derivative
     * + -15 is normal
     * + (-15*2)/50 approx -0.6f for max speed change, where minimal pitch is -15 and divider so that approximately 50 's is max 
     * this makes player stack between rail curves if speed set too high 
     */
    public float speedCurveRadialPosition = 9.2f; //radial position where to put the curve positionner

    public string SeparatorShip = "Ship";
    // Ship
    // NOT USED
    public float shipProperty_HandlingFactor_accel = 1.0f;
    // NOT USED
    public float shipHandlingSpeed_Slow = 1;
    public float shipHandlingSpeed_Fast = 2.5f;
    // DEPRECATED, keeping it lower then ship colliders
    public float collideRadiusForward = 2f;
    public float collideRadiusLateral = 2f;
    // CreditCollider
    public float grabRadiusForward = 3f;
    public float grabRadiusLateral = 3f;
    public float grabRadiusForwardMagnet = 10f;
    public float grabRadiusLateralMagnet = 10f;
    // Physics
    // Acceleration is at 500, but the ship accelerates faster at lower speed due to the computation formula
    public float shipAcceleration = 500; // hides speed decrease due to curves and causes speed chimges at incline changes
    public float shipDeceleration = 500; // ship only goes down...  counters inertia in tunnel curves (otherwise we'd accelerate in opposite curves)
    public float megaBoostSpeed = 300; // maximum speed of ship on megaboost
    public float shipMegaboostDeceleration = 100; // After megaboost, player goes back to normal speed
    public float maxLateralSpeed = 220; // Ship lateral speed
    public float absoluteLateralSpeed = 400; // max lateral, applies to physiscs computation only
    public float lateralAcceleration = 2200; // light acceleration to make it feel instant but player has a bit of time to rotate ship + control lateral position
    public float lateralDeceleration = 550;  // deceleration though is much faster to keep up with tunnel curves


    // rotations params is for smoothdamp and control separation (pitch) / ailerons (lateral rotation adding)
    public string SeparatorShipPhysics = "Ship physics";
    public float shipBrakeHalosTimer = 0.6f; // timer that makes the brake halos fade at 0
    public float shipAileronsMaxRotation = 0.5f; // lattitude lag duration for ship lateral rotation option override
    public float shipMaxRotationZDeg = 20f;  // ship max rotation when stop detects lateralMovement==0 (+ lag)
    public float shipMaxRotationYDeg = 10f;  // ship max roll (x)
    public float shipRotationSpeedZ = 150.0f; // NOT USED
    public float shipOppositeAileronsMaxRotation = 0.3f;
    public float megaboostLandingDuration = 2.0f; // NOT USED
    // NOT USED (replaced with accumulative vars (+= from 0 to minus HUGE val)
    public float shipPhysicsSpeedupPitch = -15;
    public float shipPhysicsSpeedcurveVeryFastPitch = -25;
    public float shipPhysicsSpeedcurveFastPitch = -20;
    public float shipPhysicsSpeedcurveSlowPitch = 5;
    public float shipPhysicsSpeedcurveVerySlowPitch = 10;
    public float shipPhysicsAccelerationPitchDuration = 0.3f; // loop time to go from vmin to vmax for pitch calculation
    // aerodynamic drag param, 'different' from value above : here is SmoothDamp(value, bla, bla, THIS)
    // less smoothing produces more instant speed (lag smoothing)
    // be warned, pitch computation formula require instant smooth (expected) zero to pitch lag ang. rot.
    // ((see getPlayerControlsPitch))
    // else our control of the ship is totally beeped (rel. Escape From Dragon) ((Escape from dragon))
    // cause formula has no max value nor fit to smoothing
    public float shipPhysicsSmoothTimeRoll = 0.15f;
    public float shipPhysicsSmoothTimeRollBack = 0.8f;
    public float shipPhysicsSmoothTimeYaw = 0.15f;
    public float shipPhysicsSmoothTimeYawBack = 0.8f;
    public float shipPhysicsSmoothTimePitch = 0.15f;
    public float shipPhysicsSmoothTimePitchBack = 0.8f;
    // min/max ship impact angular rotation
    public float shipPhysicsImpactMinAngle = 5;
    public float shipPhysicsImpactMaxAngle = 10;
    // NOT USED
    // ship oscilation'ing over curves'
    public float shipSpeedCurveHeight = 2f; // main height of ship curving (curve stubspot is 3)
    public float shipOscillationFreq = 0.5f; // oscillation frequency 
    public float rotationOscillationRelativeDelay = -0.4f; // oscillation intermediate all player stabilized rotations offset
    public float shipOscillationVerticalAmplitude = 0.2f; // main amplitude
    public float shipOscillationLateralAmplitude = 0.4f;
    public float shipOscillationRotationAmplitude = 5f; // nearly full rotation oscillation max
    public float maxShipHeight = 7; // max inclination player can constraint himself to


    /* ----------------------------------------------------
     * Credits bonus parameters
     */
    public string SeparatorCreditBonuses = "Credit bonuses";
    public float grabAnimDistance = 1.8f; // pickup distance
    public float creditAcceleration = 200; // so that bonus is smooth
    // Unity link sets credit attraction area in scene (see SPHERE Collider on Ship)
    // ship trajectory deprecated ? (DEPRECATED, with formula (grabRadius + creditRadius)^2 see CreditBonus.FixedUpdate)
    public float bonusGrabInitInfluenceDuration = 3f; // how long before auto attraction of credits


    /* ----------------------------------------------------
    * Awake
    */
    void Awake()
    {
        if (singleton != null)
            Debug.LogError("There are several sets of Parameters in the scene");
        singleton = this;
    }

    /// <summary>
    /// Derived rather than set in the inspector, so it follows the large threshold: 40 gives about
    /// 13.33.
    /// </summary>
    public float speedCurveTresholdIntSmall
    {   // computation by accessing what is needed to get instead of setting them
        // by arbitrary changes in inspector
        get
        {
            return speedCurveTresholdIntLarge * 0.333333f;
        }
    }
}
