using UnityEngine;

/// <summary>
/// Slides a main menu panel. PlayBackAni shows the panel and slides it in to where it was built;
/// PlayGoAni slides it out and hides it when the slide ends, so the panel that is active in the
/// hierarchy is the one on screen.
/// </summary>
public class MainMenuPlayAni : MonoBehaviour
{
	// One screen width (800) in 0.3 seconds.
	private const float SLIDE_TIME = 0.3f;
	private static readonly Vector3 SLIDE_OFFSET = new Vector3(800f, 0f, 0f);

	private Vector3 mHomePos;
	private TweenPosition mTween;

	private void Awake()
	{
		mHomePos = transform.localPosition;
		mTween = gameObject.AddComponent<TweenPosition>();
		mTween.enabled = false;
		mTween.duration = SLIDE_TIME;
		mTween.eventReceiver = gameObject;
	}

	public void PlayGoAni()
	{
		Slide(mHomePos, mHomePos + SLIDE_OFFSET, "CallbackHidePanel");
	}

	public void PlayBackAni()
	{
		gameObject.SetActive(true);
		Slide(mHomePos + SLIDE_OFFSET, mHomePos, string.Empty);
	}

	private void Slide(Vector3 from, Vector3 to, string finished)
	{
		mTween.from = from;
		mTween.to = to;
		mTween.callWhenFinished = finished;
		mTween.PlayForward();
	}

	private void CallbackHidePanel()
	{
		gameObject.SetActive(false);
	}
}
