/*
 * Recycles scenery instances in per-prefab pools keyed by prefab name, so prefabs that share a
 * name share one pool. A pool is created on its first request, and an instance is created whenever
 * its pool is empty. Instances keep the exact prefab name, which is how UnloadSceneryPiece finds
 * their pool again; renaming an instance makes the dictionary lookup throw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneryPieceReserve : MonoBehaviour
{
	public static SceneryPieceReserve singleton;
	
	void Awake()
	{
		if(singleton != null) Debug.LogError("Creating a second SceneryPieceReserve");
		singleton = this;
	}

	Dictionary<string, SceneryPool> poolDict = new Dictionary<string, SceneryPool>();	

	public GameObject GetSceneryPiece(GameObject prefab)
	{
		if(!poolDict.ContainsKey(prefab.name))
			CreatePool(prefab);
		return poolDict[prefab.name].GetInstance();
	}
	
	void CreatePool(GameObject prefab)
	{
		SceneryPool pool = new SceneryPool(prefab);
		poolDict.Add(prefab.name, pool);
	}

	public void UnloadSceneryPiece(GameObject instance)
	{
		SceneryPool pool = poolDict[instance.name];
		pool.UnloadSection(instance);
		// Returned pieces are reparented under the reserve, the same place where new instances are
		// created.
		instance.transform.parent = transform;
	}
	
	public class SceneryPool
	{
		public GameObject prefab;
		protected Stack<GameObject> instanceList = new Stack<GameObject>();
		
		public SceneryPool(GameObject prefab)
		{
			this.prefab = prefab;
		}
		
		public GameObject GetInstance()
		{
			if(instanceList.Count == 0)
				IncreasePool();
			GameObject newObject = instanceList.Pop();
			// Pooled instances are stored inactive, so they are switched on only when handed out.
			newObject.SetActiveRecursively(true);
			return newObject;
		}
		
		public void IncreasePool()
		{
			GameObject scenery = (GameObject)Instantiate(prefab);
			scenery.name = prefab.name;
			scenery.transform.parent = SceneryPieceReserve.singleton.transform;
			scenery.SetActiveRecursively(false);
			instanceList.Push(scenery);
		}
		
		public void UnloadSection(GameObject instance)
		{
			instance.SetActiveRecursively(false);
			instanceList.Push(instance);
		}
	}	
}
