/*
 * Boots the game through World.Start with a prefs file that turns sound off and graphics high,
 * then checks the main menu: its state, the hidden loading label, English texts, the current
 * panel, the zero best score and both toggle buttons.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartLoadsTheScenesAndShowsTheMainMenuInEnglish()
	{
		World.Start(World.Prefs("SOUND_ON=0", "GRAPHICS_HIGH=1"));
		Assert.Equal(GameEngine.State.MainMenu, GameEngine.singleton.state);
		Assert.False(MenuManager.singleton.loadingLabel.active);
		Assert.Equal("Play", MenuLanguage.singleton.mainMenuStartLabel.Text);
		Assert.Equal("Shield", GameLanguage.singleton.warmupShieldTitle_line2.Text);
		Assert.Same(MenuManager.singleton.mainMenuPanel, MenuManager.singleton.panelManager.CurrentPanel);
		Assert.Equal("0.000 km", MenuManager.singleton.bestScoreLabels[0].Text);
		Assert.Equal("Off", MenuManager.singleton.soundButton.StateName);
		Assert.Equal("On", MenuManager.singleton.graphicsButton.StateName);
	}
}
