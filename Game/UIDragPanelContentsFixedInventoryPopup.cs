using UnityEngine;

/// <summary>
/// An item tile of the info panel's inventory. A press opens the item popup (popupOpenFunctionName
/// with the tile's index, to the scene's "GM" manager) and its release closes it
/// (popupCloseFunctionName); a tap alone sends nothing.
/// </summary>
public class UIDragPanelContentsFixedInventoryPopup : MonoBehaviour
{
	public int index;
	public string popupOpenFunctionName;
	public string popupCloseFunctionName;

	private void OnPress(bool isPressed)
	{
		GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER).SendMessage(isPressed ? popupOpenFunctionName : popupCloseFunctionName, index, SendMessageOptions.DontRequireReceiver);
	}
}
