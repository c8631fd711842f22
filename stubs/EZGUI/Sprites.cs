// Stand-in for the EZ GUI UI library: SpriteRoot, PackedSprite and SpriteText. Written from the
// game's call sites only; nothing is drawn, each sprite and label just keeps its colour and text.
using UnityEngine;

/// <summary>
/// A sprite: keeps its tint (color, SetColor) and the camera it faces (renderCamera).
/// </summary>
public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public Camera renderCamera;

	public void SetColor(Color c)
	{
		color = c;
	}
}

/// <summary>
/// A sprite cut from a packed atlas; here the same as any sprite.
/// </summary>
public class PackedSprite : SpriteRoot
{
}

/// <summary>
/// A text label. Visible while its own object is active and its alpha is above zero: the game
/// hides labels by deactivating them or by fading them out.
/// </summary>
public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value ?? "";
		}
	}

	public bool Visible
	{
		get
		{
			return gameObject.active && color.a > 0;
		}
	}

	public void SetColor(Color c)
	{
		color = c;
	}
}
