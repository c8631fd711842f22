/*
 * Steers by the pointer's offset from screen centre times sensitivity, clamped to [-1, 1];
 * three-quarters across at sensitivity 1 gives 0.5.
 */
using UnityEngine;

public class MouseInput : AbstractInput
{
    protected float sensibility = 1f;

    public MouseInput(float sensibility)
        : base()
    {
        this.sensibility = sensibility;
    }

    public override float GetLateral()
    {
		return Mathf.Clamp((Input.mousePosition.x - Screen.width*0.5f)/(Screen.width*0.5f)*sensibility, -1f,1f);
    }

    public override bool GetTurboSpeed()
    {
        return Input.GetMouseButton(0);
    }
}
