// Game server stand-in: gives items to a player and answers them as the client's RecentProvide.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Provide
	{
		// ItemCategory (client model.type.ItemCategory) values.
		public const int CARD_PACK_NORMAL = 0, CARD_PACK_PREMIUM = 1, CARD_PACK_SPECIAL = 2, CARD_INVENTORY_EXPAND = 3,
			DIAMOND = 4, RHYTHM_POINT = 5, HEADPHONE = 6, NICKNAME_CHANGER = 7, CARD_PACK_EVENT = 8, FREE_DIAMOND = 9,
			FREE_RHYTHM_POINT = 10, FREE_HEADPHONE = 11, DALCOMCOIN = 12, FREE_DALCOMCOIN = 13, THEME_CHANGER = 14,
			CARD_PACK_MATERIAL = 15, SELECT_CARD = 16, SELECT_CARD_SELECTED = 17;

		// CardGrade values the server deals in packs (client model.type.CardGrade: C 0, B 1, A 2, S 3).
		public const int GRADE_LOWEST = 0, GRADE_HIGHEST = 3;

		// Applies the item to the player and answers {tag, item, quantity, context}.
		public static JObject Give(State state, Member member, string tag, int item, int quantity, int code = 0)
		{
			Player p = member.Player;
			JArray context = null;
			switch (item)
			{
				case CARD_PACK_NORMAL:
				case CARD_PACK_MATERIAL:
					context = Cards(state, member, quantity, GRADE_LOWEST, GRADE_LOWEST + 1);
					break;
				case CARD_PACK_PREMIUM:
					context = Cards(state, member, quantity, GRADE_LOWEST + 1, GRADE_HIGHEST);
					break;
				case CARD_PACK_SPECIAL:
				case CARD_PACK_EVENT:
					context = Cards(state, member, quantity, GRADE_HIGHEST - 1, GRADE_HIGHEST);
					break;
				case CARD_INVENTORY_EXPAND: p.cardInvenExpandCount += quantity; p.maxCardInvenCount += quantity; break;
				case DIAMOND: p.diamond += quantity; break;
				case RHYTHM_POINT: p.rhythmPoint += quantity; break;
				case HEADPHONE: p.headphone += quantity; break;
				case NICKNAME_CHANGER: p.nicknameChanger += quantity; break;
				case FREE_DIAMOND: p.freeDiamond += quantity; break;
				case FREE_RHYTHM_POINT: p.freeRhythmPoint += quantity; break;
				case FREE_HEADPHONE: p.freeHeadphone += quantity; break;
				case DALCOMCOIN: p.fenmevanCoin += quantity; break;
				case FREE_DALCOMCOIN: p.freeFenmevanCoin += quantity; break;
				case THEME_CHANGER: p.themeChanger += quantity; break;
				case SELECT_CARD:
					long count;
					member.SelectCardCount.TryGetValue(code, out count);
					member.SelectCardCount[code] = count + quantity;
					context = new JArray(new JObject { ["code"] = code, ["count"] = count + quantity });
					break;
			}
			return new JObject { ["tag"] = tag, ["item"] = item, ["quantity"] = quantity, ["context"] = context };
		}

		// Makes cards for the player from CardData, with grades in [minGrade, maxGrade].
		static JArray Cards(State state, Member member, int count, int minGrade, int maxGrade)
		{
			JArray rows = state.Tables.Rows("CardData");
			JArray made = new JArray();
			for (int i = 0; i < count && rows.Count > 0; i++)
			{
				short cardID = (short)rows[state.Random.Next(rows.Count)]["code"];
				made.Add(JObject.FromObject(NewCard(state, member, cardID, state.Random.Next(minGrade, maxGrade + 1), 1)));
			}
			return made;
		}

		public static Card NewCard(State state, Member member, short cardID, int grade, short level)
		{
			Card card = new Card { objectID = state.NextId(), cardID = cardID, grade = grade, level = level, energy = 0, score = 0 };
			JObject balance = state.Tables.Row("CardBalanceData", CardInventory.Code(card));
			if (balance != null)
			{
				card.score = (short)state.Random.Next((int)balance["minScore"], (int)balance["maxScore"] + 1);
				card.energy = (short)state.Random.Next((int)balance["minEnergy"], (int)balance["maxEnergy"] + 1);
			}
			member.Cards.Add(card);
			return card;
		}

		// The card chosen from a select-card offer (SelectCardData grade and level), as SELECT_CARD_SELECTED.
		public static JObject SelectedCard(State state, Member member, string tag, int selectCardCode, short cardID)
		{
			JObject row = state.Tables.Row("SelectCardData", selectCardCode);
			int grade = row != null ? (int)row["grade"] : GRADE_LOWEST;
			short level = row != null ? (short)row["level"] : (short)1;
			Card card = NewCard(state, member, cardID, grade, level);
			return new JObject { ["tag"] = tag, ["item"] = SELECT_CARD_SELECTED, ["quantity"] = 1, ["context"] = new JArray(JObject.FromObject(card)) };
		}

		// The rewards of a store or reward row: its item/quantity pairs, given under one tag.
		public static JArray Rewards(State state, Member member, string tag, IEnumerable<int[]> items)
		{
			JArray list = new JArray();
			foreach (int[] pair in items)
			{
				list.Add(Give(state, member, tag, pair[0], pair[1], pair.Length > 2 ? pair[2] : 0));
			}
			return list;
		}
	}
}
