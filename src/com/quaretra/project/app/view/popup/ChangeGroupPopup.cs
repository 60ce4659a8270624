/*
 * Clones a hidden template once per item under the template's parent, lets the caller fill each
 * clone, then selects the starting index. Changing the selection calls deselect on the old item
 * before select on the new one. Clicks are reported as the item's index, and closing destroys the
 * clones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.project.app.view.popup
{
	// A list of groups: one item per group, built by the caller's callbacks.
	public class ChangeGroupPopup : Popup
	{
		public class Params : Popup.Params
		{
			public int selectedIndex = -1;
			public int itemCount;
			public Action<Popup, int, GameObject> createItemCallback;
			public Action<Popup, int, GameObject> selectItemCallback;
			public Action<Popup, int, GameObject> deselectItemCallback;
			public Action<Popup, int> groupClickedCallback;
		}

		#region SerializeField
		[SerializeField] private GameObject item = null;
		#endregion

		/// <summary>
		/// Holds the clones in creation order, so a clone's place in this list is the index passed
		/// to every callback.
		/// </summary>
		private readonly List<GameObject> items = new List<GameObject>();
		private int selectedIndex = -1;

		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				var param = (Params)paramBuffer;
				// Indices outside 0..items.Count-1, such as the default -1, skip the callback, so
				// setting -1 only clears the old selection.
				if (0 <= selectedIndex && selectedIndex < items.Count && param.deselectItemCallback != null)
					param.deselectItemCallback(this, selectedIndex, items[selectedIndex]);
				selectedIndex = value;
				if (0 <= selectedIndex && selectedIndex < items.Count && param.selectItemCallback != null)
					param.selectItemCallback(this, selectedIndex, items[selectedIndex]);
			}
		}

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			// The template stays hidden and is never added to items, so it never gets an index.
			item.SetActive(false);
			for (int i = 0; i < param.itemCount; ++i)
			{
				var go = Instantiate(item, item.transform.parent);
				go.SetActive(true);
				items.Add(go);
				if (param.createItemCallback != null)
					param.createItemCallback(this, i, go);
			}
			SelectedIndex = param.selectedIndex;
		}

		protected override void OnClose()
		{
			base.OnClose();

			foreach (var go in items)
				Destroy(go);
			items.Clear();
		}

		// Called by an item's button with the item itself.
		public void OnClickItem(GameObject go)
		{
			// IndexOf returns -1 for any object not cloned here, and such a click is ignored.
			int index = items.IndexOf(go);
			var param = (Params)paramBuffer;
			if (index >= 0 && param.groupClickedCallback != null)
				param.groupClickedCallback(this, index);
		}
	}
}
