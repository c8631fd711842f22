/*
 * Steers from the device's y-axis acceleration times sensitivity, clamped and then negated. Turbo
 * is mouse button 0 or joystick button 0.
 */
using UnityEngine;

public class TiltInput : AbstractInput
{
    protected float sensibility;

    public TiltInput(float sensibility)
        : base()
    {
        this.sensibility = sensibility;
    }

    public override float GetLateral()
    {
		float accel = Input.acceleration.y*sensibility;

		return -Mathf.Clamp(accel, -1f, 1f);
    }

    public override bool GetTurboSpeed()
    {
        return Input.GetMouseButton(0) || Input.GetKey(KeyCode.JoystickButton0);
    }
}
