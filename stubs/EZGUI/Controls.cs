// Stand-in for the EZ GUI UI library: UIButton and UIStateToggleBtn. Written from the game's call
// sites only, plus the wiring a tap goes through (scriptWithMethodToInvoke, methodToInvoke, delay).
using UnityEngine;

/// <summary>
/// A button: a sprite with a control state; a tap invokes the wired method unless disabled.
/// </summary>
public class UIButton : SpriteRoot
{
	public enum CONTROL_STATE
	{
		NORMAL,
		DISABLED
	}

	public CONTROL_STATE controlState = CONTROL_STATE.NORMAL;

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public float delay;

	public void SetControlState(CONTROL_STATE s)
	{
		controlState = s;
	}

	/// <summary>
	/// What a finger on the button does: sends methodToInvoke to scriptWithMethodToInvoke after
	/// delay seconds, through MonoBehaviour.Invoke.
	/// </summary>
	public void Tap()
	{
		if (controlState == CONTROL_STATE.DISABLED)
			return;
		if (scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke))
			return;
		scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
	}
}

/// <summary>
/// A button showing one of several named states ("On"/"Off", "fold"/"unfold"); a tap invokes the
/// wired method as a plain button does, and the game then sets the state it wants.
/// </summary>
public class UIStateToggleBtn : UIButton
{
	public string stateName = "";

	public string StateName
	{
		get
		{
			return stateName;
		}
	}

	public void SetToggleState(string s)
	{
		stateName = s ?? "";
	}
}
