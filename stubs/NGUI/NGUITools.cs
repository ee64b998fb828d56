// Stand-in for NGUI's NGUITools: AddChild and AddSprite build real child objects; PlaySound plays
// nothing (no sound is played anywhere).
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		return go;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName, int depth)
	{
		GameObject child = new GameObject("Sprite");
		child.transform.parent = go.transform;
		UISprite sprite = child.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		sprite.depth = depth;
		return sprite;
	}

	public static void PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f)
	{
	}
}
