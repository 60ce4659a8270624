// Game server stand-in: routes an /api call to its clazz's method handler.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Api
	{
		static readonly Dictionary<string, Dictionary<string, Func<Call, object>>> clazzes = new Dictionary<string, Dictionary<string, Func<Call, object>>>
		{
			{ "Platform", Platform.Methods },
			{ "Account", Account.Methods },
			{ "Attendance", Attendance.Methods },
			{ "PostBox", PostBox.Methods },
			{ "CardBook", CardBook.Methods },
			{ "CardInventory", CardInventory.Methods },
			{ "Game", Game.Methods },
			{ "StarLeague", StarLeague.Methods },
			{ "LeagueWeekly", LeagueWeekly.Methods },
			{ "Store", Store.Methods },
		};

		public static JToken Answer(Call call)
		{
			Dictionary<string, Func<Call, object>> methods;
			Func<Call, object> handler;
			if (!clazzes.TryGetValue(call.clazz, out methods) || !methods.TryGetValue(call.method, out handler))
			{
				throw new ApiError(ErrorCodes.NO_SUCH_API);
			}
			object result = handler(call);
			return result == null ? JValue.CreateNull() : JToken.FromObject(result);
		}
	}
}
