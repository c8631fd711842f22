/*
 * Drives the player ship every frame: Update reads input through AbstractInput.singleton and state
 * from GameEngine, then either runs the normal lateral, forward and vertical steps or the
 * megaboost animation, followed by rotation, engine scale, boost effects and the inherited
 * TransformEntityPosition. ComputeTargetSpeed sets the target speed, and its side effects set
 * pitch, effects, engine size and brake halos. MoveForward then moves shipSpeed toward that
 * target, and PlaceActualShip and Rotate smooth the visible ship toward the heights and angles the
 * other steps leave in shared fields. incapacitedEndTime, set by CollideIncapacitor or
 * StartBustingMode, gates speed, boost effects and IsGoingFast. Awake must run before other
 * scripts use the singleton or the input, and Reset does nothing until Parameters.singleton
 * exists.
 */
using UnityEngine;

/// <summary>
/// Properties of the ship
/// </summary>
public class MainShip : Entity
{
    /// <summary>
    /// Assigned in Awake; this class also reads it back, as AnimateMegaboost does when it takes the
    /// ship angle.
    /// </summary>
    public static MainShip singleton;

    /// <summary>
    /// Switched on and off each frame by UpdateBoostEffects, boostFX on turbo and megaboostFX on
    /// megaboost.
    /// </summary>
    public GameObject[] boostFX;
    public GameObject[] megaboostFX;
    public GameObject turnHaloLeft;
    public GameObject turnHaloRight;
    public GameObject brakeHalo1;
    public GameObject brakeHalo2;

    public Transform leftAileron;
    public Transform rightAileron;

    /// <summary>
    /// actualShip is the child that PlaceActualShip offsets from this transform; physicalShip is
    /// the child that Rotate re-orients and Explode hides.
    /// </summary>
    public Transform actualShip;
    public Transform physicalShip;

    public GameObject diegeticIncapacitedStatus;

    public GameObject magnetVisual;

    public GameObject highSpeedFX;
    public GameObject speedCurveSFXHigh;
    public GameObject speedCurveSFXLow;

    public GameObject bustSphere;

    public Transform[] engines;
    public Renderer speedBarRenderer;
    public GameObject turboButIncapacitedIndicator;

    /// <summary>
    /// Forward speed in distance units per second, moved toward ComputeTargetSpeed's result; at 0,
    /// MoveLaterally does nothing.
    /// </summary>
    [HideInInspector]
    public float shipSpeed = 1;
    /// <summary>
    /// Distance held just before the most recent IncreaseDistance call in MoveForward or
    /// AnimateMegaboost.
    /// </summary>
    [HideInInspector]
    public float previousDistance = 0;

    /// <summary>
    /// Radial distance of actualShip from the tunnel axis, smoothed by PlaceActualShip;
    /// tunnelRadius puts the ship on the wall and smaller values lift it inward.
    /// </summary>
    [HideInInspector]
    public float distFromTunnelCenter = 8f;
    private float lateralSpeed = 0;
    private Vector3 rotationSpeed = new Vector3(0, 0, 0);
    /// <summary>
    /// Set to -1 whenever turbo is not in use; on the first turbo frame it records gameTime so the
    /// pitch-up can be timed.
    /// </summary>
    private float turboStartTime;

    /// <summary>
    /// Angles in degrees. The motion code writes targetRotation, Rotate eases currentRotation
    /// toward it, and HitAnimation writes currentRotation directly so the ship jolts and then
    /// settles.
    /// </summary>
    Vector3 targetRotation = Vector3.zero;
    Vector3 currentRotation = Vector3.zero;

    /// <summary>
    /// gameTime until which the ship is slowed; speed logic compares against this time, and
    /// isIncapacited only drives the ship sound.
    /// </summary>
    public float incapacitedEndTime = 0;
    public bool isIncapacited = false;
    [HideInInspector]
    public bool exploded = false;

    [HideInInspector]
    public Vector3 actualShipLocalPosition;

    [HideInInspector]
    public bool hasHighSpeed;

    /// <summary>
    /// Above 0 the brake halos show while it counts down. Turbo sets it to -1, and only a value of
    /// -1 or less restarts the countdown, so the halos flash once per turbo release.
    /// </summary>
    float brakeHalosTimer = 0;
    float verticalSpeed = 0;

    public Animation shieldImpactAnimation;

    /// <summary>
    /// Uniform engine scale; the speed-curve branch of ComputeTargetSpeed sets the target and
    /// UpdateEngineSize eases the current value toward it.
    /// </summary>
    float engineTargetSize = 1, engineCurrentSize = 1;

    float engineGrowSpeed = 0;

	/// <summary>
	/// Also chooses the input source: tilt only on Android, keyboard and tilt combined elsewhere.
	/// </summary>
	private void Awake()
	{
        // If the singleton is already set, then something is very wrong
        if (singleton != null)
        {
            // Only logs; the newer ship still overwrites the singleton below.
            Debug.LogError("Another MainShip already exists");
        }

        // We create the singleton used throughout the game
        singleton = this;

        if (Application.platform == RuntimePlatform.Android)
        {
            AbstractInput.singleton = new TiltInput(2);
        }
        else
        {
            AbstractInput.singleton = new MultipleInput(
                    new KeyboardInput(),
                    new TiltInput(2)
                );
        }
	}

    /// <summary>
    /// Frame of the last Reset; MoveForward does not add distance until two frames later.
    /// </summary>
    int startFrame;

    /// <summary>
    /// Explosion effect made by Explode; destroyed again by Reset or by the next Explode.
    /// </summary>
    GameObject shipExplosion;

    /// <summary>
    /// Puts the ship back at distance 0 and angle 0, stopped on the tunnel wall, with halos, pitch
    /// targets and engine scale cleared.
    /// </summary>
    public void Reset()
    {
        // Do not do anything if the parameters object
        // is not already loaded.
        if (!Parameters.singleton)
        {
            return;
        }

        if (shipExplosion)
        {
            Destroy(shipExplosion);
        }

        // Reset game parameters
        SetDistance(0);
        SetAngle(0);
        shipSpeed = 0;
        lateralSpeed = 0;
        distFromTunnelCenter = Parameters.singleton.tunnelRadius;
        rotationSpeed.x = 0;
        rotationSpeed.y = 0;
        rotationSpeed.z = 0;
        verticalSpeed = 0;
        brakeHalosTimer = 0;
        physicalShip.localRotation = Quaternion.identity;
        targetRotation = Vector3.zero;
        // Same spot PlaceActualShip gives when distFromTunnelCenter equals tunnelRadius and both
        // offsets are zero.
        actualShip.localPosition = new Vector3(0f, -Parameters.singleton.tunnelRadius, 0f);
        // Recorded so MoveForward's frame guard skips distance gain right after a reset.
        startFrame = Time.frameCount;
        // Shows the ship mesh again after Explode hid it.
        physicalShip.gameObject.SetActiveRecursively(true);
        exploded = false;
        incapacitedEndTime = 0;
        FXManager.EnableSpeedLinesPostFX(false, 0);
        engineCurrentSize = 1;
        engineTargetSize = 1;
        engineGrowSpeed = 0;
    }

    /// <summary>
    /// Velocity state that SmoothDamp keeps between frames while busting slows the ship;
    /// StartBustingMode sets it to zero.
    /// </summary>
    private float bustingDeceleration;

    /// <summary>
    /// The incapacity expiry check comes before the playing check, so the flag and its sound clear
    /// even while the game is paused or not running.
    /// </summary>
    void Update()
    {
        if (isIncapacited && incapacitedEndTime < GameEngine.singleton.gameTime)
        {
            isIncapacited = false;
            AudioManager.singleton.StopIncapacitedShipSound();
        }

        if (!GameEngine.singleton.IsPlaying())
        {
            return;
        }

        // While megaboost protection lasts, AnimateMegaboost replaces the three normal steps, and
        // it calls the forward and lateral steps itself once megaboostActive ends.
        if (GameEngine.singleton.megaboostProtectionActive)
        {
            AnimateMegaboost();
        }
        else
        {
            // Steering reads the tunnel section at the current distance before MoveForward
            // advances it; MoveVertically reads the section after the advance.
            MoveLaterally();
            MoveForward(Parameters.singleton.shipDeceleration);
            MoveVertically();
        }

        Rotate();
        UpdateEngineSize();
        UpdateBoostEffects();

        // Called after every change made this frame to distance, angle and local placement.
        TransformEntityPosition();


        // The bust sphere follows BustingSequence's state and is only switched when the two
        // differ.
        if (BustingSequence.singleton.isActive != bustSphere.active)
        {
            bustSphere.SetActiveRecursively(BustingSequence.singleton.isActive);
        }
    }

    /// <summary>
    /// Pitch is always negative, between -max and -min; yaw and roll get random magnitudes in [min,
    /// max] and a random sign.
    /// </summary>
    protected void HitAnimation(float strength = 100)
    {
        currentRotation.x = Randomizer.RandomFloat(-Parameters.singleton.shipPhysicsImpactMaxAngle, -Parameters.singleton.shipPhysicsImpactMinAngle);

        currentRotation.y = Randomizer.RandomFloat(Parameters.singleton.shipPhysicsImpactMinAngle, Parameters.singleton.shipPhysicsImpactMaxAngle) * (Randomizer.RandomBool() ? 1 : -1);

        currentRotation.z = Randomizer.RandomFloat(Parameters.singleton.shipPhysicsImpactMinAngle, Parameters.singleton.shipPhysicsImpactMaxAngle) * (Randomizer.RandomBool() ? 1 : -1);
    }

    // Change ship angle based on input
    void MoveLaterally()
    {
        // A stopped ship does not turn, gets no curve pull and plays no aileron animation.
        if (shipSpeed == 0)
        {
            return;
        }

        float handlingMultiplier;
        // Turbo gives faster handling except during warmup.
        if (AbstractInput.singleton.GetTurboSpeed() && GameEngine.singleton.state != GameEngine.State.Warmup)
        {
            handlingMultiplier = Parameters.singleton.shipHandlingSpeed_Fast;
        }
        else
        {
            handlingMultiplier = Parameters.singleton.shipHandlingSpeed_Slow;
        }

        // Busting fades steering out, e.g. a proportion of 0.25 leaves 0.75 of the normal target.
        float finalMultiplier = 1;
        if(BustingSequence.singleton.isActive)
        {
            finalMultiplier = 1-BustingSequence.singleton.GetProportion();
        }

        float lateral = AbstractInput.singleton.GetLateral();
        // For example, maxLateralSpeed 100, handling 1.2 and input -0.5 give a target of -60.
        float targetLateralSpeed = Parameters.singleton.maxLateralSpeed * handlingMultiplier * lateral * finalMultiplier;
        // lateralSpeed moves toward the target by acceleration times handling factor times
        // deltaTime and stops on it without overshoot, e.g. a step of 200 × 0.02 = 4 takes 0 to
        // -4.
        if (lateralSpeed > targetLateralSpeed)
        {
            lateralSpeed -= Parameters.singleton.lateralAcceleration * Parameters.singleton.shipProperty_HandlingFactor_accel * Time.deltaTime;

            if (lateralSpeed < targetLateralSpeed)
            {
                lateralSpeed = targetLateralSpeed;
            }
        }
        else if (lateralSpeed < targetLateralSpeed)
        {
            lateralSpeed += Parameters.singleton.lateralAcceleration * Parameters.singleton.shipProperty_HandlingFactor_accel * Time.deltaTime;
            if (lateralSpeed > targetLateralSpeed)
            {
                lateralSpeed = targetLateralSpeed;
            }
        }
        // Hard limit that applies whatever the handling multipliers produce.
        lateralSpeed = Mathf.Clamp(lateralSpeed, -Parameters.singleton.absoluteLateralSpeed, Parameters.singleton.absoluteLateralSpeed);

        // With no input the target is already 0, and this adds extra braking; Min stops the speed
        // from crossing zero.
        if (lateral == 0)
        {
            if (lateralSpeed > 0)
            {
                lateralSpeed -= Mathf.Min(Parameters.singleton.lateralDeceleration * Parameters.singleton.shipProperty_HandlingFactor_accel * Time.deltaTime, lateralSpeed);
            }


            if (lateralSpeed < 0)
            {
                lateralSpeed += Mathf.Min(Parameters.singleton.lateralDeceleration * Parameters.singleton.shipProperty_HandlingFactor_accel * Time.deltaTime, -lateralSpeed);
            }
        }

        // The angle is frozen during megaboost; the speed curve below is skipped then too.
        if (!GameEngine.singleton.megaboostActive)
        {
            SetAngle(GetAngle() + lateralSpeed * Time.deltaTime);
        }

        // Speed curving
        VirtualTunnelSection section = TunnelManager.singleton.GetTunnelSection(entityDistance);
        if (section.HasSpeedCurve())
        {
            if (!GameEngine.singleton.megaboostActive && !BustingSequence.singleton.isActive)
            {
                float intensity = section.GetSpeedCurveIntensity();

                // After wrapping by Tools.ClampAngle180, deltaAngle is zero when the angle equals
                // the bend direction in degrees minus 90, the side ComputeTargetSpeed treats as
                // the outer, fastest part of the curve.
                float deltaAngle = Tools.ClampAngle180(90 + GetAngle() - section.bendDirectionAngle * 180 / Mathf.PI);
                // The pull grows with the offset, curve intensity and speed. For example, an angle
                // of 30 and a bend of π/2 give deltaAngle 30, and the correction then pushes the
                // angle back toward 0.
                float correction = -deltaAngle * Time.deltaTime * intensity * Parameters.singleton.centrifugalForceFactor * shipSpeed;

                // The clamp limits the correction to removing the offset, so the ship can reach
                // the target angle but never pass it in one frame.
                if (deltaAngle > 0)
                {
                    correction = Mathf.Clamp(correction, -deltaAngle, 0);
                }
                else
                {
                    correction = Mathf.Clamp(correction, 0, -deltaAngle);
                }

                SetAngle(GetAngle() + correction);
            }
        }

        // The visual lean follows the raw input, not the smoothed lateralSpeed.
        AnimateItemsOnRotation(lateral);
    }

    // Animate the ship itself and its items on rotation
    void AnimateItemsOnRotation(float lateral)
    {

        // Capping deltaTime at 0.05 keeps one long frame from swinging the ailerons too far.
        float multiplier = Parameters.singleton.shipRotationSpeedZ * Mathf.Min(Time.deltaTime, 0.05f);

        // Roll and yaw targets scale with the input; Rotate eases the model toward them.
        targetRotation.z = -lateral * Parameters.singleton.shipMaxRotationZDeg;
        targetRotation.y = lateral * Parameters.singleton.shipMaxRotationYDeg;

        // Ailerons rotation
        if (lateral < -0.01f)
        {

            // Each aileron closes a fraction of the gap between its localRotation.x value and the
            // limit, so it moves less as it nears the limit.
            if (leftAileron.localRotation.x < Parameters.singleton.shipAileronsMaxRotation)
            {
                leftAileron.Rotate((Parameters.singleton.shipAileronsMaxRotation - leftAileron.localRotation.x) * multiplier, 0, 0);
            }

            if (rightAileron.localRotation.x > -Parameters.singleton.shipOppositeAileronsMaxRotation)
            {
                rightAileron.Rotate(-(Parameters.singleton.shipOppositeAileronsMaxRotation + rightAileron.localRotation.x) * multiplier, 0, 0);
            }
            if (lateral < -0.3f)
            {
                turnHaloLeft.active = !exploded;
            }
            else
            {
                turnHaloLeft.active = false;
            }
            turnHaloRight.active = false;
        }
        else if (lateral > 0.01f)
        {
            if (rightAileron.localRotation.x < Parameters.singleton.shipAileronsMaxRotation)
            {
                rightAileron.Rotate((Parameters.singleton.shipAileronsMaxRotation - rightAileron.localRotation.x) * multiplier, 0, 0);
            }

            if (leftAileron.localRotation.x > -Parameters.singleton.shipOppositeAileronsMaxRotation)
            {
                leftAileron.Rotate(-(Parameters.singleton.shipOppositeAileronsMaxRotation + leftAileron.localRotation.x) * multiplier, 0, 0);
            }

            if (lateral > 0.3f)
            {
                turnHaloRight.active = !exploded;
            }
            else
            {
                turnHaloRight.active = false;
            }
            turnHaloLeft.active = false;
        }
        else
        {
            // Neutral input eases both ailerons back toward zero by the same fraction.
            leftAileron.Rotate(-leftAileron.localRotation.x * multiplier, 0, 0);
            rightAileron.Rotate(-rightAileron.localRotation.x * multiplier, 0, 0);
            turnHaloLeft.active = false;
            turnHaloRight.active = false;
        }
    }

    /// <summary>
    /// The deceleration argument lets the end of megaboost slow the ship at its own rate;
    /// acceleration always uses shipAcceleration.
    /// </summary>
    void MoveForward(float deceleration)
    {
        float targetSpeed = ComputeTargetSpeed();

        VirtualTunnelSection section = TunnelManager.singleton.GetTunnelSection(entityDistance);

        if (shipSpeed < targetSpeed)
        {
            shipSpeed += Parameters.singleton.shipAcceleration * Time.deltaTime;

            if (shipSpeed > targetSpeed)
            {
                shipSpeed = targetSpeed;
            }

            // The camera's target FOV changes only while the speed is changing; at target speed no
            // FOV call is made.
            GameCamera.singleton.SetTargetFOV(Parameters.singleton.cameraAccFOV);
        }
        else if (shipSpeed > targetSpeed)
        {
            shipSpeed -= deceleration * Time.deltaTime;

            if (shipSpeed < targetSpeed)
            {
                shipSpeed = targetSpeed;
            }

            GameCamera.singleton.SetTargetFOV(Parameters.singleton.cameraDecFOV);
        }

        if (brakeHalosTimer > 0)
        {
            brakeHalo1.active = !exploded;
            brakeHalo2.active = !exploded;
            brakeHalosTimer -= Time.deltaTime;
        }
        else
        {
            brakeHalo1.active = false;
            brakeHalo2.active = false;
        }
		
        // Ratio of the entity's distance to the bend's centre over the visible ship's distance,
        // e.g. 50 / 40 = 1.25, so distance grows 25% faster than shipSpeed alone.
        float radius_distant = (section.rotationCenter - transform.position).magnitude;
        float radius_close = (section.rotationCenter - actualShip.position).magnitude;

        float speedMult = radius_distant / radius_close;

		// The ratio is ignored during warmup.
		if(GameEngine.singleton.state == GameEngine.State.Warmup)
		{
			speedMult = 1.0f;
		}

        // Skips the advance on the reset frame and the next one, e.g. a Reset on frame 100 first
        // adds distance on frame 102.
        if (Time.frameCount > (startFrame + 1))
        {
            previousDistance = GetDistance();
            IncreaseDistance(shipSpeed * speedMult * Time.deltaTime);
        }
    }

    /// <summary>
    /// Works in a fixed order: incapacity, then turbo, then cruise picks the base target; megaboost
    /// overrides it, warmup zeroes it, the speed curve scales it except during megaboost or
    /// busting, a negative result is replaced by 1, and the Ending state forces 0. The branches
    /// also set pitch, effects, engine size, brake halos and hasHighSpeed.
    /// </summary>
    float ComputeTargetSpeed()
    {
        VirtualTunnelSection section = TunnelManager.singleton.GetTunnelSection(entityDistance);

        bool hasAccelerated = false;
        bool hasBraked = false;
        float targetSpeed;

        // Slowdown is decided by the end time, not by the isIncapacited flag.
        if (incapacitedEndTime > GameEngine.singleton.gameTime)
        {
            if (BustingSequence.singleton.isActive)
            {
                // While busting, the target slides toward 0 with a smooth time equal to the time
                // left, so it nears zero about when the incapacity ends.
                targetSpeed = Mathf.SmoothDamp(shipSpeed, 0, ref bustingDeceleration, incapacitedEndTime - GameEngine.singleton.gameTime);
            }
            else
            {
                // The zone speed table is read at the current distance.
                targetSpeed = ZoneManager.singleton.GetSpeed(GetDistance()).speedIncapacited;
                targetRotation.x = 0;
                turboStartTime = -1;

            }
            FXManager.EnableSpeedLinesPostFX(false, 0);
            hasHighSpeed = false;

            // Stop speed effect
            if (!GameEngine.singleton.megaboostActive)
            {
                FXManager.EnableSpeedLinesPostFX(false, 0);
            }
        }
        else if (AbstractInput.singleton.GetTurboSpeed() && GameEngine.singleton.state != GameEngine.State.Warmup)
        {
            targetSpeed = ZoneManager.singleton.GetSpeed(GetDistance()).speedHigh;
            // -1 arms the halos so releasing turbo starts their countdown.
            brakeHalosTimer = -1; // Disable brake halos

            // Pitch animation
            if (turboStartTime == -1)
            {
                turboStartTime = GameEngine.singleton.gameTime;
            }

            // For example, a turbo start at 10 and a duration of 0.5 keep the nose pitched until
            // gameTime 10.5.
            if (turboStartTime + Parameters.singleton.shipPhysicsAccelerationPitchDuration < GameEngine.singleton.gameTime)
            {
                targetRotation.x = 0;
            }
            else
            {
                targetRotation.x = Parameters.singleton.shipPhysicsSpeedupPitch;
            }
            hasAccelerated = true;

            // Line intensity is speed over the fastest curve speed, e.g. 80 / (100 × 1.6) = 0.5.
            FXManager.EnableSpeedLinesPostFX(true, shipSpeed / (targetSpeed * (1 + Parameters.singleton.speedCurveFactorExtFast)  ));

            hasHighSpeed = true;
        }
        else
        {
            turboStartTime = -1;
            targetRotation.x = 0;

            targetSpeed = ZoneManager.singleton.GetSpeed(GetDistance()).speedLow;
            if (brakeHalosTimer <= -1)
            {
                brakeHalosTimer = Parameters.singleton.shipBrakeHalosTimer;
            }
            hasBraked = true;

            // Stop speed effect
            if (!GameEngine.singleton.megaboostActive)
            {
                FXManager.EnableSpeedLinesPostFX(false, 0);
            }
            hasHighSpeed = false;
        }

        // Overrides whatever the branch above set.
        if(exploded)
        {
            hasHighSpeed = false;
        }

        // Both flags are false while incapacitated.
        AudioManager.singleton.PlayEngineSecondarySound(hasAccelerated, hasBraked);

        if (GameEngine.singleton.megaboostActive)
        {
            // Boost speed
            targetSpeed = Parameters.singleton.megaBoostSpeed;
            targetRotation.x = 0;
            FXManager.EnableSpeedLinesPostFX(true, 1);
        }

        if (GameEngine.singleton.state == GameEngine.State.Warmup)
        {
            // No speed
            targetSpeed = 0;
            targetRotation.x = 0;
        }

        // Speed curving
        if (section.HasSpeedCurve() && !GameEngine.singleton.megaboostActive && !BustingSequence.singleton.isActive)
        {
            float intensity = section.GetSpeedCurveIntensity();
            float deltaAngle = Tools.ClampAngle180(90 + GetAngle() - section.bendDirectionAngle * 180 / Mathf.PI);
            float absDeltaAngle = Mathf.Abs(deltaAngle);
            if(absDeltaAngle < Parameters.singleton.speedCurveTresholdExtSmall)
            {
                targetSpeed *= 1 + Parameters.singleton.speedCurveFactorExtFast * intensity;
                targetRotation.x = Parameters.singleton.shipPhysicsSpeedcurveVeryFastPitch;
                SetSpeedCurveFX(true, false);
                engineTargetSize = 1.75f;
            }
            else if (absDeltaAngle < Parameters.singleton.speedCurveTresholdExtLarge)
            {
                targetSpeed *= 1 + Parameters.singleton.speedCurveFactorExtSlow * intensity;
                targetRotation.x = Parameters.singleton.shipPhysicsSpeedcurveFastPitch;
                SetSpeedCurveFX(false, false);
                engineTargetSize = 1.5f;
            }
            else if (absDeltaAngle > (180-Parameters.singleton.speedCurveTresholdIntSmall))
            {
                targetSpeed *= 1 + Parameters.singleton.speedCurveFactorIntVerySlow * intensity;
                targetRotation.x = Parameters.singleton.shipPhysicsSpeedcurveVerySlowPitch;
                SetSpeedCurveFX(false, true);
                engineTargetSize = 0.6f;
            }
            else if (absDeltaAngle > (180-Parameters.singleton.speedCurveTresholdIntLarge))
            {
                targetSpeed *= 1 + Parameters.singleton.speedCurveFactorIntSlow * intensity;
                targetRotation.x = Parameters.singleton.shipPhysicsSpeedcurveSlowPitch;
                SetSpeedCurveFX(false, false);
                engineTargetSize = 0.8f;
            }
            else
            {
                SetSpeedCurveFX(false, false);
                engineTargetSize = 1;
            }
        }
        else
        {
            SetSpeedCurveFX(false, false);
            engineTargetSize = 1;
        }

        // SetSpeedCurveFX has already run, so SetHighSpeedFX sees the curve effect's current state
        // and can stay off when that effect is on.
        SetHighSpeedFX(hasAccelerated);

        // A negative speed is logged through FlurryAgent and replaced by 1.
        if (targetSpeed < 0)
        {
            FlurryAgent.LogError("Speed is negative : " + targetSpeed);
            targetSpeed = 1.0f;
        }

        // Comes last so the Ending state overrides every earlier rule.
        if (GameEngine.singleton.state == GameEngine.State.Ending)
        {
            targetSpeed = 0.0f;
        }
        return targetSpeed;
    }

    /// <summary>
    /// Does nothing without an effect object; explosion or an active high-curve effect keeps it
    /// off, and the effect is switched only on change.
    /// </summary>
    void SetHighSpeedFX(bool enabled)
    {
        if (highSpeedFX)
        {
            if (exploded)
            {
                enabled = false;
            }

            if (speedCurveSFXHigh.active)
            {
                enabled = false;
            }

            if (highSpeedFX.active != enabled)
            {
                highSpeedFX.SetActiveRecursively(enabled);
            }
        }
    }

    /// <summary>
    /// Explosion forces both off; objects are switched only on change, but the audio call is made
    /// every time.
    /// </summary>
    void SetSpeedCurveFX(bool high, bool low)
    {
        if (exploded)
        {
            high = low = false;
        }

        if (speedCurveSFXHigh.active != high)
        {
            speedCurveSFXHigh.SetActiveRecursively(high);
        }

        if (speedCurveSFXLow.active != low)
        {
            speedCurveSFXLow.SetActiveRecursively(low);
        }

        AudioManager.singleton.SetSpeedCurveEffect(high, low);
    }

    /// <summary>
    /// Lifts the ship off the wall toward the tunnel axis on the inner side of a speed curve, then
    /// smooths it there with no lateral offset.
    /// </summary>
    void MoveVertically()
    {

        VirtualTunnelSection section = TunnelManager.singleton.GetTunnelSection(GetDistance());

        float smoothTime = 0.30f;

        // The ship moves up or down on speed curve
        float target;
        if (section.HasSpeedCurve())
        {
            target = Parameters.singleton.tunnelRadius;
            float rotationCenterDistance = section.rotationCenterDistance;
            float bendDirection = section.bendDirectionAngle / Mathf.PI;
            float shipDirection = Tools.ClampAngle360(GetAngle() + 90);

            // bendDirection is in units of π and shipDirection/180 in the same units. The result
            // runs from -1 (directions 180 degrees apart, the inner side) to 0, e.g. a difference
            // of 0.75 gives -0.5, and differences under 0.5 give 0.
            float distanceStraight = Mathf.Min(0, Mathf.Abs(Mathf.Abs(bendDirection - shipDirection / 180) - 1) * 2 - 1); // 0=extreme outer curve - 1 = straight or extreme inner curve
            // Below 0.1 no lift is applied, which avoids dividing by a near-zero radius.
            if (rotationCenterDistance > 0.1f)
            {
                float speedCurveMultiplier = 50f / rotationCenterDistance;
                // For example, radius 8, -0.5, speed 104, centre distance 50 and height 2 give 8 −
                // 1 = 7.
                target = Parameters.singleton.tunnelRadius + distanceStraight * shipSpeed / 104 * speedCurveMultiplier * Parameters.singleton.shipSpeedCurveHeight;
            }
        }
        else
        {
            target = Parameters.singleton.tunnelRadius;
        }

        // Keeps the ship between the wall and maxShipHeight above it.
        target = Mathf.Clamp(target, Parameters.singleton.tunnelRadius - Parameters.singleton.maxShipHeight, Parameters.singleton.tunnelRadius);

        PlaceActualShip(target, 0, 0, smoothTime, smoothTime);
    }

    /// <summary>
    /// Clears incapacity and zeroes the pitch and roll targets; the yaw target is left as it is.
    /// </summary>
    public void StartMegaboost()
    {
        incapacitedEndTime = 0;
        // Set angles to 0
        targetRotation.x = 0;
        targetRotation.z = 0;
    }

    /// <summary>
    /// While megaboostActive, the ship flies at megaBoostSpeed without the radius ratio, leaves the
    /// tunnel, and lands over the last megaboostLandingDuration. After that, while protection
    /// remains, the normal forward and lateral steps run and the ship eases back onto the wall over
    /// the time left.
    /// </summary>
    public void AnimateMegaboost()
    {
        if (GameEngine.singleton.megaboostActive)
        {
            // Boost speed
            float targetSpeed = Parameters.singleton.megaBoostSpeed;

            if (shipSpeed < targetSpeed)
            {
                shipSpeed += Parameters.singleton.shipAcceleration * Time.deltaTime;

                if (shipSpeed > targetSpeed)
                {
                    shipSpeed = targetSpeed;
                }
            }
            else if (shipSpeed > targetSpeed)
            {
                shipSpeed -= Parameters.singleton.shipDeceleration * Time.deltaTime;

                if (shipSpeed < targetSpeed)
                {
                    shipSpeed = targetSpeed;
                }
            }

            // Ship dashing forward
            previousDistance = GetDistance();
            IncreaseDistance(shipSpeed * Time.deltaTime);

            // Set camera FOV
            GameCamera.singleton.SetTargetFOV(Parameters.singleton.cameraDecFOV);

            // Place actual ship
            float remainingDuration = GameEngine.singleton.GetMegaboostProtectionRemainingDuration();
            float targetHeight, targetDeltaX, targetDeltaY, smoothTimeDelta, smoothTimeHeight;
            if (remainingDuration > Parameters.singleton.megaboostLandingDuration)
            {

                // Move it outside the tunnel
                VirtualTunnelSection tunnelSection = TunnelManager.singleton.GetTunnelSection(GetDistance());

                float deltaAngle = tunnelSection.bendDirectionAngle * 180 / Mathf.PI - 90;
                // framedAngle is, in radians, the gap between the bend direction minus 90 degrees
                // and the ship's angle.
                float framedAngle = (deltaAngle - singleton.GetAngle()) * Mathf.PI / 180;

                float outbreakDistance = 6;

                float framedCos = Mathf.Cos(framedAngle);
                float framedSin = Mathf.Sin(framedAngle);

                // At framedAngle 0 the offset is (0, -6), 6 units toward the wall; other angles
                // turn this vector around the ship's local Z axis.
                targetDeltaX = framedSin * outbreakDistance;
                targetDeltaY = -framedCos * outbreakDistance;

                // A height of 0 brings the ship to the axis, so the 6-unit offset alone sets where
                // it sits.
                targetHeight = 0;

                smoothTimeDelta = 1;
                smoothTimeHeight = 0.3f;
            }
            else
            {
                targetDeltaX = 0;
                targetDeltaY = 0;

                targetHeight = Parameters.singleton.tunnelRadius;

                smoothTimeDelta = 1;
                // The height smooth time equals the time left, so the ship reaches the wall about
                // when protection ends.
                smoothTimeHeight = remainingDuration;
            }

            PlaceActualShip(targetHeight, targetDeltaX, targetDeltaY, smoothTimeDelta, smoothTimeHeight);
        }

        else
        {
            MoveForward(Parameters.singleton.shipMegaboostDeceleration);
            MoveLaterally();

            float remainingDuration = GameEngine.singleton.GetMegaboostProtectionRemainingDuration();
            // Both smooth times shrink with the protection time left, so the settling speeds up as
            // it ends.
            PlaceActualShip(Parameters.singleton.tunnelRadius, 0, 0, remainingDuration, remainingDuration);

        }
    }

    public void UpdateBoostEffects()
    {
        // Boost effects need turbo input, no incapacity, a state other than warmup, no explosion,
        // active play and no busting.
        bool mustBoost = AbstractInput.singleton.GetTurboSpeed() && incapacitedEndTime < GameEngine.singleton.gameTime && (GameEngine.singleton.state != GameEngine.State.Warmup && !exploded && GameEngine.singleton.IsPlaying()) && !BustingSequence.singleton.isActive;

        foreach (GameObject b in boostFX)
        {
            if (b.active != mustBoost)
            {
                b.SetActiveRecursively(mustBoost);
            }
        }

        foreach (GameObject b in megaboostFX)
        {
            // Set every frame with no change check, unlike the boost effects above.
            b.SetActiveRecursively(GameEngine.singleton.megaboostActive);
        }
    }

    /// <summary>
    /// speedX and speedY are SmoothDamp velocity state kept across frames; deltaX and deltaY are
    /// the lateral and vertical offsets added to the wall position, used during megaboost.
    /// </summary>
    float speedX; // For smoothdamp
    float speedY; // For smoothdamp
    float deltaX;
    float deltaY;

    private void PlaceActualShip(float targetHeight, float targetDeltaX, float targetDeltaY, float smoothTimeDelta, float smoothTimeHeight)
    {
        deltaX = Mathf.SmoothDamp(deltaX, targetDeltaX, ref speedX, smoothTimeDelta);
        deltaY = Mathf.SmoothDamp(deltaY, targetDeltaY, ref speedY, smoothTimeDelta);
        distFromTunnelCenter = Mathf.SmoothDamp(distFromTunnelCenter, targetHeight, ref verticalSpeed, smoothTimeHeight);

        // The vertical sway runs at twice the lateral frequency, e.g. a frequency of 0.5 gives a 2
        // s sideways cycle and a 1 s vertical one.
        Vector3 sinusVector = new Vector3(
            Mathf.Sin(Time.time * Mathf.PI * 2 * Parameters.singleton.shipOscillationFreq) * Parameters.singleton.shipOscillationLateralAmplitude,
            Mathf.Sin(Time.time * Mathf.PI * 2 * Parameters.singleton.shipOscillationFreq * 2) * Parameters.singleton.shipOscillationVerticalAmplitude,
            0
            );

        // Stored without the sway, so readers of actualShipLocalPosition see the steady position.
        actualShipLocalPosition = Vector3.up * (-distFromTunnelCenter + deltaY) + Vector3.right * deltaX;
        actualShip.localPosition = actualShipLocalPosition + sinusVector;
    }

    /// <summary>
    /// Updates ship rotation only
    /// </summary>
    protected void Rotate()
    {
        // The rotation is rebuilt from identity each frame so rotations don't add up across
        // frames; each axis uses a separate smooth time when easing back to 0.
        physicalShip.localRotation = Quaternion.identity;

        // Rotate along X axis. Smooth...

        float newX;
        if(targetRotation.x == 0)
        {
            newX = Mathf.SmoothDamp(currentRotation.x, targetRotation.x, ref rotationSpeed.x, Parameters.singleton.shipPhysicsSmoothTimeRollBack);
        }
        else
        {
            newX = Mathf.SmoothDamp(currentRotation.x, targetRotation.x, ref rotationSpeed.x, Parameters.singleton.shipPhysicsSmoothTimeRoll);
        }

        // Angles are kept in degrees and converted to radians for RotateAroundLocal.
        physicalShip.RotateAroundLocal(Vector3.right, newX / 180 * Mathf.PI);
        currentRotation.x = newX;

        // Rotate along Y axis. Smooth...

        float newY;
        if (targetRotation.y == 0)
        {
            newY = Mathf.SmoothDamp(currentRotation.y, targetRotation.y, ref rotationSpeed.y, Parameters.singleton.shipPhysicsSmoothTimeYawBack);
        }
        else
        {
            newY = Mathf.SmoothDamp(currentRotation.y, targetRotation.y, ref rotationSpeed.y, Parameters.singleton.shipPhysicsSmoothTimeYaw);
        }

        physicalShip.RotateAroundLocal(Vector3.up, newY / 180 * Mathf.PI);
        currentRotation.y = newY;

        // Rotate along Z axis. Smooth...
        float newZ;
        if (targetRotation.z == 0)
        {
            newZ = Mathf.SmoothDamp(currentRotation.z, targetRotation.z, ref rotationSpeed.z, Parameters.singleton.shipPhysicsSmoothTimeRollBack);
        }
        else
        {
            newZ = Mathf.SmoothDamp(currentRotation.z, targetRotation.z, ref rotationSpeed.z, Parameters.singleton.shipPhysicsSmoothTimeRoll);
        }
        physicalShip.RotateAroundLocal(Vector3.forward, newZ / 180 * Mathf.PI);
        currentRotation.z = newZ;

        // Sinusoidal rotation around Z

        Vector3 targetRotationImpact = new Vector3(
            0,
            0,
            Mathf.Sin((Time.time+Parameters.singleton.rotationOscillationRelativeDelay/Parameters.singleton.shipOscillationFreq)*Mathf.PI*2*Parameters.singleton.shipOscillationFreq) * Parameters.singleton.shipOscillationRotationAmplitude
        );

        // The roll wobble is shifted by rotationOscillationRelativeDelay cycles, e.g. 0.25 puts it
        // a quarter cycle ahead of the lateral sway; Rotate here takes degrees.
        physicalShip.Rotate(targetRotationImpact, Space.Self);
    }

    void UpdateEngineSize()
    {
        // Eases all engines to one uniform scale over about 0.2 s, e.g. from 1 toward 1.75 on an
        // outer curve.
        engineCurrentSize = Mathf.SmoothDamp(engineCurrentSize, engineTargetSize, ref engineGrowSpeed, .2f);
        foreach (Transform t in engines)
        {
            t.localScale = new Vector3(engineCurrentSize, engineCurrentSize, engineCurrentSize);
        }

    }

    /// <summary>
    /// During busting the end time is left to StartBustingMode, but the impact effects and sounds
    /// still play; Update clears isIncapacited once the time passes.
    /// </summary>
    public void CollideIncapacitor()
    {
        if (!BustingSequence.singleton.isActive)
        {
            incapacitedEndTime = GameEngine.singleton.gameTime + Parameters.singleton.inpacitedDuration;
            isIncapacited = true;
        }

        FXManager.PlayShieldImpactAnimation();

        AudioManager.singleton.PlayImpactIncapacitorSound();

        FXManager.PlayCameraIncapacitorImpactAnimation();

        HitAnimation(100);

        AudioManager.singleton.PlayIncapacitedShipSound();

    }

    public void StartBustingMode(float duration)
    {
        // Reuses incapacitedEndTime, so ComputeTargetSpeed's busting branch slows the ship;
        // zeroing the velocity makes the slowdown start smoothly.
        incapacitedEndTime = GameEngine.singleton.gameTime + duration;
        FXManager.PlayCameraIncapacitorImpactAnimation();
        bustingDeceleration = 0;
    }

    /// <summary>
    /// Curve effects stop first; the ship mesh is hidden and any earlier explosion is replaced.
    /// </summary>
    public void Explode()
    {
        SetSpeedCurveFX(false, false);
        physicalShip.gameObject.SetActiveRecursively(false);
        exploded = true;
        if (shipExplosion)
        {
            Destroy(shipExplosion);
        }
        shipExplosion = FXManager.SpawnShipExplosionFX();
        hasHighSpeed = false;
    }

    /// <summary>
    /// Protection always counts as fast and incapacity never does; otherwise the turbo input
    /// decides, whatever the game state.
    /// </summary>
    public bool IsGoingFast()
    {
        if (GameEngine.singleton.megaboostProtectionActive)
        {
            return true;
        }

        if (incapacitedEndTime > GameEngine.singleton.gameTime)
        {
            return false;
        }

        return AbstractInput.singleton.GetTurboSpeed();
    }
}
