/*
 * Scatters credit bonuses at random angles along a stretch of tunnel, with gaps drawn from a
 * positive Gaussian whose spread shrinks as the rolled density grows. Callers must use
 * ApplyRandomPattern, because the Pattern override throws.
 */
using UnityEngine;

public class AdditionalRandomPattern : Pattern {
	
	public float densityMin;
	public float densityMax;
	
	public CreditBonusManager.CreditType type1;
	public CreditBonusManager.CreditType type2;
	public CreditBonusManager.CreditType type3;
	public float type2Proportion;
	public float type3Proportion;
	
	float standardDeviation;
	
	void SetParameters()
	{
		// Spread is inversely proportional to density: a roll of 10 gives 100, and a roll of 50
		// gives 20.
		standardDeviation = 1000 / Randomizer.RandomFloat(densityMin, densityMax);
	}
	
	public override float ApplyPattern(float distance, float angle)
	{
		throw new System.NotSupportedException();
	}
	
	public void ApplyRandomPattern(float distance, float actualLength, float angularPosition)
	{
		SetParameters();

		float maxDistance = distance + actualLength;
		
		// The first bonus is offset by only half a drawn gap.
		distance += Randomizer.GaussianPositiveFloat(0, standardDeviation) * 0.5f;
		
		while(distance < maxDistance)
		{
			CreditBonusManager.CreditType type = type1;
			
			// type3 is tested first, so type2 only gets the share left after the type3 roll
			// misses.
			if(Randomizer.RandomFloat() < type3Proportion)
			{
				type = type3;
			}
			else if(Randomizer.RandomFloat() < type2Proportion)
			{	
				type = type2;
			}
			
			CreditBonusManager.singleton.CreateBonusAt(distance, Randomizer.RandomFloat(0, 360), type);
			
			distance += Randomizer.GaussianPositiveFloat(0, standardDeviation);
		}
	}
}
