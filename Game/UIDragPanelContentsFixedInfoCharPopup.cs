using UnityEngine;

/// <summary>
/// A character tile of the info panel. A tap sends clickCharFunctionName with the tile's index to
/// the scene's "GM" manager; a press opens the character popup (popupOpenFunctionName) and its
/// release closes it (popupCloseFunctionName).
/// </summary>
public class UIDragPanelContentsFixedInfoCharPopup : MonoBehaviour
{
	public int index;
	public string popupOpenFunctionName;
	public string popupCloseFunctionName;
	public string clickCharFunctionName;

	private void OnClick()
	{
		GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER).SendMessage(clickCharFunctionName, index, SendMessageOptions.DontRequireReceiver);
	}

	private void OnPress(bool isPressed)
	{
		GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER).SendMessage(isPressed ? popupOpenFunctionName : popupCloseFunctionName, index, SendMessageOptions.DontRequireReceiver);
	}
}
