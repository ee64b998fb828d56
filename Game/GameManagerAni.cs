/*
 * Plays scripted cut-in animations for a baseball match: game start, side change, in-match play
 * and per-batter results. Each sequence is a list of phases, and each phase is a list of
 * AniSceneData entries. A public Callback entry point fills aniPhaseList and calls GotoNextPhase.
 * That steps currentPhase and starts a coroutine that builds one object per entry and starts and
 * removes each one by its start and end times. The coroutine then moves on, either early when the
 * next phase dissolves in or once every entry is removed. A result sequence can contain a reach
 * phase, which hands control to the card callbacks until CallbackFinishCardAni resumes the chain;
 * after the last phase Init resets everything and the match manager continues.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManagerAni : MonoBehaviour {
	/// <summary>
	/// Sprites whose end time passes during the reach phase are kept here instead of being
	/// destroyed; CallbackFinishCardAni destroys them, and Init replaces the list.
	/// </summary>
	private List<GameObject> objReachSprsList;
	public GameObject mPanel;

	private GameObject objMainCam;
	private GameObject objReachCardParent;
	private GameObject mLensFlare;
	private GameObject objReachCharParent;
	private GameObject objReachBatChar;
	private GameObject objReachPitcherChar;
	private GameObject objReachEffectWhite;
	
	private Transform tranAniCam;
	private Transform tranAniPanel;
	private Transform transEffectRainbow_01;
	private Transform transEffectRainbow_02;

	private GameObject objParticle;

	private GameManagerMaster mgrMas;

	/// <summary>
	/// Index 0 is the begin clip, 1 the repeat clip and 2 the set clip, matching the names
	/// LoadCardAniClip registers them under.
	/// </summary>
	private string[] cardAniClipNames = {"Reach_Card_Begin_01",  "Reach_Card_Repeat_01",  "Reach_Card_Set_01" };
	/// <summary>
	/// Faces picked at random for all nine cards by InitCardImage.
	/// </summary>
	private string[] cardNames = {      "img_3hrcard_05"        , "img_3hrcard_06",    "img_3hrcard_07",   "img_3hrcard_08" };
	/// <summary>
	/// Faces for the three top-row cards chosen by RandomChangeReachCard; the last entry is the
	/// face that SetReachCardEffect and the card effect coroutines compare against.
	/// </summary>
	private string[] cardAniFinishNames={"img_3hrcard_02"       , "img_3hrcard_03",    "img_3hrcard_04",   "img_3hrcard_01" };

	/// <summary>
	/// The outer index is the phase number held in currentPhase. aniStatusCurrentList runs parallel
	/// to the current phase's entries by index. aniStatusBeforeList keeps the previous phase's
	/// statuses during a dissolve so CallBackRemoveBeforeSpr can reach them by the same index.
	/// </summary>
	private List<List<AniSceneData>> aniPhaseList;
	private List<PlayingAniStatus> aniStatusCurrentList;
	private List<PlayingAniStatus> aniStatusBeforeList;

	private UISprite[] cardSprs;

	/// <summary>
	/// Starts at -1 so the first GotoNextPhase, which increments before reading, plays phase 0.
	/// </summary>
	private int currentPhase;
	/// <summary>
	/// Stays -1 unless a result sequence has a reach animation; then it is the phase index of
	/// SCENE_PRE_BAT.
	/// </summary>
	private int reachAniPhase;

	private bool isResultAni;
	/// <summary>
	/// Lets only the first dissolving sprite of a phase get the fade-finished callback; SubInit
	/// clears it at every phase change.
	/// </summary>
	private bool hasRemovedBeforeSpr;
	private bool hasThreeHomerunScene;

	private AudioSource audioReachCard;

	/// <summary>
	/// The hierarchy paths below must exist, because Find returning null makes the following
	/// .gameObject or GetComponent throw. Init comes last since it uses the references gathered
	/// here.
	/// </summary>
	void Awake() {
		objParticle   = GameObject.FindGameObjectWithTag("ParticleCamera").transform.Find("pre_particle_fireworks").gameObject;

		mgrMas   = gameObject.GetComponent<GameManagerMaster>();
		
		cardSprs = new UISprite[9];

		objMainCam   = GameObject.FindGameObjectWithTag("MainCamera");
		tranAniCam   = GameObject.FindGameObjectWithTag("AnimationCamera").transform;

		objReachCardParent = mPanel.transform.Find("obj_card_ani").gameObject;
		tranAniPanel       = mPanel.transform.Find("Panel_EffAni");

		cardSprs[0] = objReachCardParent.transform.Find("up/spr_up_card_1").GetComponent<UISprite>();
		cardSprs[1] = objReachCardParent.transform.Find("up/spr_up_card_2").GetComponent<UISprite>();
		cardSprs[2] = objReachCardParent.transform.Find("up/spr_up_card_3").GetComponent<UISprite>();
		cardSprs[3] = objReachCardParent.transform.Find("center/spr_center_card_1").GetComponent<UISprite>();
		cardSprs[4] = objReachCardParent.transform.Find("center/spr_center_card_2").GetComponent<UISprite>();
		cardSprs[5] = objReachCardParent.transform.Find("center/spr_center_card_3").GetComponent<UISprite>();
		cardSprs[6] = objReachCardParent.transform.Find("down/spr_down_card_1").GetComponent<UISprite>();
		cardSprs[7] = objReachCardParent.transform.Find("down/spr_down_card_2").GetComponent<UISprite>();
		cardSprs[8] = objReachCardParent.transform.Find("down/spr_down_card_3").GetComponent<UISprite>();
		
		transEffectRainbow_01 = mPanel.transform.Find("obj_effect_rainbow_01/spr_effect_rainbow_01");
		transEffectRainbow_02 = mPanel.transform.Find("obj_effect_rainbow_02/spr_effect_rainbow_02");

		objReachCharParent = mPanel.transform.Find("obj_reach_char").gameObject;
		objReachBatChar = objReachCharParent.transform.Find("spr_bat_char").gameObject;
		objReachPitcherChar = objReachCharParent.transform.Find("spr_pitcher_char").gameObject;
		objReachEffectWhite = objReachCharParent.transform.Find("spr_effect_white").gameObject;

		Init();
	}
	
	// Use this for initialization
	void Start () {
		// Runs after Awake has found objReachCardParent, which must exist before clips can be
		// attached to it.
		LoadCardAniClip();
	}
	
	/// <summary>
	/// Returns the manager to idle. It runs from Awake, after a sequence's last phase and from
	/// FinishAni, and it leaves currentPhase and reachAniPhase at -1 and isResultAni false, which
	/// the next Callback entry point relies on.
	/// </summary>
	public void Init() {
		mPanel.SetActive(false);
		objReachCharParent.SetActive(false);
		objReachCardParent.SetActive(false);

		isResultAni             = false;
		hasThreeHomerunScene    = false;
		objReachSprsList        = new List<GameObject>();
		reachAniPhase           = -1;
		currentPhase            = -1;
		aniPhaseList            = new List<List<AniSceneData>>();
		aniStatusCurrentList    = new List<PlayingAniStatus>();
		aniStatusBeforeList     = new List<PlayingAniStatus>();

		SubInit();
		InitCardImage();
		InitCamAnimation();
		// This also stops any running phase coroutine, the firework spawner and the card-effect
		// timers.
		StopAllCoroutines();
		// PlayEffectRainbow, which deletes the looping card sound, is stopped with the rest.
		Util.DeleteSound(audioReachCard);

		// The Destroy calls here remove every generated sprite and firework, since SetSprite and
		// ShowFireworkEffect parent them under these two transforms.
		RemoveAllSprites();
	}

	/// <summary>
	/// Strips every clip from the main camera's Animation, so each sequence starts with a camera
	/// that has no clip left over from the last one.
	/// </summary>
	private void InitCamAnimation() {
		if( objMainCam.GetComponent<Animation>() != null ) {
			Animation cameraAni = objMainCam.GetComponent<Animation>();
			// The names are taken first: removing a clip while its states are enumerated skips the
			// next one.
			List<string> clipNames = new List<string>();
			foreach ( AnimationState state in cameraAni ) {
				clipNames.Add(state.name);
			}
			foreach ( string clipName in clipNames ) {
				cameraAni.RemoveClip(clipName);
			}
			// Clearing the default clip also keeps a later Play() with no name from replaying an
			// old clip.
			cameraAni.clip = null;
		}
	}
	
	/// <summary>
	/// Resets only the per-phase dissolve flag; it is called at every phase change and from
	/// CallbackFinishCardAni.
	/// </summary>
	private void SubInit(){
		hasRemovedBeforeSpr = false;
	}

	//3HRカードアニメーションクリップをロード
	private void LoadCardAniClip() {
		// The three clips are added under their own names so Play(cardAniClipNames[n]) finds them.
		if( objReachCardParent.GetComponent<Animation>() == null ) {
			objReachCardParent.AddComponent<Animation>();
		}
		for( int i = 0; i < 3; i++ ) {
			AnimationClip clip = Resources.Load(Util.MakeLoadAniClipReachCardPath(cardAniClipNames[i]))as AnimationClip;
			objReachCardParent.GetComponent<Animation>().AddClip(clip, cardAniClipNames[i]);
		}
		// With this off, activating the card parent does not start a clip by itself; the callbacks
		// choose which clip plays.
		objReachCardParent.GetComponent<Animation>().playAutomatically = false;
	}

	//シーン中のオブジェクトアニメーションクリップを再生
	private void PlayAniClips(ArrayList aniClipsList, float time) {
		// Each object is sampled at the shared time on its default clip. Once time passes that
		// clip's length, the object is no longer sampled and keeps its last pose. Every object
		// needs an Animation with a non-null clip.
		foreach ( GameObject obj in aniClipsList ) {
			if( time <= obj.GetComponent<Animation>().clip.length ) {
				obj.GetComponent<Animation>().clip.SampleAnimation(obj, time); 
			}
		}
	}

	//次のフェイズへ進む時に使用
	private void GotoNextPhase() {
		// Every entry point except the side transition uses this overload, so network sync is off
		// for them.
		GotoNextPhase(false);
	}
	private void GotoNextPhase(bool syncNetwork) {
		// The += writes the field and then passes that same value, so SetCurrentPhase only
		// re-assigns it. Going from -1 gives phase 0.
		SetCurrentPhase(currentPhase += 1);
		StartCoroutine(PlaySceneObjsAni(syncNetwork));
	}

	//オブジェクトのアニメーションを開始（見えなくする）
	private void StartAni(AniSceneData scData, PlayingAniStatus aniSta) {
		aniSta.StartAni(scData);
	}

	//オブジェクトのアニメーションを設定（生成）
	private void SetAni(AniSceneData scData, PlayingAniStatus aniSta) {
		// Sprites are built fresh and start inactive. OBJECT entries reuse the main camera or the
		// lens flare. Any other type, such as SOUND, uses the main camera as its holder.
		GameObject obj;
		AniSceneObjectType objType = scData.GetAniSceneObjType();
		if( objType == AniSceneObjectType.SPRITE ) {
			obj = SetSprite(scData);
			obj.SetActive(false);
		}else if( objType == AniSceneObjectType.OBJECT ) {
			obj = SetObj(scData);
		}else{
			obj = objMainCam;
		}

		// The literal text "null" in the data marks an entry with no clip.
		if( !scData.GetAniClipName().Equals("null") ) {
			AddAniClip(obj, scData);
		}

		aniSta.SetAniObj(obj);
	}
	
	//オブジェクトのアニメーションを消去(見えなくする、オブジェクトを壊す)
	private void RemoveAni(AniSceneData scData, PlayingAniStatus aniCon) {
		if( scData.GetAniSceneObjType() == AniSceneObjectType.SPRITE ) {
			// Outside the reach phase a sprite is destroyed at once. Inside it, the sprite is kept
			// so it stays on screen under the card animation.
			if( currentPhase != reachAniPhase ) {
				Destroy(aniCon.GetAniObj());
			}else{
				objReachSprsList.Add(aniCon.GetAniObj());
				// The parent is inactive until CallbackPlayCardBeginAni enables it, so only the
				// first reach sprite to end starts the card sequence.
				if( !objReachCardParent.activeInHierarchy ) {	//リーチカードのアニメーションは旗の次にしたいので、ここで制御
					CallbackPlayCardBeginAni();
				}
			}
		}else if( scData.GetAniSceneObjType() == AniSceneObjectType.OBJECT ) {
			if( scData.GetObjType() == ObjectType.CAMERA_MAIN ) {	//全体のカメラ
				if( !scData.GetAniClipName().Equals("null") ) {
					if( aniCon.GetAniObj().GetComponent<Animation>() != null) {
						Animation ani = aniCon.GetAniObj().GetComponent<Animation>();
						// The key must match the name AddAniClip registered, which is clip.name of
						// the loaded asset.
						ani.RemoveClip(Util.GetAniClipName(scData.GetAniClipName()));	//アニメーションクリップを消去する
					}
				}
			}else if( scData.GetObjType() == ObjectType.LENS_FLARE ) {
				// The lens flare is only hidden, because SetObj caches it in mLensFlare and reuses
				// it in later phases.
				aniCon.GetAniObj().SetActive(false);
			}
		}
		aniCon.Remove();
	}

	//ゲーム進行の現在フェイズ番号をセット
	private void SetCurrentPhase(int idx) {
		currentPhase = idx;
	}

	//シーン中で作ったオブジェクトを失くす。
	private void RemoveAllSprites() {
		// Destroy takes effect at the end of the frame, so enumerating the children while
		// destroying them does not skip any.
		foreach( Transform t in tranAniCam ) {
			Destroy(t.gameObject);
		}
		foreach( Transform t in tranAniPanel ) {
			Destroy(t.gameObject);
		}
	}

	//指定したシーンのオブジェクトをすべて消す
	private void InitObjAni(List<AniSceneData> aniSceneList, List<PlayingAniStatus> aniStatusList ) {
		for(int i = 0 ; i < aniSceneList.Count ; i++ ){
			AniSceneData scData = aniSceneList[i];
			if( scData.GetAniSceneObjType() == AniSceneObjectType.OBJECT || scData.GetAniSceneObjType() ==   AniSceneObjectType.SOUND ) {
				aniStatusList[i].Remove();
			}
		}
	}

	//シーン中のスプライトを生成する
	private GameObject SetSprite(AniSceneData scData) {
		GameObject obj = new GameObject(scData.GetSprName());
		obj.AddComponent<UISprite>();
		SprData sd = AniDataManager.GetInstance().GetSpriteData(scData.GetSprType(), scData.GetSprName());
		
		UIAtlas atlas = null;
		if( Util.USE_ASSETS_BUNDLE_MODE ) {
			if(InitGoManager.GetInstance().GetAtlas(Util.MakeAtlasName(sd.GetPrefabName())) != null) {
				atlas = InitGoManager.GetInstance().GetAtlas(Util.MakeAtlasName(sd.GetPrefabName()));
			}
		}else{
			try{
				GameObject obtmp = Resources.Load(sd.GetPrefabName()) as GameObject;
				atlas = obtmp.GetComponent<UIAtlas>();
			}catch ( System.Exception ) {
			}
		}
		
		UISprite usprite = obj.GetComponent<UISprite>();
		usprite.atlas = atlas;
		usprite.depth = scData.GetDepth();
		obj.AddComponent<UISpriteAnimation>();
		UISpriteAnimation ani = obj.GetComponent<UISpriteAnimation>();
		ani.framesPerSecond = sd.GetFps();
		ani.loop = scData.GetLoop() == 1 ? true : false;

		//3枚切りのスプライトの場合（3HRシーン）
		string aniPath = sd.GetAniPath();
		// For an aniPath of "x", a multi-part sprite starts on frame "x_a_01" and a single one on
		// "x_01". Both animate with the prefix "x".
		if( sd.GetPart() > 1 ) {
			usprite.spriteName = aniPath + "_a_01";
			ani.namePrefix = aniPath;
		}else{
			usprite.spriteName = aniPath + "_01";
			ani.namePrefix = aniPath;
		}

		//ディゾルブならアルファ値を0にして、AddComponentでフェードイン
		if( scData.IsDissolve() == 1 ) {
			usprite.alpha = 0;
			obj.AddComponent<TweenAlpha>();
			TweenAlpha tween = obj.GetComponent<TweenAlpha>();
			tween.from = 0;
			tween.eventReceiver = gameObject;
			if( !hasRemovedBeforeSpr ) {
				tween.callWhenFinished = "CallBackRemoveBeforeSpr";
				hasRemovedBeforeSpr = true;
			}
		}

		GameObject tmpParent;
		//再生の仕方が違うため、親オブジェクトを作成
		if( scData.GetScale() != Vector3.one && sd.GetFps() > 1 ) {
			tmpParent = new GameObject(scData.GetSprName() + "_Parent");
			obj.transform.parent = tmpParent.transform;
		}else{
			tmpParent = obj;
		}
		//エフェクト類は画面手前に表示させるため、親オブジェクトを変える
		if( scData.GetSprType() == SpriteType.EFFECT ) {
			tmpParent.transform.parent = tranAniPanel;
			obj.layer = LayerMask.NameToLayer("UILayer");
		}else{
			tmpParent.transform.parent = tranAniCam;
		}

		//ディゾルブは親もFalseにしておく
		if( scData.IsDissolve() == 1 ) {
			tmpParent.SetActive(false);
		}

		tmpParent.transform.localScale           = scData.GetScale();
		tmpParent.transform.localPosition        = scData.GetPosition();
		tmpParent.transform.localEulerAngles     = scData.GetRotation();
		
		//スプライトの横幅と長さを忘れないように。
		try{
			usprite.width  = atlas.GetSprite(usprite.spriteName).width;
			usprite.height = atlas.GetSprite(usprite.spriteName).height;
		}catch ( System.Exception ) {
		}
		
		return obj;
	}

	//シーン中のオブジェクトを取得
	private GameObject SetObj(AniSceneData scData) {
		GameObject obj = null;

		ObjectType type = scData.GetObjType();
		switch( type ) {
		case ObjectType.CAMERA_MAIN:
			obj = objMainCam;
			break;
		case ObjectType.LENS_FLARE:
			if(mLensFlare == null) {
				ObjData od = AniDataManager.GetInstance().GetLensFlareData(scData.GetObjType());
				mLensFlare = Instantiate(Resources.Load(Util.MakeLoadPrefabPath(od.GetPrefabName())))as GameObject;
				mLensFlare.name = "Lens_Flare";
			}
			obj = mLensFlare;
			break;
		}
		if( obj != null ) {
			// Re-activation is needed because RemoveAni hides the cached lens flare at the end of
			// each use.
			obj.SetActive(true);

			obj.transform.localPosition    = scData.GetPosition();
			obj.transform.localEulerAngles = scData.GetRotation();
		}

		return obj;
	}

	//指定されたオブジェクトにアニメーションクリップを付与する
	private void AddAniClip(GameObject obj, AniSceneData scData) {

		if( obj.GetComponent<Animation>() == null ) {
			obj.AddComponent<Animation>();
		}
		try{
			AnimationClip clip = Resources.Load(Util.MakeLoadAniClipPath(scData.GetAniClipName()))as AnimationClip;
			obj.GetComponent<Animation>().AddClip(clip, clip.name);
			obj.GetComponent<Animation>().playAutomatically = false;
		}catch ( System.Exception ) {
		}
	}

	//3HRシーンかを判定するために使用
	private bool IsThreeHomerunScene(List<AniSceneData> aniSceneList) {
		if( aniSceneList[0].GetSceneNameType() == AniSceneNameType.SCENE_RESULT_THREE_HR ) {
			return true;
		}
		return false;
		
	}

	private void MakeFireworkEffect() {
		StartCoroutine(ShowFireworkEffect());
	}
	/// <summary>
	/// Spawns a firework prefab under the effect panel about every 0.2 s with random position,
	/// scale and colour. The loop never ends by itself, so it runs until StopAllCoroutines in Init,
	/// whose RemoveAllSprites also destroys the spawned objects.
	/// </summary>
	private IEnumerator ShowFireworkEffect() {
		float mTime = 0.0f;
		while(true) {
			mTime += Time.deltaTime;
			if(mTime >= 0.2f) {
				//花火作成
				mTime = 0.0f;
				GameObject obj = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_firework_effect"))) as GameObject;
				obj.transform.parent        = tranAniPanel;
				obj.transform.localPosition = UIUtil.MakeRandomPosition(0, 800, 240, 480 , 0 , 0);
				obj.transform.localScale    = UIUtil.MakeRandomScale(0.5f, 1.0f);
				UISprite tmpSprite          = obj.transform.Find("parent/spr_firework").GetComponent<UISprite>();
				tmpSprite.color             = UIUtil.MakeRandomColor();
			}
			yield return 1;
		}
	}

	//シーンアニメーション終了
	private IEnumerator PlaySceneObjsAni() {
		float playTime = 0.0f;
		List<AniSceneData> aniSceneList = aniPhaseList[currentPhase];
		aniStatusCurrentList = new List<PlayingAniStatus>();
		
		bool isNextPhaseDissolve = false;
		// The look-ahead reads only the first entry of the next phase, and result sequences never
		// dissolve.
		if( !isResultAni && currentPhase+1 < aniPhaseList.Count ) {
			List<AniSceneData> aniSceneList2 = aniPhaseList[currentPhase+1];
			AniSceneData scData2 = aniSceneList2[0];
			if( scData2.IsDissolve() == 1 ) {
				isNextPhaseDissolve = true;
			}
		}
		
		for( int i = 0; i < aniSceneList.Count; i++ ) {
			AniSceneData scData = aniSceneList[i];
			PlayingAniStatus aniSta = new PlayingAniStatus();
			aniStatusCurrentList.Add(aniSta);
			SetAni(scData, aniStatusCurrentList[i]);
		}
		
		while(true) {
			for( int i = 0; i < aniSceneList.Count; i++ ) {
				AniSceneData scData = aniSceneList[i];
				if( playTime >= scData.GetStartTime() && !aniStatusCurrentList[i].IsStart() ) {
					StartAni(scData, aniStatusCurrentList[i]);
				}
				if( playTime >= scData.GetEndTime() && !aniStatusCurrentList[i].IsRemoved() ) {
					RemoveAni(scData, aniStatusCurrentList[i]);
				}
			}
			//ディゾルブ中（暗くなるまで残り１秒以下）の時は、次のフェイズへ
			if( isNextPhaseDissolve && (aniSceneList[0].GetEndTime() - playTime) < 1.0f ) {
				aniStatusBeforeList = new List<PlayingAniStatus>();
				foreach( PlayingAniStatus aniSta in aniStatusCurrentList ) {
					aniStatusBeforeList.Add(aniSta);
				}
				InitObjAni(aniSceneList, aniStatusCurrentList);
				SubInit();
				GotoNextPhase();
				break;
			}
			
			bool isAllRemoved = true;
			foreach( PlayingAniStatus aniSta in aniStatusCurrentList ) {
				if( !aniSta.IsRemoved()) {
					isAllRemoved = false;
				}
			}
			
			//残りのフェイズがあって、リーチじゃなかったら次のフェイズに移る（リーチは別でやるため）
			if( isAllRemoved ) {
				if( currentPhase+1 < aniPhaseList.Count ) {
					if( currentPhase != reachAniPhase ) {
						SubInit();
						GotoNextPhase();
					}
				}else{
					Init();
					InitRainbowEffect();
					mgrMas.PlayMatchNextPhase();
				}
				break;
			}
			yield return 1;
			playTime += Time.deltaTime;
		}
	}

	
	//シーンアニメーション終了　（ネットワーク）
	private IEnumerator PlaySceneObjsAni(bool syncNetwork ) {
		float playTime = 0.0f;
		List<AniSceneData> aniSceneList = aniPhaseList[currentPhase];
		aniStatusCurrentList = new List<PlayingAniStatus>();
		
		bool isNextPhaseDissolve = false;
		if( !isResultAni && currentPhase+1 < aniPhaseList.Count ) {
			List<AniSceneData> aniSceneList2 = aniPhaseList[currentPhase+1];
			AniSceneData scData2 = aniSceneList2[0];
			if( scData2.IsDissolve() == 1 ) {
				isNextPhaseDissolve = true;
			}
		}
		
		for( int i = 0; i < aniSceneList.Count; i++ ) {
			AniSceneData scData = aniSceneList[i];
			PlayingAniStatus aniSta = new PlayingAniStatus();
			aniStatusCurrentList.Add(aniSta);
			SetAni(scData, aniStatusCurrentList[i]);
		}
		
		while(true) {
			// If the phase's entry list has grown, statuses are created for the new entries so
			// statuses and entries stay paired by index.
			if(aniSceneList.Count > aniStatusCurrentList.Count) {
				for(int j = aniStatusCurrentList.Count; j < aniSceneList.Count; j++) {
					AniSceneData scData = aniSceneList[j];
					PlayingAniStatus aniSta = new PlayingAniStatus();
					aniStatusCurrentList.Add(aniSta);
					SetAni(scData, aniStatusCurrentList[j]);
				}
			}
			
			for( int i = 0; i < aniSceneList.Count; i++ ) {
				AniSceneData scData = aniSceneList[i];
				if( playTime >= scData.GetStartTime() && !aniStatusCurrentList[i].IsStart() ) {
					StartAni(scData, aniStatusCurrentList[i]);
				}
				if( playTime >= scData.GetEndTime() && !aniStatusCurrentList[i].IsRemoved() ) {
					RemoveAni(scData, aniStatusCurrentList[i]);
				}
			}

			//ディゾルブ中（暗くなるまで残り１秒以下）の時は、次のフェイズへ
			if( isNextPhaseDissolve && (aniSceneList[0].GetEndTime() - playTime) < 1.0f ) {
				aniStatusBeforeList = new List<PlayingAniStatus>();
				foreach( PlayingAniStatus aniSta in aniStatusCurrentList ) {
					aniStatusBeforeList.Add(aniSta);
				}
				InitObjAni(aniSceneList, aniStatusCurrentList);
				SubInit();
				GotoNextPhase();
				break;
			}
			
			bool isAllRemoved = true;
			foreach( PlayingAniStatus aniSta in aniStatusCurrentList ) {
				if( !aniSta.IsRemoved()) {
					isAllRemoved = false;
				}
			}
			
			//残りのフェイズがあって、リーチじゃなかったら次のフェイズに移る（リーチは別でやるため）
			if( isAllRemoved ) {
				if( currentPhase+1 < aniPhaseList.Count ) {
					if( currentPhase != reachAniPhase ) {
						SubInit();
						GotoNextPhase();
					}
				}else{
					Init();
					InitRainbowEffect();
					
					//ここで、再生情報を送りたい。
					if(syncNetwork) {
						// When synced, the end of the sequence sends a time check instead of
						// advancing the match here.
						RoutineTimeCheck();
					}else{
				
						// Against a person, the match is not advanced when the next match type
						// would be RESULT_ANI. The next type is the enum value after the current
						// one.
						if(EnemyDataManager.GetInstance().IsPerson) {
							GameManagerMaster.MatchProcessType nextType = mgrMas.CurrentMatchType + 1;
							if(nextType != GameManagerMaster.MatchProcessType.RESULT_ANI) {
								mgrMas.PlayMatchNextPhase();
							}
						}else{
							mgrMas.PlayMatchNextPhase();
						}
					}
				}
				break;
			}
			yield return 1;
			playTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Builds a play-time-check request stamped with the game count as the inning. The cast to byte
	/// keeps only the low 8 bits. The request is handed to UdpNetworkManager.LoopSendPacket along
	/// with a 1.0 value, the panel's grandparent and the selection manager's ChangeAI.
	/// </summary>
	public void RoutineTimeCheck() {
		RUDP.NBPPlayTimeCheck packetTime = UdpNetworkManager.GetInstance().CreateBasePacket<RUDP.NBPPlayTimeCheck>(PacketType.PACKET_PLAY_TIME_CHECK_REQ);
		packetTime.m_inning = (byte)mgrMas.GetGameCount();
		UdpNetworkManager.GetInstance().LoopSendPacket<RUDP.NBPPlayTimeCheck>(this, packetTime, 1.0f, mPanel.transform.parent.parent, mgrMas.mgrSel.ChangeAI);
	}

	public void CallbackRemovePopup() {
		UIUtil.RemovePopup();
	}

	//バナーの虹エフェクトの初期化
	private void InitRainbowEffect() {
		if( transEffectRainbow_01.transform.parent.gameObject.activeInHierarchy ) {
			transEffectRainbow_01.transform.parent.gameObject.SetActive(false);
		}
		if( transEffectRainbow_02.transform.parent.gameObject.activeInHierarchy ) {
			transEffectRainbow_02.transform.parent.gameObject.SetActive(false);
		}
	}
#region CallbackGameStart
	//ゲームスタート時の演出
	public void CallbackGameStartAni() {
		mPanel.SetActive(true);
		aniPhaseList     = MakeGameStartPhaseList();
		GotoNextPhase();
	}
	//攻守の変わる時の演出
	public void CallbackSideTransition() {
		mPanel.SetActive(true);
		aniPhaseList     = MakeTransitionPhaseList();
		GotoNextPhase(EnemyDataManager.GetInstance().IsPerson);
	}

	//ゲーム中のフローを再生
	public void CallbackPlayMatch() {
		mPanel.SetActive(true);
		aniPhaseList = MakeMatchPhaseList();
		GotoNextPhase();
	}

	//プレイボールの光
	private List<List<AniSceneData>> MakeGameStartPhaseList() {
		List<List<AniSceneData>> phaseList = new List<List<AniSceneData>>();
		List<AniSceneData> sceneList       = AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_START);
		phaseList.Add(sceneList);

		return phaseList;
	}

	//攻守の入れ替わり
	private List<List<AniSceneData>> MakeTransitionPhaseList() {
		List<List<AniSceneData>> phaseList = new List<List<AniSceneData>>();
		List<AniSceneData> sceneList       = null;

		// The very first side change, at game count 0 and section 0, plays the attack-begin scene;
		// all later ones play the transition scene.
		if(mgrMas.GetGameCount() == 0 && mgrMas.GetGameSection() == 0 ) {
			sceneList = AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_ATTACK_BEGIN);
		}else{
			sceneList = AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_TRANSITION);
		}
		phaseList.Add(sceneList);
		return phaseList;
	}

	//ゲーム中のプレイ
	private List<List<AniSceneData>> MakeMatchPhaseList() {
		// Plays four phases, A to D, in order. Defence or attack picks which set; the loop body
		// runs once.
		List<List<AniSceneData>> phaseList = new List<List<AniSceneData>>();
		if( mgrMas.IsUserDefence() ) {
			List<AniSceneData> aniSceneA1 = AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_DEF_A);
			List<AniSceneData> aniSceneA2 = AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_DEF_B);
			List<AniSceneData> aniSceneA3 = AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_DEF_C);
			List<AniSceneData> aniSceneA4 = AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_DEF_D);
			for( int i = 0; i < 1; i++ ) {
				phaseList.Add(aniSceneA1);
				phaseList.Add(aniSceneA2);
				phaseList.Add(aniSceneA3);
				phaseList.Add(aniSceneA4);
			}
		}else{
			List<AniSceneData> aniSceneA1 = AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_ATT_A);
			List<AniSceneData> aniSceneA2 = AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_ATT_B);
			List<AniSceneData> aniSceneA3 = AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_ATT_C);
			List<AniSceneData> aniSceneA4 = AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_ATT_D);
			for( int i = 0; i < 1; i++ ) {
				phaseList.Add(aniSceneA1);
				phaseList.Add(aniSceneA2);
				phaseList.Add(aniSceneA3);
				phaseList.Add(aniSceneA4);
			}
		}

		return phaseList;
	}
#endregion
	//選手用結果の再生
	public void CallbackPlayResultAni() {
		mPanel.SetActive(true);
		isResultAni     = true;
		aniPhaseList    = MakeResultPhaseList();
		GotoNextPhase();
	}
	//選手用結果シーンの作成
	private List<List<AniSceneData>> MakeResultPhaseList() {
		List<List<AniSceneData>> phaseList = new List<List<AniSceneData>>();
		GameResultData resData             = mgrMas.GetCurrentResultData();

		if( resData.IsTimeOut() ) {
			phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_TIME_OVER));
			return phaseList;
		}

		List<AniSceneNameType> sceneNameTypeList = RandomResultScene(resData);
		// This runs before the phases are added, so the index found in the name list equals the
		// phase index.
		if(AniSceneNameEnumManager.HasReachAni(resData)) {
			SetReachAniPhaseIndex(sceneNameTypeList);
		}

		foreach( AniSceneNameType sceneNameType in sceneNameTypeList ) {
			List<AniSceneData> aniSceneList    = AniSceneManager.GetInstance().GetSceneDataList(sceneNameType);
			phaseList.Add(aniSceneList);
		}
		//最終シーン
		if( resData.GetTotalHr() > 0 ) {
			if( resData.GetTotalHit() == 2 ) {			//1本1安
				Handheld.Vibrate();
				phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_ONE_HR_TWO_HIT));
			}else if( resData.GetTotalHit() == 1 ) {	//1本安
				phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_ONE_HR_ONE_HIT));
			}else if( resData.GetTotalHr() == 1 ) {		//1本
				phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_ONE_HR));
			}else if( resData.GetTotalHr() == 2 ) {		//2本
				Handheld.Vibrate();
				phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_TWO_HR));
			}else{										//3本
				Handheld.Vibrate();
				phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_THREE_HR));
				hasThreeHomerunScene = true;
			}
		}else if( resData.GetTotalHit() > 0 ) {			//3安打
			if( resData.GetTotalHit() == 3 ) {
				phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_THREE_HIT));
			}else if( resData.GetTotalHit() == 2 ) {	//2安打
				phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_TWO_HIT));
			}else if( resData.GetTotalHit() == 1 ) {	//1安打
				phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_ONE_HIT));
			}				
		}else if( AniSceneNameEnumManager.IsExist(sceneNameTypeList,AniSceneNameType.SCENE_BAT_FLY) ) {	//打ち取られた（普通、バットを折られた、空振り、死球）
			phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_THREE_OUT_NORMAL));
		}else if( AniSceneNameEnumManager.IsExist(sceneNameTypeList,AniSceneNameType.SCENE_SWING) ) {
			phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_THREE_OUT_SWING));
		}else{
			int idx = Random.Range(0,2);
			if( idx == 0 ) {
				phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_THREE_OUT_NORMAL));
			}else{
				phaseList.Add(AniSceneManager.GetInstance().GetSceneDataList(AniSceneNameType.SCENE_RESULT_THREE_OUT_BROKEN_BAT));
			}
		}


		return phaseList;
	}

	//選手用結果ランダム
	private List<AniSceneNameType> RandomResultScene(GameResultData resData) {
		List<AniSceneNameType> sceneNameTypeList   = new List<AniSceneNameType>();
		//共通フェイズ
		if( AniSceneNameEnumManager.HasPitchAni(resData)) {
			sceneNameTypeList.Add(AniSceneNameType.SCENE_PIT);
		}
		sceneNameTypeList.Add(AniSceneNameType.SCENE_PRE_BAT);
		sceneNameTypeList.Add(RandomBattingScene(resData));

		int removeIdx = 0;
		if(!AniSceneNameEnumManager.HasReachAni(resData)) {		//リーチアニメ入る時は、
			removeIdx = Random.Range(0, sceneNameTypeList.Count);
		}else{
			removeIdx = Random.Range(0, sceneNameTypeList.Count - 1);
		}

		// The loop drops exactly removeIdx entries. For example, with 3 entries and removeIdx 2, i
		// = 0 and i = 1 remove, and the loop ends when i = 2 is no longer below the shrunken Count
		// of 1.
		for( int i = 0; i < sceneNameTypeList.Count; i++ ) {
			if( i < removeIdx ) {
				sceneNameTypeList.RemoveAt(0);
			}
		}
		//残りのフェイズをランダムにする
		return sceneNameTypeList;
	}

	/// <summary>
	/// Random.Range with ints excludes its max, so SWING (index 2) can only come up when the
	/// three-out animation is allowed.
	/// </summary>
	private AniSceneNameType RandomBattingScene(GameResultData resData) {
		int idx;
		if( AniSceneNameEnumManager.HasThreeOutAni(resData)) {
			idx = Random.Range(0,3);
		}else{
			idx = Random.Range(0,2);
		}

		if( idx == 0 ) {
			return AniSceneNameType.SCENE_BAT;
		}else if(idx == 1 ) {
			return AniSceneNameType.SCENE_BAT_FLY;
		}else{
			return AniSceneNameType.SCENE_SWING;
		}
	}

	//選手用結果の初期化
	private void SetReachAniPhaseIndex(List<AniSceneNameType> list) {
		for( int i = 0; i < list.Count; i++ ) {
			if( list[i] == AniSceneNameType.SCENE_PRE_BAT ) {
				reachAniPhase = i;
			}
		}
	}

	//演出を強制的に終わらせる
	public void FinishAni() {
		//現在の演出中のシーンを強制終了し、リストから消す。
		if( currentPhase > -1 ) {		//繰り返しタイミングのため。
			List<AniSceneData> aniSceneList = aniPhaseList[currentPhase];
			InitObjAni(aniSceneList, aniStatusCurrentList);
		}
		Init();
	}

	//前シーンのオブジェクト（スプライト）を消す
	public void CallBackRemoveBeforeSpr() {
		List<AniSceneData> aniSceneListOld = aniPhaseList[(currentPhase-1)];
		for( int i = 0; i < aniSceneListOld.Count; i++ ) {
			AniSceneData scData = aniSceneListOld[i];
			if( scData.GetAniSceneObjType() == AniSceneObjectType.SPRITE ) {
				Destroy(aniStatusBeforeList[i].GetAniObj());
				aniStatusBeforeList[i].Remove();
			}
		}
	}

#region ReachAnimation
	//リーチキャラを選択(左右入れ替わり)

	private void RandomReachCharImg() {
		// The characters appear half the time. Each sprite name gets a suffix from 1 to 3, because
		// Range(1,4) excludes 4.
		int idx = Random.Range(0,2);
		if( idx == 0 ) {
			objReachCharParent.SetActive(true);
			int batterIdx = Random.Range(1,4);
			int pitcherIdx = Random.Range(1,4);
			objReachBatChar.GetComponent<UISprite>().spriteName = "Split_Scene_Batter_0" + batterIdx.ToString();
			objReachPitcherChar.GetComponent<UISprite>().spriteName = "Split_Scene_Pitcher_0" + pitcherIdx.ToString();
			objReachBatChar.GetComponent<Animation>().Play();
			objReachPitcherChar.GetComponent<Animation>().Play();
			StartCoroutine(PlayEffectWhite());
		}
	}
	/// <summary>
	/// Restarts the white flash five times, 0.14 s apart, for about 0.56 s in all.
	/// </summary>
	private IEnumerator PlayEffectWhite() {
		objReachEffectWhite.GetComponent<Animation>().Play();
		yield return new WaitForSeconds(0.14f);
		objReachEffectWhite.GetComponent<Animation>().Play();
		yield return new WaitForSeconds(0.14f);
		objReachEffectWhite.GetComponent<Animation>().Play();
		yield return new WaitForSeconds(0.14f);
		objReachEffectWhite.GetComponent<Animation>().Play();
		yield return new WaitForSeconds(0.14f);
		objReachEffectWhite.GetComponent<Animation>().Play();
	}

	/// <summary>
	/// Reached from RemoveAni when the first reach sprite ends. The looping sound is kept so
	/// PlayEffectRainbow or Init can delete it.
	/// </summary>
	public void CallbackPlayCardBeginAni() {
		objReachCardParent.SetActive(true);
		objReachCardParent.GetComponent<Animation>().Play(cardAniClipNames[0]);
		audioReachCard = Util.PlaySoundLoopEffect("Rotation_Card");
		StartCoroutine(PlayEffectRainbow());
	}
	

	//置き場
	private IEnumerator PlayEffectRainbow() {
		UISpriteAnimation aniRainbow1 = transEffectRainbow_01.GetComponent<UISpriteAnimation>();
		UISpriteAnimation aniRainbow2 = transEffectRainbow_02.GetComponent<UISpriteAnimation>();

		bool isRainbowStartPlayed = false;
		bool isRainbowEndPlayed   = false;
		bool isParticlePlayed     = false;
		bool isReachCharPlayed    = false;

		float time = 0.0f;
		while(time <= 4.37f) {
			if( time >= 0.2f && !isReachCharPlayed ) {
				RandomReachCharImg();
				isReachCharPlayed = true;
			}
			if( time >= 1.54f && !isRainbowStartPlayed ) {
				transEffectRainbow_01.parent.gameObject.SetActive(true);
				aniRainbow1.ResetToBeginning();
				isRainbowStartPlayed = true;
			}
			if( hasThreeHomerunScene && time > 2.8f  && !isParticlePlayed ) {
				isParticlePlayed = true;
			}

			if( time >= 3.4f && !isRainbowEndPlayed ) {
				transEffectRainbow_02.parent.gameObject.SetActive(true);
				aniRainbow2.ResetToBeginning();
				isRainbowEndPlayed = true;
				objReachCharParent.SetActive(false);
				Util.DeleteSound(audioReachCard);
			}

			// A banner is hidden on any frame its animation is not playing, so each one stays
			// hidden until its start time resets it.
			if( aniRainbow1 != null && !aniRainbow1.isPlaying ) {
				transEffectRainbow_01.transform.parent.gameObject.SetActive(false);
			}
			if( aniRainbow2 != null && !aniRainbow2.isPlaying ) {
				transEffectRainbow_02.transform.parent.gameObject.SetActive(false);
			}

			//3HRシーンのパーティクル消去
			if( hasThreeHomerunScene && time > 3.8f ) {
				if( objParticle.activeInHierarchy ) {
					objParticle.SetActive(false);
				}
			}
			time += Time.deltaTime;
			yield return 1;
		}
		yield return true;
	}

	/// <summary>
	/// After 1 s of the repeat clip, CardRepeatAniTime moves on to the set clip.
	/// </summary>
	public void CallbackPlayCardRepeatAni() {
		objReachCardParent.GetComponent<Animation>().Play(cardAniClipNames[1]);
		StartCoroutine(CardRepeatAniTime());
	}

	public void CallbackPlayCardSetAni() {
		// The final faces are chosen before the set clip plays, and SetReachCardEffect later reads
		// them.
		RandomChangeReachCard();
		objReachCardParent.GetComponent<Animation>().Play(cardAniClipNames[2]);
	}

	/// <summary>
	/// Gives all nine cards a random face and removes any skull animation a reach card effect added
	/// in a previous sequence.
	/// </summary>
	private void InitCardImage() {
		for(int i = 0; i < cardSprs.Length ; i++ ) {
			int idx = Random.Range(0,cardNames.Length);
			cardSprs[i].spriteName = cardNames[idx];
			//リーチカードエフェクトを削除
			if( cardSprs[i].gameObject.GetComponent<UISpriteAnimation>() != null ) {
				Destroy(cardSprs[i].gameObject.GetComponent<UISpriteAnimation>());
			}
		}
	}

	//3HR演出のカードの再選定
	private void RandomChangeReachCard() {
		GameResultData resData = mgrMas.GetCurrentResultData();

		if(resData.GetTotalHr() == 3 ) {
			for(int i = 0; i < 3; i++ ) {
				cardSprs[i].spriteName = cardAniFinishNames[i];
			}
		}else{
			// hrNum, from 1 to 3, is the minimum number of cards set to the last face. For
			// example, with hrNum 2 and a 0 flip on card 0, card 0 keeps its face. Cards 1 and 2
			// then fail the (3 - i) > hrNum test and both get the last face.
			int hrNum = Random.Range(1, 4);
			for(int i = 0; i < 3; i++) {
				int idx = Random.Range(0,2);
				if( idx == 0 && (3 - i) > hrNum ) {
					cardSprs[i].spriteName = cardAniFinishNames[i];
				}else{
					cardSprs[i].spriteName = cardAniFinishNames[cardAniFinishNames.Length-1];		//クソからだに変更
					hrNum--;
				}
			}
		}
	}

	//リーチアニメーションの置き場
	private IEnumerator RemoveCardAndGotoNextPhase() {
		yield return 1;
		GotoNextPhase();
	}

	//リーチエフェクトを停止する
	public void CallbackFinishCardAni() {
		objReachCardParent.SetActive(false);
		SubInit();
		foreach( GameObject obj in objReachSprsList ) {
			Destroy(obj);
		}
		StartCoroutine(RemoveCardAndGotoNextPhase());

	}
	//カードアニメーションの繰り返しタイミング調整のため。
	private IEnumerator CardRepeatAniTime() {
		yield return new WaitForSeconds(1);
		CallbackPlayCardSetAni();
	}

	//リーチのカードエフェクトセット
	private void SetReachCardEffect(int idx, GameObject obj) {
		obj.SetActive(true);
		obj.AddComponent<UISpriteAnimation>();
		UISpriteAnimation ani = obj.GetComponent<UISpriteAnimation>();
		ani.loop = false;
		if( cardSprs[idx].spriteName != "img_3hrcard_01" ) {
			ani.namePrefix = "Reach_Card_Effect";
		}else{
			ani.namePrefix = "Reach_Card_Skeleton";
		}
	}
	/// <summary>
	/// Waits for the card's effect animation to finish, hides it and removes the component. If the
	/// card shows the last finish face, it then adds a looping 10 fps skull animation to the card,
	/// which InitCardImage removes next time.
	/// </summary>
	public IEnumerator CallbackReachCardEffect(int idx) {
		GameObject cardEffect = cardSprs[idx].transform.Find("parent/spr_effect").gameObject;
		SetReachCardEffect(idx, cardEffect);
		UISpriteAnimation ani = cardEffect.GetComponent<UISpriteAnimation>();
		while(ani != null ) {
			if( !ani.isPlaying ) {
				cardEffect.SetActive(false);
				Destroy(ani);
				break;
			}
			yield return 1;
		}

		if( cardSprs[idx].spriteName == "img_3hrcard_01") {
			cardSprs[idx].gameObject.AddComponent<UISpriteAnimation>();
			UISpriteAnimation ani2 = cardSprs[idx].gameObject.GetComponent<UISpriteAnimation>();
			ani2.framesPerSecond = 10;
			ani2.namePrefix = "img_scull";
			ani2.loop = true;
		}
		yield return 1;
	}
	/// <summary>
	/// Same steps as CallbackReachCardEffect, fixed to card 0.
	/// </summary>
	public IEnumerator CallbackFirstReachCardEffect() {
		int idx = 0;
		GameObject cardEffect = cardSprs[idx].transform.Find("parent/spr_effect").gameObject;
		SetReachCardEffect(idx, cardEffect);
		UISpriteAnimation ani = cardEffect.GetComponent<UISpriteAnimation>();
		while(ani != null ) {
			if( !ani.isPlaying ) {
				cardEffect.SetActive(false);
				Destroy(ani);
				break;
			}
			yield return 1;
		}

		if( cardSprs[idx].spriteName == "img_3hrcard_01") {
			cardSprs[idx].gameObject.AddComponent<UISpriteAnimation>();
			UISpriteAnimation ani2 = cardSprs[idx].gameObject.GetComponent<UISpriteAnimation>();
			ani2.framesPerSecond = 10;
			ani2.namePrefix = "img_scull";
			ani2.loop = true;
		}
		yield return 1;
	}

	/// <summary>
	/// Same steps as CallbackReachCardEffect, fixed to card 1.
	/// </summary>
	public IEnumerator CallbackSecondReachCardEffect() {
		int idx= 1;
		GameObject cardEffect = cardSprs[idx].transform.Find("parent/spr_effect").gameObject;
		SetReachCardEffect(idx, cardEffect);
		UISpriteAnimation ani = cardEffect.GetComponent<UISpriteAnimation>();
		while(ani != null ) {
			if( !ani.isPlaying ) {
				cardEffect.SetActive(false);
				Destroy(ani);
				break;
			}
			yield return 1;
		}

		if( cardSprs[idx].spriteName == "img_3hrcard_01") {
			cardSprs[idx].gameObject.AddComponent<UISpriteAnimation>();
			UISpriteAnimation ani2 = cardSprs[idx].gameObject.GetComponent<UISpriteAnimation>();
			ani2.framesPerSecond = 10;
			ani2.namePrefix = "img_scull";
			ani2.loop = true;
		}
		yield return 1;
	}

	/// <summary>
	/// Same steps as CallbackReachCardEffect, fixed to card 2.
	/// </summary>
	public IEnumerator CallbackThreeReachCardEffect() {
		int idx= 2;
		GameObject cardEffect = cardSprs[idx].transform.Find("parent/spr_effect").gameObject;
		SetReachCardEffect(idx, cardEffect);
		UISpriteAnimation ani = cardEffect.GetComponent<UISpriteAnimation>();
		while(ani != null ) {
			if( !ani.isPlaying ) {
				cardEffect.SetActive(false);
				Destroy(ani);
				break;
			}
			yield return 1;
		}

		if( cardSprs[idx].spriteName == "img_3hrcard_01") {
			cardSprs[idx].gameObject.AddComponent<UISpriteAnimation>();
			UISpriteAnimation ani2 = cardSprs[idx].gameObject.GetComponent<UISpriteAnimation>();
			ani2.framesPerSecond = 10;
			ani2.namePrefix = "img_scull";
			ani2.loop = true;
		}
		yield return 1;
	}
#endregion
}
