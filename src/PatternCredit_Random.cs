/*
 * Scatters credits at random angles over a randomly drawn length. Gaps are drawn from
 * Randomizer.GaussianPositiveFloat with 1000 over the drawn density as its second argument.
 */
using UnityEngine;


public class PatternCredit_Random : Pattern {
	// Settings
	public float densityMin;
	public float densityMax;
	public float lenghtMin;
	public float lengthMax;

	public CreditBonusManager.CreditType type1;
	public CreditBonusManager.CreditType type2;
	public CreditBonusManager.CreditType type3;

	public float type2Proportion;
	public float type3Proportion;

	// Actual values
	float standardDeviation;
	float actualLength;

	void SetParameters()
	{
		standardDeviation = 1000 / Randomizer.RandomFloat(densityMin,densityMax);
		actualLength = Randomizer.RandomFloat(lenghtMin,lengthMax);
	}

	public override float ApplyPattern(float distance, float angularPosition)
	{
		SetParameters();

		float lastDistance = distance + actualLength;
		// The first credit is offset by half a gap.
		distance += Randomizer.GaussianPositiveFloat(0, standardDeviation)*0.5f;

		while (distance < lastDistance)
		{
			CreditBonusManager.CreditType currentType = type1;
			if (Randomizer.RandomFloat() < type3Proportion) {
				currentType = type3;
			} else if (Randomizer.RandomFloat() < type2Proportion) {
				currentType = type2;
			}

			CreditBonusManager.singleton.CreateBonusAt(distance, Randomizer.RandomFloat(0,360), currentType);
			distance += Randomizer.GaussianPositiveFloat(0, standardDeviation);
		}

		return actualLength;
	}
}
