/*
 * Base view that keeps two lazily built registries: integer-keyed event callbacks and child views
 * grouped into per-tag linked lists. Both dictionaries are created on the first add and set back
 * to null when their last entry goes, so every reader checks for null first. The enumerators yield
 * only live views, skipping destroyed ones, and can recurse into each child's own registry to walk
 * a whole view tree. UpdateRemovedViews prunes destroyed entries, and IsDoneHierarchy polls the
 * IWaitable views across that tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.project.app.view {

	public class NView : MonoBehaviour, IEnumerable {
		
		private Transform CachedTransform_;

		public Transform CachedTransform {
			get {
				// Reads transform once and then reuses the stored reference.
				if (null == CachedTransform_) {
					CachedTransform_ = transform;
				}
				return CachedTransform_;
			}
		}

		/// <summary>
		/// 이벤트풀
		/// </summary>
		public Dictionary<int, Action<int, GameObject>> Events { get; set; }

		/// <summary>
		/// 이벤트 실행
		/// </summary>
		/// <remarks>
		/// 델리게이트 선언 보시면 알겠지만 Action<int, GameObject> 를 받습니다.
		/// int는 key 값이 되는것이고, GameObject는 key의 값을 적용 시킬 GameObject라 생각하시면 됩니다.
		/// </remarks>
		/// <param name="key">이벤트풀의 key</param>
		/// <param name="go">값을 적용시킬 GameObject</param>
		public void DoEvent(int key, GameObject go = null) {
			// A missing map, a missing key and a null action all end silently.
			if (null != Events) {
				Action<int, GameObject> action;
				if (Events.TryGetValue(key, out action)) {
					if (null != action) {
						// The key is passed back, so one delegate can serve several keys.
						action(key, go);
					}
				}
			}
		}

		/// <summary>
		/// 이벤트를 이벤트풀에 등록
		/// </summary>
		/// <remarks>
		/// 실제로 이벤트가 실행되는 곳은 DoEvent() 입니다.
		/// </remarks>
		/// <param name="key">이벤트풀 key</param>
		/// <param name="action">이벤트를 등록할 델리게이트</param>
		public void AddEvent(int key, Action<int, GameObject> action) {
			if (null == Events) {
				Events = new Dictionary<int, Action<int, GameObject>>();
			}
			// Dictionary.Add throws on a duplicate key, so remove an existing event before
			// registering the same key again.
			Events.Add(key, action);
		}

		public bool RemoveEvent(int key) {
			if (null != Events) {
				bool ret = Events.Remove(key);
				if (Events.Count == 0) {
					Events = null;
				}
				return ret;
			}
			return false;
		}
		public Action<int, GameObject> FindEvent(int key) {
			if (null != Events) {
				Action<int, GameObject> action;
				if (Events.TryGetValue(key, out action)) {
					return action;
				}
			}
			// null here means either a missing key or a key registered with a null action.
			return null;
		}

		/// <summary>
		/// NView를 tag별 리스트로 묶어서 보관합니다.
		/// </summary>
		public Dictionary<string, LinkedList<NView>> ViewMap { get; private set; }

		private LinkedList<NView> OpenList(string tag)
		{
			if (ViewMap == null) {
				ViewMap = new Dictionary<string, LinkedList<NView>>();
			}
			LinkedList<NView> list;
			if (ViewMap.TryGetValue(tag, out list) == false) {
				list = new LinkedList<NView>();
				ViewMap.Add(tag, list);
			}
			return list;
		}

		public void AddView(string tag, NView view)
		{
			// Unity's bool conversion is false for null and destroyed objects, so these are
			// skipped; the same view can still be added twice.
			if (view) {
				var list = OpenList(tag);
				list.AddLast(view);
			}
		}

		public void AddViews(string tag, IEnumerable<NView> views)
		{
			// The tag's list is created even when views yields nothing live, which leaves an empty
			// list under that tag.
			var list = OpenList(tag);
			foreach (var v in views) {
				if (v) {
					list.AddLast(v);
				}
			}
		}

		public bool RemoveView(string tag, NView view)
		{
			if (ViewMap != null) {
				LinkedList<NView> list;
				if (ViewMap.TryGetValue(tag, out list)
				&&  list.Remove(view)) {
					if (list.Count == 0) {
						// An emptied list takes its tag with it, which may also set ViewMap to
						// null.
						RemoveViews(tag);
					}
					return true;
				}
			}
			return false;
		}

		public bool RemoveViews(string tag)
		{
			if (ViewMap != null) {
				if (ViewMap.Remove(tag)) {
					if (ViewMap.Count == 0) {
						ViewMap = null;
					}
					return true;
				}
			}
			return false;
		}

		public LinkedList<NView> FindViews(string tag)
		{
			if (ViewMap != null) {
				LinkedList<NView> views;
				if (ViewMap.TryGetValue(tag, out views)) {
					// Returns the registry's own list, not a copy, and it may still hold destroyed
					// views.
					return views;
				}
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			// Lets foreach over an NView walk its direct live views.
			foreach (var v in Views()) {
				yield return v;
			}
		}

		public IEnumerable Views(bool withHierarchy = false)
		{
			if (ViewMap != null) {
				foreach (var list in ViewMap.Values) {
					foreach (var v in list) {
						if (v) {
							yield return v;
							// Pre-order: each view is followed by its whole subtree. The recursion
							// has no cycle check, so a view must not be registered beneath itself.
							if (withHierarchy) {
								foreach (var vv in v.Views(true)) {
									yield return vv;
								}
							}
						}
					}
				}
			}
		}

		public IEnumerable<T> Views<T>(bool withHierarchy = false) where T : class
		{
			if (ViewMap != null) {
				foreach (var list in ViewMap.Values) {
					foreach (var v in list) {
						if (v) {
							// Views that are not T are not yielded but are still searched, so
							// matching grandchildren are found under non-matching parents.
							if((v as T) != null) {
								yield return v as T;
							}
							if (withHierarchy) {
								foreach (var vv in v.Views<T>(true)) {
									yield return vv;
								}
							}
						}
					}
				}
			}
		}

		public IEnumerable<NView> ViewsByTag(string tag, bool withHierarchy = false)
		{
			if (ViewMap != null) {
				LinkedList<NView> find;
				if (ViewMap.TryGetValue(tag, out find)) {
					foreach (var v in find) {
						if (v) {
							yield return v;
							if (withHierarchy) {
								foreach (var vv in v.ViewsByTag(tag, true)) {
									yield return vv;
								}
							}
						}
					}
				}
				// Next, children filed under other tags are searched for nested lists with this
				// tag. When the tag is absent, find is null and no list is skipped.
				if (withHierarchy) {
					foreach (var list in ViewMap.Values) {
						if (find == list) {
							continue;
						}
						foreach (var v in list) {
							if (v) {
								foreach (var vv in v.ViewsByTag(tag, true)) {
									yield return vv;
								}
							}
						}
					}
				}
			}
		}

		public IEnumerable<T> ViewsByTag<T>(string tag, bool withHierarchy = false) where T : class
		{
			if (ViewMap != null) {
				LinkedList<NView> find;
				if (ViewMap.TryGetValue(tag, out find)) {
					foreach (var v in find) {
						if (v) {
							if((v as T) != null) {
								yield return v as T;
							}
							if (withHierarchy) {
								foreach (var vv in v.ViewsByTag<T>(tag, true)) {
									yield return vv;
								}
							}
						}
					}
				}
				if (withHierarchy) {
					foreach (var list in ViewMap.Values) {
						if (find == list) {
							continue;
						}
						foreach (var v in list) {
							if (v) {
								foreach (var vv in v.ViewsByTag<T>(tag, true)) {
									yield return vv;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 없어진 놈을 찾아서 리스트에서 제거
		/// </summary>
		/// <param name="withHierarchy">하위계층도 검사하느냐?</param>
		public int UpdateRemovedViews(bool withHierarchy = false)
		{
			if (ViewMap == null) return 0;

			int numberOfRemovedViews = 0;
			LinkedList<string> removeTags = null;
			foreach (var pair in ViewMap) {
				var nodeList = pair.Value;
				var node = nodeList.First;
				while(node != null) {
					var view = node.Value;
					// Unity's overloaded == makes a destroyed view compare equal to null.
					if (view == null) {
						var node2 = node;
						// Advance before removing so the loop keeps a valid next node.
						node = node.Next;
						nodeList.Remove(node2);
						++numberOfRemovedViews;
						if (nodeList.Count == 0) {
							if (removeTags == null) {
								removeTags = new LinkedList<string>();
							}
							// Tags are collected here and removed after the loop, because changing
							// ViewMap while enumerating it throws.
							removeTags.AddLast(pair.Key);
						}
					} else {
						node = node.Next;
						if (withHierarchy) {
							// Only live views are searched. Example: a tag holding [destroyed,
							// live, destroyed] loses two entries, and this returns 2 plus the live
							// view's own count.
							numberOfRemovedViews += view.UpdateRemovedViews(true);
						}
					}
				}
			}

			if (removeTags != null) {
				foreach (var tag in removeTags) {
					ViewMap.Remove(tag);
				}
				if (ViewMap.Count == 0) {
					ViewMap = null;
				}
			}

			return numberOfRemovedViews;
		}

		public bool IsDoneHierarchy {
			get {
				// Only registered views are checked, not this view itself; with no IWaitable views
				// the result is true.
				foreach (var view in Views<IWaitable>(true)) {
					if (view.IsDone == false) {
						return false;
					}
				}
				return true;
			}
		}
	}
}
