// The engine stand-in's own loop, for the Player and the tests (Unity has no such class): it
// builds scenes and prefabs registered by name, runs frames on its clock, calls the messages the
// scripts declare by reflection, runs coroutines and Invoke, and makes blank placeholders for what
// a missing scene or prefab would hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances the clock by exactly this amount, while Unity's frame time follows
		/// each frame's real length.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		/// <summary>Frames are paced at 30 a second of real time; tests switch it off.</summary>
		public static bool RealTime = true;
		public static Action<string> Log = Console.WriteLine;
		public static Action<string> LogError = Console.WriteLine;
		public static bool HasQuit { get; private set; }
		/// <summary>WWW requests sent and not yet answered.</summary>
		public static int RequestsInFlight
		{
			get { return requestsInFlight; }
		}
		internal static int requestsInFlight;

		internal static readonly object Sync = new object();
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<string, Action<GameObject>> prefabSetups = new Dictionary<string, Action<GameObject>>();
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		private static readonly List<Object> toDestroy = new List<Object>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Invocation> invocations = new List<Invocation>();
		private static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static List<Component> held;
		private static string pendingScene;
		private static readonly Stopwatch pace = Stopwatch.StartNew();
		private static long nextFrameTicks;
		internal static MonoBehaviour current;
		internal static float time;
		internal static float unscaledTime;
		internal static int frameCount;

		private class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
		}

		public static GameObject[] Objects
		{
			get
			{
				lock (Sync)
				{
					return objects.Where(o => !o.destroyed).ToArray();
				}
			}
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void RegisterPrefab(string path, Action<GameObject> setup)
		{
			prefabSetups[path] = setup;
		}

		public static void LoadFirstScene(string name)
		{
			BuildScene(name);
		}

		public static bool IsBlank(GameObject go)
		{
			return go.blank;
		}

		public static GameObject MakeBlank(string name)
		{
			GameObject go = new GameObject(name);
			go.blank = true;
			return go;
		}

		public static void PressKey(KeyCode key)
		{
			lock (Sync)
			{
				keysQueued.Add(key);
			}
		}

		public static void Reset()
		{
			Log = Console.WriteLine;
			LogError = Console.WriteLine;
			foreach (GameObject go in Objects)
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			lock (Sync)
			{
				objects.Clear();
				scenes.Clear();
				prefabSetups.Clear();
				loaded.Clear();
				toDestroy.Clear();
				coroutines.Clear();
				invocations.Clear();
				keysQueued.Clear();
				keysDown.Clear();
			}
			pendingScene = null;
			held = null;
			time = 0f;
			unscaledTime = 0f;
			frameCount = 0;
			Time.timeScale = 1f;
			HasQuit = false;
			GUI.Clear();
			PlayerPrefs.Clear();
			Application.loadedLevelName = null;
		}

		/// <summary>Runs frames for the given seconds of the stand-in clock.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001f);
			for (int i = 0; i < frames && !HasQuit; i++)
			{
				Frame();
			}
		}

		public static void Frame()
		{
			if (RealTime)
			{
				long now = pace.ElapsedTicks;
				if (nextFrameTicks > now)
				{
					Thread.Sleep(TimeSpan.FromTicks((nextFrameTicks - now) * TimeSpan.TicksPerSecond / Stopwatch.Frequency));
				}
				nextFrameTicks = Math.Max(now, nextFrameTicks) + (long)(Stopwatch.Frequency * FrameTime);
			}
			frameCount++;
			time += FrameTime * Time.timeScale;
			unscaledTime += FrameTime;
			lock (Sync)
			{
				keysDown.Clear();
				keysDown.UnionWith(keysQueued);
				keysQueued.Clear();
			}

			MonoBehaviour[] live = LiveBehaviours();
			foreach (MonoBehaviour b in live)
			{
				if (!b.started && b.awoken && Runs(b))
				{
					b.started = true;
					object result = CallMessage(b, "Start", null);
					if (result is IEnumerator)
					{
						StartCoroutine(b, (IEnumerator)result, null);
					}
				}
			}
			foreach (MonoBehaviour b in live)
			{
				if (b.started && Runs(b))
				{
					// Called once per frame here; Unity calls FixedUpdate zero or more times per
					// frame on its own fixed step.
					CallMessage(b, "FixedUpdate", null);
				}
			}
			foreach (MonoBehaviour b in live)
			{
				if (b.started && Runs(b))
				{
					CallMessage(b, "Update", null);
				}
			}
			StepCoroutines();
			RunInvocations();
			foreach (MonoBehaviour b in live)
			{
				if (b.started && Runs(b))
				{
					CallMessage(b, "LateUpdate", null);
				}
			}
			GUI.Clear();
			foreach (MonoBehaviour b in live)
			{
				if (b.started && Runs(b))
				{
					GUI.owner = b.gameObject;
					// Called once per frame here; Unity calls OnGUI several times per frame, once
					// for each GUI event.
					CallMessage(b, "OnGUI", null);
				}
			}
			GUI.owner = null;
			FinishDestroys();
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				UnloadScene();
				BuildScene(name);
			}
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (b.awoken)
				{
					CallMessage(b, "OnApplicationPause", paused);
				}
			}
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (b.awoken)
				{
					CallMessage(b, "OnApplicationQuit", null);
				}
			}
			HasQuit = true;
		}

		private static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		private static MonoBehaviour[] LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Objects)
			{
				foreach (Component c in go.ComponentsSnapshot())
				{
					if (c is MonoBehaviour)
					{
						list.Add((MonoBehaviour)c);
					}
				}
			}
			return list.ToArray();
		}

		// ---------------------------------------------------------------- objects

		internal static void Register(GameObject go)
		{
			lock (Sync)
			{
				objects.Add(go);
			}
		}

		internal static void MakeTemplate(GameObject go)
		{
			lock (Sync)
			{
				objects.Remove(go);
			}
			go.template = true;
			foreach (Transform child in go.transform.ChildrenSnapshot())
			{
				MakeTemplate(child.gameObject);
			}
		}

		/// <summary>A component was added: Awake now, or after the scene being built is complete.</summary>
		internal static void Added(Component c)
		{
			GameObject go = c.gameObject;
			if (held != null && !go.template)
			{
				held.Add(c);
				return;
			}
			if (!go.template && go.activeInHierarchy)
			{
				AwakeOne(c);
			}
		}

		private static void AwakeOne(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken || b.destroyed)
			{
				return;
			}
			b.awoken = true;
			CallMessage(b, "Awake", null);
		}

		internal static void AwakeTree(GameObject go)
		{
			if (go.template || held != null)
			{
				return;
			}
			foreach (Component c in go.ComponentsSnapshot())
			{
				AwakeOne(c);
			}
			foreach (Transform child in go.transform.ChildrenSnapshot())
			{
				if (child.gameObject.activeSelf)
				{
					AwakeTree(child.gameObject);
				}
			}
		}

		/// <summary>
		/// What the Inspector would hold: a null field of an engine-object type gets a blank object
		/// named after the field (with the engine or UI component asked for; the game's own scripts
		/// are never made up), a null string is empty and a null array or list is empty. Fields
		/// hidden from the Inspector are left to the code.
		/// </summary>
		internal static void FillBlanks(Component c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				if (t.Assembly == typeof(Engine).Assembly)
				{
					break;
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.IsNotSerialized
						|| f.IsDefined(typeof(HideInInspector), false) || f.GetValue(c) != null)
					{
						continue;
					}
					Type ft = f.FieldType;
					// Unity leaves an unassigned GameObject or component field null; here it is
					// given a blank.
					if (ft == typeof(GameObject))
					{
						f.SetValue(c, MakeBlank(f.Name));
					}
					else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft.Assembly == typeof(Engine).Assembly)
					{
						f.SetValue(c, MakeBlank(f.Name).GetComponent(ft));
					}
					else if (ft == typeof(string))
					{
						f.SetValue(c, string.Empty);
					}
					else if (ft.IsArray)
					{
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						f.SetValue(c, Activator.CreateInstance(ft));
					}
					else if (ft == typeof(GUIStyle))
					{
						f.SetValue(c, new GUIStyle());
					}
				}
			}
		}

		internal static bool PathMatches(GameObject go, string path)
		{
			string[] steps = path.TrimStart('/').Split('/');
			Transform t = go.transform;
			for (int i = steps.Length - 1; i >= 0; i--)
			{
				if (t == null || t.name != steps[i])
				{
					return false;
				}
				t = t.parent;
			}
			return !path.StartsWith("/") || t == null;
		}

		/// <summary>Copies a GameObject with its children and components, remapping references inside it.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> made = new List<Component>();
			GameObject copy = CloneTree(original, null, map, made);
			copy.name = original.name + "(Clone)";
			foreach (Component c in made)
			{
				for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object value = f.GetValue(c) as Object;
						Object mapped;
						if (value != null && map.TryGetValue(value, out mapped))
						{
							f.SetValue(c, mapped);
						}
					}
				}
			}
			if (copy.activeInHierarchy)
			{
				AwakeTree(copy);
			}
			return copy;
		}

		private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.blank = original.blank;
			copy.activeSelfValue = original.activeSelfValue;
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.localEulerAngles = original.transform.localEulerAngles;
			if (parent != null)
			{
				copy.transform.parent = parent;
			}
			foreach (Component c in original.ComponentsSnapshot())
			{
				if (c is Transform)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == typeof(Engine).Assembly && !f.Name.Contains("awoken") && !f.Name.Contains("started"))
						{
							f.SetValue(cc, CopyValue(f.GetValue(c)));
						}
					}
				}
				lock (Sync)
				{
					copy.components.Add(cc);
				}
				map[c] = cc;
				made.Add(cc);
			}
			foreach (Transform child in original.transform.ChildrenSnapshot())
			{
				CloneTree(child.gameObject, copy.transform, map, made);
			}
			return copy;
		}

		/// <summary>A serialized list or array is copied, not shared, as Unity copies it.</summary>
		private static object CopyValue(object value)
		{
			if (value is Array)
			{
				return ((Array)value).Clone();
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(value.GetType(), value);
			}
			return value;
		}

		internal static void DestroyLater(Object obj)
		{
			if (ReferenceEquals(obj, null))
			{
				return;
			}
			lock (Sync)
			{
				toDestroy.Add(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.ChildrenSnapshot())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.ComponentsSnapshot())
				{
					DestroyComponent(c);
				}
				go.destroyed = true;
				lock (Sync)
				{
					objects.Remove(go);
				}
				go.transform.parent = null;
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				// Destroying a Transform is ignored without a message here; Unity refuses it with
				// an error.
				if (comp is Transform)
				{
					return;
				}
				DestroyComponent(comp);
				lock (Sync)
				{
					comp.gameObject.components.Remove(comp);
				}
				return;
			}
			obj.destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.awoken && !b.destroyed)
			{
				CallMessage(b, "OnDestroy", null);
			}
			c.destroyed = true;
			StopCoroutines(b, null);
			CancelInvoke(b);
		}

		private static void FinishDestroys()
		{
			Object[] list;
			lock (Sync)
			{
				list = toDestroy.ToArray();
				toDestroy.Clear();
			}
			foreach (Object o in list)
			{
				DestroyNow(o);
			}
		}

		// ---------------------------------------------------------------- scenes and prefabs

		internal static void RequestScene(string name)
		{
			pendingScene = name;
		}

		private static void UnloadScene()
		{
			foreach (GameObject go in Objects)
			{
				if (go.transform.parent == null && !go.keepOnLoad)
				{
					DestroyNow(go);
				}
			}
		}

		private static void BuildScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				LogError("Error: scene '" + name + "' couldn't be loaded: it is not registered.");
				return;
			}
			Application.loadedLevelName = name;
			List<Component> built = new List<Component>();
			held = built;
			try
			{
				build();
			}
			finally
			{
				held = null;
			}
			foreach (Component c in built)
			{
				// A blank's own components are placeholders too: nothing was set on them.
				if (!c.gameObject.blank)
				{
					FillBlanks(c);
				}
			}
			foreach (Component c in built)
			{
				if (c.gameObject.activeInHierarchy)
				{
					AwakeOne(c);
				}
			}
		}

		/// <summary>A prefab template: blank, not live, set up by the registered setup if any.</summary>
		internal static GameObject LoadPrefab(string path)
		{
			string[] parts = path.Split('/');
			GameObject template = new GameObject(parts[parts.Length - 1], true);
			template.blank = true;
			Action<GameObject> setup;
			if (prefabSetups.TryGetValue(path, out setup))
			{
				setup(template);
				foreach (Component c in template.ComponentsSnapshot())
				{
					FillBlanks(c);
				}
			}
			return template;
		}

		// ---------------------------------------------------------------- messages

		private static MethodInfo FindMessage(Type type, string name, int args)
		{
			Dictionary<string, MethodInfo> cache;
			string key = name + "/" + args;
			lock (messageCache)
			{
				if (!messageCache.TryGetValue(type, out cache))
				{
					cache = new Dictionary<string, MethodInfo>();
					messageCache[type] = cache;
				}
				MethodInfo found;
				if (cache.TryGetValue(key, out found))
				{
					return found;
				}
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
					if (found != null)
					{
						break;
					}
				}
				cache[key] = found;
				return found;
			}
		}

		/// <summary>Calls a message the script declares, printing what it throws.</summary>
		internal static object CallMessage(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMessage(b.GetType(), name, arg == null ? 0 : 1);
			if (m == null && arg != null)
			{
				m = FindMessage(b.GetType(), name, 0);
				arg = null;
			}
			if (m == null)
			{
				return null;
			}
			return Call(b, m, arg == null ? new object[0] : new[] { arg });
		}

		private static object Call(MonoBehaviour b, MethodInfo m, object[] args)
		{
			MonoBehaviour before = current;
			current = b;
			try
			{
				return m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				ReportException(b, e.InnerException ?? e);
				return null;
			}
			catch (ArgumentException e)
			{
				ReportException(b, e);
				return null;
			}
			finally
			{
				current = before;
			}
		}

		internal static void ReportException(Object where, Exception e)
		{
			// Prints only the first stack line that names a .cs file, where Unity logs the whole
			// trace.
			string[] frames = e.StackTrace == null ? new string[0] : e.StackTrace.Split('\n');
			string at = frames.FirstOrDefault(l => l.Contains(".cs:line")) ?? frames.FirstOrDefault() ?? string.Empty;
			LogError("Error: " + e.GetType().Name + ": " + e.Message + " (" + (ReferenceEquals(where, null) ? "?" : where.GetType().Name) + ")" + (at.Length > 0 ? "\n  " + at.Trim() : string.Empty));
		}

		/// <summary>Finds a method by name that takes the given value (or none) and calls it.</summary>
		internal static object CallByName(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = PickOverload(b.GetType(), name, value);
			if (m == null)
			{
				LogError("Error: " + b.GetType().Name + " has no method " + name);
				return null;
			}
			return Call(b, m, m.GetParameters().Length == 0 ? new object[0] : new[] { value });
		}

		private static MethodInfo PickOverload(Type type, string name, object value)
		{
			List<MethodInfo> candidates = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				candidates.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
			}
			if (value != null)
			{
				MethodInfo one = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
				if (one != null)
				{
					return one;
				}
			}
			MethodInfo none = candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (none != null)
			{
				return none;
			}
			return value == null ? candidates.FirstOrDefault(m => !m.GetParameters()[0].ParameterType.IsValueType) : null;
		}

		/// <summary>SendMessage: every MonoBehaviour of an active object with a method of that name.</summary>
		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.ComponentsSnapshot())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.destroyed)
					{
						continue;
					}
					MethodInfo m = PickOverload(b.GetType(), name, value);
					if (m != null)
					{
						received = true;
						Call(b, m, m.GetParameters().Length == 0 ? new object[0] : new[] { value });
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				LogError("Error: SendMessage " + name + " has no receiver! (" + go.name + ")");
			}
		}

		// ---------------------------------------------------------------- coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null)
			{
				return null;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				LogError("Error: Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, name);
			lock (Sync)
			{
				coroutines.Add(c);
			}
			Step(c);
			return c;
		}

		private static void Step(Coroutine c)
		{
			c.lastStep = frameCount;
			MonoBehaviour before = current;
			current = c.owner;
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
				c.wait = c.routine.Current;
				WaitForSeconds w = c.wait as WaitForSeconds;
				if (w != null)
				{
					c.until = time + w.seconds;
				}
			}
			catch (Exception e)
			{
				c.done = true;
				ReportException(c.owner, e);
			}
			finally
			{
				current = before;
			}
		}

		private static void StepCoroutines()
		{
			Coroutine[] list;
			lock (Sync)
			{
				coroutines.RemoveAll(c => c.done);
				list = coroutines.ToArray();
			}
			foreach (Coroutine c in list)
			{
				if (c.done)
				{
					continue;
				}
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				if (c.lastStep == frameCount)
				{
					continue;
				}
				object w = c.wait;
				bool ready;
				if (w is WaitForSeconds)
				{
					ready = time >= c.until - 0.0001f;
				}
				else if (w is WWW)
				{
					ready = ((WWW)w).isDone;
				}
				else if (w is Coroutine)
				{
					ready = ((Coroutine)w).done;
				}
				else
				{
					ready = true;
				}
				if (ready)
				{
					Step(c);
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			if (owner == null)
			{
				return;
			}
			lock (Sync)
			{
				foreach (Coroutine c in coroutines)
				{
					if (ReferenceEquals(c.owner, owner) && (name == null || c.name == name))
					{
						c.done = true;
					}
				}
			}
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay)
		{
			lock (Sync)
			{
				invocations.Add(new Invocation { owner = owner, method = method, at = time + delay });
			}
		}

		internal static bool IsInvoking(MonoBehaviour owner)
		{
			lock (Sync)
			{
				return invocations.Any(i => ReferenceEquals(i.owner, owner));
			}
		}

		internal static void CancelInvoke(MonoBehaviour owner)
		{
			if (owner == null)
			{
				return;
			}
			lock (Sync)
			{
				invocations.RemoveAll(i => ReferenceEquals(i.owner, owner));
			}
		}

		private static void RunInvocations()
		{
			Invocation[] due;
			lock (Sync)
			{
				due = invocations.Where(i => i.at <= time + 0.0001f).ToArray();
				invocations.RemoveAll(i => due.Contains(i));
			}
			foreach (Invocation i in due)
			{
				if (!i.owner.destroyed && i.owner.gameObject.activeInHierarchy)
				{
					CallByName(i.owner, i.method, null);
				}
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string name;
		internal object wait;
		internal float until;
		internal int lastStep;
		internal volatile bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			this.owner = owner;
			this.routine = routine;
			this.name = name;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
