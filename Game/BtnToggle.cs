using UnityEngine;

/// <summary>
/// A toggle button of a row of tabs or items. A touch sends functionName with the button's index to
/// eventReceiver, or to the scene's "GM" manager when no receiver is set.
/// </summary>
public class BtnToggle : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName;

	private int mIndex;

	public void SetIndex(int index)
	{
		mIndex = index;
	}

	private void OnClick()
	{
		GameObject receiver = eventReceiver != null ? eventReceiver : GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER);
		receiver.SendMessage(functionName, mIndex, SendMessageOptions.DontRequireReceiver);
	}
}
