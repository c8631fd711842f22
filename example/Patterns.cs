// The start's game data for PatternManager: one instance of every Pattern class, with values that
// make each one place objects, sorted into the manager's credit, incapacitor, blocker, bend and
// named lists.
using System.Collections.Generic;
using UnityEngine;

public static class Patterns
{
	/// <summary>
	/// Creates one instance of every Pattern class, each on its own GameObject under parent, and puts
	/// them into the lists of manager.
	/// </summary>
	public static void Fill(PatternManager manager, Transform parent)
	{
		manager.creditsPatterns = new List<Pattern>();
		manager.incapacitorPatterns = new List<Pattern>();
		manager.blockersPatterns = new List<Pattern>();
		manager.bendPatterns = new List<Pattern>();
		manager.namedPatterns = new List<Pattern>();

		// Credits

		AdditionalRandomPattern scattered = Make<AdditionalRandomPattern>(parent, 0, string.Empty);
		scattered.densityMin = 10;
		scattered.densityMax = 20;
		scattered.type1 = CreditBonusManager.CreditType.Credit_1;
		scattered.type2 = CreditBonusManager.CreditType.Credit_5;
		scattered.type3 = CreditBonusManager.CreditType.Credit_10;
		scattered.type2Proportion = 0.3f;
		scattered.type3Proportion = 0.05f;

		// 8 to 15 credits, 8 to 12 apart: 64 to 180 long.
		PatternCredit_Line line = Make<PatternCredit_Line>(parent, 0, "CreditLine");
		line.angleMin = 0;
		line.angleMax = 4;
		line.spaceMin = 8;
		line.spaceMax = 12;
		line.nbRowsMin = 1;
		line.nbRowsMax = 4;
		line.rowSpaceMin = 10;
		line.rowSpaceMax = 15;
		line.nbCreditsMin = 8;
		line.nbCreditsMax = 16;
		line.type2Frequency = 4;
		line.type1 = CreditBonusManager.CreditType.Credit_1;
		line.type2 = CreditBonusManager.CreditType.Credit_5;
		line.type3 = CreditBonusManager.CreditType.Credit_10;
		line.randomPattern = scattered;

		// 100 to 200 long.
		PatternCredit_Random random = Make<PatternCredit_Random>(parent, 0.1f, "CreditRandom");
		random.densityMin = 40;
		random.densityMax = 80;
		random.lenghtMin = 100;
		random.lengthMax = 200;
		random.type1 = CreditBonusManager.CreditType.Credit_1;
		random.type2 = CreditBonusManager.CreditType.Credit_5;
		random.type3 = CreditBonusManager.CreditType.Credit_10;
		random.type2Proportion = 0.25f;
		random.type3Proportion = 0.05f;

		// 2 to 4 rings of 6 to 10 credits, 15 to 25 apart: 30 to 100 long.
		PatternCredit_Ring ring = Make<PatternCredit_Ring>(parent, 0.2f, "CreditRing");
		ring.nbRingsMin = 2;
		ring.nbRingsMax = 5;
		ring.ringSpaceMin = 15;
		ring.ringSpaceMax = 25;
		ring.nbCreditsMin = 6;
		ring.nbCreditsMax = 11;
		ring.angleMin = 0;
		ring.angleMax = 15;
		ring.type2Frequency = 3;
		ring.type1 = CreditBonusManager.CreditType.Credit_1;
		ring.type2 = CreditBonusManager.CreditType.Credit_5;

		// 1 to 3 round packets of 7 to 19 credits: 40 to 180 long.
		PatternCredit_Packet packet = Make<PatternCredit_Packet>(parent, 0.35f, "CreditPacket");
		packet.type = PatternCredit_Packet.PacketType.Circle;
		packet.spaceMin = 40;
		packet.spaceMax = 60;
		packet.packetLengthMin = 20;
		packet.packetLengthMax = 30;
		packet.packetWidthMin = 40;
		packet.packetWidthMax = 60;
		packet.nbCreditsMin = 7;
		packet.nbCreditsMax = 20;
		packet.nbPacketsMin = 1;
		packet.nbPacketsMax = 4;
		packet.type1 = CreditBonusManager.CreditType.Credit_1;
		packet.type2 = CreditBonusManager.CreditType.Credit_5;
		packet.type3 = CreditBonusManager.CreditType.Credit_10;

		// 2 or 3 ring patterns end to end: 80 to 390 long.
		MultiPattern rings = Make<MultiPattern>(parent, 0.5f, "CreditRings");
		rings.layout = MultiPattern.Layout.ALIGNED;
		rings.pattern = ring;
		rings.nbPatternsMin = 2;
		rings.nbPatternsMax = 4;
		rings.patternSpaceMin = 10;
		rings.patternSpaceMax = 30;
		rings.patternSpaceAngleMin = 0;
		rings.patternSpaceAngleMax = 30;

		// A gap, in the bend array below and between the bend's sub-patterns: 30 to 60 long.
		Pattern_Empty gap = Make<Pattern_Empty>(parent, 0, "Gap");
		gap.lengthMin = 30;
		gap.lengthMax = 60;

		// Read from src/Resources/Bends/Bend1.txt in Start; its sub-patterns are named patterns.
		BendPattern bend = Make<BendPattern>(parent, 0.5f, "Bend1");
		bend.fileName = "Bends/Bend1";
		bend.tunnelSections = new GraphicalTunnelSection[0];
		bend.subPatterns = new List<Pattern>();
		bend.patternAngles = new List<float>();

		// The bend comes first: it measures its length from the distance it is given up to the end
		// of its last section, which must lie ahead of that distance.
		PatternArray bendArray = Make<PatternArray>(parent, 0.8f, "CreditBend");
		bendArray.patterns = new Pattern[] { bend, gap };
		bendArray.patternSpace = new float[] { 0, 20 };
		bendArray.patternAngleOffset = new float[] { 0, 0 };

		// 120 to 200 long, with a blocker and two drones at each crest of the wave. A period of 80 or
		// more keeps the drone 20 in front of the first blocker after the pattern's start.
		PatternCredit_Swing swing = Make<PatternCredit_Swing>(parent, 1, "CreditSwing");
		swing.anglePerPeriodMin = 0;
		swing.anglePerPeriodMax = 30;
		swing.periodMin = 80;
		swing.periodMax = 120;
		swing.pitchMin = 20;
		swing.pitchMax = 40;
		swing.spaceMin = 6;
		swing.spaceMax = 10;
		swing.nbRowsMin = 1;
		swing.nbRowsMax = 3;
		swing.rowSpaceMin = 10;
		swing.rowSpaceMax = 14;
		swing.lengthMin = 120;
		swing.lengthMax = 200;
		swing.type1 = CreditBonusManager.CreditType.Credit_1;
		swing.type2 = CreditBonusManager.CreditType.Credit_5;
		swing.type3 = CreditBonusManager.CreditType.Credit_10;
		swing.nbCreditsType2 = 1;
		swing.nbSuperCreditsMin = 0;
		swing.nbSuperCreditsMax = 2;
		swing.nbBlockers = 1;
		swing.nbIncapacitorsFront = 1;
		swing.nbIncapacitorsInside = 0;
		swing.nbIncapacitorsOutside = 1;

		manager.creditsPatterns.AddRange(new Pattern[] { line, random, ring, packet, rings, bendArray, swing });

		// Incapacitors

		// 1 or 2 rows of 3 to 5 drones, 20 to 30 degrees apart: 60 to 150 long.
		PatternIncapacitor_HLine droneLine = Make<PatternIncapacitor_HLine>(parent, 0, "DroneLine");
		droneLine.angleMin = 0;
		droneLine.angleMax = 20;
		droneLine.spaceMin = 20;
		droneLine.spaceMax = 30;
		droneLine.nbRowsMin = 1;
		droneLine.nbRowsMax = 3;
		droneLine.rowSpaceMin = 30;
		droneLine.rowSpaceMax = 50;
		droneLine.nbIncapacitorsMin = 3;
		droneLine.nbIncapacitorsMax = 6;

		// 2 or 3 rings, drones in the middle and credits around them: 60 to 150 long.
		PatternCreditIncapacitor_Rings droneRings = Make<PatternCreditIncapacitor_Rings>(parent, 0.3f, "DroneRings");
		droneRings.type1 = CreditBonusManager.CreditType.Credit_5;
		droneRings.nbRingsMin = 2;
		droneRings.nbRingsMax = 4;
		droneRings.nbObjectsMin = 3;
		droneRings.nbObjectsMax = 5;
		droneRings.nbIncapacitorsMin = 1;
		droneRings.nbIncapacitorsMax = 3;
		droneRings.nbBlockersMin = 0;
		droneRings.nbBlockersMax = 0;
		droneRings.spaceAngleMin = 15;
		droneRings.spaceAngleMax = 20;
		droneRings.ringSpaceMin = 30;
		droneRings.ringSpaceMax = 50;
		droneRings.incapacitors = true;
		droneRings.blockers = false;
		droneRings.credits = true;

		// 1 or 2 rings of blockers, drones and credits between two full credit rings: 40 to 115 long.
		// The gap stays below the ring spacing so the second credit ring lies within that length.
		PatternCreditIncapacitor_RingsAndHalfRings droneRingsCredits = Make<PatternCreditIncapacitor_RingsAndHalfRings>(parent, 0.6f, "DroneRingsCredits");
		droneRingsCredits.type1 = CreditBonusManager.CreditType.Credit_1;
		droneRingsCredits.type2 = CreditBonusManager.CreditType.Credit_5;
		droneRingsCredits.nbRingsMin = 1;
		droneRingsCredits.nbRingsMax = 3;
		droneRingsCredits.nbObjectsMin = 3;
		droneRingsCredits.nbObjectsMax = 5;
		droneRingsCredits.nbIncapacitorsMin = 1;
		droneRingsCredits.nbIncapacitorsMax = 2;
		droneRingsCredits.nbBlockersMin = 1;
		droneRingsCredits.nbBlockersMax = 2;
		droneRingsCredits.spaceAngleMin = 20;
		droneRingsCredits.spaceAngleMax = 30;
		droneRingsCredits.ringSpaceMin = 30;
		droneRingsCredits.ringSpaceMax = 50;
		droneRingsCredits.incapacitors = true;
		droneRingsCredits.blockers = true;
		droneRingsCredits.credits = true;
		droneRingsCredits.creditsAndIncapacitorsSpaceMin = 10;
		droneRingsCredits.creditsAndIncapacitorsSpaceMax = 15;

		// A wave of credits with drone rows on both sides: 100 to 180 long.
		PatternCreditIncapacitor_Swing droneSwing = Make<PatternCreditIncapacitor_Swing>(parent, 1, "DroneSwing");
		droneSwing.anglePerPeriodMin = 0;
		droneSwing.anglePerPeriodMax = 20;
		droneSwing.periodMin = 60;
		droneSwing.periodMax = 100;
		droneSwing.pitchMin = 15;
		droneSwing.pitchMax = 30;
		droneSwing.spaceMin = 10;
		droneSwing.spaceMax = 15;
		droneSwing.nbCreditRowsMin = 1;
		droneSwing.nbCreditRowsMax = 3;
		droneSwing.nbIncapacitorRowsMin = 1;
		droneSwing.nbIncapacitorRowsMax = 2;
		droneSwing.rowSpaceMin = 12;
		droneSwing.rowSpaceMax = 16;
		droneSwing.lengthMin = 100;
		droneSwing.lengthMax = 180;
		droneSwing.bothSides = true;

		manager.incapacitorPatterns.AddRange(new Pattern[] { droneLine, droneRings, droneRingsCredits, droneSwing });

		// Blockers

		// 3 to 5 blockers turning 20 to 40 degrees each: 120 to 243 long.
		PatternBlocker_Stairs stairs = Make<PatternBlocker_Stairs>(parent, 0, "BlockerStairs");
		stairs.nbBlockersMin = 3;
		stairs.nbBlockersMax = 6;
		stairs.blockerSpaceMin = 20;
		stairs.blockerSpaceMax = 35;
		stairs.blockerSpaceAngleMin = 20;
		stairs.blockerSpaceAngleMax = 40;
		stairs.nbIncapacitorsMin = 0;
		stairs.nbIncapacitorsMax = 2;

		// 2 or 3 rows of 3 or 4 blockers, leaving a way through: 120 to 218 long.
		PatternBlocker_StaggeredRows staggeredRows = Make<PatternBlocker_StaggeredRows>(parent, 0.5f, "BlockerRows");
		staggeredRows.nbRowsMin = 2;
		staggeredRows.nbRowsMax = 4;
		staggeredRows.sizeMin = 3;
		staggeredRows.sizeMax = 5;
		staggeredRows.blockerSpaceAngleMin = 30;
		staggeredRows.blockerSpaceAngleMax = 45;
		staggeredRows.rowSpaceMin = 30;
		staggeredRows.rowSpaceMax = 50;
		staggeredRows.nbIncapacitorsMin = 0;
		staggeredRows.nbIncapacitorsMax = 2;

		// 2 or 3 steps, with up to 2 drones before each blocker: 110 to 201 long.
		PatternBlocker_Pyramid pyramid = Make<PatternBlocker_Pyramid>(parent, 1, "BlockerPyramid");
		pyramid.sizeMin = 2;
		pyramid.sizeMax = 4;
		pyramid.blockerSpaceMin = 25;
		pyramid.blockerSpaceMax = 40;
		pyramid.blockerSpaceAngleMin = 25;
		pyramid.blockerSpaceAngleMax = 35;
		pyramid.nbIncapacitorsMin = 0;
		pyramid.nbIncapacitorsMax = 3;

		manager.blockersPatterns.AddRange(new Pattern[] { stairs, staggeredRows, pyramid });

		// Bends, applied through the bend array above; PatternManager does not apply this list.
		manager.bendPatterns.Add(bend);

		// The patterns the bend file names.
		manager.namedPatterns.AddRange(new Pattern[] { gap, line, droneLine, ring });
	}

	/// <summary>Adds a T to a new GameObject named after the class, under parent.</summary>
	private static T Make<T>(Transform parent, float difficulty, string patternName) where T : Pattern
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent;
		T pattern = go.AddComponent<T>();
		pattern.difficulty = difficulty;
		pattern.patternName = patternName;
		return pattern;
	}
}
