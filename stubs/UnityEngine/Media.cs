// Stand-ins for Unity's drawing, sound, animation and particle types. Nothing is drawn or played:
// the values set are kept (a texture's bytes, the clips added, a GUI label of the last
// frame) so that the Player can print them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public enum TextureFormat
	{
		RGBA32 = 4,
	}

	public class Texture2D : Texture
	{
		private byte[] data;
		private Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		/// <summary>Keeps the bytes; the size is read from a PNG header when there is one.</summary>
		public bool LoadImage(byte[] bytes)
		{
			data = bytes;
			if (bytes != null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
				height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
			}
			return true;
		}

		public Color[] GetPixels()
		{
			return pixels ?? new Color[width * height];
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			pixels = colors;
		}

		public void Apply()
		{
		}

		/// <summary>Answers the bytes the texture was loaded from (nothing is encoded).</summary>
		public byte[] EncodeToPNG()
		{
			return data ?? new byte[0];
		}
	}

	public class AudioClip : Object
	{
		public float length
		{
			get { return 0f; }
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public class AnimationClip : Object
	{
		/// <summary>A blank clip: no length and no events.</summary>
		public float length
		{
			get { return 0f; }
		}

		public void SampleAnimation(GameObject go, float time)
		{
		}
	}

	public class AnimationState
	{
		public string name { get; internal set; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;

		public bool Play()
		{
			return clip != null;
		}

		public bool Play(string animation)
		{
			return clips.ContainsKey(animation);
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			clips[newName] = clip;
		}

		public void RemoveClip(string clipName)
		{
			clips.Remove(clipName);
		}

		public IEnumerator GetEnumerator()
		{
			List<AnimationState> states = new List<AnimationState>();
			foreach (string key in clips.Keys)
			{
				states.Add(new AnimationState { name = key });
			}
			return states.GetEnumerator();
		}
	}

	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			public float duration { get; set; }
		}

		public MainModule main
		{
			get { return new MainModule(); }
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera on an object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					foreach (Component c in go.ComponentsSnapshot())
					{
						if (c is Camera && ((Camera)c).enabled)
						{
							return (Camera)c;
						}
					}
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; }
	}

	public class AssetBundle : Object
	{
		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	public class GUIStyle
	{
	}

	/// <summary>Immediate-mode GUI: keeps what each object drew in the last frame; buttons are never pressed.</summary>
	public static class GUI
	{
		private static readonly Dictionary<GameObject, List<string>> drawn = new Dictionary<GameObject, List<string>>();
		internal static GameObject owner;

		public static Matrix4x4 matrix { get; set; }

		internal static void Clear()
		{
			lock (drawn)
			{
				drawn.Clear();
			}
		}

		/// <summary>What the object drew with GUI calls in the last frame.</summary>
		public static string[] DrawnBy(GameObject go)
		{
			lock (drawn)
			{
				List<string> list;
				return drawn.TryGetValue(go, out list) ? list.ToArray() : new string[0];
			}
		}

		private static void Keep(string text)
		{
			if (owner == null)
			{
				return;
			}
			lock (drawn)
			{
				List<string> list;
				if (!drawn.TryGetValue(owner, out list))
				{
					list = new List<string>();
					drawn[owner] = list;
				}
				list.Add(text);
			}
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Keep(text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Keep("[texture " + (image == null ? "none" : image.name) + "]");
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Keep("[button " + text + "]");
			return false;
		}
	}
}
