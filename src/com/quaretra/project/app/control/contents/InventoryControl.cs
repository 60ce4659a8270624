using System;
using System.Collections.Generic;
using Ext.Collection.AntiGC;
using Ext.Event;
using Ext.Unity3D.Cdn;
using com.quaretra.project.app.control.based;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.model.type;
using com.quaretra.project.client.storage;

namespace com.quaretra.project.app.control.contents
{
	/// <summary>
	/// The player's card inventory (Storage&lt;long, Card&gt; from CardInventory.getCardList), the groups with their equipped
	/// cards, and the CardInventory calls with the local updates after each.
	/// </summary>
	public static class InventoryControl
	{
		#region Card
		/// <summary>
		/// Wraps one Card with its CardControl data. Card is null when CardControl has no entry for
		/// cardID, which is why the getters below test it.
		/// </summary>
		public class CardItem
		{
			public CardItem(Card raw)
			{
				this.Raw = raw;
				this.Card = CardControl.Find(raw.cardID);
			}

			/// <summary> A card that is not in the inventory (another user's leader card). </summary>
			public CardItem(CardControl.Data card, CardGrade grade, short level)
			{
				// objectID -1 marks a card with no inventory entry.
				this.Raw = new Card();
				this.Raw.objectID = -1;
				this.Raw.cardID = card.Code;
				this.Raw.grade = grade;
				this.Raw.level = level;
				this.Card = card;
			}

			public Card Raw { get; private set; }
			public CardControl.Data Card { get; private set; }

			public long ObjectID { get { return Raw.objectID; } }
			public short CardID { get { return Raw.cardID; } }
			public CardGrade Grade { get { return Raw.grade; } }
			public bool IsEquip { get { return Raw.isEquip; } }
			/// <summary>
			/// These setters write into Raw. After Open, Raw is the same Card object that
			/// Storage&lt;long, Card&gt; holds, so the storage sees the change too.
			/// </summary>
			public short Level { get { return Raw.level; } set { Raw.level = value; } }
			public short Score { get { return Raw.score; } set { Raw.score = value; } }
			public short Energy { get { return Raw.energy; } set { Raw.energy = value; } }

			/// <summary> Marked as a material in the intensify screen. </summary>
			public bool IsMaterial { get; set; }
			/// <summary> Got since the inventory was last left. </summary>
			public bool IsNew { get; set; }

			public bool IsMaterialCard { get { return Card != null && Card.IsMaterialCard; } }
			public bool IsRCard { get { return Grade == CardGrade.R; } }
			/// <summary>
			/// Depends on CardGrade values rising with grade: SR and every later value count.
			/// </summary>
			public bool IsReflection { get { return CardGrade.SR <= Grade; } }
			public bool IsMaxLevel { get { return (IsRCard ? MaxRCardLevel : MaxCardLevel) <= Level; } }
			public int StatSummary { get { return Score + Energy; } }
			public short IntensifyCode { get { return CardIntensifyControl.GetCode(Grade, Level); } }
			public int CardGradeBonusValue { get { return GetGradeThemeBonus(Grade, 0); } }

			public int SellPrice
			{
				get
				{
					// A card with no CardSellData for its intensify code sells for 0.
					CardSellData data = Storage<short, CardSellData>.Find(IntensifyCode);
					return data != null ? data.price : 0;
				}
			}

			/// <summary> The theme level of its group when the group's theme is this card's. </summary>
			public int ThemeLevel
			{
				get
				{
					GroupItem group = (Card != null) ? FindToGroupItem(Card.GroupCode) : null;
					return (group != null && group.ThemeCode == Card.ThemeCode) ? group.ThemeLevel : 0;
				}
			}

			public void ExtractSmallImagePath(List<WWWFile.DownloadPath> paths)
			{
				if (Card != null) AssetControl.AddPathSafe(paths, Card.SmallImagePath);
			}

			public void ExtractLargeImagePath(List<WWWFile.DownloadPath> paths)
			{
				if (Card != null) AssetControl.AddPathSafe(paths, Card.LargeImagePath);
			}

			/// <summary>
			/// Card is looked up again because the new raw may carry another cardID, as after a
			/// theme exchange.
			/// </summary>
			internal void Set(Card raw)
			{
				this.Raw = raw;
				this.Card = CardControl.Find(raw.cardID);
			}
		}
		#endregion

		#region Group
		public class GroupItem
		{
			public GroupItem(GroupControl.Data group)
			{
				this.Group = group;
				// One slot per member, indexed by the group's artist index. Refresh fills them.
				this.CardItemList = new FastArray<CardItem>(group.MemberCount, group.MemberCount);
				this.DisplayIndex = -1;
				this.ThemeCode = -1;
			}

			public GroupControl.Data Group { get; private set; }
			/// <summary> The equipped card of each member (by artist index), null where none. </summary>
			public FastArray<CardItem> CardItemList { get; private set; }
			/// <summary> Index in DisplayGroupList, -1 when not shown. </summary>
			public int DisplayIndex { get; internal set; }
			/// <summary> The theme most equipped cards share, -1 if none. </summary>
			public short ThemeCode { get; private set; }
			public int ThemeLevel { get; private set; }
			/// <summary> The lowest grade of the members' cards, NON while a member has none. </summary>
			public int GradeCode { get; private set; }
			public int GradeBonusValue { get; private set; }

			/// <summary> Equips the card locally (after the server said so): it takes its member's place. </summary>
			public void EquipCard(CardItem cardItem)
			{
				// The isEquip flags on Raw decide the slots. The member's previous card loses its
				// flag before Refresh rebuilds the slots from the flags.
				CardItem old = GetEquippedCard(cardItem.Card.ArtistCode);
				if (old != null && old != cardItem)
				{
					old.Raw.isEquip = false;
				}
				cardItem.Raw.isEquip = true;
				Refresh();
			}

			public void ExtractPath(List<WWWFile.DownloadPath> paths)
			{
				AssetControl.AddPathSafe(paths, Group.EmblemImagePath);
				for (int i = 0; i < CardItemList.Count; ++i)
				{
					if (CardItemList[i] != null)
					{
						CardItemList[i].ExtractSmallImagePath(paths);
					}
				}
			}

			internal void Refresh()
			{
				// Rebuilt from scratch by scanning every card in CardMap, so each call costs one
				// pass over the inventory.
				int memberCount = CardItemList.Count;
				for (int i = 0; i < memberCount; ++i)
				{
					CardItemList[i] = null;
				}
				foreach (CardItem item in CardMap.Values)
				{
					if (item.IsEquip && item.Card != null && item.Card.GroupCode == Group.Code)
					{
						int index = Group.GetArtistIndex(item.Card.ArtistCode);
						// An artist the group does not list is ignored. If two equipped cards
						// share an artist, the one enumerated last takes the slot.
						if (0 <= index && index < memberCount)
						{
							CardItemList[index] = item;
						}
					}
				}

				// theme: the theme most cards share; level L needs ceil(members * L / MaxThemeLevel) of them
				Dictionary<short, int> themeCounts = new Dictionary<short, int>();
				int best = 0;
				ThemeCode = -1;
				// Starts at R and only goes down. The first empty slot sets NON, which then stays
				// for the rest of the loop.
				CardGrade grade = CardGrade.R;
				for (int i = 0; i < memberCount; ++i)
				{
					CardItem item = CardItemList[i];
					if (item == null)
					{
						grade = CardGrade.NON;
						continue;
					}
					if (grade != CardGrade.NON && item.Grade < grade)
					{
						grade = item.Grade;
					}
					int count;
					themeCounts.TryGetValue(item.Card.ThemeCode, out count);
					themeCounts[item.Card.ThemeCode] = ++count;
					// The test is strictly greater, so on a tie the theme that reached the count
					// first keeps ThemeCode.
					if (best < count)
					{
						best = count;
						ThemeCode = item.Card.ThemeCode;
					}
				}
				ThemeLevel = 0;
				// Keeps the highest level whose threshold best meets. Example: 5 members and
				// MaxThemeLevel 3 give thresholds 2, 4 and 5, so 4 matching cards reach level 2.
				// With no cards, or with MaxThemeLevel 0, the level stays 0.
				for (int level = 1; level <= MaxThemeLevel; ++level)
				{
					if (0 < best && (int)Math.Ceiling(memberCount * level / (double)MaxThemeLevel) <= best)
					{
						ThemeLevel = level;
					}
				}
				GradeCode = (0 < memberCount) ? (int)grade : (int)CardGrade.NON;
				GradeBonusValue = GetGradeThemeBonus((CardGrade)GradeCode, ThemeLevel);
			}
		}
		#endregion

		#region Config (AssetControl sets them from GameConfig)
		public static int MaxCardLevel { get; set; }
		public static int MaxRCardLevel { get; set; }
		public static int MaxThemeLevel { get; set; }
		public static int MaxCardScore { get; set; }
		public static int MaxCardEnergy { get; set; }
		public static int MinRCardScore { get; set; }
		public static int MaxRCardScore { get; set; }
		/// <summary> Number of tiers of an R card's score range. </summary>
		public static float MaxRCardTierRange { get; set; }
		public static int MaxMaterial { get; set; }
		public static double Intensify_Percent_1 { get; set; }
		public static double Intensify_Percent_2 { get; set; }
		public static double Intensify_Percent_3 { get; set; }
		public static int Intensify_Percent_4 { get; set; }
		/// <summary> Rave bonus of each theme level. </summary>
		public static List<int> ThemeAbilityValues { get; set; }

		/// <summary> GameConfig key of the first group grade/theme bonus (grade row NON, C, B, ... by theme level). </summary>
		public static int GradeThemeBonusFirstIndex { get { return (int)GameConfig.GROUP_GRADE_THEME_BONUS_NO0; } }
		static Dictionary<short, int> gradeThemeBonusMap = new Dictionary<short, int>();

		public static void InitGradeThemeBonusMap()
		{
			// Replaces the table; call it before filling in the values of a new config.
			gradeThemeBonusMap = new Dictionary<short, int>();
		}

		public static void SetGradeThemeBonus(short index, int value)
		{
			gradeThemeBonusMap[index] = value;
		}

		/// <summary>
		/// Table layout is one row of MaxThemeLevel + 1 entries per grade, counting from NON.
		/// Example: with MaxThemeLevel 3, a grade two above NON at theme level 1 gives index 2 * 4
		/// + 1 = 9. Grades below NON and missing keys give 0. SetGradeThemeBonus must use the same
		/// layout.
		/// </summary>
		static int GetGradeThemeBonus(CardGrade grade, int themeLevel)
		{
			int value;
			short index = (short)((grade - CardGrade.NON) * (MaxThemeLevel + 1) + themeLevel);
			return (CardGrade.NON <= grade && gradeThemeBonusMap.TryGetValue(index, out value)) ? value : 0;
		}

		/// <summary> R card score as reached tiers (0..MaxRCardTierRange). </summary>
		public static int ScoreRCard(int score)
		{
			return (int)ScoreRCard((float)score);
		}

		public static float ScoreRCard(float score)
		{
			// Example: scores 100..200 over 5 tiers give a width of 20, so a score of 150 is 2.5
			// tiers (2 from the int overload). Both divisors are held at 1 or more, and the result
			// is clamped to 0..MaxRCardTierRange.
			float tierWidth = (MaxRCardScore - MinRCardScore) / Math.Max(1f, MaxRCardTierRange);
			return Math.Max(0f, Math.Min(MaxRCardTierRange, (score - MinRCardScore) / Math.Max(1f, tierWidth)));
		}

		/// <summary> Tiers shown on the gauge (out of MaxRCardTierRange). </summary>
		public static float ModRCardTierValue(int tier)
		{
			return ModRCardTierValue((float)tier);
		}

		public static float ModRCardTierValue(float tier)
		{
			return Math.Max(0f, Math.Min(MaxRCardTierRange, tier));
		}

		/// <summary> Colour of the gauge: index of the tier the score is in. </summary>
		public static int ScoreRCardTier(int score)
		{
			// Capped at MaxRCardTierRange - 1 so a full score still names the last tier. With 5
			// tiers, a score at the maximum gives 4.
			return Math.Max(0, Math.Min((int)MaxRCardTierRange - 1, ScoreRCard(score)));
		}
		#endregion

		#region State
		public static bool IsOpened { get; private set; }
		public static Dictionary<long, CardItem> CardMap { get; private set; } = new Dictionary<long, CardItem>();
		static Dictionary<short, GroupItem> groupMap = new Dictionary<short, GroupItem>();
		public static List<GroupItem> DisplayGroupList { get; private set; } = new List<GroupItem>();

		public static short SelectedGroupCode { get; set; }
		public static int SelectedGroupIndex
		{
			get
			{
				GroupItem group = FindToGroupItem(SelectedGroupCode);
				// Falls back to 0 when the selected group is unknown or not shown.
				return (group != null && 0 <= group.DisplayIndex) ? group.DisplayIndex : 0;
			}
			set
			{
				// Out-of-range indices are ignored and leave the selection as it was.
				if (0 <= value && value < DisplayGroupList.Count)
				{
					SelectedGroupCode = DisplayGroupList[value].Group.Code;
				}
			}
		}

		/// <summary> Builds the cards and groups from the storage getCardList filled. </summary>
		public static void Open()
		{
			// Close first drops the old items, so IsNew and IsMaterial start false again.
			Close();
			IsOpened = true;
			foreach (Card card in Storage<long, Card>.Values)
			{
				CardMap[card.objectID] = new CardItem(card);
			}
			// Groups come after the cards because Refresh reads CardMap.
			OpenGroup();
		}

		public static void Close()
		{
			IsOpened = false;
			// The collections are replaced, not nulled, so lookups after Close return null rather
			// than throwing.
			CardMap = new Dictionary<long, CardItem>();
			groupMap = new Dictionary<short, GroupItem>();
			DisplayGroupList = new List<GroupItem>();
		}

		/// <summary> Builds the groups again from the equipped cards. </summary>
		public static void OpenGroup()
		{
			groupMap = new Dictionary<short, GroupItem>();
			foreach (GroupControl.Data group in GroupControl.Map.Values)
			{
				GroupItem item = new GroupItem(group);
				groupMap[group.Code] = item;
				item.Refresh();
			}
			UpdateDisplayGroupList();
		}

		/// <summary> The groups shown now, in order. </summary>
		public static void UpdateDisplayGroupList()
		{
			// Every DisplayIndex is reset first so groups no longer listed end at -1. Listed
			// groups without a GroupItem are skipped, which keeps the indices contiguous.
			GroupControl.UpdateDisplayList();
			foreach (GroupItem item in groupMap.Values)
			{
				item.DisplayIndex = -1;
			}
			DisplayGroupList = new List<GroupItem>();
			for (int i = 0; GroupControl.DisplayList != null && i < GroupControl.DisplayList.Count; ++i)
			{
				GroupItem item = FindToGroupItem(GroupControl.DisplayList[i].Code);
				if (item != null)
				{
					item.DisplayIndex = DisplayGroupList.Count;
					DisplayGroupList.Add(item);
				}
			}
		}

		public static CardItem FindToCardItem(long objectID)
		{
			CardItem item;
			return CardMap.TryGetValue(objectID, out item) ? item : null;
		}

		public static GroupItem FindToGroupItem(short groupCode)
		{
			GroupItem item;
			return groupMap.TryGetValue(groupCode, out item) ? item : null;
		}

		public static CardItem GetEquippedCard(short artistCode)
		{
			// Linear scan that returns the first equipped match in dictionary order. This assumes
			// one equipped card per artist.
			foreach (CardItem item in CardMap.Values)
			{
				if (item.IsEquip && item.Card != null && item.Card.ArtistCode == artistCode)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary> How many material cards of this card code the player has. </summary>
		public static int GetMaterialCardCount(short cardCode)
		{
			int count = 0;
			foreach (CardItem item in CardMap.Values)
			{
				if (item.CardID == cardCode && item.IsMaterialCard)
				{
					++count;
				}
			}
			return count;
		}

		/// <summary> Better than its member's equipped card (or the member has none). </summary>
		public static bool IsBetterCard(CardItem cardItem)
		{
			if (cardItem.IsMaterialCard)
			{
				return false;
			}
			CardItem equipped = GetEquippedCard(cardItem.Card.ArtistCode);
			// The equipped card itself, or a card with an equal StatSummary, does not count as
			// better.
			return equipped == null || (equipped != cardItem && equipped.StatSummary < cardItem.StatSummary);
		}

		public static void HideNewMark()
		{
			foreach (CardItem item in CardMap.Values)
			{
				item.IsNew = false;
			}
		}

		/// <summary> Newly got cards (provides): into the storage and the inventory. </summary>
		public static void AddCardList(CardItem[] cardItems)
		{
			for (int i = 0; i < cardItems.Length; ++i)
			{
				Storage<long, Card>.Add(cardItems[i].ObjectID, cardItems[i].Raw);
				CardMap[cardItems[i].ObjectID] = cardItems[i];
			}
			BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.get");
			BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.count");
		}

		/// <summary> Rates of the intensify event that covers the card now (1 and 1 without event). </summary>
		public static void CheckIntensifyEvent(CardControl.Data card, out double probabilityRate, out double priceRate)
		{
			// Without an event both rates stay 1. An event matches on all cards or on any of
			// group, theme or artist. With several matching events, the first in Map enumeration
			// wins.
			probabilityRate = 1.0;
			priceRate = 1.0;
			if (card == null || IntensifyEventControl.IsOpened == false)
			{
				return;
			}
			DateTime now = TimeControl.CurrentTime;
			foreach (IntensifyEventControl.Data data in IntensifyEventControl.Map.Values)
			{
				if (data.IsDisplayed(now) && (data.IsAllCard || data.GroupCode == card.GroupCode || data.ThemeCode == card.ThemeCode || data.ArtistCode == card.ArtistCode))
				{
					probabilityRate = data.ProbabilityRate;
					priceRate = data.PriceRate;
					return;
				}
			}
		}
		#endregion

		#region Sort
		public static int CompareWithNewest(CardItem l, CardItem r)
		{
			// A higher objectID sorts first and is taken as the newer card. The grade orders below
			// use it as the last tie-break.
			return r.ObjectID.CompareTo(l.ObjectID);
		}

		public static int CompareWithHighGrade(CardItem l, CardItem r)
		{
			int ret = ((int)r.Grade).CompareTo((int)l.Grade);
			if (ret == 0) ret = r.Level.CompareTo(l.Level);
			return (ret != 0) ? ret : CompareWithNewest(l, r);
		}

		public static int CompareWithLowGrade(CardItem l, CardItem r)
		{
			// Grade and level ascending, but ties still fall back to newest first.
			int ret = ((int)l.Grade).CompareTo((int)r.Grade);
			if (ret == 0) ret = l.Level.CompareTo(r.Level);
			return (ret != 0) ? ret : CompareWithNewest(l, r);
		}
		#endregion

		#region Server
		/// <summary> CardInventory.getCardList: the inventory into Storage&lt;long, Card&gt; (Open builds it). </summary>
		public static void GetCardList(Action<API_RESULT> callback)
		{
			CardInventory.getCardList(delegate(Client.NetworkHandler handle)
			{
				if (callback != null) callback(handle.isSucceed ? API_RESULT.Ok : API_RESULT.Except);
			});
		}

		/// <summary> Equips the card in its member's place. isEnterImmediately: its group becomes the selected one. </summary>
		public static void Equip(bool isEnterImmediately, CardItem cardItem, Action<API_RESULT> callback)
		{
			GroupItem group = (cardItem.Card != null) ? FindToGroupItem(cardItem.Card.GroupCode) : null;
			// Checked locally before any request. If the card has no group, or its group does not
			// list its artist, the result is EquipSlotExcess without a server call.
			if (group == null || group.Group.GetArtistIndex(cardItem.Card.ArtistCode) < 0)
			{
				if (callback != null) callback(API_RESULT.EquipSlotExcess);
				return;
			}
			CardInventory.equip(delegate(Client.NetworkHandler handle)
			{
				if (!handle.isSucceed)
				{
					if (callback != null) callback(API_RESULT.Except);
					return;
				}
				group.EquipCard(cardItem);
				if (isEnterImmediately)
				{
					SelectedGroupCode = group.Group.Code;
				}
				BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.equip");
				if (callback != null) callback(API_RESULT.Ok);
			}, cardItem.ObjectID);
		}

		public static void MulitEquip(CardItem[] cardItems, Action<API_RESULT> callback)
		{
			long[] ids = new long[cardItems.Length];
			for (int i = 0; i < cardItems.Length; ++i)
			{
				ids[i] = cardItems[i].ObjectID;
			}
			CardInventory.multiEquip(delegate(Client.NetworkHandler handle)
			{
				if (!handle.isSucceed)
				{
					if (callback != null) callback(API_RESULT.Except);
					return;
				}
				for (int i = 0; i < cardItems.Length; ++i)
				{
					// A card whose group is unknown is still sent to the server but gets no local
					// update.
					GroupItem group = FindToGroupItem(cardItems[i].Card.GroupCode);
					if (group != null) group.EquipCard(cardItems[i]);
				}
				BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.equip");
				if (callback != null) callback(API_RESULT.Ok);
			}, ids);
		}

		public static void Unequip(CardItem cardItem, Action<API_RESULT> callback)
		{
			CardInventory.unequip(delegate(Client.NetworkHandler handle)
			{
				if (!handle.isSucceed)
				{
					if (callback != null) callback(API_RESULT.Except);
					return;
				}
				cardItem.Raw.isEquip = false;
				GroupItem group = FindToGroupItem(cardItem.Card.GroupCode);
				if (group != null) group.Refresh();
				BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.unequip");
				if (callback != null) callback(API_RESULT.Ok);
			}, cardItem.ObjectID);
		}

		/// <summary> Sells the card for its CardSellData price in rhythm points. </summary>
		public static void Sell(CardItem cardItem, Action<API_RESULT> callback)
		{
			// Read before the request. The credit is this local price, not a value from the
			// response.
			int price = cardItem.SellPrice;
			CardInventory.sell(delegate(Client.NetworkHandler handle)
			{
				if (!handle.isSucceed)
				{
					if (callback != null) callback(API_RESULT.Except);
					return;
				}
				Remove(cardItem);
				UserControl.FreeRhythmPoint += price;
				BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.sell");
				BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.count");
				if (callback != null) callback(API_RESULT.Ok);
			}, cardItem.ObjectID);
		}

		/// <summary>
		/// Intensifies the card with the materials (each one try); the materials go, the rhythm points are paid
		/// (sum of the prices times priceRate). The rates must still be the event's of now, else MissMatchPrice.
		/// </summary>
		public static void Intensify(CardItem cardItem, List<CardItem> materials, List<int> sacrificesPrice, double probabilityRate, double priceRate, Action<API_RESULT, CardIntensifyResult[]> callback)
		{
			double nowProbabilityRate, nowPriceRate;
			CheckIntensifyEvent(cardItem.Card, out nowProbabilityRate, out nowPriceRate);
			// Exact comparison works because the caller's rates come from an earlier
			// CheckIntensifyEvent on the same event data. If the event has ended or changed since
			// then, the result is MissMatchPrice.
			if (nowProbabilityRate != probabilityRate || nowPriceRate != priceRate)
			{
				if (callback != null) callback(API_RESULT.MissMatchPrice, null);
				return;
			}
			int price = 0;
			for (int i = 0; i < sacrificesPrice.Count; ++i)
			{
				// Each price is rounded separately with Math.Round's default to-even rule.
				// Example: 100 and 150 at rate 0.75 give 75 + 112 (from 112.5) = 187.
				price += (int)Math.Round(sacrificesPrice[i] * priceRate);
			}
			if (UserControl.RhythmPoint < price)
			{
				if (callback != null) callback(API_RESULT.NotEnoughGold, null);
				return;
			}
			long[] ids = new long[materials.Count];
			for (int i = 0; i < materials.Count; ++i)
			{
				ids[i] = materials[i].ObjectID;
			}
			CardInventory.intensify(delegate(Client.NetworkHandler handle, CardIntensify result)
			{
				if (!handle.isSucceed)
				{
					if (callback != null) callback(API_RESULT.Except, null);
					return;
				}
				// Materials are removed and the locally summed price is deducted only after
				// success.
				for (int i = 0; i < materials.Count; ++i)
				{
					Remove(materials[i]);
				}
				UserControl.DecreaseRhythmPoint(price);
				// A returned card replaces both the storage entry and the item's Raw. Without one,
				// the item keeps its old values.
				if (result != null && result.card != null)
				{
					Storage<long, Card>.Add(result.card.objectID, result.card);
					cardItem.Set(result.card);
				}
				GroupItem group = FindToGroupItem(cardItem.Card.GroupCode);
				if (group != null) group.Refresh();
				BroadcastTunnel<string, object[]>.Notify("com.quaretra.inventory.card.count");
				// On success without a result, the callback gets an empty array, never null.
				if (callback != null) callback(API_RESULT.Ok, result != null ? result.result : new CardIntensifyResult[0]);
			}, cardItem.ObjectID, probabilityRate, priceRate, ids);
		}

		/// <summary> A theme changer turns the card into its artist's card of another theme. </summary>
		public static void ThemeExchange(CardItem cardItem, Action<API_RESULT, CardItem> callback)
		{
			if (UserControl.ThemeChanger < 1)
			{
				if (callback != null) callback(API_RESULT.NotEnoughThemeChanger, cardItem);
				return;
			}
			// The exchange needs another non-material card of the same artist with a different
			// theme. Otherwise the result is NoMoreTheme, before any request.
			bool hasOther = false;
			foreach (CardControl.Data card in CardControl.Map.Values)
			{
				hasOther |= (card.ArtistCode == cardItem.Card.ArtistCode && card.ThemeCode != cardItem.Card.ThemeCode && !card.IsMaterialCard);
			}
			if (hasOther == false)
			{
				if (callback != null) callback(API_RESULT.NoMoreTheme, cardItem);
				return;
			}
			CardInventory.changeTheme(delegate(Client.NetworkHandler handle, Card card)
			{
				if (!handle.isSucceed)
				{
					if (callback != null) callback(API_RESULT.Except, cardItem);
					return;
				}
				UserControl.ThemeChanger -= 1;
				if (card != null)
				{
					Storage<long, Card>.Add(card.objectID, card);
					cardItem.Set(card);
				}
				GroupItem group = FindToGroupItem(cardItem.Card.GroupCode);
				if (group != null) group.Refresh();
				if (callback != null) callback(API_RESULT.Ok, cardItem);
			}, cardItem.ObjectID);
		}

		static void Remove(CardItem cardItem)
		{
			CardMap.Remove(cardItem.ObjectID);
			// The storage is cleared and refilled from CardMap so it mirrors the inventory. This
			// costs a full pass per removed card.
			Storage<long, Card>.Clear();
			foreach (CardItem item in CardMap.Values)
			{
				Storage<long, Card>.Add(item.ObjectID, item.Raw);
			}
			GroupItem group = (cardItem.Card != null) ? FindToGroupItem(cardItem.Card.GroupCode) : null;
			// Only an equipped card held a slot, so only then is its group rebuilt.
			if (group != null && cardItem.IsEquip) group.Refresh();
		}
		#endregion
	}
}
