// Stand-in for the Unity player's frame loop (no Unity type of this name exists): the scene registry
// that Application.LoadLevelAdditiveAsync runs, Awake on creation, Start before the first Update,
// Update, coroutines, Invoke and LateUpdate every frame of a fixed 1/30 s, delayed Destroy, and the
// application messages. The start (example/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Objects register as they are created, and Step collects every live non-prefab behaviour once
	/// per frame and sends them Start, Update, due Invokes, coroutine steps, LateUpdate and due
	/// Destroys in that order; LoadScene gathers components in the shared loading list so Awake
	/// waits until the scene is built.
	/// </summary>
	public static class Engine
	{
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly List<KeyValuePair<float, Object>> pendingDestroys = new List<KeyValuePair<float, Object>>();
		private static readonly List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> pendingInvokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static List<Component> loading;

		/// <summary>Set by Application.Quit.</summary>
		public static bool quitRequested;

		private class Routine
		{
			public MonoBehaviour owner;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object waitingFor;
			public int startFrame;
		}

		public static void RegisterScene(string sceneName, Action build)
		{
			scenes[sceneName] = build;
		}

		/// <summary>
		/// Builds a registered scene: everything it creates is made first, then every component that
		/// is not part of a prefab gets Awake, in creation order.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			Action build;
			if (!scenes.TryGetValue(sceneName, out build))
			{
				Debug.LogError("Scene '" + sceneName + "' is not registered");
				return;
			}
			List<Component> outer = loading;
			loading = new List<Component>();
			build();
			List<Component> created = loading;
			loading = outer;
			foreach (Component c in created)
			{
				AwakeComponent(c);
			}
		}

		/// <summary>Marks a GameObject made by a scene as a prefab asset: it stays out of the frame loop.</summary>
		public static void Prefab(GameObject go)
		{
			go.isPrefab = true;
			foreach (Transform child in go.transform.children)
			{
				Prefab(child.gameObject);
			}
		}

		/// <summary>Destroys every object, stops every routine and resets time and input.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go && go.transform.parent == null)
				{
					Object.Destroy(go);
				}
			}
			objects.Clear();
			routines.Clear();
			pendingDestroys.Clear();
			pendingInvokes.Clear();
			quitRequested = false;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void Removed(GameObject go)
		{
			objects.Remove(go);
		}

		internal static IEnumerable<GameObject> Live()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go && !go.isPrefab)
				{
					yield return go;
				}
			}
		}

		internal static void Added(Component c)
		{
			if (loading != null)
			{
				loading.Add(c);
			}
			else
			{
				AwakeComponent(c);
			}
		}

		internal static void Created(GameObject copy)
		{
			List<Component> all = new List<Component>();
			Collect(copy, all);
			foreach (Component c in all)
			{
				Added(c);
			}
		}

		private static void Collect(GameObject go, List<Component> all)
		{
			foreach (Component c in go.components)
			{
				if (!(c is Transform))
				{
					all.Add(c);
				}
			}
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, all);
			}
		}

		private static void AwakeComponent(Component c)
		{
			// Awake is sent whether or not the GameObject is active, unlike Unity, which delays
			// Awake until the object first becomes active.
			if (c && c is MonoBehaviour && !c.gameObject.isPrefab)
			{
				Send((MonoBehaviour)c, "Awake");
			}
		}

		private static MethodInfo FindMethod(Type type, string message, int arguments)
		{
			string key = type.FullName + ":" + message + ":" + arguments;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == message && m.GetParameters().Length == arguments)
					{
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Sends a message found by name on the most derived class; an exception is printed and the frame goes on.</summary>
		internal static object Send(MonoBehaviour target, string message, params object[] arguments)
		{
			MethodInfo method = FindMethod(target.GetType(), message, arguments.Length);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(target, arguments);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return null;
		}

		/// <summary>Sends OnApplicationPause or OnApplicationFocus to every object.</summary>
		public static void SendToAll(string message, bool value)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				Send(b, message, value);
			}
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Live())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour)
					{
						list.Add((MonoBehaviour)c);
					}
				}
			}
			return list;
		}

		private static bool Running(MonoBehaviour b)
		{
			// Only the object's own active flag is checked, so a behaviour under an inactive
			// parent still gets Start and Update here, unlike Unity, which requires the object to
			// be active in the hierarchy.
			return b && b.enabled && b.gameObject.activeSelf && !b.gameObject.isPrefab;
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Time.Advance();
			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.started && Running(b))
				{
					b.started = true;
					IEnumerator routine = Send(b, "Start") as IEnumerator;
					if (routine != null)
					{
						StartCoroutine(b, routine);
					}
				}
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.started && Running(b))
				{
					Send(b, "Update");
				}
			}
			RunInvokes();
			RunRoutines();
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.started && Running(b))
				{
					Send(b, "LateUpdate");
				}
			}
			foreach (KeyValuePair<float, Object> pending in pendingDestroys.ToArray())
			{
				if (pending.Key <= Time.time)
				{
					pendingDestroys.Remove(pending);
					Object.Destroy(pending.Value);
				}
			}
			Input.EndFrame();
		}

		internal static void DestroyLater(Object obj, float time)
		{
			pendingDestroys.Add(new KeyValuePair<float, Object>(time, obj));
		}

		internal static void InvokeLater(MonoBehaviour target, string method, float time)
		{
			pendingInvokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(time, new KeyValuePair<MonoBehaviour, string>(target, method)));
		}

		private static void RunInvokes()
		{
			foreach (KeyValuePair<float, KeyValuePair<MonoBehaviour, string>> pending in pendingInvokes.ToArray())
			{
				if (pending.Key <= Time.time)
				{
					pendingInvokes.Remove(pending);
					if (pending.Value.Key)
					{
						Send(pending.Value.Key, pending.Value.Value);
					}
				}
			}
		}

		private static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine();
			r.owner = owner;
			r.startFrame = Time.frameCount;
			r.stack.Push(routine);
			Advance(r);
			if (r.stack.Count > 0)
			{
				routines.Add(r);
			}
		}

		private static void RunRoutines()
		{
			foreach (Routine r in routines.ToArray())
			{
				if (!r.owner || !r.owner.gameObject.activeSelf)
				{
					routines.Remove(r);
					continue;
				}
				AsyncOperation operation = r.waitingFor as AsyncOperation;
				// Any yielded value other than an unfinished AsyncOperation resumes the next
				// frame, so a WaitForSeconds waits one frame here, unlike Unity, which waits the
				// given time.
				if (r.startFrame == Time.frameCount || (operation != null && !operation.isDone))
				{
					continue;
				}
				Advance(r);
				if (r.stack.Count == 0)
				{
					routines.Remove(r);
				}
			}
		}

		// Runs the routine up to its next yield; a yielded IEnumerator runs nested.
		private static void Advance(Routine r)
		{
			while (r.stack.Count > 0)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					r.stack.Clear();
					return;
				}
				if (!more)
				{
					r.stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator)
				{
					r.stack.Push((IEnumerator)top.Current);
					continue;
				}
				r.waitingFor = top.Current;
				return;
			}
		}
	}

	public class AsyncOperation
	{
		public bool isDone;
	}
}
