/*
 * Shows one special store item and forwards detail and buy presses to the callbacks in Params.
 * Cancel goes through a warning callback when one is set.
 */
using System;
using UnityEngine;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
	public class SpecialStorePopup : Popup
	{
		public class Params : Popup.Params
		{
			public SpecialStoreItem.Param itemParam;
			public Action<Popup> detailClickedCallback;
			public Action<SpecialStorePopup> buyClickedCallback;
			public Action<SpecialStorePopup> warningConfirmCallback;
		}

		#region SerializeField
		[SerializeField] private SpecialStoreItem item = null;
		#endregion

		protected override void OnBuild()
		{
			base.OnBuild();

			var param = (Params)paramBuffer;
			item.Refresh(param.itemParam);
		}

		// Leaving the offer asks first (the warning popup closes this one when confirmed).
		protected override bool OnClickOverride(GameObject go)
		{
			var param = (Params)paramBuffer;
			// Ok always passes; Cancel passes only when no warning callback is given.
			if (!retBuffer.isOk && param.warningConfirmCallback != null)
			{
				param.warningConfirmCallback(this);
				return false;
			}
			return true;
		}

		public void OnDetail(GameObject go)
		{
			var param = (Params)paramBuffer;
			// The detail callback gets the popup as a plain Popup, while the buy callback below
			// gets it typed as SpecialStorePopup.
			if (param.detailClickedCallback != null)
				param.detailClickedCallback(this);
		}

		public void OnBuy(GameObject go)
		{
			var param = (Params)paramBuffer;
			if (param.buyClickedCallback != null)
				param.buyClickedCallback(this);
		}
	}
}
