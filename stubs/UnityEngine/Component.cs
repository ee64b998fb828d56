// Stand-ins for UnityEngine.Component, Behaviour, MonoBehaviour and Transform. The engine's own
// loop (Engine.cs) calls the messages a script declares (Awake, Start, Update...) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public Component[] GetComponents(Type type)
		{
			return gameObject.GetComponents(type);
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInParent<T>()
		{
			return gameObject.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName)
		{
			gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			gameObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			gameObject.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;

		public bool isActiveAndEnabled
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = (IEnumerator)Engine.CallByName(this, methodName, value);
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			routine.done = true;
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, null);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time);
		}

		public bool IsInvoking()
		{
			return Engine.IsInvoking(this);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvoke(this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Transform : Component, IEnumerable
	{
		private Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return parentValue; }
			// Keeps localPosition, so the world position moves with the new parent; Unity's parent
			// setter keeps the world position.
			set
			{
				lock (Engine.Sync)
				{
					if (parentValue != null)
					{
						parentValue.children.Remove(this);
					}
					parentValue = value;
					if (value != null)
					{
						value.children.Add(this);
					}
				}
				if (value != null && value.gameObject.template && !gameObject.template)
				{
					Engine.MakeTemplate(gameObject);
				}
			}
		}

		public Transform root
		{
			get { return parentValue == null ? this : parentValue.root; }
		}

		/// <summary>
		/// Only adds the parents' positions; Unity also applies the parents' rotation and scale.
		/// </summary>
		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
			set { localPosition = parentValue == null ? value : value - parentValue.position; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		internal Transform[] ChildrenSnapshot()
		{
			lock (Engine.Sync)
			{
				return children.ToArray();
			}
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return ChildrenSnapshot().GetEnumerator();
		}

		/// <summary>
		/// Finds a child by name or by a path of names ("a/b"); inactive children count. On a blank
		/// object a missing step is made as a blank child.
		/// </summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string step in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.ChildrenSnapshot())
				{
					if (child.name == step)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					if (!current.gameObject.blank)
					{
						return null;
					}
					GameObject made = new GameObject(step, current.gameObject.template);
					made.blank = true;
					made.transform.parent = current;
					next = made.transform;
				}
				current = next;
			}
			return current;
		}
	}
}
