// Stand-in for the EZ GUI UI library: UIPanel, UIBistateInteractivePanel, UIPanelManager and
// UIManager. Written from the game's call sites only; a panel is shown by activating the objects it showed.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A menu panel: the root of a tree of sprites, labels and buttons.
/// </summary>
public class UIPanel : MonoBehaviour
{
}

/// <summary>
/// A panel with two states, IN (brought in) and OUT (put away), flipped by ToggleState.
/// </summary>
public class UIBistateInteractivePanel : UIPanel
{
	public enum STATE
	{
		IN,
		OUT
	}

	public STATE state = STATE.OUT;

	public STATE State
	{
		get
		{
			return state;
		}
	}

	public void ToggleState()
	{
		state = (state == STATE.IN) ? STATE.OUT : STATE.IN;
	}
}

/// <summary>
/// Shows one panel at a time: BringIn puts away the panel shown before, hiding what it showed, and
/// shows again what the panel showed when it was put away, and what the game showed in it meanwhile;
/// what the game hid stays hidden. Dismiss puts away the current one and leaves none.
/// </summary>
public class UIPanelManager : MonoBehaviour
{
	private UIPanel currentPanel;

	public UIPanel CurrentPanel
	{
		get
		{
			return currentPanel;
		}
	}

	public void BringIn(UIPanel panel)
	{
		if (currentPanel != null && currentPanel != panel)
			PutAway(currentPanel.transform);
		currentPanel = panel;
		if (panel != null)
		{
			panel.gameObject.active = true;
			ShowAgain(panel.transform);
		}
	}

	public void Dismiss()
	{
		if (currentPanel != null)
			PutAway(currentPanel.transform);
		currentPanel = null;
	}

	private static void PutAway(Transform t)
	{
		if (t.gameObject.active)
		{
			t.gameObject.active = false;
			t.gameObject.awayWithPanel = true;
		}
		foreach (Transform child in t)
			PutAway(child);
	}

	private static void ShowAgain(Transform t)
	{
		if (t.gameObject.awayWithPanel)
			t.gameObject.active = true;
		foreach (Transform child in t)
			ShowAgain(child);
	}
}

/// <summary>
/// Takes the cameras that UI input goes through; here it only keeps them.
/// </summary>
public class UIManager : MonoBehaviour
{
	public List<Camera> uiCameras = new List<Camera>();

	public void AddCamera(Camera cam, int mask, float depth, int index)
	{
		if (index < 0 || index > uiCameras.Count)
			index = uiCameras.Count;
		uiCameras.Insert(index, cam);
	}
}
