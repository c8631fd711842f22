/*
 * Defines the lateral steering and turbo queries every control scheme implements. The shared
 * singleton starts as a stub that returns zero and false.
 */
using UnityEngine;

public abstract class AbstractInput
{
    public static AbstractInput singleton = new DummyInput();
    public abstract float GetLateral();
    public abstract bool GetTurboSpeed();

    public class DummyInput : AbstractInput
    {
        public override float GetLateral()
        {
            return 0;
        }
        public override bool GetTurboSpeed()
        {
            return false;
        }
    }
}
