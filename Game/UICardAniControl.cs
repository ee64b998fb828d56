/*
 * Relays two private callbacks to the GameManagerSelect on the GM-tagged object, passing this card
 * and true or false for visibility.
 */
using UnityEngine;

public class UICardAniControl : MonoBehaviour
{
	private GameManagerSelect mgrSel;

	private void Start()
	{
		mgrSel = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManagerSelect>();
	}

	private void CallbackCardVisible()
	{
		mgrSel.CallbackCardVisible(gameObject, true);
	}

	private void CallbackCardInvisible()
	{
		mgrSel.CallbackCardVisible(gameObject, false);
	}
}
