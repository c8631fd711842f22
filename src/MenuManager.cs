/*
 * Drives the menu layer. It shows or hides UI panels to match the game engine's state and keeps
 * the score, best-score, in-game distance and credit labels current. It also fades a full-screen
 * black overlay and plays the staggered end-of-game scoreboard animation. Every frame, Update
 * pushes the new-credit count to the scoreboard label while the engine is in ScoreBoard, pushes
 * the travelled distance while a run is active, and steps the black-screen fade. Button handlers
 * log an analytics event, forward the action to GameEngine and usually play the click sound. Store
 * and NotificationDisplayer reach this class through the static singleton, which is set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake; a second instance logs an error and then replaces the first.
	/// </summary>
	public static MenuManager singleton;
	
    public  UIManager uiManager;
    private IntLabelUpdater earnedCreditsUpdater;

	public GameObject blackScreen;
    /// <summary>
    /// Opacity the overlay is moving toward, where 1 is fully black and 0 turns its renderer off.
    /// </summary>
    private float blackScreenTargetAlpha;
    /// <summary>
    /// Starts at 1, so the overlay counts as fully black until a target is set.
    /// </summary>
    private float blackScreenCurrentAlpha = 1;
    /// <summary>
    /// Absolute Time.time by which the fade should reach its target, not a duration.
    /// </summary>
    private float blackScreenTargetTime;

    //Menus
    public  UIPanelManager panelManager;
    public  UIPanel        mainMenuPanel;
    public  UIPanel        warmupPanel;
	public  UIPanel        pausePanel;
	public  UIPanel        gameoverPanel;
    public  UIPanel        notificationPanel;
    public  UIBistateInteractivePanel morePanel;

	public SpriteText currentCreditsCounterLabel;

	public SpriteText[] bestScoreLabels;
	public SpriteText[] currentScoreLabels;

	public SpriteText newCreditsLabel;
    public  GameObject   newHighscoreMessage;
	public GameObject loadingLabel;

	public SpriteText ingameScore;
	
	public UIStateToggleBtn mainMenuMoreButton;

    public UIStateToggleBtn soundButton;
    public UIStateToggleBtn graphicsButton;
	
	public Animation creditsCounterAnim;

    //End menu animation
    public GameObject[] endMenuAnimItem;
    /// <summary>
    /// Start delays indexed in parallel with endMenuAnimItem, so this array needs at least as many
    /// entries; each delay is scaled by endMenuAnimItemDelayMultiplier.
    /// </summary>
    public float[] endMenuAnimItemDelay;
    /// <summary>
    /// When this object is in endMenuAnimItem and credits were earned, its text fades launch the
    /// credits particle flight.
    /// </summary>
    public GameObject creditsEarnedItem;
    public float endMenuAnimItemDelayMultiplier;
    public float endMenuAnimItemDuration;

    //End menu FX
    public GameObject endMenuCreditsEarned_FX;
    /// <summary>
    /// Start point of the credits particle flight; the flight is computed in this object's parent
    /// space.
    /// </summary>
    public Transform endMenuCreditsEarnedObject;

	void Awake()
	{
		if(singleton != null) Debug.LogError("Two MiniMenus in the scene");
		singleton = this;

        // In the editor, if no SceneLoader object exists, play was started directly in this scene,
        // so the SceneLoader level is loaded instead.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (GameObject.Find("SceneLoader") == null) // Game launched directly in the scene
            {
                Application.LoadLevel("SceneLoader");
            }
        }
	}
	
	void Start()
	{
		// Shows the stored best score and a current score of zero; with endOfGame false nothing is
		// saved and the highscore message is left as it is.
		UpdateScore(0, false);

        // The earned-credits counter starts at 0 and uses the credit symbol; Parameters.singleton
        // must already exist at this point.
        earnedCreditsUpdater = new IntLabelUpdater(newCreditsLabel, 0, 3.0f, Parameters.singleton.creditSymbol);
	}
	
	
	void Update()
	{
        // Only in ScoreBoard is the label fed the credits earned since the warmup was skipped.
        if (GameEngine.singleton && GameEngine.singleton.state == GameEngine.State.ScoreBoard)
        {
            earnedCreditsUpdater.Update(Store.singleton.GetNewCredits());
        }

        if (GameEngine.singleton)
        {
            if (GameEngine.singleton.state == GameEngine.State.InGame || GameEngine.singleton.state == GameEngine.State.Busting)
            {
                if(ingameScore)
				{
                    // The ship's distance is truncated to an int before it is converted for
                    // display.
                    Tools.SetLabelText(ingameScore, Tools.ConvertToKm((int)MainShip.singleton.GetDistance()));
                }
            }
        }
        
        UpdateBlackScreen();
	}
	
	/// <summary>
	/// Moves the overlay alpha toward its target so that it arrives exactly at
	/// blackScreenTargetTime. Each frame closes deltaTime divided by the time left of the remaining
	/// gap, which gives a linear fade. Example: alpha 1, target 0, 0.5 s left and a 0.1 s frame
	/// give fraction 0.2 and alpha 0.8; the next frame has 0.4 s left, giving fraction 0.25 and
	/// alpha 0.6.
	/// </summary>
	private void UpdateBlackScreen()
	{
        float prevBlackScreenCurrentAlpha = blackScreenCurrentAlpha;
        if (blackScreenTargetTime > Time.time)
        {
            float fraction = Time.deltaTime / (blackScreenTargetTime - Time.time);
            blackScreenCurrentAlpha = blackScreenCurrentAlpha * (1 - fraction) + blackScreenTargetAlpha * fraction;
        }
        else
        {
            // Past the deadline the alpha snaps to the target, and once it is there the method
            // returns early so the material is not touched every frame.
            if (blackScreenCurrentAlpha == blackScreenTargetAlpha) return;
            blackScreenCurrentAlpha = blackScreenTargetAlpha;
        }

        if (prevBlackScreenCurrentAlpha == blackScreenCurrentAlpha) return;
        // The shader's _Fade property takes the inverse of the alpha, and the renderer is switched
        // off once the overlay is fully transparent.
        blackScreen.renderer.material.SetFloat("_Fade", 1-blackScreenCurrentAlpha);
        blackScreen.renderer.enabled = (blackScreenCurrentAlpha != 0);
	}

    /// <summary>
    /// A time that has already passed makes the overlay jump straight to alpha, through the
    /// immediate UpdateBlackScreen call below.
    /// </summary>
    public void SetBlackScreenTarget(float alpha, float time)
    {
        blackScreenTargetTime = time;
        blackScreenTargetAlpha = alpha;

        UpdateBlackScreen();
    }
	
	/// <summary>
	/// Brings in the scoreboard and lets NotificationList build its unlock carousel. It then resets
	/// the earned-credits counter to 0 so it counts up again, and fades in every end-menu item
	/// after that item's own delay.
	/// </summary>
	public void LoadGameoverMenu()
	{
		panelManager.BringIn(gameoverPanel);
		NotificationList.singleton.OnGameOver();
		
		earnedCreditsUpdater.SetValue(0);

		//Zona de animaciones del scoreboard.
        for (int i = 0; i < endMenuAnimItem.Length; ++i)
        {
            GameObject obj = endMenuAnimItem[i];
            if (obj)
            {
                // Only the credits item gets a completion, and only when some credits were earned,
                // so the particle flight is skipped for a zero gain.
                EZAnimation.CompletionDelegate completion = null;
                if (obj == creditsEarnedItem && Store.singleton.GetNewCredits() != 0)
                {
                    completion = PlayCreditsFX;
                }

                SpriteRoot[] spriteRoots = obj.GetComponentsInChildren<SpriteRoot>();
                SpriteText[] spriteTexts = obj.GetComponentsInChildren<SpriteText>();

                foreach (SpriteRoot spriteRoot in spriteRoots)
                {
                    // Each sprite keeps its RGB but has its alpha zeroed before its fade starts,
                    // so every item is invisible until its delay has passed.
                    spriteRoot.SetColor(new Color(spriteRoot.color.r, spriteRoot.color.g, spriteRoot.color.b, 0.0f));
                    FadeSpriteAlpha.Do(spriteRoot, EZAnimation.ANIM_MODE.By, new Color(0, 0, 0, 0.0f), new Color(1, 0, 0, 1.0f), new EZAnimation.Interpolator(EZAnimation.elasticIn), endMenuAnimItemDuration, endMenuAnimItemDelay[i] * endMenuAnimItemDelayMultiplier, null, null);
                }

                foreach (SpriteText spriteText in spriteTexts)
                {
                    spriteText.SetColor(new Color(spriteText.color.r, spriteText.color.g, spriteText.color.b, 0.0f));
                    // The completion is handed to each SpriteText fade under the credits item and
                    // to none of the sprite fades.
                    FadeTextAlpha.Do(spriteText, EZAnimation.ANIM_MODE.By, new Color(0, 0, 0, 0.0f), new Color(1, 0, 0, 1.0f), new EZAnimation.Interpolator(EZAnimation.elasticIn), endMenuAnimItemDuration, endMenuAnimItemDelay[i] * endMenuAnimItemDelayMultiplier, null, completion);
                }
            }
        }
	}

	/// <summary>
	/// Clears leftover particles, then moves the effect from the earned-credits object to the
	/// credits counter over 1 second, after a 0.3 s delay. Particles start playing when the move
	/// starts and stop when it ends. The counter position is taken from its parent's space to world
	/// space and then into the earned object's parent space, so both ends of the move are in the
	/// same local space.
	/// </summary>
	void PlayCreditsFX(EZAnimation animation)
	{
        if (endMenuCreditsEarned_FX)
        {
            endMenuCreditsEarned_FX.GetComponent<ParticleSystem>().Clear();
            AnimatePosition.Do(endMenuCreditsEarned_FX, EZAnimation.ANIM_MODE.FromTo,
                endMenuCreditsEarnedObject.localPosition,
                endMenuCreditsEarnedObject.parent.InverseTransformPoint(currentCreditsCounterLabel.transform.parent.TransformPoint(currentCreditsCounterLabel.transform.localPosition)),
                new EZAnimation.Interpolator(EZAnimation.linear),
                1.0f, 0.3f, StartCreditsFX, StopCreditsFX);
        }
	}

	public void StartCreditsFX(EZAnimation animation)
	{
		endMenuCreditsEarned_FX.GetComponent<ParticleSystem>().Play();
	}
	
	public void StopCreditsFX(EZAnimation animation)
	{
		endMenuCreditsEarned_FX.GetComponent<ParticleSystem>().Stop();
	}

	/// <summary>
	/// Writes km-formatted text to every best-score and current-score label. Only with endOfGame is
	/// the best score saved and the highscore message toggled; otherwise the displayed best is just
	/// the larger of the stored and current scores. Example: stored 1200 and current 1500 mid-run
	/// shows 1500 without saving; at game end 1500 is written to BEST_SCORE and the message is
	/// shown, while a score of 900 would hide it.
	/// </summary>
	public void UpdateScore(int currentScore, bool endOfGame = false)
	{
        int bestScore = PlayerPrefs.GetInt("BEST_SCORE", 0);

        if (endOfGame)
        {
            if (currentScore > bestScore)
            {
                PlayerPrefs.SetInt("BEST_SCORE", currentScore);
                bestScore = currentScore;
                newHighscoreMessage.SetActiveRecursively(true);
            }
            else
            {
                newHighscoreMessage.SetActiveRecursively(false);
            }
        }
        else
        {
            bestScore = Mathf.Max(bestScore, currentScore);
        }

        string bestScoreStr = Tools.ConvertToKm(bestScore);

        foreach(SpriteText t in bestScoreLabels)
            Tools.SetLabelText(t, bestScoreStr);

        string currentScoreStr = Tools.ConvertToKm(currentScore);
        foreach (SpriteText t in currentScoreLabels)
            Tools.SetLabelText(t, currentScoreStr);

		if(ingameScore)
		{
            Tools.SetLabelText(ingameScore, currentScoreStr);
		}
    }

    public void SetSoundButtonState(bool on)
    {
        soundButton.SetToggleState(on? "On":"Off");
    }

    public void SetGraphicsButtonState(bool on)
    {
        graphicsButton.SetToggleState(on ? "On" : "Off");
    }

    public void ShowNotificationPanel(bool show)
    {
        if (show)
        {
            panelManager.BringIn(notificationPanel);
        }
        else
        {
            panelManager.BringIn(mainMenuPanel);
        }
    }

    /// <summary>
    /// Reconciles the visible panel with the engine state. When they differ it logs an error and
    /// brings in the expected panel. In any state without its own panel, such as active play, a
    /// visible panel is dismissed. It runs when the application regains focus.
    /// </summary>
    void CheckMenuState()
    {
        if (!GameEngine.singleton) return;
        switch (GameEngine.singleton.state)
        {
            case GameEngine.State.MainMenu:
                if (panelManager.CurrentPanel != mainMenuPanel)
                {
                    FlurryAgent.LogError("Main menu panel is not loaded, force loading it");
                    panelManager.BringIn(mainMenuPanel);
                }
                break;

            case GameEngine.State.Notification:
                if (panelManager.CurrentPanel != notificationPanel)
                {
                    FlurryAgent.LogError("Notification panel is not loaded, force loading it");
                    panelManager.BringIn(notificationPanel);
                }
                break;

            case GameEngine.State.Warmup:
                if (panelManager.CurrentPanel != warmupPanel)
                {
                    FlurryAgent.LogError("Warmup panel is not loaded, force loading it");
                    panelManager.BringIn(warmupPanel);
                }
                break;

            case GameEngine.State.Pause:
                if (panelManager.CurrentPanel != pausePanel)
                {
                    FlurryAgent.LogError("Pause panel is not loaded, force loading it");
                    panelManager.BringIn(pausePanel);
                }
                break;

            case GameEngine.State.ScoreBoard:
                if (panelManager.CurrentPanel != gameoverPanel)
                {
                    FlurryAgent.LogError("End menu panel is not loaded, force loading it");
                    panelManager.BringIn(gameoverPanel);
                }
                break;

            default:
                if (panelManager.CurrentPanel != null)
                {
                    FlurryAgent.LogError("Panel " + panelManager.CurrentPanel + " is active during the game, unload it");
                    panelManager.Dismiss();
                }
                break;
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Only an active InGame run is paused and given the pause panel; all other states are left
        // unchanged.
        if (GameEngine.singleton && GameEngine.singleton.state == GameEngine.State.InGame)
        {
            GameEngine.singleton.PauseGame();
            singleton.LoadPausePanel();
        }
    }

    void OnApplicationFocus(bool focus)
    {
        // Outside the editor, a focus change is forwarded as a pause event, with the focus flag
        // used as the pause value.
        if (!Application.isEditor) OnApplicationPause(focus);

        // On regaining focus the panel is re-synced, and the warmup state is refreshed if a
        // WarmupManager exists.
        if (focus)
        {
            CheckMenuState();
            if (WarmupManager.singleton)
            {
                WarmupManager.singleton.RefreshWarmupState();
            }
        }
    }

	public void LoadMainPanel()
	{
		panelManager.BringIn(mainMenuPanel);
	}
	
	public void LoadPausePanel()
	{
		panelManager.BringIn(pausePanel);
	}
	
	public void HidePausePanel()
	{
		panelManager.Dismiss();
	}
	

    public void QuitGame()
    {
        FlurryAgent.singleton.logEvent("Press QUIT GAME");
        GameEngine.singleton.QuitGame();
        AudioManager.singleton.PlayMenuOnClickSound();
    }

    public void StartGame()
    {
        FlurryAgent.singleton.logEvent("Press START");
        GameEngine.singleton.StartGame();
        AudioManager.singleton.PlayMenuOnClickSound();
    }

    public void RestartGame()
    {
        FlurryAgent.singleton.logEvent("Press RESTART");
        // Unlike PlayAgain, a restart removes the magnet before the new run starts.
        GameEngine.singleton.RemoveMagnetOnRestart();
        GameEngine.singleton.StartGame();
        AudioManager.singleton.PlayMenuOnClickSound();
    }

    public void PlayAgain()
    {
        FlurryAgent.singleton.logEvent("Press PLAY AGAIN");
        GameEngine.singleton.StartGame();
        AudioManager.singleton.PlayMenuOnClickSound();
    }

    public void AbandonGame()
    {
		FlurryAgent.singleton.logEvent("Press ABANDON");
        GameEngine.singleton.AbandonGame();
    }

    public void ResumeGame()
    {
        FlurryAgent.singleton.logEvent("Press RESUME");
		GameEngine.singleton.ResumeGame();
		AudioManager.singleton.PlayMenuOnClickSound();
    }

	public void CancelWarmup()
	{
        FlurryAgent.singleton.logEvent("Press CANCEL WARMUP");
		GameEngine.singleton.CancelWarmup();
		AudioManager.singleton.PlayMenuOnClickSound();
	}

    public void BackToMain()
    {
        FlurryAgent.singleton.logEvent("Press BACK TO MAIN");
        // Only the engine state changes here; the visible panel is not switched, unlike in
        // PauseToMainMenu.
        GameEngine.singleton.state = GameEngine.State.MainMenu;
        AudioManager.singleton.PlayMenuOnClickSound();
    }

    public void PauseToMainMenu()
    {
        FlurryAgent.singleton.logEvent("Press PAUSE TO MAIN");
        GameEngine.singleton.state = GameEngine.State.MainMenu;
        GameEngine.singleton.RemoveMagnetOnRestart();
        AudioManager.singleton.PlayMenuOnClickSound();
        LoadMainPanel();
    }

	public void SkipWarmup()
	{
        FlurryAgent.singleton.logEvent("Press GO");
		GameEngine.singleton.SkipWarmup();
		AudioManager.singleton.PlayMenuOnClickSound();
	}

    public void ActivateMegaboost()
    {
        FlurryAgent.singleton.logEvent("Press MEGABOOST");
        GameEngine.singleton.ActivateMegaboost();
    }
	
	public void LoadOFDashboard()
	{
        FlurryAgent.singleton.logEvent("Press OPEN FEINT");
		OpenFeintController.singleton.LoadOFDashboard();
		AudioManager.singleton.PlayMenuOnClickSound();
	}
	
	public void TapjoyShowOffers()
	{
        FlurryAgent.LogError("Tapjoy offers unsupported in main menu");
	}

    public void HeyzapCheckinPlay()
    {
        FlurryAgent.singleton.logEvent("Press HEYZAP PLAY");
        HeyzapManager.singleton.CheckinPlay();
        AudioManager.singleton.PlayMenuOnClickSound();
    }

    public void HeyzapCheckinEndGame()
    {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("Score", GameEngine.singleton.lastScore.ToString());
        eventParameters.Add("Highscore", GameEngine.singleton.highScore ? "true" : "false");
        FlurryAgent.singleton.logEvent("Press HEYZAP END", eventParameters);
        HeyzapManager.singleton.CheckinEndGame();
        AudioManager.singleton.PlayMenuOnClickSound();
    }

    public void OpenFacebookURL()
    {
        FlurryAgent.singleton.logEvent("Press FACEBOOK");
        Application.OpenURL("https://social.example/pages/busted-the-game");
    }

    public void OpenCloseMoreSubpanel()
    {
        // The button is set from the panel's state before the toggle, so a panel that is currently
        // out gets "fold" because it is about to come in.
        if (morePanel.State == UIBistateInteractivePanel.STATE.OUT)
        {
            FlurryAgent.singleton.logEvent("Press SHOW MORE PANEL");
            mainMenuMoreButton.SetToggleState("fold");
        }
        else
        {
            FlurryAgent.singleton.logEvent("Press HIDE MORE PANEL");
            mainMenuMoreButton.SetToggleState("unfold");
        }

        morePanel.ToggleState();

        AudioManager.singleton.PlayMenuOnClickSound();
    }

    public void ToggleSound()
    {
        AudioManager.singleton.ToggleSound();
        // The event is logged after toggling, so it names the new sound state.
        FlurryAgent.singleton.logEvent("Press TOGGLE SOUND " + (AudioManager.singleton.soundOn ? "ON" : "OFF"));
        AudioManager.singleton.PlayMenuOnClickSound();
    }

    public void ToggleHQ()
    {
        FXManager.singleton.ToggleHQ();
        // Logged after the toggle, so the event records the new graphics setting.
        FlurryAgent.singleton.logEvent("Press TOGGLE HQ " + (FXManager.graphicsHQOn ? "ON" : "OFF"));

        AudioManager.singleton.PlayMenuOnClickSound();
    }
}
