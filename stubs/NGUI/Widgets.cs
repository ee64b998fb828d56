// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UITexture, UIPanel,
// UIAtlas, UISpriteData): each keeps the values the game sets (text, sprite name, atlas, fill, depth,
// size, colour, alpha, texture). Nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect
{
	public int depth { get; set; }
	public int width { get; set; }
	public int height { get; set; }
	public Color color { get; set; }

	/// <summary>
	/// The blank atlases hold no sprite sizes, so the widget keeps the size it has.
	/// </summary>
	public void MakePixelPerfect()
	{
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}

public class UIBasicSprite : UIWidget
{
	public float fillAmount { get; set; } = 1f;
}

public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
	public UIAtlas atlas { get; set; }
}

public class UILabel : UIWidget
{
	public string text { get; set; }
	public int maxLineCount { get; set; }
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture { get; set; }
}

public class UIPanel : UIRect
{
	public int depth { get; set; }

	/// <summary>
	/// Nothing is drawn, so there is nothing to rebuild.
	/// </summary>
	public void Refresh()
	{
	}
}

public class UISpriteData
{
	public int width;
	public int height;
}

/// <summary>
/// The atlases are blank placeholders with no sprite list: every name answers a blank entry.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	public UISpriteData GetSprite(string name)
	{
		return new UISpriteData();
	}
}
