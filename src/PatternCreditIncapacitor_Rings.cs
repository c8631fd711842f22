/*
 * Lays rings of mirrored item pairs, with odd rings turned by 90 degrees. Each ring has 2n-1
 * angular slots, and each slot spawns one item at an angle and another 180 degrees opposite. Slots
 * fill from the centre outward with blockers first, then incapacitors, then credits, each kind
 * gated by its flag. The rolled values stay in protected fields for subclasses to read.
 */
using UnityEngine;

public class PatternCreditIncapacitor_Rings : Pattern 
{
	public CreditBonusManager.CreditType type1;
	
	public int nbRingsMin;
	public int nbRingsMax;
	
	public int nbObjectsMin;
	public int nbObjectsMax;
	
	public int nbIncapacitorsMin;
	public int nbIncapacitorsMax;
	
	public int nbBlockersMin;
	public int nbBlockersMax;
	
	public float spaceAngleMin;
	public float spaceAngleMax;
	
	public float ringSpaceMin;
	public float ringSpaceMax;
	
	public bool incapacitors = true;
	public bool blockers;
	public bool credits = true;
	
	protected int actualNbRings;
	protected int actualNbObjects;
	protected int actualNbIncapacitors;
	protected int actualNbBlockers;
	
	protected float actualSpaceAngle;
	protected float actualRingSpace;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void SetParameters()
	{
		actualNbRings = Randomizer.RandomInt(nbRingsMin, nbRingsMax);
		actualNbObjects = Randomizer.RandomInt(nbObjectsMin, nbObjectsMax);
		actualNbIncapacitors = Randomizer.RandomInt(nbIncapacitorsMin, nbIncapacitorsMax);
		actualNbBlockers = Randomizer.RandomInt(nbBlockersMin, nbBlockersMax);
		
		actualSpaceAngle = Randomizer.RandomFloat(spaceAngleMin, spaceAngleMax);
		actualRingSpace = Randomizer.RandomFloat(ringSpaceMin, ringSpaceMax);
	}
	
	public override float ApplyPattern(float distance, float angle)
	{
		SetParameters();

		int maxItems = actualNbObjects*2-1;
		// With incapacitors alone, 2i-1 keeps a centred odd run of slots. After blockers, 2i adds
		// an equal number of incapacitor slots on each side.
		int nbBlockers = actualNbBlockers == 0 ? 0 : actualNbBlockers*2-1;
		int nbIncapacitators = nbBlockers == 0 ? actualNbIncapacitors*2-1 : actualNbIncapacitors * 2;

		for(int i = 0; i < actualNbRings; i++)
		{
			int j = 0;
			for(int nt = 0; nt < maxItems; nt++)
			{
				// A disabled kind lets its slots fall through to the next kind; with blockers off,
				// incapacitors take the first slots.
				if (nt<nbBlockers && blockers) 
				{
					BlockerManager.singleton.CreateBlockerAt(distance + actualRingSpace * i, angle + (i%2) * 90 + actualSpaceAngle * j);
					BlockerManager.singleton.CreateBlockerAt(distance + actualRingSpace * i, angle + 180 + (i%2) * 90 + actualSpaceAngle * j);
				}
				else if (nt<nbIncapacitators + nbBlockers && incapacitors) 
				{
					IncapacitorManager.singleton.CreateIncapacitorAt(distance + actualRingSpace * i, angle + (i%2)* 90 + actualSpaceAngle * j);
					IncapacitorManager.singleton.CreateIncapacitorAt(distance + actualRingSpace * i, angle + 180 + (i%2)* 90 + actualSpaceAngle * j);
				}
				else if(credits)
				{
					CreditBonusManager.singleton.CreateBonusAt(distance + actualRingSpace * i, angle + (i%2) * 90 + actualSpaceAngle * j, type1);
					CreditBonusManager.singleton.CreateBonusAt(distance + actualRingSpace * i, angle + 180 + (i%2) * 90 + actualSpaceAngle * j, type1);
				}
				
				// j steps through 0, -1, 1, -2, 2, ..., spreading slots symmetrically from the
				// centre angle. For example, 3 objects, 1 blocker and 1 incapacitor give a blocker
				// at offset 0, incapacitors at -1 and 1, and credits at -2 and 2.
				if(nt%2 == 0) 
					j++;
				
				j = -j;
			}				
		}
		
		return actualRingSpace * actualNbRings;
	}
}
