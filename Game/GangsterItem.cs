/*
 * Runs a three-gangster car sequence whose path depends on GameManagerMaster.IsUserDefence. When
 * the user defends, the object fades in at the arrival point, shows a one-second speech bubble,
 * drives off left and destroys itself. Otherwise the car drives in, the characters appear one by
 * one and fire three timed rounds of shot marks, then leave in reverse order. The car then drives
 * off, waits two seconds and returns, repeating the loop. Characters passed to
 * CallabckRemoveThisCharacter are destroyed in LateUpdate; when none remain, every DisturbanceItem
 * fades out and the loops stop.
 */
using System;
using System.Collections;
using UnityEngine;
 
public class GangsterItem : MonoBehaviour 
{
	private readonly string spriteName_char = "img_gangster_0{0}";

	private GameManagerMaster mgrMas;

	private readonly Vector3 arrivePos = new Vector3(0f, -100f, 0f);
	private readonly Vector3 rightStartPos = new Vector3(700f, -100f, 0f);
	private readonly Vector3 leftStartPos = new Vector3(-700f, -100f, 0f);

	private int SHOOT_CNT = 3;
	private float SHOT_MARK_WAIT_DURATION;
	private int ANI_FPS = 24;
	private int SHOOT_ANI_SPRITE_CNT = 3;
	private float SHOOT_DURATION;
	private int CHAR_COUNT = 3;
	private int WAIT_TIME_GO_BACK = 2;
	private float WAIT_DURATION = 0.5f;
	private float CHAR_RESPAWN_TIME = 0.1f;

	private bool isDirectionLeft;
	private GameObject[] objChars;
	private GameObject[] objSprChars;
	private GameObject objSmoke;
	private GameObject objCar;
	/// <summary>
	/// Set by CallabckRemoveThisCharacter and consumed in LateUpdate; while it is set,
	/// CheckShootAni pauses its timers.
	/// </summary>
	private GameObject charShouldBeRemoved;
	private int currentCharCnt;


	void Start () 
	{
		currentCharCnt = CHAR_COUNT;
		// Three frames at 24 fps is 0.125 s, times 3 gives a 0.375 s shooting round; with the
		// 0.125 s shot-mark interval below, that makes about three marks per round.
		SHOOT_DURATION = (float)SHOOT_ANI_SPRITE_CNT/ANI_FPS*SHOOT_ANI_SPRITE_CNT;
		SHOT_MARK_WAIT_DURATION = (float)SHOOT_ANI_SPRITE_CNT/ANI_FPS;

		mgrMas = GameObject.FindGameObjectWithTag ("GM").GetComponent<GameManagerMaster> ();

		objChars = new GameObject[CHAR_COUNT];
		objCar = transform.Find ("spr_car").gameObject;
		objSmoke = transform.Find ("spr_effect_smoke").gameObject;

		// A defending user sees the car already parked; an attacking user's car starts off-screen
		// right, matching isDirectionLeft starting false.
		if (mgrMas.IsUserDefence ()) {
			transform.localPosition = arrivePos;
		} else {
			transform.localPosition = rightStartPos;
		}

		MakeCharacter ();
		PlayAni ();
	}

	private void InitSmoke()
	{
		objSmoke.GetComponent<UISprite> ().spriteName = "img_gangster_smoke_01";
		objSmoke.SetActive (false);
	}

	private void MakeCharacter()
	{
		for(int i=0; i<CHAR_COUNT; i++)
		{
			objChars[i] = Instantiate(Resources.Load ("Prefab/pre_disturbance_gangster_char")) as GameObject;
			objChars[i].transform.parent = gameObject.transform;
			objChars[i].transform.localScale = Vector3.one;
			// x = -78 + i*100 places the three characters at -78, 22 and 122.
			objChars[i].transform.localPosition = new Vector3 ((-1)*78+i*100, 27, 0);
			objChars[i].SetActive (false);
			// Each character starts on frame _01 of its own set, so index 0 uses
			// img_gangster_01_01.
			objChars[i].transform.Find ("spr_char").GetComponent<UISprite> ().spriteName = string.Format(spriteName_char, i+1)+"_01";
		}
	}

	private void PlayAni()
	{
		if (mgrMas.IsUserDefence ()) {
			PlayDefAni ();
		} else {
			PlayAttAni ();
		}
	}

	private void PlayDefAni()
	{
		GameUtil.PlayAniAlpha (gameObject, 0f, 1f, 0.5f, 0f, gameObject, "CallbackShowScript");
	}

	private void PlayAttAni(){
		
		PlayCarMoveAni (false, isDirectionLeft);
	}




	public void CallbackShowCharacter()
	{
		StartCoroutine (ShowCharacter ());
	}

	IEnumerator ShowCharacter()
	{
		yield return new WaitForSeconds(CHAR_RESPAWN_TIME);
		for(int i=0; i<CHAR_COUNT; i++)
		{
			// Null checks skip characters already destroyed through LateUpdate, since Unity
			// compares destroyed objects equal to null.
			if (objChars [i] != null) {
				objChars [i].SetActive (true);
				yield return new WaitForSeconds(0.1f);
			}
		}

		StartCoroutine (CheckShootAni ());
	}

	void MakeShotMark()
	{
		// The int overload of Random.Range excludes its maximum, so x is in -400..399, y in
		// -240..239 and the angle a whole degree in 0..359. The mark is parented to this object's
		// parent, so it neither moves with the car nor is destroyed with it.
		int randomX = UnityEngine.Random.Range (-400, 400);
		int randomY = UnityEngine.Random.Range (-240, 240);
		float randomAngle = UnityEngine.Random.Range (0, 360);

		GameObject objShotMark = Instantiate (Resources.Load ("Prefab/pre_disturbance_gangster_shot_mark")) as GameObject;
		objShotMark.transform.parent = gameObject.transform.parent;
		objShotMark.transform.localPosition = new Vector3 (randomX, randomY, 0);
		objShotMark.transform.localScale = Vector3.one;
		objShotMark.transform.localEulerAngles = new Vector3 (0, 0, randomAngle);
	}

	IEnumerator CheckShootAni()
	{
		objSprChars = new GameObject[CHAR_COUNT];
		for (int i = 0; i < CHAR_COUNT; i++) {
			if (objChars [i] != null) {
				objSprChars [i] = objChars [i].transform.Find ("spr_char").gameObject;
			}
		}

		// The count starts at -1 and mWaitTime starts at WAIT_DURATION, so the first round begins
		// on the first frame. The count reaches 0, 1 and 2 for three shooting rounds. When the
		// fourth wait ends it hits 3, the loop exits, and InitCharSpr resets the animation that
		// had just started.
		int mShootCount = -1;
		float mShootTime = 0f;
		float mShotMarkTime = 0f;
		float mWaitTime = WAIT_DURATION;

		bool isWaitTime = true;

		while (mShootCount < SHOOT_CNT)
		{
			// While a removal is pending the loop only yields, freezing every timer until
			// LateUpdate clears the field.
			if(charShouldBeRemoved != null)
				yield return 1;
			else
			{
				if(!isWaitTime)
				{
					if(mShootTime>=SHOOT_DURATION)
					{	
						mShootTime = 0f;
						isWaitTime = true;

						// Restores frame _01 and removes the UISpriteAnimation components, ending
						// this round's animation.
						InitCharSpr(objSprChars);
					}

					if(mShotMarkTime>=SHOT_MARK_WAIT_DURATION)
					{
						mShotMarkTime = 0f;
						MakeShotMark ();

						//총 소리
						Util.PlaySoundOneShot("Gang_Gun");
					}

					mShootTime += Time.deltaTime;
					mShotMarkTime += Time.deltaTime;
				}
				else
				{	
					if(mWaitTime>=WAIT_DURATION){
						mWaitTime = 0f;
						mShootCount++;

						isWaitTime = false;

						//애니 시작
						for (int i = 0; i < CHAR_COUNT; i++) {
							if (objSprChars [i] != null) {
								GameUtil.SetSpriteAnimation (objSprChars [i], ANI_FPS, string.Format(spriteName_char, i+1), true);
							}
						}
					}
					mWaitTime += Time.deltaTime;
				}
				yield return 1;
			}
		}

		InitCharSpr(objSprChars);
		StartCoroutine (GangsterGoHome ());
	}

	private IEnumerator GangsterGoHome()
	{

		// The first trip arrives from the right and, after this flip, leaves to the left.
		// WaitAndGoBack then brings the car in from the left, and the next flip sends it out to
		// the right.
		isDirectionLeft = !isDirectionLeft;

		for (int i = 0; i < CHAR_COUNT; i++) {
			// Characters are hidden last to first, 0.1 s apart, the reverse of ShowCharacter.
			if (objChars [CHAR_COUNT - i - 1] != null) {
				objChars [CHAR_COUNT - i - 1].SetActive (false);
				yield return new WaitForSeconds(0.1f);
			}
		}

		PlayCarMoveAni (true, isDirectionLeft);
		ShowEffectSmoke ();
	}

	private void InitCharSpr(GameObject[] objSprChars)
	{
		for (int i = 0; i < CHAR_COUNT; i++) {
			if (objSprChars [i] != null) {
				objSprChars [i].GetComponent<UISprite> ().spriteName = string.Format(spriteName_char, i+1)+"_01";
				Destroy (objSprChars [i].GetComponent<UISpriteAnimation>());
			}
		}
	}

	public void CallbackShowScript()
	{
		StartCoroutine (ShowScript ());
	}

	IEnumerator ShowScript()
	{
		GameObject objSpeBub = transform.Find ("spr_speech_bubble").gameObject;
		SpecialItemData itemData = SpecialItemLoadManager.GetInstance().GetItemData(SpecialItemType.GANGSTER);

		objSpeBub.transform.Find ("label_script").GetComponent<UILabel> ().text = itemData.GetScript();
		objSpeBub.SetActive (true);

		//사운드
		Util.PlaySoundOneShot("interfare_item_gang_speetch_004");

		yield return new WaitForSeconds (1f);

		objSpeBub.SetActive (false);
		ShowEffectSmoke ();
		PlayCarMoveAni (true, true);

		//자동차 출발 사운드
		Util.PlaySoundOneShot("interfare_item_gogogo_003");
	}

	private void ShowEffectSmoke()
	{
		objSmoke.SetActive (true);
		GameUtil.SetSpriteAnimation (objSmoke, 30, "img_gangster_smoke", false);
	}

	private void PlayCarMoveAni(bool isDepart, bool isLeft)
	{
		if (isDepart) {	//퇴장

			Vector3 startPos =arrivePos;
			Vector3 endPos;
			if (isLeft) {
				endPos = leftStartPos;
			} else {
				endPos = rightStartPos;
			}

			string callbackName = string.Empty;
			// Defence mode ends by destroying this object; attack mode chains into
			// CallbackWaitAndGoBack to repeat the loop.
			if (mgrMas.IsUserDefence ()) {
				callbackName = "CallbackRemoveSelf";
			} else {
				callbackName = "CallbackWaitAndGoBack";
			}

			GameUtil.PlayAniMoveTo (this.gameObject, startPos, endPos, 0.5f, 0f, gameObject, callbackName);

		} else if(!isDepart){
			Vector3 startPos;

			// Arriving from the left mirrors the car and the smoke with a negative x scale and
			// moves the smoke to the other side.
			if(isLeft)
			{
				startPos = leftStartPos;
				objCar.transform.localScale = new Vector3 (-1f,1f, 0f);
				objSmoke.transform.localPosition = new Vector3(-302f,11f, 0f);
				objSmoke.transform.localScale = new Vector3 (-1f,1f, 0f);
			}
			else{
				startPos = rightStartPos;
				objCar.transform.localScale = Vector3.one;
				objSmoke.transform.localPosition = new Vector3(302f,11f, 0f);
				objSmoke.transform.localScale = Vector3.one;
			}
				
			GameUtil.PlayAniMoveTo (this.gameObject, startPos, arrivePos, 0.5f, 0f, gameObject, "CallbackShowCharacter");
		}
	}

	public void CallbackWaitAndGoBack()
	{
		// Puts the smoke back on its first frame and hides it before the next trip.
		InitSmoke ();
		StartCoroutine (WaitAndGoBack ());
	}

	IEnumerator WaitAndGoBack()
	{
		yield return new WaitForSeconds (WAIT_TIME_GO_BACK);
		PlayCarMoveAni (false, isDirectionLeft);
	}
	public void CallbackRemoveSelf()
	{
		Destroy (gameObject);
	}


	void LateUpdate () 
	{
		// Destruction happens here, after the frame's updates, and each removal counts
		// currentCharCnt down from 3.
		if(charShouldBeRemoved != null)
		{
			Destroy(charShouldBeRemoved);
			charShouldBeRemoved = null;
			currentCharCnt--;
			CheckCharList ();
		}
	}

	void CheckCharList()
	{
		if (currentCharCnt == 0) {
			GameObject[] objArr = GameObject.FindGameObjectsWithTag("DisturbanceItem");
			int cnt = 0;

			foreach( GameObject obj in objArr){
				// The fade delay grows 0.05 s per object, so the first fades at once and the third
				// after 0.1 s; GameManagerMaster receives the callback by name.
				GameUtil.PlayAniAlpha (obj, 1f, 0f, 0.1f, 0.05f*cnt, mgrMas.gameObject, "CallbackRemoveDistubanceItem");
				cnt++;
			}
			// Stops this component's loops, such as CheckShootAni and WaitAndGoBack, so the car no
			// longer cycles.
			StopAllCoroutines ();
		}
	}

	public void CallabckRemoveThisCharacter(GameObject obj)
	{
		// Only one removal is held; a second call before LateUpdate replaces the first.
		charShouldBeRemoved = obj;
	}
}
