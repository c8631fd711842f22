// Jobs 11-14, 16, 17 and 20: troopers, megaboost, pause, game over, achievements, notices and tutorial,
// each run from the start's own scenes.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a world with World.Start, then sets up its situation with Calm, Chaser and the
/// scenes' buttons before asserting on the managers.
/// </summary>
public class RunJobsTests
{
	/// <summary>Only empty, straight stretches and no zone troopers, so that a test places what it needs.</summary>
	internal static void Calm()
	{
		// lastZone is calmed together with every zone in zoneList.
		foreach (Zone zone in ZoneManager.singleton.zoneList.Concat(new[] { ZoneManager.singleton.lastZone }))
		{
			zone.emptyProportion = 1;
			zone.curveProportion = 0;
			// Zero credit, drone and blocker proportions, with emptyProportion at 1 and no curves,
			// leave only straight empty stretches.
			zone.creditProportion = zone.incapacitorProportion = zone.blockerProportion = 0;
			zone.nbEasyTroopersMin = zone.nbEasyTroopersMax = zone.nbMediumTroopersMax = zone.nbHardTroopersMax = 0;
		}
	}

	internal static void Chaser(float behind, float speedLevel)
	{
		// Places an Easy trooper the given distance behind the ship. In these tests speed level 0
		// gets shaken off, while speed level 1 catches up and busts the ship.
		TrooperManager.singleton.CreateTrooper(MainShip.singleton.GetDistance() - behind, speedLevel, TrooperManager.TrooperType.Easy);
	}

	[Fact]
	public void TroopersChaseShowWarningsAndAreShakenOffOrBust()
	{
		World.Start();
		Calm();
		World.Fly();
		World.Run(4);
		HUDManager hud = HUDManager.singleton;
		// A touch at x 400 is held through the whole first chase.
		Input.SetTouch(400);
		Chaser(150, 0);
		World.Run(0.5f);
		Assert.True(hud.trooperRuler.active);
		// The escape gets up to 8 seconds; a second later the shake-off label is visible and the
		// ruler is gone.
		Assert.True(World.RunUntil(() => TrooperManager.singleton.troopersEscaped == 1, 8));
		World.Run(1);
		Assert.True(hud.trooperShakeOffLabel.GetComponent<SpriteText>().Visible);
		Assert.False(hud.trooperRuler.active);

		// The touch is released before the second, faster chaser, which is then watched until it
		// is within 60 units of the ship.
		Input.SetTouch(-1);
		Chaser(150, 1);
		Assert.True(World.RunUntil(() => TrooperManager.singleton.closestTrooper && TrooperManager.singleton.closestTrooper.GetDistanceToShip() > -60, 8));
		World.Run(0.1f);
		// Near the ship, the stripes no longer show the off colour doubled.
		Assert.NotEqual(hud.trooperDistanceStripesColorOff * 2, hud.trooperDistanceStripes.color);
		Assert.True(World.RunUntil(() => BustingSequence.singleton.isActive, 8));
		Assert.True(TrooperManager.singleton.closestTrooper.busting);
		Assert.True(World.RunUntil(() => GameEngine.singleton.state == GameEngine.State.Ending, 3));
		// The busting sequence ends the run within 3 s, with "busted" as the cause.
		Assert.Equal("busted", GameEngine.singleton.gameOverCause);
	}

	[Fact]
	public void MegaboostCancelsBustingAndSmashesTroopersItCrosses()
	{
		World.Start(World.Prefs("EQUIPED_MEGABOOSTS=2\n"));
		Calm();
		World.Fly();
		World.Run(4);
		Chaser(150, 1);
		Assert.True(World.RunUntil(() => BustingSequence.singleton.isActive, 8));
		// Busting is already under way when the megaboost starts, and a slow trooper waits 60
		// units ahead for the megaboost to cross.
		TrooperManager.singleton.CreateTrooper(MainShip.singleton.GetDistance() + 60, 0, TrooperManager.TrooperType.Easy);
		World.Run(0.1f);
		Input.SetKey(KeyCode.RightControl, true);
		// One step with right control held starts the megaboost, and the key is released right
		// after it.
		Engine.Step();
		Input.SetKey(KeyCode.RightControl, false);
		GameEngine engine = GameEngine.singleton;
		Assert.True(engine.megaboostActive);
		Assert.False(BustingSequence.singleton.isActive);
		// One of the two charges is used, and the new count is saved at once.
		Assert.Equal(1, engine.nbMegaboosts);
		Assert.Equal(1, PlayerPrefs.GetInt("EQUIPED_MEGABOOSTS"));
		World.Run(1.5f);
		Assert.True(MainShip.singleton.shipSpeed > 200);
		// After 1.5 s the ship is above speed 200, and the trooper that was ahead is counted as
		// exploded.
		Assert.Equal(1, engine.nbTroopersExploded);
		Assert.True(World.RunUntil(() => !engine.megaboostActive, 3));
		// When the megaboost ends, a protection period follows. It is gone again within a second,
		// and the run is still in game.
		Assert.True(engine.megaboostProtectionActive);
		World.Run(1);
		Assert.False(engine.megaboostProtectionActive);
		Assert.Equal(GameEngine.State.InGame, engine.state);

		// The HUD button spends the second and last charge.
		Scenes.Click("HUDManager.ActivateMegaboost");
		Assert.True(engine.megaboostActive);
		Assert.Equal(0, engine.nbMegaboosts);
	}

	[Fact]
	public void PauseFromButtonBackKeyAndFocusThenResumeRestartLeaveAndAbandon()
	{
		World.Start(World.Prefs("EQUIPED_MAGNET=1\n"));
		Calm();
		World.Fly();
		World.Run(2);
		GameEngine engine = GameEngine.singleton;
		MenuManager menu = MenuManager.singleton;
		Scenes.Click("HUDManager.PauseGame");
		// gameTime is read at the pause and is unchanged one second later.
		float paused = engine.gameTime;
		World.Run(1);
		Assert.Equal(GameEngine.State.Pause, engine.state);
		Assert.Same(menu.pausePanel, menu.panelManager.CurrentPanel);
		Assert.Equal(paused, engine.gameTime);
		Scenes.Click("MenuManager.ResumeGame");
		Assert.Equal(GameEngine.State.InGame, engine.state);
		// Resuming when not paused only prints "not paused" and keeps the run in game.
		Assert.Contains("not paused", World.Output(() => Scenes.Click("MenuManager.ResumeGame"), true));
		Assert.Equal(GameEngine.State.InGame, engine.state);

		// Escape pauses the run and, pressed again, resumes it.
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Input.SetKey(KeyCode.Escape, false);
		Assert.Equal(GameEngine.State.Pause, engine.state);
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Input.SetKey(KeyCode.Escape, false);
		Assert.Equal(GameEngine.State.InGame, engine.state);
		// Losing application focus also pauses the run and shows the pause panel.
		Engine.SendToAll("OnApplicationFocus", false);
		Assert.Equal(GameEngine.State.Pause, engine.state);
		Assert.Same(menu.pausePanel, menu.panelManager.CurrentPanel);

		Assert.True(engine.magnetActive);
		// Restarting from pause goes back to the warmup and turns the equipped magnet off.
		Scenes.Click("MenuManager.RestartGame");
		Assert.Equal(GameEngine.State.Warmup, engine.state);
		Assert.False(engine.magnetActive);
		Scenes.Click("MenuManager.SkipWarmup");
		Scenes.Click("HUDManager.PauseGame");
		// Leaving from pause goes to the main menu panel.
		Scenes.Click("MenuManager.PauseToMainMenu");
		Assert.Equal(GameEngine.State.MainMenu, engine.state);
		Assert.Same(menu.mainMenuPanel, menu.panelManager.CurrentPanel);

		World.Fly();
		World.Run(1);
		World.Abandon();
		// Abandoning records "abandon" as the cause and shows the scoreboard.
		Assert.Equal("abandon", engine.gameOverCause);
		Assert.Equal(GameEngine.State.ScoreBoard, engine.state);
	}

	[Fact]
	public void GameOverShowsTheScoreboardKeepsTheBestAndSubmitsTheScore()
	{
		World.Start();
		Calm();
		World.Fly();
		World.Run(2);
		float angle = MainShip.singleton.GetAngle();
		// Two Credit_10 bonuses on the ship's own angle, 40 and 60 units ahead, make 20 new
		// credits.
		CreditBonusManager.singleton.CreateBonusAt(MainShip.singleton.GetDistance() + 40, angle, CreditBonusManager.CreditType.Credit_10);
		CreditBonusManager.singleton.CreateBonusAt(MainShip.singleton.GetDistance() + 60, angle, CreditBonusManager.CreditType.Credit_10);
		World.Run(4);
		Assert.Equal(20, Store.singleton.GetNewCredits());
		string output = World.Output(World.Abandon);
		GameEngine engine = GameEngine.singleton;
		MenuManager menu = MenuManager.singleton;
		int score = engine.lastScore;
		Assert.Equal(GameEngine.State.ScoreBoard, engine.state);
		Assert.Same(menu.gameoverPanel, menu.panelManager.CurrentPanel);
		// The output holds the score submission, the "Game ended" event and an average framerate
		// of 30.
		Assert.Contains("OpenFeintFacade.SubmitHighScore " + score + " ", output);
		Assert.Contains("\"Game ended\"", output);
		Assert.Contains("\"Average framerate\"=\"30\"", output);
		Assert.Equal(Tools.ConvertToKm(score), menu.currentScoreLabels[0].Text);
		Assert.Equal(score, PlayerPrefs.GetInt("BEST_SCORE"));
		Assert.True(menu.newHighscoreMessage.active);
		Assert.True(NotificationList.singleton.shieldUnlockMessage.active);
		// The new credits label does not show 20 at once, only after 3.5 s.
		Assert.NotEqual("20" + Parameters.singleton.creditSymbol, menu.newCreditsLabel.Text);
		World.Run(3.5f);
		Assert.Equal("20" + Parameters.singleton.creditSymbol, menu.newCreditsLabel.Text);

		Scenes.Click("MenuManager.PlayAgain");
		Assert.Equal(GameEngine.State.Warmup, engine.state);
		Scenes.Click("MenuManager.SkipWarmup");
		// A second run of one second scores less, so BEST_SCORE and the best label keep the first
		// score and no new-highscore message shows.
		World.Run(1);
		World.Abandon();
		Assert.True(engine.lastScore < score);
		Assert.Equal(score, PlayerPrefs.GetInt("BEST_SCORE"));
		Assert.Equal(Tools.ConvertToKm(score), menu.bestScoreLabels[0].Text);
		Assert.False(menu.newHighscoreMessage.active);
		Scenes.Click("MenuManager.BackToMain");
		Assert.Equal(GameEngine.State.MainMenu, engine.state);
		Assert.Same(menu.mainMenuPanel, menu.panelManager.CurrentPanel);
	}

	[Fact]
	public void AchievementsAreUnlockedOnceSavedSentAndListedAtGameOver()
	{
		World.Start();
		Calm();
		World.Fly();
		World.Run(4);
		Input.SetTouch(400);
		Chaser(150, 0);
		// Escaping the trooper prints the unlock with its id and saves ACH_1TrooperEscape as 1.
		string output = World.Output(() => Assert.True(World.RunUntil(() => PlayerPrefs.HasKey("ACH_1TrooperEscape"), 8)));
		Assert.Contains("OpenFeintFacade.UnlockAchievement 1585782", output);
		Assert.Equal(1, PlayerPrefs.GetInt("ACH_1TrooperEscape"));
		World.Abandon();
		NotificationList list = NotificationList.singleton;
		// The scoreboard lists two notices, the shield unlock first and the achievement second.
		// ShowNext reaches the achievement and ShowPrevious leaves it.
		Assert.Equal("1/2", list.counterLabel.Text);
		Assert.True(list.shieldUnlockMessage.active);
		Scenes.Click("NotificationList.ShowNext");
		Assert.Equal("2/2", list.counterLabel.Text);
		Assert.True(list.unlockAchievementObject.active);
		Assert.Contains("Shake off a trooper", list.achievementLabel.Text);
		Scenes.Click("NotificationList.ShowPrevious");
		Assert.Equal("1/2", list.counterLabel.Text);
		Assert.False(list.unlockAchievementObject.active);

		Scenes.Click("MenuManager.PlayAgain");
		Scenes.Click("MenuManager.SkipWarmup");
		World.Run(4);
		Chaser(150, 0);
		// A second escape in a later run prints no unlock and adds no achievement to the list.
		output = World.Output(() => Assert.True(World.RunUntil(() => TrooperManager.singleton.troopersEscaped == 1, 8)));
		Assert.DoesNotContain("UnlockAchievement", output);
		World.Abandon();
		Assert.False(list.unlockAchievementObject.active);
	}

	[Fact]
	public void NoticesAreRecordedOnFirstRunThenNewerOnesShownReadAndPutOff()
	{
		// Each notice line holds fields split by semicolons, and the first field is its index.
		string notices = Path.GetTempFileName();
		string prefs = Path.GetTempFileName();
		Environment.SetEnvironmentVariable("NOTIFICATION_URL", new Uri(notices).AbsoluteUri);
		try
		{
			File.WriteAllText(notices, "3;G;*;*;Old news\n");
			World.Start(prefs);
			// On a first run with no saved index, the newest index, 3, is recorded and nothing is
			// shown.
			Assert.True(World.Fetched(() => PlayerPrefs.HasKey("INGAME_NOTIFICATION_INDEX")));
			Assert.Equal(GameEngine.State.MainMenu, GameEngine.singleton.state);
			Assert.Equal(3, PlayerPrefs.GetInt("INGAME_NOTIFICATION_INDEX"));

			// The file is rewritten with indices 4 and 5, both newer than the saved 3, so the next
			// start opens the notification panel.
			File.WriteAllText(notices, "3;G;*;*;Old news\n4;G;*;*;First|news\n5;*;*;EN;Second news;https://example.com/x\n");
			World.Start(prefs);
			NotificationDisplayer displayer = NotificationDisplayer.singleton;
			MenuManager menu = MenuManager.singleton;
			Assert.True(World.Fetched(() => GameEngine.singleton.state == GameEngine.State.Notification));
			Assert.Same(menu.notificationPanel, menu.panelManager.CurrentPanel);
			// A "|" in a message becomes a line break, and a notice with no URL field hides the
			// URL button.
			Assert.Equal("First\nnews", displayer.message.Text);
			Assert.False(displayer.urlButton.gameObject.active);
			Scenes.Click("NotificationDisplayer.NotificationRead");
			Assert.Equal("Second news", displayer.message.Text);
			Assert.True(displayer.urlButton.gameObject.active);
			// Reading notice 4 saves 4 and shows notice 5, whose URL button prints its link.
			Assert.Equal(4, PlayerPrefs.GetInt("INGAME_NOTIFICATION_INDEX"));
			Assert.Contains("https://example.com/x", World.Output(() => Scenes.Click("NotificationDisplayer.GoToURL")));
			Scenes.Click("NotificationDisplayer.NotNow");
			Assert.Equal(GameEngine.State.MainMenu, GameEngine.singleton.state);
			Assert.Same(menu.mainMenuPanel, menu.panelManager.CurrentPanel);
			// NotNow returns to the main menu without saving 5, so the index stays at 4.
			Assert.Equal(4, PlayerPrefs.GetInt("INGAME_NOTIFICATION_INDEX"));

			Scenes.Click("MenuManager.StartGame");
			Scenes.Click("MenuManager.CancelWarmup");
			// Going back from a warmup to the main menu does not bring notice 5 up again within
			// the wait.
			Assert.False(World.Fetched(() => GameEngine.singleton.state == GameEngine.State.Notification, 50));
			Assert.Equal(GameEngine.State.MainMenu, GameEngine.singleton.state);
		}
		finally
		{
			// The variable is cleared in finally, so later starts fetch no notices.
			Environment.SetEnvironmentVariable("NOTIFICATION_URL", null);
		}
	}

	[Fact]
	public void TutorialHintsShowOnEarlyRunsAndStayFinished()
	{
		// A fresh prefs file holds no TUTO keys, so the hints start out unseen.
		string prefs = Path.GetTempFileName();
		World.Start(prefs);
		Calm();
		World.Fly();
		TutorialManager tutorial = TutorialManager.singleton;
		World.Run(3.5f);
		Assert.True(tutorial.tutoTilt.active);
		// Tilting at 0.3 for 3 s completes the tilt hint, saves TUTO_TILT_SHOWN and brings up the
		// touch hint.
		Input.acceleration = new Vector3(0, 0.3f, 0);
		World.Run(3);
		Assert.Equal(1, PlayerPrefs.GetInt("TUTO_TILT_SHOWN"));
		Assert.True(tutorial.tutoTouch.active);
		Input.acceleration = Vector3.zero;
		Input.SetTouch(400);
		World.Run(3.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("TUTO_TOUCH_SHOWN"));
		Input.SetTouch(-1);
		// A drone 90 units ahead, on the opposite side of the tunnel, brings up the drone hint.
		IncapacitorManager.singleton.CreateIncapacitorAt(MainShip.singleton.GetDistance() + 90, MainShip.singleton.GetAngle() + 180);
		World.Run(0.5f);
		Assert.True(tutorial.tutoIncapacitor.active);
		World.Run(3.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("TUTO_INC_SHOWN"));

		// Starting again with the same prefs file shows neither the tilt hint nor the touch hint
		// after 4 s.
		World.Start(prefs);
		Calm();
		World.Fly();
		World.Run(4);
		Assert.False(TutorialManager.singleton.tutoTilt.active);
		Assert.False(TutorialManager.singleton.tutoTouch.active);
	}
}
