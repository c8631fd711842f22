/*
 * Repeats one child pattern a drawn number of times, each copy turned by a further multiple of the
 * drawn angle, and returns the length the group covers. SetParameters redraws count, space and
 * angle on every ApplyPattern call, and layout chooses how the copies are spaced, with PYRAMID
 * placing a mirrored pair at each step.
 */
using UnityEngine;


public class MultiPattern : Pattern
{
	public enum Layout { STACKED, ALIGNED, STAIRS, PYRAMID }
	public Layout layout = Layout.ALIGNED;

	public Pattern pattern;
	public int nbPatternsMin;
	public int nbPatternsMax;
	public float patternSpaceMin;
	public float patternSpaceMax;

	public float patternSpaceAngleMin;
	public float patternSpaceAngleMax;

	int actualNbPatterns;
	float actualPatternSpace;
	float actualPatternSpaceAngle;

	void SetParameters() {
		actualNbPatterns = Randomizer.RandomInt(nbPatternsMin, nbPatternsMax);
		actualPatternSpace = Randomizer.RandomFloat(patternSpaceMin, patternSpaceMax);
		actualPatternSpaceAngle = Randomizer.RandomFloat(patternSpaceAngleMin, patternSpaceAngleMax);
	}

	public override float ApplyPattern(float distance, float angle)
	{
		SetParameters();

		float length = 0;
		float length_stair = 0;

		for (int i = 0; i < actualNbPatterns; i++) {
			if (layout == Layout.ALIGNED) {
				// ALIGNED: each copy starts where the previous one ended, plus the space.
				length += pattern.ApplyPattern(distance + length, angle + actualPatternSpaceAngle * i) + actualPatternSpace;
			} else if (layout == Layout.STACKED) {
				// STACKED: copies share one start distance, so three copies of length 10 with
				// space 2 give 12, 14, then 16.
				length = Mathf.Max(length, pattern.ApplyPattern(distance, angle + actualPatternSpaceAngle * i)) + actualPatternSpace;
			} else if (layout == Layout.STAIRS) {
				// STAIRS: copy i starts i spaces in, and the result is count times space plus the
				// longest copy.
				length_stair = Mathf.Max(length_stair, pattern.ApplyPattern(distance + length, angle + actualPatternSpaceAngle * i));
				length += actualPatternSpace;
			} else if (layout == Layout.PYRAMID) {
				if (i == 0) {
					length = pattern.ApplyPattern(distance, angle);
				} else {
					length = Mathf.Max(
						Mathf.Max(length, pattern.ApplyPattern(distance + i * actualPatternSpace, angle + actualPatternSpaceAngle * i)),
						pattern.ApplyPattern(distance + i * actualPatternSpace, angle - actualPatternSpaceAngle * i)
					);
				}
				if (i == actualNbPatterns - 1)
					length += actualPatternSpace * i;
			}
		}

		length += length_stair;

		return length;
	}
}
