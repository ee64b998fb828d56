/*
 * Shows three lights that go out one by one. When the user defends, they go out 0.3 s apart and
 * the object destroys itself. Otherwise a repeating cycle runs: one light goes out per second
 * while a black overlay fades toward 0.5 alpha. After the third light, touch and the light button
 * are disabled with the overlay at 0.85 for two seconds; everything is then restored and the cycle
 * restarts one second later.
 */
using System.Collections;
using UnityEngine;
 
public class LightItem : MonoBehaviour {

	private const float TIME_TURN_OFF = 1f;
	private const float TIME_UNTOUCHABLE = 1f;
	private const int LIGHT_COUNT = 3;

	private GameObject objBlack;

	private GameManagerMaster mgrMas;

	private UIButton btnLight;

	private GameObject[] objLights = new GameObject[LIGHT_COUNT];
	private int lightTurnoffCount;


	void Awake () {
		objLights[0] = transform.Find("spr_light_1").gameObject;
		objLights[1] = transform.Find("spr_light_2").gameObject;
		objLights[2] = transform.Find("spr_light_3").gameObject;


		objBlack = transform.Find ("spr_black").gameObject;
		btnLight = transform.Find ("btn_light").GetComponent<UIButton> ();
		mgrMas = GameObject.FindGameObjectWithTag ("GM").GetComponent<GameManagerMaster> ();
	}

	void Start () 
	{
		if (mgrMas.IsUserDefence ()) {
			transform.localPosition = new Vector3(0f, -96f, 0);
			StartCoroutine (PlayAniLightTurnoffOnce());
		} else {
			Init ();
			Reset ();
		}
	}

	private void Init()
	{
		lightTurnoffCount = 0;
		objBlack.GetComponent<UISprite>().alpha = 0;
		foreach (GameObject obj in objLights) {
			obj.SetActive (true);
		}
	}

	private void PlayBlack()
	{
		// Fades over LIGHT_COUNT * TIME_TURN_OFF = 3 s, the time the three lights take to go out.
		GameUtil.PlayAniAlpha (objBlack, 0f, 0.5f, LIGHT_COUNT*TIME_TURN_OFF, 0f, null, string.Empty);
	}

	private IEnumerator PlayAniLightTurnoffOnce()
	{
		foreach (GameObject obj in objLights) {
			yield return new WaitForSeconds(0.3f);
			obj.SetActive(false);
		}
		yield return new WaitForSeconds(0.3f);

		Destroy (gameObject);
	}

	private IEnumerator PlayAniLightTurnoff()
	{
		float mTime = 0;
		while (true) {
			if (mTime >= TIME_TURN_OFF) {
				//소리재생
				Util.PlaySoundOneShot("interfare_item_small_bulbs_002");

				// lightTurnoffCount indexes the next light; the break at LIGHT_COUNT keeps it from
				// passing index 2.
				objLights[lightTurnoffCount].SetActive(false);
				lightTurnoffCount++;

				mTime = 0;
				if (lightTurnoffCount == LIGHT_COUNT)
				{
					mgrMas.SetTouchable(false);
					btnLight.isEnabled = false;
					objBlack.GetComponent<UISprite>().alpha = 0.85f;
					break;
				}
			}
			mTime += Time.deltaTime;
			yield return 1;
		}
		yield return new WaitForSeconds(TIME_TURN_OFF*2);

		//다시 보이게
		mgrMas.SetTouchable(true);
		btnLight.isEnabled = true;
		Init();

		yield return new WaitForSeconds(TIME_TURN_OFF);
		Reset();
	}

	private void Reset()
	{
		
		// Reset is called from inside PlayAniLightTurnoff, so stopping first leaves only the new
		// turn-off loop running.
		StopAllCoroutines();
		StartCoroutine (PlayAniLightTurnoff ());
		PlayBlack ();
	}
}
