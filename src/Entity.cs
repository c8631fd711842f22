/*
 * Base for objects placed by tunnel distance and angle. The setters only record values and mark
 * the entity changed. Once per frame, LateUpdate turns those values into a world transform from
 * the tunnel section at that distance.
 */
using UnityEngine;

public class Entity : MonoBehaviour {
	[HideInInspector]
	public float entityDistance;
	[HideInInspector]
	public float entityAngle;
	
	protected bool changed = true;
	
	private int lastFrameLateUpdate = -1;
	
	public float GetAngle() {
		return entityAngle;
	}

	public float GetDistance() {
		return entityDistance;
	}
	
	public void SetPosition(float distance, float angle) {
		SetAngle(angle);
		SetDistance(distance);
	}
	
	public void SetAngle(float angle) {
		entityAngle = Tools.ClampAngle360(angle);
		changed = true;
	}
	
	public void SetDistance(float distance) {
		entityDistance = distance;
		changed = true;
	}
	
	public void IncreaseDistance(float increment) {
		SetDistance(entityDistance + increment);
	}
	
	public void LateUpdate() {
		TransformEntityPosition();
	}
	
	protected void TransformEntityPosition() {
		if(changed) {
			// Returns without clearing changed, so the pending move is applied once play resumes.
			if(!GameEngine.singleton.IsPlaying()) {
				return;
			}
			
			// GameCamera calls MainShip.LateUpdate directly as well, so this guard stops a second
			// placement in the same frame.
			if(lastFrameLateUpdate == Time.frameCount) {
				return;
			}
			
			lastFrameLateUpdate = Time.frameCount;
			
			VirtualTunnelSection section = TunnelManager.singleton.GetTunnelSection(entityDistance);
			
			// Fraction of the way through the section, e.g. 30 units past the section start with a
			// section length of 100 gives 0.3 of the bend.
			float ratio = (entityDistance - section.sectionDistance)/Parameters.singleton.sectionLength;
			
			transform.rotation = section.rotation;
			transform.position = section.transform.position;
			
			// The section's bend angle is in radians; this converts it to degrees for
			// RotateAround.
			transform.RotateAround(section.rotationCenter, section.transform.up, section.rotationAngle * 180f / Mathf.PI * ratio);
			
			// Rolls about the tunnel axis by the entity angle, which places it around the tunnel's
			// circumference.
			transform.RotateAround(transform.position, transform.forward, entityAngle);
			
			changed = false;
		}
	}
}
