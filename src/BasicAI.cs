/*
 * Scripted steering that always requests turbo. It checks nearby blockers, then incapacitors, then
 * the current tunnel bend, and returns on the first match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BasicAI : AbstractInput
{
    public override float GetLateral()
    {
		LinkedList<BlockerEntity> entityList = BlockerManager.singleton.GetEntityList();
		foreach(BlockerEntity blocker in entityList)
		{
	        // Scanning stops at the first entity more than 50 units past the ship; entries after
	        // it are not examined.
	        if (blocker.GetDistance() > MainShip.singleton.GetDistance() + 50f)
	        {
	            break;
	        }
            float angle = Tools.GetAngleDistance(blocker.GetAngle(), MainShip.singleton.GetAngle());
            // An angle in [0, 30) returns 1 and one in (-30, 0) returns -1; a blocker 12 degrees
            // off gives 1.
            if (angle >= 0 && angle < 30)
            {
                return 1;
            }
            if (angle < 0 && angle > -30)
            {
                return -1;
            }
        }

		LinkedList<IncapacitorEntity> list = IncapacitorManager.singleton.GetEntityList();
        foreach (IncapacitorEntity incapacitor in list)
        {
            if (incapacitor.GetDistance() > MainShip.singleton.GetDistance() + 50f)
            {
                break;
            }
            float angle = Tools.GetAngleDistance(incapacitor.GetAngle(), MainShip.singleton.GetAngle());
            if (angle >= 0 && angle < 20)
            {
                return 1;
            }
            if (angle < 0 && angle > -20)
            {
                return -1;
            }
        }


        // tournant
        VirtualTunnelSection section = TunnelManager.singleton.GetTunnelSection(MainShip.singleton.GetDistance());
        if (section.HasSpeedCurve())
        {
            // The bend angle is converted from radians to degrees. A bend of 0 with a ship angle
            // of 0 gives 90, which is above 20, so -0.5 is returned.
            float angle = Tools.ClampAngle180(90f + MainShip.singleton.GetAngle() - section.bendDirectionAngle * 180f / (float)Math.PI);
            if (angle > 20)
            {
                return -0.5f;
            }
            if (angle < -20)
            {
                return 0.5f;
            }
        }

        return 0;
    }

    public override bool GetTurboSpeed()
    {
        return true;
    }
}
