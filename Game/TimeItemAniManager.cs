/*
 * Each private callback forwards to a GameManagerCom method on the GM-tagged object, sometimes
 * under a different name. Start must run before any of them, since it is the only place mgrCom is
 * assigned.
 */
using UnityEngine;
 
public class TimeItemAniManager : MonoBehaviour {

	private GameManagerCom mgrCom;

	// Use this for initialization
	void Start () {
		mgrCom = GameObject.FindGameObjectWithTag ("GM").GetComponent<GameManagerCom> ();
	}
	private void CallbackShowNum(){
		mgrCom.CallbackShowNumAni ();
	}
	private void CallbackRemoveBallOrBat(){
		mgrCom.CallbackRemoveTimeItemBallOrBat ();
	}
	private void CallbackRemoveNum(){
		mgrCom.CallbackRemoveTimeItemNum ();
	}
	private void CallbackFinishSetNumAni(){
		mgrCom.CallbackFinishSetNumAni ();
	}
	private void CallbackPlayNumChangedAni(){
		mgrCom.CallbackPlayNumChangedAni();
	}
	private void CallbackPlayTimeItemEffect(){
		mgrCom.CallbackPlayTimeItemEffect();
	}
}
