/*
 * Reads the arrow keys for steering, with left winning when both are held. Space or Up arrow gives
 * turbo.
 */
using UnityEngine;

public class KeyboardInput : AbstractInput
{
    public KeyboardInput()
        : base()
    {
    }

    public override float GetLateral()
    {
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            return -1f;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            return 1f;
        }
        return 0;
    }

    public override bool GetTurboSpeed()
    {
        return Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.UpArrow);
    }
}
