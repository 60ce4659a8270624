//////////////////////////////////////////////////////////////////////////////////////////////////////
// 음악 랭킹 아이템 표시.
//////////////////////////////////////////////////////////////////////////////////////////////////////
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	/////////////////////////////////////////////////////////////////////////////
	// MusicRankingItem
	/////////////////////////////////////////////////////////////////////////////
	public class MusicRankingItem : View {
		[SerializeField] private Button button;
		/// <summary>
		/// Template until the first SetItem, then the clone placed under this view.
		/// </summary>
		[SerializeField] private RankingItem item;
		private bool isInstantiate;

		private void Awake()
		{
			this.isInstantiate = false;
		}

		/// <summary>
		/// Sets the item.
		/// </summary>
		public void SetItem(RankingItem.Params p, Action<GameObject> callback = null) {
			if(this.item == null)
				return;

			// After the first successful call only the item is refreshed; a callback passed later
			// is not used.
			if(this.isInstantiate)
				this.item.Refresh(p);
			else {
				var go = GameObject.Instantiate(this.item.gameObject) as GameObject;
				// A failed clone or a missing RankingItem leaves isInstantiate false, so the next
				// call retries.
				if(go == null)
					return;
				
				// settings.
				go.name = this.item.name;
				go.transform.SetParent(this.transform);
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				var view = go.GetComponent<RankingItem>();
				if(view == null)
					return;
				// Switching to the clone makes later refreshes update the visible copy, not the
				// template.
				this.item = view;
				this.item.Refresh(p);

				this.isInstantiate = true;
				// Clearing first leaves one listener, which reports this view's GameObject to the
				// callback.
				this.button.onClick.RemoveAllListeners();
				this.button.onClick.AddListener(() => {
					if(callback != null)
						callback(this.gameObject);
				});
			}
		}
	}
}
