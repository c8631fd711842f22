/*
 * Tracks live blockers taken from BlockerPool, applies the impact when the ship hits one, and
 * returns each hit blocker to the pool.
 */
using UnityEngine;

public class BlockerManager : GenericEntityManager<BlockerEntity>
{
	
	public static BlockerManager singleton;

	void Awake()
	{
		// The first instance keeps the singleton, and later ones only log an error.
		if (singleton == null) {
			singleton = this;
		} else {
			Debug.LogError("There is already another BlockerManager");
		}
	}	
	
	protected override void CollideEntity(BlockerEntity blocker)
	{
		// Megaboost protection only skips the impact; the effect and the freeing still happen.
		if (!GameEngine.singleton.megaboostProtectionActive)
		{
			GameEngine.singleton.ImpactBlocker();
		}

		FXManager.SpawnBlockerDestroyFX(blocker.actualObstacle.position, blocker.actualObstacle.rotation);
		
		FreeEntity(blocker);
	}
	
	public void CreateBlockerAt(float distance, float angle)
	{
		BlockerEntity blocker = BlockerPool.singleton.GetItem();
		blocker.SetPosition(distance, angle);
		AddEntityToList(blocker);
	}	
	
	protected override void FreeEntity(BlockerEntity blocker)
	{
		BlockerPool.singleton.FreeItem(blocker);
	}
}
