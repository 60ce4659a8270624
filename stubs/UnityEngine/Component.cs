// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines run by PlayerLoop).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go == null ? null : go.transform; }
		}

		public override string name
		{
			get { return go == null ? null : go.name; }
			set { if (go != null) go.name = value; }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return go.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || !mb.awoken || go == null || !go.activeInHierarchy) return;
				if (value) PlayerLoop.SendEnable(mb);
				else PlayerLoop.SendDisable(mb);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && IsAlive(this) && go != null && go.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool enableSent;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!IsAlive(this) || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return PlayerLoop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) routine.done = true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			PlayerLoop.StopCoroutines(this, routine);
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this, null);
		}
	}
}
