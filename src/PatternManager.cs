/*
 * Fills the tunnel with patterns chosen by the subzone at the current distance. Awake registers
 * named patterns and sorts each list by ascending difficulty, which AddDifficulty relies on when
 * it caches, per difficulty bound, the first and last index in range. FillTunnelSectionTo calls
 * AddPattern until currentDistance passes the target. Each call applies one pattern, picked at
 * random within that index range, and advances by the length it returns.
 */
using UnityEngine;

using System.Collections.Generic;

public class PatternManager : MonoBehaviour {
	public static PatternManager singleton;

	// Current distance of the tunnel section
	public float currentDistance;

	public List<Pattern> creditsPatterns;
	public List<Pattern> incapacitorPatterns;
	public List<Pattern> blockersPatterns;
	public List<Pattern> bendPatterns;
	public List<Pattern> namedPatterns;

	Dictionary<string,Pattern> patternDict = new Dictionary<string, Pattern>();

	void Awake()
	{
		singleton = this;

		foreach (Pattern p in creditsPatterns) {
			AddPatternToDict(p);
		}
			
		foreach (Pattern p in incapacitorPatterns) {
			AddPatternToDict(p);
		}

		foreach (Pattern p in blockersPatterns) {
			AddPatternToDict(p);
		}

		foreach (Pattern p in namedPatterns) {
			AddPatternToDict(p);
		}

		// Sorting the patterns
		creditsPatterns.Sort(Pattern.defaultComparer);
		incapacitorPatterns.Sort(Pattern.defaultComparer);
		blockersPatterns.Sort(Pattern.defaultComparer);
		bendPatterns.Sort(Pattern.defaultComparer);
	}

	void AddPatternToDict(Pattern pattern) {
		
		// Unnamed patterns are skipped. The same object seen twice, from two lists, is ignored,
		// while a different object with a name already taken is logged and the first one is kept.
		if (pattern.patternName == string.Empty) {
			return;
		}

		if (patternDict.ContainsKey(pattern.patternName)) {
			if (patternDict[pattern.patternName] == pattern) {
				return;
			}
			Debug.LogError("Two patterns have the same name : " + pattern.patternName + " (" + patternDict[pattern.patternName].name + " AND " + pattern.name + ")");
		} else {
			patternDict.Add(pattern.patternName, pattern);
		}
	}

	public Pattern GetPattern(string name) {
		if (patternDict.ContainsKey(name)) {
			return patternDict[name];
		}
		return null;
	}
		
	/// <summary>
	/// Caches map a difficulty bound to a list index, one min/max pair per list, and Reset leaves
	/// them in place.
	/// </summary>
	Dictionary<float,int> creditMinDict = new Dictionary<float, int>();
	Dictionary<float,int> creditMaxDict = new Dictionary<float, int>();
	Dictionary<float,int> incapacitorMinDict = new Dictionary<float, int>();
	Dictionary<float,int> incapacitorMaxDict = new Dictionary<float, int>();
	Dictionary<float,int> blockersMinDict = new Dictionary<float, int>();
	Dictionary<float,int> blockersMaxDict = new Dictionary<float, int>();

	public void Reset()
	{
		currentDistance = 0;
	}

	public void FillTunnelSectionTo(float maxDist)
	{
		float lastDist = currentDistance;

		while (currentDistance < maxDist) {

			AddPattern();

			// Stops if a pattern returned zero or negative length, which would otherwise loop
			// forever.
			if (lastDist >= currentDistance) {
				Debug.LogError("The distance has not changed : " + lastDist + " >= " + currentDistance);
				return;
			}
			lastDist = currentDistance;
		}
	}

	void AddDifficulty(float difficultyMin, float difficultyMax, Dictionary<float,int> dictMin, Dictionary<float,int> dictMax, List<Pattern> list) {
		
		// A reversed range is only logged, and the scan below still runs.
		if (difficultyMin > difficultyMax) {
			FlurryAgent.LogError("Wrong difficulty : " + difficultyMin + " > " + difficultyMax);
		}

		bool minStored = dictMin.ContainsKey(difficultyMin);
		bool maxStored = dictMax.ContainsKey(difficultyMax);
		if (minStored && maxStored)
			return;

		// With difficulties 1, 2, 2, 5, a range of 2 to 3 stores 1 as the first index and 2 as the
		// last, the index before 5.
		for (int i = 0 ; i < list.Count ; i++)
		{
			if (!minStored && list[i].difficulty >= difficultyMin)
			{
				dictMin.Add(difficultyMin, i);
				minStored = true;
				if (maxStored)
				{
					break;
				}
			} 

			if (!maxStored && list[i].difficulty > difficultyMax) {
				dictMax.Add(difficultyMax, i-1);
				maxStored = true;
				if (minStored)
				{
					break;
				}
			}
		}

		// If no pattern reaches the minimum, index 0 is stored, and if none exceeds the maximum,
		// the last index is stored.
		if (!minStored)
			dictMin.Add(difficultyMin, 0);

		if (!maxStored)
			dictMax.Add(difficultyMax, list.Count-1);
	}

	void AddPattern() {

		ZoneManager.SubzoneType type = ZoneManager.singleton.GetSubzone(currentDistance).type;

		float difficultyMin = ZoneManager.singleton.GetSubzone(currentDistance).difficultyMin;
		float difficultyMax = ZoneManager.singleton.GetSubzone(currentDistance).difficultyMax;

		Pattern addedPattern;

		if (type == ZoneManager.SubzoneType.Credits) {

			// Stores indicies if not already stored
			AddDifficulty(difficultyMin, difficultyMax, creditMinDict, creditMaxDict, creditsPatterns);

			int patternIndex = Randomizer.RandomInt(creditMinDict[difficultyMin], creditMaxDict[difficultyMax] + 1);
			addedPattern = creditsPatterns[patternIndex];

		} else if (type == ZoneManager.SubzoneType.Incapacitors) {

			// Stores indicies if not already stored
			AddDifficulty(difficultyMin, difficultyMax, incapacitorMinDict, incapacitorMaxDict, incapacitorPatterns);

			int patternIndex = Randomizer.RandomInt(incapacitorMinDict[difficultyMin], incapacitorMaxDict[difficultyMax] + 1);
			addedPattern = incapacitorPatterns[patternIndex];

		} else if (type == ZoneManager.SubzoneType.Blockers) {

			// Stores indicies if not already stored
			AddDifficulty(difficultyMin, difficultyMax, blockersMinDict, blockersMaxDict, blockersPatterns);

			int patternIndex = Randomizer.RandomInt(blockersMinDict[difficultyMin], blockersMaxDict[difficultyMax] + 1);
			addedPattern = blockersPatterns[patternIndex];

		} else {
			// Other subzone types place nothing and skip ahead by at most 100 or to the subzone
			// end: at 250 with the end at 300 this gives 300, and with the end at 250 or earlier
			// it gives 350.
			float lastDist = currentDistance;
			currentDistance = Mathf.Min(lastDist + 100, ZoneManager.singleton.GetSubZoneEnd(currentDistance));
			if (currentDistance <= lastDist) {
				currentDistance = lastDist + 100;
			}
			return;
		}

		float addedLength = addedPattern.ApplyPattern(currentDistance, Randomizer.RandomFloat(0, 360));

		// The optional extra pattern covers the same span, using the length just returned.
		if (addedPattern.randomPattern) {
			addedPattern.randomPattern.ApplyRandomPattern(currentDistance, addedLength, Randomizer.RandomFloat(0,360));
		}

		currentDistance += addedLength;
	}

}
