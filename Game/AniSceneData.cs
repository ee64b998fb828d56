using UnityEngine;

/// <summary>
/// One object row of a scene file, as AniSceneManager.SplitData parses it. Columns to getters:
/// dFactor is GetDepth (the sprite's UISprite depth), delay is GetStartTime and delay + duration
/// GetEndTime (seconds), playMode is GetLoop (1 = loop), aniName is GetSprName (the sprite's object
/// name and its key in AniDataManager), scriptName is GetAniClipName ("null" = no clip), nextStatus
/// is IsDissolve (1 = fades in over the phase before); missionType, aFactor and aniTime have no
/// reader, so they are not kept.
/// </summary>
public class AniSceneData
{
	private AniSceneNameType mSceneNameType;
	private AniSceneObjectType mAniSceneObjType;
	private Vector3 mPosition;
	private Vector3 mRotation;
	private Vector3 mScale;
	private int mDepth;
	private float mStartTime;
	private float mEndTime;
	private int mLoop;
	private ObjectType mObjType;
	private SpriteType mSprType;
	private string mSprName;
	private string mAniClipName;
	private int mDissolve;

	public AniSceneData(AniSceneNameType type, AniSceneObjectType objType, string missionType,
	                    Vector3 position, Vector3 rotation, Vector3 scale,
	                    int dFactor, float delay, float duration, int aFactor,
	                    int playMode, ObjectType objTxtType, SpriteType sprTxtType, string aniName, string scriptName, int nextStatus, float aniTime)
	{
		mSceneNameType = type;
		mAniSceneObjType = objType;
		mPosition = position;
		mRotation = rotation;
		mScale = scale;
		mDepth = dFactor;
		mStartTime = delay;
		mEndTime = delay + duration;
		mLoop = playMode;
		mObjType = objTxtType;
		mSprType = sprTxtType;
		mSprName = aniName;
		mAniClipName = scriptName;
		mDissolve = nextStatus;
	}

	public AniSceneNameType GetSceneNameType()
	{
		return mSceneNameType;
	}

	public AniSceneObjectType GetAniSceneObjType()
	{
		return mAniSceneObjType;
	}

	public Vector3 GetPosition()
	{
		return mPosition;
	}

	public Vector3 GetRotation()
	{
		return mRotation;
	}

	public Vector3 GetScale()
	{
		return mScale;
	}

	public int GetDepth()
	{
		return mDepth;
	}

	public float GetStartTime()
	{
		return mStartTime;
	}

	public float GetEndTime()
	{
		return mEndTime;
	}

	public int GetLoop()
	{
		return mLoop;
	}

	public ObjectType GetObjType()
	{
		return mObjType;
	}

	public SpriteType GetSprType()
	{
		return mSprType;
	}

	public string GetSprName()
	{
		return mSprName;
	}

	public string GetAniClipName()
	{
		return mAniClipName;
	}

	public int IsDissolve()
	{
		return mDissolve;
	}
}
