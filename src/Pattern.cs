/*
 * Abstract base for tunnel generators: ApplyPattern gets a start distance and angle and returns
 * the length used, and difficulty orders patterns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Pattern : MonoBehaviour {
	public float difficulty;
	public AdditionalRandomPattern randomPattern;
	public abstract float ApplyPattern(float distance, float angle);

	public static PatternComparer defaultComparer = new PatternComparer();

	/// <summary>
	/// Orders by ascending difficulty, and equal difficulties compare as 0.
	/// </summary>
	public class PatternComparer : IComparer<Pattern>
	{
		public int Compare(Pattern x, Pattern y)
		{
			if (x.difficulty == y.difficulty)
				return 0;

			if (x.difficulty > y.difficulty)
				return 1;
			else
				return -1;
		}
	}

	public string patternName = string.Empty;
}
