/*
 * Chase camera for MainShip. The entity itself stays backwardPosition behind the ship and is
 * rolled toward the bend 50 units ahead. The cam child is then offset and aimed using smoothed
 * values tied to the ship's angle relative to that roll. Each frame it first makes the ship place
 * itself, so the ship transform it reads is current. During megaboost it pulls further back and
 * drops the sideways look offset. Random shake grows as backwardPosition moves away from the
 * normal value. SetTargetFOV starts a field-of-view change that eases back to the base value once
 * reached.
 */
using UnityEngine;

public class GameCamera : Entity {
	public static GameCamera singleton;
	
	public Camera cam;

	private float currentXPos;
	private float currentYPos;
	private float speedXPos;
	private float speedYPos;
	
	private float currentXView;
	private float currentYView;
	private float speedXView;
	private float speedYView;
	
	private float speedFOV;
	/// <summary>
	/// A negative value places the camera behind the ship. It is eased toward either the normal or
	/// the megaboost target.
	/// </summary>
	public float backwardPosition = -16;
	
	private float currentVerticalPosition;
	private float verticalSpeed;
	
	private float backwardPositionSpeed;
	
	/// <summary>
	/// A one-shot target. When the field of view reaches it, the target resets to cameraBaseFOV.
	/// </summary>
	private float targetFOV = 60f;
	
	private float upViewOffset;
	private float upViewSpeed;
	

	// Use this for initialization
	
	void Awake () {
		if(singleton == null) {
			singleton = this;
		} else {
			Debug.LogError("Another GameCamera already exists");
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(!GameEngine.singleton.IsPlaying()) {
			return;
		}
		
		// Places the ship before the camera reads its transform. The frame guard in Entity stops
		// the ship from being placed twice.
		MainShip.singleton.LateUpdate();
		
		// The megaboost distance is used only while more than megaboostLandingDuration of
		// protection is left, so the camera moves back in before landing.
		float targetBackwardPosition = (GameEngine.singleton.megaboostActive && GameEngine.singleton.GetMegaboostProtectionRemainingDuration() > Parameters.singleton.megaboostLandingDuration ? Parameters.singleton.cameraBackwardPositionMegaboost : Parameters.singleton.cameraBackwardPositionNormal);
		
		backwardPosition = Mathf.SmoothDamp(backwardPosition, targetBackwardPosition, ref backwardPositionSpeed, 0.5f);
		SetDistance(MainShip.singleton.GetDistance() + backwardPosition);
		VirtualTunnelSection section = TunnelManager.singleton.GetTunnelSection(MainShip.singleton.GetDistance() + 50 /* distance ahead */);
		SetAngle(section.bendDirectionAngle * 180/Mathf.PI - 90); // make camera look to the outside of the curve when going straight
		// Places this entity from the distance and angle just set.
		base.LateUpdate();
		
		// Equals 200 divided by rotationCenterDistance, clamped to at most 1. A centre 400 away
		// gives 0.5, and 200 or closer gives 1, so tighter bends produce larger offsets.
		float ratio = 1/section.rotationCenterDistance*200;
		ratio = Mathf.Clamp(ratio, 0, 1);
		
		float targetXPos, targetYPos, targetXView, targetYView;
		
		Vector3 rndPosition = Vector3.zero;
		
		// Difference in radians between the camera roll and the ship angle. Its sine drives the
		// sideways offset and its negated cosine drives the vertical one. With equal angles, the X
		// targets are 0 and the Y targets are fully negative.
		float offsetAngle = (GetAngle() - MainShip.singleton.GetAngle()) * Mathf.PI /180f;
			
		float cosOffsetAngle = Mathf.Cos(offsetAngle);
		float sinOffsetAngle = Mathf.Sin(offsetAngle);

		// Uses < where the targetBackwardPosition check above uses >, so at exactly the
		// landing duration both choose the non-megaboost values.
		if(!GameEngine.singleton.megaboostActive || GameEngine.singleton.GetMegaboostProtectionRemainingDuration() < Parameters.singleton.megaboostLandingDuration) {
			targetXPos = sinOffsetAngle * ratio * Parameters.singleton.cameraMaxOffset;
			targetYPos = -cosOffsetAngle * ratio * Parameters.singleton.cameraMaxOffset;
			
			targetXView = sinOffsetAngle * ratio * Parameters.singleton.cameraLookAtMaxOffset;
			targetYView = -cosOffsetAngle * ratio * Parameters.singleton.cameraLookAtMaxOffset;
			
			// Eases toward cameraDownOffset here and toward its negation in megaboost. The
			// look-above offset likewise eases toward cameraPositionAboveShip here and toward 0 in
			// megaboost.
			currentVerticalPosition = Mathf.SmoothDamp(currentVerticalPosition, Parameters.singleton.cameraDownOffset, ref verticalSpeed, Parameters.singleton.cameraSmoothTime);
			
			upViewOffset = Mathf.SmoothDamp(upViewOffset, Parameters.singleton.cameraPositionAboveShip, ref upViewSpeed, Parameters.singleton.cameraLookUpSmoothTime);
		} else {
			targetXPos = sinOffsetAngle * ratio * Parameters.singleton.cameraMaxOffsetMegaboost;
			targetYPos = -cosOffsetAngle * ratio * Parameters.singleton.cameraMaxOffsetMegaboost;
			
			targetXView = 0;
			targetYView = 0;
			
			currentVerticalPosition = Mathf.SmoothDamp(currentVerticalPosition, -Parameters.singleton.cameraDownOffset, ref verticalSpeed, Parameters.singleton.cameraSmoothTime);
			
			upViewOffset = Mathf.SmoothDamp(upViewOffset, 0, ref upViewSpeed, Parameters.singleton.cameraLookUpSmoothTime);
		}
		
		// The shake factor is 0 at the normal backward position. It grows as backwardPosition
		// moves away from that value, and the random sign makes the factor's sign irrelevant.
		rndPosition.x = Randomizer.RandomFloat(-1,1) * (1 - backwardPosition/Parameters.singleton.cameraBackwardPositionNormal) * Parameters.singleton.turbulenceFactor;
		
		rndPosition.y = Randomizer.RandomFloat(-1,1) * (1 - backwardPosition/Parameters.singleton.cameraBackwardPositionNormal) * Parameters.singleton.turbulenceFactor;
		
		currentXPos = Mathf.SmoothDamp(currentXPos, targetXPos, ref speedXPos, Parameters.singleton.cameraSmoothTime, Parameters.singleton.cameraMaxSpeed);
		currentYPos = Mathf.SmoothDamp(currentYPos, targetYPos, ref speedYPos, Parameters.singleton.cameraSmoothTime, Parameters.singleton.cameraMaxSpeed);
		currentXView = Mathf.SmoothDamp(currentXView, targetXView, ref speedXView, Parameters.singleton.cameraSmoothTime, Parameters.singleton.cameraMaxSpeed);
		currentYView = Mathf.SmoothDamp(currentYView, targetYView, ref speedYView, Parameters.singleton.cameraSmoothTime, Parameters.singleton.cameraMaxSpeed);
		
		// Offsets are expressed along the ship's up and right axes, starting from this entity's
		// placed position.
		cam.transform.position = transform.position + (MainShip.singleton.transform.up * currentYPos + MainShip.singleton.transform.right * currentXPos) + MainShip.singleton.transform.up * currentVerticalPosition;
		
		Vector3 viewCenter = MainShip.singleton.transform.TransformPoint(MainShip.singleton.actualShipLocalPosition) + (MainShip.singleton.transform.up * currentYView + MainShip.singleton.transform.right * currentXView) + MainShip.singleton.transform.up * upViewOffset;
		
		cam.transform.LookAt(viewCenter, MainShip.singleton.transform.up);
		
		// The shake is added after LookAt, so it moves the camera without changing its aim for
		// this frame.
		cam.transform.position += rndPosition;
		
		// Comparing rounded whole degrees lets the change stop once within the nearest degree.
		// Reaching a target other than base switches the target to base, which eases back over
		// cameraFOVReturnTime.
		if(Mathf.Round(cam.fieldOfView) != Mathf.Round(targetFOV)) {
			float fovChangeTime = Parameters.singleton.cameraFOVChangeTime;
			if(targetFOV == Parameters.singleton.cameraBaseFOV) {
				fovChangeTime = Parameters.singleton.cameraFOVReturnTime;
			}
			
			float newFOV = Mathf.SmoothDamp(cam.fieldOfView, targetFOV, ref speedFOV, fovChangeTime);
			
			if(Mathf.Round(newFOV) == Mathf.Round(targetFOV)) {
				targetFOV = Parameters.singleton.cameraBaseFOV;
			} else {
				cam.fieldOfView = newFOV;
			}
		}
		
		
	}
	
	/// <summary>
	/// Changes the field of view toward this value; once reached, the camera eases back to base on
	/// its own.
	/// </summary>
	public void SetTargetFOV(float targetFOV) {
		this.targetFOV = targetFOV;
	}
}
