using UnityEngine;

public class IncapacitorPool : GenericPool<IncapacitorEntity> 
{
	public static IncapacitorPool singleton;
	
	void Awake()
	{
		// A second pool only logs an error; the last one to wake becomes the singleton.
		if(singleton != null) Debug.LogError("There are several incapacitor pools in the scene");
		singleton = this;
	}
}
