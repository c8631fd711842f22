/*
 * Registers itself as the scene's singleton and loads the library on Awake, then posts translated
 * check-in messages. In the end-of-game text, the XXXX marker is replaced by the last score
 * converted by Tools.ConvertToKm.
 */
using UnityEngine;

public class HeyzapManager : MonoBehaviour
{
	public static HeyzapManager singleton;
	
	void Awake()
	{
		if(singleton != null) Debug.LogError("There is another HeyzapManager in the scene");
		singleton = this;

		HeyzapLib.Load(false);		
	}

	public void CheckinPlay()
	{
		HeyzapLib.Checkin(LanguageManager.Translate("HEYZAP_CHECKIN_PLAY_MSG"));
	}

	public void CheckinEndGame()
	{
		string checkinText = LanguageManager.Translate("HEYZAP_CHECKIN_END_MSG");
		checkinText =checkinText.Replace("XXXX", Tools.ConvertToKm(GameEngine.singleton.lastScore));
		HeyzapLib.Checkin(checkinText);
	}
}
