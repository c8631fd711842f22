/*
 * Pools blocker entities and exposes the most recently awakened pool through a static reference.
 */
using UnityEngine;

public class BlockerPool : GenericPool<BlockerEntity> 
{
	public static BlockerPool singleton;

	void Awake()
	{
		if(singleton != null) Debug.LogError("There are several blocker pools in the scene");
		singleton = this;
	}
}
