/*
 * Builds a list of cards from a hidden template and inserts a clone of a hidden artist header
 * before each card whose createItemCallback returns false. Clicks report the card's index, there
 * is no selection state, and closing destroys every clone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.project.app.view.popup
{
	// Cards to choose from, grouped by artist: an artist header before each new artist, then its cards.
	public class SelectCardPopup : Popup
	{
		public class Params : Popup.Params
		{
			public int itemCount;
			// returns true when the item needs no artist header before it
			public Func<Popup, int, GameObject, bool> createItemCallback;
			public Action<Popup, int, GameObject> createArtistCallback;
			public Action<Popup, int, GameObject> profileClickedCallback;
		}

		#region SerializeField
		[SerializeField] private GameObject item = null;
		[SerializeField] private GameObject artist = null;
		#endregion

		private readonly List<GameObject> items = new List<GameObject>();
		private readonly List<GameObject> artists = new List<GameObject>();

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			item.SetActive(false);
			artist.SetActive(false);
			for (int i = 0; i < param.itemCount; ++i)
			{
				var go = Instantiate(item, item.transform.parent);
				go.SetActive(true);
				items.Add(go);
				// A null callback counts as true, so no headers are made.
				bool skipArtist = param.createItemCallback == null || param.createItemCallback(this, i, go);
				if (!skipArtist)
				{
					var header = Instantiate(artist, artist.transform.parent);
					header.SetActive(true);
					artists.Add(header);
					// Taking the card's sibling index places the header just before the card when
					// both share a parent.
					header.transform.SetSiblingIndex(go.transform.GetSiblingIndex());
					if (param.createArtistCallback != null)
						param.createArtistCallback(this, i, header);
				}
			}
		}

		protected override void OnClose()
		{
			base.OnClose();

			foreach (var go in items)
				Destroy(go);
			foreach (var go in artists)
				Destroy(go);
			items.Clear();
			artists.Clear();
		}

		// Called by an item's button with the item itself.
		public void OnClickItem(GameObject go)
		{
			// Headers are kept in their own list, so a click on anything but a card clone gives -1
			// and is ignored.
			int index = items.IndexOf(go);
			var param = (Params)paramBuffer;
			if (index >= 0 && param.profileClickedCallback != null)
				param.profileClickedCallback(this, index, go);
		}
	}
}
