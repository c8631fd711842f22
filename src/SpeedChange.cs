/*
 * Holds one zone's speeds; ChooseParameters picks its length between distanceMin and distanceMax
 * using Randomizer.RandomFloat.
 */
using UnityEngine;

public class SpeedChange : MonoBehaviour
{
	public float distanceMin, distanceMax;
	
	public float speedLow, speedHigh, speedIncapacited;
	
	[HideInInspector]
	public float distance;
	
	
	public void ChooseParameters()
	{
		distance = Randomizer.RandomFloat(distanceMin, distanceMax);
	}
}
