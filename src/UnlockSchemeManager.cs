using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Manages the transition between the different phases of unlock scheme, including highlight purchase buttons
/// and displaying explanation screens.
/// </summary>
public class UnlockSchemeManager : MonoBehaviour
{
    /// <summary>
    /// Indicates that the promotion should not be displayed.
    /// </summary>
	public const int HIDDEN = 1;
    /// <summary>
    /// We just started displaying the promotion.
    /// </summary>
	public const int ANONYMOUS = 2;
    /// <summary>
    /// We don't show any specific message yet. Then we switch to JUST_UNLOCKED
    /// </summary>
	public const int LOCKED = 3;
    /// <summary>
    /// The item is unlocked, we display a specific message and introduction at next play session. Then we switch to NORMAL
    /// if the user has bought the item; UNBOUGHT if he hasn't
    /// </summary>
	public const int JUST_UNLOCKED = 4;
    /// <summary>
    /// UNBOUGHT. Here we are supposed to highlight the item on the purchase screen to make the user purchase it,
    /// so he feels better
    /// </summary>
	public const int UNBOUGHT = 5;
    /// <summary>
    /// Regular situation.
    /// </summary>
	public const int NORMAL = 6;

    /// <summary>
    /// Set in Awake so other scripts can use it from their own Start; a second instance logs an
    /// error but still replaces the first.
    /// </summary>
    public static UnlockSchemeManager singleton;
    private int shieldState;
    private int magnetState;
    private int megaboostState;

    /// <summary>
    /// Current state of the promotion. Stored in PlayerPrefs
    /// </summary>
    public int ShieldState
    {
        get
        {
            return shieldState;
        }
        // Every assignment writes straight to PlayerPrefs, so even the loads in Start write their
        // value back.
        set
        {
            //We just reach this state
            shieldState = value;
            PlayerPrefs.SetInt(Parameters.UNLOCK_SHIELD_STATE, shieldState);
        }
    }

    public int MagnetState
    {
        get
        {
            return magnetState;
        }
        set
        {
            magnetState = value;
            PlayerPrefs.SetInt(Parameters.UNLOCK_MAGNET_STATE, magnetState);
        }
    }

    public int MegaboostState
    {
        get
        {
            return megaboostState;
        }
        set
        {
            //We just reach this state
            megaboostState = value;
            PlayerPrefs.SetInt(Parameters.UNLOCK_MEGABOOST_STATE, megaboostState);
        }
    }


    void Awake()
    {
        if (singleton != null)
            Debug.LogError("There are two UnlockSchemeManagers in the scene");
        singleton = this;
    }

    void Start()
    {
        // Default values for a fresh install: shield starts LOCKED so it unlocks after the first
        // finished game, while magnet and megaboost start ANONYMOUS and wait their turn.
        ShieldState = PlayerPrefs.GetInt(Parameters.UNLOCK_SHIELD_STATE, LOCKED);
        MagnetState = PlayerPrefs.GetInt(Parameters.UNLOCK_MAGNET_STATE, ANONYMOUS);
        MegaboostState = PlayerPrefs.GetInt(Parameters.UNLOCK_MEGABOOST_STATE, ANONYMOUS);
    }

    /// <summary>
    /// True if the shield should be purchasable; false if not purchasable because not yet unlocked.
    /// </summary>
    public bool AllowShieldPurchase()
    {
        // Purchasable from JUST_UNLOCKED onwards; HIDDEN, ANONYMOUS and LOCKED all block the
        // purchase.
        return (ShieldState == UnlockSchemeManager.NORMAL || ShieldState == UnlockSchemeManager.JUST_UNLOCKED || ShieldState == UnlockSchemeManager.UNBOUGHT);
    }

    /// <summary>
    /// True if the magnet should be purchasable; false if not purchasable because not yet unlocked.
    /// </summary>
    public bool AllowMagnetPurchase()
    {
        return (MagnetState == UnlockSchemeManager.NORMAL || MagnetState == UnlockSchemeManager.JUST_UNLOCKED ||
            magnetState == UnlockSchemeManager.UNBOUGHT);
    }

    /// <summary>
    /// True if the megaboost should be purchasable; false if not purchasable because not yet unlocked.
    /// </summary>
    public bool AllowMegaboostPurchase()
    {
        return (MegaboostState == UnlockSchemeManager.NORMAL || MegaboostState == UnlockSchemeManager.JUST_UNLOCKED ||
            megaboostState == UnlockSchemeManager.UNBOUGHT);
    }

    // The state of the three following methods will define if we should display a flashing light on the credit shop
    /// <returns>True if the purchase button should be highlighted.</returns>
    public bool HighlightShield()
    {
        // Highlighted only between unlocking and the first game played with the item; StartGame
        // moves it to NORMAL once the item is in use.
        return (ShieldState == UnlockSchemeManager.UNBOUGHT || ShieldState == UnlockSchemeManager.JUST_UNLOCKED);
    }

    public bool HighlightMagnet()
    {
        return (MagnetState == UnlockSchemeManager.UNBOUGHT || MagnetState == UnlockSchemeManager.JUST_UNLOCKED);
    }

    public bool HighlightMegaboost()
    {
        return (MegaboostState == UnlockSchemeManager.UNBOUGHT || MegaboostState == UnlockSchemeManager.JUST_UNLOCKED);
    }

    /// <summary>
    /// Displays the message explaining what are shields and how to use them, the next time the user goes to the results
    /// screen.
    /// </summary>
    public bool ShowShieldUnlockMessage()
    {
        return ShieldState == UnlockSchemeManager.JUST_UNLOCKED;
    }

    public bool ShowMagnetUnlockMessage()
    {
        return MagnetState == UnlockSchemeManager.JUST_UNLOCKED;
    }

    public bool ShowMegaboostUnlockMessage()
    {
        return MegaboostState == UnlockSchemeManager.JUST_UNLOCKED;
    }

    /// <summary>
    /// Triggered when the game starts. Allows the promotion states to change for displaying.
    /// </summary>
	public void StartGame()
    {
        // Moves to NORMAL only when the player starts a game holding at least one shield;
        // otherwise the state stays and the shop keeps highlighting it.
        if (ShieldState == UnlockSchemeManager.JUST_UNLOCKED || ShieldState == UnlockSchemeManager.UNBOUGHT)
            if (GameEngine.singleton.nbShields != 0)
                ShieldState = UnlockSchemeManager.NORMAL;

        // The magnet is tested through magnetActive rather than a count, unlike shield and
        // megaboost.
        if (MagnetState == UnlockSchemeManager.JUST_UNLOCKED || MagnetState == UnlockSchemeManager.UNBOUGHT)
            if(GameEngine.singleton.magnetActive)
	        	MagnetState = UnlockSchemeManager.NORMAL;

        if (MegaboostState == UnlockSchemeManager.JUST_UNLOCKED || MegaboostState == UnlockSchemeManager.UNBOUGHT)
            if (GameEngine.singleton.nbMegaboosts != 0)
                MegaboostState = UnlockSchemeManager.NORMAL;
    }

    /// <summary>
    /// Calculates the new state.
    /// </summary>
    public void GameEnded()
    {
        // Runs before the unlock checks below, so an item unlocked by this same call stays
        // JUST_UNLOCKED until the next game ends.
        if (ShieldState == UnlockSchemeManager.JUST_UNLOCKED)
            ShieldState = UnlockSchemeManager.UNBOUGHT;

        if (MagnetState == UnlockSchemeManager.JUST_UNLOCKED)
            MagnetState = UnlockSchemeManager.UNBOUGHT;

        if (MegaboostState == UnlockSchemeManager.JUST_UNLOCKED)
            MegaboostState = UnlockSchemeManager.UNBOUGHT;

        // The else-if chain unlocks at most one item per finished game, in the order shield,
        // magnet, megaboost.
        if (ShieldState == UnlockSchemeManager.LOCKED)
        {
            Dictionary<string, string> shieldEvntParams = new Dictionary<string, string>();
            shieldEvntParams.Add("Total played time", PlayerPrefs.GetInt(Parameters.PLAY_TIME, 0).ToString());
            FlurryAgent.singleton.logEvent("Unlock shield", shieldEvntParams);
            ShieldState = UnlockSchemeManager.JUST_UNLOCKED;
            // Unlocking the shield also resets magnet to LOCKED and megaboost to ANONYMOUS, which
            // queues the magnet for the next step.
            MagnetState = UnlockSchemeManager.LOCKED;
            MegaboostState = UnlockSchemeManager.ANONYMOUS;
        }
        else
        if (ShieldState == UnlockSchemeManager.NORMAL && MagnetState == UnlockSchemeManager.LOCKED)
        {
            Dictionary<string, string> magnetEvntParams = new Dictionary<string, string>();
            magnetEvntParams.Add("Total played time", PlayerPrefs.GetInt(Parameters.PLAY_TIME, 0).ToString());
            FlurryAgent.singleton.logEvent("Unlock magnet", magnetEvntParams);
            MagnetState = UnlockSchemeManager.JUST_UNLOCKED;
            MegaboostState = UnlockSchemeManager.LOCKED;
        }
        else
        if (MagnetState == UnlockSchemeManager.NORMAL && MegaboostState == UnlockSchemeManager.LOCKED)
        {
            Dictionary<string, string> megaboostEvntParams = new Dictionary<string, string>();
            megaboostEvntParams.Add("Total played time", PlayerPrefs.GetInt(Parameters.PLAY_TIME, 0).ToString());
            FlurryAgent.singleton.logEvent("Unlock megaboost", megaboostEvntParams);
            MegaboostState = UnlockSchemeManager.JUST_UNLOCKED;
        }
    }
}
