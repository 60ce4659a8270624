// Stand-in for the Unity engine: GameObject with its components, active state and lookup by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool dontDestroyOnLoad;
		internal bool isAsset;
		readonly Transform transformValue;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, null, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, null, true)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, Transform parent, bool active)
		{
			this.name = name;
			activeSelfValue = active;
			// Every object gets a RectTransform here; Unity gives a plain Transform unless a
			// RectTransform is asked for.
			transformValue = new RectTransform();
			transformValue.go = this;
			components.Add(transformValue);
			if (parent != null) transformValue.AttachTo(parent);
			PlayerLoop.objects.Add(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfValue || destroyed) return false;
				Transform p = transformValue.parentValue;
				return p == null ? !isAsset : p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool before = activeInHierarchy;
			activeSelfValue = value;
			bool after = activeInHierarchy;
			if (before != after)
			{
				if (after) PlayerLoop.Activate(this);
				else PlayerLoop.Deactivate(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return AddComponentInternal(componentType, true);
		}

		internal Component AddComponentInternal(Type componentType, bool lifecycle)
		{
			if (typeof(Transform).IsAssignableFrom(componentType)) return transformValue;
			// Components named by RequireComponent are not added here, unlike Unity, which adds
			// them along with the requested one.
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (lifecycle && mb != null && activeInHierarchy) PlayerLoop.Awaken(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T && IsAlive(c)) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && IsAlive(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T && IsAlive(c)) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (c is T && IsAlive(c)) list.Add((T)(object)c);
			foreach (Transform child in go.transformValue.children)
				if (IsAlive(child)) CollectInChildren(child.gameObject, includeInactive, list);
		}

		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in PlayerLoop.objects)
				{
					if (go.transformValue.parentValue != null || go.name != rootName || !go.activeInHierarchy) continue;
					if (slash < 0) return go;
					Transform t = go.transformValue.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in PlayerLoop.objects)
				if (go.name == name && !go.destroyed && go.activeInHierarchy) return go;
			return null;
		}
	}
}
