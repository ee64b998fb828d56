// Stand-in for NGUI's touch and event plumbing: EventDelegate (a callback, or a method named on a
// component), UIEventListener (onClick per object) and UITouch.Click, the one way a touch enters:
// the OnClick message to the object's components, then UIButton.onClick, then UIEventListener.onClick.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	private Callback mCallback;
	private MonoBehaviour mTarget;
	private string mMethodName;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>
	/// Calls the callback, or the named method of the target (public or not; any parameters get
	/// their default values). A destroyed target is not called.
	/// </summary>
	public void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
		}
		else if (mTarget != null)
		{
			MethodInfo method = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method.Invoke(mTarget, new object[method.GetParameters().Length]);
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			list[i].Execute();
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}
}

public static class UITouch
{
	/// <summary>
	/// A touch on go. It does nothing and answers false when go is not active in the hierarchy or is
	/// disabled (a UIButton or UIImageButton on it with isEnabled false, or a disabled Collider).
	/// </summary>
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return false;
		}
		foreach (Component c in go.GetComponents(typeof(Component)))
		{
			if ((c is UIButton b && !b.isEnabled) || (c is UIImageButton i && !i.isEnabled) || (c is Collider col && !col.enabled))
			{
				return false;
			}
		}
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		foreach (UIButton button in go.GetComponents(typeof(UIButton)))
		{
			EventDelegate.Execute(button.onClick);
		}
		foreach (UIEventListener listener in go.GetComponents(typeof(UIEventListener)))
		{
			if (listener.onClick != null)
			{
				listener.onClick(go);
			}
		}
		return true;
	}
}
