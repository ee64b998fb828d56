using UnityEngine;

/// <summary>
/// A digit key of the number pad. A touch picks its digit, or takes it back when it is already
/// picked (once three are picked only the picked keys are enabled).
/// </summary>
public class BtnInputNum : MonoBehaviour
{
	private int mNum;

	public void setNum(int num)
	{
		mNum = num;
	}

	private void OnClick()
	{
		CallbackOnClick();
	}

	public void CallbackOnClick()
	{
		GameManagerSelect mgrSel = GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER).GetComponent<GameManagerSelect>();
		if (mgrSel.HasThisNum(mNum))
		{
			mgrSel.RemoveNum(mNum);
		}
		else
		{
			mgrSel.SetNum(mNum);
		}
	}
}
