// Game server stand-in: its whole state, in memory (accounts, players, cards, records, messages, leagues).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	// One way to log in to an account (guest or e-mail).
	public class Auth
	{
		public long objectID;
		public long userObjectID;
		public int provider;
		public string userID;
		public string password;
	}

	public class LeaderCard
	{
		public short cardID;
		public int grade;
		public short level;
	}

	// The player as the client reads it (Account.login "user").
	public class Player
	{
		public long objectID;
		public string nickname;
		public int nicknameChanger;
		public short language;
		public short channel;
		public int? profileCode;
		public int tutorialStep = -1;
		public long lastLogin;
		public long lastHeadphoneCharge;
		public int headphone;
		public int freeHeadphone;
		public int rhythmPoint;
		public int freeRhythmPoint;
		public int diamond;
		public int freeDiamond;
		public int fenmevanCoin;
		public int freeFenmevanCoin;
		public int cardInvenExpandCount;
		public int maxCardInvenCount;
		public int themeChanger;
		public LeaderCard leaderCard;
	}

	public class Card
	{
		public long objectID;
		public short energy;
		public short score;
		public short level;
		public short cardID;
		public int grade;
		public bool isEquip;
	}

	public class CardBookInfo
	{
		public short cardID;
		public int grade;
		public long createdAt;
	}

	public class Record
	{
		public short musicID;
		public int highscore;
		public long updatedAt;
		public int? easyScoreGrade;
		public int? normalScoreGrade;
		public int? hardScoreGrade;
		public bool isForceUnlock;
	}

	public class Message
	{
		public long objectID;
		public string sender;
		public int type;
		public string subject;
		public string description;
		public int status;
		public long expiredAt;
		public int? provideItem;
		public int? quantity;
		[JsonIgnore] public int SelectCardCode;
	}

	// A logged-in player and everything the server keeps for it.
	public class Member
	{
		public Player Player = new Player();
		public string Token;
		public bool Created;
		public readonly List<Card> Cards = new List<Card>();
		public readonly Dictionary<long, CardBookInfo> CardBook = new Dictionary<long, CardBookInfo>();
		public readonly Dictionary<short, Record> Records = new Dictionary<short, Record>();
		public readonly List<Message> Messages = new List<Message>();
		public readonly Dictionary<short, long> BuyCount = new Dictionary<short, long>();
		public readonly Dictionary<int, long> SelectCardCount = new Dictionary<int, long>();
		public readonly Dictionary<short, int> PurchaseEvent = new Dictionary<short, int>();
		public readonly HashSet<int> AttendanceDays = new HashSet<int>();
		public int AttendanceMonth;
		public short AttendanceConsecutive;
		public DateTime LastAttendance;
		public int Session;
		public short SessionMusic;
		public short SessionDifficult;
		public bool SessionStar;
		public short LeagueClass;
		public short[] WeeklyMusic = { -1, -1, -1, -1, -1 };	// -1: an empty slot, as the client reads it
		public int[] WeeklyScores = new int[5];
		public long WeeklyUpdatedAt;
		public JObject LeagueReward;
		public readonly List<JObject> LeagueGifts = new List<JObject>();
		public bool StarLeague;
		public readonly Dictionary<int, StarDay> StarDays = new Dictionary<int, StarDay>();
		public JObject StarReward;
		public long ComebackEndAt;
		public short ComebackID;
		public bool[] ComebackTaken = new bool[7];
		public DateTime ComebackLastTake;
		public readonly List<long> PurchaseBegun = new List<long>();
		public readonly List<int> BoughtProfiles = new List<int>();

		// Takes the free part first, then the paid part (as UserControl.CalcDecrease); false when short.
		public static bool Spend(ref int free, ref int paid, int amount)
		{
			if (free + paid < amount)
			{
				return false;
			}
			int fromFree = Math.Min(free, amount);
			free -= fromFree;
			paid -= amount - fromFree;
			return true;
		}

		// Recharges free headphones by the elapsed time (as UserControl.UpdateHeadphone).
		public void Recharge(Tables tables, long now)
		{
			Player p = Player;
			int max = tables.Config(Tables.MAX_RECHARGABBLE_HEADPHONE, 5);
			long term = tables.Config(Tables.HEADPHONE_RECHARGE_PERIOD, 1000 * 60 * 5);
			if (p.headphone + p.freeHeadphone >= max)
			{
				p.lastHeadphoneCharge = now;
				return;
			}
			long count = (now - p.lastHeadphoneCharge) / term;
			if (p.headphone + p.freeHeadphone + count < max)
			{
				p.freeHeadphone += (int)count;
				p.lastHeadphoneCharge += count * term;
			}
			else
			{
				p.freeHeadphone = max - p.headphone;
				p.lastHeadphoneCharge = now;
			}
		}
	}

	// One day of the superstar league for a player.
	public class StarDay
	{
		public int music;
		public long score;
		public int count;
		public int changeCount;
	}

	public class State
	{
		public readonly object Gate = new object();
		public readonly Tables Tables;
		public readonly string BaseUrl;
		public readonly List<Auth> Auths = new List<Auth>();
		public readonly Dictionary<long, Member> Members = new Dictionary<long, Member>();
		// Best score per music code: [objectID] = score, for the music-ranking JSON.
		public readonly Dictionary<short, Dictionary<long, long[]>> MusicRanking = new Dictionary<short, Dictionary<long, long[]>>();
		public readonly Random Random = new Random();
		public long WeekStart = League.WeekStartOf(Now());
		// The superstar play's coin notes (fenmevanCoinAppear): at random, 0 or 1, unless a test sets it.
		public short? CoinAppear;
		long lastId = 10000;

		public State(Tables tables, string baseUrl)
		{
			Tables = tables;
			BaseUrl = baseUrl;
		}

		public long NextId()
		{
			return ++lastId;
		}

		// How far the server's clock is moved on (the console's lines, a test): a week's roll or a comeback without waiting.
		public static long Offset;

		public static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + Offset;
		}

		public string NewToken()
		{
			return Guid.NewGuid().ToString("N");
		}
	}
}
