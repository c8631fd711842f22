/*
 * Builds a carousel at game over from the unlock messages and new achievements, and shows one
 * entry at a time on the scoreboard. OnGameOver fills rotaryList with the unlock objects
 * UnlockSchemeManager asks for, then adds one entry per achievement collected through
 * AddNewAchievement. achievementMessages is kept as a parallel list of texts. ShowNext and
 * ShowPrevious step through the entries with wrap-around, and Reset clears the collected
 * achievements.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationList : MonoBehaviour {

    public static NotificationList singleton;

    public GameObject arrowLeft;
    public GameObject arrowRight;
    public SpriteText counterLabel;
    public GameObject unlockAchievementObject;
    public SpriteText achievementLabel;
    public GameObject shieldUnlockMessage;
    public GameObject magnetUnlockMessage;
    public GameObject megaboostUnlockMessage;

    /// <summary>
    /// Created only in OnGameOver, so DisplayCurrent, ShowNext and ShowPrevious rely on it having
    /// run first. The achievement object can appear several times, once per achievement.
    /// </summary>
    private List<GameObject> rotaryList;
    /// <summary>
    /// Same length and order as rotaryList; entries for unlock objects hold an empty string.
    /// </summary>
    private List<string> achievementMessages;
    private int currentIndex;
    private List<string> newAchievementList = new List<string>();

    void Awake()
    {
        if (singleton != null) Debug.LogError("There are two notification lists in the scene");
        singleton = this;
    }

    void Start()
    {
        HideAllNotifications();
    }

    public void Reset()
    {
        newAchievementList.Clear();
    }

    public void AddNewAchievement(string message)
    {
        newAchievementList.Add(message);
    }

    void HideAllNotifications()
    {
        shieldUnlockMessage.SetActiveRecursively(false);
        magnetUnlockMessage.SetActiveRecursively(false);
        megaboostUnlockMessage.SetActiveRecursively(false);

        unlockAchievementObject.SetActiveRecursively(false);
    }

    public void OnGameOver()
    {
        HideAllNotifications();

        rotaryList = new List<GameObject>();
        achievementMessages = new List<string>();

        if(UnlockSchemeManager.singleton.ShowShieldUnlockMessage()) AddToList(shieldUnlockMessage, string.Empty);
        if (UnlockSchemeManager.singleton.ShowMagnetUnlockMessage()) AddToList(magnetUnlockMessage, string.Empty);
        if (UnlockSchemeManager.singleton.ShowMegaboostUnlockMessage()) AddToList(megaboostUnlockMessage, string.Empty);
        
        foreach (string message in newAchievementList)
        {
            AddToList(unlockAchievementObject, message);
        }

        // Arrows and the n/m counter appear only when there are two or more entries.
        bool hasArrows = rotaryList.Count >= 2;
        if (arrowLeft) arrowLeft.SetActiveRecursively(hasArrows);
        if (arrowRight) arrowRight.SetActiveRecursively(hasArrows);

        currentIndex = 0;

        DisplayCurrent();
    }

    void DisplayCurrent()
    {
        if (counterLabel)
            Tools.SetLabelText(counterLabel, rotaryList.Count >= 2 ? (currentIndex+1)+"/"+rotaryList.Count : string.Empty);

        if (rotaryList.Count == 0) return;

        rotaryList[currentIndex].SetActiveRecursively(true);

        // For the shared achievement object, the label is rewritten from the text at the current
        // index.
        if (rotaryList[currentIndex] == unlockAchievementObject)
        {
            Tools.SetLabelText(achievementLabel, "[#FFAA00]" + LanguageManager.Translate("MENU_NEW_ACHIEVEMENT") + "\n[#EEE]\"" + LanguageManager.Translate(achievementMessages[currentIndex]) + '"');

        }
    }

    public void ShowNext()
    {
        if (rotaryList.Count <= 1) return;

        // The current object is hidden first; if the next entry is the same achievement object,
        // DisplayCurrent reactivates it.
        rotaryList[currentIndex].SetActiveRecursively(false);
        currentIndex = (currentIndex + 1)%rotaryList.Count;
        DisplayCurrent();
    }

    public void ShowPrevious()
    {
        if (rotaryList.Count <= 1) return;

        rotaryList[currentIndex].SetActiveRecursively(false);
        // Adding Count before the modulo keeps the index non-negative: with 3 entries, index 0
        // steps back to 2.
        currentIndex = (currentIndex - 1+rotaryList.Count) % rotaryList.Count;
        DisplayCurrent();
    }

    void AddToList(GameObject notification, string achievementMessage)
    {
        rotaryList.Add(notification);
        achievementMessages.Add(achievementMessage);
    }
}
