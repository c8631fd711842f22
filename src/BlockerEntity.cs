/*
 * Shows a blocker's warning sign only while the blocker lies strictly between the minimum and
 * maximum display distances ahead of the ship.
 */
using UnityEngine;

public class BlockerEntity : Entity {
	
	public Transform actualObstacle;
	
	public Renderer DIE_WarningSign;
	public float DIE_WarningSign_MinDisplayDistance;
	public float DIE_WarningSign_MaxDisplayDistance;
	
	void Update()
	{
		// Positive when the blocker is ahead: at 1150 with the ship at 1000, this is 150.
		float objectDistance = -(MainShip.singleton.GetDistance() - GetDistance());
		
		if (objectDistance < DIE_WarningSign_MaxDisplayDistance && objectDistance > DIE_WarningSign_MinDisplayDistance)
		{
			DIE_WarningSign.enabled = true;
		}
		else DIE_WarningSign.enabled = false;
	}
}
