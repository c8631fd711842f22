/*
 * Schedules, spawns and tracks troopers. AddTrooper queues FutureTrooper records sorted by
 * distance, and Update instantiates the head record once it comes within viewDistance of the ship.
 * Each Trooper then moves itself through the pending and active lists via SetPendingTrooper and
 * SetTrooperActive, and leaves through DeleteTrooper or TrooperEscaped. Every frame the leading
 * active trooper becomes closestTrooper, which drives the section lights, the HUD warning stripes
 * and the sirens. Escapes queue a fading shake-off message. Reset clears all lists and counters.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrooperManager : MonoBehaviour
{
	public enum TrooperType
	{
		Easy,
		Medium,
		Hard
	}
	
	public static TrooperManager singleton;
	
	public Trooper trooperPrefab;
	
	public Transform[] indicatorPositions;
	
	[HideInInspector] public int troopersEscaped;
	
	private class FutureTrooper
	{
		public float distance;
		public float speedLevel;
		public TrooperType type;
		
		public FutureTrooper(float distance, float speedLevel, TrooperType type)
		{
			this.distance = distance;
			this.speedLevel = speedLevel;
			this.type = type;
		}
	}
	
	/// <summary>
	/// Kept in ascending distance by AddTrooper, so Update only has to look at the head.
	/// </summary>
	private LinkedList<FutureTrooper> futureTrooperList = new LinkedList<FutureTrooper>();
	/// <summary>
	/// Pending troopers stay in the inactive list too, until SetTrooperActive removes them from
	/// both.
	/// </summary>
	private List<Trooper> inactiveTrooperList = new List<Trooper>();
	private List<Trooper> activeTrooperList = new List<Trooper>();
	private List<Trooper> pendingTroopers = new List<Trooper>();
	[HideInInspector] public Trooper closestTrooper;
	
	private float[] indicatorProportions;
	private float escapeDisplayEndTime;
	private bool escapeMessageActive;
	/// <summary>
	/// Escape messages still to show, played one at a time by UpdateEscapeMessage.
	/// </summary>
	private int trooperEscapeMessagesToDisplay;
	
	void Awake()
	{
		if(singleton != null)
		{
			Debug.LogError("There are more than one TrooperManagers in the scene");
		}
		
		singleton = this;
	}
	
	void Start()
	{
		indicatorProportions = new float[indicatorPositions.Length];
		
		// E.g. points with segment lengths 3 and 1 give proportions 0, 0.75 and 1. The last
		// proportion is forced to 1 to absorb rounding.
		float indicatorTotalLength = 0.0f;
		for(int i=1;i<indicatorProportions.Length;i++)
		{
			indicatorTotalLength += (indicatorPositions[i].position - indicatorPositions[i-1].position).magnitude;
		}
		
		indicatorProportions[0] = 0.0f;
		for(int i=1;i<indicatorProportions.Length;i++)
		{
			indicatorProportions[i] = indicatorProportions[i-1] + (indicatorPositions[i].position - indicatorPositions[i-1].position).magnitude / indicatorTotalLength;
		}
		
		indicatorProportions[indicatorPositions.Length-1] = 1.0f;
	}
	
	public void Reset()
	{
		ClearTroopers();
		
		troopersEscaped = 0;
		trooperEscapeMessagesToDisplay = 0;
		escapeDisplayEndTime = 0.0f;
	}
	
	void Update()
	{
		if(!GameEngine.singleton.IsPlaying())
		{
			return;
		}
		
		// At most one trooper is spawned per frame.
		if(futureTrooperList.Count > 0 && futureTrooperList.First.Value.distance < MainShip.singleton.GetDistance()+Parameters.singleton.viewDistance)
		{
			FutureTrooper t = futureTrooperList.First.Value;
			futureTrooperList.RemoveFirst();
			CreateTrooper(t.distance, t.speedLevel, t.type);
		}
		
		closestTrooper = null;
		Trooper secondVisibleTrooper = null;
		
		// closestTrooper is the trooper furthest along. secondVisibleTrooper is the leader that
		// closestTrooper last replaced.
		foreach(Trooper t in activeTrooperList)
		{
			if(closestTrooper == null || t.GetDistance() > closestTrooper.GetDistance())
			{
				secondVisibleTrooper = closestTrooper;
				closestTrooper = t;
			}
		}
		
		// With no leader, the lights are switched off only when HasActiveTroopers reports none;
		// otherwise they keep their last setting.
		if(closestTrooper != null)
		{
			closestTrooper.LightenSections();
		}
		else if(!HasActiveTroopers())
		{
			SwitchOffTrooperLights();
		}
		
		if(closestTrooper != null && !GameEngine.singleton.megaboostActive)
		{
			// sin(t·8)·0.5+0.5 sweeps from 0 to 1, which pulses the stripes while the leader is
			// more than trooperWarningWidgetSprites ahead.
			if(MainShip.singleton.GetDistance() + Parameters.singleton.trooperWarningWidgetSprites < closestTrooper.GetDistance())
			{
				HUDManager.singleton.trooperDistanceStripes.SetColor(Color.Lerp(HUDManager.singleton.trooperDistanceStripesColorOn, HUDManager.singleton.trooperDistanceStripesColorOff, Mathf.Sin(Time.time*8.0f)*0.5f+0.5f)*2.0f);
			}
			else
			{
				HUDManager.singleton.trooperDistanceStripes.SetColor(HUDManager.singleton.trooperDistanceStripesColorOff*2.0f);
			}
		}
		
		UpdateEscapeMessage();
		
		
		// Sound
		
		AudioManager.singleton.SetTrooperSiren1(GameEngine.singleton.IsPlaying() ? closestTrooper : null);
		AudioManager.singleton.SetTrooperSiren2(GameEngine.singleton.IsPlaying() ? secondVisibleTrooper : null);
		AudioManager.singleton.SetTrooperEngine1(GameEngine.singleton.IsPlaying() ? closestTrooper : null);
		// The second engine prefers the first pending trooper over secondVisibleTrooper.
		AudioManager.singleton.SetTrooperEngine2(GameEngine.singleton.IsPlaying() ? (pendingTroopers.Count == 0 ? secondVisibleTrooper : pendingTroopers[0]) : null);
	}
	
	private void SwitchOffTrooperLights()
	{
		FXManager.SetTrooperLightsDistance(0.0f);
	}
	
	public void ClearTroopers()
	{
		// Pending troopers are also in the inactive list, so these two loops destroy every spawned
		// trooper. Future records are simply dropped.
		foreach(Trooper t in inactiveTrooperList)
		{
			t.DeleteTrooper();
		}
		
		foreach(Trooper t in activeTrooperList)
		{
			t.DeleteTrooper();
		}
		
		inactiveTrooperList.Clear();
		activeTrooperList.Clear();
		futureTrooperList.Clear();
		pendingTroopers.Clear();
	}
	
	public void DeleteTrooper(Trooper trooper)
	{
		// Moving troopers were already taken out of pending by SetTrooperActive, so only the other
		// branch needs to clear pending.
		if(trooper.gameObject.active && trooper.moving)
		{
			activeTrooperList.Remove(trooper);
		}
		else
		{
			inactiveTrooperList.Remove(trooper);
			
			pendingTroopers.Remove(trooper);
		}
		
		trooper.DeleteTrooper();
	}
	
	public void AddTrooper(float distance, float speedLevel, TrooperType type)
	{
		FutureTrooper trooper = new FutureTrooper(distance, speedLevel, type);
		
		
		if(futureTrooperList.Count == 0)
		{
			futureTrooperList.AddLast(trooper);
		}
		else
		{
			LinkedListNode<FutureTrooper> node = futureTrooperList.Last;
			
			// Walks back to the last record that is not further than the new one and inserts after
			// it, so ties go after existing entries. Into 10, 30, 50, a new 30 goes before 50, and
			// a new 5 goes first.
			while(node != null)
			{
				if(node.Value.distance <= distance)
				{
					break;
				}
				
				node = node.Previous;
			}
			
			if(node == null)
			{
				futureTrooperList.AddFirst(trooper);
			}
			else
			{
				futureTrooperList.AddAfter(node, trooper);
			}
		}
	}
	
	public void CreateTrooper(float distance, float speedLevel, TrooperType type)
	{
		Trooper trooper = (Trooper)Instantiate(trooperPrefab);
		trooper.name = "Trooper "+Tools.NewId();
		
		trooper.SetDistance(distance);
		trooper.speedLevel = speedLevel;
		trooper.type = type;
		
		
		inactiveTrooperList.Add(trooper);
	}
	
	public void SetPendingTrooper(Trooper trooper)
	{
		pendingTroopers.Add(trooper);
	}
	
	public void SetTrooperActive(Trooper trooper)
	{
		activeTrooperList.Add(trooper);
		
		inactiveTrooperList.Remove(trooper);
		
		pendingTroopers.Remove(trooper);
	}
	
	public bool HasActiveTroopers()
	{
		if(activeTrooperList.Count > 0 || pendingTroopers.Count > 0)
		{
			// Under megaboost with nothing active, only pending troopers that did not start under
			// megaboost count.
			if(GameEngine.singleton.megaboostActive && activeTrooperList.Count == 0)
			{
				foreach(Trooper t in pendingTroopers)
				{
					if(!t.megaboostOnAtStart)
					{
						return true;
					}
				}
				
				return false;
			}
			else
			{
				return true;
			}
		}
		else
		{
			return false;
		}
	}
	
	public Vector3 GetIndicatorPosition(float proportion)
	{
		// Finds the first point whose proportion reaches the value and interpolates from the
		// previous point. With proportions 0, 0.75 and 1, a value of 0.5 gives weight 0.67 between
		// points 0 and 1.
		proportion = Mathf.Clamp01(proportion);
		
		for(int i=1;i<indicatorProportions.Length;i++)
		{
			if(proportion <= indicatorProportions[i])
			{
				float weight = (proportion - indicatorProportions[i-1]) / (indicatorProportions[i] - indicatorProportions[i-1]);
				return indicatorPositions[i].position*weight + indicatorPositions[i-1].position*(1.0f-weight);
			}
		}
		
		FlurryAgent.LogError("Get indicator proportion : no case matches");
		
		return indicatorPositions[indicatorPositions.Length-1].position;
	}
	
	public void TrooperEscaped(Trooper trooper)
	{
		troopersEscaped++;
		TrooperManager.singleton.DeleteTrooper(trooper);
		
		// A message is queued only when the escape leaves no active troopers.
		if(activeTrooperList.Count == 0)
		{
			trooperEscapeMessagesToDisplay++;
		}
	}
	
	private void DisableEscapeMessageDeleg(EZAnimation anim)
	{
		HUDManager.singleton.trooperShakeOffLabel.active = false;
	}
	
	private void UpdateEscapeMessage()
	{
		if(escapeDisplayEndTime > GameEngine.singleton.gameTime)
		{
			// Within the last 0.2 s of the 1.5 s window, the label fades out once.
			// escapeMessageActive stops the fade from restarting on later frames.
			if(escapeMessageActive && escapeDisplayEndTime-0.2f < GameEngine.singleton.gameTime)
			{
				SpriteText t = HUDManager.singleton.trooperShakeOffLabel.GetComponent<SpriteText>();
				
				escapeMessageActive = false;
				FadeTextAlpha fan = FadeTextAlpha.Do(t, EZAnimation.ANIM_MODE.To, new Color(0f,0f,0f,0f), EZAnimation.elasticOut, 0.2f, 0f, null, DisableEscapeMessageDeleg);
				fan.Data = HUDManager.singleton.trooperShakeOffLabel;
			}
		}
		else if(trooperEscapeMessagesToDisplay > 0)
		{
			// Otherwise one queued message is shown: its alpha is reset to 0, it fades in over 0.8
			// s and it holds for a 1.5 s window, so several escapes play back to back.
			HUDManager.singleton.trooperShakeOffLabel.active = true;
			
			SpriteText t = HUDManager.singleton.trooperShakeOffLabel.GetComponent<SpriteText>();
			t.SetColor(new Color(t.color.r,t.color.g,t.color.b,0f));
			
			escapeMessageActive = true;
			FadeTextAlpha.Do(t, EZAnimation.ANIM_MODE.To, new Color(t.color.r,t.color.g,t.color.b,1f), EZAnimation.elasticIn, 0.8f, 0f, null, null);
			
			escapeDisplayEndTime = GameEngine.singleton.gameTime + 1.5f;
			trooperEscapeMessagesToDisplay--;
			
			
			// Sound
			
			AudioManager.singleton.PlayEscapedSound();
		}
	}
}
