/*
 * On build it hands itself and the item slot to createItemCallback, so the caller builds the card
 * there; without a callback the slot is left untouched.
 */
using System;
using UnityEngine;

namespace com.quaretra.project.app.view.popup
{
	// The chosen card shown large before it is taken.
	public class SelectCardDetailPopup : Popup
	{
		public class Params : Popup.Params
		{
			public Action<Popup, GameObject> createItemCallback;
		}

		#region SerializeField
		[SerializeField] private GameObject item = null;
		#endregion

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			if (param.createItemCallback != null)
				param.createItemCallback(this, item);
		}
	}
}
