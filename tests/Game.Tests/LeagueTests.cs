using System;
using System.Linq;
using System.Reflection;
using Xunit;
using UnityEngine;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.scene;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.client.model.type;

namespace Game.Tests
{
	/// <summary>Music selection, the weekly league, the music ranking and help, from the Lobby.</summary>
	[Collection("engine")]
	public class LeagueTests
	{
		static void RunGame(Action<GameServer.Server> job, string nickname)
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				NetworkControl.IsTermsAndPolicy = false;	// as on a fresh device: the title asks for the terms again
				Players.ToLobby(server, nickname);
				// Every job starts from the Lobby at Wait.
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				job(server);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// The server's clock moved on to next Monday, the game started again: the ranking popup of type T reached (the
		// notices before it answered), then the Lobby settled.
		static void BackAfterTheWeeksRoll<T>(GameServer.Server server) where T : Popup
		{
			// An offset that puts Now at WeekStart + WeekMs: with Now two days past WeekStart, it
			// is WeekMs less those two days.
			GameServer.State.Offset = server.State.WeekStart + GameServer.League.WeekMs - GameServer.State.Now();
			StartTests.Boot();
			// The notices before the ranking popup are answered with Ok.
			Players.AnswerUntil(Players.Shows<T>, typeof(T).Name);
			Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
		}

		[Fact]
		public void TheLobbyShowsTheWeeklyLeagueWithThePlayerAmongOthers()
		{
			RunGame(server =>
			{
				// The list is filled to MaxCount, with the player in it.
				Assert.Equal(LeagueControl.MaxCount, LeagueControl.RankingList.Count);
				Assert.True(LeagueControl.MyRanking.IsMe);
				Assert.Equal("Weekly", UserControl.Nickname);
			}, "Weekly");
		}

		// A player who scored this week, back after the week's roll (the server's clock moved on to next week): the ranking
		// and the reward at the Lobby's start.
		[Fact]
		public void TheWeekEndRewardReachesThePlayerAfterTheWeeksRoll()
		{
			RunGame(server =>
			{
				GameServer.Member me = server.State.Members[UserControl.Me.objectID];
				// Entry 0 gets song 1 and a score, so the player ranks this week.
				me.WeeklyMusic[0] = 1;	// a song scored this week
				me.WeeklyScores[0] = 12345;
				BackAfterTheWeeksRoll<LeagueRankingPopup>(server);
				Assert.Equal(5, me.Player.headphone);	// LeagueWeeklyRewardData: the first of class 0
				// The client's headphones are the server's free and paid headphones together.
				Assert.Equal(me.Player.freeHeadphone + me.Player.headphone, UserControl.Headphone);
			}, "Weekend");
		}

		// The same for a superstar league player, ranked first of the week: the superstar ranking, then its reward
		// (FenmevanStageRewardData: rank 1 of the rank ranges, 300 diamonds).
		[Fact]
		public void TheSuperstarWeekEndRewardReachesTheFirstAfterTheWeeksRoll()
		{
			RunGame(server =>
			{
				GameServer.Member me = server.State.Members[UserControl.Me.objectID];
				me.StarLeague = true;
				// A scored day, so the player ranks in the superstar week.
				me.StarDays[0] = new GameServer.StarDay { music = 1, score = 12345 };	// a day scored this week
				int diamond = me.Player.diamond;
				BackAfterTheWeeksRoll<StarLeagueRankingPopup>(server);
				Assert.Equal(diamond + 300, me.Player.diamond);
			}, "Superstar");
		}

		// Three songs of the music list played in one week, each to its result and, with Next, to the music list again (the
		// weekly ranking's computer players then pick songs of as many groups as the player's records and one more); not the
		// second song: its perfect play opens the hidden game.
		[Fact]
		public void ThreeSongsPlayedInAWeekReachTheResultAndTheMusicListAgain()
		{
			RunGame(server =>
			{
				Players.Type("call LobbyView OnReady btnReady", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusic);
				foreach (int song in new[] { 0, 2, 3 })
				{
					PlayTests.PlayToResult(song);
					Players.Type("call ResultView OnNext btnNext");	// then the weekly ranking, its popups answered
				}
				Players.Settle(SceneControl.SCENE_TYPE.SelectMusic, (int)SelectMusicScene.STATE.WaitDone);
				// Each of the three songs leaves a score above zero.
				Assert.Equal(3, server.State.Members[UserControl.Me.objectID].WeeklyScores.Count(s => s > 0));
			}, "Thrice");
		}

		[Fact]
		public void HelpOpensFromMoreAndGoesBack()
		{
			RunGame(server =>
			{
				Players.Type("call LobbyMoreView OnHelp opened", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.Help);
				Players.Settle(SceneControl.SCENE_TYPE.Help, (int)HelpScene.STATE.Menu);
				Players.Type("call HelpView OnBack scroller", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby);
			}, "Helped");
		}

		// The music list's song played (its stage started and completed, as a play sends them), then the list's ranking
		// button: the ranking lists the player with that score.
		[Fact]
		public void TheMusicRankingListsThePlayersScore()
		{
			RunGame(server =>
			{
				Players.Type("call LobbyView OnReady btnReady", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusic);
				Players.Settle(SceneControl.SCENE_TYPE.SelectMusic, (int)SelectMusicScene.STATE.WaitDone);
				Players.Type("click SelectMusicSlotCellView@0");	// the first song's touch
				// The touch selects the first listed song.
				short music = GameControl.SelectedMusicCode;
				Assert.Equal(SelectMusicControl.DisplayList[0].Music.Code, music);
				bool done = false;
				// Start and completion are sent directly, as a play sends them, with done reset
				// between the two waits.
				com.quaretra.project.client.command.Game.stageStart((handle, challenge) => done = true, music, (short)Difficult.EASY);
				Assert.True(PlayerLoop.RunUntil(() => done, 10));
				done = false;
				com.quaretra.project.client.command.Game.stageComplete((handle, list, count) => done = true, 12345, 0, 0, 10, 10, 20, 0, false);
				Assert.True(PlayerLoop.RunUntil(() => done, 10));
				Players.Type("call SelectMusicView OnRecord", Players.Shows<MusicRankingPopup>);
				// The focused popup's private paramBuffer holds the ranking rows.
				var items = ((MusicRankingPopup.Params)typeof(Popup).GetField("paramBuffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Popup.Focused)).itemParams;
				var me = items.Single(i => i.type == RankingItem.TYPE.Player);
				Assert.Equal("Ranked", me.nickname);
				Assert.Equal(12345, me.score);
			}, "Ranked");
		}

		// The music list's sort switch turned on: the list shows its songs in folders, a folder's header first.
		[Fact]
		public void TheSortSwitchTurnedOnShowsTheMusicListInFolders()
		{
			RunGame(server =>
			{
				Players.Type("call LobbyView OnReady btnReady", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusic);
				Players.Settle(SceneControl.SCENE_TYPE.SelectMusic, (int)SelectMusicScene.STATE.WaitDone);
				Assert.Equal(SelectMusicControl.TYPE.Music, SelectMusicControl.DisplayList[0].Type);
				// Waits until the first toggle stops moving before the list is read.
				Players.Type("call ButtonToggle OnClick true", () => !UnityEngine.Object.FindObjectsOfType<Ext.Unity3D.UI.ButtonToggle>()[0].IsMoving);
				Assert.Equal(SelectMusicControl.TYPE.Header, SelectMusicControl.DisplayList[0].Type);
			}, "Sorted");
		}
	}
}
