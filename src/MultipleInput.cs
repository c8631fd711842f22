/*
 * Combines two input sources: their lateral values are summed and clamped, and turbo is on if
 * either source asks for it.
 */
using UnityEngine;

public class MultipleInput : AbstractInput
{
    protected AbstractInput[] inputList;

    public MultipleInput(AbstractInput input1, AbstractInput input2)
    {
        inputList = new AbstractInput[2];
        inputList[0] = input1;
        inputList[1] = input2;
    }

    public override float GetLateral()
    {
        float lateral = 0;
        foreach (AbstractInput input in inputList)
        {
            lateral += input.GetLateral();
        }
        // Opposing inputs cancel, so 1 and -1 give 0, while 1 and 1 clamp to 1.
        return Mathf.Clamp(lateral, -1f, 1f);
    }

    public override bool GetTurboSpeed()
    {
        foreach (AbstractInput input in inputList)
        {
            if (input.GetTurboSpeed())
            {
                return true;
            }
        }
        return false;
    }
}
