// Stand-in for the Unity engine's player loop: runs frames (messages by reflection, OnGUI once a frame, coroutines, deferred Destroy) for a host or a test.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static int frame;
		internal static bool inEndOfFrame;
		internal static bool inFrame;
		internal static int mainThreadId;

		// Runs one frame.
		public static void Step()
		{
			mainThreadId = Environment.CurrentManagedThreadId;
			inFrame = true;
			try { RunFrame(); }
			finally { inFrame = false; }
		}

		static void RunFrame()
		{
			Time.BeginFrame();
			SceneManagement.SceneManager.ProcessPending();
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Send(mb, "Start");
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
			RunCoroutines(false);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
			// OnGUI is sent once a frame here, but Unity sends it several times a frame, at least
			// once for layout and once for repaint.
			GUI.BeginPass();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled) Send(mb, "OnGUI");
			inEndOfFrame = true;
			try { RunCoroutines(true); }
			finally { inEndOfFrame = false; }
			// Queued destroys are carried out only after OnGUI and the end-of-frame coroutines
			// here. Unity carries them out after the Update loop and before rendering, so an
			// object destroyed in Update still gets OnGUI this frame here but not in Unity.
			FlushDestroys();
			Input.EndFrame();
			frame++;
		}

		// Steps frames until done() or the timeout (real time); returns done().
		public static bool RunUntil(Func<bool> done, float timeoutSeconds = 10f)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (!done())
			{
				if (sw.Elapsed.TotalSeconds > timeoutSeconds) return done();
				Step();
				Thread.Sleep(2);
			}
			return true;
		}

		// Destroys every object and clears loop state, for a fresh test.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentValue == null) DestroyNow(go);
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			frame = 0;
			SceneManagement.SceneManager.Clear();
			Resources.Clear();
			PlayerPrefs.Unload();
			Input.Clear();
			Time.Restart();
		}

		internal static void QueueDestroy(Object obj)
		{
			destroyQueue.Add(obj);
		}

		static void FlushDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			behaviours.RemoveAll(b => b.destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform)) DestroyNow(c);
				go.transform.destroyed = true;
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			// Destroying a Transform here destroys its whole game object, while Unity refuses and
			// logs an error.
			if (comp is Transform)
			{
				DestroyNow(comp.gameObject);
				return;
			}
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null)
			{
				if (mb.enableSent) SendDisable(mb);
				if (mb.awoken) Send(mb, "OnDestroy");
				StopCoroutines(mb, null);
			}
			obj.destroyed = true;
			if (comp != null && comp.go != null) comp.go.components.Remove(comp);
		}

		#region lifecycle

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) Awaken(mb);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (mb.enableSent) SendDisable(mb);
				StopCoroutines(mb, null);
			}
		}

		internal static void Awaken(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				behaviours.Add(mb);
				Send(mb, "Awake");
			}
			if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy) SendEnable(mb);
		}

		internal static void SendEnable(MonoBehaviour mb)
		{
			mb.enableSent = true;
			Send(mb, "OnEnable");
		}

		internal static void SendDisable(MonoBehaviour mb)
		{
			mb.enableSent = false;
			Send(mb, "OnDisable");
		}

		static void Send(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMessage(mb.GetType(), message);
			if (m == null) return;
			try
			{
				// The return value is dropped, so a Start or other message declared as IEnumerator
				// never runs its body here, while Unity runs it as a coroutine.
				m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		static MethodInfo FindMessage(Type type, string message)
		{
			Dictionary<string, MethodInfo> table;
			if (!messages.TryGetValue(type, out table)) messages[type] = table = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (table.TryGetValue(message, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) break;
			}
			table[message] = m;
			return m;
		}

		#endregion

		#region coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && (routine == null || c.Root == routine)) c.done = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				if (c.Ready(endOfFrame)) c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
		}

		#endregion
	}
}
