// The menu jobs through the start's scenes: a run's start, the warmup shop, getting credits, cancelling,
// unlocks, settings, the social buttons, the back key and the language.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Buttons are pressed through Scenes.Click by their "Manager.Method" name. World.Output captures
/// what is printed, including the "The button for ... is hidden" or "is disabled" refusals that the
/// tests check.
/// </summary>
public class MenuJobsTests
{
	/// <summary>Into the warmup with no credits lying within the magnet's reach of the start line.</summary>
	private static void Warmup()
	{
		Scenes.Click("MenuManager.StartGame");
		// Clearing the bonuses right after StartGame keeps the credit counts in the shop tests
		// exact.
		CreditBonusManager.singleton.Reset();
	}

	[Fact]
	public void StartGameShowsTheWarmupShopAsAFreshInstallUnlocksIt()
	{
		World.Start();
		Scenes.Click("MenuManager.StartGame");
		WarmupManager shop = WarmupManager.singleton;
		Assert.Equal(GameEngine.State.Warmup, GameEngine.singleton.state);
		Assert.Same(MenuManager.singleton.warmupPanel, MenuManager.singleton.panelManager.CurrentPanel);
		// With no saved unlock state, the shield shows its teased container and the magnet and
		// megaboost show only their anonymous ones.
		Assert.True(shop.shieldContainerTeased.active);
		Assert.False(shop.shieldContainerUnlocked.active || shop.shieldContainerAnonymous.active);
		Assert.True(shop.magnetContainerAnonymous.active && shop.megaboostContainerAnonymous.active);
		Assert.False(shop.magnetContainerUnlocked.active || shop.megaboostContainerUnlocked.active);
		// This price markup differs from the one shown once credits fall below the price, which
		// the next test checks.
		Assert.Equal("[#888]100[#1796E5]#", shop.shieldPriceLabel.Text);
	}

	[Fact]
	public void WarmupShopBuysAndUndoesSavesAndRefusesWhenShortOrOutsideWarmup()
	{
		string prefs = World.Prefs("CREDITS=250", "UNLOCK_SHIELD_STATE=4");
		World.Start(prefs);
		WarmupManager shop = WarmupManager.singleton;
		// Before StartGame the shop button is hidden, so the click is refused and the 250 credits
		// stay.
		string hidden = World.Output(() => Scenes.Click("WarmupManager.BuyShield"));
		Assert.Contains("The button for WarmupManager.BuyShield is hidden", hidden);
		Assert.Equal(250, Store.singleton.credits);
		Warmup();
		Assert.True(shop.shieldStatusNew.active);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, shop.shieldMinusButton.controlState);
		Scenes.Click("WarmupManager.BuyShield");
		Scenes.Click("WarmupManager.BuyShield");
		// Two shields at 100 each leave 250 − 200 = 50.
		Assert.Equal(50, Store.singleton.credits);
		Assert.Equal("2", shop.shieldCountLabel.Text);
		Assert.True(shop.shieldStatusActive.active);
		// With 50 credits left, under the 100 price, the plus button is disabled and the
		// get-credits button is shown.
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, shop.shieldPlusButton.controlState);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, shop.shieldMinusButton.controlState);
		Assert.Equal("[#880000]100[#1796E5]#", shop.shieldPriceLabel.Text);
		Assert.True(shop.getCreditsButtonOnLack.active);
		// The third BuyShield is refused as disabled, and UnbuyMegaboost is refused as hidden
		// because these prefs unlock no megaboost. Credits stay at 50.
		string refused = World.Output(() =>
		{
			Scenes.Click("WarmupManager.BuyShield");
			Scenes.Click("WarmupManager.UnbuyMegaboost");
		});
		Assert.Contains("The button for WarmupManager.BuyShield is disabled", refused);
		Assert.Contains("The button for WarmupManager.UnbuyMegaboost is hidden", refused);
		Assert.Equal(50, Store.singleton.credits);
		// Undoing one shield refunds the full 100, and the "new" status stays off afterwards.
		Scenes.Click("WarmupManager.UnbuyShield");
		Assert.Equal(150, Store.singleton.credits);
		Assert.False(shop.getCreditsButtonOnLack.active);
		Assert.False(shop.shieldStatusNew.active);
		// Credits and equipped shields are already saved, so starting again from the same prefs
		// file restores 1 shield and 150 credits.
		Assert.Equal(150, PlayerPrefs.GetInt("CREDITS"));
		Assert.Equal(1, PlayerPrefs.GetInt("EQUIPED_SHIELDS"));
		World.Start(prefs);
		Assert.Equal(1, GameEngine.singleton.nbShields);
		Assert.Equal(150, Store.singleton.credits);
	}

	[Fact]
	public void WarmupShopStopsAtEachItemsMaximum()
	{
		// Unlock states 6, 6 and 5 let all three items be bought, and six rounds of clicks go past
		// every cap.
		World.Start(World.Prefs("CREDITS=20000", "UNLOCK_SHIELD_STATE=6", "UNLOCK_MAGNET_STATE=6", "UNLOCK_MEGABOOST_STATE=5"));
		WarmupManager shop = WarmupManager.singleton;
		Warmup();
		for (int i = 0; i < 6; i++)
		{
			Scenes.Click("WarmupManager.BuyShield");
			Scenes.Click("WarmupManager.BuyMagnet");
			Scenes.Click("WarmupManager.BuyMegaboost");
		}
		Assert.Contains("The button for WarmupManager.BuyShield is disabled", World.Output(() => Scenes.Click("WarmupManager.BuyShield")));
		// The expected sum prices five shields at 100, one magnet at 500 and two megaboosts at
		// 1500, leaving 20000 − 500 − 500 − 3000 = 16000. Clicks past a cap therefore cost
		// nothing.
		Assert.Equal(20000 - 5 * 100 - 500 - 2 * 1500, Store.singleton.credits);
		Assert.Equal(5, GameEngine.singleton.nbShields);
		Assert.Equal(2, GameEngine.singleton.nbMegaboosts);
		Assert.True(shop.shieldStatusMaxCharges.active && shop.megaboostStatusMaxCharges.active && shop.magnetStatusActive.active);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, shop.shieldPlusButton.controlState);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, shop.magnetPlusButton.controlState);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, shop.megaboostPlusButton.controlState);
		Assert.False(shop.getCreditsButtonOnLack.active);
	}

	[Fact]
	public void GetCreditsAsksTheOfferWallAndCreditsThePointsItSpends()
	{
		World.Start(World.Prefs("UNLOCK_SHIELD_STATE=4"));
		Warmup();
		// On the default platform the lack button only asks the offer wall: it prints the
		// showOffers call and leaves credits at 0.
		string asked = World.Output(() => Scenes.Click("WarmupManager.GetCreditsOnLack"));
		Assert.Contains("getTapjoyConnectInstance().showOffers()", asked);
		Assert.Equal(0, Store.singleton.credits);
		// Off Android the offers service reports 1000 points at once, spent and credited.
		Application.platform = RuntimePlatform.WindowsPlayer;
		try
		{
			Scenes.Click("WarmupManager.GetCredits");
		}
		finally
		{
			// The platform is restored in finally, so a failing click does not leave it switched.
			Application.platform = RuntimePlatform.Android;
		}
		Assert.Equal(1000, Store.singleton.credits);
		Assert.Equal(1000, PlayerPrefs.GetInt("CREDITS"));
		Assert.True(WarmupManager.singleton.tapPointsDisplayer.active);
		Assert.Equal("You received 1000 free credits!", WarmupManager.singleton.tapPointsLabel.Text);
		// The free credits banner is hidden again within 4.5 s.
		World.Run(4.5f);
		Assert.False(WarmupManager.singleton.tapPointsDisplayer.active);
	}

	[Fact]
	public void BillingAnswersUnpaidAndItsPurchaseCallbackCredits5000()
	{
		World.Start();
		Warmup();
		// The billing button only reports the unreachable service, and credits come from the
		// ProductPurchased callback alone.
		string unpaid = World.Output(() => Scenes.Click("InAppBillingManager.GetCredits"));
		Assert.Contains("Unable to reach the billing service", unpaid);
		Assert.Equal(0, Store.singleton.credits);
		GameObject.Find("InAppBillingManager").GetComponent<InAppBillingManager>().ProductPurchased("5000credits");
		// One second of running lets the purchase reach both the store and the counter label.
		World.Run(1);
		Assert.Equal(5000, Store.singleton.credits);
		Assert.Equal("5000", MenuManager.singleton.currentCreditsCounterLabel.Text);
		// Receiving credits leaves the shield in its teased state.
		Assert.True(WarmupManager.singleton.shieldContainerTeased.active);
	}

	[Fact]
	public void CancelWarmupReturnsToTheMainMenuKeepingWhatWasBought()
	{
		World.Start(World.Prefs("CREDITS=100", "UNLOCK_SHIELD_STATE=4"));
		Warmup();
		Scenes.Click("WarmupManager.BuyShield");
		// Cancelling keeps the shield bought for 100 and gives nothing back. Outside the warmup
		// the undo button is hidden, so the credits cannot come back that way either.
		Scenes.Click("MenuManager.CancelWarmup");
		Assert.Equal(GameEngine.State.MainMenu, GameEngine.singleton.state);
		Assert.Same(MenuManager.singleton.mainMenuPanel, MenuManager.singleton.panelManager.CurrentPanel);
		Assert.Equal(1, GameEngine.singleton.nbShields);
		Assert.Equal(0, Store.singleton.credits);
		string refused = World.Output(() => Scenes.Click("WarmupManager.UnbuyShield"));
		Assert.Contains("The button for WarmupManager.UnbuyShield is hidden", refused);
		Assert.Equal(0, Store.singleton.credits);
	}

	[Fact]
	public void FinishedGamesUnlockShieldThenMagnetThenMegaboostEachAnnouncedOnce()
	{
		string prefs = World.Prefs("CREDITS=5000");
		World.Start(prefs);
		World.Fly();
		// A first finished run moves the shield to JUST_UNLOCKED and announces it on the
		// scoreboard.
		World.Abandon();
		Assert.Equal(GameEngine.State.ScoreBoard, GameEngine.singleton.state);
		Assert.True(NotificationList.singleton.shieldUnlockMessage.active);
		Assert.Equal(UnlockSchemeManager.JUST_UNLOCKED, PlayerPrefs.GetInt(Parameters.UNLOCK_SHIELD_STATE));
		World.Start(prefs);
		Warmup();
		// In the next warmup the shield is unlocked and the magnet is teased, one step behind.
		Assert.True(WarmupManager.singleton.shieldContainerUnlocked.active);
		Assert.True(WarmupManager.singleton.magnetContainerTeased.active);
		Scenes.Click("WarmupManager.BuyShield");
		Scenes.Click("MenuManager.SkipWarmup");
		World.Abandon();
		// Each later run buys the item just unlocked. Its announcement is not repeated, while the
		// next item's announcement appears.
		Assert.False(NotificationList.singleton.shieldUnlockMessage.active);
		Assert.True(NotificationList.singleton.magnetUnlockMessage.active);
		Scenes.Click("MenuManager.PlayAgain");
		// PlayAgain goes straight into a warmup, so the bonuses are cleared here rather than
		// through Warmup.
		CreditBonusManager.singleton.Reset();
		Scenes.Click("WarmupManager.BuyMagnet");
		Scenes.Click("MenuManager.SkipWarmup");
		World.Abandon();
		Assert.False(NotificationList.singleton.magnetUnlockMessage.active);
		Assert.True(NotificationList.singleton.megaboostUnlockMessage.active);
		// After the magnet is bought and the run ends, its state is NORMAL, while the megaboost is
		// left at JUST_UNLOCKED.
		Assert.Equal(UnlockSchemeManager.NORMAL, PlayerPrefs.GetInt(Parameters.UNLOCK_MAGNET_STATE));
		Assert.Equal(UnlockSchemeManager.JUST_UNLOCKED, PlayerPrefs.GetInt(Parameters.UNLOCK_MEGABOOST_STATE));
	}

	[Fact]
	public void ToggleSoundAndHQAreSavedShownAndReportedWithTheirOwnValue()
	{
		string prefs = World.Prefs();
		World.Start(prefs);
		// Turning sound off disables every AudioSource under the AudioManager, and turning it back
		// on enables them without starting playback.
		Scenes.Click("MenuManager.ToggleSound");
		Assert.False(AudioManager.singleton.soundOn);
		Assert.All(AudioManager.singleton.GetComponentsInChildren<AudioSource>(), source => Assert.False(source.enabled));
		Assert.Equal("Off", MenuManager.singleton.soundButton.StateName);
		Scenes.Click("MenuManager.ToggleSound");
		Assert.All(AudioManager.singleton.GetComponentsInChildren<AudioSource>(), source => Assert.True(source.enabled && !source.isPlaying));
		// A third toggle leaves the sound off, and the restart at the end finds it saved that way.
		Scenes.Click("MenuManager.ToggleSound");
		// The HQ toggle is saved as 1 under GRAPHICS_HIGH and reported with its new value in the
		// event name.
		string reported = World.Output(() => Scenes.Click("MenuManager.ToggleHQ"));
		Assert.True(FXManager.graphicsHQOn);
		Assert.Equal("On", MenuManager.singleton.graphicsButton.StateName);
		Assert.Equal(1, PlayerPrefs.GetInt(Parameters.GRAPHICS_HIGH));
		Assert.Contains("logEvent(\"Press TOGGLE HQ ON\")", reported);
		World.Start(prefs);
		Assert.False(AudioManager.singleton.soundOn);
		Assert.Equal("Off", MenuManager.singleton.soundButton.StateName);
	}

	[Fact]
	public void SocialAndMenuButtonsReachTheirServices()
	{
		World.Start();
		string printed = World.Output(() =>
		{
			Scenes.Click("MenuManager.LoadOFDashboard");
			Scenes.Click("MenuManager.HeyzapCheckinPlay");
			// A lastScore of 12345 appears in the end-game checkin as "12.345 km".
			GameEngine.singleton.lastScore = 12345;
			Scenes.Click("MenuManager.HeyzapCheckinEndGame");
			Scenes.Click("MenuManager.OpenFacebookURL");
			Scenes.Click("MenuManager.TapjoyShowOffers");
		});
		Assert.Contains("OpenFeintFacade.OpenDashboard", printed);
		Assert.Contains("HeyzapLib.Checkin \"Racing down the tunnel with the troopers on my tail!\"", printed);
		Assert.Contains("HeyzapLib.Checkin \"I got 12.345 km down the tunnel before the end of my run!\"", printed);
		Assert.Contains("Application.OpenURL https://", printed);
		Assert.Contains("onError(\"0\", \"Tapjoy offers unsupported in main menu\"", printed);
		// The more subpanel toggles between IN and OUT, and the button's state name follows as
		// fold and unfold.
		Scenes.Click("MenuManager.OpenCloseMoreSubpanel");
		Assert.Equal(UIBistateInteractivePanel.STATE.IN, MenuManager.singleton.morePanel.State);
		Assert.Equal("fold", MenuManager.singleton.mainMenuMoreButton.StateName);
		Scenes.Click("MenuManager.OpenCloseMoreSubpanel");
		Assert.Equal(UIBistateInteractivePanel.STATE.OUT, MenuManager.singleton.morePanel.State);
		Assert.Equal("unfold", MenuManager.singleton.mainMenuMoreButton.StateName);
		Assert.False(Engine.quitRequested);
		Scenes.Click("MenuManager.QuitGame");
		Assert.True(Engine.quitRequested);
	}

	private static void Back()
	{
		// The key is held for one step and released for another, so it is up again before the next
		// call.
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Input.SetKey(KeyCode.Escape, false);
		Engine.Step();
	}

	[Fact]
	public void BackKeyDoesWhatEachStateAsks()
	{
		// The notice's index 7 is newer than the saved index 1, so the start opens the
		// notification state.
		string notices = World.Prefs("7;*;*;*;A notice");
		Environment.SetEnvironmentVariable("NOTIFICATION_URL", new Uri(notices).AbsoluteUri);
		try
		{
			World.Start(World.Prefs("INGAME_NOTIFICATION_INDEX=1"));
			World.Fetched(() => GameEngine.singleton.state == GameEngine.State.Notification);
		}
		finally
		{
			// The variable is cleared in finally, so later starts do not fetch this notice.
			Environment.SetEnvironmentVariable("NOTIFICATION_URL", null);
		}
		Assert.Equal(GameEngine.State.Notification, GameEngine.singleton.state);
		Back();
		Assert.Equal(GameEngine.State.MainMenu, GameEngine.singleton.state);
		Assert.False(Engine.quitRequested);
		Scenes.Click("MenuManager.StartGame");
		// From the warmup, back returns to the main menu panel.
		Back();
		Assert.Equal(GameEngine.State.MainMenu, GameEngine.singleton.state);
		Assert.Same(MenuManager.singleton.mainMenuPanel, MenuManager.singleton.panelManager.CurrentPanel);
		World.Fly();
		// In game, back pauses the run; pressed again, it resumes and no panel is shown.
		Back();
		Assert.Equal(GameEngine.State.Pause, GameEngine.singleton.state);
		Assert.Same(MenuManager.singleton.pausePanel, MenuManager.singleton.panelManager.CurrentPanel);
		Back();
		Assert.Equal(GameEngine.State.InGame, GameEngine.singleton.state);
		Assert.Null(MenuManager.singleton.panelManager.CurrentPanel);
		Scenes.Click("MenuManager.AbandonGame");
		// During the ending, back changes nothing. After one second the scoreboard is up, and back
		// leads from there to the main menu.
		Back();
		Assert.Equal(GameEngine.State.Ending, GameEngine.singleton.state);
		World.Run(1);
		Assert.Equal(GameEngine.State.ScoreBoard, GameEngine.singleton.state);
		Back();
		Assert.Equal(GameEngine.State.MainMenu, GameEngine.singleton.state);
		Assert.Same(MenuManager.singleton.mainMenuPanel, MenuManager.singleton.panelManager.CurrentPanel);
		Back();
		// Only from the main menu does back request quitting; from the notification screen it did
		// not.
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void SetLanguageSkipsARepeatUnlessForcedAndTranslateReadsMarkers()
	{
		World.Start();
		SpriteText play = MenuLanguage.singleton.mainMenuStartLabel;
		play.Text = "stale";
		// Setting the language already in use, without forcing, leaves the stale text, while
		// forcing rewrites it to "Play".
		LanguageManager.SetLanguage("EN", false);
		Assert.Equal("stale", play.Text);
		LanguageManager.SetLanguage("EN", true);
		Assert.Equal("Play", play.Text);
		Assert.Equal("Shield unlocked!\nIt saves you from one crash.", LanguageManager.Translate(LanguageManager.MENU_SHIELD_UNLOCKED));
		// The "[empty]" marker translates to an empty string.
		Assert.Equal("", LanguageManager.Translate("[empty]"));
	}
}
