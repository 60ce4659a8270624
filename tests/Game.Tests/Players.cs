using System;
using System.Linq;
using Xunit;
using UnityEngine;
using com.quaretra.project.app.control;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.client;
using com.quaretra.project.client.command;
using com.quaretra.project.client.model.account;
using com.quaretra.project.client.model.type;

namespace Game.Tests
{
	/// <summary>Players of the tests, brought where a job starts as a person would: typed lines to the host.</summary>
	public static class Players
	{
		// One of the host's typed lines (README "Start the game"), then frames until `done`.
		public static void Type(string line, Func<bool> done = null)
		{
			// A null `done` holds at once; the assert message names the line whose wait timed out.
			Program.Handle(line);
			Assert.True(PlayerLoop.RunUntil(done ?? (() => true), 30), "after: " + line);
		}

		public static bool Shows<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectsOfType<T>().Length > 0;
		}

		// The title screen of a fresh device (no saved account) from Startup, past the language and the terms.
		public static void FreshTitle()
		{
			// With every saved preference gone there is no saved account, so the title offers a
			// new game.
			PlayerPrefs.DeleteAll();
			StartTests.Boot();
			ChooseEnglishAndAgree(() => TitleEvent(com.quaretra.project.app.view.scene.TitleView.EVENT.NewGame));
		}

		// A new player: the program from Startup through the title screen, as the README's lines, to the tutorial.
		public static void NewPlayer(string nickname)
		{
			FreshTitle();
			Type("call TitleView OnNewGame", () => Shows<com.quaretra.project.app.view.Popup>());
			Type("call Popup OnClick btnOk", Shows<com.quaretra.project.app.view.popup.InputPopup>);
			Type("type InputPopup input[0] " + nickname);
			Type("call InputPopup OnClick btnOk");
			Type("call Popup OnClick btnOk", () => LoginControl.IsLogined);
		}

		// A player who has been through the tutorial, saved where the title screen logs in from: the program from
		// Startup, through the title screen's automatic login, to the Lobby.
		public static Player ToLobby(GameServer.Server server, string nickname)
		{
			StartTests.SetPaths();
			StartTests.Reset();
			// The client talks to this fixture server.
			Client.endpoint = server.BaseUrl + "api";
			Authentication auth = null;
			// Authentication, account and login are made directly against the server, before the
			// program boots, so the title finds a saved player.
			Account.createAuthentication((handle, a) => auth = a);
			Assert.True(PlayerLoop.RunUntil(() => auth != null));
			bool done = false;
			Account.createAccount(handle => done = true, auth.provider, auth.userID, auth.localPassword, nickname, (short)Language.enUS, Channel.ANDROID);
			Assert.True(PlayerLoop.RunUntil(() => done));
			long? authObjectID = null;
			Account.login((handle, p, id) => authObjectID = id, auth.provider, auth.userID, auth.localPassword, Channel.ANDROID, true);
			Assert.True(PlayerLoop.RunUntil(() => authObjectID != null));
			// Both tutorial steps are completed on the server, so the title's login goes to the
			// Lobby rather than into the tutorial.
			foreach (TutorialStep step in new[] { TutorialStep.AUTOSYNC_PLAY, TutorialStep.PROFILE_SETTING })
			{
				done = false;
				com.quaretra.project.client.command.Game.tutorialStepComplete((handle, list) => done = true, (short)step);
				Assert.True(PlayerLoop.RunUntil(() => done));
			}
			LoginControl.SetupAccount(auth.provider, auth.userID, auth.localPassword);
			LoginControl.AuthObjectId = authObjectID.Value;
			// Saved before Boot, so the booted program reads this account.
			PlayerPrefs.Save();

			StartTests.Boot();
			ChooseEnglishAndAgree(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby);
			Assert.True(PlayerLoop.RunUntil(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby, 60));
			return com.quaretra.project.app.control.contents.UserControl.Me;
		}

		static bool TitleEvent(com.quaretra.project.app.view.scene.TitleView.EVENT evt)
		{
			var title = UnityEngine.Object.FindObjectsOfType<com.quaretra.project.app.view.scene.TitleView>().FirstOrDefault();
			// There is no TitleView while a scene loads; false then, not an error.
			return title != null && title.FindEvent(evt) != null;
		}

		// The language (asked when the player has none yet), then the two terms (asked once a run), until `past`.
		static void ChooseEnglishAndAgree(Func<bool> past)
		{
			Func<bool> terms = () => TitleEvent(com.quaretra.project.app.view.scene.TitleView.EVENT.AgreeTerms);
			// Whichever comes first: the language popup, the terms, or already past them.
			Assert.True(PlayerLoop.RunUntil(() => Shows<com.quaretra.project.app.view.popup.LanguagePopup>() || terms() || past(), 60));
			if (Shows<com.quaretra.project.app.view.popup.LanguagePopup>())
			{
				Type("call LanguagePopup OnSelect english.button");
				Type("call LanguagePopup OnClick btnOk", () => terms() || past());
			}
			// At most two rounds, one per term, stopping once the terms are gone or `past` holds.
			for (int i = 0; i < 2 && terms() && !past(); ++i)
			{
				Type("call TitleView OnCheck");
				Type("call TitleView OnAgree");
			}
			Assert.True(PlayerLoop.RunUntil(past, 60));
		}

		// The scene is at `state` with no popup over it; the popups met on the way (attendance, notices, first-time
		// help, offers) are answered with their Ok button, as a person would.
		public static void Settle(SceneControl.SCENE_TYPE scene, int state)
		{
			// IsShown as well, so the view's showing has ended before the next typed line.
			AnswerUntil(() => SceneControl.SceneId == scene && SceneControl.SceneInstance != null
				&& SceneControl.SceneInstance.State == state && Popup.OpenCount == 0 && SceneControl.SceneInstance.SceneViewComponent.IsShown,
				"settled in " + scene + " " + state);
		}

		// The popups met on the way answered with their Ok button, as a person would, until `done` (a popup `done` waits
		// for is left open).
		public static void AnswerUntil(Func<bool> done, string what)
		{
			bool checkedIn = false;
			// At most 20 popups are answered, each awaited for up to 10 s.
			for (int i = 0; i < 20 && !done(); ++i)
			{
				PlayerLoop.RunUntil(() => Popup.OpenCount > 0 || done(), 10);
				Popup shown = Popup.Focused;
				// Nothing is answered when no popup is on top or `done` already holds; the round
				// still counts.
				if (shown == null || done()) continue;
				// the attendance calendar: the first Ok checks today in, the Ok after the check closes it
				AttendancePopup attendance = shown as AttendancePopup;
				// On a second Ok, the calendar's check has to have played, or the Ok would not
				// close it.
				if (attendance != null && checkedIn) PlayerLoop.RunUntil(() => attendance.isReceive, 10);
				checkedIn |= attendance != null;
				PlayerLoop.RunUntil(() => shown.BtnOkEnable, 10);	// a card book grade-up shows each group in turn, its Ok held while it plays
				if (shown is CardGetPopup) OpenPack();
				else Type("call " + shown.GetType().Name + " OnClick btnOk");
				// The wait ends when this popup is no longer on top or its Ok is held again, for a
				// grade-up moving to its next group.
				PlayerLoop.RunUntil(() => Popup.Focused != shown || !shown.BtnOkEnable, 5);
			}
			Assert.True(done(), what);
		}

		// The card pack on top as a person opens it: a touch on the pack, then on the cards shown (Next) until the last ones'
		// Ok closes it (a touch before the cards have all appeared does nothing).
		public static void OpenPack()
		{
			Popup pack = Popup.Focused;
			// Up to 60 touches 0.3 s apart, about 18 s, before the pack counts as stuck.
			for (int i = 0; i < 60 && Popup.Focused == pack; ++i)
			{
				Type("call CardGetPopup OnAppearClick gameObject");
				PlayerLoop.RunUntil(() => Popup.Focused != pack, 0.3f);
			}
			Assert.True(Popup.Focused != pack, "the pack stayed open");
		}
	}
}
