// Stand-in for the EZ GUI UI library: UIPanel, UIBistateInteractivePanel, UIPanelManager and
// UIManager. Written from the game's call sites only; a panel is shown by activating its tree.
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
/// Shows one panel at a time: BringIn activates the panel's tree and deactivates the tree of the
/// panel shown before; Dismiss deactivates the current one and leaves none.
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
			currentPanel.gameObject.SetActiveRecursively(false);
		currentPanel = panel;
		if (panel != null)
			panel.gameObject.SetActiveRecursively(true);
	}

	public void Dismiss()
	{
		if (currentPanel != null)
			currentPanel.gameObject.SetActiveRecursively(false);
		currentPanel = null;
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
