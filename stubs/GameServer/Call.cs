// Game server stand-in: one /api call (clazz, method, paramz), its invokes and its error answer.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	// Thrown by a handler to answer a negative code.
	public class ApiError : Exception
	{
		public readonly int Code;

		public ApiError(int code) : base("api error " + code)
		{
			Code = code;
		}
	}

	public class Call
	{
		public string clazz;
		public string method;
		public JArray paramz;

		[JsonIgnore] public State State;
		[JsonIgnore] public readonly List<JObject> Invokes = new List<JObject>();

		public T Param<T>(int index)
		{
			if (paramz == null || paramz.Count <= index || paramz[index].Type == JTokenType.Null)
			{
				return default(T);
			}
			return paramz[index].ToObject<T>();
		}

		// Pushes an invoke the client dispatches to its listeners.
		public void Invoke(string name, params object[] args)
		{
			Invokes.Add(new JObject { ["method"] = name, ["paramz"] = JArray.FromObject(args) });
		}

		// The caller's account from the (uid, tok) pair every logged-in call starts with.
		public Member Me()
		{
			long uid = Param<long>(0);
			string token = Param<string>(1);
			Member account;
			if (!State.Members.TryGetValue(uid, out account) || account.Token != token)
			{
				throw new ApiError(ErrorCodes.ERROR_ACCESS_TOKEN);
			}
			return account;
		}
	}
}
