/*
 * Holds one texture loaded from Resources under a fixed texture folder, plus two rects. The origin
 * rect is sized to the texture at construction. The current rect starts equal to it and can be
 * moved or replaced for animation.
 */
using UnityEngine;

public class UIData
{
	private Texture	img;
	private Rect	originRect;
	private Rect	currRect;
	private string	imgPath = string.Empty;
	private string	filePath = "Texture/Etc_ui/Cm/";

	public UIData(string path, Vector2 originPos)
	{
		imgPath = filePath + path;
		_MakeData(originPos);
	}

	private void _MakeData(Vector2 originPos)
	{
		if (!imgPath.Equals(string.Empty))
		{
			// If nothing loads at this path, img is null and reading img.width on the next line
			// throws.
			img = (Texture)Resources.Load(imgPath);
			originRect = new Rect(originPos.x, originPos.y, img.width, img.height);
			currRect = originRect;
		}
		else
		{
			originRect = new Rect(originPos.x, originPos.y, 0f, 0f);
			currRect = originRect;
		}
	}

	public void setCurrentPosition(Vector2 vec)
	{
		currRect.x = vec.x;
		currRect.y = vec.y;
	}

	public void setCurrentRect(Rect rect)
	{
		currRect = rect;
	}

	public Vector2 getOriginPosition()
	{
		return new Vector2(originRect.x, originRect.y);
	}

	public Vector2 getCurrentPosition()
	{
		return new Vector2(currRect.x, currRect.y);
	}

	public Rect getOriginRect()
	{
		return originRect;
	}

	public Rect getCurrentRect()
	{
		return currRect;
	}

	public string getImgPath()
	{
		return imgPath;
	}

	public Texture getImg()
	{
		if (img != null)
		{
			return img;
		}
		return null;
	}

	public void Destroy()
	{
		img = null;
	}
}
