/*
 * Places a grid of incapacitors: rows run along the tunnel, each row is turned by a further
 * random-signed angle, and incapacitors are spaced in angle across each row. The length is rows
 * times row space.
 */
using UnityEngine;

public class PatternIncapacitor_HLine : Pattern
{
	// Settings
	public float angleMin;
	public float angleMax;
	public float spaceMin;
	public float spaceMax;
	public int nbRowsMin;
	public int nbRowsMax;
	public float rowSpaceMin;
	public float rowSpaceMax;
	public int nbIncapacitorsMin;
	public int nbIncapacitorsMax;

	// Actual values
	float actualAngleDeviation;
	float actualSpace;
	int actualNbRows;
	float actualRowSpace;
	int actualNbIncapacitors;

	float actualLength;

	void SetParameters()
	{
		actualAngleDeviation = Randomizer.RandomFloat(angleMin, angleMax) * (Randomizer.RandomBool()?1:-1);
		actualSpace = Randomizer.RandomFloat(spaceMin, spaceMax);
		actualNbRows = Randomizer.RandomInt(nbRowsMin, nbRowsMax);
		actualRowSpace = Randomizer.RandomFloat(rowSpaceMin, rowSpaceMax);
		actualNbIncapacitors = Randomizer.RandomInt(nbIncapacitorsMin, nbIncapacitorsMax);

		// Rows are spaced along the tunnel; the incapacitors of a row are spaced in angle.
		actualLength = actualNbRows * actualRowSpace;
	}

	public override float ApplyPattern(float distance, float angularPosition)
	{
		SetParameters();

		// Create incapacitors
		for (int row = 0; row < actualNbRows; row++)
		{
			for (int line = 0; line < actualNbIncapacitors; line++)
			{
				// With 3 rows 10 apart, deviation 5 and 4 incapacitors 30 apart, row 1 sits at
				// distance + 10 with angles offset 5, 35, 65 and 95.
				IncapacitorManager.singleton.CreateIncapacitorAt(distance + row * actualRowSpace, angularPosition + row * actualAngleDeviation + line * actualSpace);
			}
		}

		return actualLength;
	}
}
