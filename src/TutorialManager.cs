/*
 * Shows three tutorial hints one at a time during play: tilt, touch (hold turbo) and incapacitor.
 * Each frame in the InGame state it walks them in order, and each stage waits until the previous
 * ones are learned. Completion flags are read from PlayerPrefs in Start and written back there, so
 * learned stages persist between sessions. Learned stages are still shown briefly in fixed early
 * game-time windows. Once every flag is set and game time passes 5, the manager deactivates its
 * own object until Reset reactivates it.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public static TutorialManager singleton;
	
	public GameObject tutoTilt;
	public GameObject tutoTouch;
	public GameObject tutoIncapacitor;
	
	private bool tutoTiltShown = false;
	/// <summary>
	/// Timestamps use -1 to mean not started; each is set on the first frame its condition holds
	/// and then stays latched.
	/// </summary>
	private float touchStartShowing = -1;
	
	/// <summary>
	/// Per-run state cleared by Reset; the *Shown flags persist through PlayerPrefs instead.
	/// </summary>
	private bool tiltUsed = false;
	
	private bool tutoTouchShown = false;
	
	private float turboStartTime = -1;
	private bool turboUsedFor1Sec = false;
	
	private bool tutoTouchShownOnTrooper = false;
	private bool isShowingOnTrooper = false;
	
	private bool tutoIncShown = false;
	private float showingIncStartTime = -1;
	
	private bool tutoIncShownOnCollision = false;
	private float showOnCollisionStartTime = -1;	
	
	void Awake()
	{
		if(singleton != null)
		{
			Debug.LogError("There are two TutorialManagers in the scene");
		}
		
		singleton = this;

	}

	// Use this for initialization
	void Start () 
	{
		HideAll();
		tutoTiltShown = (PlayerPrefs.GetInt("TUTO_TILT_SHOWN",0) != 0);
		tutoTouchShown = (PlayerPrefs.GetInt("TUTO_TOUCH_SHOWN",0) != 0);
		tutoTouchShownOnTrooper = (PlayerPrefs.GetInt("TUTO_TOUCH_SHOWN_ON_TROOPER",0) != 0);
		tutoIncShown = (PlayerPrefs.GetInt("TUTO_INC_SHOWN",0) != 0);
		tutoIncShownOnCollision = (PlayerPrefs.GetInt("TUTO_INC_SHOWN_ON_COLLISION",0) != 0);
	}
	
	/// <summary>
	/// Clears per-run timers and latches but keeps the learned flags, and reactivates the object
	/// that Update may have disabled.
	/// </summary>
	public void Reset()
	{
		tiltUsed = false;
		touchStartShowing = -1;
		turboUsedFor1Sec = false;
		turboStartTime = -1;
		isShowingOnTrooper = false;
		showingIncStartTime = -1;
		showOnCollisionStartTime = -1;
		
		gameObject.SetActiveRecursively(true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(GameEngine.singleton == null)
		{
			return;
		}
		
		if(GameEngine.singleton.state != GameEngine.State.InGame)
		{
			// Outside the InGame state, every hint is hidden.
			HideAll();
			return;
		}
		
		
		ShowTiltTuto();
		ShowTouchTuto();
		ShowIncapacitorTuto();
		

		
		// The replay windows end by 4.7 s, so waiting past 5 lets them finish before the manager
		// switches itself off, which also stops Update.
		if((GameEngine.singleton.gameTime > 5) && tutoTiltShown && tutoTouchShown && tutoTouchShownOnTrooper && tutoIncShown && tutoIncShownOnCollision)
		{
			HideAll();
			gameObject.SetActiveRecursively(false);
		}
	}
	
	private void HideAll()
	{
		if(tutoTilt.active)
		{
			tutoTilt.SetActiveRecursively(false);
		}
		
		if(tutoTouch.active)
		{
			tutoTouch.SetActiveRecursively(false);
		}
		
		if(tutoIncapacitor)
		{
			tutoIncapacitor.SetActiveRecursively(false);
		}
	}
	
	private void ShowTiltTuto()
	{
		if(!tutoTiltShown)
		{
			// The first-time tilt hint appears at 3 s. It counts as learned once lateral input has
			// exceeded 0.2 at any point and game time has reached 6.
			if(GameEngine.singleton.gameTime >= 3)
			{
				DisplayTilt();
				if(Mathf.Abs(AbstractInput.singleton.GetLateral()) > 0.2f)
				{
					tiltUsed = true;
				}
				if(tiltUsed && (GameEngine.singleton.gameTime >= 6))
				{
					tutoTiltShown = true;
					PlayerPrefs.SetInt("TUTO_TILT_SHOWN",1);
				}
			}
		}
		else
		{
			// Once learned, the tilt hint is replayed during the first 1.5 s if no other hint is
			// up.
			if((GameEngine.singleton.gameTime < 1.5f) && !tutoTouch.active && !tutoIncapacitor.active)
			{
				DisplayTilt();
			}
			else
			{
				HideTilt();
			}
		}
	}
	
	private void ShowTouchTuto()
	{
		// The touch hint waits for tilt to be learned and gives way to a visible incapacitor hint.
		if(!tutoTiltShown || tutoIncapacitor.active)
		{
			return;	
		}
		else
		{
			if(!tutoTouchShown)
			{
				DisplayTouch();
				if(touchStartShowing == -1)
				{
					touchStartShowing = GameEngine.singleton.gameTime;
				}
					
				// Turbo must be held continuously for over 1 s; releasing it resets turboStartTime
				// to -1.
				if(AbstractInput.singleton.GetTurboSpeed())
				{
					if(turboStartTime == -1)
					{
						turboStartTime = GameEngine.singleton.gameTime;
					}
					if((GameEngine.singleton.gameTime - turboStartTime) > 1)
					{
						turboUsedFor1Sec = true;
					}
				}
				else
				{
					turboStartTime = -1;
				}
				
				// Learned once the long hold has happened and the hint has been up at least 3 s:
				// shown at 10, with turbo held from 11.5 to 12.6, it completes at 13. The timers
				// are then reset, so the trooper stage needs a fresh hold.
				if(turboUsedFor1Sec && ((GameEngine.singleton.gameTime - touchStartShowing) >= 3))
				{
					tutoTouchShown = true;
					PlayerPrefs.SetInt("TUTO_TOUCH_SHOWN",1);
					
					turboStartTime = -1;
					touchStartShowing = -1;
					turboUsedFor1Sec = false;
				}				
			}
			else
			{
				if(!tutoTouchShownOnTrooper)
				{
					// The trooper stage starts when turbo is not held and the closest trooper's
					// distance exceeds -80. It then stays latched through isShowingOnTrooper until
					// a 1 s hold completes it.
					if(isShowingOnTrooper || ((!AbstractInput.singleton.GetTurboSpeed()) && ((TrooperManager.singleton.closestTrooper != null) && (TrooperManager.singleton.closestTrooper.GetDistanceToShip()>-80))))
					{
						DisplayTouch();
						isShowingOnTrooper = true;
						
						if(AbstractInput.singleton.GetTurboSpeed())
						{
							if(turboStartTime == -1)
							{
								turboStartTime = GameEngine.singleton.gameTime;
							}
							if((GameEngine.singleton.gameTime - turboStartTime) > 1)
							{
								turboUsedFor1Sec = true;
							}
						}
						else
						{
							turboStartTime = -1;
						}
						
						if(turboUsedFor1Sec)
						{
							tutoTouchShownOnTrooper = true;
							PlayerPrefs.SetInt("TUTO_TOUCH_SHOWN_ON_TROOPER",1);
						}				
					}
					else
					{
						// Otherwise the hint only shows in the 1.6 to 3.1 s replay window.
						if((GameEngine.singleton.gameTime > 1.6f) && GameEngine.singleton.gameTime < 3.1f && !tutoIncapacitor.active)
						{
							DisplayTouch();
						}
						else
						{
							HideTouch();
						}
					}
				}
				else
				{
					if((GameEngine.singleton.gameTime > 1.6f) && GameEngine.singleton.gameTime < 3.1f && !tutoIncapacitor.active)
					{
						DisplayTouch();
					}
					else
					{
						HideTouch();
					}
				}
			}
		}
	}
	
	private void ShowIncapacitorTuto()
	{
		// Incapacitor hints wait for tilt and touch to be learned and for the touch hint to be
		// hidden.
		if(!tutoTiltShown || !tutoTouchShown || tutoTouch.active)
		{
			return;
		}
		else
		{
			if(!tutoIncShown)
			{
				// Starts once the next incapacitor is under 100 away and latches through
				// showingIncStartTime; it is learned after more than 3 s on screen.
				if((showingIncStartTime != -1) || (IncapacitorManager.singleton.GetNextDistanceToShip() < 100))
				{
					if(showingIncStartTime == -1)
					{
						showingIncStartTime = GameEngine.singleton.gameTime;
					}
					
					DisplayIncapacitor();
					
					if((GameEngine.singleton.gameTime - showingIncStartTime) > 3)
					{
						tutoIncShown = true;
						PlayerPrefs.SetInt("TUTO_INC_SHOWN",1);
					}
				}
			}
			else
			{
				if(!tutoIncShownOnCollision)
				{
					// The collision stage triggers when the ship is incapacitated outside a
					// busting sequence and completes after more than 2 s.
					if((showOnCollisionStartTime != -1) || (MainShip.singleton.isIncapacited && !BustingSequence.singleton.isActive))
					{
						if(showOnCollisionStartTime == -1)
						{
							showOnCollisionStartTime = GameEngine.singleton.gameTime;
						}
						
						DisplayIncapacitor();
						
						if((GameEngine.singleton.gameTime - showOnCollisionStartTime) > 2)
						{
							tutoIncShownOnCollision = true;
							PlayerPrefs.SetInt("TUTO_INC_SHOWN_ON_COLLISION",1);
						}
					}
					else
					{
						// The 3.2 to 4.7 s replay window comes right after the touch window.
						if((GameEngine.singleton.gameTime > 3.2f) && GameEngine.singleton.gameTime < 4.7f)
						{
							DisplayIncapacitor();
						}
						else
						{
							HideIncapacitor();
						}
					}
				}
				else
				{
					if((GameEngine.singleton.gameTime > 3.2f) && GameEngine.singleton.gameTime < 4.7f)
					{
						DisplayIncapacitor();
					}
					else
					{
						HideIncapacitor();
					}
				}
			}
		}
	}
	
	private void DisplayTilt()
	{
		// Work only happens on activation, when the hint fades in and the other two are hidden, so
		// only one hint shows at a time; repeated calls while it is visible do nothing.
		if(!tutoTilt.active)
		{
			tutoTilt.SetActiveRecursively(true);
			Tools.FadeAlphaHierarchy(new GameObject[]{tutoTilt},0.4f,new float[]{0},1,true);
			HideTouch();
			HideIncapacitor();
		}
	}
	
	private void HideTilt()
	{
		if(tutoTilt.active)
		{
			tutoTilt.SetActiveRecursively(false);
		}
	}	
	
	private void DisplayTouch()
	{
		if(!tutoTouch.active)
		{
			tutoTouch.SetActiveRecursively(true);
			Tools.FadeAlphaHierarchy(new GameObject[]{tutoTouch},0.4f,new float[]{0},1,true);
			HideTilt();
			HideIncapacitor();
		}
	}
	
	private void HideTouch()
	{
		if(tutoTouch.active)
		{
			tutoTouch.SetActiveRecursively(false);
		}
	}	
	
	private void DisplayIncapacitor()
	{
		if(!tutoIncapacitor.active)
		{
			tutoIncapacitor.SetActiveRecursively(true);
			Tools.FadeAlphaHierarchy(new GameObject[]{tutoIncapacitor},0.4f,new float[]{0},1,true);
			HideTilt();
			HideTouch();
		}
	}
	
	private void HideIncapacitor()
	{
		if(tutoIncapacitor.active)
		{
			tutoIncapacitor.SetActiveRecursively(false);
		}
	}		
	
}
