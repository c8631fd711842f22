/*
 * Places a diagonal line of blockers, each one spacing further along the tunnel and one angle step
 * further round. Each blocker is preceded by a geometric trail of incapacitors, and the whole line
 * starts after the lead room the longest trail needs.
 */
using UnityEngine;

public class PatternBlocker_Stairs : Pattern {

	public int nbBlockersMin;
	public int nbBlockersMax;
	
	public float blockerSpaceMin;
	public float blockerSpaceMax;
	  
	public float blockerSpaceAngleMin;
	public float blockerSpaceAngleMax;
	  
	public int nbIncapacitorsMin;
	public int nbIncapacitorsMax;
	
	int actualNbBlockers;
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
		actualNbBlockers = Randomizer.RandomInt(nbBlockersMin, nbBlockersMax);
		actualBlockerSpaceAngle = Randomizer.RandomFloat(blockerSpaceAngleMin, blockerSpaceAngleMax);
		actualBlockerSpace = Randomizer.RandomFloat(blockerSpaceMin, blockerSpaceMax);
		actualNbIncapacitors = Randomizer.RandomInt(nbIncapacitorsMin, nbIncapacitorsMax);
	}
	
	public override float ApplyPattern(float distance, float angle)
	{
		SetParameters();
		
		float internDistance = Mathf.Pow(Parameters.singleton.coefDistanceIncapacitors, actualNbIncapacitors) * Parameters.singleton.distanceDrones;
		if (actualBlockerSpace < 0) 
		{
			// With a negative spacing, pre-adding |space| per blocker makes the last blocker land
			// exactly on the lead, because n increments of -|s| cancel n·|s|.
			internDistance += Mathf.Abs(actualBlockerSpace) * actualNbBlockers;	
		}
		
		for(int i = 0; i < actualNbBlockers; i++)
		{
			// Incremented before placing, so the first blocker already sits one spacing past the
			// lead.
			internDistance += actualBlockerSpace;
			
			BlockerManager.singleton.CreateBlockerAt(distance + internDistance, angle + actualBlockerSpaceAngle * i);	
			
			for (int nt = 0; nt < actualNbIncapacitors; nt++) 
			{
				IncapacitorManager.singleton.CreateIncapacitorAt(distance + internDistance - Mathf.Pow(Parameters.singleton.coefDistanceIncapacitors, nt)* Parameters.singleton.distanceDrones, angle + actualBlockerSpaceAngle * i);	
			}
		}
		
		// The reported length covers the lead, the span of the stairs and 50 extra.
		return 50 + Mathf.Abs(actualBlockerSpace) * actualNbBlockers + Mathf.Pow(Parameters.singleton.coefDistanceIncapacitors, actualNbIncapacitors)* Parameters.singleton.distanceDrones;
	}
}
