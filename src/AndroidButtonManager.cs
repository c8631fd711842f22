/*
 * Each frame, maps the Escape key to an action that depends on the engine state: quit from the
 * main menu, skip notifications, cancel warmup, pause or resume, or leave the scoreboard. Unity
 * raises Escape for the Android back button. Each action is logged as an analytics event before
 * the engine and menu calls run.
 */
using UnityEngine;

public class AndroidButtonManager : MonoBehaviour {

	public void Update() {
		if(Input.GetKeyDown(KeyCode.Escape) == true)
		{
			if(GameEngine.singleton.state == GameEngine.State.MainMenu)
			{
				FlurryAgent.singleton.logEvent("BACK BUTTON : Quit game");
				GameEngine.singleton.QuitGame();	
			}
			
			// This is a separate if rather than an else-if, so the main menu check stands on its
			// own and the chain below handles the other states.
			if(GameEngine.singleton.state == GameEngine.State.Notification)
			{
				FlurryAgent.singleton.logEvent("BACK BUTTON : Skip notifications");
				NotificationDisplayer.singleton.LeaveNotifications();
			}
			else if(GameEngine.singleton.state == GameEngine.State.Warmup)
			{
				FlurryAgent.singleton.logEvent("BACK BUTTON : Cancel warmup");
				GameEngine.singleton.CancelWarmup();
				MenuManager.singleton.LoadMainPanel();
			}
			else if(GameEngine.singleton.state == GameEngine.State.InGame ||
					GameEngine.singleton.state == GameEngine.State.Busting)
			{
				FlurryAgent.singleton.logEvent("BACK BUTTON : Pause game");
				GameEngine.singleton.PauseGame();
				MenuManager.singleton.LoadPausePanel();
			}
			else if(GameEngine.singleton.state == GameEngine.State.Pause)
			{
				FlurryAgent.singleton.logEvent("BACK BUTTON : Unpause");
				GameEngine.singleton.ResumeGame();
				MenuManager.singleton.HidePausePanel();
			}
			else if(GameEngine.singleton.state == GameEngine.State.ScoreBoard)
			{
				FlurryAgent.singleton.logEvent("BACK BUTTON : Scoreboard");
				// No engine method is called for the scoreboard; the state is written directly and
				// then the main panel is loaded.
				GameEngine.singleton.state = GameEngine.State.MainMenu;
				MenuManager.singleton.LoadMainPanel();
			}		
		}
	}	
}
