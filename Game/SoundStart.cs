/*
 * Plays the assigned clip once through Util when the object starts.
 */
using UnityEngine;

public class SoundStart : MonoBehaviour
{
	public AudioClip audioClip;

	private void Start()
	{
		Util.PlaySoundOneShot(audioClip, 1f, 1f);
	}

	public void PlaySound()
	{
	}
}
