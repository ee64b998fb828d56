// Stand-in for NGUI's UISpriteAnimation: keeps the frame rate, name prefix and loop flag, and tells
// whether it is playing. The atlases are blank placeholders with no sprite list, so no frame is known
// and the sprite name is left as the code sets it.
using UnityEngine;

/// <summary>
/// Rule: an animation plays from the moment it is added or reset. A looping one plays until it is
/// removed; a non-looping one has a single frame and ends at its first Update after (re)starting.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond { get; set; } = 30;
	public string namePrefix { get; set; } = "";
	public bool loop { get; set; } = true;
	public bool isPlaying { get; private set; } = true;

	public void ResetToBeginning()
	{
		isPlaying = true;
	}

	void Update()
	{
		if (!loop)
		{
			isPlaying = false;
		}
	}
}
