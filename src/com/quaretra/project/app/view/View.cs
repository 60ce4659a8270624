/*
 * Base for the views: it caches its transforms, keeps a shown flag beside GameObject activation,
 * maps event values to callbacks, and holds child views under tags. Views walks those children
 * depth first, and IsDoneHierarchy uses that walk to check every IWaitable below.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view
{
	public class View : MonoBehaviour
	{
		public delegate void ColorCallback(Image image, Color baseColor, int index);

		#region Cache
		private Transform cachedTransform = null;
		private RectTransform cachedRectTransform = null;

		public Transform CachedTransform
		{
			get
			{
				// Unity's == null is also true for a destroyed object, so a stale cache is read
				// again.
				if (cachedTransform == null)
					cachedTransform = transform;
				return cachedTransform;
			}
		}

		public RectTransform CachedRectTransform
		{
			get
			{
				if (cachedRectTransform == null)
					cachedRectTransform = transform as RectTransform;
				return cachedRectTransform;
			}
		}
		#endregion

		#region Visible
		protected bool isShown = true;

		public bool IsShown
		{
			get { return isShown; }
		}

		public bool IsActivate
		{
			get { return gameObject.activeSelf; }
		}

		public virtual void Show()
		{
			isShown = true;
			gameObject.SetActive(true);
		}

		public virtual void Hide()
		{
			isShown = false;
			gameObject.SetActive(false);
		}

		public virtual void Refresh()
		{
		}

		/// <summary>
		/// Active and Inactive change activation only, so IsShown and IsActivate can disagree
		/// afterwards.
		/// </summary>
		public void Active()
		{
			gameObject.SetActive(true);
		}

		public void Inactive()
		{
			gameObject.SetActive(false);
		}
		#endregion

		#region Event
		private Dictionary<int, Action<int, object>> events = null;

		public void BindEvent<T>(T evt, Action<int, object> callback)
		{
			if (events == null)
				events = new Dictionary<int, Action<int, object>>();
			// The key is the event's integer value, so an enum member worth 2 gives key 2. Each
			// key holds one callback, and a later bind replaces the earlier one. Values of
			// different enums that share a number share a slot.
			events[Convert.ToInt32(evt)] = callback;
		}

		public void RemoveEvent<T>(T evt)
		{
			if (events != null)
				events.Remove(Convert.ToInt32(evt));
		}

		public Action<int, object> FindEvent<T>(T evt)
		{
			Action<int, object> callback;
			if (events != null && events.TryGetValue(Convert.ToInt32(evt), out callback))
				return callback;
			return null;
		}

		public void DoEvent<T>(T evt, object arg = null)
		{
			var callback = FindEvent(evt);
			if (callback != null)
				callback(Convert.ToInt32(evt), arg);
		}
		#endregion

		#region Views
		private Dictionary<string, List<View>> viewMap = null;

		public void AddView(string tag, View view)
		{
			if (view == null)
				return;
			if (viewMap == null)
				viewMap = new Dictionary<string, List<View>>();
			List<View> list;
			if (!viewMap.TryGetValue(tag, out list))
			{
				list = new List<View>();
				viewMap.Add(tag, list);
			}
			list.Add(view);
		}

		public IEnumerable<View> Views(bool withHierarchy = false)
		{
			if (viewMap == null)
				yield break;
			foreach (var list in viewMap.Values)
			{
				foreach (var v in list)
				{
					// Unity's bool test skips destroyed views, which are still left in the lists.
					if (!v)
						continue;
					yield return v;
					if (withHierarchy)
					{
						// Each view is followed by its own registered views before its next
						// sibling, so the walk is depth first.
						foreach (var vv in v.Views(true))
							yield return vv;
					}
				}
			}
		}

		public bool IsDoneHierarchy
		{
			get
			{
				// The view itself is not checked, only views registered under it; with none
				// registered the answer is true.
				foreach (var v in Views(true))
				{
					var waitable = v as IWaitable;
					if (waitable != null && !waitable.IsDone)
						return false;
				}
				return true;
			}
		}

		public GameObject FindObject(string path)
		{
			var child = transform.Find(path);
			return child != null ? child.gameObject : null;
		}
		#endregion

		#region Color
		protected ColorCallback colorCallback = null;

		public void SetColorCallback(ColorCallback callback)
		{
			colorCallback = callback;
		}
		#endregion
	}
}
