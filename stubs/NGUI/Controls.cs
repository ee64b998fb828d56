// Stand-in for NGUI's controls (UIButton, UIImageButton, UIToggle, UIInput, UIScrollView,
// UIProgressBar, UIScrollBar, UIGrid): each keeps the values the game sets and reads. A toggle flips
// on its own click, as a radio in its group. Scrolling and layout are not drawn, so positions stay as
// the code sets them.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>
	/// Run by UITouch.Click after the OnClick message.
	/// </summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled { get; set; } = true;
}

public class UIImageButton : MonoBehaviour
{
	public string normalSprite;
	public string pressedSprite;
	private UISprite mTarget;

	/// <summary>
	/// The sprite the button shows. Unset, it is the UISprite on the button's own object.
	/// </summary>
	public UISprite target
	{
		get
		{
			if (mTarget == null)
			{
				mTarget = GetComponent<UISprite>();
			}
			return mTarget;
		}
		set { mTarget = value; }
	}

	public bool isEnabled { get; set; } = true;
}

/// <summary>
/// A toggle with a group number other than 0 is a radio: turning it on turns off the other active
/// toggles of that group, and its own click cannot turn it off.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public int group;
	private bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			if (value && group != 0)
			{
				foreach (UIToggle other in FindObjectsOfType(typeof(UIToggle)))
				{
					if (other != this && other.group == group)
					{
						other.mValue = false;
					}
				}
			}
		}
	}

	void OnClick()
	{
		if (enabled && !(mValue && group != 0))
		{
			value = !mValue;
		}
	}
}

public class UIInput : MonoBehaviour
{
	public string value { get; set; } = "";
	public bool isSelected { get; set; }
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// The content is not measured, so there is no position to go back to.
	/// </summary>
	public void ResetPosition()
	{
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
	}
}

public class UIProgressBar : MonoBehaviour
{
	public float value { get; set; }
}

public class UIScrollBar : UIProgressBar
{
}

/// <summary>
/// Reposition only clears the pending flag: children keep the positions the code gives them.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public bool repositionNow;
	public float cellHeight = 200f;

	public void Reposition()
	{
		repositionNow = false;
	}
}
