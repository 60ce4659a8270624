// Game server stand-in: the "CardInventory" API clazz (the player's cards: equip, sell, intensify, theme change).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class CardInventory
	{
		// CardIntensifyResult (client model.type) values.
		public const int FAIL = 0, SUCCESS = 1;

		// CardGrade (client model.type.CardGrade): C 0, B 1, A 2, S 3, SR 4, R 5; R cards go to level 10, others to 5.
		public const int GRADE_S = 3, GRADE_R = 5;
		static readonly string[] gradeNames = { "C", "B", "A", "S", "SR", "R" };

		public static readonly Dictionary<string, Func<Call, object>> Methods = new Dictionary<string, Func<Call, object>>
		{
			{ "getCardList", c => c.Me().Cards },
			{ "equip", c => { Find(c.Me(), c.Param<long>(2)).isEquip = true; return null; } },
			{ "unequip", c => { Find(c.Me(), c.Param<long>(2)).isEquip = false; return null; } },
			{ "multiEquip", MultiEquip },
			{ "intensify", c => Intensify(c, c.Me(), c.Param<long>(2), JArray.Parse(c.Param<string>(3)).Select(t => (long)t).ToArray(), c.Param<double>(4), c.Param<double>(5)) },
			{ "upgrade", c => Intensify(c, c.Me(), c.Param<long>(3), new[] { c.Param<long>(2) }, 1, c.Param<double>(4)) },
			{ "sell", Sell },
			{ "changeTheme", ChangeTheme },
		};

		public static Card Find(Member me, long objectID)
		{
			Card card = me.Cards.FirstOrDefault(c => c.objectID == objectID);
			if (card == null)
			{
				throw new ApiError(ErrorCodes.ITEM_UPDATE);
			}
			return card;
		}

		static object MultiEquip(Call call)
		{
			Member me = call.Me();
			foreach (long id in JArray.Parse(call.Param<string>(2)).Select(t => (long)t))
			{
				Find(me, id).isEquip = true;
			}
			return null;
		}

		// The CardIntensifyData / CardBalanceData code of a grade and level (as CardIntensifyControl.GetCode: C1..S5 0..19, R1..R10 20..29), and its column name.
		public static int Code(Card card)
		{
			return card.grade <= GRADE_S ? card.grade * 5 + card.level - 1 : card.grade == GRADE_R ? 20 + card.level - 1 : -1;
		}

		static string Column(Card card)
		{
			return gradeNames[card.grade] + card.level;
		}

		// Each material is one try at the CardIntensifyData rate (percent) times probabilityRate, for its price times priceRate in rhythm points.
		static object Intensify(Call call, Member me, long cardID, long[] materialIDs, double probabilityRate, double priceRate)
		{
			State state = call.State;
			Card card = Find(me, cardID);
			Card[] materials = materialIDs.Select(id => Find(me, id)).ToArray();
			JObject row = state.Tables.Row("CardIntensifyData", Code(card));
			double[] rates = new double[materials.Length];
			int price = 0;
			for (int i = 0; i < materials.Length; i++)
			{
				if (row != null && row[Column(materials[i])] != null)
				{
					rates[i] = (double)row[Column(materials[i])] * probabilityRate;
					price += (int)Math.Round((int)row[Column(materials[i]) + "Price"] * priceRate);
				}
			}
			Store.Pay(me.Player, Provide.RHYTHM_POINT, price);

			int maxLevel = card.grade < GRADE_R ? 5 : 10;
			JArray results = new JArray();
			for (int i = 0; i < materials.Length; i++)
			{
				me.Cards.Remove(materials[i]);
				bool success = card.level < maxLevel && state.Random.NextDouble() * 100 < rates[i];
				if (success)
				{
					card.level++;
					JObject balance = state.Tables.Row("CardBalanceData", Code(card));
					if (balance != null)
					{
						card.score = (short)(((int)balance["minScore"] + (int)balance["maxScore"]) / 2);
						card.energy = (short)(((int)balance["minEnergy"] + (int)balance["maxEnergy"]) / 2);
					}
				}
				results.Add(success ? SUCCESS : FAIL);
			}
			return new JObject { ["intensifyResult"] = results, ["card"] = JObject.FromObject(card), ["provide"] = null };
		}

		// (uid, tok, cardObjectID): the card goes for its CardSellData price in rhythm points.
		static object Sell(Call call)
		{
			Member me = call.Me();
			Card card = Find(me, call.Param<long>(2));
			JObject row = call.State.Tables.Row("CardSellData", Code(card));
			me.Cards.Remove(card);
			if (row != null)
			{
				me.Player.freeRhythmPoint += (int)row["price"];
			}
			return null;
		}

		// (uid, tok, cardObjectID): a theme changer turns the card into the same artist's card of another theme.
		static object ChangeTheme(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			Card card = Find(me, call.Param<long>(2));
			JObject data = state.Tables.Row("CardData", card.cardID);
			JObject[] others = data == null ? new JObject[0] : state.Tables.Rows("CardData").Cast<JObject>()
				.Where(r => (int)r["artistID"] == (int)data["artistID"] && (int)r["theme"] != (int)data["theme"]).ToArray();
			if (me.Player.themeChanger <= 0 || others.Length == 0)
			{
				throw new ApiError(ErrorCodes.ITEM_UPDATE);
			}
			me.Player.themeChanger--;
			card.cardID = (short)others[state.Random.Next(others.Length)]["code"];
			return new JObject { ["card"] = JObject.FromObject(card) };
		}
	}
}
