/*
 * Pools credit bonuses, giving each new one a back-reference to this pool and the pool's power.
 */
using UnityEngine;

public class CreditBonusPool : GenericPool<CreditBonusEntity> 
{
	public int power;

	protected override void InitializeItem (CreditBonusEntity newBonus )
	{
		newBonus.bonusPool = this;
		newBonus.power = power;
	}
}
