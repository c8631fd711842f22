/*
 * Lays a grid of credits in columns one spacing apart along the tunnel, each column shifted round
 * by the rolled angle deviation and holding rows one row spacing apart. Every type2Frequency-th
 * column uses type2. The middle row or rows of the last column use type3.
 */
using UnityEngine;

public class PatternCredit_Line : Pattern 
{	
	public float angleMin;
	public float angleMax;
	public float spaceMin;
	public float spaceMax;
	
	public int nbRowsMin;
	public int nbRowsMax;
	
	public float rowSpaceMin;
	public float rowSpaceMax;
	
	public int nbCreditsMin;
	public int nbCreditsMax;
	
	public int type2Frequency = 3;
	public CreditBonusManager.CreditType type1;
	public CreditBonusManager.CreditType type2;
	public CreditBonusManager.CreditType type3;
	
	public bool randomDirection = true;
	
	
	float actualAngleDeviation;
	float actualSpace;
	
	int actualNbRows;
	float actualRowSpace;
	
	int actualNbCredits;
	float actualLength;
	
	void SetParameters()
	{
		// When randomDirection is false, the deviation keeps the sign of the rolled angle.
		actualAngleDeviation = Randomizer.RandomFloat(angleMin,angleMax) * (!randomDirection || Randomizer.RandomBool() ? 1 : -1);
		actualSpace = Randomizer.RandomFloat(spaceMin,spaceMax);
		
		actualNbRows = Randomizer.RandomInt(nbRowsMin, nbRowsMax);
		actualRowSpace = Randomizer.RandomFloat(rowSpaceMin, rowSpaceMax);
		
		actualNbCredits = Randomizer.RandomInt(nbCreditsMin, nbCreditsMax);
		actualLength = actualNbCredits * actualSpace;
	}
	
	public override float ApplyPattern(float distance, float angularPosition)
	{
		SetParameters();
		
		for(int i = 0 ; i < actualNbCredits ; i++)
		{
			for(int t = 0 ; t < actualNbRows ; t++)
			{
				CreditBonusManager.CreditType type = type1;
				if (i%type2Frequency == 0) 
				{
					type = type2;
				}
				
				if(i == actualNbCredits - 1)
				{
					// Picks the middle row for odd counts and the two middle rows for even counts:
					// 3 rows picks row 1, and 4 rows picks rows 1 and 2.
					if( (actualNbRows%2 == 1 && t == actualNbRows/2) || (actualNbRows%2 == 0 && (t == actualNbRows/2 || t == actualNbRows/2-1)) )
					{
						type = type3;
					}
				}
				
				CreditBonusManager.singleton.CreateBonusAt(distance + i * actualSpace, angularPosition + i * actualAngleDeviation + t * actualRowSpace, type);
			}
		}
		
		return actualLength;
	}
}
