/*
 * Lays zones end to end along the tunnel and answers which zone, subzone and speed setting covers
 * a distance. Reset rebuilds the layout from distance 0. Update keeps the layout ahead of the ship
 * by appending a copy of lastZone whenever the ship plus the precomputation distance passes the
 * start of the newest zone.
 */
using UnityEngine;
using System.Collections.Generic;


public class ZoneManager : MonoBehaviour 
{
	public static ZoneManager singleton;
	
	public List<Zone> zoneList;
	public Zone lastZone;
	
	public enum SubzoneType
	{
		Empty,
		Credits,
		Incapacitors,
		Blockers
	}
	
	public SpeedChange[] speedChangeList;
	
	float totalDistance = 0.0f;
	float nextUpdateDistance = 0.0f;
	
	void Awake()
	{
		if(singleton != null)
			Debug.LogError("There are several ZoneManagers in the scene");
		
		singleton = this;
	}
	
	public void Reset()
	{
		totalDistance = 0.0f;
		
		foreach(Zone zone in zoneList)
		{
			zone.distance = totalDistance;
			zone.ChooseParameters();
			
			// After the loop this holds the start of the last zone, which is the trigger point for
			// appending.
			nextUpdateDistance = totalDistance;
			totalDistance += zone.actualLength;
		}
		
		foreach(SpeedChange speedChange in speedChangeList)
		{
			speedChange.ChooseParameters();
		}
	}
	
	void Update()
	{
		if(!Parameters.singleton)
			return;
		
		if(MainShip.singleton.GetDistance() + Parameters.singleton.precomputationDistance > nextUpdateDistance)
		{
			Zone newZone = (Zone)Instantiate(lastZone);
			newZone.distance = totalDistance;
			newZone.ChooseParameters();
			
			nextUpdateDistance = totalDistance;
			totalDistance += newZone.actualLength;
			
			zoneList.Add(newZone);
		}
	}
	
	public Zone.Subzone GetSubzone(float distance)
	{
		return GetZone(distance).GetSubzone(distance);
	}
	
	public Zone GetZone(float distance)
	{
		foreach (Zone zone in zoneList)
		{
			if (zone.distance <= distance && zone.distance + zone.actualLength > distance)
			{
				return zone;
			}
		}
		
		// Distances before the first zone fall back to it; past the end, the error is logged and
		// the last zone is returned.
		if (distance < 0)
		{
			return zoneList[0];
		}
		
		FlurryAgent.LogError("Asking for an unexisting zone at " + distance);

		return zoneList[zoneList.Count - 1];
	}
	
	
	public float GetSubZoneEnd(float distance)
	{
		Zone.Subzone subZone = GetSubzone(distance);
		return subZone.distance + subZone.subzoneLength;
	}
	
	public SpeedChange GetSpeed(float distance)
	{
		// Expects speedChangeList sorted by distance. A distance matching no interval, including
		// one before the first entry, gets the last entry.
		for(int i = 0 ; i < speedChangeList.Length-1 ; i++)
		{
			if(distance >= speedChangeList[i].distance && distance < speedChangeList[i+1].distance)
			{
				return speedChangeList[i];
			}
		}
		
		return speedChangeList[speedChangeList.Length - 1];
	}
}
