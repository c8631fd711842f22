/*
 * Places rows of blockers one row spacing apart along the tunnel, alternating like bricks: every
 * odd row holds one blocker fewer and is shifted by half the angular spacing. Each blocker gets a
 * geometric trail of incapacitors in front of it. All rows start after the lead room that the
 * longest trail needs.
 */
using UnityEngine;

public class PatternBlocker_StaggeredRows : Pattern {

	public int nbRowsMin;
	public int nbRowsMax;
	
	public int sizeMin;
	public int sizeMax;
	
	public float blockerSpaceAngleMin;
	public float blockerSpaceAngleMax;

	public float rowSpaceMin;
	public float rowSpaceMax;

	public int nbIncapacitorsMin;
	public int nbIncapacitorsMax;
	
	int actualNbRows;
	
	int actualSize;
	float actualBlockerSpaceAngle;
	float actualRowSpace;
	int actualNbIncapacitors;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void SetParameters()
	{
		actualNbRows = Randomizer.RandomInt(nbRowsMin, nbRowsMax);
		actualSize = Randomizer.RandomInt(sizeMin, sizeMax);
		actualBlockerSpaceAngle = Randomizer.RandomFloat(blockerSpaceAngleMin, blockerSpaceAngleMax);
		actualRowSpace = Randomizer.RandomFloat(rowSpaceMin, rowSpaceMax);
		actualNbIncapacitors = Randomizer.RandomInt(nbIncapacitorsMin, nbIncapacitorsMax);
	}
	
	public override float ApplyPattern(float distance, float angle)
	{
		SetParameters();

		// The longest incapacitor trail is reserved ahead of the first row.
		float internDistance = Mathf.Pow(Parameters.singleton.coefDistanceIncapacitors, actualNbIncapacitors) * Parameters.singleton.distanceDrones;
		
		for(int i = 0; i < actualNbRows; i++)
		{
			// With size 4, row 0 sits at 0, 1, 2 and 3 angle steps, and row 1 sits at 0.5, 1.5 and
			// 2.5.
			for(int nt = 0; nt < actualSize - i%2; nt++)
			{
				BlockerManager.singleton.CreateBlockerAt(distance + internDistance + i * actualRowSpace, angle + (nt + i%2*0.5f) * actualBlockerSpaceAngle);			
				
				for (int f = 0; f < actualNbIncapacitors; f++) 
				{
					IncapacitorManager.singleton.CreateIncapacitorAt(distance + internDistance + i * actualRowSpace- Mathf.Pow(Parameters.singleton.coefDistanceIncapacitors, f)* Parameters.singleton.distanceDrones, angle + (nt + i%2*0.5f) * actualBlockerSpaceAngle);	
				}
			}
		}		
		
		return 50 + actualRowSpace * actualNbRows + Mathf.Pow(Parameters.singleton.coefDistanceIncapacitors, actualNbIncapacitors)* Parameters.singleton.distanceDrones; //50 m plus enough distance to react
	}
}
