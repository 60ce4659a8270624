using System;
using System.Reflection;
using Xunit;
using UnityEngine;
using com.quaretra.project.app.control;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.ingame;
using com.quaretra.project.app.view.scene;

namespace Game.Tests
{
	/// <summary>The play: the tutorial's sync play from the title screen to the Lobby, and the judgement it rests on.</summary>
	[Collection("engine")]
	public class PlayTests
	{
		// The second of the 4-key lanes (channel 4, where the sync chart's notes fall) in screen pixels: NGUI (-100, -160).
		static readonly Vector2 Lane1 = new Vector2(960f - 100f * 1080f / 640f, 540f - 160f * 1080f / 640f);

		// One frame a touch on the lane: Began, then Ended, then none.
		static void Tap()
		{
			Input.SetTouches(new Touch { fingerId = 1, position = Lane1, phase = TouchPhase.Began });
			PlayerLoop.Step();
			Input.SetTouches(new Touch { fingerId = 1, position = Lane1, phase = TouchPhase.Ended });
			PlayerLoop.Step();
			Input.SetTouches();
		}

		// What a button's message does on the sync screen (NGUI sends it by name to the handler).
		static void Press(IngameAutoSync sync, string handler)
		{
			typeof(IngameAutoSync).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sync, new object[] { sync.gameObject });
		}

		// A tap on each note as it reaches the judgement line, by the sequencer's clock: each is judged Perfect or better.
		static void PlayTheNotes(IngameView ingame)
		{
			for (int i = 0; i < ingame.Notes.Count; ++i)
			{
				Note note = ingame.Notes[i];
				Assert.True(PlayerLoop.RunUntil(() => ingame.Sequencer.Sec >= note.SecCali, 10));
				Tap();
				Assert.True(Note.JUDGEMENT.Perfect <= note.Judge && note.Judge <= Note.JUDGEMENT.SuperPerfect, "note " + i + ": " + note.Judge);
			}
		}

		[Fact]
		public void NewPlayersTutorialSyncPlayEndsInTheLobby()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				// the title screen as the README's lines: English, the two terms, a new player named Tester
				Players.NewPlayer("Tester");
				// the tutorial's sync play: touch to start, a tap on each note
				Assert.True(PlayerLoop.RunUntil(() => SyncScreen() != null && SyncScreen().State == IngameAutoSync.STATE.Step1_CheckYourRhythmReady, 60));
				IngameAutoSync sync = SyncScreen();
				Press(sync, "OnTouchToStart");
				PlayTheNotes(IngameView.Instance);
				Assert.True(PlayerLoop.RunUntil(() => sync.State == IngameAutoSync.STATE.Step4_1_Nice || sync.State == IngameAutoSync.STATE.Step4_2_Bad, 20));
				Assert.Equal(IngameAutoSync.STATE.Step4_1_Nice, sync.State);

				// the found timing applied, the same again, then on
				Press(sync, "OnReplayAndSyncApply");
				PlayTheNotes(IngameView.Instance);
				Assert.True(PlayerLoop.RunUntil(() => sync.State == IngameAutoSync.STATE.Step8_Great, 20));
				Press(sync, "OnNext");
				Assert.True(PlayerLoop.RunUntil(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby, 60));
			}
			finally
			{
				Input.SetTouches();
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		[Fact]
		public void ATapIsJudgedByHowFarItFallsFromItsNote()
		{
			StartTests.SetPaths();
			IngameView view = Resources.Load<IngameView>("IngameScene");
			const float note = 2f;
			Assert.Equal(Note.JUDGEMENT.Perfect, view.CheckJudgementByTiming(view.GetRate(note, note)));
			Assert.Equal(Note.JUDGEMENT.Perfect, view.CheckJudgementByTiming(view.GetRate(note + IngameView.SEC_JUDGEMENT_REAR * 0.4f, note)));
			Assert.Equal(Note.JUDGEMENT.Good, view.CheckJudgementByTiming(view.GetRate(note - IngameView.SEC_JUDGEMENT_FRONT * 0.75f, note)));
			Assert.Equal(Note.JUDGEMENT.None, view.CheckJudgementByTiming(view.GetRate(note + IngameView.SEC_JUDGEMENT_REAR * 1.1f, note)));
		}

		static IngameAutoSync SyncScreen()
		{
			IngameAutoSync[] found = UnityEngine.Object.FindObjectsOfType<IngameAutoSync>();
			return found.Length > 0 ? found[0] : null;
		}
	}
}
