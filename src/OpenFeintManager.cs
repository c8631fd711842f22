/*
 * Tracks nine achievements. On Awake it restores their unlocked state from PlayerPrefs, and each
 * frame it checks the ship's distance and the troopers escaped and exploded against fixed
 * thresholds. Each Achievement adds itself to the static achievementList when its field is
 * initialized, which is how Awake reaches all of them. Unlocking saves a flag, reports the id to
 * OpenFeintController and queues a notification.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenFeintManager : MonoBehaviour
{
	void Awake()
	{
		foreach(Achievement achievement in achievementList)
			achievement.Init();
	}
	
	Achievement ACH_5km = new Achievement("5km", "ACHIEVEMENT_5_KM", 1585742);
	Achievement ACH_10km = new Achievement("10km", "ACHIEVEMENT_10_KM", 1585752);
	Achievement ACH_25km = new Achievement("25km", "ACHIEVEMENT_25_KM", 1585762);
	Achievement ACH_1TrooperEscape = new Achievement("1TrooperEscape", "ACHIEVEMENT_1_TROOPER_ESCAPE", 1585782);
	Achievement ACH_5TrooperEscape = new Achievement("5TrooperEscape", "ACHIEVEMENT_5_TROOPER_ESCAPE", 1585792);
	Achievement ACH_10TrooperEscape = new Achievement("10TrooperEscape", "ACHIEVEMENT_10_TROOPER_ESCAPE", 1585802);
	Achievement ACH_1TrooperExplode = new Achievement("1TrooperExplode", "ACHIEVEMENT_1_TROOPER_EXPLODE", 1585812);
	Achievement ACH_2TrooperExplode = new Achievement("2TrooperExplode", "ACHIEVEMENT_2_TROOPER_EXPLODE", 1585822);
	Achievement ACH_10kmFast = new Achievement("10kmFast", "ACHIEVEMENT_10_KM_FAST", 1585832);

	static List<Achievement> achievementList = new List<Achievement>();

	float lastDistanceSlow;

	class Achievement
	{
		public string name;
		public bool isUnlocked = false;
		public int openFeintId;
		public string message;
		
		public Achievement(string name, string message, int OFId)
		{
			this.name = name;
			this.message = message;
			achievementList.Add(this);
			openFeintId = OFId;
		}
		
		public void Init()
		{
			// Only the key's presence matters; its stored value is never read.
			if(PlayerPrefs.HasKey("ACH_" + name))
				isUnlocked = true;
		}
		
		public void SetAchieved()
		{
			isUnlocked =  true;
			PlayerPrefs.SetInt("ACH_" + name, 1);
			OpenFeintController.singleton.UnlockAchievement(openFeintId);
			NotificationList.singleton.AddNewAchievement(message);
		}
	}
	
	void Update () 
	{
		// Stops early while no ship exists. Every check below is skipped once its achievement is
		// unlocked, so each one fires at most once per instance.
		if(!MainShip.singleton) return;
		
		// Check achievements
		if(!ACH_5km.isUnlocked && MainShip.singleton.GetDistance() >= 5000)
			ACH_5km.SetAchieved();

		if(!ACH_10km.isUnlocked && MainShip.singleton.GetDistance() >= 10000)
			ACH_10km.SetAchieved();

		if(!ACH_25km.isUnlocked && MainShip.singleton.GetDistance() >= 25000)
			ACH_25km.SetAchieved();

		if(!ACH_1TrooperEscape.isUnlocked && TrooperManager.singleton.troopersEscaped >= 1)
			ACH_1TrooperEscape.SetAchieved();

		if(!ACH_5TrooperEscape.isUnlocked && TrooperManager.singleton.troopersEscaped >= 5)
			ACH_5TrooperEscape.SetAchieved();

		if(!ACH_10TrooperEscape.isUnlocked && TrooperManager.singleton.troopersEscaped >= 10)
			ACH_10TrooperEscape.SetAchieved();

		if(!ACH_1TrooperExplode.isUnlocked && GameEngine.singleton.nbTroopersExploded >= 1)
			ACH_1TrooperExplode.SetAchieved();

		if(!ACH_2TrooperExplode.isUnlocked && GameEngine.singleton.nbTroopersExploded >= 2)
			ACH_2TrooperExplode.SetAchieved();

		// lastDistanceSlow follows the ship on every frame it is not going fast, so the gap
		// measures one continuous fast stretch. Slow at 3000 and then fast until 13000 gives
		// 10000, which unlocks it. Because the field starts at 0, a ship that is fast from the
		// outset counts from distance 0.
		if(!ACH_10kmFast.isUnlocked)
		{
			if(!MainShip.singleton.IsGoingFast())
				lastDistanceSlow = MainShip.singleton.GetDistance();
			if(MainShip.singleton.GetDistance() - lastDistanceSlow >= 10000) 
				ACH_10kmFast.SetAchieved();
		}
	}
}
