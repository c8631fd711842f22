/*
 * Keeps one collectible credit that sits on the tunnel wall at a distance and angle until grabbed,
 * and then flies toward the ship each frame. The manager calls GetGrabbed with this bonus's node
 * in its moving list. Update keeps that node, and once the bonus is close enough it returns itself
 * to bonusPool and passes the node to BonusCaptured. While grabbed it also moves along the tunnel
 * by the ship's per-frame distance, so its chase is measured relative to the ship.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreditBonusEntity : Entity {
	[HideInInspector]
	public CreditBonusPool bonusPool;
	[HideInInspector]
	public int power;
	
	public Transform actualBonus;
	
	public Renderer idleRenderer;
	public Renderer grabbedRenderer;
	
	[HideInInspector]
	public bool grabbed;
	private float speed;
	private float pickTime;
	private Vector3 initDirection;
	
	[HideInInspector]
	public LinkedListNode<CreditBonusEntity> node;
	
	public void Initialize(float distance, float angle) {
		SetPosition(distance, angle);
		
		grabbed = false;
		// Puts the visible child one tunnel radius out on local -Y, so the angle set on the entity
		// turns it around the tunnel wall.
		actualBonus.localPosition = new Vector3(0, -Parameters.singleton.tunnelRadius, 0);
		
		idleRenderer.enabled = true;
		grabbedRenderer.enabled = false;
	}
	
	public void Update() {
		if(!GameEngine.singleton.IsPlaying()) {
			return;
		}
		
		if(grabbed) {
			// The ship's distance gained this frame, so the grabbed bonus keeps pace with the ship
			// along the tunnel.
			IncreaseDistance(MainShip.singleton.GetDistance() - MainShip.singleton.previousDistance);
			
			if(actualBonus) {
				speed += Parameters.singleton.creditAcceleration * Time.deltaTime;
				
				Vector3 originPos = MainShip.singleton.actualShip.position;
				Vector3 dotPos = actualBonus.position;
				
				Vector3 dir = originPos - dotPos;
				
				float magn = (originPos - dotPos).magnitude;
				
				// The blend weight is min(1, bonusGrabInitInfluenceDuration × time since pick).
				// With a parameter of 2 and 0.25 s elapsed, the weight is 0.5, half the random
				// start direction and half straight homing. After 1/parameter seconds the bonus
				// homes straight in.
				Vector3 finalDir = Vector3.Lerp(initDirection, dir.normalized, Mathf.Min(1, Parameters.singleton.bonusGrabInitInfluenceDuration * (GameEngine.singleton.gameTime - pickTime)));
				
				float dirMag = speed * Time.deltaTime;
				
				// The bonus is captured when this frame's step would bring it within
				// grabAnimDistance. CreditBonusPick places its effect at that same distance from
				// the ship.
				if(magn < dirMag + Parameters.singleton.grabAnimDistance) {
					grabbed = false;
					FreeBonus();
					CreditBonusManager.singleton.BonusCaptured(node);
				} else {
					actualBonus.position += finalDir.normalized * dirMag;
				}
			}
		}
	}
	
	
	public void GetGrabbed(LinkedListNode<CreditBonusEntity> node) {
		grabbed = true;
		pickTime = GameEngine.singleton.gameTime;
		
		idleRenderer.enabled = false;
		grabbedRenderer.enabled = true;
		this.node = node;
		speed = 0;
		
		// Blends local up with a random direction whose local Y lies in 0..1, using a weight from
		// 0.5 to 1, so the bonus first pops outward before it homes in.
		initDirection = Vector3.Lerp(transform.up, transform.TransformDirection(new Vector3(Randomizer.RandomFloat(-1, 1), Randomizer.RandomFloat(0, 1), Randomizer.RandomFloat(-1, 1))), Randomizer.RandomFloat(0.5f, 1));
		
		if(GameEngine.singleton.magnetActive) {
			AudioManager.singleton.PlayMagnetPickSound();
		}
	}
	
	public void FreeBonus() {
		bonusPool.FreeItem(this);
	}
}
