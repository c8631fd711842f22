/*
 * Places a chevron of blockers: one apex blocker at the given angle, then for each further step a
 * pair mirrored at plus and minus the step angle. Each step is spaced along the tunnel by the
 * rolled spacing. Every blocker gets a trail of incapacitors in front of it at geometrically
 * growing distances. The whole shape is pushed forward by the longest trail so that no incapacitor
 * lands before the start.
 */
using UnityEngine;

public class PatternBlocker_Pyramid : Pattern {

	public int sizeMin;
	public int sizeMax;
	
	public float blockerSpaceMin;
	public float blockerSpaceMax;
	  
	public float blockerSpaceAngleMin;
	public float blockerSpaceAngleMax;
	  
	public int nbIncapacitorsMin;
	public int nbIncapacitorsMax;
	
	int actualSize;
	float actualBlockerSpaceAngle;
	float actualBlockerSpace;
	int actualNbIncapacitors;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void SetParameters()
	{
		actualSize = Randomizer.RandomInt(sizeMin, sizeMax);
		actualBlockerSpaceAngle = Randomizer.RandomFloat(blockerSpaceAngleMin, blockerSpaceAngleMax);
		actualBlockerSpace = Randomizer.RandomFloat(blockerSpaceMin, blockerSpaceMax);
		actualNbIncapacitors = Randomizer.RandomInt(nbIncapacitorsMin, nbIncapacitorsMax);
	}
	
	public override float ApplyPattern(float distance, float angle)
	{
		SetParameters();

		// Lead room for the longest trail. With coefDistanceIncapacitors 2, distanceDrones 10 and
		// 3 incapacitors, trails sit 10, 20 and 40 before their blocker, and the lead is 80.
		float internDistance = Mathf.Pow(Parameters.singleton.coefDistanceIncapacitors, actualNbIncapacitors) * Parameters.singleton.distanceDrones;

		if (actualBlockerSpace < 0) 
		{
			// A negative spacing brings later steps nearer, and adding |space| per step keeps
			// every step beyond the lead.
			internDistance += Mathf.Abs(actualBlockerSpace) * actualSize;	
		}
		
		if (actualSize > 0) 
		{
			BlockerManager.singleton.CreateBlockerAt(distance + internDistance, angle);
			
			for (int nt = 0; nt < actualNbIncapacitors; nt++) 
			{
				IncapacitorManager.singleton.CreateIncapacitorAt(distance + internDistance - Mathf.Pow(Parameters.singleton.coefDistanceIncapacitors, nt)* Parameters.singleton.distanceDrones, angle);
			}
		}
		
		// Size 0 places nothing, size 1 places only the apex, and size 3 places 1 + 2 + 2 = 5
		// blockers.
		for(int i = 1; i < actualSize; i++)
		{
			internDistance += actualBlockerSpace;
			
			BlockerManager.singleton.CreateBlockerAt(distance + internDistance, angle + i*actualBlockerSpaceAngle);	
			
			BlockerManager.singleton.CreateBlockerAt(distance + internDistance, angle - i*actualBlockerSpaceAngle);			
			
			for (int nt = 0; nt < actualNbIncapacitors; nt++) 
			{
				IncapacitorManager.singleton.CreateIncapacitorAt(distance + internDistance - Mathf.Pow(Parameters.singleton.coefDistanceIncapacitors, nt)* Parameters.singleton.distanceDrones, angle + actualBlockerSpaceAngle * i);	
				
				IncapacitorManager.singleton.CreateIncapacitorAt(distance + internDistance - Mathf.Pow(Parameters.singleton.coefDistanceIncapacitors, nt)* Parameters.singleton.distanceDrones, angle - actualBlockerSpaceAngle * i);			
			}
		}
		
		return 50 + Mathf.Abs(actualBlockerSpace) * actualSize + Mathf.Pow(Parameters.singleton.coefDistanceIncapacitors, actualNbIncapacitors)* Parameters.singleton.distanceDrones;
	}
}
