using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;
using UnityEngine;
using com.quaretra.project.app.control;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.ingame;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.scene;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.client;

namespace Game.Tests
{
	/// <summary>The play: the tutorial's sync play from the title screen to the Lobby, a song played from the Lobby to its
	/// result, and the judgement they rest on.</summary>
	[Collection("engine")]
	public class PlayTests
	{
		// The 4-key lanes (channels 0, 4, 8, 12; the sync chart's notes fall on 4) where a touch lands: README "Start the game".
		static readonly string[] Lanes = { "454 270", "791 270", "1129 270", "1466 270" };

		// A tap on each note as it reaches the judgement line, by the sequencer's clock: each is judged Perfect or better.
		static void PlayTheNotes(IngameView ingame)
		{
			// Notes are taken in list order, and each waits up to 10 s of frames for the
			// sequencer's clock to reach the note's calibrated second.
			for (int i = 0; i < ingame.Notes.Count; ++i)
			{
				Note note = ingame.Notes[i];
				Assert.True(PlayerLoop.RunUntil(() => ingame.Sequencer.Sec >= note.SecCali, 10));
				// The lane is the channel divided by the touch-track stride. If the stride were 4,
				// channel 8 would give 8 / 4 = 2, the third lane "1129 270". Frames run until this
				// note has any judgement.
				Players.Type("touch " + Lanes[note.ChannelId / ingame.TouchTrackStride], () => note.Judge != Note.JUDGEMENT.None);
				// This range rests on the enum's order, with Perfect at or below SuperPerfect; the
				// message names the note and what it got.
				Assert.True(Note.JUDGEMENT.Perfect <= note.Judge && note.Judge <= Note.JUDGEMENT.SuperPerfect, "note " + i + ": " + note.Judge);
			}
		}

		// The title screen as the README's lines (English, the two terms, a new player of that name), then the tutorial's
		// sync play (touch to start, a tap on each note; the found timing applied, the same again), on to the Lobby.
		static void ThroughTheSyncPlay(string nickname)
		{
			Players.NewPlayer(nickname);
			TheSyncPlay();
		}

		static void TheSyncPlay()
		{
			// SyncScreen is asked twice because the screen may not exist yet; the first call only
			// guards the second.
			Assert.True(PlayerLoop.RunUntil(() => SyncScreen() != null && SyncScreen().State == IngameAutoSync.STATE.Step1_CheckYourRhythmReady, 60));
			IngameAutoSync sync = SyncScreen();
			Players.Type("call IngameAutoSync OnTouchToStart Step1Touch");
			PlayTheNotes(IngameView.Instance);
			// Either outcome ends the wait, so a Bad play fails on the next assert with its state
			// rather than on a timeout.
			Assert.True(PlayerLoop.RunUntil(() => sync.State == IngameAutoSync.STATE.Step4_1_Nice || sync.State == IngameAutoSync.STATE.Step4_2_Bad, 20));
			Assert.Equal(IngameAutoSync.STATE.Step4_1_Nice, sync.State);
			// The replay runs with the found timing applied; this second play has to reach
			// Step8_Great.
			Players.Type("call IngameAutoSync OnReplayAndSyncApply Step4_1");
			PlayTheNotes(IngameView.Instance);
			Assert.True(PlayerLoop.RunUntil(() => sync.State == IngameAutoSync.STATE.Step8_Great, 20));
			Players.Type("call IngameAutoSync OnNext Step8");
			Assert.True(PlayerLoop.RunUntil(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby, 60));
		}

		[Fact]
		public void NewPlayersTutorialSyncPlayEndsInTheLobby()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ThroughTheSyncPlay("Tester");
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		[Fact]
		public void APlayedSongEndsInTheResultWithItsRecord()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				// a saved player's song, the chart's notes each tapped on its lane, then the result: the stage completed on the
				// server, popups answered
				Players.ToLobby(server, "Player");
				// Settled first, so a popup left over from the login cannot take the Ready call.
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				Players.Type("call LobbyView OnReady btnReady", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusic);
				short music = PlayToResult(0);
				// The server's record is keyed by the music code. It has to agree with both the
				// client's result total and the client's own record.
				GameServer.Record stored = server.State.Members[Client.userObjectID.Value].Records[music];
				Assert.Equal(GameControl.ResultsInstance.TotalScore, stored.highscore);
				Assert.True(0 < stored.highscore);
				Assert.Equal(stored.highscore, GameControl.GetRecord(music).highscore);

				// next: the music list again, showing the player's record of the song
				Players.Type("call ResultView OnNext btnNext", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusic);
				Players.Settle(SceneControl.SCENE_TYPE.SelectMusic, (int)SelectMusicScene.STATE.WaitDone);
				SelectMusicView select = (SelectMusicView)SceneControl.SceneInstance.SceneViewComponent;
				// This reads the private field `score` by reflection, so renaming that field in
				// SelectMusicRecordView breaks this line.
				var score = (UnityEngine.UI.Text)typeof(SelectMusicRecordView).GetField("score", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(select.MyRecordView);
				Assert.True(PlayerLoop.RunUntil(() => score.text != "", 30), "the record shown when the server's ranking has answered");
				// The shown score has thousands separators: "12,345" is parsed as 12345.
				Assert.Equal(stored.highscore, int.Parse(score.text.Replace(",", "")));
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// From the music list, its song at `index` on Easy played to the result: the song's touch, start, its download
		// confirmed, the chart's notes each tapped on its lane, the stage completed on the server, the popups answered.
		public static short PlayToResult(int index)
		{
			short music = StartSong(index);
			PlayedToTheResult();
			return music;
		}

		// The play's notes each tapped on its lane, the stage completed on the server, the result's popups answered.
		static void PlayedToTheResult()
		{
			PlayTheNotes(IngameView.Instance);
			Assert.True(PlayerLoop.RunUntil(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Result && SceneControl.SceneInstance != null, 30));
			Players.AnswerUntil(() => SceneControl.SceneInstance.State == (int)ResultScene.STATE.Complete && Popup.OpenCount == 0, "the result did not complete");
		}

		// The tutorial's end in the Lobby: a face chosen, then its card pack (a group's cards, worn as it closes) opened card
		// by card; a play with those cards shows the shown one's stars, and nothing in it is logged as an exception or an error.
		[Fact]
		public void APlayWithTheTutorialsStarredCardsShowsTheirStars()
		{
			GameServer.Server server = ServerFixture.StartServer();
			var logged = new List<string>();
			Application.LogCallback log = Collect(logged);
			try
			{
				ThroughTheSyncPlay("Starred");
				ChooseAFaceAndOpenThePack();
				// The third profile-image artist in the map's order has to be the face behind
				// items[2] in the popup.
				Assert.Equal(ArtistControl.Map.Values.Where(a => a.IsProfileImage).ElementAt(2).Code, UserControl.ProfileCode);
				// The handler is attached only after the tutorial and the pack, so only errors
				// from the Lobby on are counted.
				Application.logMessageReceived += log;
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				Players.Type("call LobbyView OnReady btnReady", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusic);
				StartSong(0);
				IngameView play = IngameView.Instance;
				IngameView.IngameCard shown = play.Cards[play.CardFrontIndex];
				Assert.True(0 < shown.Level);
				// One active star is expected per level of the front card.
				Assert.Equal(shown.Level, play.Renderer.CardFront.Stars.Count(star => star.gameObject.activeSelf));
				PlayTheNotes(play);
				Assert.True(PlayerLoop.RunUntil(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Result, 30));
				Assert.Empty(logged);
			}
			finally
			{
				// Removing a handler that was never added does nothing in C#, so this is harmless
				// when the test failed before it was attached.
				Application.logMessageReceived -= log;
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// What is logged as an exception or an error, with its stack, added to `logged`.
		static Application.LogCallback Collect(List<string> logged)
		{
			// Warnings and plain logs are ignored.
			return (text, stack, type) => { if (type == LogType.Exception || type == LogType.Error) logged.Add(text + "\n" + stack); };
		}

		// The tutorial's face (the third) chosen, then its card pack opened card by card.
		static void ChooseAFaceAndOpenThePack()
		{
			Assert.True(PlayerLoop.RunUntil(Players.Shows<ChangeProfilePopup>, 30));
			// As with the difficulty toggle, the touch comes first, then the handler the prefab
			// wires to it.
			Players.Type("click ChangeProfilePopup items[2]");
			Players.Type("call ChangeProfilePopup OnValueChanged items[2]");
			Players.Type("call ChangeProfilePopup OnClick btnOk", Players.Shows<CardGetPopup>);
			Players.OpenPack();
		}

		// The tutorial's keep-account question answered Cancel: the title asks a new nickname (given with the nickname
		// changer of the reset, no diamond spent) and the tutorial starts over with no card.
		[Fact]
		public void CancelOnTheKeepAccountQuestionStartsTheTutorialOver()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ThroughTheSyncPlay("Restart");
				ChooseAFaceAndOpenThePack();
				GameServer.Member me = server.State.Members[Client.userObjectID.Value];
				// Free and paid diamonds are summed before the reset, to show afterwards that none
				// were spent.
				int diamonds = me.Player.freeDiamond + me.Player.diamond;
				Players.AnswerUntil(() => Popup.Focused != null && Popup.Focused.name == "System/Popup_Notice_2Btn", "the keep-account question");
				// Cancel on the two-button question leads to the one-button notice, whose Ok asks
				// for the new nickname.
				Players.Type("call Popup OnClick btnCancel", () => Popup.Focused != null && Popup.Focused.name == "System/Popup_Notice_1Btn");
				Players.Type("call Popup OnClick btnOk", Players.Shows<InputPopup>);
				Players.Type("type InputPopup input[0] Again");
				Players.Type("call InputPopup OnClick btnOk");
				Players.Type("call Popup OnClick btnOk", () => SyncScreen() != null);
				Assert.Equal("Again", me.Player.nickname);
				Assert.Equal(diamonds, me.Player.freeDiamond + me.Player.diamond);
				// The cards are gone on both sides, the server's member and the client's
				// inventory.
				Assert.Empty(me.Cards);
				Assert.Empty(InventoryControl.CardMap);
				// The title is already past here, so only the sync play is repeated, not
				// NewPlayer.
				TheSyncPlay();
				Assert.True(PlayerLoop.RunUntil(Players.Shows<ChangeProfilePopup>, 30));
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// The superstar league: the Lobby's superstar switch, Ready, the music of the day played to its result, with its coin
		// note, and nothing logged as an exception or an error; the day's score kept by the server.
		[Fact]
		public void ASuperstarPlayOfTheMusicOfTheDayScoresTheDay()
		{
			GameServer.Server server = ServerFixture.StartServer();
			server.State.CoinAppear = 1;	// the coin note, not left to chance
			var logged = new List<string>();
			Application.LogCallback log = Collect(logged);
			try
			{
				Players.ToLobby(server, "Star");
				Application.logMessageReceived += log;
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				Players.Type("call ButtonToggle OnClick False", () => GameControl.LeagueMode == GameControl.LEAGUE_TYPE.Superstar);
				Players.Type("call LobbyView OnReady btnReady", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.SelectMusicStar);
				Players.Settle(SceneControl.SCENE_TYPE.SelectMusicStar, (int)SelectMusicScene.STATE.WaitDone);
				// Start rather than StartSong: the superstar list plays the music of the day, so
				// no cell or difficulty is chosen.
				Start();
				Assert.Contains(Enumerable.Range(0, IngameView.Instance.Notes.Count), i => IngameView.Instance.Notes[i].SpecialType == 4);
				PlayedToTheResult();
				Assert.Empty(logged);
				GameServer.Member me = server.State.Members[Client.userObjectID.Value];
				Assert.True(me.StarLeague);
				// The server's day total has to equal this one play's score.
				Assert.Equal(GameControl.ResultsInstance.TotalScore, GameServer.StarLeague.Total(me));
				Assert.True(0 < GameServer.StarLeague.Total(me));
			}
			finally
			{
				Application.logMessageReceived -= log;
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		[Fact]
		public void ATapIsJudgedByHowFarItFallsFromItsNote()
		{
			// No server is involved here; the scene prefab is loaded only for its judgement
			// arithmetic.
			StartTests.SetPaths();
			IngameView view = Resources.Load<IngameView>("IngameScene");
			const float note = 2f;
			// With the note at 2 s, a tap at 2 s itself is Perfect.
			Assert.Equal(Note.JUDGEMENT.Perfect, view.CheckJudgementByTiming(view.GetRate(note, note)));
			// A tap late by 0.4 of the rear window is still Perfect.
			Assert.Equal(Note.JUDGEMENT.Perfect, view.CheckJudgementByTiming(view.GetRate(note + IngameView.SEC_JUDGEMENT_REAR * 0.4f, note)));
			// A tap early by 0.75 of the front window falls to Good.
			Assert.Equal(Note.JUDGEMENT.Good, view.CheckJudgementByTiming(view.GetRate(note - IngameView.SEC_JUDGEMENT_FRONT * 0.75f, note)));
			// A tap late by 1.1 of the rear window is outside it and gets no judgement.
			Assert.Equal(Note.JUDGEMENT.None, view.CheckJudgementByTiming(view.GetRate(note + IngameView.SEC_JUDGEMENT_REAR * 1.1f, note)));
		}

		// From the music list, its song at `index` on Easy: the song's touch, then its start.
		static short StartSong(int index)
		{
			Players.Settle(SceneControl.SCENE_TYPE.SelectMusic, (int)SelectMusicScene.STATE.WaitDone);
			Players.Type("click SelectMusicSlotCellView@" + index);
			// The display list's index has to match the cell's, since the click on cell `index`
			// must have selected this code.
			short music = SelectMusicControl.DisplayList[index].Music.Code;
			Assert.Equal(music, GameControl.SelectedMusicCode);
			Players.Type("click SelectMusicView difficultView[0]");	// the toggle's touch, then the handler the prefab wires it to
			Players.Type("call SelectMusicView OnValueChanged difficultView[0]");
			Start();
			return music;
		}

		// The music list's start, its download confirmed (not when downloaded before), until the play has its notes.
		static void Start()
		{
			// && binds tighter than ||, so this waits for either a download gauge with its Ok
			// shown, or straight loading when the song was downloaded before.
			Players.Type("call SelectMusicView OnStart", () => Popup.Focused is GaugePopup && Popup.Focused.BtnOkVisible || SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading);
			if (Popup.Focused is GaugePopup) Players.Type("call GaugePopup OnClick btnOk", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading);
			// The wait is for notes to exist, since PlayTheNotes over an empty list would pass
			// without playing.
			Assert.True(PlayerLoop.RunUntil(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame && IngameView.Instance != null && IngameView.Instance.Notes.Count > 0, 60));
		}

		static IngameAutoSync SyncScreen()
		{
			IngameAutoSync[] found = UnityEngine.Object.FindObjectsOfType<IngameAutoSync>();
			// FindObjectsOfType returns only active objects, so this is null until the sync screen
			// is up.
			return found.Length > 0 ? found[0] : null;
		}
	}
}
