/*
 * Holds the player's credit balance, writing it to PlayerPrefs under CREDITS on every change. It
 * charges or refunds the Parameters prices for the magnet, shield and megaboost. SkipWarmup
 * snapshots the balance so that GetNewCredits reports the difference since then. Update feeds the
 * balance to the menu's credit counter label each frame.
 */
using UnityEngine;

public class Store : MonoBehaviour
{
    public static Store singleton;

    public int credits = 0;
    private IntLabelUpdater creditLabelUpdater;

    public int oldCredits;

	void Awake()
	{
		if(singleton != null) Debug.LogError("There are two Stores in the scene");
		singleton = this;

        credits = PlayerPrefs.GetInt("CREDITS", 0);

        // The label updater is created only if MenuManager's Awake has already run; otherwise
        // Update skips it.
        if(MenuManager.singleton)
        creditLabelUpdater = new IntLabelUpdater(MenuManager.singleton.currentCreditsCounterLabel, credits, 0.3f, string.Empty);

        if (Application.isEditor)
        {
            if (GameObject.Find("SceneLoader") == null) // Game launched directly in the scene
            {
                Application.LoadLevel("SceneLoader");
            }
        }
	}

    public void Reset()
    {
    }

    public void SkipWarmup()
    {
        // Example: a balance of 500 here and 620 at the scoreboard makes GetNewCredits return 120.
        // Purchases after this point also count against it, so it can go negative.
        oldCredits = credits;
    }

    public int GetNewCredits()
    {
        return credits - oldCredits;
    }

    void Update()
    {
        if (creditLabelUpdater != null)
        {
            creditLabelUpdater.Update(credits);
        }
    }

    //Magnet
    public bool CanBuyMagnet()
    {
        return credits >= Parameters.singleton.priceMagnet;
    }

    public void BuyMagnet()
    {
        // A purchase is refused silently when the balance is short, while the matching Unbuy
        // refunds the price with no check.
        if (credits < Parameters.singleton.priceMagnet) return;
        AddRemoveCredits(-Parameters.singleton.priceMagnet);
        AudioManager.singleton.PlayBuyItemSound();
        FlurryAgent.singleton.logEvent("Magnet bought");
    }

    public void UnbuyMagnet()
    {           
        AddRemoveCredits(Parameters.singleton.priceMagnet);
        FlurryAgent.singleton.logEvent("Magnet unbought");
    }

    
    //Shield
    public bool CanBuyShield()
    {
        return credits >= Parameters.singleton.priceShield;
    }

    public void BuyShield()
    {
        if (credits < Parameters.singleton.priceShield) return;
        AddRemoveCredits(-Parameters.singleton.priceShield);
        AudioManager.singleton.PlayBuyItemSound();
        FlurryAgent.singleton.logEvent("Shield bought");
    }

    public void UnbuyShield()
    {
        AddRemoveCredits(Parameters.singleton.priceShield);
        FlurryAgent.singleton.logEvent("Shield unbought");
    }


    //Mega
    public bool CanBuyMegaboost()
    {
        return credits >= Parameters.singleton.priceMegaBoost;
    }

    public void BuyMegaboost()
    {
        if (credits < Parameters.singleton.priceMegaBoost) return;
        AddRemoveCredits(-Parameters.singleton.priceMegaBoost);
        AudioManager.singleton.PlayBuyItemSound();
        FlurryAgent.singleton.logEvent("Megaboost bought");
    }

    public void UnbuyMegaboost()
    {
        AddRemoveCredits(Parameters.singleton.priceMegaBoost);
        FlurryAgent.singleton.logEvent("Megaboost unbought");
    }


    //Gain(And loose) credit
    public void BonusCaptured(int power)
    {
        // The captured bonus's power is added as credits, and the counter animation is played.
        AddRemoveCredits(power);
		MenuManager.singleton.creditsCounterAnim.Play();
    }

    /// <summary>
    /// A negative amount removes credits; the new balance is saved to PlayerPrefs immediately.
    /// </summary>
    private void AddRemoveCredits(int amountAdded)
    {
        credits += amountAdded;

        PlayerPrefs.SetInt("CREDITS", credits);
    }
}
