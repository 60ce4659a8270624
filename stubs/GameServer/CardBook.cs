// Game server stand-in: the "CardBook" API clazz (the best grade each card reached, per player).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class CardBook
	{
		public static readonly Dictionary<string, Func<Call, object>> Methods = new Dictionary<string, Func<Call, object>>
		{
			{ "getList", GetList },
			{ "regist", Regist },
		};

		// (uid, tok, targetUserObjectID): [{cardID, grade, createdAt}]
		static object GetList(Call call)
		{
			call.Me();
			Member target;
			if (!call.State.Members.TryGetValue(call.Param<long>(2), out target))
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_USER_NOT_FOUND);
			}
			return target.CardBook.Values.ToArray();
		}

		// (uid, tok, JSON array of card object ids): the book keeps each card's best grade.
		static object Regist(Call call)
		{
			Member me = call.Me();
			long now = State.Now();
			foreach (long id in JArray.Parse(call.Param<string>(2)).Select(t => (long)t))
			{
				Card card = me.Cards.FirstOrDefault(c => c.objectID == id);
				if (card == null)
				{
					continue;
				}
				CardBookInfo info;
				if (!me.CardBook.TryGetValue(card.cardID, out info))
				{
					me.CardBook[card.cardID] = new CardBookInfo { cardID = card.cardID, grade = card.grade, createdAt = now };
				}
				else if (info.grade < card.grade)
				{
					info.grade = card.grade;
				}
			}
			return null;
		}
	}
}
