/*
 * Tracks live incapacitors taken from IncapacitorPool, resolves collisions with the ship, and
 * reports how far ahead the head of its list lies.
 */
using UnityEngine;

public class IncapacitorManager : GenericEntityManager<IncapacitorEntity>
{
	public static IncapacitorManager singleton;
	
	void Awake()
	{
		// Unlike BlockerManager, the newest instance overwrites the singleton after the error is
		// logged.
		if (singleton != null) {
			Debug.LogError("There is already another IncapacitorManager");
		}
		singleton = this;
	}
	
	protected override void CollideEntity(IncapacitorEntity incapacitor)
	{
		// Under megaboost protection the incapacitor is freed silently, with no collision and no
		// effect.
		if (GameEngine.singleton.megaboostProtectionActive)
		{
			FreeEntity(incapacitor);
		}
		else 
		{
			GameEngine.singleton.CollideIncapacitor();
			
			FXManager.SpawnIncapacitorDestroyFX(incapacitor.actualIncapacitor.position, incapacitor.actualIncapacitor.rotation);
			
			FreeEntity(incapacitor);
		}
	}
	
	protected override void FreeEntity(IncapacitorEntity incapacitor)
	{
		IncapacitorPool.singleton.FreeItem(incapacitor);
	}
	
	public void CreateIncapacitorAt(float distance, float angle)
	{
		IncapacitorEntity incapacitor = IncapacitorPool.singleton.GetItem();
		incapacitor.Initialize(distance, angle);
		AddEntityToList(incapacitor);
	}
	
	public float GetNextDistanceToShip()
	{
		// float.MaxValue is returned when no incapacitor is listed; a negative result means the
		// head entity is behind the ship.
		if(normalList.Count == 0)
		{
			return float.MaxValue;
		}
		
		return normalList.First.Value.GetDistance() - MainShip.singleton.GetDistance();
	}
}
