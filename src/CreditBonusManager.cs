/*
 * Spawns credit bonuses from one of three value pools and places them in the base class's distance
 * lists. When the base collision pass reaches a bonus, CollideEntity moves it into movingBonuses
 * and starts its flight toward the ship. The flying entity then calls BonusCaptured, which pays
 * its power to Store, plays the credit sound and starts a pick effect. Reset frees bonuses still
 * in flight before the base frees those in its own lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreditBonusManager : GenericEntityManager<CreditBonusEntity> {
	public static CreditBonusManager singleton;
	
	public enum CreditType {
		Credit_1,
		Credit_5,
		Credit_10
	}
	
	public CreditBonusPool bonus_1_Pool;
	public CreditBonusPool bonus_5_Pool;
	public CreditBonusPool bonus_10_Pool;

	/// <summary>
	/// Holds bonuses in flight. The base has already taken them out of its lists, so this list is
	/// where they are tracked until capture.
	/// </summary>
	private LinkedList<CreditBonusEntity> movingBonuses = new LinkedList<CreditBonusEntity>();
	
	void Awake() {
		if(singleton == null) {
			singleton = this;
		} else {
			Debug.LogError("There is already another BonusManager");
		}
	}
	
	public override void Reset () {
		
		foreach(CreditBonusEntity bonus in movingBonuses) {
			bonus.FreeBonus();
		}
		movingBonuses.Clear();
		base.Reset();
	}
	
	protected override float GetCollideRadiusForward() {
		// While the magnet is active, the magnet forward radius is used instead of the normal one.
		return GameEngine.singleton.magnetActive ? Parameters.singleton.grabRadiusForwardMagnet : Parameters.singleton.grabRadiusForward;
	}
	
	protected override float GetCollideRadiusLateral() {
		if(GameEngine.singleton.megaboostActive) {
			// The lateral test compares arc length, which is at most half the tunnel's
			// circumference. This value is large enough that any bonus inside the forward radius
			// is grabbed, whatever its angle.
			return 1000000f;
		}
		
		return GameEngine.singleton.magnetActive ? Parameters.singleton.grabRadiusLateralMagnet : Parameters.singleton.grabRadiusLateral;
	}
	
	protected override void CollideEntity(CreditBonusEntity bonus) {
		movingBonuses.AddLast(bonus);
		// Hands over the new tail node so that the bonus can later be removed from this list
		// without a search.
		bonus.GetGrabbed(movingBonuses.Last);
	}
	
	protected override void FreeEntity(CreditBonusEntity bonus) {
		bonus.FreeBonus();
	}
	
	public void CreateBonusAt(float distance, float angle, CreditType type) {
		CreditBonusPool pool;
		// A type other than Credit_10 or Credit_5 falls through to the 1-credit pool.
		if(type == CreditType.Credit_10) {
			pool = bonus_10_Pool;
		} else if(type == CreditType.Credit_5) {
			pool = bonus_5_Pool;
		} else {
			pool = bonus_1_Pool;
		}
		
		CreditBonusEntity bonus = pool.GetItem();
		bonus.Initialize(distance, angle);
		
		AddEntityToList(bonus);
	}
	
	public void BonusCaptured(LinkedListNode<CreditBonusEntity> bonusNode) {
		CreditBonusEntity entity = bonusNode.Value;
		
		movingBonuses.Remove(bonusNode);
		
		// The entity has already returned itself to its pool before calling this, but its power
		// and actualBonus position are still read here.
		Store.singleton.BonusCaptured(entity.power);
		
		AudioManager.singleton.PlayCreditSound(entity.power);
		
		CreditBonusPick pick = CreditPickPool.singleton.GetItem();
		
		pick.Initialize(entity);
	}
}
