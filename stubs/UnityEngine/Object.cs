// Stand-in for the Unity engine: UnityEngine.Object with Unity's null semantics, Destroy, Instantiate, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal bool destroyQueued;
		string objectName;

		public virtual string name
		{
			// Still readable after the object is destroyed; Unity throws a
			// MissingReferenceException there.
			get { return objectName; }
			set { objectName = value; }
		}

		internal static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !IsAlive(a), bNull = !IsAlive(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return (name ?? "") + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			if (!IsAlive(obj) || obj.destroyQueued) return;
			obj.destroyQueued = true;
			PlayerLoop.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.dontDestroyOnLoad = true;
		}

		// The components of type T on active objects, as Unity's FindObjectsOfType (for the host).
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			// Only components are gathered, so asking for GameObject gives an empty array here,
			// where Unity lists the active GameObjects.
			List<T> found = new List<T>();
			foreach (GameObject go in PlayerLoop.objects)
				if (IsAlive(go) && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T && IsAlive(c)) found.Add((T)(Object)c);
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp != null) go = comp.gameObject;
			if (go == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Cloner.CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = Cloner.CloneTree(go, parent, map);
			clone.name = go.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					Cloner.CopyFields(pair.Key, pair.Value, map);
			clone.SetActive(go.activeSelf);
			return comp != null ? map[comp] : clone;
		}
	}

	// Copies Unity-serialized state (public or [SerializeField] fields) and remaps references inside a cloned hierarchy.
	internal static class Cloner
	{
		internal static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name, parent, false);
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.CopyFrom(src.transform);
			foreach (Component c in src.components)
			{
				if (c is Transform || !IsAlive(c)) continue;
				Component nc = dst.AddComponentInternal(c.GetType(), false);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children.ToArray())
			{
				if (!IsAlive(child)) continue;
				GameObject cc = CloneTree(child.gameObject, dst.transform, map);
				cc.activeSelfValue = child.gameObject.activeSelf;
			}
			return dst;
		}

		static bool IsAlive(Object o)
		{
			return Object.IsAlive(o);
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			for (; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
				}
			}
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				object v;
				if (TryCopyValue(f.GetValue(src), f.FieldType, map, 0, out v)) f.SetValue(dst, v);
			}
		}

		static bool TryCopyValue(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = null;
			if (depth > 8) return false;
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object o = v as Object, mapped;
				result = o != null && map.TryGetValue(o, out mapped) ? mapped : v;
				return true;
			}
			if (type.IsValueType || type == typeof(string)) { result = v; return true; }
			if (typeof(Delegate).IsAssignableFrom(type)) return false;
			if (typeof(Events.UnityEventBase).IsAssignableFrom(type))
			{
				result = v == null ? null : Activator.CreateInstance(v.GetType(), true);
				return true;
			}
			// A null array, list or serializable object stays null in the clone; Unity's
			// serializer gives back an empty array or list or a new instance.
			if (v == null) return true;
			if (type.IsArray)
			{
				Array a = (Array)v;
				Type et = type.GetElementType();
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (TryCopyValue(a.GetValue(i), et, map, depth + 1, out e)) na.SetValue(e, i);
				}
				result = na;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				IList nl = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v)
				{
					object e;
					TryCopyValue(item, et, map, depth + 1, out e);
					nl.Add(e);
				}
				result = nl;
				return true;
			}
			if (type.IsClass && v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(v.GetType());
				foreach (FieldInfo f in SerializedFields(v.GetType()))
				{
					object e;
					if (TryCopyValue(f.GetValue(v), f.FieldType, map, depth + 1, out e)) f.SetValue(n, e);
				}
				result = n;
				return true;
			}
			return false;
		}
	}
}
