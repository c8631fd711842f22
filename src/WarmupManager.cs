/*
 * Drives the warmup panel where the player adds or removes a magnet, shields and megaboosts before
 * a run. Each buy or unbuy handler asks GameEngine for permission, applies the change, then calls
 * RefreshWarmupButtons. That method rebuilds each item's container, status badge, button states
 * and price colour from UnlockSchemeManager, Store and GameEngine. The per-item updates raise
 * displayGetCreditsOnLack when an item is unaffordable, and the flag decides whether the extra
 * get-credits button shows. While the tap-points notice is shown, that button stays hidden until
 * Update clears the notice.
 */
using UnityEngine;

public class WarmupManager : MonoBehaviour {

	public static WarmupManager singleton;

	/// <summary>
	/// Each flag is set on the first purchase of its item and is never cleared here; once it is
	/// set, that item's new badge stays off.
	/// </summary>
	bool magnetOnceBought;
	bool shieldOnceBought;
	bool megaboostOnceBought;
	
	/// <summary>
	/// HideTapPoints acts once this time has passed, then moves the time to float.MaxValue. Because
	/// it starts at 0, the first Update during warmup runs that hide step once.
	/// </summary>
	float tapPointDissappearTime = 0;
	/// <summary>
	/// Reset at the start of each refresh and raised by any item whose price is shown in red.
	/// </summary>
	bool displayGetCreditsOnLack = false;
	
	public GameObject getCreditsButton;
	public GameObject getCreditsButtonOnLack;
	
	public GameObject tapPointsDisplayer;
	public SpriteText tapPointsLabel;
	
    public GameObject magnetContainerAnonymous;
    public GameObject magnetContainerTeased;
    public GameObject magnetContainerUnlocked;
	public UIButton magnetPlusButton;
	public UIButton magnetMinusButton;
	public SpriteText magnetCountLabel;
	public SpriteText magnetPriceLabel;
	
	public GameObject magnetStatusActive;
	public GameObject magnetStatusInactive;
	public GameObject magnetStatusNew;

    public GameObject shieldContainerUnlocked;
    public GameObject shieldContainerAnonymous;
    public GameObject shieldContainerTeased;
	public UIButton shieldPlusButton;
	public UIButton shieldMinusButton;
	public SpriteText shieldCountLabel;
	public SpriteText shieldPriceLabel;
	
	public GameObject shieldStatusActive;
	public GameObject shieldStatusMaxCharges;
	public GameObject shieldStatusInactive;
	public GameObject shieldStatusNew;
	
    public GameObject megaboostContainerUnlocked;
    public GameObject megaboostContainerAnonymous;
    public GameObject megaboostContainerTeased;
	public UIButton megaboostPlusButton;
	public UIButton megaboostMinusButton;
	public SpriteText megaboostCountLabel;
	public SpriteText megaboostPriceLabel;
	
	public GameObject megaboostStatusActive;
	public GameObject megaboostStatusMaxCharges;
	public GameObject megaboostStatusInactive;
	public GameObject megaboostStatusNew;
	
	/// <summary>
	/// A second instance logs an error but still replaces the singleton, so the newest instance
	/// wins.
	/// </summary>
	void Awake()
	{
		if(singleton != null)
		{
			Debug.LogError("There are two WarmupManagers in the scene");
		}
		singleton = this;
	}

	/// <summary>
	/// Price labels start with the grey colour tag; this step is skipped when Parameters is
	/// missing.
	/// </summary>
	void Start() {
		if (!Parameters.singleton) {
			return;
		}
		
		Tools.SetLabelText(shieldPriceLabel, "[#888]" + Parameters.singleton.priceShield + Parameters.singleton.creditSymbol);
		Tools.SetLabelText(magnetPriceLabel, "[#888]" + Parameters.singleton.priceMagnet + Parameters.singleton.creditSymbol);
		Tools.SetLabelText(megaboostPriceLabel, "[#888]" + Parameters.singleton.priceMegaBoost + Parameters.singleton.creditSymbol);
	}

	void Update() {
	
		HideTapPoints();

	}

	/// <summary>
	/// The flag is reset before the three updates so that only items that are unaffordable now
	/// raise it. The extra button stays hidden while the tap-points notice is active.
	/// </summary>
	private void RefreshWarmupButtons() {
		displayGetCreditsOnLack = false;
		
		UpdateMagnetButtons();
		UpdateMegaboostButtons();
		UpdateShieldButtons();

		getCreditsButton.SetActiveRecursively(true);
		getCreditsButtonOnLack.SetActiveRecursively(displayGetCreditsOnLack && !tapPointsDisplayer.active);
	}

	private void UpdateMagnetButtons()
	{
		// The anonymous and teased containers follow the unlock state directly. The unlocked
		// container follows AllowMagnetPurchase, and the rest of the method runs only when that is
		// true.
		magnetContainerAnonymous.SetActiveRecursively(UnlockSchemeManager.singleton.MagnetState == UnlockSchemeManager.ANONYMOUS);
		magnetContainerTeased.SetActiveRecursively(UnlockSchemeManager.singleton.MagnetState == UnlockSchemeManager.LOCKED);
		
		bool allowPurchase = UnlockSchemeManager.singleton.AllowMagnetPurchase();
		magnetContainerUnlocked.SetActiveRecursively(allowPurchase);
		
		if(allowPurchase)
		{
			bool magnetActive = GameEngine.singleton.magnetActive;
			// The new badge needs the magnet to be just unlocked or unbought, not active, and
			// never bought through this manager. Otherwise the inactive badge shows unless the
			// magnet is active.
			bool magnetNew = (UnlockSchemeManager.singleton.MagnetState == UnlockSchemeManager.JUST_UNLOCKED ||
				UnlockSchemeManager.singleton.MagnetState == UnlockSchemeManager.UNBOUGHT) &&
				GameEngine.singleton.magnetActive == false && magnetOnceBought == false;
			bool magnetInactive = !magnetNew && !magnetActive;
			
			magnetStatusNew.SetActiveRecursively(magnetNew);
			magnetStatusActive.SetActiveRecursively(magnetActive);
			magnetStatusInactive.SetActiveRecursively(magnetInactive);
			
			// The magnet is a single slot: plus needs it to be affordable and not active, and
			// minus needs it to be active.
			if(Store.singleton.CanBuyMagnet() == true && GameEngine.singleton.magnetActive == false)
			{
				magnetPlusButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
			else
			{
				magnetPlusButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			
			if(GameEngine.singleton.magnetActive == true)
			{
				magnetMinusButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
			else
			{
				magnetMinusButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			
			// Update the prices...
			if(Store.singleton.CanBuyMagnet() == true || GameEngine.singleton.magnetActive == true)
			{
				Tools.SetLabelText(magnetPriceLabel, Parameters.singleton.priceMagnet + Parameters.singleton.creditSymbol);
			}
			else
			{
				Tools.SetLabelText(magnetPriceLabel, "[#880000]" + Parameters.singleton.priceMagnet + Parameters.singleton.creditSymbol);
				displayGetCreditsOnLack = true;
			}
			
			Tools.SetLabelText(magnetCountLabel, GameEngine.singleton.magnetActive?"1":"0");
		}
	}
	
	private void UpdateShieldButtons()
	{
		shieldContainerAnonymous.SetActiveRecursively(UnlockSchemeManager.singleton.ShieldState == UnlockSchemeManager.ANONYMOUS);
		shieldContainerTeased.SetActiveRecursively(UnlockSchemeManager.singleton.ShieldState == UnlockSchemeManager.LOCKED);
		
		bool allowPurchase = UnlockSchemeManager.singleton.AllowShieldPurchase();
		shieldContainerUnlocked.SetActiveRecursively(allowPurchase);
		
		if(allowPurchase)
		{
			// Shield badges: full when the count equals maxShieldsPerGame, active when some are
			// held below the maximum, new under the unlock and never-bought rules, inactive
			// otherwise. With a maximum of 3 and 3 held, only the max-charges badge shows.
			bool shieldFull = GameEngine.singleton.nbShields == Parameters.singleton.maxShieldsPerGame;
			bool shieldActive = !shieldFull && GameEngine.singleton.nbShields != 0;
			bool shieldNew = (UnlockSchemeManager.singleton.ShieldState == UnlockSchemeManager.JUST_UNLOCKED ||
				UnlockSchemeManager.singleton.ShieldState == UnlockSchemeManager.UNBOUGHT) &&
				GameEngine.singleton.nbShields == 0 && shieldOnceBought == false;
			bool shieldInactive = !shieldActive && !shieldFull && !shieldNew;
			
			shieldStatusNew.SetActiveRecursively(shieldNew);
			shieldStatusActive.SetActiveRecursively(shieldActive);
			shieldStatusMaxCharges.SetActiveRecursively(shieldFull);
			shieldStatusInactive.SetActiveRecursively(shieldInactive);
			
			// Plus needs the shield to be affordable and the count below the maximum; minus needs
			// at least one charge held.
			if(Store.singleton.CanBuyShield() == true && GameEngine.singleton.nbShields < Parameters.singleton.maxShieldsPerGame)
			{
				shieldPlusButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
			else
			{
				shieldPlusButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			
			if(GameEngine.singleton.nbShields != 0)
			{
				shieldMinusButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
			else
			{
				shieldMinusButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			
			// Update the prices...
			if(Store.singleton.CanBuyShield() == true || GameEngine.singleton.nbShields == Parameters.singleton.maxShieldsPerGame)
			{
				Tools.SetLabelText(shieldPriceLabel, Parameters.singleton.priceShield + Parameters.singleton.creditSymbol);
			}
			else
			{
				Tools.SetLabelText(shieldPriceLabel, "[#880000]" + Parameters.singleton.priceShield + Parameters.singleton.creditSymbol);
				displayGetCreditsOnLack = true;
			}
			Tools.SetLabelText(shieldCountLabel, GameEngine.singleton.nbShields.ToString());
		}
	}

	private void UpdateMegaboostButtons()
	{
		megaboostContainerAnonymous.SetActiveRecursively(UnlockSchemeManager.singleton.MegaboostState == UnlockSchemeManager.ANONYMOUS);
		megaboostContainerTeased.SetActiveRecursively(UnlockSchemeManager.singleton.MegaboostState == UnlockSchemeManager.LOCKED);
		
		bool allowPurchase = UnlockSchemeManager.singleton.AllowMegaboostPurchase();
		megaboostContainerUnlocked.SetActiveRecursively(allowPurchase);

		if(allowPurchase)
		{
			// Follows the shield logic, using nbMegaboosts and maxMegaboostsPerGame.
			bool megaboostFull = GameEngine.singleton.nbMegaboosts == Parameters.singleton.maxMegaboostsPerGame;
			bool megaboostActive = !megaboostFull && GameEngine.singleton.nbMegaboosts != 0;
			bool megaboostNew = (UnlockSchemeManager.singleton.MegaboostState == UnlockSchemeManager.JUST_UNLOCKED ||
				UnlockSchemeManager.singleton.MegaboostState == UnlockSchemeManager.UNBOUGHT) &&
				GameEngine.singleton.nbMegaboosts == 0 && megaboostOnceBought == false;
			bool megaboostInactive = !megaboostActive && !megaboostFull && !megaboostNew;
			
			megaboostStatusNew.SetActiveRecursively(megaboostNew);
			megaboostStatusActive.SetActiveRecursively(megaboostActive);
			megaboostStatusMaxCharges.SetActiveRecursively(megaboostFull);
			megaboostStatusInactive.SetActiveRecursively(megaboostInactive);
			
			if(Store.singleton.CanBuyMegaboost() == true && GameEngine.singleton.nbMegaboosts < Parameters.singleton.maxMegaboostsPerGame)
			{
				megaboostPlusButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
			else
			{
				megaboostPlusButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			
			if(GameEngine.singleton.nbMegaboosts != 0)
			{
				megaboostMinusButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
			else
			{
				megaboostMinusButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			
			// Update the prices...
			if(Store.singleton.CanBuyMegaboost() == true || GameEngine.singleton.nbMegaboosts == Parameters.singleton.maxMegaboostsPerGame)
			{
				Tools.SetLabelText(megaboostPriceLabel, Parameters.singleton.priceMegaBoost + Parameters.singleton.creditSymbol);
			}
			else
			{
				Tools.SetLabelText(megaboostPriceLabel, "[#880000]" + Parameters.singleton.priceMegaBoost + Parameters.singleton.creditSymbol);
				displayGetCreditsOnLack = true;
			}
			Tools.SetLabelText(megaboostCountLabel, GameEngine.singleton.nbMegaboosts.ToString());
		}
	}
	
	/// <summary>
	/// Activates the panel first, then rebuilds the buttons from the current state.
	/// </summary>
	public void ShowWarmup()
	{
		gameObject.active = true;
		RefreshWarmupButtons();
	}
	
	/// <summary>
	/// Turns off every container, both credit buttons and the notice one by one, then deactivates
	/// the panel itself.
	/// </summary>
	public void HideWarmup()
	{
		magnetContainerUnlocked.SetActiveRecursively(false);
		magnetContainerTeased.SetActiveRecursively(false);
		magnetContainerAnonymous.SetActiveRecursively(false);

		shieldContainerUnlocked.SetActiveRecursively(false);
		shieldContainerTeased.SetActiveRecursively(false);
		shieldContainerAnonymous.SetActiveRecursively(false);

		megaboostContainerUnlocked.SetActiveRecursively(false);
		megaboostContainerTeased.SetActiveRecursively(false);
		megaboostContainerAnonymous.SetActiveRecursively(false);

		getCreditsButton.SetActiveRecursively(false);
		getCreditsButtonOnLack.SetActiveRecursively(false);
		
		tapPointsDisplayer.SetActiveRecursively(false);
		
		gameObject.active = false;
	}
	
	/// <summary>
	/// Does nothing when GameEngine is missing; otherwise shows the panel in warmup and hides it in
	/// any other state.
	/// </summary>
	public void RefreshWarmupState()
	{
		if (!GameEngine.singleton) {
			return;
		}
		
		if(GameEngine.singleton.state == GameEngine.State.Warmup)
		{
			ShowWarmup();
		}
		else
		{
			HideWarmup();
		}
	}
	
	/// <summary>
	/// Puts the amount in place of XXXX in the translated message and shows it for four seconds.
	/// The following refresh keeps the extra credits button hidden because the notice is now
	/// active.
	/// </summary>
	public void DisplayTapPoints(int tapPoints)
	{
		tapPointsDisplayer.SetActiveRecursively(true);
		Tools.SetLabelText(tapPointsLabel, LanguageManager.Translate("MENU_TAPPOINTS_RECEIVED").Replace("XXXX", tapPoints.ToString()));
		tapPointDissappearTime = Time.time + 4.0f;
		getCreditsButtonOnLack.SetActiveRecursively(false);
		RefreshWarmupButtons();
	}
	
	private void HideTapPoints()
	{
		// Runs only during warmup. After the deadline it hides the notice and restores the extra
		// button from the last computed flag.
		if(GameEngine.singleton.state == GameEngine.State.Warmup && Time.time > tapPointDissappearTime)
		{
			tapPointsDisplayer.SetActiveRecursively(false);
			getCreditsButtonOnLack.SetActiveRecursively(displayGetCreditsOnLack);
			tapPointDissappearTime = float.MaxValue;
		}
	}
	
	/// <summary>
	/// Every buy and unbuy handler asks GameEngine whether the change is allowed, logs the press,
	/// applies it and refreshes. A refused request is only logged as an error.
	/// </summary>
	public void BuyMagnet() 
	{
		if(GameEngine.singleton.CanBuyMagnet())
		{
			FlurryAgent.singleton.logEvent("Press BUY MAGNET");
			GameEngine.singleton.BuyMagnet();
			magnetOnceBought = true;
			RefreshWarmupButtons();
		}
		else
		{
			FlurryAgent.LogError("Trying to buy magnet while it is impossible");
		}
	}
	/// <summary>
	/// Unbuying leaves the once-bought flag set, so the new badge does not come back.
	/// </summary>
	public void UnbuyMagnet() 
	{
		if(GameEngine.singleton.CanUnbuyMagnet())
		{
			FlurryAgent.singleton.logEvent("Press UNBUY MAGNET");
			GameEngine.singleton.UnbuyMagnet();
			RefreshWarmupButtons();
		}
		else
		{
			FlurryAgent.LogError("Trying to unbuy magnet while it is impossible");
		}
	}

	public void BuyShield() 
	{
		if(GameEngine.singleton.CanBuyShield())
		{
			FlurryAgent.singleton.logEvent("Press BUY SHIELD");
			GameEngine.singleton.BuyShield();
			RefreshWarmupButtons();
			// Here the flag is set after the refresh, unlike for the magnet and megaboost, so it
			// takes effect on the next refresh.
			shieldOnceBought = true;
		}
		else
		{
			FlurryAgent.LogError("Trying to buy shield while it is impossible");
		}
	}
	public void UnbuyShield() 
	{
		if(GameEngine.singleton.CanUnbuyShield())
		{
			FlurryAgent.singleton.logEvent("Press UNBUY SHIELD");
			GameEngine.singleton.UnbuyShield();
			RefreshWarmupButtons();
		}
		else
		{
			FlurryAgent.LogError("Trying to unbuy shield while it is impossible");
		}
	}

	public void BuyMegaboost() 
	{
		if(GameEngine.singleton.CanBuyMegaboost())
		{
			FlurryAgent.singleton.logEvent("Press BUY MEGABOOST");
			GameEngine.singleton.BuyMegaboost();
			megaboostOnceBought = true;
			RefreshWarmupButtons();
		}
		else
		{
			FlurryAgent.LogError("Trying to buy megaboost while it is impossible");
		}
	}
	public void UnbuyMegaboost() 
	{
		if(GameEngine.singleton.CanUnbuyMegaboost())
		{
			FlurryAgent.singleton.logEvent("Press UNBUY MEGABOOST");
			GameEngine.singleton.UnbuyMegaboost();
			RefreshWarmupButtons();
		}
		else
		{
			FlurryAgent.LogError("Trying to unbuy megaboost while it is impossible");
		}
	}

	/// <summary>
	/// Both credit buttons open the Tapjoy offer wall and play the click sound; they differ only in
	/// the event name they log.
	/// </summary>
	public void GetCredits()
	{
		FlurryAgent.singleton.logEvent("Press GET CREDITS");
		TapjoyManager.singleton.ShowOffers();
		AudioManager.singleton.PlayMenuOnClickSound();
	}

	public void GetCreditsOnLack()
	{
		FlurryAgent.singleton.logEvent("Press GET CREDITS ON LACK");
		TapjoyManager.singleton.ShowOffers();
		AudioManager.singleton.PlayMenuOnClickSound();
	}	
}
