/*
 * Pushes translated text onto the game's menu and in-game labels when a language is selected.
 * Start asks for English with force set. SetLanguage records the code, calls
 * Language.SwitchLanguage, then walks the labels held by the MenuLanguage and GameLanguage
 * singletons and writes Translate of a fixed key into each assigned one. Translate is public too,
 * so other code can look up single keys with the same empty-marker and line-break handling. The
 * string constants are the lookup keys, each spelled the same as its own name.
 */
using System;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    /// <summary>
    /// These are lookup keys for Translate; because each value matches its identifier, the name
    /// used in code and the key in the translation data are the same text. Some keys feed more than
    /// one label, for example MENU_CURRENT_SCORE fills the main, pause and end menu score labels.
    /// </summary>
    public const string MENU_START = "MENU_START";
    public const string MENU_QUIT = "MENU_QUIT";
    public const string MENU_CURRENT_SCORE = "MENU_CURRENT_SCORE";
    public const string MENU_BEST_SCORE = "MENU_BEST_SCORE";
    public const string MENU_GARAGE = "MENU_GARAGE";
    public const string MENU_COMING_SOON = "MENU_COMING_SOON";
    public const string MENU_NEW_BEST_SCORE = "MENU_NEW_BEST_SCORE";
    public const string MENU_RESUME = "MENU_RESUME";
    public const string MENU_RESTART = "MENU_RESTART";
    public const string MENU_ABANDON = "MENU_ABANDON";
    public const string MENU_BACK_TO_MAIN = "MENU_BACK_TO_MAIN";
    public const string MENU_PLAY_AGAIN = "MENU_PLAY_AGAIN";
    public const string MENU_CREDITS_EARNED = "MENU_CREDITS_EARNED";
    public const string MENU_SHIELD_UNLOCKED = "MENU_SHIELD_UNLOCKED";
    public const string MENU_MAGNET_UNLOCKED = "MENU_MAGNET_UNLOCKED";
    public const string MENU_MEGABOOST_UNLOCKED = "MENU_MEGABOOST_UNLOCKED";
    public const string MENU_GET_FREE_CREDITS = "MENU_GET_FREE_CREDITS";
    public const string MENU_GRAPHICS = "MENU_GRAPHICS";
    public const string MENU_SOUND = "MENU_SOUND";
    public const string MENU_TAPPOINTS_RECEIVED = "MENU_TAPPOINTS_RECEIVED";
    public const string MENU_NEW_ACHIEVEMENT = "MENU_NEW_ACHIEVEMENT";
    public const string MENU_LOADING = "MENU_LOADING";
    public const string MENU_NOTIFICATIONS_OK = "MENU_NOTIFICATIONS_OK";
    public const string MENU_NOTIFICATIONS_LATER = "MENU_NOTIFICATIONS_LATER";
    public const string MENU_NOTIFICATIONS_GOTOURL = "MENU_NOTIFICATIONS_GOTOURL";
    public const string WARMUP_GO = "WARMUP_GO";
    public const string WARMUP_START_GAME = "WARMUP_START_GAME";
    public const string WARMUP_CANCEL = "WARMUP_CANCEL";
    public const string WARMUP_MAGNET_OFF = "WARMUP_MAGNET_OFF";
    public const string WARMUP_MAGNET_ON = "WARMUP_MAGNET_ON";
    public const string WARMUP_MAGNET_NEW = "WARMUP_MAGNET_NEW";
    public const string WARMUP_MAGNET_HELP_LINE1 = "WARMUP_MAGNET_HELP_LINE1";
    public const string WARMUP_MAGNET_HELP_LINE2 = "WARMUP_MAGNET_HELP_LINE2";
    public const string WARMUP_MAGNET_TITLE_LINE1 = "WARMUP_MAGNET_TITLE_LINE1";
    public const string WARMUP_MAGNET_TITLE_LINE2 = "WARMUP_MAGNET_TITLE_LINE2";
    public const string WARMUP_MAGNET_TEASE = "WARMUP_MAGNET_TEASE";
    public const string WARMUP_SHIELD_INACTIVE = "WARMUP_SHIELD_INACTIVE";
    public const string WARMUP_SHIELD_ACTIVE = "WARMUP_SHIELD_ACTIVE";
    public const string WARMUP_SHIELD_FULL = "WARMUP_SHIELD_FULL";
    public const string WARMUP_SHIELD_NEW = "WARMUP_SHIELD_NEW";
    public const string WARMUP_SHIELD_HELP_LINE1 = "WARMUP_SHIELD_HELP_LINE1";
    public const string WARMUP_SHIELD_HELP_LINE2 = "WARMUP_SHIELD_HELP_LINE2";
    public const string WARMUP_SHIELD_TITLE_LINE1 = "WARMUP_SHIELD_TITLE_LINE1";
    public const string WARMUP_SHIELD_TITLE_LINE2 = "WARMUP_SHIELD_TITLE_LINE2";
    public const string WARMUP_SHIELD_TEASE = "WARMUP_SHIELD_TEASE";
    public const string WARMUP_MEGABOOST_INACTIVE = "WARMUP_MEGABOOST_INACTIVE";
    public const string WARMUP_MEGABOOST_ACTIVE = "WARMUP_MEGABOOST_ACTIVE";
    public const string WARMUP_MEGABOOST_FULL = "WARMUP_MEGABOOST_FULL";
    public const string WARMUP_MEGABOOST_NEW = "WARMUP_MEGABOOST_NEW";
    public const string WARMUP_MEGABOOST_HELP_LINE1 = "WARMUP_MEGABOOST_HELP_LINE1";
    public const string WARMUP_MEGABOOST_HELP_LINE2 = "WARMUP_MEGABOOST_HELP_LINE2";
    public const string WARMUP_MEGABOOST_TITLE_LINE1 = "WARMUP_MEGABOOST_TITLE_LINE1";
    public const string WARMUP_MEGABOOST_TITLE_LINE2 = "WARMUP_MEGABOOST_TITLE_LINE2";
    public const string WARMUP_MEGABOOST_TEASE = "WARMUP_MEGABOOST_TEASE";
    public const string INGAME_SHIELD_ACTIVE = "INGAME_SHIELD_ACTIVE";
    public const string INGAME_SHIELD_INACTIVE = "INGAME_SHIELD_INACTIVE";
    public const string INGAME_SHIELD_CHARGING = "INGAME_SHIELD_CHARGING";
    public const string INGAME_SHIELD_COOLDOWN = "INGAME_SHIELD_COOLDOWN";
    public const string INGAME_MEGABOOST_ACTIVE = "INGAME_MEGABOOST_ACTIVE";
    public const string INGAME_MEGABOOST_INACTIVE = "INGAME_MEGABOOST_INACTIVE";
    public const string INGAME_MEGABOOST_CHARGING = "INGAME_MEGABOOST_CHARGING";
    public const string INGAME_MEGABOOST_COOLDOWN = "INGAME_MEGABOOST_COOLDOWN";
    public const string INGAME_MEGABOOST_LEFT = "INGAME_MEGABOOST_LEFT";
    public const string DEATH_BUSTED = "DEATH_BUSTED";
    public const string DEATH_EXPLODE = "DEATH_EXPLODE";
    public const string HUD_SPEEDUP = "HUD_SPEEDUP";
    public const string HEYZAP_CHECKIN_PLAY_MSG = "HEYZAP_CHECKIN_PLAY_MSG";
    public const string HEYZAP_CHECKIN_END_MSG = "HEYZAP_CHECKIN_END_MSG";
    public const string ACHIEVEMENT_5_KM = "ACHIEVEMENT_5_KM";
    public const string ACHIEVEMENT_10_KM = "ACHIEVEMENT_10_KM";
    public const string ACHIEVEMENT_25_KM = "ACHIEVEMENT_25_KM";
    public const string ACHIEVEMENT_1_TROOPER_ESCAPE = "ACHIEVEMENT_1_TROOPER_ESCAPE";
    public const string ACHIEVEMENT_5_TROOPER_ESCAPE = "ACHIEVEMENT_5_TROOPER_ESCAPE";
    public const string ACHIEVEMENT_10_TROOPER_ESCAPE = "ACHIEVEMENT_10_TROOPER_ESCAPE";
    public const string ACHIEVEMENT_1_TROOPER_EXPLODE = "ACHIEVEMENT_1_TROOPER_EXPLODE";
    public const string ACHIEVEMENT_2_TROOPER_EXPLODE = "ACHIEVEMENT_2_TROOPER_EXPLODE";
    public const string ACHIEVEMENT_10_KM_FAST = "ACHIEVEMENT_10_KM_FAST";
    public const string TUTO_TILT = "TUTO_TILT";
    public const string TUTO_TOUCH = "TUTO_TOUCH";
    public const string TUTO_INCAPACITOR = "TUTO_INCAPACITOR";

    /// <summary>
    /// Holds the language most recently applied by SetLanguage. It is static, so it outlives this
    /// component and is shared by every caller. It stays empty until the first call that gets past
    /// the MenuManager guard, so GetLanguage returns an empty string before then.
    /// </summary>
    private static string currentLanguage = string.Empty;

    void Start()
    {
        // Force is true so the labels are filled on every start, even when the static
        // currentLanguage already holds EN from an earlier start; without it SetLanguage would
        // return early and new labels would keep their untranslated text. Start runs after the
        // Awake of objects loaded with the scene, so MenuLanguage.singleton is normally set by
        // now.
        SetLanguage("EN", true);
    }

    /// <summary>
    /// Applies a language code and rewrites the assigned labels. With force false, a request for
    /// the code already recorded does nothing; with force true the labels are rewritten regardless.
    /// </summary>
    public static void SetLanguage(string language, bool force)
    {
        // Without a MenuManager the call returns before anything is recorded, so currentLanguage
        // keeps its old value. A later call for the same code with force false then still runs in
        // full, because the comparison below finds no match.
        if (!MenuManager.singleton)
            return;
        
        // C# string equality is ordinal and case-sensitive, so for example "en" and "EN" count as
        // different languages and the second request is not skipped.
        if (!force && currentLanguage == language)
            return;

        // The code is recorded before the switch, so from here on the skip check above treats it
        // as applied.
        currentLanguage = language;
        
        // The switch has to come before the Translate calls below so that every lookup follows the
        // new selection.
        Language.SwitchLanguage(language);

        // Either singleton may be absent, and each block below is tested on its own. Unity's bool
        // conversion treats both null and destroyed objects as false, so a singleton left over
        // from an unloaded scene is skipped as well.
        MenuLanguage menu = MenuLanguage.singleton;
        GameLanguage game = GameLanguage.singleton;

        // From MenuLanguage
        if (menu)
        {
            // Each label is tested before writing, so a field left unassigned is skipped instead
            // of being passed to Tools.SetLabelText.
            if (menu.mainMenuStartLabel) Tools.SetLabelText(menu.mainMenuStartLabel, Translate(MENU_START));
            if (menu.mainMenuQuitLabel) Tools.SetLabelText(menu.mainMenuQuitLabel, Translate(MENU_QUIT));
            if (menu.mainMenuCurrentScoreLabel) Tools.SetLabelText(menu.mainMenuCurrentScoreLabel, Translate(MENU_CURRENT_SCORE));
            if (menu.mainMenuBestScoreLabel) Tools.SetLabelText(menu.mainMenuBestScoreLabel, Translate(MENU_BEST_SCORE));
            if (menu.mainMenuGarageLabel) Tools.SetLabelText(menu.mainMenuGarageLabel, Translate(MENU_GARAGE));
            if (menu.mainMenuComingSoonLabel) Tools.SetLabelText(menu.mainMenuComingSoonLabel, Translate(MENU_COMING_SOON));
            if (menu.mainMenuGetFreeCreditsLabel) Tools.SetLabelText(menu.mainMenuGetFreeCreditsLabel, Translate(MENU_GET_FREE_CREDITS));
            if (menu.mainMenuGraphics) Tools.SetLabelText(menu.mainMenuGraphics, Translate(MENU_GRAPHICS));
            if (menu.mainMenuSound) Tools.SetLabelText(menu.mainMenuSound, Translate(MENU_SOUND));
            if (menu.mainMenuLoadingLabel) Tools.SetLabelText(menu.mainMenuLoadingLabel, Translate(MENU_LOADING));
            if (menu.warmupMenuGoLabel) Tools.SetLabelText(menu.warmupMenuGoLabel, Translate(WARMUP_GO));
            if (menu.warmupMenuStartGameLabel) Tools.SetLabelText(menu.warmupMenuStartGameLabel, Translate(WARMUP_START_GAME));
            if (menu.warmupMenuCancelLabel) Tools.SetLabelText(menu.warmupMenuCancelLabel, Translate(WARMUP_CANCEL));
            if (menu.pauseMenuBackToMainLabel) Tools.SetLabelText(menu.pauseMenuBackToMainLabel, Translate(MENU_BACK_TO_MAIN));
            if (menu.pauseMenuAbandonLabel) Tools.SetLabelText(menu.pauseMenuAbandonLabel, Translate(MENU_ABANDON));
            if (menu.pauseMenuRestartLabel) Tools.SetLabelText(menu.pauseMenuRestartLabel, Translate(MENU_RESTART));
            if (menu.pauseMenuResumeLabel) Tools.SetLabelText(menu.pauseMenuResumeLabel, Translate(MENU_RESUME));
            // The pause and end menus reuse the main menu's score keys, so editing one of those
            // translations changes all three screens.
            if (menu.pauseMenuCurrentScoreLabel) Tools.SetLabelText(menu.pauseMenuCurrentScoreLabel, Translate(MENU_CURRENT_SCORE));
            if (menu.pauseMenuBestScoreLabel) Tools.SetLabelText(menu.pauseMenuBestScoreLabel, Translate(MENU_BEST_SCORE));
            if (menu.endMenuBackToMainLabel) Tools.SetLabelText(menu.endMenuBackToMainLabel, Translate(MENU_BACK_TO_MAIN));
            if (menu.endMenuBestScoreLabel) Tools.SetLabelText(menu.endMenuBestScoreLabel, Translate(MENU_BEST_SCORE));
            if (menu.endMenuNewBestScoreLabel) Tools.SetLabelText(menu.endMenuNewBestScoreLabel, Translate(MENU_NEW_BEST_SCORE));
            if (menu.endMenuCurrentScoreLabel) Tools.SetLabelText(menu.endMenuCurrentScoreLabel, Translate(MENU_CURRENT_SCORE));
            if (menu.endMenuCreditsEarnedLabel) Tools.SetLabelText(menu.endMenuCreditsEarnedLabel, Translate(MENU_CREDITS_EARNED));
            if (menu.endMenuPlayAgainLabel) Tools.SetLabelText(menu.endMenuPlayAgainLabel, Translate(MENU_PLAY_AGAIN));
            if (menu.endMenuShieldUnlockLabel) Tools.SetLabelText(menu.endMenuShieldUnlockLabel, Translate(MENU_SHIELD_UNLOCKED));
            if (menu.endMenuMagnetUnlockLabel) Tools.SetLabelText(menu.endMenuMagnetUnlockLabel, Translate(MENU_MAGNET_UNLOCKED));
            if (menu.endMenuMegaboostUnlockLabel) Tools.SetLabelText(menu.endMenuMegaboostUnlockLabel, Translate(MENU_MEGABOOST_UNLOCKED));

            if (menu.notificationOKLabel) Tools.SetLabelText(menu.notificationOKLabel, Translate(MENU_NOTIFICATIONS_OK));
            if (menu.notificationLaterLabel) Tools.SetLabelText(menu.notificationLaterLabel, Translate(MENU_NOTIFICATIONS_LATER));
            if (menu.notificationGoToUrlLabel) Tools.SetLabelText(menu.notificationGoToUrlLabel, Translate(MENU_NOTIFICATIONS_GOTOURL));
        }
        
        // From GameLanguage
        if (game)
        {
            // The game labels follow the same pattern as the menu block. This block runs even when
            // the menu singleton is missing, and the reverse also holds.
            if (game.ingameBustedLabel) Tools.SetLabelText(game.ingameBustedLabel, Translate(DEATH_BUSTED));
            if (game.ingameExplodeLabel) Tools.SetLabelText(game.ingameExplodeLabel, Translate(DEATH_EXPLODE));
            if (game.ingameSpeedUpLabel) Tools.SetLabelText(game.ingameSpeedUpLabel, Translate(HUD_SPEEDUP));
            // The warmup equipment labels come in parallel magnet, shield and megaboost groups.
            // The magnet group uses the ON and OFF keys where the other two use ACTIVE and
            // INACTIVE. It also has no full label, while shield and megaboost each set one.
            if (game.warmupMagnetActiveLabel) Tools.SetLabelText(game.warmupMagnetActiveLabel, Translate(WARMUP_MAGNET_ON));
            if (game.warmupMagnetInactiveLabel) Tools.SetLabelText(game.warmupMagnetInactiveLabel, Translate(WARMUP_MAGNET_OFF));
            if (game.warmupMagnetNewEquipmentLabel) Tools.SetLabelText(game.warmupMagnetNewEquipmentLabel, Translate(WARMUP_MAGNET_NEW));
            if (game.warmupMagnetHelp_line1) Tools.SetLabelText(game.warmupMagnetHelp_line1, Translate(WARMUP_MAGNET_HELP_LINE1));
            if (game.warmupMagnetHelp_line2) Tools.SetLabelText(game.warmupMagnetHelp_line2, Translate(WARMUP_MAGNET_HELP_LINE2));
            if (game.warmupMagnetTitle_line1) Tools.SetLabelText(game.warmupMagnetTitle_line1, Translate(WARMUP_MAGNET_TITLE_LINE1));
            if (game.warmupMagnetTitle_line2) Tools.SetLabelText(game.warmupMagnetTitle_line2, Translate(WARMUP_MAGNET_TITLE_LINE2));
            if (game.warmupMagnetTeaseLabel) Tools.SetLabelText(game.warmupMagnetTeaseLabel, Translate(WARMUP_MAGNET_TEASE));
            if (game.warmupShieldActiveLabel) Tools.SetLabelText(game.warmupShieldActiveLabel, Translate(WARMUP_SHIELD_ACTIVE));
            if (game.warmupShieldInactiveLabel) Tools.SetLabelText(game.warmupShieldInactiveLabel, Translate(WARMUP_SHIELD_INACTIVE));
            if (game.warmupShieldFullLabel) Tools.SetLabelText(game.warmupShieldFullLabel, Translate(WARMUP_SHIELD_FULL));
            if (game.warmupShieldNewEquipmentLabel) Tools.SetLabelText(game.warmupShieldNewEquipmentLabel, Translate(WARMUP_SHIELD_NEW));
            if (game.warmupShieldHelp_line1) Tools.SetLabelText(game.warmupShieldHelp_line1, Translate(WARMUP_SHIELD_HELP_LINE1));
            if (game.warmupShieldHelp_line2) Tools.SetLabelText(game.warmupShieldHelp_line2, Translate(WARMUP_SHIELD_HELP_LINE2));
            if (game.warmupShieldTitle_line1) Tools.SetLabelText(game.warmupShieldTitle_line1, Translate(WARMUP_SHIELD_TITLE_LINE1));
            if (game.warmupShieldTitle_line2) Tools.SetLabelText(game.warmupShieldTitle_line2, Translate(WARMUP_SHIELD_TITLE_LINE2));
            if (game.warmupShieldTeaseLabel) Tools.SetLabelText(game.warmupShieldTeaseLabel, Translate(WARMUP_SHIELD_TEASE));
            if (game.warmupMegaboostActiveLabel) Tools.SetLabelText(game.warmupMegaboostActiveLabel, Translate(WARMUP_MEGABOOST_ACTIVE));
            if (game.warmupMegaboostInactiveLabel) Tools.SetLabelText(game.warmupMegaboostInactiveLabel, Translate(WARMUP_MEGABOOST_INACTIVE));
            if (game.warmupMegaboostFullLabel) Tools.SetLabelText(game.warmupMegaboostFullLabel, Translate(WARMUP_MEGABOOST_FULL));
            if (game.warmupMegaboostNewEquipmentLabel) Tools.SetLabelText(game.warmupMegaboostNewEquipmentLabel, Translate(WARMUP_MEGABOOST_NEW));
            if (game.warmupMegaboostHelp_line1) Tools.SetLabelText(game.warmupMegaboostHelp_line1, Translate(WARMUP_MEGABOOST_HELP_LINE1));
            if (game.warmupMegaboostHelp_line2) Tools.SetLabelText(game.warmupMegaboostHelp_line2, Translate(WARMUP_MEGABOOST_HELP_LINE2));
            if (game.warmupMegaboostTitle_line1) Tools.SetLabelText(game.warmupMegaboostTitle_line1, Translate(WARMUP_MEGABOOST_TITLE_LINE1));
            if (game.warmupMegaboostTitle_line2) Tools.SetLabelText(game.warmupMegaboostTitle_line2, Translate(WARMUP_MEGABOOST_TITLE_LINE2));
            if (game.warmupMegaboostTeaseLabel) Tools.SetLabelText(game.warmupMegaboostTeaseLabel, Translate(WARMUP_MEGABOOST_TEASE));
            // Each of the in-game shield and megaboost status sets gets active, charging, cooldown
            // and inactive text.
            if (game.ingameShieldActiveLabel) Tools.SetLabelText(game.ingameShieldActiveLabel, Translate(INGAME_SHIELD_ACTIVE));
            if (game.ingameShieldChargingLabel) Tools.SetLabelText(game.ingameShieldChargingLabel, Translate(INGAME_SHIELD_CHARGING));
            if (game.ingameShieldCooldownLabel) Tools.SetLabelText(game.ingameShieldCooldownLabel, Translate(INGAME_SHIELD_COOLDOWN));
            if (game.ingameShieldInactiveLabel) Tools.SetLabelText(game.ingameShieldInactiveLabel, Translate(INGAME_SHIELD_INACTIVE));
            if (game.ingameMegaboostActiveLabel) Tools.SetLabelText(game.ingameMegaboostActiveLabel, Translate(INGAME_MEGABOOST_ACTIVE));
            if (game.ingameMegaboostInactiveLabel) Tools.SetLabelText(game.ingameMegaboostInactiveLabel, Translate(INGAME_MEGABOOST_INACTIVE));
            if (game.ingameMegaboostChargingLabel) Tools.SetLabelText(game.ingameMegaboostChargingLabel, Translate(INGAME_MEGABOOST_CHARGING));
            if (game.ingameMegaboostCooldownLabel) Tools.SetLabelText(game.ingameMegaboostCooldownLabel, Translate(INGAME_MEGABOOST_COOLDOWN));
            if (game.tutorialTiltLabel) Tools.SetLabelText(game.tutorialTiltLabel, Translate(TUTO_TILT));
            if (game.tutorialTouchLabel) Tools.SetLabelText(game.tutorialTouchLabel, Translate(TUTO_TOUCH));
            if (game.tutorialIncapacitorLabel) Tools.SetLabelText(game.tutorialIncapacitorLabel, Translate(TUTO_INCAPACITOR));
        }
    }

    /// <summary>
    /// Returns the code recorded by the last SetLanguage call that passed the MenuManager guard, or
    /// an empty string if no call has.
    /// </summary>
    public static string GetLanguage()
    {
        return currentLanguage;
    }

    /// <summary>
    /// Looks up a key and post-processes the result. The marker [empty] becomes an empty string, so
    /// a translation entry can deliberately blank a label. Otherwise each two-character sequence of
    /// a backslash followed by n becomes a real line break. For example, a stored value of
    /// Best\nScore comes back as Best and Score on two lines.
    /// </summary>
    public static string Translate(string text) {
        text = Language.Get(text);
        // The comparison is exact, so a value with extra spaces or different case around [empty]
        // is returned as ordinary text.
        if(text == "[empty]")
            return string.Empty;
        else
            return text.Replace("\\n", "\n");
    }
}
