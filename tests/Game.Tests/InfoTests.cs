/*
 * Drives the Lobby's info popup through Players text commands, as a player would, and checks both
 * the client's controls and the server's stored state. Run starts a test server, brings a new
 * player to an idle Lobby, opens the info popup and hands the server to the test's job. Its
 * finally block resets the player loop and stops the server even when an assertion throws. The
 * helpers wait on popups by type or focus and read private fields by reflection. SignUp turns the
 * guest into an e-mail account and is the first step of every account test.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using UnityEngine;
using UnityEngine.UI;
using com.quaretra.project.app;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.client.model.type;

namespace Game.Tests
{
	/// <summary>The player's info and account jobs, reached from the TopView's "my info" in the Lobby.</summary>
	[Collection("engine")]
	public class InfoTests
	{
		// The newest open popup of exactly that type (a notice is a plain Popup).
		static T Top<T>() where T : Popup
		{
			// FindObjectsOfType also returns subclasses, so the exact-type filter keeps
			// Top<Popup>() from returning, say, an InfoPopup. The result is null when none is
			// open.
			return UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(p => p.GetType() == typeof(T));
		}

		// A notice (a plain Popup) on top.
		static bool Notice()
		{
			// Subclasses such as SignUpPopup fail the exact type check, so only a plain notice
			// counts.
			return Popup.Focused != null && Popup.Focused.GetType() == typeof(Popup);
		}

		// The info popup back on top (it stays active while hidden under the popups it opens).
		static bool InfoOnTop()
		{
			return Popup.Focused is InfoPopup;
		}

		static string Message(Popup popup)
		{
			// The field is looked up on Popup itself, so this works for any popup subclass.
			var field = typeof(Popup).GetField("paramBuffer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			// message is the text the notice shows, compared against localized strings in the
			// tests.
			return ((Popup.Params)field.GetValue(popup)).message;
		}

		// A toggle of a list, touched, then the view's handler the prefab wires it to.
		static void Touch(string view, string toggle, string handler)
		{
			Players.Type("click " + view + " " + toggle);
			Players.Type("call " + view + " " + handler + " " + toggle);
			// The condition never holds, so this only runs the loop up to its 0.1 limit and lets
			// the toggle's change settle. The false result is ignored.
			PlayerLoop.RunUntil(() => false, 0.1f);
		}

		static T Find<T>() where T : UnityEngine.Object
		{
			// Unlike Top, this throws when no object of the type exists.
			return UnityEngine.Object.FindObjectsOfType<T>().Last();
		}

		static bool LobbyIdle()
		{
			var lobby = SceneControl.SceneInstance as com.quaretra.project.app.scene.LobbyScene;
			// The Lobby counts as idle at STATE.Wait or later, with no Popup shown and the TopView
			// visible.
			return lobby != null && lobby.State >= (int)com.quaretra.project.app.scene.LobbyScene.STATE.Wait && !Players.Shows<Popup>() && Players.Shows<TopView>();
		}

		static void Run(string nickname, Action<GameServer.Server> job)
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				Players.ToLobby(server, nickname);
				Players.AnswerUntil(LobbyIdle, "the Lobby waits");	// its start's popups (attendance and its rewards, notices, help)
				// Every job starts with the info popup open.
				Players.Type("call TopView OnInfo profile", Players.Shows<InfoPopup>);
				job(server);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		static GameServer.Auth AuthOf(GameServer.Server server)
		{
			// Single also fails the test if the server holds no auth, or more than one, for the
			// player. This is how sign-up and e-mail change are checked to update the existing
			// auth.
			return server.State.Auths.Single(a => a.userObjectID == UserControl.ObjectID);
		}

		// Info > sign up: the gift step, the e-mail and password, the confirmation, then the reward popups.
		static void SignUp(string email, string password)
		{
			Players.Type("call InfoAccountView OnSignup", Players.Shows<SignUpPopup>);
			// This first Ok passes the gift step before the inputs appear.
			Players.Type("call SignUpPopup OnClick btnOk");
			Players.Type("type SignUpPopup input[0] " + email);
			Players.Type("type SignUpPopup input[1] " + password);
			// The third input repeats the password as its confirmation.
			Players.Type("type SignUpPopup input[2] " + password);
			Players.Type("call SignUpPopup OnNext btnNext");
			Players.Type("call SignUpPopup OnClick btnOk", Notice);
			// The number of reward popups is not fixed, so plain popups are confirmed one at a
			// time, at most 10. Each wait ends when the info popup is back on top or another
			// non-sign-up popup is focused.
			for (int i = 0; i < 10 && !InfoOnTop(); ++i)
				Players.Type("call Popup OnClick btnOk", () => InfoOnTop() || Players.Shows<Popup>() && !(Popup.Focused is SignUpPopup));
			Assert.True(InfoOnTop());
		}

		// Another player, who took that nickname.
		static void CreateOtherAccount(string nickname)
		{
			com.quaretra.project.client.model.account.Authentication auth = null;
			// The other player is made directly with the command layer, with no UI.
			com.quaretra.project.client.command.Account.createAuthentication((handle, a) => auth = a);
			Assert.True(PlayerLoop.RunUntil(() => auth != null));
			bool done = false;
			// done turns true whatever the outcome, so the refusal asserted later is what shows
			// the nickname was really taken.
			com.quaretra.project.client.command.Account.createAccount(handle => done = true, auth.provider, auth.userID, auth.localPassword, nickname, (short)Language.enUS, Channel.ANDROID);
			Assert.True(PlayerLoop.RunUntil(() => done));
		}

		[Fact]
		public void ChangeNicknameCostsDiamonds()
		{
			Run("Info", server =>
			{
				int diamond = UserControl.Diamond;
				Players.Type("call InfoBasicView OnEdit", Players.Shows<EditPopup>);
				Players.Type("call EditPopup OnNicknameClick", Players.Shows<InputPopup>);
				Players.Type("type InputPopup input[0] Renamed");
				Players.Type("call InputPopup OnClick btnOk", Notice);
				Players.Type("call Popup OnClick btnOk", () => UserControl.Nickname == "Renamed");
				// The cost is the one UserControl reports, checked on the client's diamond count.
				Assert.Equal(diamond - UserControl.NicknameChangeDiamondCost, UserControl.Diamond);
				Assert.Equal("Renamed", server.State.Members[UserControl.ObjectID].Player.nickname);
			});
		}

		[Fact]
		public void TakenNicknameIsRefusedAndThePopupSaysSo()
		{
			Run("Info", server =>
			{
				Players.Type("call InfoBasicView OnEdit", Players.Shows<EditPopup>);
				Players.Type("call EditPopup OnNicknameClick", Players.Shows<InputPopup>);
				CreateOtherAccount("Taken");
				Players.Type("type InputPopup input[0] Taken");
				Players.Type("call InputPopup OnClick btnOk", Notice);
				// The text must not be empty, so the next equality compares real text.
				Assert.False(string.IsNullOrEmpty(LocaleControl.GetString(StringTable.ID.Popup_notice_content_message_duplicated_2)));
				// The notice reads the refused nickname, a space, then the localized duplicate
				// message.
				Assert.Equal("Taken " + LocaleControl.GetString(StringTable.ID.Popup_notice_content_message_duplicated_2), Message(Top<Popup>()));
				Assert.Equal("Info", UserControl.Nickname);
			});
		}

		[Fact]
		public void ChangeProfileImage()
		{
			Run("Info", server =>
			{
				Players.Type("call InfoBasicView OnEdit", Players.Shows<EditPopup>);
				Players.Type("call EditPopup OnProfileClick", Players.Shows<ChangeProfilePopup>);
				ChangeProfilePopup pop = Find<ChangeProfilePopup>();
				// At least two items must exist for items[1] to be touched.
				Assert.True(Field<ChangeProfilePopup.Params>(pop, "paramBuffer").itemCount > 1);
				Touch("ChangeProfilePopup", "items[1]", "OnValueChanged");	// the second face
				Players.Type("call ChangeProfilePopup OnClick btnOk", Players.Shows<EditPopup>);
				// The test expects the popup's items in the order of ArtistControl.Map's
				// profile-image artists.
				var artists = ArtistControl.Map.Values.Where(a => a.IsProfileImage).ToList();
				Assert.Equal(artists[1].Code, UserControl.ProfileCode);
				Assert.Equal((int)artists[1].Code, server.State.Members[UserControl.ObjectID].Player.profileCode);
			});
		}

		[Fact]
		public void GuestSignsUpAsAnEmailAccount()
		{
			Run("Info", server =>
			{
				int diamond = UserControl.Diamond;
				SignUp("info@example.com", "secret12");
				Assert.True(LoginControl.IsRegularMember);
				Assert.Equal("info@example.com", LoginControl.AccountCode);
				Assert.Equal(GameServer.Account.LOCAL, AuthOf(server).provider);
				// Signing up is expected to grant diamonds.
				Assert.True(UserControl.Diamond > diamond);
			});
		}

		[Fact]
		public void SignedUpPlayerChangesTheEmail()
		{
			Run("Info", server =>
			{
				SignUp("info@example.com", "secret12");
				Players.Type("call InfoAccountView OnChangeEmail", Players.Shows<ChangeEmailPopup>);
				Players.Type("type ChangeEmailPopup input[0] other@example.com");
				Players.Type("type ChangeEmailPopup input[1] secret12");
				Players.Type("call ChangeEmailPopup OnClick btnOk", Notice);
				Players.Type("call Popup OnClick btnOk", InfoOnTop);
				// The server's single auth for the player now holds the new address as its userID.
				Assert.Equal("other@example.com", AuthOf(server).userID);
				Assert.Equal("other@example.com", LoginControl.AccountCode);
			});
		}

		[Fact]
		public void SignedUpPlayerChangesThePassword()
		{
			Run("Info", server =>
			{
				SignUp("info@example.com", "secret12");
				Players.Type("call InfoAccountView OnChangePassword", Players.Shows<ChangePasswordPopup>);
				Players.Type("type ChangePasswordPopup input[0] secret12");
				Players.Type("type ChangePasswordPopup input[1] newpass34");
				Players.Type("type ChangePasswordPopup input[2] newpass34");
				Players.Type("call ChangePasswordPopup OnClick btnOk", Notice);
				Players.Type("call Popup OnClick btnOk", InfoOnTop);
				// The server stores the password as given, so it is compared as plain text.
				Assert.Equal("newpass34", AuthOf(server).password);
			});
		}

		// The e-mail account on another device: the title's login, a wrong password refused, then the right one to the Lobby.
		[Fact]
		public void SignedUpPlayerLogsInFromTheTitleOfAnotherDevice()
		{
			Run("Roamer", server =>
			{
				SignUp("roamer@example.com", "secret12");
				long objectID = UserControl.ObjectID;
				Players.FreshTitle();
				Players.Type("call TitleView OnLogin", Players.Shows<LoginPopup>);
				Players.Type("type LoginPopup input[0] roamer@example.com");
				Players.Type("type LoginPopup input[1] wrong123");
				Players.Type("call LoginPopup OnClick btnOk", Notice);
				Assert.False(string.IsNullOrEmpty(LocaleControl.GetString(LocaleCodes.FAILED_LOGIN_POP_MSG)));
				// The wrong password must bring the localized failed-login message.
				Assert.Equal(LocaleControl.GetString(LocaleCodes.FAILED_LOGIN_POP_MSG), Message(Top<Popup>()));	// the password is wrong
				// The Ok closes the notice, and the wait holds until the login popup is active
				// again for the second try.
				Players.Type("call Popup OnClick btnOk", () => Top<LoginPopup>() != null && Top<LoginPopup>().gameObject.activeSelf);
				Players.Type("type LoginPopup input[1] secret12");
				Players.Type("call LoginPopup OnClick btnOk", Notice);
				Players.Type("call Popup OnClick btnOk", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby);
				// The same objectID shows the login reached the account made as a guest.
				Assert.Equal(objectID, UserControl.ObjectID);
				Assert.True(LoginControl.IsRegularMember);
			});
		}

		[Fact]
		public void GuestLeavesAndTheAccountIsDeleted()
		{
			Run("Leaver", server =>
			{
				long id = UserControl.ObjectID;
				Players.Type("call InfoAccountView OnLeaveGuest", Players.Shows<InputPopup>);
				// Leaving is confirmed by typing the player's own nickname.
				Players.Type("type InputPopup input[0] Leaver");
				Players.Type("call InputPopup OnClick btnOk", Notice);
				Players.Type("call Popup OnClick btnOk", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.Title);
				// The member must be gone from the server, and the client logged out.
				Assert.False(server.State.Members.ContainsKey(id));
				Assert.False(LoginControl.IsLogined);
			});
		}

		[Fact]
		public void ClearDataDeletesOldCachedMusic()
		{
			Run("Info", server =>
			{
				Directory.CreateDirectory(AssetControl.PATH_FOLDER_SOUND);
				for (int i = 0; i < 70; ++i)
				{
					string file = Path.Combine(AssetControl.PATH_FOLDER_SOUND, "old" + i + ".a.bytes");
					File.WriteAllBytes(file, new byte[100]);
					// Access times run from 100 days ago (i = 0) to 31 days ago (i = 69), so every
					// file is at least a month old.
					File.SetLastAccessTime(file, DateTime.Now.AddDays(-100 + i));
				}
				int before = Directory.GetFiles(AssetControl.PATH_FOLDER_SOUND).Length;
				Players.Type("call InfoAccountView OnClearData", Players.Shows<ClearDataPopup>);
				Players.Type("call ClearDataPopup OnClick btnOk", Notice);
				// Exactly twice the sum of SystemControl's BaseSoundFile and SaveSoundFile must
				// remain in the folder.
				Assert.Equal((SystemControl.BaseSoundFile + SystemControl.SaveSoundFile) * 2, Directory.GetFiles(AssetControl.PATH_FOLDER_SOUND).Length);
				Assert.True(before > Directory.GetFiles(AssetControl.PATH_FOLDER_SOUND).Length);
			});
		}

		[Fact]
		public void LanguageChangeReopensTheScene()
		{
			Run("Info", server =>
			{
				Players.Type("call InfoOptionView OnLanguage", Players.Shows<LanguagePopup>);
				// The target is whichever of Korean and English is not current, so the change
				// always differs.
				Language other = LocaleControl.LanguageCode == (short)Language.koKR ? Language.enUS : Language.koKR;
				Players.Type("call LanguagePopup OnSelect " + (other == Language.koKR ? "korean" : "english") + ".button");
				// The wait ends only when the info popup is gone and the Lobby shows its TopView
				// again, which means the scene was reopened.
				Players.Type("call LanguagePopup OnClick btnOk", () => !Players.Shows<InfoPopup>() && SceneControl.SceneId == SceneControl.SCENE_TYPE.Lobby && Players.Shows<TopView>());
				Assert.Equal((short)other, LocaleControl.LanguageCode);
				// The language is checked both locally and on the server's player.
				Assert.Equal((short)other, server.State.Members[UserControl.ObjectID].Player.language);
			});
		}

		[Fact]
		public void OptionsAreKeptInThePlayerPrefs()
		{
			Run("Info", server =>
			{
				// Each Touch clicks the toggle and calls its handler. The asserts below expect
				// sound off and the second sync and quality entries.
				Touch("InfoSoundView", "bgmToggles[0]", "OnValueChangedBgm");
				Touch("InfoSoundView", "effectToggles[0]", "OnValueChangedEffect");
				Touch("InfoSyncView", "toggles[1]", "OnValueChanged");
				Touch("InfoOptionView", "toggles[1]", "OnValueChanged");
				// The options are written to disk before they are read back.
				PlayerPrefs.Save();
				Assert.False(LoginControl.IsPlayBgmSound);
				Assert.False(LoginControl.IsPlayEffectSound);
				Assert.Equal(1, Setting.NoteSync);
				Assert.Equal(0, Setting.Quality);
			});
		}

		[Fact]
		public void SupportOpensTheSupportPage()
		{
			Run("Info", server =>
			{
				string opened = null;
				// The handler captures the URL from a log line that starts with this 21-character
				// prefix.
				Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("Application.OpenURL: ")) opened = text.Substring(21); };
				Application.logMessageReceived += log;
				try
				{
					Players.Type("call InfoAccountView OnSupprt", () => opened != null);
				}
				finally
				{
					// Unsubscribing in finally keeps the log handler from outliving the test.
					Application.logMessageReceived -= log;
				}
				// The opened URL must be the one ExtraResourceControl holds for that id.
				Assert.Equal(ExtraResourceControl.Find(1101).Url, opened);
			});
		}

		static T Field<T>(object target, string name)
		{
			// Reads a non-public instance field as found on the target's runtime type. It throws
			// when the field is not found there.
			return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
		}
	}
}
