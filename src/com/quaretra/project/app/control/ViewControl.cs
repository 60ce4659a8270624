/*
 * Turns game-model objects (inventory cards, catalog cards, music, rankings, league rewards) into
 * the Params objects the view classes draw from, and collects the image paths those views will
 * need so they can be preloaded first. It also opens every popup the game uses: each popup helper
 * fills a Popup.Params with localized texts, picks a prefab path and goes through OpenPopup, which
 * loads and opens the popup and installs a tint that follows the superstar-league mode. In-app
 * purchase results are routed by a switch to one popup per result. Loading tips are drawn without
 * repeats from a shuffled index array kept in static fields, and their interval is persisted in
 * PlayerPrefs. InnerOpen sets process-wide frame-rate, touch and emblem-path settings.
 */
namespace com.quaretra.project.app.control
{
	using System.Collections.Generic;

	using com.quaretra.project.app.control.contents;
	using com.quaretra.project.app.control.contents.model;
	using com.quaretra.project.app.scene;
	using com.quaretra.project.app.view;
	using com.quaretra.project.app.view.popup;
	using com.quaretra.project.app.view.sub;
	using com.quaretra.project.client.model.account;
	using com.quaretra.project.client.model.type;

	using static Ext.Unity3D.Cdn.WWWFile;

	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// 뷰조작관련 기능을 청부하는 클래스
	/// </summary>
	public static class ViewControl
	{
		private const string CLASSNAME = "ViewControl";

		/// <summary>
		/// 로딩 힌팅 설정값 Index
		/// </summary>
		public static int LoadingTipCount = 16;

		/// <summary>
		/// 로딩 힌팅 설정값 Star Index
		/// </summary>
		public static int LoadingTipStarCount = 4;

		/// <summary>
		/// Position of the next unread entry in LoadingTipSuffle; GetLoadingTip post-increments it
		/// and regenerates the array once it reaches the array length.
		/// </summary>
		private static int LoadingTipIndex = 0;
		/// <summary>
		/// Permutation of 0..count-1 built by GenerateLoadingTip; null until the first
		/// GetLoadingTip call, and rebuilt whenever the tip count for the current mode differs from
		/// its length (by default 16 for normal play and 4 for the superstar league).
		/// </summary>
		private static int[] LoadingTipSuffle = null;

		/// <summary>
		/// 로딩 힌트 인터벌 시간 저장소입니다.
		/// </summary>
		public static float LoadingTipTerm
		{
			// Read from PlayerPrefs key "tip_Term", so the interval survives restarts; 5.0 is
			// returned when the key has never been written.
			get { return PlayerPrefs.GetFloat("tip_Term", 5.0f); }
			// Save is called right after the write so the new interval is on disk at once rather
			// than only when Unity saves on quit.
			set { PlayerPrefs.SetFloat("tip_Term", value); PlayerPrefs.Save(); }
		}

		/// <summary>
		/// One tint shared by ranking rows (GetRankingItemViewData) and popup images (OpenPopup)
		/// while GameControl.IsSuperstarLeague is true; the Color32 is converted to a float Color
		/// once, at type initialization.
		/// </summary>
		public static Color SUPERSTAR_LEAGUE_COLOR = (Color)new Color32(114, 3, 218, 255); 

		/// <summary>
		/// Inner Open
		/// </summary>
		public static void InnerOpen()
		{
			// Applies global Unity and UI settings; the values are process-wide, so calling this
			// again simply reapplies them.
			Application.targetFrameRate = 60;

			// 화면 비율 설정
			NGUIPosition.Setup(1136f, 640f);

			// 멀티터치 설정
			Input.multiTouchEnabled = false;
			// Unity multi-touch is off, so only one touch point is reported, while the UICamera
			// flags keep touch and other input processing on.
			UICamera.EnableProcessTouch = true;
			UICamera.EnableProcessOthers = true;

			// The emblem install folder and CSV path are copied from AssetControl when this runs;
			// a later reassignment on AssetControl does not reach EmblemInfo unless InnerOpen runs
			// again.
			EmblemInfo.PATH_INSTALL_FOLDER = AssetControl.PATH_FOLDER_IMAGE_EMBLEM;
			EmblemInfo.PATH_INSTALL_CSV = AssetControl.PATH_FILE_EMBLEM_LOADING;
		}

		/// <summary>
		/// 로딩 화면 열림 상태
		/// </summary>
		public static bool IsOpened
		{
			get;
			private set;
		}

		/// <summary>
		/// Public auto-property with no logic; because the class is static, its value lasts for the
		/// whole process until someone sets it again.
		/// </summary>
		public static bool IsEscapeTitle
		{
			get;
			set;
		}

		public static bool IsEscapeResult
		{
			get;
			set;
		}

		public static bool IsRelogin
		{
			get;
			set;
		}

		/// <summary>
		/// Negative codes return null without a lookup. A non-negative int is narrowed to short
		/// before ArtistControl.Find, so in the default unchecked context 40000 becomes -25536. An
		/// artist that is not found also yields null.
		/// </summary>
		public static DownloadPath ToProfilePath(int code)
		{
			if (code >= 0)
			{
				ArtistControl.Data artists = ArtistControl.Find((short)code);
				if (artists != null)
				{
					return artists.ProfileImagePath;
				}
			}
			return null;
		}
		/// <summary>
		/// Same shape as ToProfilePath, but the code is already a short and the lookup is
		/// GroupControl.Find; a negative or unknown group code yields null.
		/// </summary>
		public static DownloadPath ToEmblemPath(short code)
		{
			if (code >= 0)
			{
				GroupControl.Data group = GroupControl.Find(code);
				if (group != null)
				{
					return group.EmblemImagePath;
				}
			}
			return null;
		}
		/// <summary>
		/// 큰 카드 뷰의 데이터파라미터를 얻는다
		/// </summary>
		/// <param name="cardItem"></param>
		/// <param name="artistData"></param>
		/// <returns></returns>
		public static CardLargeView.Params GetLargeCardViewData(InventoryControl.CardItem cardItem, ArtistControl.Data artistData = null)
		{
			// A new Params is built on every call. With a card item it is filled from the item;
			// with only artistData it shows the artist's empty-slot image; with both null the
			// Params is returned with every field at its default.
			CardLargeView.Params p = new CardLargeView.Params();
			if (cardItem != null)
			{
				p.photoPath = cardItem.Card.LargeImagePath;

				// Material cards get no grade frame image and also skip the emblem, theme, artist
				// and background block below.
				if (cardItem.IsMaterialCard == true)
				{
					p.isMaterialCard = true;
					p.tierPath = null;
				}
				else
				{
					p.isMaterialCard = false;
					// The frame image depends on both the card's theme type and the item's grade,
					// in the Large variant.
					p.tierPath = cardItem.Card.ThemeType.GetGradeImagePath(cardItem.Grade, ThemeTypeControl.TYPE.Large);
				}
				p.tier = (int)cardItem.Grade;
				p.isRCard = cardItem.IsRCard;
				p.useReflection = cardItem.IsReflection;

				// The level cap shown comes from the R-card limit for R cards and from the normal
				// card limit otherwise.
				p.maxLevel = cardItem.IsRCard ? InventoryControl.MaxRCardLevel : InventoryControl.MaxCardLevel;
				p.level = cardItem.Level;


				if (!cardItem.IsMaterialCard)
				{
					// The emblem comes from the inventory's group entry for the card's group code,
					// while the theme name, artist name, background and layout positions all come
					// from the card's own theme and artist data.
					InventoryControl.GroupItem group = InventoryControl.FindToGroupItem(cardItem.Card.GroupCode);
					p.emblemPath = group.Group.EmblemImagePath;
					p.themePath = cardItem.Card.Theme.SmallNameImagePath;
					p.artistPath = cardItem.Card.Artist.ArtistNameImagePath;
					p.backgroundPath = cardItem.Card.ThemeType.BackgroundImagePath;
					p.backgroundAnimPathList = cardItem.Card.ThemeType.BackgroundAnimImagePath;
					p.backgroundAnimTime = cardItem.Card.ThemeType.AnimationTime;

					p.emblemPosition = cardItem.Card.ThemeType.EmblemPosition;
					p.namePosition = cardItem.Card.ThemeType.NamePosition;
					p.themePosition = cardItem.Card.ThemeType.ThemePosition;
				}
			}
			else if (artistData != null)
			{
				p.photoPath = artistData.LargeEmptyImagePath;

				// The empty-slot branch fills only the photo and a fixed tier of 5; every other
				// field keeps its default value.
				p.tier = 5;
			}
			return p;
		}

		/// <summary>
		/// 작은 카드 뷰의 데이터파라미터를 얻는다
		/// </summary>
		/// <param name="cardItem"></param>
		/// <param name="artistData"></param>
		/// <param name="isStencil"></param>
		/// <returns></returns>
		public static CardSmallView.Params GetSmallCardViewData(InventoryControl.CardItem cardItem, ArtistControl.Data artistData = null, bool isStencil = false)
		{
			// Mirrors GetLargeCardViewData but uses the small images and adds the equip, material,
			// new and stencil flags; it has no emblem or background fields.
			CardSmallView.Params p = new CardSmallView.Params();
			if (cardItem != null)
			{
				p.photoPath = cardItem.Card.SmallImagePath;

				if (cardItem.IsMaterialCard == true)
				{
					p.isMaterialCard = true;
					p.tierPath = null;
				}
				else
				{
					p.isMaterialCard = false;
					// The frame image depends on both the theme type and the grade, in the Small
					// variant.
					p.tierPath = cardItem.Card.ThemeType.GetGradeImagePath(cardItem.Grade, ThemeTypeControl.TYPE.Small);
				}
				p.tier = (int)cardItem.Grade;
				p.isRCard = cardItem.IsRCard;
				p.useReflection = cardItem.IsReflection;
				p.maxLevel = cardItem.IsRCard ? InventoryControl.MaxRCardLevel : InventoryControl.MaxCardLevel;
				p.level = cardItem.Level;
				p.isEquip = cardItem.IsEquip;
				p.isMaterial = cardItem.IsMaterial;
				p.isNew = cardItem.IsNew;
				p.isStencil = isStencil;
			}
			else if (artistData != null)
			{
				// In the empty-slot branch the status flags are cleared explicitly and only
				// isStencil follows the argument; when both inputs are null even isStencil stays
				// at its default.
				p.photoPath = artistData.SmallEmptyImagePath;
				p.tier = 5;
				p.isEquip = false;
				p.isMaterial = false;
				p.isNew = false;
				p.isStencil = isStencil;
			}
			return p;
		}

		/// <summary>
		/// 큰 카드 뷰의 데이터파라미터를 얻는다
		/// </summary>
		/// <param name="cardData"></param>
		/// <param name="grade"></param>
		/// <param name="level"></param>
		/// <returns></returns>
		public static CardLargeView.Params SetCardLarge(CardControl.Data cardData, CardGrade grade, int level)
		{
			// Builds the large view from catalog data and an explicit grade instead of an
			// inventory item. isRCard is true only when the grade equals R, and useReflection
			// relies on enum ordering, so every grade at or above SR gets it. There is no
			// material-card branch, so a frame path is always set.
			CardLargeView.Params p = new CardLargeView.Params();
			p.photoPath = cardData.LargeImagePath;
			p.tierPath = cardData.ThemeType.GetGradeImagePath(grade, ThemeTypeControl.TYPE.Large);
			p.tier = (int)grade;
			p.isRCard = grade == CardGrade.R;
			p.useReflection = grade >= CardGrade.SR;
			p.maxLevel = p.isRCard ? InventoryControl.MaxRCardLevel : InventoryControl.MaxCardLevel;
			p.level = level;

			// The emblem is looked up through the inventory group for the card's group code, as in
			// GetLargeCardViewData.
			InventoryControl.GroupItem group = InventoryControl.FindToGroupItem(cardData.GroupCode);
			p.emblemPath = group.Group.EmblemImagePath;
			p.themePath = cardData.Theme.SmallNameImagePath;
			p.artistPath = cardData.Artist.ArtistNameImagePath;
			p.backgroundPath = cardData.ThemeType.BackgroundImagePath;
			p.backgroundAnimPathList = cardData.ThemeType.BackgroundAnimImagePath;
			p.backgroundAnimTime = cardData.ThemeType.AnimationTime;

			p.emblemPosition = cardData.ThemeType.EmblemPosition;
			p.namePosition = cardData.ThemeType.NamePosition;
			p.themePosition = cardData.ThemeType.ThemePosition;
			return p;
		}

		/// <summary>
		/// 작은 카드 뷰의 데이터파라미터를 얻는다
		/// </summary>
		/// <param name="cardData"></param>
		/// <param name="grade"></param>
		/// <param name="level"></param>
		/// <param name="isStencil"></param>
		/// <returns></returns>
		public static CardSmallView.Params SetCardSmall(CardControl.Data cardData, CardGrade grade, int level, bool isStencil = false)
		{
			CardSmallView.Params p = new CardSmallView.Params();
			p.photoPath = cardData.SmallImagePath;
			p.tierPath = cardData.ThemeType.GetGradeImagePath(grade, ThemeTypeControl.TYPE.Small);
			p.tier = (int)grade;
			p.isRCard = grade == CardGrade.R;
			// Unlike SetCardLarge, the small variant never turns reflection on, whatever the
			// grade.
			p.useReflection = false;
			p.maxLevel = p.isRCard ? InventoryControl.MaxRCardLevel : InventoryControl.MaxCardLevel;
			p.level = level;
			p.isEquip = false;
			p.isMaterial = false;
			p.isNew = false;
			p.isStencil = isStencil;
			return p;
		}

		/// <summary>
		/// 큰 카드파일 이미지의 패스를 얻습니다
		/// </summary>
		/// <param name="pathList"></param>
		/// <param name="cardData"></param>
		/// <param name="grade"></param>
		public static void ExtractLargeImagePath(List<DownloadPath> pathList, CardControl.Data cardData, CardGrade grade)
		{
			// Appends every image the large card views may draw: the group emblem, the large
			// photo, the artist name and empty-slot image, the theme name, and, when the card has
			// a theme type, the background, the grade frame and each animation frame. Each path
			// goes through AssetControl.AddPathSafe instead of a direct List.Add.
			InventoryControl.GroupItem group = InventoryControl.FindToGroupItem(cardData.GroupCode);
			AssetControl.AddPathSafe(pathList, group.Group.EmblemImagePath);
			AssetControl.AddPathSafe(pathList, cardData.LargeImagePath);
			AssetControl.AddPathSafe(pathList, cardData.Artist.ArtistNameImagePath);
			AssetControl.AddPathSafe(pathList, cardData.Artist.LargeEmptyImagePath);
			AssetControl.AddPathSafe(pathList, cardData.Theme.SmallNameImagePath);
			// Only the theme type is null-checked here; the group entry, artist and theme are
			// dereferenced directly.
			ThemeTypeControl.Data themeType = cardData.ThemeType;
			if (themeType != null)
			{
				AssetControl.AddPathSafe(pathList, themeType.BackgroundImagePath);
				AssetControl.AddPathSafe(pathList, themeType.GetGradeImagePath(grade, ThemeTypeControl.TYPE.Large));
				List<DownloadPath> bgAnimPathList = themeType.BackgroundAnimImagePath;
				if (bgAnimPathList != null)
				{
					// Animation frames are appended in list order after the grade frame.
					for (int j = 0; j < bgAnimPathList.Count; j++)
					{
						AssetControl.AddPathSafe(pathList, bgAnimPathList[j]);
					}
				}
			}
		}

		/// <summary>
		/// 작은 카드파일 이미지의 패스를 얻습니다
		/// </summary>
		/// <param name="pathList"></param>
		/// <param name="cardData"></param>
		/// <param name="grade"></param>
		public static void ExtractSmallImagePath(List<DownloadPath> pathList, CardControl.Data cardData, CardGrade grade)
		{
			InventoryControl.GroupItem group = InventoryControl.FindToGroupItem(cardData.GroupCode);
			// Only the small photo and, when a theme type exists, the small grade frame are added,
			// which matches what SetCardSmall reads.
			AssetControl.AddPathSafe(pathList, cardData.SmallImagePath);
			ThemeTypeControl.Data themeType = cardData.ThemeType;
			if (themeType != null)
			{
				AssetControl.AddPathSafe(pathList, themeType.GetGradeImagePath(grade, ThemeTypeControl.TYPE.Small));
			}
		}

		/// <summary>
		/// 카드 스탯 정보 View의 데이터파라미터를 얻는다
		/// </summary>
		/// <param name="cardItem"></param>
		/// <returns></returns>
		public static CardStatInfoView.Params GetCardStatInfoViewData(InventoryControl.CardItem cardItem)
		{
			// Unlike the other builders, this returns null for a null card item instead of an
			// empty Params.
			if (cardItem != null)
			{
				CardStatInfoView.Params p = new CardStatInfoView.Params();
				p.isRCard = cardItem.IsRCard;

				p.score = cardItem.Score;
				p.energy = cardItem.Energy;
				p.maxCardScore = InventoryControl.MaxCardScore;
				p.maxCardEnergy = InventoryControl.MaxCardEnergy;

				// The score is mapped to an R-card tier, the tier's value is divided by
				// MaxRCardTierRange to get a fill fraction, and the color comes from the raw
				// score; for example, a tier value of 3 over a range of 10 gives 0.3. The float
				// sum keeps the division in floating point.
				int rCardTier = InventoryControl.ScoreRCard((int)cardItem.Score);
				float sum = InventoryControl.ModRCardTierValue(rCardTier);
				p.scoreAmount = sum / InventoryControl.MaxRCardTierRange;
				p.scoreColor = InventoryControl.ScoreRCardTier(cardItem.Score);

				return p;
			}
			return null;
		}

		/// <summary>
		/// 카드 테마 정보 View의 데이터파라미터를 얻는다
		/// </summary>
		/// <param name="cardItem"></param>
		/// <returns></returns>
		public static CardThemeInfoView.Params GetCardThemeInfoViewData(InventoryControl.CardItem cardItem)
		{
			// A null card item gives isEmpty true and a localized placeholder text; otherwise the
			// card's group data fills the view.
			CardThemeInfoView.Params p = new CardThemeInfoView.Params();
			if (cardItem != null)
			{
				// The member count comes from the catalog group in GroupControl, not the inventory
				// group used by the card builders.
				GroupControl.Data group = GroupControl.Find(cardItem.Card.GroupCode);

				p.isEmpty = false;

				p.memberCount = group.MemberCount;
				// The ability table is the inventory-wide InventoryControl.ThemeAbilityValues;
				// only the theme level comes from the card.
				p.themeValues = InventoryControl.ThemeAbilityValues;
				p.themeLevel = cardItem.ThemeLevel;
				p.isRCard = cardItem.IsRCard;
			}
			else
			{
				p.isEmpty = true;
				p.empty = LocaleControl.GetString(50303002);
			}
			return p;
		}

		/// <summary>
		/// 앨범 아이템의 데이터파라미터를 얻는다
		/// </summary>
		/// <param name="musicData"></param>
		/// <param name="shared"></param>
		/// <returns></returns>
		public static AlbumItemView.Params GetAlbumItemViewData(MusicControl.Data musicData, AlbumItemView.Params shared = null)
		{
			// When a shared Params is passed, it is filled and returned instead of allocating a
			// new one. Fields not written on this call keep their earlier values, so a null
			// musicData leaves the previous album path and names in a reused object.
			AlbumItemView.Params p = shared != null ? shared : new AlbumItemView.Params();
			if (musicData != null)
			{
				p.albumPath = musicData.AlbumImagePath;
				p.bgColor = musicData.AlbumColorBg;
				p.fontColor = musicData.AlbumColorFont;
				p.musicName = musicData.MusicName;
				p.groupName = musicData.DisplayGroupName;
			}
			// Star count, difficulty and cleared state all read GameControl.SelectedDifficult at
			// call time. A null musicData gives 0 stars and not cleared.
			p.starCount = musicData != null ? GameControl.GetMusicStarCount(musicData.Code, GameControl.SelectedDifficult) : 0;
			p.difficult = (int)GameControl.SelectedDifficult;
			p.isCleared = musicData != null && GameControl.IsCleared(musicData, GameControl.SelectedDifficult);
			return p;
		}

		/// <summary>
		/// 앨범 별 아이템의 데이터파라미터를 얻는다
		/// </summary>
		/// <param name="index"></param>
		/// <param name="musicData"></param>
		/// <param name="score"></param>
		/// <param name="changeCount"></param>
		/// <param name="shared"></param>
		/// <returns></returns>
		public static AlbumStarItemView.Params GetAlbumStarItemViewData(int index, MusicControl.Data musicData, long score, int changeCount, AlbumStarItemView.Params shared = null)
		{
			// Same reuse rule as GetAlbumItemViewData: with a shared object, fields skipped for a
			// null musicData keep their previous values.
			AlbumStarItemView.Params p = shared != null ? shared : new AlbumStarItemView.Params();

			// The CommonCodes key is the enum value ChangeAlbum01 shifted by index, so index 2
			// reads the code two entries after ChangeAlbum01, with 0 passed as the second
			// argument. It is computed even when musicData is null, but stored only when musicData
			// is non-null.
			int addScore = CommonControl.GetValue((CommonCodes)(CommonCodes.ChangeAlbum01 + index), 0);
			if (musicData != null)
			{
				p.albumPath = musicData.AlbumImagePath;
				p.bgColor = musicData.AlbumColorBg;
				p.fontColor = musicData.AlbumColorFont;
				p.musicName = musicData.MusicName;
				p.groupName = musicData.DisplayGroupName;
				p.score = score;
				p.index = index;
				p.addScore = addScore;
				p.changeCount = changeCount;
			}
			// The difficulty is set even for a null musicData, so an empty slot still shows the
			// current difficulty.
			p.difficult = (int)GameControl.SelectedDifficult;
			return p;
		}

		/// <summary>
		/// 랭킹 뷰의 데이터파라미터를 얻는다
		/// </summary>
		/// <param name="ranking"></param>
		/// <param name="type"></param>
		/// <param name="shared"></param>
		/// <param name="isCardEffectStencil"></param>
		/// <returns></returns>
		public static RankingItem.Params GetRankingItemViewData(Ranking ranking, RankingItem.TYPE type = RankingItem.TYPE.None, RankingItem.Params shared = null, bool isCardEffectStencil = false)
		{
			// The row type is set before the null check, so a null ranking yields a Params that
			// carries only the type, plus any leftover values when shared is reused.
			RankingItem.Params p = shared != null ? shared : new RankingItem.Params();
			p.type = type;
			if (ranking != null)
			{
				p.rank = ranking.Rank;
				p.emblemPath = ToEmblemPath(ranking.EmblemGroupCode);
				// For the local player's own row, the current profile code and nickname from
				// UserControl are used instead of the values stored in the ranking entry.
				p.profilePath = ToProfilePath(ranking.IsMe ? UserControl.ProfileCode : ranking.ProfileCode);
				p.nickname = ranking.IsMe ? UserControl.Nickname : ranking.Name;
				p.score = ranking.Score;
				// The card is built with no artist fallback, so a ranking without a card item gets
				// default small-card params.
				p.cardParams = GetSmallCardViewData(ranking.CardItem, null, isCardEffectStencil);
				// The color is written only in superstar-league mode; otherwise it is left
				// untouched, so a reused shared object keeps a league color set earlier.
				if (GameControl.IsSuperstarLeague)
				{
					p.color = SUPERSTAR_LEAGUE_COLOR;
				}
			}
			return p;
		}

		/// <summary>
		/// 스타 랭킹 뷰의 데이터파라미터를 얻는다
		/// </summary>
		/// <param name="reward"></param>
		/// <returns></returns>
		public static RankingItem.Params GetStarRankingItemData(SuperstarLeagueControl.RewardData reward)
		{
			// Builds a stand-alone Ranking from the local user's identity and the reward's leader
			// card, so the emblem, profile and card go through the same Ranking-based path as
			// server rankings.
			RankingItem.Params p = new RankingItem.Params();

			SuperstarLeagueRank.RankInfo rankInfo = new SuperstarLeagueRank.RankInfo();
			rankInfo.shardID = 0;
			rankInfo.profileCode = UserControl.ProfileCode;
			rankInfo.objectID = UserControl.ObjectID;
			rankInfo.nickname = UserControl.Nickname;
			rankInfo.leaderCard = reward.LeaderCard;
			Ranking ranking = new Ranking(rankInfo);

			p.type = RankingItem.TYPE.My;
			p.emblemPath = ToEmblemPath(ranking.EmblemGroupCode);
			p.profilePath = ToProfilePath(ranking.ProfileCode);
			p.nickname = ranking.Name;
			p.cardParams = GetSmallCardViewData(ranking.CardItem, null, false);

			// Rank, rate and score come from the reward rather than from the constructed Ranking;
			// the rank is cast to int.
			p.rank = (int)reward.Rank;
			p.rate = reward.Rate;
			p.score = reward.Score;
			return p;
		}

		/// <summary>
		/// 팝업을 다룹니다
		/// </summary>
		/// <param name="name">팝업 경로.</param>
		/// <param name="p">Tap popup parameter.</param>
		/// <param name="resultCallback">Callback.</param>
		public static Popup OpenPopup(string name, Popup.Params p, Popup.OnResultCallback resultCallback, Popup.OnLoadedCallback loadedCallback = null)
		{
			// Every popup helper goes through here. The popup is loaded by prefab path with
			// p.foremost, so p must be non-null before anything else happens.
			Popup popup = Popup.Load(name, p.foremost);
			if (null != popup)
			{
				popup.Open(p, resultCallback, loadedCallback);
				// The tint callback is installed after Open. Each time it runs it checks the
				// league mode and applies either the league color or the baseColor handed to it.
				popup.SetColorCallback((Image image, Color baseColor, int index) =>
				{
					if (GameControl.IsSuperstarLeague)
					{
						image.color = SUPERSTAR_LEAGUE_COLOR;
					}
					else
					{
						image.color = baseColor;
					}
				});

				return popup;
			}
			// When the prefab fails to load, the result callback still runs synchronously with a
			// null popup and a non-OK, non-user result, so the caller's continuation still fires
			// and must accept a null popup argument.
			if (resultCallback != null)
			{
				resultCallback(null, new Popup.Result { isOk = false, isUserAction = false });
			}
			return null;
		}

		/// <summary>
		/// A null param returns null without calling the callback. A null btnCancelText selects the
		/// one-button prefab, and any other value, including an empty string, selects the
		/// two-button one. The callback receives only isOk, which is false when loading fails.
		/// </summary>
		public static Popup OpenNoticePopup(Popup.Params param, System.Action<bool> callback = null)
		{
			if (param == null)
			{
				return null;
			}
			if (param.btnCancelText == null)
			{
				return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
				{
					if (callback != null)
					{
						callback(btn.isOk);
					}
				});
			}
			else
			{
				return OpenPopup("System/Popup_Notice_2Btn", param, (Popup pop, Popup.Result btn) =>
				{
					if (callback != null)
					{
						callback(btn.isOk);
					}
				});
			}
		}
		public static Popup OpenExitPopup()
		{
			// The result handler quits the app only when isOk is true; backBtnIsOk is set on the
			// params passed to the popup.
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(120301001);
			param.title = LocaleControl.GetString(120302001);
			param.message = LocaleControl.GetString(120303001);
			param.btnOkText = LocaleControl.GetString(120304001);
			param.btnCancelText = LocaleControl.GetString(120304002);
			param.backBtnIsOk = true;

			return OpenPopup("System/Popup_Notice_2Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (btn.isOk)
				{
					SystemControl.Quit();
				}
			});
		}

		/// <summary>
		/// 팝업 다이아보유 부족을 엽니다.
		/// </summary>
		/// <returns>The diamond shortage popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenDiamondShortagePopup(System.Action callback = null)
		{
			// The shortage popups share icon, title and OK text and differ only in the message
			// key. The callback takes no result and runs on any close, including a failed load.
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(60403001);
			param.btnOkText = LocaleControl.GetString(60404001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 팝업 리듬포인트 부족을 엽니다.
		/// </summary>
		/// <returns>The rhythm point shortage popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenRhythmPointShortagePopup(System.Action callback = null)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(60403002);
			param.btnOkText = LocaleControl.GetString(60404001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 팝업 달콤화폐 부족을 엽니다.
		/// </summary>
		/// <returns>The coin shortage popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenFenmevanCoinShortagePopup(System.Action callback = null)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(21600002);
			param.btnOkText = LocaleControl.GetString(60404001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 팝업 헤드폰 부족을 엽니다.
		/// </summary>
		/// <returns>The headphone shortage popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenHeadphoneShortagePopup(System.Action callback = null)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(60403003);
			param.btnOkText = LocaleControl.GetString(60404001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 팝업 다이아부족을 엽니다2.
		/// </summary>
		/// <returns>The diamond shortage 2 popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenDiamondShortagePopup2(System.Action<Popup.Result> callback = null)
		{
			// The two-button variant forwards the whole Popup.Result, so the caller can tell OK
			// from cancel and a user action from a load failure.
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(60403001);
			param.btnOkText = LocaleControl.GetString(60404001);
			param.btnCancelText = LocaleControl.GetString(60204002);

			return OpenPopup("System/Popup_Notice_2Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback(btn);
				}
			});
		}

		/// <summary>
		/// 팝업 리듬포인트 부족을 엽니다2.
		/// </summary>
		/// <returns>The rhythm point shortage 2 popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenRhythmPointShortagePopup2(System.Action<Popup.Result> callback = null)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60401001);
			param.title = LocaleControl.GetString(60402001);
			param.message = LocaleControl.GetString(60403002);
			param.btnOkText = LocaleControl.GetString(60404001);
			param.btnCancelText = LocaleControl.GetString(60204002);
			return OpenPopup("System/Popup_Notice_2Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback(btn);
				}
			});
		}

		/// <summary>
		/// Profile 구입 성공
		/// </summary>
		/// <param name="callback">Callback.</param>
		public static Popup OpenSucceedBuyProfilePopup(System.Action callback = null)
		{
			// Written with an object initializer, but the flow is the same as the other one-button
			// notices.
			Popup.Params param = new Popup.Params
			{
				icon = LocaleControl.GetString(60301001),
				title = LocaleControl.GetString(60302001),
				message = LocaleControl.GetString(40504005),
				btnOkText = LocaleControl.GetString(60304001),
			};
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// Profile 구입실패 팝업
		/// </summary>
		/// <param name="callback">Callback.</param>
		public static Popup OpenCannotBuyProfilePopup(System.Action callback = null)
		{
			Popup.Params param = new Popup.Params
			{
				icon = LocaleControl.GetString(150001001),
				title = LocaleControl.GetString(60702001),
				message = LocaleControl.GetString(40504006),
				btnOkText = LocaleControl.GetString(60304001),
			};
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 스토어 구입 팝업
		/// </summary>
		/// <param name="type"></param>
		/// <param name="imagePath"></param>
		/// <param name="isBasic"></param>
		/// <param name="extraParams"></param>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static Popup OpenStoreBuyPopup(StoreBuyPopup.TYPE type, DownloadPath imagePath, bool isBasic, System.Action<StoreBuyPopup.Params> extraParams, Popup.OnResultCallback callback)
		{
			// Defaults are filled first, with the message area height chosen by isBasic.
			// extraParams runs after them, so it can override any default, including the texts and
			// the type.
			StoreBuyPopup.Params param = new StoreBuyPopup.Params();
			param.icon = LocaleControl.GetString(62701001);
			param.title = LocaleControl.GetString(62702001);
			param.message = LocaleControl.GetString(62703001);
			param.btnOkText = LocaleControl.GetString(61404001);
			param.btnGiftText = LocaleControl.GetString(61404002);
			param.messageHeight = isBasic ? 148 : 178;
			param.itemPath = imagePath;
			param.type = type;
			if (extraParams != null)
			{
				extraParams.Invoke(param);
			}
			// The caller's result callback is passed straight through, so it also receives the
			// null-popup failure result.
			return OpenPopup("Custom/Popup_Store_Buy", param, callback);
		}

		/// <summary>
		/// 스토어 자세히 보기 팝업을 엽니다.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="callback">Callback.</param>
		public static Popup OpenStoreDetailPopup(string text, System.Action callback)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(63201001);
			param.title = LocaleControl.GetString(63202001);
			// The message is the caller's text as given, not a localized key.
			param.message = text;
			param.btnOkText = LocaleControl.GetString(63204001);
			return OpenPopup("Custom/Popup_Store_Detail", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 서버 팝업을 엽니다.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public static Popup OpenSeverPopup(System.Action<int, string, string, bool[]> callback)
		{
			// Icon and title are null and the OK label is a literal instead of a localized string.
			ServerPopup.Params param = new ServerPopup.Params();
			param.icon = null;
			param.title = null;
			param.message = string.Empty;
			param.btnOkText = "OK";
			return OpenPopup("System/Popup_Server", param, (Popup pop, Popup.Result btn) =>
			{
				if (btn.isOk)
				{
					// The cast is reached only when isOk is true, and a failed load reports isOk
					// false, so a null popup never gets here.
					ServerPopup popup = (ServerPopup)pop;
					if (callback != null)
					{
						callback((int)popup.selectServer, popup.serverUrl, popup.rankingUrl, popup.CheckInfo);
					}
				}
			});
		}

		/// <summary>
		/// 로딩화면 팁 를 위한 문자열을 얻습니다
		/// </summary>
		/// <returns>The loading tip.</returns>
		public static string GetLoadingTip()
		{
			// The tip count depends on the league mode: LoadingTipStarCount in the superstar
			// league and LoadingTipCount otherwise.
			int count = 0;
			if(GameControl.IsSuperstarLeague == true)
				count = LoadingTipStarCount;
			else
				count = LoadingTipCount;

			// A new permutation is built on the first call, when the mode's count differs from the
			// current array length, or when every index has been used. With 16 tips, the 17th call
			// starts a fresh shuffle, and switching to league mode with 4 tips reshuffles at once.
			if (LoadingTipSuffle == null || count != LoadingTipSuffle.Length || LoadingTipIndex >= LoadingTipSuffle.Length)
			{
				LoadingTipSuffle = GenerateLoadingTip(count);
				LoadingTipIndex = 0;
			}
			// A count of zero or less gives an empty array, so an empty string is returned.
			if (LoadingTipSuffle != null && 0 < LoadingTipSuffle.Length)
			{
				int index = LoadingTipSuffle[LoadingTipIndex++];
				// The locale key is a mode-specific base plus the shuffled index; in normal mode,
				// index 3 gives 170103001 + 3 = 170103004.
				int startCode = GameControl.IsSuperstarLeague ? 171103017 : 170103001;
				return LocaleControl.GetString(startCode + index);
			}
			return string.Empty;
		}

		/// <summary>
		/// 로딩화면 팁 를 위한 문자열을 생성 합니다
		/// </summary>
		/// <returns>A shuffled index list.</returns>
		/// <param name="count"></param>
		private static int[] GenerateLoadingTip(int count)
		{
			// Zero or negative counts give an empty array instead of throwing on a negative array
			// size.
			if (0 >= count)
			{
				return new int[0];
			}

			int[] result = new int[count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = i;
			}

			// Fisher–Yates shuffle: Random.Range(int, int) excludes its upper bound, so ri lies in
			// [i, Length-1] and each position swaps with itself or a later one. For count 3, i=0
			// picks from 0..2, i=1 from 1..2, and i=2 always swaps with itself.
			for (int i = 0; i < result.Length; i++)
			{
				int ri = UnityEngine.Random.Range(i, result.Length);
				int tv = result[i];
				result[i] = result[ri];
				result[ri] = tv;
			}
			return result;
		}

		public static Popup OpenDebugPopup(string text1, string text2, string text3, Popup.OnResultCallback callback)
		{
			// The loading indicator is dismissed before the popup appears, and the three texts are
			// logged as a warning as well as shown. All labels here are literal English rather
			// than localized.
			LoadingIndicator.Complete();
			Debug.LogWarning(string.Format("DEBUG_ERROR:\ntext1:\n{0}\ntext2:\n{1}\ntext3:\n{2}", text1, text2, text3));

			// 팝업호출
			Popup.Params param = new Popup.Params();
			param.icon = "icon_fail";
			param.title = "DEBUG ERROR";
			param.messageList = new string[] { text1, text2, text3 };
			param.btnOkText = "EXIT";
			return OpenPopup("System/Popup_Debug_3Text", param, callback);
		}

		/// <summary>
		/// Two-button exception popup; the raw result goes to the caller, who decides what OK and
		/// cancel mean.
		/// </summary>
		public static Popup OpenNetworkNotConnectedPopup(Popup.OnResultCallback callback)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(122001001);
			param.title = LocaleControl.GetString(122002001);
			param.message = LocaleControl.GetString(122003001);
			param.btnOkText = LocaleControl.GetString(122004001);
			param.btnCancelText = LocaleControl.GetString(122004002);
			return OpenPopup("System/Popup_Exception_2Btn", param, callback);
		}

		/// <summary>
		/// One-button variant with the same icon, title and message; its only button uses the label
		/// key that the two-button version uses for cancel.
		/// </summary>
		public static Popup OpenNetworkNotConnectedIrreduciblePopup(Popup.OnResultCallback callback)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(122001001);
			param.title = LocaleControl.GetString(122002001);
			param.message = LocaleControl.GetString(122003001);
			param.btnOkText = LocaleControl.GetString(122004002);
			return OpenPopup("System/Popup_Exception_1Btn", param, callback);
		}

		/// <summary>
		/// 데이터 통신 중에 경고 팝업을 엽니다.
		/// </summary>
		/// <returns>The download by data warning popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenDownloadByDataWarningPopup(Popup.OnResultCallback callback)
		{
			// Two-button warning whose raw result goes to the caller.
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121601001);
			param.title = LocaleControl.GetString(121602001);
			param.message = LocaleControl.GetString(121603001);
			param.btnOkText = LocaleControl.GetString(121604001);
			param.btnCancelText = LocaleControl.GetString(121604002);
			return OpenPopup("System/Popup_Exception_2Btn", param, callback);
		}

		/// <summary>
		/// 데이터 통신 중에 경고 팝업을 엽니다. with Setup Wifi
		/// </summary>
		/// <returns>The download by data warning popup</returns>
		/// <param name="callback">Callback</param>
		public static Popup OpenDownloadByDataWarningPopup_WithSetupWifi(Popup.OnResultCallback callback)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121601001);
			param.title = LocaleControl.GetString(121602001);
			param.message = LocaleControl.GetString(121603001);
			param.btnOkText = LocaleControl.GetString(121604001);
			param.btnCancelText = LocaleControl.GetString(121604003);		// 와이파이 설정
			return OpenPopup("System/Popup_Exception_2Btn", param, callback);
		}

		/// <summary>
		/// 다운로드 실패 팝업을 엽니다.
		/// </summary>
		/// <returns>The download failed popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenDownloadFailedPopup(Popup.OnResultCallback callback)
		{
			// One-button failure notice; the raw result goes to the caller.
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121701001);
			param.title = LocaleControl.GetString(121702001);
			param.message = LocaleControl.GetString(121703001);
			param.btnOkText = LocaleControl.GetString(121704001);
			return OpenPopup("System/Popup_Exception_1Btn", param, callback);
		}



		public static Popup OpenNetworkFailedPopup(int code, Popup.OnResultCallback callback, string comment = null)
		{
			// The indicator is dismissed first so it does not stay over the error popup.
			LoadingIndicator.Complete();

			// The second message line is the code alone, or the code and comment on two lines:
			// code 500 with "timeout" gives "500\ntimeout", while a null or empty comment gives
			// "500".
			string errCode = !string.IsNullOrEmpty(comment) ? code + "\n" + comment : code.ToString();

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121801001);
			param.title = LocaleControl.GetString(121802001);
			param.messageList = new string[] { LocaleControl.GetString(121303001), errCode };
			param.btnOkText = LocaleControl.GetString(121304001);
			param.btnCancelText = LocaleControl.GetString(121304004);
			return OpenPopup("System/Popup_Exception_2Btn", param, callback);
		}

		/// <summary>
		/// One-button variant with a different first message line and no cancel button.
		/// </summary>
		public static Popup OpenNetworkIrreducibleFailedPopup(int code, Popup.OnResultCallback callback, string comment = null)
		{
			LoadingIndicator.Complete();

			string errCode = !string.IsNullOrEmpty(comment) ? code + "\n" + comment : code.ToString();

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121801001);
			param.title = LocaleControl.GetString(121802001);
			param.messageList = new string[] { LocaleControl.GetString(121303002), errCode };
			param.btnOkText = LocaleControl.GetString(121304001);
			return OpenPopup("System/Popup_Exception_1Btn", param, callback);
		}

		/// <summary>
		/// 확인결과 실패 팝업을 엽니다.
		/// </summary>
		/// <param name="code">Code.</param>
		/// <param name="callback">Callback.</param>
		public static Popup OpenApiFailedLeavePopup(int code, Popup.OnResultCallback callback, string comment = null)
		{
			// Same code-and-comment formatting, built with string.Format; unlike the network
			// popups, this one does not dismiss the loading indicator.
			string errCode = !string.IsNullOrEmpty(comment) ? string.Format("{0}\n{1}", code, comment) : code.ToString();


			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121801001);
			param.title = LocaleControl.GetString(121802001);
			param.messageList = new string[] { LocaleControl.GetString(124403001), errCode };
			param.btnOkText = LocaleControl.GetString(121304003);
			return OpenPopup("System/Popup_Exception_1Btn", param, callback);
		}

		/// <summary>
		/// HTTP Error발생으로 인한 실패 팝업을 엽니다.
		/// </summary>
		/// <param name="status">The status.</param>
		/// <param name="callback">Callback.</param>
		public static Popup OpenHttpErrorPopup(string status, Popup.OnResultCallback callback)
		{
			LoadingIndicator.Complete();

			// A null status becomes an empty string, so the line reads "(HTTP STATUS:)"; "404"
			// gives "(HTTP STATUS:404)".
			string errCode = string.Format("(HTTP STATUS:{0})", status != null ? status : string.Empty);

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121801001);
			param.title = LocaleControl.GetString(121802001);
			param.messageList = new string[] { LocaleControl.GetString(121303001), errCode };
			param.btnOkText = LocaleControl.GetString(121304001);
			param.btnCancelText = LocaleControl.GetString(121304004);
			return OpenPopup("System/Popup_Exception_2Btn", param, callback);
		}

		public static Popup OpenHttpIrreducibleErrorPopup(string status, Popup.OnResultCallback callback)
		{
			// One-button variant; unlike OpenHttpErrorPopup, it does not dismiss the loading
			// indicator.
			string errCode = string.Format("(HTTP STATUS:{0})", status != null ? status : string.Empty);

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121801001);
			param.title = LocaleControl.GetString(121802001);
			param.messageList = new string[] { LocaleControl.GetString(121303002), errCode };
			param.btnOkText = LocaleControl.GetString(121304001);
			return OpenPopup("System/Popup_Exception_1Btn", param, callback);
		}

		/// <summary>
		/// 데이터 갱신이 필요하다는 팝업을 엽니다.
		/// </summary>
		/// <returns>The asset data updated popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenAssetDataUpdatedPopup(Popup.OnResultCallback callback)
		{
			// The indicator is dismissed before this one-button notice; the raw result goes to the
			// caller.
			LoadingIndicator.Complete();
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121501001);
			param.title = LocaleControl.GetString(121502001);
			param.message = LocaleControl.GetString(121503001);
			param.btnOkText = LocaleControl.GetString(121504001);
			return OpenPopup("System/Popup_Exception_1Btn", param, callback);
		}


		/// <summary>
		/// 클라이언트 갱신이 필요하다는 팝업을 엽니다.
		/// </summary>
		/// <returns>The client updated popup.</returns>
		public static Popup OpenClientUpdatedPopup()
		{
			LoadingIndicator.Complete();
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(123101001);
			param.title = LocaleControl.GetString(123102001);
			param.message = LocaleControl.GetString(123103001);
			param.btnOkText = LocaleControl.GetString(123104001);
			// The handler runs on any close, including a failed load, and always ends in
			// SystemControl.Quit.
			return OpenPopup("System/Popup_Exception_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				string url = null;
				// An exception from the locale lookup is logged and swallowed so that Quit is
				// still reached; an empty or missing URL skips OpenURL.
				try
				{
					url = LocaleControl.GetString(202);	// APP URL
				}
				catch(System.Exception e)
				{
					Debug.LogWarning(e);
				}
				if (!string.IsNullOrEmpty(url))
				{
					Application.OpenURL(url);
				}

				SystemControl.Quit();
			});
		}

		/// <summary>
		/// 중복 접속한 상황이라는 팝업을 엽니다.
		/// </summary>
		/// <returns>The duplicate login popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenDuplicateLoginPopup(Popup.OnResultCallback callback)
		{
			// Dismisses the indicator, then shows a one-button notice whose raw result goes to the
			// caller.
			LoadingIndicator.Complete();
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(120601001);
			param.title = LocaleControl.GetString(120602001);
			param.message = LocaleControl.GetString(120603001);
			param.btnOkText = LocaleControl.GetString(120604001);
			return OpenPopup("System/Popup_Exception_1Btn", param, callback);
		}

		public static Popup OpenServerMainternancePopup(Popup.OnResultCallback callback)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(122101001);
			param.title = LocaleControl.GetString(122102001);
			param.message = LocaleControl.GetString(122103001);
			param.btnOkText = LocaleControl.GetString(122104001);
			return OpenPopup("System/Popup_Exception_1Btn", param, callback);
		}

		public static Popup OpenClientStorageErrorPopup(int code, Popup.OnResultCallback callback, string comment = null)
		{
			// Same code-and-comment line as the other error popups, with the storage-error texts.
			string errCode = !string.IsNullOrEmpty(comment) ? string.Format("{0}\n{1}", code, comment) : code.ToString();

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(121901001);
			param.title = LocaleControl.GetString(121902001);
			param.messageList = new string[] { LocaleControl.GetString(121903001), errCode };
			param.btnOkText = LocaleControl.GetString(121904001);
			return OpenPopup("System/Popup_Exception_1Btn", param, callback);
		}

		/// <summary>
		/// 이미 응모한 상황이라는 팝업을 엽니다.
		/// </summary>
		/// <returns>The restart with already purchase popup.</returns>
		public static Popup OpenRestartWithAlreadyPurchase()
		{
			// Takes no callback; any close, including a failed load, calls SystemControl.Reset.
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			param.message = LocaleControl.GetString(60603002);
			param.btnOkText = LocaleControl.GetString(60604001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				SystemControl.Reset();
			});
		}

		/// <summary>
		/// Show success purchase popup.
		/// </summary>
		/// <param name="provideList">Provide list.</param>
		/// <param name="callback">Callback.</param>
		public static void PlayPurchaseDonePopup(List<ProvideControl.Data> provideList, System.Action<bool> callback, bool isCard = false, bool isStore = true)
		{
			// A null list reports false to the callback at once. Otherwise the order is Clear,
			// AddRewards, AddParams, then Open, so rewards queued earlier do not mix into this
			// display.
			if (provideList != null)
			{
				ProvideControl.Clear();
				ProvideControl.AddRewards(provideList, string.Empty);

				string tTitle;
				string tMessage;
				string tButtonText;
				ProvideControl.TYPE tType;
				// isCard selects the card-specific texts and ProvideControl.TYPE.Card; otherwise
				// the generic purchase texts and TYPE.All are used.
				if (isCard == true)
				{
					tTitle = LocaleControl.GetString(120101001);
					tMessage = LocaleControl.GetString(120102001);
					tButtonText = LocaleControl.GetString(120104001);
					tType = ProvideControl.TYPE.Card;
				}
				else
				{
					tTitle = LocaleControl.GetString(60201001);
					tMessage = LocaleControl.GetString(60202001);
					tButtonText = LocaleControl.GetString(60204001);
					tType = ProvideControl.TYPE.All;
				}

				ProvideControl.AddParams(new ProvideControl.Param(tType
					, tTitle	// title
					, tMessage	// message
					, tButtonText	// button message
					, string.Empty	// none message
					, isStore		// isStore
				));

				// The callback receives whatever bool ProvideControl.Open reports.
				ProvideControl.Open((bool use) =>
				{
					if (callback != null)
					{
						callback(use);
					}
				}, string.Empty);
			}
			else
			{
				if (callback != null)
				{
					callback(false);
				}
			}
		}

		/// <summary>
		/// 인앱 결제 결과 팝업을 엽니다.
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <returns></returns>
		public static Popup OpenInAppPurchaseResultPopup(StoreControl.IAP_RESULT ret, int responseCode, System.Action<bool> callback)
		{
			// Each IAP result maps to its own popup. Every wrapper passes true to the caller, so
			// the bool means the flow finished, not that the purchase succeeded. responseCode is
			// forwarded only for the network and invalid-purchase cases.
			switch (ret)
			{
				case StoreControl.IAP_RESULT.Ok: return OpenInAppPurchasePopup_Ok(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.Cancel: return OpenInAppPurchasePopup_Cancel(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.AlreadyReceived: return OpenInAppPurchasePopup_AlreadyReceived(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.ExceededNumberOfPurchases: return OpenInAppPurchasePopup_ExceededNumberOfPurchases(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.NetworkExcept: return OpenInAppPurchasePopup_NetworkExcept(responseCode, () => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.InvalidPurchaseExcept: return OpenInAppPurchasePopup_InvalidPurchaseExcept(responseCode, () => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.IapUnavailableExcept: return OpenInAppPurchasePopup_IapUnavailableExcept(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.IapStoreFailedExcept: return OpenInAppPurchasePopup_IapStoreFailedExcept(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.IapAppleExcept_BadJson: return OpenInAppPurchasePopup_IapAppleExcept_BadJson(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.IapAppleExcept_BadData: return OpenInAppPurchasePopup_IapAppleExcept_BadData(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.IapAppleExcept_InvalidReceipt: return OpenInAppPurchasePopup_IapAppleExcept_InvalidReceipt(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.IapAppleExcept_InvalidSharedSecretKey: return OpenInAppPurchasePopup_IapAppleExcept_InvalidSharedSecretKey(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.IapAppleExcept_InvalidReceiveServer: return OpenInAppPurchasePopup_IapAppleExcept_InvalidReceiveServer(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.IapAppleExcept_Subscription: return OpenInAppPurchasePopup_IapAppleExcept_Subscription(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.IapGoogleExcept_GoogleIabV3AlreadyOwned: return OpenInAppPurchasePopup_IapGoogleExcept_GoogleIabV3AlreadyOwned(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.NotImplementedExcept: return OpenInAppPurchasePopup_NotImplementedExcept(() => { if (callback != null) { callback(true); } });
				case StoreControl.IAP_RESULT.ApiNotImplementedExcept: return OpenInAppPurchasePopup_ApiNotImplementedExcept(() => { if (callback != null) { callback(true); } });
			}
			// Any result not listed falls through to the generic handler, which shows the
			// store-failed popup.
			return OpenInAppPurchasePopup_Except(() => { if (callback != null) { callback(true); } });
		}

		public static Popup OpenInAppPurchasePopup_Ok(System.Action callback)
		{
			// A successful purchase shows the buy-succeeded notice and runs the callback on close.
			return OpenBuySucceedPopup(callback);
		}
		public static Popup OpenInAppPurchasePopup_Cancel(System.Action callback)
		{
			return OpenBuyFailedByCanceledPopup(callback);
		}
		public static Popup OpenInAppPurchasePopup_AlreadyReceived(System.Action callback)
		{
			// Delegates to OpenRestartWithAlreadyPurchase, whose close handler resets the system.
			return OpenRestartWithAlreadyPurchase();
		}
		public static Popup OpenInAppPurchasePopup_ExceededNumberOfPurchases(System.Action callback)
		{
			// One-button notice for the purchase-limit case; the callback runs on any close.
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(65101001);
			param.title = LocaleControl.GetString(65101002);
			param.message = LocaleControl.GetString(65101003);
			param.btnOkText = LocaleControl.GetString(65101004);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}
		public static Popup OpenInAppPurchasePopup_NetworkExcept(int responseCode, System.Action callback)
		{
			// Shows the IAP network error with the response code; closing it calls
			// SystemControl.Reset.
			return OpenIapNetworkErrorPopup(responseCode, () => { 	SystemControl.Reset(); });
		}
		public static Popup OpenInAppPurchasePopup_InvalidPurchaseExcept(int responseCode, System.Action callback)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			// The response code is shown as the second message line under the failure text, and
			// any close calls SystemControl.Reset.
			param.messageList = new string[] { LocaleControl.GetString(60603001), responseCode.ToString() };
			param.btnOkText = LocaleControl.GetString(60604001);
			return OpenPopup("System/Popup_Exception_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				SystemControl.Reset();
			});
		}
		public static Popup OpenInAppPurchasePopup_IapUnavailableExcept(System.Action callback)
		{
			// Shows the same message key as the store-failed popup below, so both results look the
			// same to the user.
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			param.message = LocaleControl.GetString(60603010);
			param.btnOkText = LocaleControl.GetString(60604001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}
		public static Popup OpenInAppPurchasePopup_IapStoreFailedExcept(System.Action callback)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			param.message = LocaleControl.GetString(60603010);
			param.btnOkText = LocaleControl.GetString(60604001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// IAP(Apple)에서 에러발생, 잘못된 JSON 구조
		/// </summary>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static Popup OpenInAppPurchasePopup_IapAppleExcept_BadJson(System.Action callback)
		{
			// Each Apple and Google failure variant passes a different localized detail string
			// into the shared market-failure template.
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603009), () => { if (callback != null) { callback(); } });
		}

		/// <summary>
		/// IAP(Apple)에서 에러발생, 잘못된 데이터(다시 보낼 수 없는 데이터)
		/// </summary>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static Popup OpenInAppPurchasePopup_IapAppleExcept_BadData(System.Action callback)
		{
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603004), () => { if (callback != null) { callback(); } });
		}

		/// <summary>
		/// IAP(Apple)에서 에러발생, 유효하지 않은 영수증
		/// </summary>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static Popup OpenInAppPurchasePopup_IapAppleExcept_InvalidReceipt(System.Action callback)
		{
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603005), () => { if (callback != null) { callback(); } });
		}

		/// <summary>
		/// IAP(Apple)에서 에러발생, 유효하지 않은 SharedSecretKey
		/// </summary>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static Popup OpenInAppPurchasePopup_IapAppleExcept_InvalidSharedSecretKey(System.Action callback)
		{
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603006), () => { if (callback != null) { callback(); } });
		}

		/// <summary>
		/// IAP(Apple)에서 에러발생, iTunes Store에서 일시 정지된 서비스
		/// </summary>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static Popup OpenInAppPurchasePopup_IapAppleExcept_InvalidReceiveServer(System.Action callback)
		{
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603007), () => { if (callback != null) { callback(); } });
		}

		/// <summary>
		/// IAP(Apple)에서 에러발생, 구독 정보
		/// </summary>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static Popup OpenInAppPurchasePopup_IapAppleExcept_Subscription(System.Action callback)
		{
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603008), () => { if (callback != null) { callback(); } });
		}

		/// <summary>
		/// IAP(Google)에서 에러발생, 이미 구매 한 상품
		/// </summary>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static Popup OpenInAppPurchasePopup_IapGoogleExcept_GoogleIabV3AlreadyOwned(System.Action callback)
		{
			// The Google already-owned case uses the same template wrapper as the Apple variants.
			return OpenBuyFailedByIAPMarketWithMessagePopup(LocaleControl.GetString(60603011), () => { if (callback != null) { callback(); } });
		}

		/// <summary>
		/// 제어건
		/// </summary>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static Popup OpenInAppPurchasePopup_NotImplementedExcept(System.Action callback)
		{
			// One-button notice with its own key set; the callback runs on any close.
			Popup.Params param = new Popup.Params
			{
				icon = LocaleControl.GetString(123301001),
				title = LocaleControl.GetString(123302001),
				message = LocaleControl.GetString(123303001),
				btnOkText = LocaleControl.GetString(123304001)
			};

			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// API에서 에러발생(구현되지 않은 API호출, C# External Call용)
		/// </summary>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static Popup OpenInAppPurchasePopup_ApiNotImplementedExcept(System.Action callback)
		{
			// One-button notice for the API-not-implemented result; the callback runs on any
			// close.
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(123401001);
			param.title = LocaleControl.GetString(123402001);
			param.message = LocaleControl.GetString(123403001);
			param.btnOkText = LocaleControl.GetString(123404001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}
		public static Popup OpenInAppPurchasePopup_Except(System.Action callback)
		{
			// The generic fallback reuses the store-failed popup unchanged.
			return OpenInAppPurchasePopup_IapStoreFailedExcept(callback);
		}

		/// <summary>
		/// 팝업 구매 성공을 엽니다.
		/// </summary>
		/// <returns>The buy succeed popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenBuySucceedPopup(System.Action callback = null)
		{
			// Shared success notice, also reached from OpenInAppPurchasePopup_Ok.
			Popup.Params param = new Popup.Params
			{
				icon = LocaleControl.GetString(60301001),
				title = LocaleControl.GetString(60302001),
				message = LocaleControl.GetString(60303001),
				btnOkText = LocaleControl.GetString(60304001),
			};
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 팝업 구입실패(인벤토리부족)을 엽니다.
		/// </summary>
		/// <returns>The buy failed by inven full popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenBuyFailedByInvenFullPopup(System.Action callback = null)
		{
			// One-button notices: inventory full, card inventory at its expansion cap, item update
			// and gift disabled each differ only in the message key.
			Popup.Params param = new Popup.Params
			{
				icon = LocaleControl.GetString(60401001),
				title = LocaleControl.GetString(60402001),
				message = LocaleControl.GetString(60403004),
				btnOkText = LocaleControl.GetString(60404001),
			};
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 팝업 구입실패(카드인벤 최대확장 치에 도달)을 엽니다.
		/// </summary>
		/// <returns>The buy failed by max card inven expand popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenBuyFailedByMaxCardInvenExpandPopup(System.Action callback = null)
		{
			Popup.Params param = new Popup.Params
			{
				icon = LocaleControl.GetString(60401001),
				title = LocaleControl.GetString(60402001),
				message = LocaleControl.GetString(60403005),
				btnOkText = LocaleControl.GetString(60404001),
			};
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 아이템 업데이트 팝업을 엽니다.
		/// </summary>
		/// <returns>The item update popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenItemUpdatePopup(System.Action callback = null)
		{
			Popup.Params param = new Popup.Params
			{
				icon = LocaleControl.GetString(60401001),
				title = LocaleControl.GetString(60402001),
				message = LocaleControl.GetString(21700020),
				btnOkText = LocaleControl.GetString(60404001),
			};
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		public static Popup OpenDisableSendGift(System.Action callback = null)
		{
			Popup.Params param = new Popup.Params
			{
				icon = LocaleControl.GetString(60401001),
				title = LocaleControl.GetString(60402001),
				message = LocaleControl.GetString(60403006),
				btnOkText = LocaleControl.GetString(60404001),
			};
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 팝업 구입실패(캔슬)을 엽니다.
		/// </summary>
		/// <returns>The buy failed by canceled popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenBuyFailedByCanceledPopup(System.Action callback = null)
		{
			// Cancel notice, also reached from OpenInAppPurchasePopup_Cancel.
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(61301001);
			param.title = LocaleControl.GetString(61302001);
			param.message = LocaleControl.GetString(61303001);
			param.btnOkText = LocaleControl.GetString(61304001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// [확인]버튼이 있는 팝업, 설정된 메시지를 표시합니다.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static Popup OpenBuyFailedByIAPMarketWithMessagePopup(string message, System.Action callback = null)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			// The caller's message is inserted into the localized template's {0} placeholder.
			param.message = string.Format(LocaleControl.GetString(60603003), message);
			param.btnOkText = LocaleControl.GetString(60604001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 팝업 구입실패(IAP Market 발생 오류)을 엽니다.
		/// </summary>
		/// <returns>The buy failed by IAP market popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenBuyFailedByIAPMarketPopup(System.Action callback = null)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(60601001);
			param.title = LocaleControl.GetString(60602001);
			// Same icon, title and button as the message variant, but with a fixed message and no
			// detail text.
			param.message = LocaleControl.GetString(60603001);
			param.btnOkText = LocaleControl.GetString(60604001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// 팝업 구입실패(채널의 IAP Market 발생 오류)을 엽니다.
		/// </summary>
		/// <returns>The buy failed from channel popup.</returns>
		/// <param name="callback">Callback.</param>
		public static Popup OpenBuyFailedFromChannelPopup(System.Action callback = null)
		{
			// Uses its own key set, separate from the other purchase-failure notices.
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(62601001);
			param.title = LocaleControl.GetString(62602001);
			param.message = LocaleControl.GetString(62603001);
			param.btnOkText = LocaleControl.GetString(62604001);
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		public static Popup OpenBuyFailedByExceptPopup(System.Action callback = null)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(62301001);
			param.title = LocaleControl.GetString(62302001);
			param.message = LocaleControl.GetString(62303001);
			param.btnOkText = LocaleControl.GetString(62304001);
			// Unlike the other notices, passing no callback makes a close reset the system instead
			// of doing nothing.
			return OpenPopup("System/Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
				else
				{
					SystemControl.Reset();
				}
			});
		}

		public static Popup OpenIapNetworkErrorPopup(int code, System.Action callback, string comment = null)
		{
			// Same code-and-comment formatting as the other error popups, with IAP-specific texts;
			// it has a single button.
			string errCode = !string.IsNullOrEmpty(comment) ? string.Format("{0}\n{1}", code, comment) : code.ToString();

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(61101001);
			param.title = LocaleControl.GetString(61102001);
			param.messageList = new string[] { LocaleControl.GetString(61103001), errCode };
			param.btnOkText = LocaleControl.GetString(61104001);
			return OpenPopup("System/Popup_Exception_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}


		public static Popup OpenIapRetryPopup(Popup.OnResultCallback callback)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(62441001);
			param.title = LocaleControl.GetString(62442001);
			param.message = LocaleControl.GetString(62443001);
			param.btnOkText = LocaleControl.GetString(62444001);
			param.btnCancelText = LocaleControl.GetString(62444002);
			// Two-button notice; the raw result goes to the caller, so OK and cancel can mean
			// retry and stop.
			return OpenPopup("System/Popup_Notice_2Btn", param, callback);
		}

		public static Popup OpenGetDataFailedPopup(int code, System.Action callback, string comment = null)
		{
			// The code line is built the same way as in OpenNetworkFailedPopup; the callback runs
			// on any close.
			string errCode = !string.IsNullOrEmpty(comment) ? code + "\n" + comment : code.ToString();

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(126101001);
			param.title = LocaleControl.GetString(126102001);
			param.messageList = new string[] { LocaleControl.GetString(126103001), errCode };
			param.btnOkText = LocaleControl.GetString(126104001);
			return OpenPopup("System/Popup_Exception_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		public static Popup OpenLoginSessionExpiredPopup(int code, System.Action callback, string comment = null)
		{
			// Same layout as the data-failure popup, with the session-expired texts.
			string errCode = !string.IsNullOrEmpty(comment) ? code + "\n" + comment : code.ToString();

			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(126121001);
			param.title = LocaleControl.GetString(126122001);
			param.messageList = new string[] { LocaleControl.GetString(126123001), errCode };
			param.btnOkText = LocaleControl.GetString(126124001);
			return OpenPopup("System/Popup_Exception_1Btn", param, (Popup pop, Popup.Result btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}

		#region Store - inventory - gradeup
		/// <summary>
		/// 인벤토리가 가득차서 더이상 카드를 추가할 수 없음
		/// </summary>
		/// <param name="callback"></param>
		public static void OpenInventoryFullPopup(System.Action callback = null)
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(100601001);
			param.title = LocaleControl.GetString(100602001);
			param.message = LocaleControl.GetString(100603001);
			param.btnOkText = LocaleControl.GetString(100604001);
			// The returned popup is discarded because this method returns void; the callback also
			// runs when loading fails.
			OpenPopup("Custom/Popup_Inventory_Full", param, (pop, btn) =>
			{
				if (callback != null)
				{
					callback();
				}
			});
		}
		#endregion

		#region Store - CardBook - grade Up
		public static void OpenCardBookGradeupPopup(System.Action callback = null)
		{
			// Only group entries that are non-null and flagged IsGradeup are collected from the
			// user's card book.
			CardBookControl.Info user = CardBookControl.MyInfo;
			// group
			List<CardBookControl.GroupItem> groupList = new List<CardBookControl.GroupItem>();
			{
				for (int i = 0; i < user.GroupList.Count; i++)
				{
					CardBookControl.GroupItem groupItem = user.GroupList[i];
					if (groupItem != null && groupItem.IsGradeup == true)
					{
						groupList.Add(groupItem);
					}
				}
			}

			// groupList is never null at this point, so an empty list skips the popup and runs the
			// callback at once.
			if (groupList != null && 0 < groupList.Count)
			{
				List<DownloadPath> pathList = new List<DownloadPath>();	// PreLoad path list
				for (int i = 0; i < groupList.Count; i++)
				{
					pathList.Add(groupList[i].Data.EmblemImagePath);
				}

				// The loading indicator stays up while every emblem is preloaded; the popup is
				// built only in the completion callback, so its emblem textures are ready when it
				// opens.
				LoadingIndicator.Active();
				AssetControl.PreloadTexture(pathList, () =>
				{
					LoadingIndicator.Complete();

					CardBookGradeupPopup.Params param = new CardBookGradeupPopup.Params();
					param.icon = LocaleControl.GetString(180301001);
					param.title = LocaleControl.GetString(180302001);
					param.message = LocaleControl.GetString(180303001);
					param.btnOkText = LocaleControl.GetString(180304001);
					param.emblemPathList = new List<DownloadPath>();
					param.gradeList = new List<int>();

					// emblemPathList and gradeList are parallel lists: entry i of each belongs to
					// group i.
					for (int i = 0; i < groupList.Count; i++)
					{
						CardBookControl.GroupItem groupItem = groupList[i];
						CardGrade grade = groupItem.GetGrade(true);
						param.emblemPathList.Add(groupItem.Data.EmblemImagePath);
						param.gradeList.Add((int)grade);

						// Track
						string groupCode = string.Format("complete{0}", groupItem.Data.AnalyticsData);
						// The tracking label is the grade followed by the group level for R
						// grades, for example "R3", and the grade name alone otherwise.
						string lable = (grade == CardGrade.R) ? string.Format("{0}{1}", grade, groupItem.Level) : grade.ToString();
						TrackingControl.TrackEvent("06_cardbook", groupCode, null, null, lable, 1L, null, 0L, null, 0L);
					}

					// IsGradeup is cleared only once the popup reports a result, so the same
					// groups are not collected again by a later call.
					OpenPopup("Custom/Popup_CardBook_Gradeup", param, (pop, btn) =>
					{
						for (int i = 0; i < groupList.Count; i++)
						{
							CardBookControl.GroupItem groupItem = groupList[i];
							groupItem.IsGradeup = false;
						}

						if (callback != null)
						{
							callback();
						}
					});
				});
			}
			else
			{
				if (callback != null)
				{
					callback();
				}
			}
		}
		#endregion

		/// <summary>
		/// Empty is 0 and Main is 1, and each later member counts up from there; End is the last
		/// value.
		/// </summary>
		public enum MOVIE_TYPE
		{
			Empty = 0,
			Main = 1,
			Easy,
			Normal,
			Hard,
			StarLeagueLobby,
			StarLeagueMusic,
			End,
		}
		/// <summary>
		/// The music-select and entry scenes map the selected difficulty to Easy, Normal or Hard,
		/// with Easy for any other difficulty. The league music-select scene gives StarLeagueMusic,
		/// and every other scene gives StarLeagueLobby in league mode or Main otherwise.
		/// </summary>
		public static MOVIE_TYPE GetMovieType(SceneControl.SCENE_TYPE scene)
		{
			switch (scene)
			{
				case SceneControl.SCENE_TYPE.SelectMusic:
				case SceneControl.SCENE_TYPE.Entry:
					{
						SelectMusicScene currentScene = SceneControl.SceneInstance as SelectMusicScene;

						if (GameControl.SelectedDifficult == Difficult.EASY) return MOVIE_TYPE.Easy;
						if (GameControl.SelectedDifficult == Difficult.NORMAL) return MOVIE_TYPE.Normal;
						if (GameControl.SelectedDifficult == Difficult.HARD) return MOVIE_TYPE.Hard;
						return MOVIE_TYPE.Easy;
					}
				case SceneControl.SCENE_TYPE.SelectMusicStar:

					return MOVIE_TYPE.StarLeagueMusic;
			}
			if (GameControl.IsSuperstarLeague == true)
				return MOVIE_TYPE.StarLeagueLobby;
			return MOVIE_TYPE.Main;
		}

		/// <summary>
		/// WebView를 엽니다
		/// </summary>
		public static void OpenWebBrowser(string url, float delay = 1.0f, bool useIndicator = true)
		{
			// With useIndicator, the loading indicator covers the wait (1 second by default) and
			// is dismissed just before the webview is shown with the URL.
			if (useIndicator)
				LoadingIndicator.Active();
			Wait.Active(delay, true, (Wait.Data _) => 
			{ 
				if (useIndicator) 
					LoadingIndicator.Complete(); 
				Webview.WebviewManager.Show(url, null);
			});
		}
	}
}
