// Jobs 6-10, 19, 21 and 24: flying, the tunnel, credits, drones, blockers, milestones, the HUD and the
// steering inputs, through the start's own scenes.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FlightJobsTests
{
	/// <summary>
	/// Starts on PlayerPrefs holding the given lines, runs setup, makes every section too gentle for a
	/// speed bend (or a quarter-turn one), flies, then frees every entity and trooper placed so far:
	/// only what a test places is met in the next 1900 units.
	/// </summary>
	internal static MainShip FlyQuiet(string prefs = "", bool bends = false, System.Action setup = null)
	{
		World.Reseed(1);
		World.Start(World.Prefs(prefs));
		// setup runs after the scenes start but before the zones are softened and before
		// World.Fly. A test can change values such as Milestone.kmPeriod or a speed change there,
		// and they hold for the whole flight.
		if (setup != null)
		{
			setup();
		}
		// lastZone is added to a copy so the loop reaches it too, and zoneList itself is left
		// unchanged.
		List<Zone> zones = new List<Zone>(ZoneManager.singleton.zoneList) { ZoneManager.singleton.lastZone };
		foreach (Zone zone in zones)
		{
			zone.curveProportion = bends ? 1 : 0;
			zone.minSpeedCurveBend = 1;
		}
		World.Fly();
		// The four resets come after World.Fly, so anything placed while flying in is gone.
		BlockerManager.singleton.Reset();
		CreditBonusManager.singleton.Reset();
		IncapacitorManager.singleton.Reset();
		TrooperManager.singleton.ClearTroopers();
		return MainShip.singleton;
	}

	[Fact]
	public void SkipWarmupFliesWithTheKmLabelTiltSteeringAndTouchTurbo()
	{
		MainShip ship = FlyQuiet();
		Assert.Equal(GameEngine.State.InGame, GameEngine.singleton.state);
		World.Run(1);
		Assert.Equal(80, ship.shipSpeed);
		Assert.InRange(ship.GetDistance(), 60, 80);
		Assert.Equal(Tools.ConvertToKm((int)ship.previousDistance), MenuManager.singleton.ingameScore.Text);
		Assert.False(FXManager.singleton.speedLines.enabled);

		// An x of 400 is the middle of the 800-wide Screen. Holding the touch raises the speed
		// from 80 to 120 and turns the speed lines on.
		Input.SetTouch(400);
		World.Run(1);
		Assert.Equal(120, ship.shipSpeed);
		Assert.True(FXManager.singleton.speedLines.enabled);

		// A negative x lifts the finger, so the speed falls back to 80. The 0.4 tilt on y turns
		// the ship to an angle between -90 and -20 within half a second.
		Input.SetTouch(-1);
		Input.acceleration = new Vector3(0, 0.4f, 0);
		World.Run(0.5f);
		Assert.Equal(80, ship.shipSpeed);
		Assert.InRange(Tools.ClampAngle180(ship.GetAngle()), -90, -20);
	}

	[Fact]
	public void TunnelIsMadeAheadFreedBehindPooledAndFilledWithEveryKindOfObject()
	{
		World.Reseed(1);
		World.Start();
		Parameters.singleton.collideRadiusLateral = 0;
		Parameters.singleton.logicalBackwardViewDistance = -300;
		// A blocker proportion of 1 in the first zone is what makes the blocker count below rise
		// above zero.
		ZoneManager.singleton.zoneList[0].blockerProportion = 1;
		World.Fly();
		TrooperManager.singleton.ClearTroopers();
		TunnelManager tunnel = TunnelManager.singleton;
		// Sections lie every 100 units, so distance 1950 falls in the section starting at 1900.
		Assert.Equal(1900, tunnel.GetTunnelSection(1950).sectionDistance);
		Assert.Equal(1, TunnelSectionReserve.singleton.defaultSectionPrefab.tunnelTypeId);

		BendPattern bend = (BendPattern)PatternManager.singleton.bendPatterns[0];
		Assert.Equal(new float[] { 0.05f, 0.05f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f }, bend.bendingValues);
		Assert.Equal(new[] { "Gap", "CreditLine", "Gap", "DroneLine", "Gap", "CreditRing" }, bend.subPatterns.ConvertAll(p => p.patternName));
		int first = tunnel.GetNextFreeSection();
		// The pattern starts at (first - 1) * 100. The last loop reads back the eight sections
		// from there, one per bending value.
		bend.ApplyPattern((first - 1) * 100, 0);

		// The sections along the tunnel each graphical section and scenery piece has been shown at.
		Dictionary<Object, HashSet<float>> sections = new Dictionary<Object, HashSet<float>>(), rocks = new Dictionary<Object, HashSet<float>>();
		int blockers = 0, drones = 0, credits = 0;
		Input.SetTouch(400);
		// Sixty quarter-second steps give 15 s with the touch held. A section or rock seen at more
		// than one sectionDistance was taken back and reused.
		for (int i = 0; i < 60; i++)
		{
			World.Run(0.25f);
			foreach (GraphicalTunnelSection section in Object.FindObjectsOfType(typeof(GraphicalTunnelSection)))
			{
				float at = section.transform.parent.GetComponent<VirtualTunnelSection>().sectionDistance;
				ShownAt(sections, section, at);
				foreach (GameObject rock in section.sceneryPieces)
				{
					ShownAt(rocks, rock, at);
				}
			}
			blockers = Mathf.Max(blockers, BlockerManager.singleton.GetEntityList().Count);
			drones = Mathf.Max(drones, IncapacitorManager.singleton.GetEntityList().Count);
			credits = Mathf.Max(credits, CreditBonusManager.singleton.GetEntityList().Count);
		}
		Assert.Equal(GameEngine.State.InGame, GameEngine.singleton.state);
		foreach (VirtualTunnelSection section in Object.FindObjectsOfType(typeof(VirtualTunnelSection)))
		{
			// Only sections from 400 behind to 2000 ahead of the ship may still exist.
			Assert.InRange(section.sectionDistance, MainShip.singleton.GetDistance() - 400, MainShip.singleton.GetDistance() + 2000);
		}
		Assert.Contains(sections.Values, at => at.Count > 1);
		Assert.Contains(rocks.Values, at => at.Count > 1);
		Assert.True(blockers > 0 && drones > 0 && credits > 0);
		for (int i = 0; i < 8; i++)
		{
			// Each angle blends 0.01 and a quarter turn by the bending value. For 0.05 it is 0.95
			// * 0.01 + 0.05 * 1.5708 ≈ 0.0880, and for 0.2 it is 0.008 + 0.3142 ≈ 0.3222, compared
			// to four decimal places.
			Assert.Equal((1 - bend.bendingValues[i]) * 0.01f + bend.bendingValues[i] * Mathf.PI / 2, tunnel.GetTunnelSection((first - 1 + i) * 100).rotationAngle, 4);
		}
	}

	private static void ShownAt(Dictionary<Object, HashSet<float>> shown, Object item, float at)
	{
		if (!shown.ContainsKey(item))
		{
			shown[item] = new HashSet<float>();
		}
		shown[item].Add(at);
	}

	[Fact]
	public void CreditsFlownThroughCountOneFiveAndTenWithPickEffectAndSound()
	{
		MainShip ship = FlyQuiet();
		float d = ship.GetDistance();
		CreditBonusManager.singleton.CreateBonusAt(d + 30, 0, CreditBonusManager.CreditType.Credit_1);
		CreditBonusManager.singleton.CreateBonusAt(d + 60, 0, CreditBonusManager.CreditType.Credit_5);
		CreditBonusManager.singleton.CreateBonusAt(d + 90, 0, CreditBonusManager.CreditType.Credit_10);
		World.Run(1.5f);
		// Credits of 1, 5 and 10 give 16. They are placed 30, 60 and 90 units ahead and all flown
		// through in 1.5 s, and the total is also saved under CREDITS.
		Assert.Equal(16, Store.singleton.credits);
		Assert.Equal(16, PlayerPrefs.GetInt("CREDITS"));
		Assert.NotEmpty(Object.FindObjectsOfType(typeof(CreditBonusPick)));
		// The 10-credit one is met last, so its sound is the last one-shot of some AudioSource.
		Assert.Contains(AudioManager.singleton.GetComponentsInChildren<AudioSource>(), a => a.lastOneShot == AudioManager.singleton.creditPick_10);
	}

	[Fact]
	public void DroneStunsForInpacitedDurationAndShakesTheCameraInHQ()
	{
		MainShip ship = FlyQuiet("GRAPHICS_HIGH=1\n");
		Assert.True(FXManager.graphicsHQOn);
		Animation shake = FXManager.singleton.cameraIncapacitorImpactAnimation;
		// The shake is stopped first, so isPlaying below can only come from the drone's hit.
		shake.Stop();
		IncapacitorManager.singleton.CreateIncapacitorAt(ship.GetDistance() + 20, 0);
		World.Run(0.5f);
		Assert.True(shake.isPlaying);
		Assert.True(ship.isIncapacited);
		// While stunned the ship flies at 40, half of the 80 cruise speed, and three more seconds
		// bring it back to 80.
		Assert.Equal(40, ship.shipSpeed);
		World.Run(3);
		Assert.False(ship.isIncapacited);
		Assert.Equal(80, ship.shipSpeed);
	}

	[Fact]
	public void BlockerSpendsTheShieldThenExplodesTheShipWithoutOne()
	{
		MainShip ship = FlyQuiet("EQUIPED_SHIELDS=1\n");
		Assert.True(GameEngine.singleton.shieldAvailable);
		BlockerManager.singleton.CreateBlockerAt(ship.GetDistance() + 20, 0);
		World.Run(0.5f);
		// The first blocker spends the only shield, which is saved as 0, and the ship survives.
		// The second blocker, with no shield left, ends the game with cause "death".
		Assert.Equal(0, GameEngine.singleton.nbShields);
		Assert.Equal(0, PlayerPrefs.GetInt("EQUIPED_SHIELDS"));
		Assert.False(ship.exploded);
		BlockerManager.singleton.CreateBlockerAt(ship.GetDistance() + 20, 0);
		World.Run(0.5f);
		Assert.True(ship.exploded);
		Assert.Equal(GameEngine.State.Ending, GameEngine.singleton.state);
		Assert.Equal("death", GameEngine.singleton.gameOverCause);
		// After one more second, the crash label is shown and the busted label is not.
		World.Run(1);
		Assert.Equal("Crashed!", GameLanguage.singleton.ingameExplodeLabel.Text);
		Assert.True(GameLanguage.singleton.ingameExplodeLabel.Visible);
		Assert.False(GameLanguage.singleton.ingameBustedLabel.Visible);
	}

	[Fact]
	public void MilestoneMarksEveryKmPeriodAhead()
	{
		// kmPeriod is set before World.Fly, so the first milestone falls at 1 km. It is not shown
		// after 1 s, and after 6 s it is at 1000 with the label "1 km".
		FlyQuiet("", false, () => Milestone.singleton.kmPeriod = 1);
		World.Run(1);
		Assert.False(Milestone.singleton.hierarchy.active);
		World.Run(5);
		Assert.Equal(1000, Milestone.singleton.GetDistance());
		Assert.Equal("1 km", Milestone.singleton.textLabels[0].Text);
		Assert.True(Milestone.singleton.hierarchy.active);
	}

	[Fact]
	public void HudShowsItemsCooldownSpeedUpRulerAndSpeedBar()
	{
		// Two shields and two megaboosts are equipped, so the counters start at "2" and "2 left".
		// Both bounds of the second speed change are pinned to 150.
		MainShip ship = FlyQuiet("EQUIPED_SHIELDS=2\nEQUIPED_MEGABOOSTS=2\n", false,
			() => ZoneManager.singleton.speedChangeList[1].distanceMin = ZoneManager.singleton.speedChangeList[1].distanceMax = 150);
		HUDManager hud = HUDManager.singleton;
		// The label is hidden first, so its showing later can only come from this flight.
		hud.speedupLabel.SetActiveRecursively(false);
		Assert.True(hud.shieldStatusActive.active);
		Assert.Equal("2", hud.shieldCounter.Text);
		Assert.Equal("2 left", hud.megaboostCounterLabel.Text);

		BlockerManager.singleton.CreateBlockerAt(ship.GetDistance() + 20, 0);
		World.Run(1);
		Assert.True(hud.shieldStatusCharging.active);
		Assert.Equal("1", hud.shieldCounter.Text);
		// One second after the shield is spent, the countdown reads something like "9.0 s".
		Assert.Matches(@"^9\.\d s$", hud.shieldChargingCountdown.Text);
		Assert.False(hud.speedupLabel.active);
		Assert.False(ship.speedBarRenderer.enabled);

		Input.SetTouch(400);
		// A trooper 50 units ahead while the touch is held brings up the speed-up label, the
		// trooper ruler and the speed bar, with the bar filled between half and full.
		TrooperManager.singleton.CreateTrooper(ship.GetDistance() + 50, 0.5f, TrooperManager.TrooperType.Easy);
		World.Run(1);
		Assert.True(hud.speedupLabel.active);
		Assert.True(hud.trooperRuler.active);
		Assert.True(ship.speedBarRenderer.enabled);
		Assert.InRange((float)ship.speedBarRenderer.material.values["_Fill"], 0.5f, 1);
	}

	[Fact]
	public void AndroidSteersByTiltOthersByKeyboardOrTilt()
	{
		FlyQuiet();
		Assert.IsType<TiltInput>(AbstractInput.singleton);
		// Android, the default platform, gives TiltInput. StartOn restarts the scenes and sets
		// Windows before the first frame runs, and that gives MultipleInput.
		StartOn(RuntimePlatform.WindowsPlayer);
		Assert.IsType<MultipleInput>(AbstractInput.singleton);
		Input.SetKey(KeyCode.RightArrow, true);
		World.Run(0.3f);
		// Holding the right arrow for 0.3 s turns the ship to an angle between 10 and 90.
		Assert.InRange(MainShip.singleton.GetAngle(), 10, 90);
	}

	private static void StartOn(RuntimePlatform platform)
	{
		Scenes.Start();
		Application.platform = platform;
		World.Run(1);
		World.Fly();
	}
}
