using UnityEngine;

/// <summary>
/// The common button of the menus and popups. A touch calls callback when it is set; otherwise it
/// sends functionName, with obj as its argument, to eventReceiver, or to the scene's "GM" manager
/// when no receiver is set.
/// </summary>
public class BtnCommon : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName;
	public object obj;
	public EventDelegate.Callback callback;

	private void OnClick()
	{
		ExecuteTouch();
	}

	/// <summary>
	/// Presses the button from code, as a touch would.
	/// </summary>
	public void ExecuteTouch()
	{
		if (callback != null)
		{
			callback();
			return;
		}
		GameObject receiver = eventReceiver != null ? eventReceiver : GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER);
		receiver.SendMessage(functionName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
