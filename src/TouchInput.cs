/*
 * Steers from the pointer's offset from screen centre only while button 0 is held, and returns 0
 * otherwise. Turbo is on whenever any touch is present.
 */
using UnityEngine;

public class TouchInput : AbstractInput
{
    protected float sensibility = 1f;

    public TouchInput(float sensibility, bool lateralMovements)
    {
        this.sensibility = sensibility;
    }

    public override float GetLateral()
    {
		if (Input.GetMouseButton(0)) {
			return Mathf.Clamp((Input.mousePosition.x - Screen.width * 0.5f) / (Screen.width * 0.5f) * sensibility, -1f, 1f);
		}
		return 0;
    }

    public override bool GetTurboSpeed()
    {
        return Input.touchCount != 0;
    }
}
