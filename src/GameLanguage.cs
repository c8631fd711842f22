/*
 * Holds inspector-assigned SpriteText labels for the magnet, shield and megaboost warmup screens,
 * the tutorial and the in-game status messages. Awake publishes the component through a static
 * singleton, so other code can reach these labels without searching the scene.
 */
using UnityEngine;

public class GameLanguage : MonoBehaviour
{
	public static GameLanguage singleton;	

	public SpriteText warmupMagnetActiveLabel, warmupMagnetInactiveLabel, warmupMagnetNewEquipmentLabel, warmupMagnetHelp_line1, warmupMagnetHelp_line2;
	public SpriteText warmupMagnetTitle_line1, warmupMagnetTitle_line2, warmupMagnetTeaseLabel;
	
	public SpriteText warmupShieldActiveLabel, warmupShieldInactiveLabel, warmupShieldFullLabel, warmupShieldNewEquipmentLabel, warmupShieldHelp_line1, warmupShieldHelp_line2;
	public SpriteText warmupShieldTitle_line1, warmupShieldTitle_line2, warmupShieldTeaseLabel;
	
	public SpriteText warmupMegaboostActiveLabel, warmupMegaboostInactiveLabel, warmupMegaboostFullLabel, warmupMegaboostNewEquipmentLabel, warmupMegaboostHelp_line1, warmupMegaboostHelp_line2;
	public SpriteText warmupMegaboostTitle_line1, warmupMegaboostTitle_line2, warmupMegaboostTeaseLabel;
	
	public SpriteText tutorialTiltLabel, tutorialTouchLabel, tutorialIncapacitorLabel;
	
	public SpriteText ingameBustedLabel, ingameExplodeLabel, ingameSpeedUpLabel;
	public SpriteText ingameShieldActiveLabel, ingameShieldChargingLabel, ingameShieldCooldownLabel, ingameShieldInactiveLabel;
	public SpriteText ingameMegaboostActiveLabel, ingameMegaboostInactiveLabel, ingameMegaboostChargingLabel, ingameMegaboostCooldownLabel;

	
	void Awake()
	{
		// A duplicate only logs an error. The assignment below still runs, so singleton ends up
		// pointing at whichever instance woke last.
		if(singleton != null)
		{
			Debug.LogError("There are two GameLanguages in the scene");
		}
		
		singleton = this;
	}
}
