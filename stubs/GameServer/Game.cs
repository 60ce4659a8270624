// Game server stand-in: the "Game" API clazz (stage start and complete, records, tutorial steps).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Game
	{
		// TutorialStep (client model.type.TutorialStep): NONE -1, AUTOSYNC_PLAY 0, PROFILE_SETTING 1.
		public const int PROFILE_SETTING = 1;
		public const int TutorialPackCards = 30;

		public static readonly Dictionary<string, Func<Call, object>> Methods = new Dictionary<string, Func<Call, object>>
		{
			{ "stageStart", StageStart },
			{ "stageComplete", c => Complete(c, false) },
			{ "tutorialStepComplete", TutorialStepComplete },
			{ "getStageStatus", c => new JObject { ["musicList"] = JArray.FromObject(c.Me().Records.Values), ["challenge"] = null } },
			{ "giveUpChallenge", c => { c.Me(); return null; } },
		};

		// (uid, tok, musicCode, difficult): takes a headphone (-6002 without one) and opens a session.
		static object StageStart(Call call)
		{
			Member me = call.Me();
			UseHeadphone(call.State, me);
			Open(call.State, me, call.Param<short>(2), call.Param<short>(3), false);
			return new JObject { ["musicID"] = (long)me.Session, ["challenge"] = null };
		}

		public static void UseHeadphone(State state, Member me)
		{
			long now = State.Now();
			me.Recharge(state.Tables, now);
			if (!Member.Spend(ref me.Player.freeHeadphone, ref me.Player.headphone, 1))
			{
				throw new ApiError(ErrorCodes.HEADPHONE_SHORTAGE);
			}
		}

		public static void Open(State state, Member me, short music, short difficult, bool star)
		{
			me.Session = state.Random.Next(1, int.MaxValue);
			me.SessionMusic = music;
			me.SessionDifficult = difficult;
			me.SessionStar = star;
		}

		// (uid, tok, sessionID, score, miss, good, perfect, sPerfect, combo, leaderCardObjectID, ...): records, rankings, rewards.
		public static object Complete(Call call, bool star)
		{
			State state = call.State;
			Member me = call.Me();
			if (me.Session == 0 || call.Param<int>(2) != me.Session || me.SessionStar != star)
			{
				throw new ApiError(ErrorCodes.ITEM_UPDATE);
			}
			me.Session = 0;
			long now = State.Now();
			int score = call.Param<int>(3);
			int miss = call.Param<int>(4), notes = miss + call.Param<int>(5) + call.Param<int>(6) + call.Param<int>(7);
			short music = me.SessionMusic;

			Card leader = me.Cards.FirstOrDefault(c => c.objectID == call.Param<long>(9));
			if (leader != null)
			{
				me.Player.leaderCard = new LeaderCard { cardID = leader.cardID, grade = leader.grade, level = leader.level };
			}

			Record record;
			if (!me.Records.TryGetValue(music, out record))
			{
				record = me.Records[music] = new Record { musicID = music };
			}
			record.highscore = Math.Max(record.highscore, score);
			record.updatedAt = now;
			int stars = Stars(state, music, notes == 0 ? 100 : miss * 100f / notes);
			if (stars > 0)
			{
				int grade = me.SessionDifficult * 3 + stars - 1;
				if (me.SessionDifficult == 0) record.easyScoreGrade = Math.Max(record.easyScoreGrade ?? -1, grade);
				if (me.SessionDifficult == 1) record.normalScoreGrade = Math.Max(record.normalScoreGrade ?? -1, grade);
				if (me.SessionDifficult == 2) record.hardScoreGrade = Math.Max(record.hardScoreGrade ?? -1, grade);
			}
			Ranking.Score(state, me, music, score, now);

			JArray rewards = new JArray(Provide.Give(state, me, "clearReward", Provide.FREE_RHYTHM_POINT, Math.Max(1, score / 1000)));
			League.Roll(state);
			if (star)
			{
				StarLeague.Score(state, me, score);
				return rewards;
			}
			int overtaken = League.Score(state, me, music, score, now);
			if (overtaken > 0)
			{
				rewards.Add(new JObject { ["tag"] = "leagueGiftHeadPhone", ["item"] = Provide.FREE_HEADPHONE, ["quantity"] = overtaken, ["context"] = null });
			}
			return rewards;
		}

		// The stars of MusicData's one/two/threeStarMaxMiss for this miss percentage.
		static int Stars(State state, short music, float missPercent)
		{
			JObject row = state.Tables.Row("MusicData", music);
			if (row == null)
			{
				return 0;
			}
			if (missPercent <= (float)row["threeStarMaxMiss"]) return 3;
			if (missPercent <= (float)row["twoStarMaxMiss"]) return 2;
			if (missPercent <= (float)row["oneStarMaxMiss"]) return 1;
			return 0;
		}

		// (uid, tok, step): the next step only; PROFILE_SETTING gives the tutorial card pack. PROFILE_SETTING sent again
		// (the keep-account question's Cancel, TutorialAssist) resets what the client resets: no card, no card book, no
		// profile, the tutorial from the start, and a nickname changer for the new nickname the title asks.
		static object TutorialStepComplete(Call call)
		{
			Member me = call.Me();
			short step = call.Param<short>(2);
			if (step == PROFILE_SETTING && me.Player.tutorialStep == PROFILE_SETTING)
			{
				me.Cards.Clear();
				me.CardBook.Clear();
				me.Player.profileCode = null;
				me.Player.tutorialStep = -1;
				me.Player.nicknameChanger++;
				return new JArray();
			}
			if (step == me.Player.tutorialStep)
			{
				throw new ApiError(ErrorCodes.TUTORIAL_STEP_DUPLICATED);
			}
			if (step < me.Player.tutorialStep)
			{
				throw new ApiError(ErrorCodes.TUTORIAL_ALREADY);
			}
			me.Player.tutorialStep = step;
			JArray rewards = new JArray();
			if (step == PROFILE_SETTING)
			{
				rewards.Add(Provide.Give(call.State, me, "tutorialNormalCardPack30", Provide.CARD_PACK_NORMAL, TutorialPackCards));
			}
			return rewards;
		}
	}
}
