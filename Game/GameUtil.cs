using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random digit picks for the guessing game (digits 0 to 9, never repeated in one guess) and the
/// NGUI tweens the match screens play. A tween calls callbackName on callbackTarget when it ends;
/// a null target or an empty name calls nothing.
/// </summary>
public class GameUtil
{
	const int DIGIT_COUNT = 10;

	/// <summary>
	/// Three different digits drawn from remain; remain itself is left as it is.
	/// </summary>
	public static int[] SelectRandomNum(List<int> remain)
	{
		List<int> pool = new List<int>(remain);
		int[] nums = new int[Util.NUM_COUNT];
		for (int i = 0; i < nums.Length; i++)
		{
			nums[i] = SelectRandomOneNum(pool);
			pool.Remove(nums[i]);
		}
		return nums;
	}

	public static int SelectRandomOneNum(List<int> remain)
	{
		return remain[UnityEngine.Random.Range(0, remain.Count)];
	}

	/// <summary>
	/// Fills the empty (-1) slots of a guess with digits it does not hold yet and returns it.
	/// </summary>
	public static int[] MakeRandomNum(int[] nums)
	{
		List<int> remain = new List<int>();
		for (int i = 0; i < DIGIT_COUNT; i++)
		{
			if (Array.IndexOf(nums, i) < 0)
			{
				remain.Add(i);
			}
		}
		for (int i = 0; i < nums.Length; i++)
		{
			if (nums[i] == -1)
			{
				nums[i] = SelectRandomOneNum(remain);
				remain.Remove(nums[i]);
			}
		}
		return nums;
	}

	public static int[] MakeRandomNumThree()
	{
		return MakeRandomNum(new int[] { -1, -1, -1 });
	}

	public static void PlayAniScale(GameObject target, Vector3 from, Vector3 to, float duration, float delay, GameObject callbackTarget, string callbackName)
	{
		TweenScale tween = GetTween<TweenScale>(target);
		tween.from = from;
		tween.to = to;
		PlayTween(tween, duration, delay, callbackTarget, callbackName);
	}

	public static void PlayAniAlpha(GameObject target, float from, float to, float duration, float delay, GameObject callbackTarget, string callbackName)
	{
		TweenAlpha tween = GetTween<TweenAlpha>(target);
		tween.from = from;
		tween.to = to;
		PlayTween(tween, duration, delay, callbackTarget, callbackName);
	}

	public static void PlayAniWidth(GameObject target, int from, int to, float duration, float delay, GameObject callbackTarget, string callbackName)
	{
		TweenWidth tween = GetTween<TweenWidth>(target);
		tween.from = from;
		tween.to = to;
		PlayTween(tween, duration, delay, callbackTarget, callbackName);
	}

	public static void PlayAniMoveTo(GameObject target, Vector3 from, Vector3 to, float duration, float delay, GameObject callbackTarget, string callbackName)
	{
		TweenPosition tween = GetTween<TweenPosition>(target);
		tween.from = from;
		tween.to = to;
		PlayTween(tween, duration, delay, callbackTarget, callbackName);
	}

	/// <summary>
	/// Plays the frames named namePrefix... at fps, once or looping, from the first frame.
	/// </summary>
	public static void SetSpriteAnimation(GameObject target, int fps, string namePrefix, bool loop)
	{
		UISpriteAnimation ani = target.GetComponent<UISpriteAnimation>();
		if (ani == null)
		{
			ani = target.AddComponent<UISpriteAnimation>();
		}
		ani.framesPerSecond = fps;
		ani.namePrefix = namePrefix;
		ani.loop = loop;
		ani.ResetToBeginning();
	}

	/// <summary>
	/// The object's tween of that kind, added when it has none.
	/// </summary>
	private static T GetTween<T>(GameObject target) where T : UITweener
	{
		T tween = target.GetComponent<T>();
		if (tween == null)
		{
			tween = target.AddComponent<T>();
		}
		return tween;
	}

	private static void PlayTween(UITweener tween, float duration, float delay, GameObject callbackTarget, string callbackName)
	{
		tween.duration = duration;
		tween.delay = delay;
		tween.eventReceiver = callbackTarget;
		tween.callWhenFinished = callbackName;
		tween.ResetToBeginning();
		tween.PlayForward();
	}
}
