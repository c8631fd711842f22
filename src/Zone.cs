/*
 * Holds tuning values for one stretch of tunnel and, in ChooseParameters, lays that stretch out.
 * It sets trooper counts, a total length and a list of subzones, each with a reward or obstacle
 * type and a difficulty range. distance must be set before ChooseParameters, because subzone
 * starts and trooper positions are offset by it. TunnelManager reads the bend values when shaping
 * sections, and GetSubzone maps a distance to the subzone covering it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Zone : MonoBehaviour {

	public string TUBE____________________ = "_______________________";
	public float lengthMin = 500;	// the length of a zone
	public float lengthMax = 3000;
	public float subzoneMeanNbParts = 1;	// pattern observed in 1 zone
	public float partLengthMin = 50;		// each part is a group of pattern with a unique reward/obstacle
	public float partLengthMax = 200;

	/// <summary>
	/// TunnelManager redraws its horizontal flag when a draw is not above 1/horizontalityLength;
	/// horizontalProportion is the threshold for the redrawn flag being true.
	/// </summary>
	public float horizontalityLength = 5;
	public float horizontalProportion = 0.2f;
	public float bendPatternDifficultyMin = 0;
	public float bendPatternDifficultyMax = 1;
	public float bendPatternFrequency = 0.5f;					// pattern observed in 1 zone
	public float curveProportion = 0.2f;			// 80% line and 20% curve for instance
	/// <summary>
	/// A previous bend is repeated when a draw exceeds 1/curveAverageLength, so a value of 1 never
	/// repeats it.
	/// </summary>
	public float curveAverageLength = 1;
	/// <summary>
	/// Mapped by TunnelManager onto 0.01 to π/2 radians for straights, as minSpeedCurveBend and
	/// maxSpeedCurveBend are for curves.
	/// </summary>
	[HideInInspector]
	public float minLineCurve = 0;
	[HideInInspector]
	public float maxLineCurve = 0.1f;
	public float minSpeedCurveBend = 0.5f;
	public float maxSpeedCurveBend = 1;				//takes effect on speed and rotation, so START not yet sure !
	/// <summary>
	/// Degrees added to or subtracted from the previous roll for each freshly drawn section.
	/// </summary>
	public float minOrientationChange = 0;
	public float maxOrientationChange = 180;
	public string REWARD_AND_OBSTACLES____ = "_______________________";
	public string blockers________________ = String.Empty;
	/// <summary>
	/// Weights for GetRandomType; they need not sum to 1.
	/// </summary>
	public float blockerProportion = 1;
	public float blockerDifficultyMin = 0;
	public float blockerDifficultyMax = 1;
	public string credits_________________ = String.Empty;
	public float creditProportion = 1;
	public float creditDifficultyMin = 0;
	public float creditDifficultyMax = 1;
	public string incapacitors____________ = String.Empty;
	public float incapacitorProportion = 1;
	public float incapacitorDifficultyMin = 0;
	public float incapacitorDifficultyMax = 1;
	public string empty___________________ = String.Empty;
	public float emptyProportion = 0;

	public string TROOPERS__________________ = "_______________________";
	public int nbEasyTroopersMin = 0;
	public int nbEasyTroopersMax = 0;
	public int nbMediumTroopersMin = 0;
	public int nbMediumTroopersMax = 0;
	public int nbHardTroopersMin = 0;
	public int nbHardTroopersMax = 0;
	public float trooperRelativeSpeedMin = 0.25f;
	public float trooperRelativeSpeedMax = 0.75f;

	#region zone init
	// initialize those from min and max
	[HideInInspector]
	public float distance;
	[HideInInspector]
	public float actualLength;
	[HideInInspector]
	public List<Subzone> subzones;

	[HideInInspector]
	public int actualNbEasyTroopers;
	[HideInInspector]
	public int actualNbMediumTroopers;
	[HideInInspector]
	public int actualNbHardTroopers;
	
	// init random values
	public void ChooseParameters() {
		actualNbEasyTroopers = Randomizer.RandomInt(nbEasyTroopersMin, nbEasyTroopersMax);
		actualNbMediumTroopers = Randomizer.RandomInt(nbMediumTroopersMin, nbMediumTroopersMax);
		actualNbHardTroopers = Randomizer.RandomInt(nbHardTroopersMin, nbHardTroopersMax);

		subzones = new List<Subzone>();
		Subzone previous = null;
		Subzone last = null;
		actualLength = 0;
		// Parts are appended until the objective is reached, and at least one subzone is always
		// created.
		float lengthObjective = Randomizer.RandomFloat(lengthMin, lengthMax);
		while (actualLength < lengthObjective || subzones.Count == 0) {
			// A draw below 1/subzoneMeanNbParts starts a new subzone with this part.
			bool newSubzone = Randomizer.RandomFloat() < 1 / subzoneMeanNbParts;
			// An Empty subzone is ended once it covers 300 or more; its parts are also capped at
			// 100.
			if (last != null && last.type == ZoneManager.SubzoneType.Empty && actualLength - (last.distance - distance) >= 300f) {
				// the empty case has a maximum length
				newSubzone = true;
			}
			if (newSubzone || last == null) {
				// The closed length is the covered length minus the subzone's offset in the zone;
				// the first subzone's offset is zero, so both branches give the same value.
				if (last != null) {
					if (previous != null) {
						last.subzoneLength = actualLength - (last.distance - distance);
					}
					else {
						// if zone is too short (and only one subzone), make it as long as the zone
						last.subzoneLength = actualLength;
					}
				}
				previous = last;
				last = new Subzone();
				last.type = GetRandomType();
				last.distance = distance + actualLength;
				// Empty subzones keep the default difficulty of zero.
				if (last.type == ZoneManager.SubzoneType.Credits) {
					last.difficultyMin = creditDifficultyMin;
					last.difficultyMax = creditDifficultyMax;
				} else if (last.type == ZoneManager.SubzoneType.Incapacitors) {
					last.difficultyMin = incapacitorDifficultyMin;
					last.difficultyMax = incapacitorDifficultyMax;
				} else if (last.type == ZoneManager.SubzoneType.Blockers) {
					last.difficultyMin = blockerDifficultyMin;
					last.difficultyMax = blockerDifficultyMax;
				}
				subzones.Add(last);
			}
			float partLength = Randomizer.RandomFloat(partLengthMin, partLengthMax);
			if (last.type == ZoneManager.SubzoneType.Empty) {
				partLength = Mathf.Min(partLength, 100f);
			}
			actualLength += partLength;
		}
		
		// set length for the last sub zone
		if (last != null) {
			// The last subzone is closed the same way, so subzone lengths add up to actualLength,
			// which can overshoot the objective by up to one part.
			if (previous != null) {
				last.subzoneLength = actualLength - (last.distance - distance);
			}
			else {
				// if zone is too short (and only one subzone), make it as long as the zone
				last.subzoneLength = actualLength;
			}
		}

		// init the troopers
		for (int i=0; i<actualNbEasyTroopers; i++) {
			// Each trooper goes at a random point between trooperAnimationDistance and the zone's
			// length, offset by the zone's distance.
			TrooperManager.singleton.AddTrooper(Randomizer.RandomFloat(Parameters.singleton.trooperAnimationDistance, actualLength) + distance, Randomizer.RandomFloat(trooperRelativeSpeedMin, trooperRelativeSpeedMax), TrooperManager.TrooperType.Easy);
		}
		for (int i=0; i<actualNbMediumTroopers; i++) {
			TrooperManager.singleton.AddTrooper(Randomizer.RandomFloat(Parameters.singleton.trooperAnimationDistance, actualLength) + distance, Randomizer.RandomFloat(trooperRelativeSpeedMin, trooperRelativeSpeedMax), TrooperManager.TrooperType.Medium);
		}
		for (int i=0; i<actualNbHardTroopers; i++) {
			TrooperManager.singleton.AddTrooper(Randomizer.RandomFloat(Parameters.singleton.trooperAnimationDistance, actualLength) + distance, Randomizer.RandomFloat(trooperRelativeSpeedMin, trooperRelativeSpeedMax), TrooperManager.TrooperType.Hard);
		}

	}

	// choose a type with these param - add #
	ZoneManager.SubzoneType GetRandomType() {
		// Cumulative pick: with weights 0, 1, 1, 1, a draw of 1.5 passes Empty (<0) and Credits
		// (<1) and stops at Incapacitors (<2).
		float sum = emptyProportion + creditProportion + incapacitorProportion + blockerProportion;
		float randomNb = Randomizer.RandomFloat(0, sum);
		if (randomNb < emptyProportion) return ZoneManager.SubzoneType.Empty;
		if (randomNb < emptyProportion + creditProportion) return ZoneManager.SubzoneType.Credits;
		if (randomNb < emptyProportion + creditProportion + incapacitorProportion) return ZoneManager.SubzoneType.Incapacitors;
		return ZoneManager.SubzoneType.Blockers;

	}

	/// <summary>
	/// Returns the subzone whose half-open range holds distance; a distance before the first
	/// subzone or past the end falls back to the last one.
	/// </summary>
	public Subzone GetSubzone(float distance) {
		foreach (Subzone subzone in subzones) {
			if (subzone.distance <= distance && subzone.distance + subzone.subzoneLength > distance) {
				return subzone;
			}
		}
		return subzones[subzones.Count-1];
	}
	
	public class Subzone {
		public ZoneManager.SubzoneType type;
		public float distance;
		public float subzoneLength;

		public float difficultyMin;
		public float difficultyMax;
	}
	#endregion

}
