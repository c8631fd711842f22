/*
 * Moves one marker entity down the track to each multiple of kmPeriod kilometres once it comes
 * within viewDistance ahead of the ship, and labels it with that distance.
 */
using UnityEngine;

public class Milestone : Entity {
	
	public static Milestone singleton;
	
	public int kmPeriod = 5;
	
	public SpriteText[] textLabels;
	public GameObject hierarchy;
	
	public bool disableMilestone;
	
	private float nextStep;
	
	void Awake()
	{
		if(singleton != null)
		{
			Debug.LogError("There are two milestones in the scene");
		}
		singleton = this;
		
		if(disableMilestone)
		{
			gameObject.active = false;
		}
	}
	
	
	void Start () {
		SetAngle(0);
	}
	
	public void Reset()
	{
		SetDistance(0);
		// nextStep is counted in kilometres; the marker stays hidden until it is first placed.
		nextStep = kmPeriod;
		hierarchy.SetActiveRecursively(false);
	}
	
	void Update()
	{
		if(!MainShip.singleton || !Parameters.singleton)
		{
			return;
		}
		
		// For example, with kmPeriod 5, the ship at 4,900 and viewDistance 150 gives 5,050 ≥
		// 5,000, so the marker moves to 5,000, reads "5 km", and nextStep becomes 10. It is not
		// moved while it still lies at or beyond the ship's distance plus viewDistanceBack.
		if(MainShip.singleton.GetDistance() + Parameters.singleton.viewDistance >= nextStep * 1000
			&& MainShip.singleton.GetDistance() + Parameters.singleton.viewDistanceBack > GetDistance())
		{
			SetDistance(nextStep * 1000);
			foreach(SpriteText textLabel in textLabels)
			{
				Tools.SetLabelText(textLabel, nextStep + " km");
			}
			nextStep += kmPeriod;
			if(!hierarchy.active)
			{
				hierarchy.SetActiveRecursively(true);
			}
		}
	}
}
