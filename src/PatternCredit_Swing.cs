/*
 * Lays rows of credits along a sine wave that swings in angle as distance grows, then puts
 * incapacitors and blockers at each crest and trough. Positions are counted in periods: i steps by
 * space over period up to length over period. Sine thresholds choose the type2 credits near crests
 * and the side for super credits, and the returned length is the drawn length.
 */
using UnityEngine;

public class PatternCredit_Swing : Pattern {
	// Settings
	public float anglePerPeriodMin;
	public float anglePerPeriodMax;

	public float periodMin;
	public float periodMax;

	public float pitchMax;
	public float pitchMin;

	public float spaceMin;
	public float spaceMax;

	public int nbRowsMin;
	public int nbRowsMax;

	public float rowSpaceMin;
	public float rowSpaceMax;

	public float lengthMin;
	public float lengthMax;

	public CreditBonusManager.CreditType type1;
	public CreditBonusManager.CreditType type2;
	public CreditBonusManager.CreditType type3;

	public float nbCreditsType2;

	public int nbSuperCreditsMin;
	public int nbSuperCreditsMax;

	public int nbBlockers;
	public int nbIncapacitorsFront;
	public int nbIncapacitorsInside;
	public int nbIncapacitorsOutside;

	// Actual values
	protected float actualAngleDeviation;
	protected float actualPeriod;
	protected float actualPitch;
	protected float actualSpace;
	protected int actualNbRows;
	protected float actualRowSpace;
	protected float actualLength;
	protected float actualNbSuperCredits;

	void SetParameters()
	{
		actualAngleDeviation = Randomizer.RandomFloat(anglePerPeriodMin, anglePerPeriodMax) * (Randomizer.RandomBool()?1:-1);
		actualPeriod = Randomizer.RandomFloat(periodMin, periodMax);
		actualPitch = Randomizer.RandomFloat(pitchMin, pitchMax) * (Randomizer.RandomBool()?1:-1);
		actualSpace = Randomizer.RandomFloat(spaceMin, spaceMax);
		actualNbRows = Randomizer.RandomInt(nbRowsMin, nbRowsMax);
		actualRowSpace = Randomizer.RandomFloat(rowSpaceMin, rowSpaceMax);
		actualLength = Randomizer.RandomFloat(lengthMin, lengthMax);
		actualNbSuperCredits = Randomizer.RandomInt(nbSuperCreditsMin, nbSuperCreditsMax);
	}

	public override float ApplyPattern(float distance, float angularPosition)
	{
		SetParameters();

		float i = 0;

		float nbPeriods = actualLength / actualPeriod;
		float spaceInPeriod = actualSpace / actualPeriod;

		// type2 decision value
		float threshold2 = Mathf.Sin(Mathf.PI * (0.5f + spaceInPeriod * nbCreditsType2));
		// threshold2 equals cos(pi * step * nbCreditsType2), so about nbCreditsType2 credits per
		// crest pass it: step 0.1 and count 2 give about 0.81, met by i = 0.2 and 0.3, whose sine
		// is 0.95. Past half a period it drops to 0, and every credit off the zero line qualifies.
		if (spaceInPeriod * nbCreditsType2 > 0.5f)
			threshold2 = 0;

		// type3 decision value
		float threshold3 = Mathf.Sin((0.5f + actualNbSuperCredits * spaceInPeriod) * Mathf.PI);

		while (i < nbPeriods)
		{
			float nextStep = i + spaceInPeriod;
			float wave = Mathf.Sin(i * Mathf.PI * 2);

			for (int j = 0; j < actualNbRows; j++)
			{
				// The last step, where the next one would pass the end, defaults to type3 unless
				// the type2 test overrides it.
				CreditBonusManager.CreditType type = (nextStep < nbPeriods) ? type1 : type3;
				if (wave > threshold2 || wave < -threshold2)
				{
					type = type2;
				}

				CreditBonusManager.singleton.CreateBonusAt(
					distance + i * actualPeriod, 
					angularPosition + wave * actualPitch + actualRowSpace * j + i * actualAngleDeviation,
					type); 
			}
			if (actualNbSuperCredits > 0)
			{
				// A super credit goes one row past the last row when wave and pitch share a sign,
				// and one row before the first row when they differ.
				if ((wave > threshold3 && actualPitch > 0) || (wave < -threshold3 && actualPitch < 0))
				{
					CreditBonusManager.singleton.CreateBonusAt(
						distance + i * actualPeriod, 
						angularPosition + wave * actualPitch + actualRowSpace * actualNbRows + i * actualAngleDeviation,
						type3);
				}
				else if ((wave < -threshold3 && actualPitch > 0) || (wave > threshold3 && actualPitch < 0))
				{
					CreditBonusManager.singleton.CreateBonusAt(
						distance + i * actualPeriod, 
						angularPosition + wave * actualPitch - actualRowSpace + i * actualAngleDeviation,
						type3);
				}
			}

			i += spaceInPeriod;
		}

		// Incapacitors creation
		float step = 40f;

		for (int j = 0; j < (int)Mathf.Floor(actualLength / actualPeriod * 2f) ; j++)
		{
			// i = j/2 + 1/4 periods hits each crest and trough of the sine, where it is 1 or -1.
			i = (j * 0.5f + 0.25f);

			// Direction flips between crest and trough and with the pitch sign.
			int dir = ((j % 2 == 0)?-1:1) * (int)Mathf.Sign(actualPitch);

			float rowOffset = (j % 2 == (actualPitch > 0 ? 0 : 1)) ? (0) : (actualRowSpace * (actualNbRows - 1));

			// k runs over the inside incapacitors, then the blockers, then the outside ones, 40
			// degrees apart: counts 1, 2 and 1 give an incapacitor at 0, blockers at 40 and 80 and
			// an incapacitor at 120, times dir.
			for (int k = 0; k < (nbIncapacitorsInside + nbBlockers + nbIncapacitorsOutside); k++)
			{
				if (k < nbIncapacitorsInside || k >= (nbIncapacitorsInside+nbBlockers))
				{
					IncapacitorManager.singleton.CreateIncapacitorAt(
						distance + i * actualPeriod, 
						angularPosition + rowOffset + i * actualAngleDeviation + step * k * dir);
				}
				else
				{
					BlockerManager.singleton.CreateBlockerAt(
						distance + i * actualPeriod, 
						angularPosition + rowOffset + i * actualAngleDeviation + step * k * dir);

					// Create the incapacitors in front of blockers
					for (int m = nbIncapacitorsFront; m > 0; m--)
					{
						// Each blocker gets nbIncapacitorsFront incapacitors at 20-unit steps
						// before it in distance, farthest first.
						IncapacitorManager.singleton.CreateIncapacitorAt(
							distance + i * actualPeriod - m * 20, 
							angularPosition + rowOffset + i * actualAngleDeviation + step * k * dir);
					}
				}
			}
		}

		return actualLength;
	}
}
