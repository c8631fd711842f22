/*
 * Lays rows of incapacitors and credits that follow a sine wave round the tunnel while drifting
 * steadily in angle, over a rolled length. Rows are stacked by the row spacing: incapacitor rows,
 * then credit rows, then a second block of incapacitor rows when credits exist. With bothSides
 * false, one of the two incapacitor blocks is dropped at random.
 */
using UnityEngine;

public class PatternCreditIncapacitor_Swing : Pattern {
	
	public float anglePerPeriodMin;
	public float anglePerPeriodMax;
	
	public float periodMin;
	public float periodMax;
	
	public float pitchMax;
	public float pitchMin;
	
	public float spaceMin;
	public float spaceMax;
	
	public int nbCreditRowsMin;
	public int nbCreditRowsMax;
	
	public int nbIncapacitorRowsMin;
	public int nbIncapacitorRowsMax;
	
	public float rowSpaceMin;
	public float rowSpaceMax;
	
	public float lengthMin;
	public float lengthMax;
	
	public bool bothSides = true;
	
	float actualAngleDeviation;
	float actualPeriod;
	float actualPitch;
	float actualSpace;
	
	int actualNbCreditRows;
	int actualNbIncapacitorRows;
	float actualRowSpace;
	float actualLength;
	
	bool sideIsRight;
	
	void SetParameters()
	{
		actualAngleDeviation = Randomizer.RandomFloat(anglePerPeriodMin,anglePerPeriodMax) * (Randomizer.RandomBool() ? 1 : -1);
		
		actualPeriod = Randomizer.RandomFloat(periodMin,periodMax);
		actualPitch = Randomizer.RandomFloat(pitchMin,pitchMax) * (Randomizer.RandomBool() ? 1 : -1);
		actualSpace = Randomizer.RandomFloat(spaceMin,spaceMax);
		
		actualNbCreditRows = Randomizer.RandomInt(nbCreditRowsMin, nbCreditRowsMax);
		actualNbIncapacitorRows = Randomizer.RandomInt(nbIncapacitorRowsMin, nbIncapacitorRowsMax);
		actualRowSpace = Randomizer.RandomFloat(rowSpaceMin, rowSpaceMax);
		actualLength = Randomizer.RandomFloat(lengthMin, lengthMax);
		
		if (!bothSides) 
		{
			sideIsRight = Randomizer.RandomBool();	
		}
	}
	
	public override float ApplyPattern(float distance, float angularPosition)
	{
		SetParameters();
		
		float t = 0;
		
		float actualNbPeriod = actualLength/actualPeriod;
		
		// Items sit actualSpace apart along the tunnel, because t is measured in periods.
		float increment = actualSpace/actualPeriod;
		
		int minRows = 0;
		// With 2 credit rows and 1 incapacitor row, rows 0 and 3 are incapacitors and rows 1 and 2
		// are credits; without credit rows, every row is an incapacitor.
		int maxRows = actualNbCreditRows + actualNbIncapacitorRows * (actualNbCreditRows == 0 ? 1 : 2);
		
		if (!bothSides)
		{
			if(sideIsRight)
			{
				minRows = actualNbIncapacitorRows;
			}
			else
			{
				maxRows = actualNbCreditRows + actualNbIncapacitorRows;	
			}
		}
		
		while(t < actualNbPeriod)
		{
			for(int i = minRows; i < maxRows; i++)
			{
				// One full swing per period: at t = 0.25 the offset is +pitch, and at 0.75 it is
				// -pitch.
				float wave = Mathf.Sin(t * Mathf.PI * 2);
				
				if(i < actualNbIncapacitorRows || i >= actualNbCreditRows + actualNbIncapacitorRows || actualNbCreditRows == 0)
				{//Incapacitórios
					IncapacitorManager.singleton.CreateIncapacitorAt(distance + t * actualPeriod, angularPosition + wave * actualPitch + actualRowSpace * i + t*actualAngleDeviation);
				}
				else
				{//Crédito
					CreditBonusManager.singleton.CreateBonusAt(distance + t * actualPeriod, angularPosition + wave * actualPitch + actualRowSpace * i + t*actualAngleDeviation, CreditBonusManager.CreditType.Credit_1);
				}
			}
			
			t += increment;				
		}
		
		return actualLength;
	}
}
