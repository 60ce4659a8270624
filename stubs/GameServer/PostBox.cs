// Game server stand-in: the "PostBox" API clazz (the player's messages and their attachments).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class PostBox
	{
		// MessageType / MessageStatus (client model.type) values.
		public const int TYPE_CARD = 0, TYPE_NOTICE = 1, TYPE_EVENT = 2, TYPE_GIFT = 3;
		public const int STATUS_UNCONFIRMED = 0, STATUS_OPENED = 1;

		public const long KeepMs = 1000L * 60 * 60 * 24 * 30;

		public static readonly Dictionary<string, Func<Call, object>> Methods = new Dictionary<string, Func<Call, object>>
		{
			{ "pullNoticeMessage", c => { c.Me(); return null; } },
			{ "getMessageList", GetMessageList },
			{ "takeAttachment", c => Take(c, c.Me(), new[] { Find(c.Me(), c.Param<long>(2)) }) },
			{ "takeAttachmentAll", c => Take(c, c.Me(), c.Me().Messages.Where(m => m.provideItem != null && m.provideItem != Provide.SELECT_CARD).ToArray()) },
			{ "takeAttachmentSelectItem", TakeAttachmentSelectItem },
			{ "delete", c => { Member me = c.Me(); me.Messages.Remove(Find(me, c.Param<long>(2))); return null; } },
		};

		// Puts a message from the admin (sender null) in the player's post box.
		public static Message Send(State state, Member member, string subject, string description, int? item, int? quantity, int type = TYPE_GIFT)
		{
			Message message = new Message
			{
				objectID = state.NextId(),
				sender = null,
				type = type,
				subject = subject,
				description = description,
				status = STATUS_UNCONFIRMED,
				expiredAt = State.Now() + KeepMs,
				provideItem = item,
				quantity = quantity,
			};
			member.Messages.Add(message);
			return message;
		}

		// The select-card offers running now (SelectCardData's period), each a message of its own type and texts.
		public static void SendSelectCards(State state, Member member, long now)
		{
			foreach (JObject row in state.Tables.Rows("SelectCardData"))
				if ((long)row["startAt"] <= now && now < (long)row["endAt"])
					Send(state, member, (string)row["subject"], (string)row["description"], Provide.SELECT_CARD, 1, (int)row["messagetype"]).SelectCardCode = (int)row["code"];
		}

		// The list; a select-card message in it is announced with its offer's code, which the client takes it with.
		static object GetMessageList(Call call)
		{
			Member me = call.Me();
			long now = State.Now();
			me.Messages.RemoveAll(m => m.expiredAt < now);
			Message selectCard = me.Messages.FirstOrDefault(m => m.provideItem == Provide.SELECT_CARD);
			if (selectCard != null)
			{
				call.Invoke("selectCardAvailable", new JObject { ["code"] = selectCard.SelectCardCode }.ToString());
			}
			return me.Messages;
		}

		static Message Find(Member me, long objectID)
		{
			Message message = me.Messages.FirstOrDefault(m => m.objectID == objectID);
			if (message == null)
			{
				throw new ApiError(ErrorCodes.ITEM_UPDATE);
			}
			return message;
		}

		// Gives the attachments and removes their messages; -7010 when the cards would not fit.
		static object Take(Call call, Member me, Message[] messages)
		{
			int cards = messages.Where(m => IsCardPack(m.provideItem)).Sum(m => m.quantity ?? 0);
			if (cards > 0 && me.Cards.Count + cards > me.Player.maxCardInvenCount)
			{
				throw new ApiError(ErrorCodes.INVENTORY_FULL);
			}
			JArray list = new JArray();
			foreach (Message message in messages)
			{
				if (message.provideItem != null)
				{
					list.Add(Provide.Give(call.State, me, "postBox", message.provideItem.Value, message.quantity ?? 0, message.SelectCardCode));
				}
				me.Messages.Remove(message);
			}
			return list;
		}

		public static bool IsCardPack(int? item)
		{
			return item == Provide.CARD_PACK_NORMAL || item == Provide.CARD_PACK_PREMIUM || item == Provide.CARD_PACK_SPECIAL
				|| item == Provide.CARD_PACK_EVENT || item == Provide.CARD_PACK_MATERIAL;
		}

		// (uid, tok, messageID, cardCode): the chosen card of a select-card message.
		static object TakeAttachmentSelectItem(Call call)
		{
			Member me = call.Me();
			Message message = Find(me, call.Param<long>(2));
			me.Messages.Remove(message);
			return new JArray(Provide.SelectedCard(call.State, me, "postBox", message.SelectCardCode, call.Param<short>(3)));
		}
	}
}
