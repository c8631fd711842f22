/*
 * Incapacitor entity whose initialisation only sets its tunnel position; actualIncapacitor is
 * where its destroy effect spawns.
 */
using UnityEngine;

public class IncapacitorEntity : Entity {
	
	public Transform actualIncapacitor;
	
	public void Initialize(float distance, float angle)
	{
		SetPosition(distance, angle);
	}
	
}
