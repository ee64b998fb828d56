// Stand-in for UnityEngine.Resources: the game's art and prefabs are missing, so a load answers a
// blank placeholder named after the path (a prefab the Player registered is set up its way), the
// same object for the same path as Unity would.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			if (path.StartsWith("Sounds/"))
			{
				return Load(path, typeof(AudioClip));
			}
			if (path.StartsWith("Animation/"))
			{
				return Load(path, typeof(AnimationClip));
			}
			return Load(path, typeof(GameObject));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.Name + ":" + path;
			Object found;
			lock (Engine.Sync)
			{
				if (Engine.loaded.TryGetValue(key, out found))
				{
					return found;
				}
			}
			string[] parts = path.Split('/');
			if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				found = ((GameObject)Load(path, typeof(GameObject))).GetComponent(systemTypeInstance);
			}
			else if (systemTypeInstance == typeof(GameObject))
			{
				found = Engine.LoadPrefab(path);
			}
			else if (systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(Texture2D))
			{
				found = new Texture2D(0, 0);
			}
			else
			{
				found = (Object)Activator.CreateInstance(systemTypeInstance, true);
			}
			found.name = parts[parts.Length - 1];
			lock (Engine.Sync)
			{
				Engine.loaded[key] = found;
			}
			return found;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}
}
