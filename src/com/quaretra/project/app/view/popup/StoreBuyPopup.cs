/*
 * Shows a purchase confirmation by first hiding every store item widget, then activating and
 * filling only the one that matches Params.type. Each case copies only the fields its widget uses
 * from Params, such as path, price, symbol or card pack data. Recommend, FenmevanCoin and Special
 * also bind their Detail event to detailClickedCallback. When isGift is set, the OK button moves
 * right and a gift button appears; clicks on it go to giftClickedCallback instead of the base
 * click handling.
 */
namespace com.quaretra.project.app.view.popup
{
	using Ext.Unity3D;
	using Ext.Unity3D.Cdn;
	using UnityEngine;
	using UnityEngine.UI;
	using com.quaretra.project.app.view.sub;
	using Ext.Unity3D.UI;

	public class StoreBuyPopup : Popup
	{
		[SerializeField] DiamondStoreItem diamondStoreItem;
		[SerializeField] StoreItem rhythmPointStoreItem;
		[SerializeField] StoreItem headphoneStoreItem;
		[SerializeField] CardPackStoreItem cardPackStoreItem;
		[SerializeField] InvenExpandStoreItem invenExpandStoreItem;
		[SerializeField] RecommendStoreItem recommendStoreItem;
		[SerializeField] FenmevanCoinStoreItem fenmevanCoinStoreItem;
		[SerializeField] SpecialStoreItem specialStoreItem;
		[SerializeField] ButtonCache btnGift;

		protected override void OnBuild()
		{
			base.OnBuild();

			Params param = (Params)paramBuffer;

			// The caller sets the vertical anchored position of the message area.
			messageBase.rectTransform.SetAnchoredPositionY(param.messageHeight);

			// Every widget is deactivated first, so after the switch only the widget for
			// param.type is active.
			diamondStoreItem.Inactive();
			rhythmPointStoreItem.Inactive();
			headphoneStoreItem.Inactive();
			cardPackStoreItem.Inactive();
			invenExpandStoreItem.Inactive();
			recommendStoreItem.Inactive();
			fenmevanCoinStoreItem.Inactive();
			specialStoreItem.Inactive();

			switch (param.type)
			{
			case TYPE.Diamond:
				{
					// Diamond and Special are the only types that pass priceSymbol on to their
					// widget.
					DiamondStoreItem.Param itemParam = new DiamondStoreItem.Param();
					itemParam.itemPath = param.itemPath;
					itemParam.price = param.price;
					itemParam.priceSymbol = param.priceSymbol;

					diamondStoreItem.Active();
					diamondStoreItem.Refresh(itemParam);
				}
				break;
			case TYPE.RhythmPoint:
				{
					// RhythmPoint and Headphone start from the Param returned by the widget's
					// GetParam() rather than a new one, and overwrite only the path and price.
					StoreItem.Param itemParam = rhythmPointStoreItem.GetParam();
					itemParam.itemPath = param.itemPath;
					itemParam.price = param.price;

					rhythmPointStoreItem.Active();
					rhythmPointStoreItem.Refresh(itemParam);
				}
				break;
			case TYPE.Headphone:
				{
					StoreItem.Param itemParam = headphoneStoreItem.GetParam();
					itemParam.itemPath = param.itemPath;
					itemParam.price = param.price;

					headphoneStoreItem.Active();
					headphoneStoreItem.Refresh(itemParam);
				}
				break;
			case TYPE.CardPack:
				{
					CardPackStoreItem.Param itemParam = new CardPackStoreItem.Param();
					itemParam.itemPath = param.itemPath;
					itemParam.price = param.price;
					// Card packs also take the normal and reflection flags and the pack index from
					// the caller.
					itemParam.isNormal = param.isNormal;
					itemParam.isReflection = param.isReflection;
					itemParam.packIndex = param.packIndex;

					cardPackStoreItem.Active();
					cardPackStoreItem.Refresh(itemParam);
				}
				break;
			case TYPE.InvenExpand:
				{
					InvenExpandStoreItem.Param itemParam = new InvenExpandStoreItem.Param();
					itemParam.itemPath = param.itemPath;
					itemParam.price = param.price;
					itemParam.isPriceMax = param.isPriceMax;
					itemParam.priceMax = param.price;

					invenExpandStoreItem.Active();
					invenExpandStoreItem.Refresh(itemParam);
				}
				break;
			case TYPE.Recommend:
				{
					RecommendStoreItem.Param itemParam = new RecommendStoreItem.Param();
					itemParam.itemPath = param.itemPath;
					itemParam.price = param.price;
					itemParam.igonre = true;

					recommendStoreItem.Active();
					recommendStoreItem.Refresh(itemParam);
					// The handler captures this build's param, so a null detailClickedCallback
					// makes the Detail click do nothing.
					recommendStoreItem.BindEvent(RecommendStoreItem.EVENT.Detail, (int evt, object arg) => {
						if (param.detailClickedCallback != null)
							param.detailClickedCallback(this);
					});
				}
				break;
			case TYPE.FenmevanCoin:
				{
					FenmevanCoinStoreItem.Param itemParam = new FenmevanCoinStoreItem.Param();
					itemParam.itemPath = param.itemPath;
					itemParam.price = param.price;
					itemParam.igonre = true;

					fenmevanCoinStoreItem.Active();
					fenmevanCoinStoreItem.Refresh(itemParam);
					fenmevanCoinStoreItem.BindEvent(FenmevanCoinStoreItem.EVENT.Detail, (int evt, object arg) => {
						if (param.detailClickedCallback != null)
							param.detailClickedCallback(this);
					});
				}
				break;
			case TYPE.Special:
				{
					SpecialStoreItem.Param itemParam = specialStoreItem.GetParam();
					// Special is the only widget that receives the download path as imagePath
					// rather than itemPath.
					itemParam.imagePath = param.itemPath;
					itemParam.price = param.price;
					itemParam.priceSymbol = param.priceSymbol;

					specialStoreItem.Active();
					specialStoreItem.Refresh(itemParam);
					specialStoreItem.BindEvent(SpecialStoreItem.EVENT.Detail, (int evt, object arg) => {
						if (param.detailClickedCallback != null)
							param.detailClickedCallback(this);
					});
				}
				break;
			}

			if (param.isGift)
			{
				// With a gift option, OK sits at x 132 beside the gift button; without one, OK is
				// centred at x 0 and the gift button is hidden.
				btnOk.rectTransform.SetAnchoredPositionX(132f);
				btnGift.Text = param.btnGiftText;
				btnGift.gameObject.SetActive(true);
				btnGift.IsSweep = true;
			}
			else
			{
				btnOk.rectTransform.SetAnchoredPositionX(0f);
				btnGift.gameObject.SetActive(false);
			}
		}

		protected override bool OnClickOverride(GameObject go)
		{
			// A gift click is handled here and returns false without calling the base handler;
			// every other click goes to the base class.
			if (go == btnGift.gameObject)
			{
				Params param = (Params)paramBuffer;
				if (param.giftClickedCallback != null)
					param.giftClickedCallback(this);

				return false;
			}

			return base.OnClickOverride(go);
		}

		/// <summary>
		/// Chooses which single store widget OnBuild activates and fills.
		/// </summary>
		public enum TYPE
		{
			Diamond,
			RhythmPoint,
			Headphone,
			CardPack,
			InvenExpand,
			Recommend,
			Special,
			FenmevanCoin,
		}

		public class Params : Popup.Params
		{
			public int messageHeight;
			public TYPE type;
			public WWWFile.DownloadPath itemPath;
			public bool isGift;
			public string btnGiftText;
			public bool isPriceMax;
			public string price;
			/// <summary>
			/// Defaults to an empty string, so Diamond and Special show no symbol unless the caller
			/// sets one.
			/// </summary>
			public string priceSymbol = string.Empty;
			public bool isNormal;
			public bool isReflection;
			public int packIndex;
			public System.Action<StoreBuyPopup> giftClickedCallback;
			public System.Action<StoreBuyPopup> detailClickedCallback;
		}
	}
}
