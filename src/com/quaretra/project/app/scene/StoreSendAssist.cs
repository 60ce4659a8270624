/*
 * Runs one gift purchase through a single send popup that moves from input to confirmation to
 * result. Open keeps one instance and the caller's callback. Start resets the per-gift state and
 * wires FindReceiver to the input OK and Send to the confirmation OK. FindReceiver stores the
 * looked-up user in receiver, which Send needs, and Send picks the store call by type. When the
 * popup closes, the callback gets isShortage, which is set only after the diamond shortage popup
 * is dismissed.
 */
using System;

using Ext.Unity3D.Cdn;

using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene
{
	// Sends a store item (rhythm points, headphones, a card pack) as a gift: the receiver's nickname and a message,
	// a confirmation with the receiver's profile, then the purchase for that receiver.
	public class StoreSendAssist
	{
		/// <summary>
		/// Shared instance; Close only drops the reference.
		/// </summary>
		static StoreSendAssist Instance = null;

		// isShortage: the player has not enough diamonds (the store then shows the diamond tab).
		Action<bool> completeCallback;
		/// <summary>
		/// type, code and price are copied in Start so Send can use them later.
		/// </summary>
		StoreSendPopup.TYPE type;
		short code;
		int price;
		/// <summary>
		/// Set by a successful lookup; Send does nothing while it is null.
		/// </summary>
		User receiver;
		bool isShortage = false;

		public static void Open(StoreSendPopup.TYPE type, WWWFile.DownloadPath imagePath, short code, int price, int index, int quantity,
			string eventCode, string analyticsData, Action<bool> callback)
		{
			if (StoreSendAssist.Instance == null)
				StoreSendAssist.Instance = new StoreSendAssist();
			StoreSendAssist.Instance.completeCallback = callback;

			StoreSendAssist.Instance.Start(type, imagePath, code, price, index);
		}

		public static void Close()
		{
			StoreSendAssist.Instance = null;
		}

		void Start(StoreSendPopup.TYPE type, WWWFile.DownloadPath imagePath, short code, int price, int index)
		{
			this.type = type;
			this.code = code;
			this.price = price;
			// Reset here because the instance is reused, so a receiver or shortage flag from an
			// earlier gift must not carry over.
			this.receiver = null;
			this.isShortage = false;

			StoreSendPopup.Params p = new StoreSendPopup.Params();
			p.icon = LocaleControl.GetString(LocaleCodes.GIFT_POP_ICON);
			p.title = LocaleControl.GetString(LocaleCodes.GIFT_POP_TITLE);
			p.message = LocaleControl.GetString(LocaleCodes.GIFT_POP_MSG1);
			p.headerNickname = LocaleControl.GetString(LocaleCodes.GIFT_POP_TEXT_NICKNAME);
			p.headerMessage = LocaleControl.GetString(LocaleCodes.GIFT_POP_TEXT_MSG);
			p.guide = LocaleControl.GetString(LocaleCodes.CONFIRM_GIFT_POP_MSG1);
			p.btnOkTextInput = LocaleControl.GetString(LocaleCodes.GIFT_POP_BTN1);
			p.btnCancelTextInput = LocaleControl.GetString(LocaleCodes.GIFT_POP_BTN2);
			p.btnOkTextConfirm = LocaleControl.GetString(LocaleCodes.CONFIRM_GIFT_POP_BTN1);
			p.btnCancelTextConfirm = LocaleControl.GetString(LocaleCodes.CONFIRM_GIFT_POP_BTN2);
			p.btnOkTextResult = LocaleControl.GetString(LocaleCodes.SUCCESS_GIFT_POP_BTN1);
			p.itemType = type;
			p.imagePath = imagePath;
			p.price = price;
			p.packIndex = index;
			// Two input fields: index 0 is the nickname, capped at the login nickname length, and
			// index 1 is the message, with characterLimit 0.
			p.defaultInputValues = new InputPopup.DefaultInput[]
			{
				new InputPopup.DefaultInput() { characterLimit = LoginControl.NicknameMaxLength, text = string.Empty },
				new InputPopup.DefaultInput() { characterLimit = 0, text = string.Empty },
			};
			p.tryConfirmCallback = FindReceiver;
			p.onSendClicked = Send;

			ViewControl.OpenPopup("Custom/Popup_Store_Send", p, delegate (Popup pop, Popup.Result btn)
			{
				// Copied and cleared before the call so the callback fires once per Open.
				var callback = completeCallback;
				completeCallback = null;
				if (callback != null)
					callback(isShortage);
			});
		}

		// OK on the input: looks the nickname up and shows the confirmation.
		bool FindReceiver(InputPopup pop)
		{
			StoreSendPopup sendPopup = (StoreSendPopup)pop;
			// Trimmed, so a blank or spaces-only name returns false and the popup stays on input.
			string nickname = sendPopup.GetInputString(0).Trim();
			if (string.IsNullOrEmpty(nickname))
				return false;

			// The trimmed name is compared with the player's own, so sending to oneself fails
			// before any server call.
			if (nickname == UserControl.Nickname)
			{
				OpenFailedPopup(LocaleCodes.FAILED_GIFT_POP_MSG_SELF, sendPopup);
				return false;
			}

			sendPopup.Hide();
			LoadingIndicator.Active();
			UserControl.GetUserInfo(nickname, delegate (API_RESULT result, User user)
			{
				LoadingIndicator.Complete();

				switch (result)
				{
					case API_RESULT.Ok:
						receiver = user;
						sendPopup.Show();
						// A missing profileCode passes -1 to ToProfilePath. The message shown is
						// read again from field 1 at reply time.
						sendPopup.RefreshConfirm(ViewControl.ToProfilePath(user.profileCode ?? -1), user.nickname, sendPopup.GetInputString(1));
						break;

					case API_RESULT.UserNotFound:
						OpenFailedPopup(LocaleCodes.FAILED_GIFT_POP_MSG_NOT_FOUND, sendPopup);
						break;

					default:
						ApiExceptControl.Except();
						break;
				}
			});
			// Every path returns false; the move to the confirmation is made by RefreshConfirm in
			// the reply, not by this return value.
			return false;
		}

		// OK on the confirmation: buys the item for the receiver.
		void Send(StoreSendPopup pop)
		{
			if (receiver == null)
				return;

			SoundFx.Play(AssetControl.SOUND_SELECT);

			// Built before the request so each of the three store calls shares the same outcome
			// handling.
			Action<API_RESULT> callback = delegate (API_RESULT result)
			{
				LoadingIndicator.Complete();

				switch (result)
				{
					case API_RESULT.Ok:
						pop.Show();
						pop.RefreshResult(receiver.nickname, LocaleControl.GetString(LocaleCodes.SUCCESS_GIFT_POP_MSG1));
						break;

					case API_RESULT.CashShortageExcept:
						// After this popup, isShortage is set and the send popup is closed, so the
						// close callback reports true.
						ViewControl.OpenDiamondShortagePopup(delegate
						{
							isShortage = true;
							pop.Close();
						});
						break;

					case API_RESULT.Except:
						ApiExceptControl.Except();
						break;

					default:
						// Any other failure shows a generic gift failure notice and then shows the
						// send popup again.
						Popup.Params p = new Popup.Params();
						p.icon = LocaleControl.GetString(LocaleCodes.STORE_BUY_FAILED_POP_ICON);
						p.title = LocaleControl.GetString(LocaleCodes.STORE_BUY_FAILED_POP_TITLE);
						p.message = LocaleControl.GetString(LocaleCodes.STORE_SEND_GIFT_FAILED_POP_MSG);
						p.btnOkText = LocaleControl.GetString(LocaleCodes.STORE_BUY_FAILED_POP_BTN1);
						ViewControl.OpenNoticePopup(p, delegate (bool isOk)
						{
							pop.Show();
						});
						break;
				}
			};

			// Hidden during the request; each outcome branch decides whether it comes back.
			pop.Hide();
			LoadingIndicator.Active();
			string description = pop.GetInputString(1);
			// type selects the store call; all three send the same code, price, receiver id and
			// message.
			switch (type)
			{
				case StoreSendPopup.TYPE.RhythmPoint:
					StoreControl.SendGiftRhythmPoint(code, price, receiver.objectID, description, callback);
					break;
				case StoreSendPopup.TYPE.Headphone:
					StoreControl.SendGiftHeadPhone(code, price, receiver.objectID, description, callback);
					break;
				case StoreSendPopup.TYPE.CardPack:
					StoreControl.SendGiftCardPack(code, price, receiver.objectID, description, callback);
					break;
			}
		}

		void OpenFailedPopup(int messageCode, StoreSendPopup pop)
		{
			// Hidden while the failure notice is up; after dismissal its result is cleared and it
			// is shown again so the player can retry.
			pop.Hide();

			Popup.Params p = new Popup.Params();
			p.icon = LocaleControl.GetString(LocaleCodes.FAILED_GIFT_POP_ICON);
			p.title = LocaleControl.GetString(LocaleCodes.FAILED_GIFT_POP_TITLE);
			p.message = LocaleControl.GetString(messageCode);
			p.btnOkText = LocaleControl.GetString(LocaleCodes.FAILED_GIFT_POP_BTN1);
			ViewControl.OpenNoticePopup(p, delegate (bool isOk)
			{
				pop.GetResult().Clear();
				pop.Show();
			});
		}
	}
}
