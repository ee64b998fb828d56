// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenWidth, TweenPosition): a tween
// plays while it is enabled, stepping with Time.deltaTime. After delay and then duration seconds it
// reaches `to`, disables itself and calls onFinished and eventReceiver.callWhenFinished (with the
// tween as argument). Nothing is drawn; the values are kept.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;

	private float mTime;

	/// <summary>
	/// Sets the value at factor (0 = from, 1 = to).
	/// </summary>
	protected abstract void Sample(float factor);

	public void ResetToBeginning()
	{
		mTime = 0f;
		Sample(0f);
	}

	public void PlayForward()
	{
		ResetToBeginning();
		enabled = true;
	}

	void Update()
	{
		mTime += Time.deltaTime;
		if (mTime < delay)
		{
			return;
		}
		float factor = duration > 0f ? (mTime - delay) / duration : 1f;
		if (factor < 1f)
		{
			Sample(factor);
			return;
		}
		Sample(1f);
		enabled = false;
		EventDelegate.Execute(onFinished);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>
/// Drives the alpha of the widget or panel on its object.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null)
		{
			rect.alpha = from + (to - from) * factor;
		}
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = from + (to - from) * factor;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}
}

/// <summary>
/// Drives the width of the widget on its object.
/// </summary>
public class TweenWidth : UITweener
{
	public int from;
	public int to;

	protected override void Sample(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.width = (int)System.Math.Round(from + (to - from) * factor);
		}
	}
}
