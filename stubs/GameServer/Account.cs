// Game server stand-in: the "Account" API clazz (authentications, accounts, login, profile).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Account
	{
		// AuthProvider (client model.type.AuthProvider) values.
		public const int TEMP = 0, LOCAL = 1;

		public static readonly Dictionary<string, Func<Call, object>> Methods = new Dictionary<string, Func<Call, object>>
		{
			{ "createAuthentication", CreateAuthentication },
			{ "createAccount", CreateAccount },
			{ "login", Login },
			{ "leave", Leave },
			{ "refreshAccessToken", c => { RefreshToken(c, c.Me()); return null; } },
			{ "changeAuthentication", ChangeAuthentication },
			{ "changeLanguage", c => { c.Me().Player.language = c.Param<short>(2); return null; } },
			{ "changeProfileImage", c => { c.Me().Player.profileCode = c.Param<int>(2); return null; } },
			{ "buyProfileImage", BuyProfileImage },
			{ "getBuyProfileImage", c => c.Me().BoughtProfiles },
			{ "isValidNickname", c => { CheckNickname(c.State, c.Me(), c.Param<string>(2)); return null; } },
			{ "changeNickname", ChangeNickname },
			{ "getUserData", c => { c.Me(); return UserOf(Find(c.State, c.Param<long>(2))); } },
			{ "getUserDataWithNickname", GetUserDataWithNickname },
		};

		// A guest authentication: a new user id and password the client keeps.
		static object CreateAuthentication(Call call)
		{
			State state = call.State;
			Auth auth = new Auth
			{
				objectID = state.NextId(),
				userObjectID = state.NextId(),
				provider = TEMP,
				userID = Guid.NewGuid().ToString("N"),
				password = Guid.NewGuid().ToString("N"),
			};
			state.Auths.Add(auth);
			return new JObject { ["userObjectID"] = auth.userObjectID, ["provider"] = auth.provider, ["userID"] = auth.userID, ["localPassword"] = auth.password };
		}

		// (provider, userID, token, nickname, languageCode, channel)
		static object CreateAccount(Call call)
		{
			State state = call.State;
			Auth auth = Authenticate(state, call.Param<int>(0), call.Param<string>(1), call.Param<string>(2));
			if (state.Members.ContainsKey(auth.userObjectID))
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_USER_EXISTS_ALREADY);
			}
			string nickname = call.Param<string>(3);
			CheckNickname(state, null, nickname);

			long now = State.Now();
			Member member = new Member();
			Player p = member.Player;
			p.objectID = auth.userObjectID;
			p.nickname = nickname;
			p.language = call.Param<short>(4);
			p.channel = call.Param<short>(5);
			p.freeHeadphone = state.Tables.Config(Tables.MAX_RECHARGABBLE_HEADPHONE, 5);
			p.lastHeadphoneCharge = now;
			p.freeRhythmPoint = 1000;
			p.freeDiamond = 100;
			p.freeFenmevanCoin = 100;
			p.maxCardInvenCount = state.Tables.Config(Tables.INIT_MAX_CARD_INVENTORY, 100);
			state.Members[p.objectID] = member;
			PostBox.Send(state, member, "Welcome!", "A card pack to start with.", Provide.CARD_PACK_NORMAL, 5);
			PostBox.Send(state, member, "Notice", "Welcome to the game. Have fun!", null, null, PostBox.TYPE_NOTICE);
			PostBox.SendSelectCards(state, member, now);
			return null;
		}

		// (provider, userID, token, channel, immediately)
		static object Login(Call call)
		{
			State state = call.State;
			Auth auth = Authenticate(state, call.Param<int>(0), call.Param<string>(1), call.Param<string>(2));
			Member member;
			if (!state.Members.TryGetValue(auth.userObjectID, out member))
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_LOGIN_NOT_FOUND);
			}
			long now = State.Now();
			Player p = member.Player;
			if (p.lastLogin != 0 && now - p.lastLogin >= Attendance.ComebackAfterMs)
			{
				Attendance.StartComeback(state, member, now);
			}
			if (Attendance.ComebackLeftToday(member, now))
			{
				call.Invoke("comebackAttendanceAvailable");
			}
			p.lastLogin = now;
			p.channel = call.Param<short>(3);
			member.Recharge(state.Tables, now);
			RefreshToken(call, member);
			return new JObject { ["nickname"] = p.nickname, ["authObjectID"] = auth.objectID, ["user"] = JObject.FromObject(p) };
		}

		static void RefreshToken(Call call, Member member)
		{
			member.Token = call.State.NewToken();
			call.Invoke("refreshAccessToken", member.Token);
		}

		// The authentication for (provider, userID, password), or the login error the client tells apart.
		static Auth Authenticate(State state, int provider, string userID, string password)
		{
			Auth auth = state.Auths.FirstOrDefault(a => a.userID == userID);
			if (auth == null)
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_LOGIN_FAILED);
			}
			if (auth.provider != provider)
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_INVALID_AUTH_TYPE);
			}
			if (auth.password != password)
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_LOGIN_BAD_PASSWORD);
			}
			return auth;
		}

		// (uid, tok, provider, userID, password)
		static object Leave(Call call)
		{
			Member me = call.Me();
			Auth auth = call.State.Auths.FirstOrDefault(a => a.userObjectID == me.Player.objectID && a.userID == call.Param<string>(3));
			if (auth == null || auth.password != call.Param<string>(4))
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_LOGIN_BAD_PASSWORD);
			}
			call.State.Auths.RemoveAll(a => a.userObjectID == me.Player.objectID);
			call.State.Members.Remove(me.Player.objectID);
			return null;
		}

		// (uid, tok, authObjectId, curPassword, provider, newUserID, newPassword, channel): guest to e-mail, or a new e-mail/password.
		static object ChangeAuthentication(Call call)
		{
			State state = call.State;
			Member me = call.Me();
			Auth auth = state.Auths.FirstOrDefault(a => a.objectID == call.Param<long>(2) && a.userObjectID == me.Player.objectID);
			if (auth == null)
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_USER_NOT_FOUND);
			}
			if (auth.password != call.Param<string>(3))
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_LOGIN_BAD_PASSWORD);
			}
			string userID = call.Param<string>(5);
			if (state.Auths.Any(a => a != auth && a.userID == userID))
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_USER_EXISTS_ALREADY);
			}
			bool signUp = auth.provider == TEMP && call.Param<int>(4) == LOCAL;
			auth.provider = call.Param<int>(4);
			auth.userID = userID;
			auth.password = call.Param<string>(6);
			if (!signUp)
			{
				return null;
			}
			return new JArray(Provide.Give(state, me, "signUpReward", Provide.FREE_DIAMOND, 50));
		}

		// (uid, tok, code): a profile image of ProfileData for its price in diamonds.
		static object BuyProfileImage(Call call)
		{
			Member me = call.Me();
			int code = call.Param<int>(2);
			JObject row = call.State.Tables.Row("ProfileData", code);
			if (row == null)
			{
				throw new ApiError(ErrorCodes.ITEM_UPDATE);
			}
			if (!Member.Spend(ref me.Player.freeDiamond, ref me.Player.diamond, (int)row["price"]))
			{
				throw new ApiError(ErrorCodes.DIAMOND_SHORTAGE);
			}
			me.BoughtProfiles.Add(code);
			return null;
		}

		// (uid, tok, nickname): a nickname changer, or diamonds.
		static object ChangeNickname(Call call)
		{
			Member me = call.Me();
			string nickname = call.Param<string>(2);
			CheckNickname(call.State, me, nickname);
			Player p = me.Player;
			if (p.nicknameChanger > 0)
			{
				p.nicknameChanger--;
			}
			else if (!Member.Spend(ref p.freeDiamond, ref p.diamond, call.State.Tables.Config(Tables.NICKNAME_CHANGE_DIAMOND_COST, 50)))
			{
				throw new ApiError(ErrorCodes.DIAMOND_SHORTAGE);
			}
			p.nickname = nickname;
			return null;
		}

		static object GetUserDataWithNickname(Call call)
		{
			call.Me();
			string nickname = call.Param<string>(2);
			Member found = call.State.Members.Values.FirstOrDefault(m => m.Player.nickname == nickname);
			if (found == null)
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_USER_NOT_FOUND);
			}
			return UserOf(found);
		}

		// GameConfig's length (2 to 12), no spaces, not taken by another player.
		static void CheckNickname(State state, Member me, string nickname)
		{
			if (string.IsNullOrEmpty(nickname) || nickname.Any(char.IsWhiteSpace)
				|| nickname.Length < state.Tables.Config(Tables.NICKNAME_MINIMUM_LENGTH, 2) || nickname.Length > state.Tables.Config(Tables.NICKNAME_MAXIMUM_LENGTH, 12))
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_INVALID_NICKNAME);
			}
			if (state.Members.Values.Any(m => m != me && m.Player.nickname == nickname))
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_DUPLICATE_NICKNAME);
			}
		}

		static Member Find(State state, long objectID)
		{
			Member member;
			if (!state.Members.TryGetValue(objectID, out member))
			{
				throw new ApiError(ErrorCodes.CLIENT_AGENT_USER_NOT_FOUND);
			}
			return member;
		}

		// The client's User: objectID, nickname, profileCode, leaderCard.
		public static JObject UserOf(Member member)
		{
			Player p = member.Player;
			return new JObject
			{
				["objectID"] = p.objectID,
				["nickname"] = p.nickname,
				["profileCode"] = p.profileCode,
				["leaderCard"] = p.leaderCard == null ? null : JObject.FromObject(p.leaderCard),
			};
		}
	}
}
