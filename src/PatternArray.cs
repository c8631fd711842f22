/*
 * Runs a fixed list of sub-patterns in turn, each starting where the previous ended plus its
 * patternSpace entry and turned by its own angle offset.
 */
using UnityEngine;

public class PatternArray : Pattern
{
	public Pattern[] patterns;

	public float[] patternSpace;
	public float[] patternAngleOffset;

	public override float ApplyPattern (float distance, float angle)
	{
		float length = 0;

		for (int i = 0 ; i < patterns.Length ; i++)
		{
			// A null entry is logged and skipped, and its space is not added.
			if ( patterns[i] == null)
			{
				Debug.LogError("Pattern " + i + " of " + name + " is null");
				continue;
			}

			// Apply the sub pattern
			length += patterns[i].ApplyPattern(distance + length, angle + patternAngleOffset[i]);

			// Add the pattern space between two patterns
			length += patternSpace[i];
		}

		return length;
	}
}
