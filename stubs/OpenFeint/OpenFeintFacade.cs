// Stand-in for OpenFeint's facade, the sign-in, leaderboard and achievement service that the game
// reaches through OpenFeintController. Written from the game's call sites only: the service is not
// here, so every call prints one line with its arguments.
#nullable disable
using System;

public class OpenFeintFacade
{
	public OpenFeintFacade()
	{
	}

	public void OpenDashboard()
	{
		Console.WriteLine("OpenFeintFacade.OpenDashboard");
	}

	/// <summary>
	/// Called with the score in meters, its display text, the leaderboard id and a flag whose
	/// meaning the call site does not show (the game passes true).
	/// </summary>
	public void SubmitHighScore(int score, string displayText, string leaderboardId, bool flag)
	{
		Console.WriteLine("OpenFeintFacade.SubmitHighScore " + score + " \"" + displayText + "\" " + leaderboardId + " " + flag);
	}

	public void UnlockAchievement(int achievementId)
	{
		Console.WriteLine("OpenFeintFacade.UnlockAchievement " + achievementId);
	}
}
