/*
 * Holds three Inspector-assigned Transforms; Start does nothing, and PlayShakeAni only yields
 * once.
 */
using System.Collections;
using UnityEngine;
public class GangsterScreenShake : MonoBehaviour {

	public Transform maniCam;
	public Transform aniCam;
	public Transform stadium;


	void Start () 
	{
		
	}

	IEnumerator PlayShakeAni()
	{

		yield return 1;
	}
}
