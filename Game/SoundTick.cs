/*
 * Plays the clip once on the next Update each time tickNow is set to true.
 */
using UnityEngine;

public class SoundTick : MonoBehaviour
{
	public AudioClip audioClip;
	public bool tickNow;

	private void Update()
	{
		if (tickNow)
		{
			tickNow = false;
			Util.PlaySoundOneShot(audioClip, 1f, 1f);
		}
	}
}
