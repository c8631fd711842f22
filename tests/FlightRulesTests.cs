// The rules under jobs 6-10 and 24: collision and grab radii, bend speeds, shield regeneration,
// pattern difficulty ranges and lengths, the bend file whatever the locale, and the steering inputs.
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own world first, through FlightJobsTests.FlyQuiet, World.Start or
/// Engine.Reset, then drives it with World.Run and Engine.Step while reading the managers'
/// singletons.
/// </summary>
public class FlightRulesTests
{
	/// <summary>A pattern that only counts how often the manager picks it; 10 long the first time, then laterLength.</summary>
	private class CountingPattern : Pattern
	{
		public int picked;
		public float laterLength = 10;

		/// <summary>
		/// Each call counts one pick, and the returned value is the length that pick adds, so a
		/// laterLength of 0 makes every pick after the first add nothing.
		/// </summary>
		public override float ApplyPattern(float distance, float angle)
		{
			picked++;
			return picked == 1 ? 10 : laterLength;
		}
	}

	// Lateral radii are arcs on the tunnel wall (radius 8.5): 2 units is 13.5 degrees, 3 is 20.2,
	// 10 is 67.4; a megaboost grabs credits at any angle.
	[Theory]
	[InlineData("drone", "", 12, true)]
	[InlineData("drone", "", 15, false)]
	[InlineData("credit", "", 19, true)]
	[InlineData("credit", "", 22, false)]
	[InlineData("credit", "EQUIPED_MAGNET=1\n", 65, true)]
	[InlineData("credit", "EQUIPED_MAGNET=1\n", 70, false)]
	[InlineData("credit", "EQUIPED_MEGABOOSTS=1\n", 180, true)]
	public void EntitiesAreMetWithinTheirForwardAndLateralRadii(string kind, string prefs, float angle, bool met)
	{
		// From the arcs noted above: a drone at 12 degrees lies inside its 13.5 degree reach and
		// one at 15 lies outside it; a credit at 19 is inside 20.2 and one at 22 is outside.
		MainShip ship = FlightJobsTests.FlyQuiet(prefs);
		if (kind == "drone")
		{
			IncapacitorManager.singleton.CreateIncapacitorAt(40, angle);
		}
		else
		{
			CreditBonusManager.singleton.CreateBonusAt(40, angle, CreditBonusManager.CreditType.Credit_5);
		}
		// The entity sits 40 units ahead, so nothing should be met after 0.3 s; this rules out a
		// hit counted as soon as it is placed.
		World.Run(0.3f);
		Assert.False(ship.isIncapacited || Store.singleton.credits != 0, "met before reaching it");
		// Right control asks for a megaboost, and the next assertion shows that one starts only in
		// the row whose prefs equip it.
		Input.SetKey(KeyCode.RightControl, true);
		World.Run(0.7f);
		Assert.Equal(prefs.Contains("MEGABOOSTS"), GameEngine.singleton.megaboostActive);
		// A Credit_5 bonus raises credits from 0 to 5, so 5 means the credit was grabbed.
		Assert.Equal(met, kind == "drone" ? ship.isIncapacited : Store.singleton.credits == 5);
	}

	// deltaAngle 0 is the outer side of the bend (factor +0.6), 180 the inner side (-0.8), 90 neither;
	// every bend here is a quarter turn, intensity 1.
	[Theory]
	[InlineData(0, 1.6f)]
	[InlineData(180, 0.2f)]
	[InlineData(90, 1)]
	public void BendSpeedsTheShipUpOnItsOuterSideAndSlowsItOnTheInner(float deltaAngle, float factor)
	{
		MainShip ship = FlightJobsTests.FlyQuiet("", true);
		VirtualTunnelSection section = TunnelManager.singleton.GetTunnelSection(0);
		Assert.Equal(1, section.GetSpeedCurveIntensity(), 4);
		// bendDirectionAngle is in radians, so it is turned into degrees before the 90 degree
		// shift and deltaAngle are applied.
		ship.SetAngle(section.bendDirectionAngle * 180 / Mathf.PI - 90 + deltaAngle);
		World.Run(0.3f);
		// The ship must still be in the first section, so the speed read below is that bend's own.
		Assert.Same(section, TunnelManager.singleton.GetTunnelSection(ship.GetDistance()));
		// With a base speed of 80, the outer side gives 80 × 1.6 = 128, the inner side 80 × 0.2 =
		// 16, and 90 degrees keeps 80.
		Assert.Equal(80 * factor, ship.shipSpeed, 2);
	}

	[Fact]
	public void ShieldComesBackAfterShieldRecoveryDurationWhileOneIsLeft()
	{
		MainShip ship = FlightJobsTests.FlyQuiet("EQUIPED_SHIELDS=2\n");
		GameEngine engine = GameEngine.singleton;
		BlockerManager.singleton.CreateBlockerAt(ship.GetDistance() + 20, 0);
		// Steps at most 30 frames and stops on the frame where the blocker takes a shield.
		for (int frames = 0; frames < 30 && engine.shieldAvailable; frames++)
		{
			Engine.Step();
		}
		float hit = engine.gameTime;
		Assert.Equal(1, engine.nbShields);
		// Reactivation is set from the hit time plus shieldRecoveryDuration, to three decimals.
		Assert.Equal(hit + Parameters.singleton.shieldRecoveryDuration, engine.shieldReactivationTime, 3);
		// The shield must stay down on every frame until 0.05 s before reactivation; the 0.1 s run
		// that follows crosses the reactivation time.
		while (engine.gameTime < engine.shieldReactivationTime - 0.05f)
		{
			Engine.Step();
			Assert.False(engine.shieldAvailable);
		}
		World.Run(0.1f);
		Assert.True(engine.shieldAvailable);

		// The last shield spent does not come back.
		BlockerManager.singleton.CreateBlockerAt(ship.GetDistance() + 20, 0);
		// Waiting a second past the recovery duration shows that the last shield, once spent,
		// stays gone, while the ship still survives the hit.
		World.Run(Parameters.singleton.shieldRecoveryDuration + 1);
		Assert.Equal(0, engine.nbShields);
		Assert.False(engine.shieldAvailable);
		Assert.False(ship.exploded);
	}

	[Theory]
	[InlineData(0.3f, 0.6f, new[] { 1, 2 })]
	[InlineData(0.6f, 1, new[] { 2, 3 })]
	[InlineData(0, 0.1f, new[] { 0 })]
	public void PatternsArePickedAcrossTheSubzoneDifficultyRange(float min, float max, int[] expected)
	{
		// The four patterns sit at indices 0 to 3. The range 0.3 to 0.6 picks indices 1 and 2, so
		// both ends of a range count, and 0 to 0.1 picks only index 0.
		FlightJobsTests.FlyQuiet();
		List<Pattern> patterns = new List<Pattern>();
		foreach (float difficulty in new[] { 0, 0.3f, 0.6f, 1 })
		{
			CountingPattern pattern = new GameObject("Counting " + difficulty).AddComponent<CountingPattern>();
			pattern.difficulty = difficulty;
			patterns.Add(pattern);
		}
		OnlyBlockers(patterns, min, max);
		// Filling 2000 units at 10 units per pick takes about 200 picks among the patterns in
		// range.
		PatternManager.singleton.FillTunnelSectionTo(PatternManager.singleton.currentDistance + 2000);
		for (int i = 0; i < patterns.Count; i++)
		{
			Assert.Equal(System.Array.IndexOf(expected, i) >= 0, ((CountingPattern)patterns[i]).picked > 0);
		}
	}

	/// <summary>Every zone becomes one endless blocker subzone of the given difficulty range, filled from patterns.</summary>
	private static void OnlyBlockers(List<Pattern> patterns, float min, float max)
	{
		PatternManager.singleton.blockersPatterns = patterns;
		Zone.Subzone subzone = new Zone.Subzone();
		subzone.type = ZoneManager.SubzoneType.Blockers;
		// A length of 1000000 keeps the whole 2000 unit fill inside this one subzone.
		subzone.subzoneLength = 1000000;
		subzone.difficultyMin = min;
		subzone.difficultyMax = max;
		foreach (Zone zone in ZoneManager.singleton.zoneList)
		{
			// All zones share the same Subzone instance, so any change to it reaches every zone.
			zone.subzones = new List<Zone.Subzone> { subzone };
		}
	}

	[Fact]
	public void FillingStopsWhenALaterPatternAddsNoLength()
	{
		FlightJobsTests.FlyQuiet();
		CountingPattern pattern = new GameObject("Counting").AddComponent<CountingPattern>();
		pattern.laterLength = 0;
		OnlyBlockers(new List<Pattern> { pattern }, 0.25f, 0.75f);
		// Task.Run with a 5000 ms Wait turns a fill that never ends into a failed assertion
		// instead of a hung test.
		string errors = World.Output(() => Assert.True(Task.Run(() =>
			PatternManager.singleton.FillTunnelSectionTo(PatternManager.singleton.currentDistance + 2000)).Wait(5000)), true);
		// There are two picks: the first adds 10 and the second adds 0, after which the fill
		// reports the unchanged distance and stops.
		Assert.Equal(2, pattern.picked);
		Assert.Contains("The distance has not changed", errors);
	}

	[Fact]
	public void DroneLineIsAsLongAsItsRowsReachAlongTheTunnel()
	{
		FlightJobsTests.FlyQuiet();
		PatternIncapacitor_HLine line = (PatternIncapacitor_HLine)PatternManager.singleton.GetPattern("DroneLine");
		line.nbRowsMin = 2;
		line.nbRowsMax = 3;
		// The spacings are pinned, so the expected 80 must hold whichever row count between the
		// minimum and maximum is drawn.
		line.rowSpaceMin = line.rowSpaceMax = 40;
		line.spaceMin = line.spaceMax = 20;
		Assert.Equal(80, line.ApplyPattern(1000, 0), 3);
	}

	[Fact]
	public void BendFileReadsTheSameWhereACommaIsTheDecimalSeparator()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Start runs under a culture with a comma as decimal separator and a dot as group
		// separator, and the asserted values show that the bend file is read the same anyway.
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			World.Start();
		}
		finally
		{
			// The culture is restored in finally, so later tests do not run under the comma
			// culture.
			CultureInfo.CurrentCulture = culture;
		}
		BendPattern bend = (BendPattern)PatternManager.singleton.bendPatterns[0];
		Assert.Equal(new float[] { 0.05f, 0.05f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f }, bend.bendingValues);
		Assert.Equal(new float[] { 0, 0, 90, 90, 90, 270, 270, 270 }, bend.directions);
	}

	// keys: held keys; mouse: x with button 0 held (a finger), -1 none; tilt: acceleration.y.
	[Theory]
	[InlineData("keyboard", "LeftArrow", -1, 0, -1, false)]
	[InlineData("keyboard", "RightArrow Space", -1, 0, 1, true)]
	[InlineData("keyboard", "LeftArrow RightArrow UpArrow", -1, 0, -1, true)]
	[InlineData("mouse", "", 600, 0, 1, true)]
	[InlineData("mouse", "", 350, 0, -0.25f, true)]
	[InlineData("touch", "", 300, 0, -0.25f, true)]
	[InlineData("touch", "", -1, 0, 0, false)]
	[InlineData("tilt", "", -1, 0.25f, -0.5f, false)]
	[InlineData("tilt", "JoystickButton0", -1, -0.9f, 1, true)]
	[InlineData("tilt", "", 400, 0, 0, true)]
	[InlineData("multiple", "RightArrow", -1, 0.25f, 0.5f, false)]
	[InlineData("multiple", "RightArrow", 400, -0.5f, 1, true)]
	public void InputsSteerAndBoostFromTheDevice(string kind, string keys, float mouseX, float tiltY, float lateral, bool turbo)
	{
		Engine.Reset();
		// Each name separated by a space is parsed as a KeyCode and held down.
		foreach (string key in keys.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
		{
			Input.SetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), key), true);
		}
		Input.SetTouch(mouseX);
		Input.acceleration = new Vector3(0, tiltY, 0);
		// The MultipleInput rows match the keyboard and tilt values added together and capped at
		// 1: with RightArrow and a y of 0.25, 1 + (-0.5) = 0.5.
		AbstractInput input = kind == "keyboard" ? new KeyboardInput()
			: kind == "mouse" ? new MouseInput(2)
			: kind == "touch" ? new TouchInput(1, true)
			: kind == "tilt" ? new TiltInput(2)
			: (AbstractInput)new MultipleInput(new KeyboardInput(), new TiltInput(2));
		// The tilt rows expect -0.5 for a y of 0.25 and 1 for a y of -0.9, which is what y × -2
		// capped at 1 gives. The keyboard row with both arrows held expects -1.
		Assert.Equal(lateral, input.GetLateral(), 4);
		Assert.Equal(turbo, input.GetTurboSpeed());
	}

	[Theory]
	[InlineData(10, -1)]
	[InlineData(-10, 1)]
	[InlineData(45, 0)]
	public void BasicAISteersAwayFromABlockerAheadAndAlwaysBoosts(float blockerAngle, float lateral)
	{
		MainShip ship = FlightJobsTests.FlyQuiet();
		Parameters.singleton.collideRadiusLateral = 0;
		// A blocker 10 degrees to one side makes the AI steer fully the other way, while one at 45
		// degrees leaves it going straight.
		BlockerManager.singleton.CreateBlockerAt(ship.GetDistance() + 30, blockerAngle);
		World.Run(0.1f);
		BasicAI ai = new BasicAI();
		Assert.Equal(lateral, ai.GetLateral());
		Assert.True(ai.GetTurboSpeed());
	}

	[Fact]
	public void ARestartedTunnelTakesBendPatternsFromItsStartAgain()
	{
		FlightJobsTests.FlyQuiet();
		World.Run(5);
		TunnelManager tunnel = TunnelManager.singleton;
		// A pending section is added before the pause and again right after the restart, and the
		// second add must not report a bend pattern placed before another.
		tunnel.AddPendingTunnelSection(null, 0.5f, 0, tunnel.GetNextFreeSection());
		Scenes.Click("HUDManager.PauseGame");
		string errors = World.Output(() =>
		{
			Scenes.Click("MenuManager.RestartGame");
			tunnel.AddPendingTunnelSection(null, 0.5f, 0, tunnel.GetNextFreeSection());
		}, true);
		Assert.DoesNotContain("Placing a bend pattern before another", errors);
	}
}
