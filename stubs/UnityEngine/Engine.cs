/*
 * Stand-in for the engine's player loop: the scene objects, the messages found by name on the
 * scripts (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy,
 * OnLevelWasLoaded, OnApplicationPause), coroutines, deferred destruction and scene loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static int assetDepth;
		private static int deferDepth;

		internal static bool BuildingAsset { get { return assetDepth > 0; } }

		internal static List<GameObject> SceneObjects()
		{
			objects.RemoveAll(go => go.destroyed);
			return new List<GameObject>(objects);
		}

		internal static void Register(GameObject go)
		{
			if (!go.isAsset) {
				objects.Add(go);
			}
		}

		/// <summary>Builds a prefab template: its objects are assets and receive no messages.</summary>
		internal static GameObject BuildAsset(Func<GameObject> build)
		{
			assetDepth++;
			try {
				return build();
			} finally {
				assetDepth--;
			}
		}

		/// <summary>Runs a builder, then wakes what it made, so its fields are set before Awake.</summary>
		internal static T Build<T>(Func<T> build, Action<T> before = null)
		{
			deferDepth++;
			T result;
			try {
				result = build();
				if (before != null) {
					before(result);
				}
			} finally {
				deferDepth--;
			}
			if (deferDepth == 0) {
				List<Behaviour> wake = new List<Behaviour>(pendingAwake);
				pendingAwake.Clear();
				foreach (Behaviour b in wake) {
					if (!b.destroyed && !b.awoken && b.gameObject.activeInHierarchy) {
						Awaken(b);
					}
				}
			}
			return result;
		}

		internal static void ComponentAdded(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || c.gameObject.isAsset) {
				return;
			}
			if (deferDepth > 0) {
				pendingAwake.Add(b);
			} else if (c.gameObject.activeInHierarchy) {
				Awaken(b);
			}
		}

		private static void Awaken(Behaviour b)
		{
			b.awoken = true;
			Send(b, "Awake");
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) {
				Send(b, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.isAsset || (nowActive && deferDepth > 0)) {
				return;
			}
			foreach (Component c in go.components.ToArray()) {
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed) {
					continue;
				}
				if (nowActive) {
					if (!b.awoken) {
						Awaken(b);
					} else if (b.enabled) {
						Send(b, "OnEnable");
					}
				} else {
					if (b.awoken && b.enabled) {
						Send(b, "OnDisable");
					}
					StopCoroutines(b as MonoBehaviour, null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelfFlag) {
					ActiveChanged(child.gameObject, nowActive);
				}
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) {
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length == argCount) {
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a message if the script has it; a message that returns IEnumerator runs as a coroutine.</summary>
		internal static void Send(Behaviour b, string name, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), name, args.Length);
			if (m == null) {
				return;
			}
			object result;
			try {
				result = m.Invoke(b, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			// Any message that returns IEnumerator becomes a coroutine here, while Unity runs only
			// some messages, such as Start, as coroutines.
			if (routine != null && b is MonoBehaviour) {
				StartCoroutine((MonoBehaviour)b, routine, null);
			}
		}

		internal static void Broadcast(string name, params object[] args)
		{
			foreach (GameObject go in SceneObjects()) {
				foreach (Component c in go.components.ToArray()) {
					Behaviour b = c as Behaviour;
					if (b != null && b.awoken && !b.destroyed && go.activeInHierarchy) {
						Send(b, name, args);
					}
				}
			}
		}

		/// <summary>Behaviours that run this frame: awake, enabled, on active objects.</summary>
		internal static List<Behaviour> Running()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in SceneObjects()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (Component c in go.components) {
					Behaviour b = c as Behaviour;
					if (b != null && b.awoken && b.enabled && !b.destroyed) {
						list.Add(b);
					}
				}
			}
			return list;
		}

		private static bool Runs(Behaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		internal static void Call(string message)
		{
			foreach (Behaviour b in Running()) {
				if (b.started && Runs(b)) {
					Send(b, message);
				}
			}
		}

		internal static void RunStarts()
		{
			foreach (Behaviour b in Running()) {
				if (!b.started && Runs(b)) {
					b.started = true;
					Send(b, "Start");
				}
			}
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine(owner, routine, name);
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.owner == (object)owner && (name == null || c.name == name)) {
					c.done = true;
					coroutines.Remove(c);
				}
			}
		}

		internal static IEnumerator InvokeLater(MonoBehaviour owner, string method, float time)
		{
			yield return new WaitForSeconds(time);
			Send(owner, method);
		}

		private static void Step(Coroutine c)
		{
			if (c.done) {
				return;
			}
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more) {
				Finish(c);
				return;
			}
			object current = c.routine.Current;
			c.wait = current;
			c.readyFrame = Time.frameCount + 1;
			if (current is WaitForSeconds) {
				c.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
			} else if (current is IEnumerator) {
				c.wait = StartCoroutine(c.owner, (IEnumerator)current, null);
			}
			if (c.wait is Coroutine && ((Coroutine)c.wait).done) {
				c.wait = null;
			}
		}

		private static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
			foreach (Coroutine parent in coroutines.ToArray()) {
				if (parent.wait == (object)c && Alive(parent)) {
					Step(parent);
				}
			}
		}

		private static bool Alive(Coroutine c)
		{
			if (c.done) {
				return false;
			}
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) {
				c.done = true;
				coroutines.Remove(c);
				return false;
			}
			return true;
		}

		/// <summary>Resumes the coroutines whose wait has ended; kind says which phase this is.</summary>
		internal static void ResumeCoroutines(Type kind)
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!Alive(c)) {
					continue;
				}
				object w = c.wait;
				bool ready;
				if (kind != null) {
					ready = w != null && w.GetType() == kind;
				} else if (w is WaitForSeconds) {
					ready = Time.time >= c.resumeTime;
				} else if (w is WWW) {
					// The stub's WWW is done at once, so a yielded WWW waits only for the next
					// frame, unlike Unity, where it waits until the download ends.
					ready = ((WWW)w).isDone && Time.frameCount >= c.readyFrame;
				} else if (w is Coroutine || w is WaitForFixedUpdate || w is WaitForEndOfFrame) {
					ready = false;
				} else {
					ready = Time.frameCount >= c.readyFrame;
				}
				if (ready) {
					Step(c);
				}
			}
		}

		// Destruction

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void RunDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray()) {
				if (entry.Value <= Time.time) {
					destroyQueue.Remove(entry);
					if (!entry.Key.destroyed) {
						DestroyNow(entry.Key);
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) {
					DestroyNow(child.gameObject);
				}
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray()) {
					DestroyComponent(c, active);
				}
				go.destroyed = true;
				if (go.transform.parentTransform != null) {
					go.transform.parentTransform.children.Remove(go.transform);
				}
				objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null && !(comp is Transform)) {
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
			} else if (comp == null) {
				obj.destroyed = true;
			}
		}

		private static void DestroyComponent(Component c, bool active)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.awoken && !b.destroyed) {
				if (active && b.enabled) {
					Send(b, "OnDisable");
				}
				Send(b, "OnDestroy");
				StopCoroutines(b as MonoBehaviour, null);
			}
			c.destroyed = true;
		}

		// Scenes

		internal static void LoadScene(int index, string name, Action build)
		{
			foreach (GameObject go in SceneObjects()) {
				if (go.transform.parentTransform == null && !go.keepOnLoad && !go.destroyed) {
					DestroyNow(go);
				}
			}
			destroyQueue.RemoveAll(e => e.Key.destroyed);
			Application.SetLoaded(index, name);
			// The scene comes from a builder delegate rather than a scene file.
			Build<bool>(() => { build(); return true; });
			Broadcast("OnLevelWasLoaded", index);
		}

		/// <summary>Destroys every object, kept ones too, and forgets pending work.</summary>
		internal static void Reset()
		{
			foreach (GameObject go in SceneObjects()) {
				if (go.transform.parentTransform == null && !go.destroyed) {
					DestroyNow(go);
				}
			}
			coroutines.Clear();
			destroyQueue.Clear();
			pendingAwake.Clear();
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
		internal bool done;
		internal object wait;
		internal int readyFrame;
		internal float resumeTime;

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

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
