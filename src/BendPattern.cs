/*
 * Builds a bend of tunnel from a list of per-section curvatures and directions, optionally read at
 * Start from a text resource, and places sub-patterns inside it. ApplyPattern queues one pending
 * tunnel section per curvature, starting at the next free section number. It then chains each
 * sub-pattern from the start of the bend, each one beginning where the previous one's returned
 * length ends, and reports a length measured from the requested distance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class BendPattern : Pattern 
{
	public GraphicalTunnelSection[] tunnelSections;
	public List<float> bendingValues = new List<float>();
	public List<float> directions = new List<float>();

	public string fileName;
	

	public List<Pattern> subPatterns;
	public List<float> patternAngles;
	
	void Start()
	{
		
		if (fileName != string.Empty) {
			TextAsset textAsset = (TextAsset)Resources.Load (fileName, typeof(TextAsset));
			
			bendingValues.Clear();
			directions.Clear();
			StringReader textReader = new StringReader(textAsset.text);
			
			string line;
			while((line = textReader.ReadLine()) != null)
			{
				line = line.Trim();
				// A blank line ends the curve section, and what follows is read by the second loop
				// as sub-pattern lines of the form name,angle.
				if (line.Trim().Length == 0) {
					break; //Break at empty line
				}
				// Lines containing a bracket are skipped as headers in both sections.
				if (line.Contains("[")) {
					continue;
				}
				
				string[] elements = line.Split(new char[]{',',';'});
				
				if(elements.Length < 2)
				{
					Debug.LogError("Too few parameters on line : "+ line);
					continue;
				}
				try
				{
					// A curve entry may carry a repeat count before '*', 'x' or 'X'. For example,
					// 3*0.2,45 adds curvature 0.2 with direction 45 three times, while a bare
					// 0.2,45 adds it once.
					string[] splitStar = elements[0].Split(new char[]{'*','x','X'});
					float curve;
					int iter;
					if(splitStar.Length == 2)
					{
						curve = float.Parse(splitStar[1].Trim(), CultureInfo.InvariantCulture);
						iter = int.Parse(splitStar[0]);
					}
					else
					{
						curve = float.Parse(elements[0].Trim(), CultureInfo.InvariantCulture);
						iter = 1;
					}
					float direction = float.Parse(elements[1], CultureInfo.InvariantCulture);
					for(int i = 0 ; i < iter; i++)
					{
						bendingValues.Add(curve);
						directions.Add(direction);
					}
				}
				catch (System.FormatException)
				{
					Debug.LogError("Format error in line : "+ line);					
				}
			}
			
			bool clearSubPatterns = false;
			while((line = textReader.ReadLine()) != null)
			{
				if(line.Trim().Length == 0)
				{
					continue;
				}
				if (line.Contains("[")) {
					continue;
				}
				// Inspector-assigned sub-patterns are replaced only once the file yields its first
				// sub-pattern line, so a file without that section keeps them.
				if(!clearSubPatterns)
				{
					subPatterns.Clear();
					patternAngles.Clear();
					clearSubPatterns = true;
				}
				
				string[] elements = line.Split(new char[]{',',';'});
				
				if(elements.Length < 2)
				{
					Debug.LogError("Too few parameters on line : "+ line);
					continue;
				}
				try
				{
					string patternName = elements[0].Trim();
					float patternAngle = float.Parse(elements[1], CultureInfo.InvariantCulture);
					
					Pattern pattern = PatternManager.singleton.GetPattern(patternName);
					if(pattern != null)
					{						
						subPatterns.Add(pattern);
						patternAngles.Add(patternAngle);
					}
					else
					{
						Debug.LogError("Pattern "+patternName + " required but not found");
					}
				}
				catch (System.FormatException)
				{
					Debug.LogError("Format error in line : "+ line);					
				}
			}
		}
		
		// Falls back to a single half-curvature section with direction 0, so the bend is not empty
		// after Start.
		if (bendingValues.Count == 0)
		{
			Debug.LogError("Bend pattern "+name+" has no curve");
			bendingValues.Add(0.5f);
			directions.Add(0.0f);
		}
	}
	
	public override float ApplyPattern(float distance, float angle)
	{
		if (bendingValues.Count == 0) 
		{
			Debug.LogError ("Bend pattern is empty");
			return 100.0f;
		}

		int firstSectionNumber = TunnelManager.singleton.GetNextFreeSection ();

		for (int i = 0; i < bendingValues.Count; i++) {
			// Maps curvature 0..1 linearly from 0.01 to π/2: 0 gives 0.01, 0.5 gives about 0.79,
			// and 1 gives about 1.571.
			float bend = (1 - bendingValues [i]) * 0.01f + bendingValues [i] * Mathf.PI * 0.5f;
			
			// Sections beyond the tunnelSections array get null, and the pattern angle rotates
			// every stored direction.
			TunnelManager.singleton.AddPendingTunnelSection (tunnelSections.Length > i ? tunnelSections [i] : null, bend, directions [i] + angle, firstSectionNumber + i);
		}

		// Sub-patterns start at (firstSectionNumber - 1) section lengths; with sectionLength 10
		// and first section 5, that is 40.
		float patternDistance = (firstSectionNumber - 1) * Parameters.singleton.sectionLength;

		for (int i = 0; i < subPatterns.Count; i++) 
		{
			// Each sub-pattern's returned length moves the start of the next one.
			patternDistance += subPatterns[i].ApplyPattern(patternDistance, patternAngles[i] + angle);
		}
		
		if (patternDistance > (firstSectionNumber + bendingValues.Count) * Parameters.singleton.sectionLength) 
		{
			Debug.LogError ("Too many patterns in bend pattern : " + patternDistance + " > " + (distance + bendingValues.Count * Parameters.singleton.sectionLength));
		}
		
		if (subPatterns.Count == 0) 
		{
			// With no sub-patterns, a near-zero length is returned instead of the bend's span.
			return 0.001f;
		}
		
		// Runs from the requested distance to the start of the last queued section. For example,
		// first section 5, 4 curves, sectionLength 10 and distance 40 give 80 - 40 = 40.
		return (firstSectionNumber + bendingValues.Count - 1) * Parameters.singleton.sectionLength - distance;
	}
}
