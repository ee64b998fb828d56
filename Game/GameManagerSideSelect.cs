/*
 * Drives the side-selection panel shown before a match. Awake caches the panel sprites and sets
 * emblem sprites from the user and enemy data managers, and Start resets the side labels.
 * CallBackSelectSide fills the character art and the emblem or AI icon, and reads the side from
 * EnemyDataManager.First. It then starts UpdateTime, which reveals the side after one second and
 * tells GameManagerMaster whether the user defends. After another second UpdateTime advances the
 * match phase and destroys the panel and this component.
 */
using System.Collections;
using UnityEngine;

public class GameManagerSideSelect : MonoBehaviour {

	public GameObject mPanel;
	public GameObject mCommonPanel;

	private GameObject objPlayerSideSpr;
	private GameObject objEnemySideSpr;

	private UISprite sprAI;
	private UISprite playerSpr;
	private UISprite enemySpr;

	private UISprite spr_my_char_emblem;
	private UISprite spr_enemy_char_emblem;

	/// <summary>
	/// 0 means the user defends and the enemy-side label is shown; 1 means the user attacks.
	/// SelSide sets it and UpdateTime reads it.
	/// </summary>
	private int side;

	//시간
	public int PLAY_TIME = 1;

	private GameManagerMaster mgrMas;

	/// <summary>
	/// Runs before Start, so the cached references exist when Init and CallBackSelectSide use them.
	/// </summary>
	private void Awake() {
		mPanel.SetActive (false);
		mgrMas = gameObject.GetComponent<GameManagerMaster> ();
		playerSpr = mPanel.transform.Find ("obj_player/spr_play_char").GetComponent<UISprite> ();
		enemySpr = mPanel.transform.Find ("obj_enemy/spr_enemy_char").GetComponent<UISprite> ();

		objPlayerSideSpr = mPanel.transform.Find ("spr_text_player_side").gameObject;
		objEnemySideSpr = mPanel.transform.Find ("spr_text_enemy_side").gameObject;

		int emblem = UserDataManager.GetInstance().Emblem;
		spr_my_char_emblem = mCommonPanel.transform.Find ("Anchor_Bottom_Left/obj_emblemL/spr_emblem").GetComponent<UISprite> ();
		// Only the last two decimal digits pick the sprite: an emblem value of 105 gives 105 % 100
		// = 5 and the name img_emblem05.
		spr_my_char_emblem.spriteName = "img_emblem0"+emblem%100;
		emblem = EnemyDataManager.GetInstance().Emblem;
		spr_enemy_char_emblem = mCommonPanel.transform.Find ("Anchor_Bottom_Right/obj_emblemR/spr_emblem").GetComponent<UISprite> ();
		spr_enemy_char_emblem.spriteName = "img_emblem0"+emblem%100;

		sprAI = mCommonPanel.transform.Find ("Anchor_Bottom_Right/spr_ai").GetComponent<UISprite> ();
	}

	// Use this for initialization
	void Start () {
		Init ();
	}

	/// <summary>
	/// Re-applies the emblem names that Awake already set, using the data managers' values at Start
	/// time.
	/// </summary>
	private void Init() {
		side = 0;
		objPlayerSideSpr.SetActive(false);
		objEnemySideSpr.SetActive(false);

		int emblem = 0;
		emblem = UserDataManager.GetInstance().Emblem;
		spr_my_char_emblem.spriteName = "img_emblem0"+emblem%100;
		emblem = EnemyDataManager.GetInstance().Emblem;
		spr_enemy_char_emblem.spriteName = "img_emblem0"+emblem%100;
	}

	private void SelSide() {
		CharacterType characterType = UserDataManager.GetInstance ().GetCurrentEquippedChar ();
		if (characterType != CharacterType.NONE) {
			playerSpr.spriteName = CharacterLoadManager.GetInstance ().GetCharacterData (characterType).GetBigImg ();
		}

		// For an only-PC enemy the director sprite replaces the character art and the character
		// lookup is skipped.
		if (EnemyDataManager.GetInstance ().OnlyPC == true) {
			enemySpr.spriteName = EnemyDataManager.GetInstance ().PCDirectorSpriteName;
		} else {
			CharacterType characterTypeTmp = EnemyDataManager.GetInstance ().EnemyChar;
			if (characterTypeTmp != CharacterType.NONE) {
				enemySpr.spriteName = CharacterLoadManager.GetInstance ().GetCharacterData (characterTypeTmp).GetBigImg ();
			}
		}

		GameObject obj_player_emblemL = mCommonPanel.transform.Find ("Anchor_Bottom_Left/obj_emblemL").gameObject;
		if (obj_player_emblemL != null) {
			obj_player_emblemL.SetActive (true);
		}

		// An only-PC enemy shows the AI sprite in place of the enemy emblem; otherwise the emblem
		// is shown and the AI sprite hidden.
		if (EnemyDataManager.GetInstance ().OnlyPC == true) {
			spr_enemy_char_emblem.gameObject.SetActive (false);
			sprAI.gameObject.SetActive (true);
			sprAI.spriteName = EnemyDataManager.GetInstance ().PCEmblemSpriteName;
		} else {
			spr_enemy_char_emblem.gameObject.SetActive (true);
			sprAI.gameObject.SetActive (false);
		}

		// First being true gives side 1, which UpdateTime turns into the user attacking.
		side = EnemyDataManager.GetInstance().First ? 1 : 0;
	}

	/// <summary>
	/// Removes both the panel and this component, so the side selection runs one time per object.
	/// </summary>
	private void RemoveSelf() {
		Destroy (mPanel);
		Destroy (GetComponent<GameManagerSideSelect>());
	}

	public void CallBackSelectSide(){
		mPanel.SetActive (true);
		SelSide ();
		StartCoroutine (UpdateTime ());
	}


	IEnumerator UpdateTime() {
		if (UserDataManager.GetInstance().GetIsSoundTurnOn()) {
			Util.PlaySoundOneShot ("sound_fw-df_decision_coin_001");
		}
		yield return new WaitForSeconds(1f);
		Util.PlaySoundOneShot ("sound_fw-df_decision_attack_002");

		// Side 0 shows the enemy-side label and marks the user as defending; side 1 shows the
		// player-side label and marks the user as attacking.
		if(side==0){
			objPlayerSideSpr.SetActive(false);
			objEnemySideSpr.SetActive(true);
			mgrMas.SetIsUserDefence(true);
		}else{
			objPlayerSideSpr.SetActive(true);
			objEnemySideSpr.SetActive(false);
			mgrMas.SetIsUserDefence(false);
		}
		yield return new WaitForSeconds(1f);
		mPanel.SetActive(false);
		// The next phase is requested before RemoveSelf tears down the panel and this component.
		mgrMas.PlayMatchNextPhase();
		RemoveSelf ();
	}
}
