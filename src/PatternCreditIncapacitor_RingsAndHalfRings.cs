/*
 * Adds full circles of alternating credit types before and after the rings laid by the base
 * pattern, which is shifted forward by the rolled gap.
 */
using UnityEngine;

public class PatternCreditIncapacitor_RingsAndHalfRings : PatternCreditIncapacitor_Rings 
{
	public CreditBonusManager.CreditType type2;
	public float creditsAndIncapacitorsSpaceMin;
	public float creditsAndIncapacitorsSpaceMax;
	
	float actualCreditAndIncapacitorsSpace;
	
	/// <summary>
	/// Hides the base SetParameters rather than overriding it; the base rolls its own values inside
	/// base.ApplyPattern.
	/// </summary>
	void SetParameters()
	{
		actualCreditAndIncapacitorsSpace = Randomizer.RandomFloat (creditsAndIncapacitorsSpaceMin, creditsAndIncapacitorsSpaceMax);
	}
	
	public override float ApplyPattern(float distance, float angle)
	{
		SetParameters();

		float ringsLength = base.ApplyPattern(distance + actualCreditAndIncapacitorsSpace, angle);
		
		// Read only after the base call has rolled actualSpaceAngle and actualNbRings; a 30 degree
		// step gives 12 credits per circle.
		int nbItems4Turn = (int)(360/actualSpaceAngle);
		
		for(int i = 0; i < actualNbRings; i++)
		{
			for(int nt = 0; nt < nbItems4Turn; nt++)
			{
				CreditBonusManager.CreditType type = type1;
				
				if(nt%2 == 0)
					type = type2;

				CreditBonusManager.singleton.CreateBonusAt(distance + actualRingSpace * i, angle + nt * actualSpaceAngle, type);
				
				CreditBonusManager.singleton.CreateBonusAt(distance + actualRingSpace * i + actualCreditAndIncapacitorsSpace * 2, angle + nt * actualSpaceAngle, type);
			}				
		}
		
		return ringsLength + actualCreditAndIncapacitorsSpace;
	}
}
