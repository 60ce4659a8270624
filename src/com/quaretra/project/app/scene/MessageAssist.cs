/*
 * Runs the post box as a chain of server calls and popups. Open keeps a single instance and stores
 * the caller's callback. Start then fetches the message list and, only on success, opens the list
 * popup from parameters that FillItems builds out of MessageControl.DisplayList. Each row action
 * (delete, detail, take, take all) makes a server call behind the loading spinner, then Reload
 * fetches the list again and refills the same listParams in place. Closing the list popup saves
 * the list and fires the stored callback once.
 */
using System;
using System.Collections.Generic;

using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.client;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
	// The post box: the message list, a message's contents, and taking the attachments.
	public class MessageAssist
	{
		/// <summary>
		/// The one live assist. Open reuses it, so a second Open replaces completeCallback, and
		/// Close only drops the reference.
		/// </summary>
		static MessageAssist Instance = null;

		/// <summary>
		/// The caller's callback. It is taken and cleared when the list popup closes, so it fires
		/// at most once per Open.
		/// </summary>
		Popup.OnResultCallback completeCallback;
		/// <summary>
		/// Shared by the list popup and Reload. It is null once the list popup has closed, which
		/// tells late Reload replies to do nothing.
		/// </summary>
		MessageListPopup.Params listParams;

		public static void Open(Popup.OnResultCallback callback)
		{
			if (MessageAssist.Instance == null)
				MessageAssist.Instance = new MessageAssist();
			MessageAssist.Instance.completeCallback = callback;

			MessageAssist.Instance.Start();
		}

		public static void Close()
		{
			MessageAssist.Instance = null;
		}

		void Start()
		{
			// Each Active is paired with a Complete in the reply, on success and failure alike,
			// because the spinner is counted.
			LoadingIndicator.Active();
			MessageControl.GetMessageList(false, delegate (API_RESULT result)
			{
				LoadingIndicator.Complete();

				// On failure no popup opens and completeCallback stays set; the error is handed to
				// ApiExceptControl.
				if (result != API_RESULT.Ok)
				{
					ApiExceptControl.Except();
					return;
				}

				OpenListPopup();
			});
		}

		void OpenListPopup()
		{
			listParams = new MessageListPopup.Params();
			listParams.icon = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_ICON);
			listParams.title = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TITLE);
			listParams.emptyText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_EMPTY);
			listParams.noticeText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_NOTIFY);
			listParams.receiptText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_BTN_GET_REWARD_ALL);
			listParams.onClickedItemDeleteHandler = OnDelete;
			listParams.onClickedItemDetailHandler = OnDetail;
			listParams.onClickedItemReceiptHandler = OnReceipt;
			listParams.onClickedAllReceiptHandler = OnReceiptAll;
			// listParams must be assigned before this call, because FillItems writes into it.
			FillItems();

			ViewControl.OpenPopup("Custom/Popup_Message_List", listParams, delegate (Popup pop, Popup.Result btn)
			{
				MessageControl.MessageListSaveForClient();
				// Clearing listParams stops any Reload reply still in flight from refilling a
				// closed list.
				listParams = null;

				// The callback is copied and cleared before it is called, so a callback that opens
				// the post box again sets a fresh one that is not wiped here.
				var callback = completeCallback;
				completeCallback = null;
				if (callback != null)
					callback(pop, btn);
			});
		}

		void FillItems()
		{
			listParams.isReceipt = MessageControl.HasReceipt();
			// Rebuilt from scratch on each call; the array length follows DisplayList.Count, so an
			// empty list gives an empty array.
			listParams.itemParamsArray = new MessageItem.Params[MessageControl.DisplayList.Count];
			for (int i = 0; i < MessageControl.DisplayList.Count; ++i)
			{
				MessageControl.Data data = MessageControl.DisplayList[i];

				MessageItem.Params p = new MessageItem.Params();
				p.objectId = data.ObjectID;
				p.type = (int)data.Type;
				p.daysText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_REMAINING_D);
				p.hoursText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_REMAINING_H);
				p.minutesText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_REMAINING_M);
				p.secondsText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_REMAINING_S);
				p.expiredText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_EXPIRED);
				p.subject = ToText(data.Subject, data.IsLocale);
				// Messages sent by the manager show a localized sender name instead of
				// data.Sender.
				p.sender = data.IsManagerSend ? LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_SUPERSTAR) : data.Sender;
				p.isReceipt = data.IsReceipt;
				p.expiredTime = data.ExpiredTime;
				// A delegate rather than a value, so each row reads the clock whenever it calls
				// it, not at fill time.
				p.timeFunc = () => TimeControl.CurrentTime;
				listParams.itemParamsArray[i] = p;
			}
		}

		// A "Locale@N" subject or body holds the locale code N.
		static string ToText(string text, bool isLocale)
		{
			int code;
			// Falls back to the raw text when the flag is off or the text is not a whole number.
			// For example, with isLocale set, "1203" gives locale string 1203, while "hello" stays
			// "hello".
			if (isLocale && int.TryParse(text, out code))
				return LocaleControl.GetString(code);
			return text;
		}

		// Reads the list from the server again and shows it.
		void Reload(MessageListPopup pop)
		{
			LoadingIndicator.Active();
			MessageControl.GetMessageList(true, delegate (API_RESULT result)
			{
				LoadingIndicator.Complete();

				if (result != API_RESULT.Ok)
				{
					ApiExceptControl.Except();
					return;
				}

				// Skips the refill when the list popup has closed (listParams is null) or pop
				// tests false.
				if (listParams == null || !pop)
					return;
				// The same listParams object is refilled and handed back to the popup.
				FillItems();
				pop.SetData(listParams);
			});
		}

		#region Handlers
		void OnDelete(long objectID, MessageListPopup pop)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			LoadingIndicator.Active();
			MessageControl.Delete(objectID, delegate (API_RESULT result)
			{
				LoadingIndicator.Complete();

				if (result != API_RESULT.Ok)
				{
					ApiExceptControl.Except();
					return;
				}

				// After a delete, the list is read again from the server rather than edited
				// locally.
				Reload(pop);
			});
		}

		void OnDetail(long objectID, MessageListPopup pop)
		{
			MessageControl.Data data = MessageControl.Find(objectID);
			// An id not found in MessageControl does nothing, not even the select sound.
			if (data == null)
				return;

			SoundFx.Play(AssetControl.SOUND_SELECT);

			Ext.Unity3D.Cdn.WWWFile.DownloadPath imagePath;
			Uri imageLink;
			string bodyText;
			// The description, after locale lookup, is split into an image download path, a link
			// and the body text.
			MessageControl.ConvertDescription(objectID, ToText(data.Description, data.IsLocale), out imagePath, out imageLink, out bodyText);

			MessageContentsPopup.Params p = new MessageContentsPopup.Params();
			p.icon = LocaleControl.GetString(LocaleCodes.MESSAGE_CONTENTS_POP_ICON);
			p.title = LocaleControl.GetString(LocaleCodes.MESSAGE_CONTENTS_POP_TITLE);
			p.message = bodyText;
			p.imageDownloadPath = imagePath;
			p.imageURI = imageLink;
			p.expiredTime = data.ExpiredTime;
			p.objectID = objectID;
			p.isReceipt = data.IsReceipt;
			p.receiptText = LocaleControl.GetString(LocaleCodes.MESSAGE_CONTENTS_POP_BTN_GET_REWARD);
			// Only gift messages that name a provided item count as gifts. Both headphone kinds
			// map to headphones, both rhythm point kinds map to rhythm points, and every other
			// category falls to the premium card pack.
			p.isGift = data.IsGiftMsg && data.ProvideItem.HasValue;
			if (p.isGift)
			{
				switch (data.ProvideItem.Value)
				{
					case ItemCategory.HEADPHONE:
					case ItemCategory.FREE_HEADPHONE:
						p.giftType = MessageContentsPopup.GiftType.HEADPHONE;
						break;
					case ItemCategory.RHYTHM_POINT:
					case ItemCategory.FREE_RHYTHM_POINT:
						p.giftType = MessageContentsPopup.GiftType.RHYTHM_POINT;
						break;
					default:
						p.giftType = MessageContentsPopup.GiftType.CARD_PACK_PREMIUM;
						break;
				}
				// A missing quantity shows as 0.
				p.quantity = data.Quantity ?? 0;
			}
			p.OnClickedReceiptHandler = delegate (long id, MessageContentsPopup contents)
			{
				// Goes through TakeAttachment with the list popup, so the list reloads too;
				// ReceiptComplete runs only if the contents popup still tests true.
				TakeAttachment(id, pop, delegate
				{
					if (contents)
						contents.ReceiptComplete();
				});
			};
			p.OnClickedImageHandler = delegate (Uri uri, MessageContentsPopup contents)
			{
				UriExecuteControl.OpenUri(uri);
			};

			// There is no result callback, so closing the contents popup leaves the list as it is.
			ViewControl.OpenPopup("Custom/Popup_Message_Contents", p, null);
		}

		void OnReceipt(long objectID, MessageListPopup pop)
		{
			// The select sound plays inside TakeAttachment, after its checks pass.
			TakeAttachment(objectID, pop, null);
		}

		void OnReceiptAll(MessageListPopup pop)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			LoadingIndicator.Active();
			// One call takes every attachment; none of TakeAttachment's local expiry or
			// select-card checks run here.
			MessageControl.TakeAttachmentAll(delegate (API_RESULT result, List<ProvideControl.Data> list)
			{
				LoadingIndicator.Complete();
				OnTaken(result, list, pop, null);
			});
		}
		#endregion

		#region Take
		void TakeAttachment(long objectID, MessageListPopup pop, Action taken)
		{
			MessageControl.Data data = MessageControl.Find(objectID);
			// Unknown ids and messages without a takeable attachment are ignored silently.
			if (data == null || !data.IsReceipt)
				return;

			SoundFx.Play(AssetControl.SOUND_SELECT);

			// Expiry is checked locally against TimeControl's clock before any server call.
			// Closing the notice reloads the list so the expired row updates.
			if (data.IsExpired(TimeControl.CurrentTime))
			{
				Popup.Params p = new Popup.Params();
				p.icon = LocaleControl.GetString(LocaleCodes.MESSAGE_EXPIRED_POP_ICON);
				p.title = LocaleControl.GetString(LocaleCodes.MESSAGE_EXPIRED_POP_TITLE);
				p.message = LocaleControl.GetString(LocaleCodes.MESSAGE_EXPIRED_POP_MSG);
				p.btnOkText = LocaleControl.GetString(LocaleCodes.MESSAGE_EXPIRED_POP_BTN1);
				ViewControl.OpenNoticePopup(p, delegate (bool isOk)
				{
					Reload(pop);
				});
				return;
			}

			// a select card: the player chooses the card (group, card, detail), which is taken with the offer's code
			if (data.ProvideItem == ItemCategory.SELECT_CARD)
			{
				// The list is hidden while the card choice is open and shown again whatever the
				// result; taken runs only when isOk.
				pop.Hide();
				SelectGroupAssist.Open_Message(objectID, Client.selectCardCode, delegate (bool isOk)
				{
					pop.Show();
					if (isOk && taken != null)
						taken();
					Reload(pop);
				});
				return;
			}

			LoadingIndicator.Active();
			MessageControl.TakeAttachment(data.IsInvenFullMsg, objectID, delegate (API_RESULT result, List<ProvideControl.Data> list)
			{
				LoadingIndicator.Complete();
				OnTaken(result, list, pop, taken);
			});
		}

		void OnTaken(API_RESULT result, List<ProvideControl.Data> list, MessageListPopup pop, Action taken)
		{
			switch (result)
			{
				case API_RESULT.Ok:
					// taken runs first, so the contents popup marks itself done before the reward
					// popup opens.
					if (taken != null)
						taken();

					// Cleared before AddRewards so rewards from an earlier take are not shown
					// again.
					ProvideControl.Clear();
					ProvideControl.AddRewards(list, string.Empty);
					ProvideControl.AddParams(new ProvideControl.Param(ProvideControl.TYPE.All,
						LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_ICON),
						LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_TITLE),
						LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_BTN1)));
					// The list reloads only after the reward popup closes.
					ProvideControl.Open(delegate (bool use)
					{
						Reload(pop);
					});
					break;

				case API_RESULT.ExceedInventory:
					// A full inventory gets its own popup and no reload.
					ViewControl.OpenBuyFailedByInvenFullPopup();
					break;

				default:
					ApiExceptControl.Except();
					break;
			}
		}
		#endregion
	}
}
