/*
 * Shows a popup listing messages in an EnhancedScroller whose cells are MessageItem views, and
 * passes each item's delete, detail and receipt clicks, and the receive-all button, to handlers
 * supplied in Params. OnBuild reads Params from paramBuffer, sets this class as the scroller
 * delegate, starts listening for scroll changes and then calls SetData. SetData can be called
 * again later with new Params to rebuild the list. dataList holds the current items for the
 * delegate methods. scrollSize is recomputed on each reload and read by the arrow logic that runs
 * on every scroll change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.popup
{
	public class MessageListPopup : Popup, IEnhancedScrollerDelegate
	{
		/// <summary>
		/// Each handler receives the popup along with the message id, so it can reach the popup,
		/// for example to call SetData again.
		/// </summary>
		public new class Params : Popup.Params
		{
			/// <summary>プレゼント受取が可能か</summary>
			public bool isReceipt;
			/// <summary>空の文言</summary>
			public string emptyText;
			/// <summary>お知らせの文言</summary>
			public string noticeText;
			/// <summary>全て受け取るボタンの文言</summary>
			public string receiptText;
			/// <summary>メッセージ</summary>
			public MessageItem.Params[] itemParamsArray;
			/// <summary>削除ボタンが押された時のハンドラ</summary>
			public Action<long, MessageListPopup> onClickedItemDeleteHandler;
			/// <summary>詳細ボタンが押された時のハンドラ</summary>
			public Action<long, MessageListPopup> onClickedItemDetailHandler;
			/// <summary>受取ボタンが押された時のハンドラ</summary>
			public Action<long, MessageListPopup> onClickedItemReceiptHandler;
			/// <summary>全てを受け取るボタンが押された時のハンドラ</summary>
			public Action<MessageListPopup> onClickedAllReceiptHandler;
		}
		
		#region SerializeField
		[SerializeField] private GameObject objUpArrow;
		[SerializeField] private GameObject objDownArrow;
		[SerializeField] private Text textEmpty;
		[SerializeField] private Text textNotice;
		[SerializeField] private GameObject objReceiptBtn;
		[SerializeField] private Text textReceipt;
		[SerializeField] private RectTransform rectTransReceiptBtnBase;
		[SerializeField] private float itemHeight;
		[SerializeField] private EnhancedScroller enhancedScroller;
		[SerializeField] private EnhancedScrollerCellView cellViewPrefab;
		#endregion

		/// <summary>
		/// Rebuilt from itemParamsArray on every UpdateItem; its Count is the cell count given to
		/// the scroller.
		/// </summary>
		private SmallList<MessageItem.Params> dataList;
		private ScrollRect scrollRect;
		/// <summary>
		/// Content height minus viewport height after the last reload; zero or less means the whole
		/// list fits and no arrows are shown.
		/// </summary>
		private float scrollSize;
		
		#region Initialize / Close / Update
		protected override void OnAwake()
		{
			base.OnAwake();
			dataList = new SmallList<MessageItem.Params>();
		}
		protected override void OnBuild()
		{
			base.OnBuild();

			objUpArrow.SetActive(false);
			objDownArrow.SetActive(false);
			
			var p = (MessageListPopup.Params)(paramBuffer);
			
			textEmpty.text = p.emptyText;
			textNotice.text = p.noticeText;
			textReceipt.text = p.receiptText;
			
			ResetReceiptPosition();
			
			// Both assignments must come before SetData, because SetData reads scrollRect and
			// ReloadData asks this delegate for cell counts and views.
			enhancedScroller.Delegate = this;
			scrollRect = enhancedScroller.ScrollRect;
			scrollRect.onValueChanged.AddListener(OnEventDrag);
			
			SetData(p);
		}
		protected override void OnClose()
		{
			base.OnClose();
			
			// Removes the listener added in OnBuild so scroll events stop calling UpdateArrow once
			// the popup closes.
			scrollRect.onValueChanged.RemoveListener(OnEventDrag);
		}
		private void ResetReceiptPosition()
		{
			// Right edge of the label: its x offset plus its text width, e.g. 40 + 160 = 200, so
			// the base below moves to x = -100.
			var width = textReceipt.rectTransform.anchoredPosition.x + textReceipt.preferredWidth;

			var a = rectTransReceiptBtnBase.anchoredPosition;
			a.x = width * (-0.5f);
			rectTransReceiptBtnBase.anchoredPosition = a;
		}
		#endregion

		#region SetData
		public void SetData(MessageListPopup.Params p)
		{
			if (p.itemParamsArray == null || p.itemParamsArray.Length <= 0) {
				textEmpty.gameObject.SetActive(true);
				enhancedScroller.gameObject.SetActive(false);
				// With no items the content is put back at the top, so a later non-empty list does
				// not start at an old scroll offset.
				scrollRect.content.SetAnchoredPositionY(0);
			} else {
				textEmpty.gameObject.SetActive(false);
				enhancedScroller.gameObject.SetActive(true);
				UpdateItem(p);
			}
			
			// The notice text and the receive-all button are never shown together.
			textNotice.gameObject.SetActive(!p.isReceipt);
			objReceiptBtn.SetActive(p.isReceipt);
		}
		private void UpdateItem(MessageListPopup.Params p)
		{
			// Read before ReloadData so the previous scroll offset can be kept or clamped
			// afterwards.
			var posiY = scrollRect.content.anchoredPosition.y;
			
			dataList.Clear();
			for (int i = 0; i < p.itemParamsArray.Length; ++i) {
				dataList.Add(p.itemParamsArray[i]);
			}
			
			enhancedScroller.ReloadData();
			
			var scrollView = enhancedScroller.ScrollRectSize;
			var contentsH = scrollRect.content.rect.height;
			
			scrollSize = contentsH - scrollView;
			
			// Clamps when the list has shrunk, e.g. content 1000 and view 600 give scrollSize 400,
			// so a saved offset of 550 becomes 400.
			if ( scrollSize > 0 && scrollSize < posiY ) {
				scrollRect.content.SetAnchoredPositionY(scrollSize);
			}
			
			UpdateArrow();
		}
		private void UpdateArrow()
		{
			if (scrollSize <= 0) {
				objUpArrow.SetActive(false);
				objDownArrow.SetActive(false);
			} else {
				// One item's height as a share of the scroll range, e.g. 100 / 400 = 0.25; at
				// normalizedY 0.8 the up arrow is hidden (0.8 > 0.75) and the down arrow is shown
				// (0.8 ≥ 0.25).
				var itemH = itemHeight / scrollSize;
				var normalizedY = scrollRect.normalizedPosition.y;
				
				var up = normalizedY <= 1-itemH;
				var down = normalizedY >= itemH;
				
				objUpArrow.SetActive(up);
				objDownArrow.SetActive(down);
			}
		}
		#endregion
		
		#region EventCallback
		private void OnEventDrag(Vector2 value)
		{
			UpdateArrow();
		}
		#endregion
		
		#region EnhancedScroller
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			return dataList.Count;
		}
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return itemHeight;
		}
		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			// Cell views are reused by the scroller, so the callback and stripe flag are written
			// into the data for this index before SetData.
			var cellView = enhancedScroller.GetCellView(cellViewPrefab) as MessageItem;
			if (cellView != null) {
				cellView.name = dataIndex.ToString();
				dataList[dataIndex].clickedCallback = OnClickedItem;
				dataList[dataIndex].isOdd = dataIndex%2 == 0 ? false : true;// まず最初のセルから反対色で
				cellView.SetData(dataList[dataIndex]);
			}
			
			return cellView;
		}
		#endregion
		#region MessageItem.Event
		public void OnClickedAllReceipt(GameObject btn)
		{
			var p = (MessageListPopup.Params)(paramBuffer);
			if (p.onClickedAllReceiptHandler != null) {
				p.onClickedAllReceiptHandler(this);
			}
		}
		/// <summary>
		/// Any other button type is ignored.
		/// </summary>
		private void OnClickedItem(long objectId, MessageItem.BUTTON_TYPE buttonType)
		{
			switch (buttonType)
			{
			case MessageItem.BUTTON_TYPE.Delete:
				DeleteMessage(objectId);
				break;
			case MessageItem.BUTTON_TYPE.Detail:
				OpenDetailPopup(objectId);
				break;
			case MessageItem.BUTTON_TYPE.Receipt:
				ReceiptItem(objectId);
				break;
			}
		}
		private void OpenDetailPopup(long objectId)
		{
			var p = (MessageListPopup.Params)(paramBuffer);
			if (p.onClickedItemDetailHandler != null) {
				p.onClickedItemDetailHandler(objectId, this);
			}
		}
		private void ReceiptItem(long objectId)
		{
			var p = (MessageListPopup.Params)(paramBuffer);
			if (p.onClickedItemReceiptHandler != null) {
				p.onClickedItemReceiptHandler(objectId, this);
			}
		}
		private void DeleteMessage(long objectId)
		{
			var p = (MessageListPopup.Params)(paramBuffer);
			if (p.onClickedItemDeleteHandler != null) {
				p.onClickedItemDeleteHandler(objectId, this);
			}
		}
		#endregion
	}
}
