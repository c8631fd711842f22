// The rules under jobs 11-17: busting time, megaboost refusals, ending causes and the double-ending
// guard, the best score, achievement thresholds and the notice filters.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class RunRulesTests
{
	/// <summary>
	/// With no megaboost left the busting lasts 1.5 s, and with one left it lasts three times as
	/// long, 4.5 s. The ending comes once that duration is over.
	/// </summary>
	[Theory]
	[InlineData(0, 1.5f)]
	[InlineData(2, 4.5f)]
	public void BustingLastsLongerWhileAMegaboostIsLeft(int megaboosts, float duration)
	{
		World.Start(World.Prefs("EQUIPED_MEGABOOSTS=" + megaboosts + "\n"));
		RunJobsTests.Calm();
		World.Fly();
		World.Run(4);
		RunJobsTests.Chaser(150, 1);
		Assert.True(World.RunUntil(() => BustingSequence.singleton.isActive, 8));
		float start = GameEngine.singleton.gameTime;
		Assert.Equal(duration, BustingSequence.singleton.bustingDuration);
		Assert.True(World.RunUntil(() => GameEngine.singleton.state == GameEngine.State.Ending, 5));
		Assert.Equal("busted", GameEngine.singleton.gameOverCause);
		// The extra 0.1 s allows for the ending landing on the first whole frame after the
		// duration.
		Assert.InRange(GameEngine.singleton.gameTime - start, duration, duration + 0.1f);
	}

	/// <summary>
	/// The three refusals: warmup keeps 2 of 2. None left stays at 0. While boosting, the first
	/// activation spends one (2 to 1) and the second is refused.
	/// </summary>
	[Theory]
	[InlineData("warmup", 2, 2)]
	[InlineData("none left", 0, 0)]
	[InlineData("already boosting", 2, 1)]
	public void MegaboostIsRefusedOutsidePlayWithNoneLeftOrWhileBoosting(string situation, int equipped, int left)
	{
		World.Start(World.Prefs("EQUIPED_MEGABOOSTS=" + equipped + "\n"));
		RunJobsTests.Calm();
		Scenes.Click("MenuManager.StartGame");
		// Outside warmup, a first activation comes before the one under test. With none left it is
		// refused as well.
		if (situation != "warmup")
		{
			Scenes.Click("MenuManager.SkipWarmup");
			World.Run(1);
			Scenes.Click("MenuManager.ActivateMegaboost");
		}
		Scenes.Click("MenuManager.ActivateMegaboost");
		Assert.Equal(left, GameEngine.singleton.nbMegaboosts);
		Assert.Equal(situation == "already boosting", GameEngine.singleton.megaboostActive);
	}

	[Theory]
	[InlineData("death", 3f)]
	[InlineData("busted", 3f)]
	[InlineData("abandon", 0.5f)]
	public void EachEndingKeepsItsCauseAndASecondEndingIsDropped(string cause, float duration)
	{
		World.Start();
		RunJobsTests.Calm();
		World.Fly();
		World.Run(2);
		GameEngine engine = GameEngine.singleton;
		if (cause == "death") engine.ImpactBlocker();
		else if (cause == "busted") engine.Busted();
		else engine.AbandonGame();
		// Read after the first ending, so a second ending that counted play time again would show
		// here.
		int playTime = PlayerPrefs.GetInt("PLAY_TIME");
		Assert.Equal(GameEngine.State.Ending, engine.state);
		Assert.Equal(cause, engine.gameOverCause);
		Assert.Equal(duration, EndingManager.singleton.endingDuration);

		// A second ending only logs both causes. It keeps the first cause and leaves PLAY_TIME
		// alone.
		string errors = World.Output(() => engine.Busted(), true);
		Assert.Contains("Double game ending : " + cause + " + busted", errors);
		Assert.Equal(cause, engine.gameOverCause);
		Assert.Equal(playTime, PlayerPrefs.GetInt("PLAY_TIME"));
		// The ending lasts its duration: still Ending 0.1 s before it ends, ScoreBoard 0.1 s
		// after.
		World.Run(duration - 0.1f);
		Assert.Equal(GameEngine.State.Ending, engine.state);
		World.Run(0.2f);
		Assert.Equal(GameEngine.State.ScoreBoard, engine.state);
	}

	/// <summary>
	/// The stored best is 500. Only 600 replaces it and shows the message; a tie at 500 keeps it
	/// silently.
	/// </summary>
	[Theory]
	[InlineData(600, 600, true)]
	[InlineData(500, 500, false)]
	[InlineData(400, 500, false)]
	public void TheBestScoreIsReplacedOnlyWhenBeaten(int score, int best, bool message)
	{
		World.Start(World.Prefs("BEST_SCORE=500\n"));
		MenuManager.singleton.UpdateScore(score, true);
		MenuManager.singleton.LoadGameoverMenu();
		Assert.Equal(best, PlayerPrefs.GetInt("BEST_SCORE"));
		Assert.Equal(Tools.ConvertToKm(best), MenuManager.singleton.bestScoreLabels[0].Text);
		Assert.Equal(message, MenuManager.singleton.newHighscoreMessage.active);
	}

	/// <summary>
	/// Escapes count at 1 and 5 but not yet 10, explosions at 1 and 2. A count of 0 unlocks
	/// nothing.
	/// </summary>
	[Theory]
	[InlineData(5, 0, "1TrooperEscape 5TrooperEscape", "10TrooperEscape 1TrooperExplode")]
	[InlineData(0, 2, "1TrooperExplode 2TrooperExplode", "1TrooperEscape")]
	public void AchievementsUnlockAtTheirThresholds(int escaped, int exploded, string unlocked, string locked)
	{
		World.Start();
		RunJobsTests.Calm();
		World.Fly();
		TrooperManager.singleton.troopersEscaped = escaped;
		GameEngine.singleton.nbTroopersExploded = exploded;
		// The counters are set directly, and one short run lets the game's check see them.
		World.Run(0.1f);
		foreach (string name in unlocked.Split(' '))
		{
			Assert.Equal(1, PlayerPrefs.GetInt("ACH_" + name));
		}
		foreach (string name in locked.Split(' '))
		{
			// A locked achievement writes no key at all, not a 0.
			Assert.False(PlayerPrefs.HasKey("ACH_" + name));
		}
	}

	/// <summary>
	/// Holding the touch from 3 km to 10 km earns 10kmFast. A single half-second release loses it
	/// but keeps 5km and 10km.
	/// </summary>
	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void DistanceAchievementsAndTenKmAtFullSpeed(bool slowDownOnce, bool fast)
	{
		World.Start();
		RunJobsTests.Calm();
		World.Fly();
		Input.SetTouch(400);
		Assert.True(World.RunUntil(() => MainShip.singleton.GetDistance() > 3000, 60));
		Assert.False(PlayerPrefs.HasKey("ACH_5km"));
		if (slowDownOnce)
		{
			Input.SetTouch(-1);
			World.Run(0.5f);
			Input.SetTouch(400);
		}
		Assert.True(World.RunUntil(() => MainShip.singleton.GetDistance() > 10000, 80));
		// This gives the achievement check a frame after 10 km is crossed.
		World.Run(0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt("ACH_5km"));
		Assert.Equal(1, PlayerPrefs.GetInt("ACH_10km"));
		Assert.Equal(fast, PlayerPrefs.HasKey("ACH_10kmFast"));
		Assert.False(PlayerPrefs.HasKey("ACH_25km"));
	}

	/// <summary>
	/// Notice lines read id;platform;version;language;text. The id must be above the stored index
	/// 2, and the platform G, * or D with DEBUG=1. The version must match (0.5 does, 0.1 does not)
	/// and the language too ("en" does, "FR" does not). Lines starting with % and non-numeric ids
	/// are skipped.
	/// </summary>
	[Theory]
	[InlineData("5;G;*;*;Android", "", "Android")]
	[InlineData("5;*;*;*;Anywhere", "", "Anywhere")]
	[InlineData("5;I;*;*;iPhone", "", "Last")]
	[InlineData("5;W;*;*;Web", "", "Last")]
	[InlineData("5;D;*;*;Debug", "", "Last")]
	[InlineData("5;D;*;*;Debug", "DEBUG=1\n", "Debug")]
	[InlineData("5;G;0.5;*;This version", "", "This version")]
	[InlineData("5;G;0.1;*;Older version", "", "Last")]
	[InlineData("5;G;*;en;English", "", "English")]
	[InlineData("5;G;*;FR;French", "", "Last")]
	[InlineData("1;G;*;*;Already read", "", "Last")]
	[InlineData("%5;G;*;*;Comment", "", "Last")]
	[InlineData("five;G;*;*;Malformed", "", "Last")]
	public void NoticesAreFilteredByIdPlatformVersionAndLanguage(string line, string prefs, string shown)
	{
		string notices = Path.GetTempFileName();
		File.WriteAllText(notices, line + "\n9;*;*;*;Last\n");
		Environment.SetEnvironmentVariable("NOTIFICATION_URL", new Uri(notices).AbsoluteUri);
		try
		{
			World.Start(World.Prefs("INGAME_NOTIFICATION_INDEX=2\n" + prefs));
			Assert.True(World.Fetched(() => GameEngine.singleton.state == GameEngine.State.Notification));
			Assert.Equal(shown, NotificationDisplayer.singleton.message.Text);
		}
		finally
		{
			// Cleared even on failure, so later tests fetch no notice.
			Environment.SetEnvironmentVariable("NOTIFICATION_URL", null);
		}
	}
}
