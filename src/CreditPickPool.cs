/*
 * Pools credit pick objects and publishes the most recently awakened pool as a static singleton
 * reference.
 */
using UnityEngine;

public class CreditPickPool : GenericPool<CreditBonusPick> 
{
	public static CreditPickPool singleton;
	
	void Awake()
	{
		if(singleton != null) Debug.LogError("There are several credit pick pools in the scene");
		singleton = this;
	}
}
