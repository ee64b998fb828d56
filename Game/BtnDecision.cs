using UnityEngine;

/// <summary>
/// The number pad's confirm key: hands in the three picked digits, and does nothing before all
/// three are picked.
/// </summary>
public class BtnDecision : MonoBehaviour
{
	private void OnClick()
	{
		CallbackOnClick();
	}

	public void CallbackOnClick()
	{
		GameManagerSelect mgrSel = GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER).GetComponent<GameManagerSelect>();
		if (mgrSel.GetIsFull())
		{
			mgrSel.DecisionNum(false);
		}
	}
}
