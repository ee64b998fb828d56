using UnityEngine;

/// <summary>
/// A row of a scroll panel (a shop item). A tap sends functionName with the row's index to the
/// scene's "GM" manager.
/// </summary>
public class UIDragPanelContentsFixed : MonoBehaviour
{
	public int index;
	public string functionName;

	private void OnClick()
	{
		GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER).SendMessage(functionName, index, SendMessageOptions.DontRequireReceiver);
	}
}
