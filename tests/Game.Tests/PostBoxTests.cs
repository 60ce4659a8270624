using System;
using System.Linq;
using Xunit;
using UnityEngine;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.scene;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.client.model.type;

namespace Game.Tests
{
	/// <summary>The post box, the daily attendance and the headphone recharge, reached from the Lobby.</summary>
	[Collection("engine")]
	public class PostBoxTests
	{
		static LobbyScene.STATE LobbyState()
		{
			// The scene's state is an int; it is read as the Lobby's enum.
			return (LobbyScene.STATE)((LobbyScene)SceneControl.SceneInstance).State;
		}

		static GameServer.Member Member(GameServer.Server server, string nickname)
		{
			// First throws when no member has the nickname; each test uses its own.
			return server.State.Members.Values.First(m => m.Player.nickname == nickname);
		}

		// Today's attendance reward, shown at the Lobby's start to a player who has not taken it.
		static void TakeAttendance()
		{
			Assert.True(PlayerLoop.RunUntil(Players.Shows<AttendancePopup>, 30));
			// Once something other than the calendar is on top, the reward popups of the take are
			// showing.
			Players.Type("call AttendancePopup OnClick btnOk", () => Popup.Focused != null && !(Popup.Focused is AttendancePopup));
			CloseRewardsOver<AttendancePopup>();
			// the check plays on today's day, then the button closes the calendar
			Assert.True(PlayerLoop.RunUntil(() => ((AttendancePopup)Popup.Focused).isReceive, 30));
			Players.Type("call AttendancePopup OnClick btnOk", () => !Players.Shows<AttendancePopup>());
		}

		// Closes the reward popups of a take (ProvideControl's), down to the popup T they were opened from.
		static void CloseRewardsOver<T>() where T : Popup
		{
			// At most 10 reward popups, each waited on until its Ok is enabled.
			for (int i = 0; i < 10 && (Popup.Focused is CardGetPopup || Popup.Focused is RewardPopup || Popup.Focused is CardBookGradeupPopup); i++)
			{
				Popup shown = Popup.Focused;	// a grade-up shows each new grade in turn, its Ok held while it plays
				Assert.True(PlayerLoop.RunUntil(() => shown.BtnOkEnable, 10));
				if (shown is CardGetPopup) Players.OpenPack();
				else Players.Type("call " + shown.GetType().Name + " OnClick btnOk", () => Popup.Focused != shown || shown is CardBookGradeupPopup);
			}
			// Both on top and present in the scene, within 30 s.
			Assert.True(PlayerLoop.RunUntil(() => Popup.Focused is T && Players.Shows<T>(), 30), "on top: " + Popup.Focused);
		}

		// The index in the post box's list (its cell's name) of the first message that matches, -1 if none.
		static int Listed(Func<MessageControl.Data, bool> match)
		{
			// The index is the one used in "MessageItem@" lines, as the cell's name.
			for (int i = 0; i < MessageControl.DisplayList.Count; ++i)
				if (match(MessageControl.DisplayList[i])) return i;
			return -1;
		}

		// A new player in the Lobby with today's attendance taken.
		static void ToLobbyView(GameServer.Server server, string nickname)
		{
			Players.ToLobby(server, nickname);
			TakeAttendance();
		}

		[Fact]
		public void TodaysAttendanceRewardIsTakenFromTheLobbyCalendar()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				Players.ToLobby(server, "Daily");
				Assert.True(PlayerLoop.RunUntil(Players.Shows<AttendancePopup>, 30));
				Assert.False(AttendanceSystemControl.IsTakeReward);

				TakeAttendance();
				// The day is taken as the UTC day of the month.
				int today = DateTime.UtcNow.Day;
				Assert.Contains(today, Member(server, "Daily").AttendanceDays);
				Assert.True(AttendanceSystemControl.IsTakeReward);
				// A first attendance gives a run of 1.
				Assert.Equal(1, AttendanceSystemControl.ConsecutiveCount);
				// The reward's cards have reached the client as the server holds them.
				Assert.Equal(Member(server, "Daily").Cards.Count, InventoryControl.CardMap.Count);
				// This relies on the Lobby's enum order: any state after Attendance means the
				// calendar is done.
				Assert.True(PlayerLoop.RunUntil(() => LobbyState() > LobbyScene.STATE.Attendance, 30));
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// The welcome message a new player gets, its card packs taken with the post box's "take all" from the Lobby.
		[Fact]
		public void TheWelcomeMessagesAttachmentIsTakenFromThePostBox()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ToLobbyView(server, "Mail");
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				int cards = InventoryControl.CardMap.Count;
				Players.Type("call LobbyView OnMessage btnMessage", Players.Shows<MessageListPopup>);
				// There has to be at least one message with an attachment, or "take all" has
				// nothing to take.
				Assert.Contains(MessageControl.Map.Values, m => m.IsReceipt);
				Players.Type("call MessageListPopup OnClickedAllReceipt btnOk", () => !(Popup.Focused is MessageListPopup));
				CloseRewardsOver<MessageListPopup>();
				Assert.True(PlayerLoop.RunUntil(() => !MessageControl.Map.Values.Any(m => m.IsReceipt && m.ProvideItem != ItemCategory.SELECT_CARD), 10));	// the list reloaded (a select card is chosen, not taken with all)
				Assert.True(cards < InventoryControl.CardMap.Count);
				Assert.Equal(Member(server, "Mail").Cards.Count, InventoryControl.CardMap.Count);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// The notice beside the welcome message (no attachment) deleted with its delete button; a select-card message taken
		// for a card of the first group: the group, the card and its detail chosen, then the card shown.
		[Fact]
		public void TheNoticeIsDeletedAndTheSelectCardIsTakenForTheChosenCard()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ToLobbyView(server, "Post");
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				GameServer.Member me = Member(server, "Post");
				Players.Type("call LobbyView OnMessage btnMessage", Players.Shows<MessageListPopup>);
				// The wait is until no message without an attachment is listed.
				Players.Type("call MessageItem@" + Listed(m => !m.IsReceipt) + " OnClickedDelete", () => Listed(m => !m.IsReceipt) < 0);
				// On the server, the notice is the message with no provideItem.
				Assert.DoesNotContain(me.Messages, m => m.provideItem == null);

				int cards = me.Cards.Count;
				// A select-card message opens the group choice instead of giving a card at once.
				Players.Type("call MessageItem@" + Listed(m => m.ProvideItem == ItemCategory.SELECT_CARD) + " OnClickedReceipt", Players.Shows<ChangeGroupPopup>);
				Players.Type("call ChangeGroupPopup OnClickItem items[0]", Players.Shows<SelectCardPopup>);
				Players.Type("call SelectCardPopup OnClickItem items[0]", Players.Shows<SelectCardDetailPopup>);
				Players.Type("call SelectCardDetailPopup OnClick btnOk", Players.Shows<CardGetPopup>);
				CloseRewardsOver<MessageListPopup>();
				Assert.DoesNotContain(me.Messages, m => m.provideItem == GameServer.Provide.SELECT_CARD);
				// Exactly one card is added by the select card.
				Assert.Equal(cards + 1, me.Cards.Count);
				Assert.Equal(me.Cards.Count, InventoryControl.CardMap.Count);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// A player back after more than a week away: the comeback calendar at the Lobby's start, today's reward taken; a
		// second start that day settles in the Lobby.
		[Fact]
		public void APlayerBackAfterAWeekAwayTakesTheComebackReward()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ToLobbyView(server, "Back");
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				// 8L keeps the product a long: eight days are 691,200,000 ms.
				GameServer.State.Offset += 8L * 24 * 60 * 60 * 1000;	// back eight days later
				StartTests.Boot();
				Players.AnswerUntil(Players.Shows<ComebackAttendancePopup>, "ComebackAttendancePopup");	// the notices before it answered
				int rhythmPoint = UserControl.RhythmPoint, cards = InventoryControl.CardMap.Count;
				// Single requires exactly one calendar item marked as today.
				var today = UnityEngine.Object.FindObjectsOfType<ComebackItemView>().Single(v => v.GetParam().mask == ComebackItemView.MASK.Today);
				Players.Type("call ComebackItemView@" + today.name + " OnReceipt gameObject");
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				// Index 0 is the first comeback day.
				Assert.True(Member(server, "Back").ComebackTaken[0]);
				Assert.Equal(rhythmPoint + 100, UserControl.RhythmPoint);	// ComebackAttendanceData's day 1: 100 rhythm points
				Assert.Equal(cards, InventoryControl.CardMap.Count);
				GameServer.Player p = Member(server, "Back").Player;
				// After the take, the free and paid sums on the server match the client's totals.
				Assert.Equal(p.freeDiamond + p.diamond, UserControl.Diamond);
				Assert.Equal(p.freeRhythmPoint + p.rhythmPoint, UserControl.RhythmPoint);

				// a second start the same day, today's reward taken: the Lobby settles (an empty calendar left it stuck)
				StartTests.Boot();
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// The comeback calendar closed with its Ok, today's reward left: the Lobby goes on to its idle state.
		[Fact]
		public void TheComebackCalendarsOkMovesTheLobbyOn()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ToLobbyView(server, "Later");
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				// Here the last login moves back instead of the clock, so today stays today while
				// eight days pass since the last visit.
				Member(server, "Later").Player.lastLogin -= 8L * 24 * 60 * 60 * 1000;
				StartTests.Boot();
				Players.AnswerUntil(Players.Shows<ComebackAttendancePopup>, "ComebackAttendancePopup");
				Players.Type("call ComebackAttendancePopup OnClick btnOk", () => !Players.Shows<ComebackAttendancePopup>());
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// A rival who overtook the player gave a headphone (kept by the server): taken at the Lobby's next start.
		[Fact]
		public void AHeadphoneARivalGaveIsTakenAtTheLobby()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ToLobbyView(server, "Given");
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				// The rival is the first ranking entry that is not the player, which needs at
				// least two entries.
				long rival = LeagueControl.RankingList[0].IsMe ? LeagueControl.RankingList[1].User.ObjectID : LeagueControl.RankingList[0].User.ObjectID;
				Member(server, "Given").LeagueGifts.Add(new Newtonsoft.Json.Linq.JObject { ["senderID"] = rival, ["quantity"] = 1, ["provideItem"] = GameServer.Provide.FREE_HEADPHONE });
				GameServer.Player p = Member(server, "Given").Player;
				int headphone = p.freeHeadphone + p.headphone;
				StartTests.Boot();
				Players.AnswerUntil(Players.Shows<TakeHeadphonePopup>, "TakeHeadphonePopup");	// the notices before it answered
				Players.Type("call TakeHeadphonePopup OnClick btnOk", () => !Players.Shows<TakeHeadphonePopup>());
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				Assert.Equal(headphone + 1, p.freeHeadphone + p.headphone);
				Assert.Equal(p.freeHeadphone + p.headphone, UserControl.Headphone);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		[Fact]
		public void UsedHeadphonesRechargeOneARechargePeriod()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ToLobbyView(server, "Phones");
				// A new player starts with the rechargeable maximum.
				Assert.Equal(UserControl.MaxRechagableHeadphone, UserControl.Headphone);
				UserControl.UseHeadphone(2);
				Assert.Equal(UserControl.MaxRechagableHeadphone - 2, UserControl.Headphone);

				// one period and a half went by since the first was used
				UserControl.LastHeadphoneChargeMs -= UserControl.HeadphoneChargeTermMs * 3 / 2;
				Assert.True(PlayerLoop.RunUntil(() => UserControl.Headphone == UserControl.MaxRechagableHeadphone - 1, 5));
				// 0.1 s more of frames, to show that a second headphone does not come early.
				PlayerLoop.RunUntil(() => false, 0.1f);
				Assert.Equal(UserControl.MaxRechagableHeadphone - 1, UserControl.Headphone);
				// Half a period remains, less up to 2 s that passed while the frames ran.
				Assert.InRange(UserControl.HeadphoneRemainingTimeMs, UserControl.HeadphoneChargeTermMs / 2 - 2000, UserControl.HeadphoneChargeTermMs / 2);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		[Fact]
		public void TheRechargeStopsAtTheMaximumAndKeepsPaidHeadphones()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ToLobbyView(server, "Full");
				UserControl.FreeHeadphone = 0;
				UserControl.PaidHeadphone = 2;
				// Ten periods back is far more than needed to fill up, so the recharge has to stop
				// at the maximum.
				UserControl.LastHeadphoneChargeMs = TimeControl.CurrentTimeMs - UserControl.HeadphoneChargeTermMs * 10;
				Assert.True(PlayerLoop.RunUntil(() => UserControl.Headphone != 2, 5));
				Assert.Equal(UserControl.MaxRechagableHeadphone, UserControl.Headphone);
				// Paid headphones are left as they were by the recharge.
				Assert.Equal(2, UserControl.PaidHeadphone);
				// The charge time is set to now once full, within 2 s.
				Assert.InRange(TimeControl.CurrentTimeMs - UserControl.LastHeadphoneChargeMs, 0, 2000);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}
	}
}
