/*
 * Places rings of evenly spaced credits at intervals along the tunnel, each ring turned by a
 * further angle whose sign is drawn at random. It returns rings times ring space.
 */
using UnityEngine;

public class PatternCredit_Ring : Pattern {
	// Settings
	public int nbRingsMin;
	public int nbRingsMax;

	public float ringSpaceMin;
	public float ringSpaceMax;

	public int nbCreditsMin;
	public int nbCreditsMax;

	public float angleMin;
	public float angleMax;

	public int type2Frequency = 3;

	public CreditBonusManager.CreditType type1;
	public CreditBonusManager.CreditType type2;

	// Actual values
	float actualAngleDeviation;
	int actualNbRings;
	float actualRingSpace;
	int actualNbCredits;
	float actualLength;

	void SetParameters()
	{
		actualAngleDeviation = Randomizer.RandomFloat(angleMin, angleMax) * (Randomizer.RandomBool()?1:-1);
		actualNbRings = Randomizer.RandomInt(nbRingsMin, nbRingsMax);
		actualRingSpace = Randomizer.RandomFloat(ringSpaceMin, ringSpaceMax);
		actualNbCredits = Randomizer.RandomInt(nbCreditsMin, nbCreditsMax);
		actualLength = actualNbRings * actualRingSpace;
	}

	public override float ApplyPattern(float distance, float angularPosition)
	{
		SetParameters();

		// Credits split 360 degrees evenly, so 12 credits sit 30 degrees apart.
		float step = 360f/actualNbCredits;
		for (int r = 0; r < actualNbRings; r++)
		{
			for (int c = 0; c < actualNbCredits; c++)
			{
				CreditBonusManager.CreditType type = type1;
				// Every type2Frequency-th credit, counting from c = 0, is type2: 12 credits with
				// frequency 3 mark 0, 3, 6 and 9, and a frequency of 0 turns this off.
				if (type2Frequency != 0 && c % type2Frequency == 0) {
					type = type2;
				}
				CreditBonusManager.singleton.CreateBonusAt(distance + r*actualRingSpace, angularPosition + r * actualAngleDeviation + c * step, type);
			}
		}

		return actualLength;
	}
}
