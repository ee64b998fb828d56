using UnityEngine;

/// <summary>
/// 게임 관련 등의 씬에 맞는 애니메이션을 의해 사용하는 매니저
/// </summary>
public class GameSyncManager {

	public static GameSyncManager instance;

	// AniSceneNameType으름의 씬에대한 식별 번호 저장하기 위하여 정의
	byte mAniIdx;
	byte mGamePlayAniIdx;
	byte mUserPlayNumberAniIdx;
	byte mEnemyPlayNumberAniIdx;

	protected GameSyncManager() {
		mAniIdx = 0;
		mGamePlayAniIdx = 0;
		mUserPlayNumberAniIdx = 0;
		mEnemyPlayNumberAniIdx = 0;
	}
	
	
	public static GameSyncManager GetInstance() {
		if(instance == null) {
			instance = new GameSyncManager();
		}
		return instance;
	}
	
	
	
	// AniSceneNameType으름의 씬에대한 식별 번호 저장하기 위하여 정의
	public byte AniIdx {
		get{ return mAniIdx; }
		set{ mAniIdx = value; }
	}

	public byte GamePlayAniIdx {
		get{ return mGamePlayAniIdx; }
		set{ mGamePlayAniIdx = value; }
	}

	public byte UserPlayNumberAniIdx {
		get{ return mUserPlayNumberAniIdx; }
		set{ mUserPlayNumberAniIdx = value; }
	}

	public byte EnemyPlayNumberAniIdx {
		get{ return mEnemyPlayNumberAniIdx; }
		set{ mEnemyPlayNumberAniIdx = value; }
	}



	// ------------------------- 각 함수별 ID -----------------------------

	public int GetAniSceneIdx(AniSceneNameType type) {

		return mAniIdx;
	}

}
