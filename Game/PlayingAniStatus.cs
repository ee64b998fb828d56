using UnityEngine;

/// <summary>
/// The run-time state of one AniSceneData while its phase plays: the object made for it, and whether
/// it has started and been removed. Removing only marks it; the caller destroys or hides the object.
/// </summary>
public class PlayingAniStatus
{
	private GameObject mAniObj;
	private bool mIsStart;
	private bool mIsRemoved;

	/// <summary>
	/// Shows a sprite, which SetAni made hidden (a dissolving one inside a hidden parent as well),
	/// and plays the clip that was added to the object when the row names one.
	/// </summary>
	public void StartAni(AniSceneData data)
	{
		mIsStart = true;
		if (data.GetAniSceneObjType() == AniSceneObjectType.SPRITE)
		{
			mAniObj.transform.parent.gameObject.SetActive(true);
			mAniObj.SetActive(true);
		}
		if (!data.GetAniClipName().Equals("null"))
		{
			mAniObj.GetComponent<Animation>().Play(Util.GetAniClipName(data.GetAniClipName()));
		}
	}

	public void SetAniObj(GameObject obj)
	{
		mAniObj = obj;
	}

	public GameObject GetAniObj()
	{
		return mAniObj;
	}

	public bool IsStart()
	{
		return mIsStart;
	}

	public bool IsRemoved()
	{
		return mIsRemoved;
	}

	public void Remove()
	{
		mIsRemoved = true;
	}
}
