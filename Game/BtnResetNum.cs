using UnityEngine;

/// <summary>
/// The number pad's reset key: clears the picked digits.
/// </summary>
public class BtnResetNum : MonoBehaviour
{
	private void OnClick()
	{
		CallbackOnClick();
	}

	public void CallbackOnClick()
	{
		GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER).GetComponent<GameManagerSelect>().CallbackResetSelNum();
	}
}
