/*
 * Holds client-side state for a league event in static properties and fills it from asynchronous
 * server requests. Each request method hands a completion delegate to SuperstarLeague, wraps a
 * successful response in RankData, MusicData or RewardData, stores it, and then reports Ok or
 * Except to the caller's optional callback. GetRank and GetMusic mark the control as opened on
 * success, so calling Open first is not required for them. Music changes reach the cached
 * MusicData either through the ChangeMusic request or through its public overload.
 */
using system = global::System;
using collection = global::System.Collections.Generic;
using network = global::com.quaretra.project.client.Client;
using client = global::com.quaretra.project.client;
using model = global::com.quaretra.project.client.model;
using account = global::com.quaretra.project.client.model.account;
using type = global::com.quaretra.project.client.model.type;
using command = global::com.quaretra.project.client.command;
using app = global::com.quaretra.project.app;
using view = global::com.quaretra.project.app.view;
using based = global::com.quaretra.project.app.control.based;
using control = global::com.quaretra.project.app.control;
using contents = global::com.quaretra.project.app.control.contents;

namespace com.quaretra.project.app.control.contents
{
	public class SuperstarLeagueControl
	{
		#region > DEFINE

		private const string CLASSNAME = "StarLeagueControl" ;

		#endregion

		#region > PUBLIC

		public static int RankingSeparate = 1000 ;

		#endregion

		#region > Property

		public static bool IsOpened { get; private set; } 

		public static MusicData Music { get; private set; }

		public static RankData Rank { get; private set; }

		public static RewardData Reward { get; private set; }

		#endregion

		#region > API

		public static void Open()
		{
			// Closing first clears any cached rank and music, so a reopen does not keep them from
			// an earlier session.
			Close() ;

			IsOpened = true ;
		}

		public static void Close()
		{
			// Only an opened control has anything to clear; Reward is not cleared here.
			if( IsOpened == false )
				return ;

			IsOpened = false ;

			Music = null ;
			Rank  = null ;
		}

		public static void GetRank( system.Action<based.API_RESULT> callback )
		{
			// On failure the callback gets Except and Rank keeps its previous value; on success
			// Rank is replaced and IsOpened is set.
			SuperstarLeague.GetRank( (e2_handle, e2_rank) => {

				if( e2_handle.isSucceed == false )
				{
					var exceptCode = e2_handle.code ;

					if( callback != null )
						callback( based.API_RESULT.Except ) ;

					return ;
				}

				IsOpened = true ;

				Rank = new RankData( e2_rank ) ;

				if( callback != null )
					callback( based.API_RESULT.Ok ) ;
			}) ;
		}

		public static void GetMusic(system.Action<based.API_RESULT> callback)
		{
			// Clearing first means Music is null while the request is pending and stays null if it
			// fails, so callers cannot read music from before the request.
			if( Music != null )
				Music = null ;

			SuperstarLeague.GetMusic( (e2_handle, e2_music) => {

				if( e2_handle.isSucceed == false )
				{
					var exceptCode = e2_handle.code ;

					if( callback != null )
						callback( based.API_RESULT.Except ) ;

					return ;
				}

				IsOpened = true ;

				Music = new MusicData( e2_music ) ;

				if( callback != null )
					callback( based.API_RESULT.Ok ) ;
			}) ;
		}

		public static void ChangeMusic(system.Action<based.API_RESULT, account.ChangeMusic> callback)
		{
			// On success the change is applied to the cached Music through the overload below
			// before the callback receives it; on failure the callback gets Except and null.
			SuperstarLeague.ChangeMusic( (e2_handle, e2_changedMusic) => {

				if( e2_handle.isSucceed == false )
				{
					var exceptCode = e2_handle.code ;

					if( callback != null )
						callback( based.API_RESULT.Except, null ) ;

					return ;
				}

				ChangeMusic( e2_changedMusic ) ;

				if( callback != null )
					callback( based.API_RESULT.Ok, e2_changedMusic ) ;
			}) ;
		}

		public static void GetReward( system.Action<based.API_RESULT, RewardData> callback )
		{
			// The success path writes through Rank, so GetRank must have succeeded before this is
			// called.
			SuperstarLeague.GetReward( (e2_handle, e2_reward) => {

				if( e2_handle.isSucceed == false )
				{
					var exceptCode = e2_handle.code ;

					if( callback != null )
						callback( based.API_RESULT.Except, null ) ;

					return ;
				}

				// The setter writes straight into the rank model, so the flag is visible through
				// Rank afterwards.
				Rank.IsReceivedReward = false ;

				Reward = new RewardData( e2_reward ) ;

				if( callback != null )
					callback( based.API_RESULT.Ok, Reward ) ;
			}) ;
		}

		/// <summary>
		/// Does nothing until music has been loaded, so a change that arrives before GetMusic
		/// completes is dropped.
		/// </summary>
		public static void ChangeMusic( account.ChangeMusic changedMusic )
		{
			if( Music == null )
				return ;

			Music.ChangeMusic( changedMusic ) ;
		}

		#endregion

		#region > CLASS : RankData

		public class RankData
		{
			#region > CONSTRUCTOR

			/// <summary>
			/// Builds everything from the server model at once: the time-left snapshot, the user's
			/// slot and a Ranking for each entry.
			/// </summary>
			public RankData(account.SuperstarLeagueRank model)
			{
				this.model = model ;

				// RemainingTime stays zero when the league has already ended; IsExpired compares
				// against this snapshot.
				var currentTime = TimeControl.CurrentTime ;

				if( currentTime < LeagueControl.EndTime )
					RemainingTime = LeagueControl.EndTime - currentTime ;

				// SlotMe is the first index whose objectID matches the user; if none matches it
				// keeps its default of 0.
				for( int i = 0; i < model.rankList.Length ; ++i )
				{
					if( model.rankList[i].objectID == UserControl.ObjectID )
					{
						SlotMe = i ;

						break ;
					}
				}

				// An empty list is replaced with one placeholder entry for the current user, with
				// rank -1 and score 0, so slot 0 and GetMyRanking have an entry to read.
				if( model.rankList.Length == 0 )
				{
					SlotMe = 0 ;

					model.rankList = new client.model.account.SuperstarLeagueRank.RankInfo[1] ;
					model.rankList[0] = new client.model.account.SuperstarLeagueRank.RankInfo() {
						totalScore  = 0,
						rank        = -1,
						shardID     = 0,
						profileCode = UserControl.ProfileCode,
						objectID    = UserControl.ObjectID,
						nickname    = UserControl.Nickname,
						leaderCard  = null
					} ;
				}

				RankingList = new collection.List<model.Ranking>() ;

				for( int i = 0; i < model.rankList.Length; ++i )
				{
					var info = model.rankList[i] ;
					// Rank and Score are cast to int for the Ranking.
					var ranking = new model.Ranking( info ) {
						Rank  = (int)info.rank,
						Score = (int)info.totalScore
					} ;

					RankingList.Add( ranking ) ;
				}
			}

			#endregion

			#region > Property

			public system.TimeSpan RemainingTime { get; private set; }  // 남은 시간

			public int SlotMe { get; private set; }  // 내 슬롯

			public long Rank { get { return model.rank ; } }

			public double TotalScore { get { return model.totalScore ; } }

			public double Rate { get { return model.rate ; } }

			public bool IsReceivedReward { get { return model.isReceived ; } set { model.isReceived = value ; } }  // 보상 받는지

			public collection.List<model.Ranking> RankingList { get; private set; }  // 랭킹 정보

			public account.SuperstarLeagueRank.RankInfo[] RankArray { get { return model.rankList ; } }  // 랭킹 목록

			#endregion

			#region > API

			/// <summary>
			/// The user's own slot is rebuilt on each call so it carries the current leader card;
			/// every other slot comes from the list built in the constructor.
			/// </summary>
			public model.Ranking GetRanking( int index )
			{
				if( index == SlotMe )
					return GetMyRanking() ;

				return RankingList[index] ;
			}

			public account.SuperstarLeagueRank.RankInfo GetRankInfo( int index )
			{
				// Indexes at or past the end give null instead of throwing.
				if( index >= model.rankList.Length )
					return null ;

				return model.rankList[index] ;
			}

			public model.Ranking GetMyRanking()
			{
				// The leader card is written into the stored RankInfo itself, so GetRankInfo and
				// RankArray see the updated card afterwards.
				var info = model.rankList[SlotMe] ;

				if( LeagueControl.MyRanking != null )
				if( LeagueControl.MyRanking.CardItem != null )
				{
					if( info.leaderCard == null )
						info.leaderCard = new account.LeaderCard() ;
					
					var cardItem = LeagueControl.MyRanking.CardItem ;

					info.leaderCard.cardID  = cardItem.CardID ;
					info.leaderCard.grade   = cardItem.Grade ;
					info.leaderCard.level   = cardItem.Level ;
				}

				return new model.Ranking( info ) {
					Rank  = (int)info.rank,
					Score = (int)info.totalScore
				} ;
			}

			/// <summary>
			/// Compares whole days left now with whole days left when this data was built: built
			/// with 2 days 5 hours left gives needDays 2, and at 1 day 23 hours left currentDay is
			/// 1, so it reports expired. It is also true once the league end time is reached.
			/// </summary>
			public bool IsExpired()
			{
				int needDays   = RemainingTime.Days ;
				int currentDay = 0 ;
				var currentTime = TimeControl.CurrentTime ;

				if( currentTime < LeagueControl.EndTime )
				{
					var difference = LeagueControl.EndTime - currentTime ;

					currentDay = difference.Days ;
				}

				if( (currentTime >= LeagueControl.EndTime)
				 || (currentDay != needDays) )
				 {
					return true ;
				 }

				return false ;
			}

			#endregion

			#region > PRIVATE

			private account.SuperstarLeagueRank model ;

			#endregion
		}

		#endregion

		#region > CLASS : MusicData

		public class MusicData
		{
			#region > CONSTRUCTOR

			/// <summary>
			/// Resolves each day's music id through MusicControl, so MusicDataArray indexes line up
			/// with musicList.
			/// </summary>
			public MusicData(account.SuperstarLeagueMusic model)
			{
				this.model = model ;

				var currentTime = TimeControl.CurrentTime ;

				if( currentTime < LeagueControl.EndTime )
					RemainingTime = LeagueControl.EndTime - currentTime ;

				MusicDataArray = new MusicControl.Data[model.musicList.Length] ;

				for( int i = 0; i < model.musicList.Length; ++i )
				{
				    MusicDataArray[i] = MusicControl.GetData( (short)model.musicList[i].music ) ;
				}
			}

			#endregion

			#region > Property

			public system.TimeSpan RemainingTime { get; private set; }  // 남은 시간

			public int Today { get { return model.curday ; } }  // 현재 몇일차 이벤트인지. (1부터 시작)

			public account.SuperstarLeagueMusic.MusicInfo[] MusicInfoArray { get { return model.musicList ; } }  // 일차별 곡의 정보들

			public MusicControl.Data[] MusicDataArray { get; private set; }  // 일차별 곡

			/// <summary>
			/// These accessors subtract 1 from Today, so Today 3 reads index 2; Today must lie
			/// between 1 and the list length.
			/// </summary>
			public account.SuperstarLeagueMusic.MusicInfo TodayMusicInfo { get { return MusicInfoArray[Today -1] ; } }  // 오늘의 곡 정보 

			public MusicControl.Data TodayMusicData { get { return MusicDataArray[Today -1] ; } }  // 오늘의 곡의 정보

			public int PlayCount { get { return MusicInfoArray[Today -1].count ; } }  // 오늘 곡 플레이횟수

			#endregion

			#region > API

			public void ChangeMusic( account.ChangeMusic changedMusic )
			{
				if( MusicInfoArray == null )
					return ;

				// The change's day is 1-based like Today, so day 1 updates index 0; days beyond
				// the array are ignored.
				var day = changedMusic.day - 1 ;

				if( day < MusicInfoArray.Length )
				{
					// The MusicInfo is updated in place, so MusicInfoArray, TodayMusicInfo and
					// PlayCount see the new values, and the MusicDataArray entry is resolved again
					// to match.
					var music = MusicInfoArray[day] ;

					music.music       = changedMusic.music ;       // 연습곡 리턴
					music.score       = changedMusic.score ;       // 연습곡 최대 점수
					music.count       = changedMusic.count ;       // 연습곡 플레이 횟수
					music.changeCount = changedMusic.changeCount ; // 연습곡 변경 횟수

					MusicDataArray[day] = MusicControl.GetData( (short)music.music ) ;
				}
				else
				{
				}
			}

			/// <summary>
			/// Same day-boundary check as RankData.IsExpired, against this object's own snapshot.
			/// </summary>
			public bool IsExpired()
			{
				int needDays   = RemainingTime.Days ;
				int currentDay = 0 ;
				var currentTime = TimeControl.CurrentTime ;

				if( currentTime < LeagueControl.EndTime )
				{
					var difference = LeagueControl.EndTime - currentTime ;

					currentDay = difference.Days ;
				}

				if( (currentTime >= LeagueControl.EndTime)
				 || (currentDay != needDays) )
				 {
					return true ;
				 }

				return false ;
			}

			#endregion

			#region > PRIVATE

			private account.SuperstarLeagueMusic model ;

			#endregion
		}

		#endregion

		#region > CLASS : RewardData

		public class RewardData
		{
			#region > CONSTRUCTOR

			public RewardData(account.SuperstarLeagueReward model)
			{
				this.model = model ;

				// Reward entries are wrapped in order; a null reward array leaves RewardList
				// empty.
				RewardList = new collection.List<contents.ProvideControl.Data>() ;

				if( model.reward != null )
					for( int i = 0; i < model.reward.Length; ++i )
					{
						var provide = model.reward[i] ;
						var data = new ProvideControl.Data( provide ) ;

						RewardList.Add( data ) ;
					}
			}

			#endregion

			#region > Property

			public int Turn { get { return model.turn ; } }

			public long Rank { get { return model.rank ; } }

			public long Score { get { return model.score ; } }

			public double Rate { get { return model.rate ; } }

			public account.LeaderCard LeaderCard { get { return model.leaderCard ; } }

			public collection.List<contents.ProvideControl.Data> RewardList { get; private set; }

			#endregion

			#region > PRIVATE

			private account.SuperstarLeagueReward model ;

			#endregion
		}

		#endregion	
	}
}
