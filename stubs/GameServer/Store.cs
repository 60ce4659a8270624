// Game server stand-in: the "Store" API clazz (game-money buys, gifts, select cards; real-money buys stay unpaid).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Store
	{
		public static readonly Dictionary<string, Func<Call, object>> Methods = new Dictionary<string, Func<Call, object>>
		{
			{ "buyRecommendItem", BuyRecommendItem },
			{ "getBuyCount", c => c.Me().BuyCount.Select(p => new JObject { ["code"] = p.Key, ["buyCount"] = p.Value }).ToArray() },
			{ "getSelectCardCount", c => c.Me().SelectCardCount.Select(p => new JObject { ["code"] = p.Key, ["count"] = p.Value }).ToArray() },
			{ "buyCardPack", c => Buy(c, "CardStoreData", "buyCardPack", row => (int)row["paymentCategory"]) },
			{ "buyHeadphone", c => Buy(c, "HeadphoneStoreData", "buyHeadphone", row => Provide.HEADPHONE) },
			{ "buyRhythmPoint", c => Buy(c, "RhythmPointStoreData", "buyRhythmPoint", row => Provide.RHYTHM_POINT) },
			{ "buyDiamondBegin", c => { c.Me(); return -1L; } },
			{ "buyDiamondCheck", c => { c.Me(); throw new ApiError(ErrorCodes.INVALID_PURCHASE); } },
			{ "buyPopupStoreBegin", c => { c.Me(); return -1L; } },
			{ "buyPopupStoreCheck", c => { c.Me(); throw new ApiError(ErrorCodes.INVALID_PURCHASE); } },
			{ "isAvailablePopupStore", IsAvailablePopupStore },
			{ "buyInvenExpand", BuyInvenExpand },
			{ "getPurchaseEvent", c => c.Me().PurchaseEvent.Select(p => new JObject { ["code"] = p.Key, ["count"] = p.Value }).ToArray() },
			{ "buySpecialItem", BuySpecialItem },
			{ "selectItem", SelectItem },
		};

		// The store row with this code, on sale now; -6007 otherwise.
		static JObject Product(State state, string table, long code)
		{
			JObject row = state.Tables.Row(table, code);
			long now = State.Now();
			if (row == null || IsSet(row["timeStartAt"]) && now < (long)row["timeStartAt"] || IsSet(row["timeEndAt"]) && (long)row["timeEndAt"] <= now)
			{
				throw new ApiError(ErrorCodes.ITEM_UPDATE);
			}
			return row;
		}

		static bool IsSet(JToken token)
		{
			return token != null && token.Type != JTokenType.Null;
		}

		// Takes the price in diamonds, rhythm points or coins; the shortage code the client tests otherwise.
		public static void Pay(Player p, int currency, int price)
		{
			switch (currency)
			{
				case Provide.RHYTHM_POINT:
				case Provide.FREE_RHYTHM_POINT:
					if (!Member.Spend(ref p.freeRhythmPoint, ref p.rhythmPoint, price)) throw new ApiError(ErrorCodes.RHYTHM_POINT_SHORTAGE);
					break;
				case Provide.DALCOMCOIN:
				case Provide.FREE_DALCOMCOIN:
					if (!Member.Spend(ref p.freeFenmevanCoin, ref p.fenmevanCoin, price)) throw new ApiError(ErrorCodes.COIN_SHORTAGE);
					break;
				default:
					if (!Member.Spend(ref p.freeDiamond, ref p.diamond, price)) throw new ApiError(ErrorCodes.DIAMOND_SHORTAGE);
					break;
			}
		}

		static int Currency(JObject row)
		{
			JToken category = row["paymentCategory"];
			return category != null && category.Type != JTokenType.Null ? (int)category : Provide.DIAMOND;
		}

		// (uid, tok, code) for oneself, or (uid, tok, code, targetUserObjectID, description) as a gift in the target's post box.
		static object Buy(Call call, string table, string tag, Func<JObject, int> item)
		{
			State state = call.State;
			Member me = call.Me();
			JObject row = Product(state, table, call.Param<long>(2));
			int quantity = (int)row["quantity"] + (row["bonusQuantity"] != null ? (int)row["bonusQuantity"] : 0);
			int category = item(row);
			long target = call.Param<long>(3);
			Member receiver = null;
			if (target != 0 && !state.Members.TryGetValue(target, out receiver))
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_USER_NOT_FOUND);
			}
			if (receiver == null && PostBox.IsCardPack(category) && me.Cards.Count + quantity > me.Player.maxCardInvenCount)
			{
				throw new ApiError(ErrorCodes.INVENTORY_FULL);
			}
			// as StoreControl.Buy / Send: normal and material packs cost rhythm points, the rest and every gift diamonds
			bool rhythmPoint = receiver == null && (category == Provide.CARD_PACK_NORMAL || category == Provide.CARD_PACK_MATERIAL);
			Pay(me.Player, rhythmPoint ? Provide.RHYTHM_POINT : Provide.DIAMOND, (int)row["price"]);
			if (receiver != null)
			{
				Message gift = PostBox.Send(state, receiver, me.Player.nickname, call.Param<string>(4), category, quantity);
				gift.sender = me.Player.nickname;
				if (PostBox.IsCardPack(category))
				{
					gift.type = PostBox.TYPE_CARD;
					call.Invoke("sendCardPackInPostBox");
				}
				return null;
			}
			return new JArray(Provide.Give(state, me, tag, category, quantity));
		}

		// (uid, tok, code): a recommend bundle (premium cards), at most buyCount times.
		static object BuyRecommendItem(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			short code = call.Param<short>(2);
			JObject row = Product(state, "RecommendStoreData", code);
			long count;
			me.BuyCount.TryGetValue(code, out count);
			if ((int)row["buyCount"] > 0 && count >= (int)row["buyCount"])
			{
				throw new ApiError(ErrorCodes.BUY_COUNT_LIMIT);
			}
			int paymentType = (int)row["paymentType"];	// as StoreControl.BuyRecommend: 1 and 2 are diamonds, the rest rhythm points
			Pay(me.Player, paymentType == 1 || paymentType == 2 ? Provide.DIAMOND : Provide.RHYTHM_POINT, (int)row["price"]);
			me.BuyCount[code] = count + 1;
			return new JArray(Provide.Give(state, me, "buyRecommendItem", Provide.CARD_PACK_PREMIUM, (int)row["quantity"] + (int)row["bonusQuantity"]));
		}

		// (uid, tok): the next CardInvenExpandStoreData step (its currentExpandCount is the player's count).
		static object BuyInvenExpand(Call call)
		{
			Member me = call.Me();
			Player p = me.Player;
			JObject row = call.State.Tables.Rows("CardInvenExpandStoreData").Cast<JObject>().FirstOrDefault(r => (int)r["currentExpandCount"] == p.cardInvenExpandCount);
			if (row == null)
			{
				throw new ApiError(ErrorCodes.ITEM_UPDATE);
			}
			Pay(p, Currency(row), (int)row["price"]);
			Provide.Give(call.State, me, "buyInvenExpand", Provide.CARD_INVENTORY_EXPAND, (int)row["quantity"] + (int)row["bonusQuantity"]);
			return null;
		}

		// FenmevanCoinStoreData's itemType is the client's SpecialItemType: THEME_CHANGER, MATERIAL_CARD, SELECT_CARD.
		static readonly int[] SpecialItems = { Provide.THEME_CHANGER, Provide.CARD_PACK_MATERIAL, Provide.SELECT_CARD };

		// (uid, tok, code): a coin-store item (FenmevanCoinStoreData, served as "SpecialStoreData"), paid in coins.
		static object BuySpecialItem(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			JObject row = Product(state, "FenmevanCoinStoreData", call.Param<long>(2));
			Pay(me.Player, Provide.DALCOMCOIN, (int)row["price"]);
			int item = SpecialItems[(int)row["itemType"]];
			JObject given = Provide.Give(state, me, "buySpecialItem", item, (int)row["quantity"] + (int)row["bonusQuantity"], (int)row["itemDetailCode"]);
			if (item == Provide.SELECT_CARD)
			{
				call.Invoke("selectCardAvailable", new JObject { ["code"] = (int)row["itemDetailCode"] }.ToString());
			}
			return new JArray(given);
		}

		// (uid, tok, storeCode, cardCode): spends one select-card of that store row's offer for the chosen card.
		static object SelectItem(Call call)
		{
			Member me = call.Me();
			int code = (int)call.State.Tables.Row("FenmevanCoinStoreData", call.Param<long>(2))["itemDetailCode"];
			long count;
			if (!me.SelectCardCount.TryGetValue(code, out count) || count <= 0)
			{
				throw new ApiError(ErrorCodes.ITEM_UPDATE);
			}
			me.SelectCardCount[code] = count - 1;
			return new JArray(Provide.SelectedCard(call.State, me, "selectItem", code, call.Param<short>(3)));
		}

		// (uid, tok, JSON array of codes): {"<code>": on sale now}
		static object IsAvailablePopupStore(Call call)
		{
			call.Me();
			JObject answer = new JObject();
			foreach (short code in JArray.Parse(call.Param<string>(2)).Select(t => (short)t))
			{
				bool available = true;
				try
				{
					Product(call.State, "SpecialStoreData", code);
				}
				catch (ApiError)
				{
					available = false;
				}
				answer[code.ToString()] = available;
			}
			return answer;
		}
	}
}
