/*
 * Holds the text labels of the main, warmup, pause and end menus and of the notification buttons.
 * It exposes itself through a static singleton so that LanguageManager.SetLanguage can write
 * translated text into them. Any field left unassigned is skipped by that method.
 */
using UnityEngine;

public class MenuLanguage : MonoBehaviour
{
    public static MenuLanguage singleton;

    public SpriteText mainMenuStartLabel;
    public SpriteText mainMenuQuitLabel;
    public SpriteText mainMenuCurrentScoreLabel;
    public SpriteText mainMenuBestScoreLabel;
    public SpriteText mainMenuGarageLabel;
    public SpriteText mainMenuComingSoonLabel;
    public SpriteText mainMenuGraphics;
    public SpriteText mainMenuSound;
    public SpriteText mainMenuGetFreeCreditsLabel;
    public SpriteText mainMenuLoadingLabel;

    public SpriteText warmupMenuGoLabel;
    public SpriteText warmupMenuStartGameLabel;
    public SpriteText warmupMenuCancelLabel;

    public SpriteText pauseMenuBackToMainLabel;
    public SpriteText pauseMenuAbandonLabel;
    public SpriteText pauseMenuRestartLabel;
    public SpriteText pauseMenuResumeLabel;
    public SpriteText pauseMenuCurrentScoreLabel;
    public SpriteText pauseMenuBestScoreLabel;

    public SpriteText endMenuBackToMainLabel;
    public SpriteText endMenuBestScoreLabel;
    public SpriteText endMenuNewBestScoreLabel;
    public SpriteText endMenuCurrentScoreLabel;
    public SpriteText endMenuCreditsEarnedLabel;
    public SpriteText endMenuPlayAgainLabel;
    public SpriteText endMenuShieldUnlockLabel;
    public SpriteText endMenuMagnetUnlockLabel;
    public SpriteText endMenuMegaboostUnlockLabel;

    public SpriteText notificationOKLabel;
    public SpriteText notificationLaterLabel;
    public SpriteText notificationGoToUrlLabel;

    /// <summary>
    /// Registers this instance during Awake, ahead of any Start, so LanguageManager.Start can find
    /// it. A second instance logs an error but still replaces the first, so the last one to wake
    /// wins. The != test uses Unity's overloaded comparison, so a destroyed earlier instance does
    /// not trigger the error.
    /// </summary>
    void Awake() {
        if (singleton != null)
            Debug.LogError("Two MenuLanguages in the scene");
        singleton = this;
    }
}
