/*
 * Places nothing and returns a length drawn from lengthMin to lengthMax, leaving an empty stretch
 * of tunnel.
 */
using UnityEngine;

public class Pattern_Empty : Pattern {
	public float lengthMin;
	public float lengthMax;

	float actualLength;

	void SetParameters()
	{
		actualLength = Randomizer.RandomFloat(lengthMin, lengthMax);
	}

	public override float ApplyPattern(float distance, float angularPosition)
	{
		SetParameters();
		return actualLength;
	}
}
