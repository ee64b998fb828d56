// Stand-in for UnityEngine.GameObject: a named, tagged object holding components, always with a
// Transform first. A blank object (what a missing scene or prefab would hold) answers a blank
// child for Transform.Find and adds any component GetComponent asks for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool blank;
		internal bool template;
		internal bool keepOnLoad;
		private Transform transformValue;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool isTemplate)
		{
			this.name = name;
			template = isTemplate;
			transformValue = new Transform();
			transformValue.gameObject = this;
			components.Add(transformValue);
			if (!isTemplate)
			{
				Engine.Register(this);
			}
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfValue)
				{
					return false;
				}
				Transform parent = transformValue.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
			{
				return;
			}
			activeSelfValue = value;
			// Only turning the object on calls into Engine; turning it off just clears the flag,
			// whereas Unity also sends OnDisable to its scripts.
			if (value && activeInHierarchy)
			{
				Engine.AwakeTree(this);
			}
		}

		internal Component[] ComponentsSnapshot()
		{
			lock (Engine.Sync)
			{
				return components.ToArray();
			}
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in ComponentsSnapshot())
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			if (blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				return AddComponent(type);
			}
			return null;
		}

		public Component GetComponent(string typeName)
		{
			foreach (Component c in ComponentsSnapshot())
			{
				if (c.GetType().Name == typeName)
				{
					return c;
				}
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in ComponentsSnapshot())
			{
				if (type.IsInstanceOfType(c))
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)FindInChildren(typeof(T));
		}

		internal Component FindInChildren(Type type)
		{
			if (!activeInHierarchy)
			{
				return null;
			}
			foreach (Component c in ComponentsSnapshot())
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			foreach (Transform child in transformValue.ChildrenSnapshot())
			{
				Component found = child.gameObject.FindInChildren(type);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			// Every ancestor is searched whatever its active state, unlike Unity's default, which
			// returns only components on active GameObjects.
			for (Transform t = transformValue; t != null; t = t.parent)
			{
				foreach (Component c in t.gameObject.ComponentsSnapshot())
				{
					if (c is T)
					{
						return (T)(object)c;
					}
				}
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			lock (Engine.Sync)
			{
				components.Add(c);
			}
			Engine.Added(c);
			return c;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects)
			{
				if (go.activeInHierarchy && Engine.PathMatches(go, name))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null here, unlike Unity, which throws.
			foreach (GameObject go in Engine.Objects)
			{
				if (go.activeInHierarchy && go.tag == tag)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.Objects)
			{
				if (go.activeInHierarchy && go.tag == tag)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}
}
