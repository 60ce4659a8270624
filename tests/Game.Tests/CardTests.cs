using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;
using UnityEngine;
using Ext.Unity3D.UI;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.scene;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.scene;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.client;

namespace Game.Tests
{
	/// <summary>The inventory and the cards, from the Lobby's buttons: the card list, equip, sell, intensify, theme exchange, card book.</summary>
	[Collection("engine")]
	public class CardTests
	{
		[Fact]
		public void TheInventoryShowsThePlayersCards()
		{
			InInventory("Cards", server =>
			{
				var serverCards = Me(server).Cards;
				Assert.True(30 <= serverCards.Count);
				// Compared as sorted IDs: the client's card map must hold exactly the server's
				// cards, in any order.
				Assert.Equal(serverCards.Select(c => c.objectID).OrderBy(id => id), InventoryControl.CardMap.Keys.OrderBy(id => id));
				Assert.True(Scene().CardView.Scroller.NumberOfCells > 0);
				// each made with a score of its grade and level's balance row
				foreach (var c in serverCards)
				{
					// The balance row is keyed by the card's code, and its score must lie within
					// that row's minScore..maxScore.
					var balance = server.State.Tables.Row("CardBalanceData", GameServer.CardInventory.Code(c));
					Assert.InRange((int)c.score, (int)balance["minScore"], (int)balance["maxScore"]);
					Assert.Equal(c.score, InventoryControl.CardMap[c.objectID].Score);
				}
			});
		}

		[Fact]
		public void SellingACardAddsItsSellPrice()
		{
			InInventory("Seller", server =>
			{
				// A card that isn't worn or a material and sells for more than zero, so the sale
				// must change the rhythm points.
				var card = InventoryControl.CardMap.Values.First(c => !c.IsEquip && !c.IsMaterialCard && 0 < c.SellPrice);
				int before = UserControl.RhythmPoint;
				TapCard(card);
				Players.Type("call InvenCardSelectView OnSell btnSell", Players.Shows<CardSellPopup>);
				// Done once the card has left the client's inventory and the scene is back at
				// Default.
				Players.Type("call CardSellPopup OnClick btnOk", () => InventoryControl.FindToCardItem(card.ObjectID) == null && State() == InventoryScene.STATE.Default);
				Assert.Equal(before + card.SellPrice, UserControl.RhythmPoint);
				// The client's rhythm points are the server's paid and free points together.
				Assert.Equal(before + card.SellPrice, Me(server).Player.rhythmPoint + Me(server).Player.freeRhythmPoint);
				Assert.DoesNotContain(Me(server).Cards, c => c.objectID == card.ObjectID);
			});
		}

		[Fact]
		public void EquippingACardWearsItOnTheServerAndChangeTakesItOff()
		{
			InInventory("Wearer", server =>
			{
				var card = InventoryControl.CardMap.Values.First(c => !c.IsEquip && !c.IsMaterialCard);
				TapCard(card);
				Players.Type("call InvenCardMainView OnChange", () => State() == InventoryScene.STATE.Equip);
				Players.Type("call InvenCardEquipView OnEquip", () => card.IsEquip);
				Assert.True(ServerCard(server, card.ObjectID).isEquip);
				// and off again: the equipped card's change button takes it off
				Assert.True(PlayerLoop.RunUntil(() => State() == InventoryScene.STATE.Main, 10));	// the worn card shown
				Players.Type("call InvenCardMainView OnChange", () => !card.IsEquip);
				Assert.False(ServerCard(server, card.ObjectID).isEquip);
			});
		}

		[Fact]
		public void IntensifyingACardSpendsItsMaterials()
		{
			InInventory("Booster", server =>
			{
				var card = InventoryControl.CardMap.Values.First(c => !c.IsMaterialCard && !c.IsMaxLevel);
				TapCard(card);
				Players.Type("call InvenCardMainView OnIntensify", () => State() == InventoryScene.STATE.Intensify);
				TapCard(InventoryControl.CardMap.Values.First(c => c != card && !c.IsEquip));	// one material, within the player's rhythm points
				// Counted after the material is picked and before the try, so the difference comes
				// from the intensify alone.
				int cards = InventoryControl.CardMap.Count;
				int rhythmPoint = UserControl.RhythmPoint;
				// The try opens a popup; Answer presses Ok until a card has gone and no popup is
				// left.
				Players.Type("call InvenCardIntensifyView OnTry", () => Popup.OpenCount > 0);
				Answer(() => InventoryControl.CardMap.Count < cards);
				Assert.Equal(Me(server).Cards.Count, InventoryControl.CardMap.Count);
				Assert.Equal(ServerCard(server, card.ObjectID).score, card.Score);
				Assert.True(UserControl.RhythmPoint < rhythmPoint);
				Assert.Equal(Me(server).Player.rhythmPoint + Me(server).Player.freeRhythmPoint, UserControl.RhythmPoint);
			});
		}

		// A player with a theme changer (given on the server, loaded at the next start) exchanges a card's theme.
		[Fact]
		public void ACardsThemeIsExchangedWithAThemeChanger()
		{
			InInventory("Stylist", server =>
			{
				// Set straight on the server's state, which the client only loads at its next
				// start; hence the boot and the walk back to the inventory.
				Me(server).Player.themeChanger = 1;
				StartTests.Boot();
				Answer(() => SceneControl.SceneInstance is LobbyScene && SceneControl.SceneInstance.State >= (int)LobbyScene.STATE.LoadingData);
				Players.Type("call LobbyView OnInventory btnInventory", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.Inventory);
				Answer(() => State() == InventoryScene.STATE.Default);
				var card = InventoryControl.CardMap.Values.First(c => !c.IsMaterialCard);
				short theme = card.Card.ThemeCode;
				TapCard(card);
				// Either the exchange popup or a plain notice may come first.
				Players.Type("call InvenCardMainView OnExchangeTheme", () => Players.Shows<ThemeExchangePopup>() || Popup.Focused != null && Popup.Focused.GetType() == typeof(Popup));
				if (!Players.Shows<ThemeExchangePopup>()) Players.Type("call Popup OnClick btnOk", Players.Shows<ThemeExchangePopup>);	// not the default theme: asked first
				Players.Type("call ThemeExchangePopup OnExhange btnExchange", () => UserControl.ThemeChanger == 0);
				Answer(() => State() == InventoryScene.STATE.Main);
				Assert.NotEqual(theme, InventoryControl.FindToCardItem(card.ObjectID).Card.ThemeCode);
				// The theme changes, but the card's code must still match the server's cardID.
				Assert.Equal(ServerCard(server, card.ObjectID).cardID, InventoryControl.FindToCardItem(card.ObjectID).Card.Code);
				Assert.Equal(0, Me(server).Player.themeChanger);
			});
		}

		// The card book from the Lobby: each card the player has is in its group's book, as the server keeps it; a group of
		// grade-C cards has grade C, its gauge's target above its points.
		[Fact]
		public void TheCardBookShowsTheCollectedCards()
		{
			// The server's state is changed below, so this test uses a server of its own.
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				Players.ToLobby(server, "Collector");
				// every card grade C, loaded at the next start
				foreach (var card in Me(server).Cards) card.grade = GameServer.Provide.GRADE_LOWEST;
				foreach (var info in Me(server).CardBook.Values) info.grade = GameServer.Provide.GRADE_LOWEST;
				StartTests.Boot();
				Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
				Players.Type("call LobbyView OnCardBook btnCardBook", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.CardBook);
				Players.Settle(SceneControl.SCENE_TYPE.CardBook, (int)CardBookScene.STATE.WaitDone);
				int collected = 0;
				// Entries summed over every group must match the server's card book count.
				for (int i = 0; i < CardBookControl.MyInfo.GroupList.Count; ++i)
					collected += CardBookControl.MyInfo.GroupList[i].Count;
				Assert.True(0 < collected);
				Assert.Equal(Me(server).CardBook.Count, collected);
				var group = CardBookControl.MyInfo.GroupList[0];
				Assert.True(0 < group.Count);
				Assert.Equal(com.quaretra.project.client.model.type.CardGrade.C, group.GetGrade(true));
				Assert.True(group.Point < group.NextPoint, group.Point + " / " + group.NextPoint);
			}
			finally
			{
				// The loop is reset before the server stops, so no queued frame work runs against
				// a stopped server.
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		#region Helpers
		// A player from the title to the Lobby, then the Lobby's Inventory button and the popups on the way answered.
		static void InInventory(string nickname, Action<GameServer.Server> job)
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				NetworkControl.IsTermsAndPolicy = false;	// as on a fresh device: the title asks for the terms again
				Players.ToLobby(server, nickname);
				Answer(() => SceneControl.SceneInstance is LobbyScene && SceneControl.SceneInstance.State >= (int)LobbyScene.STATE.LoadingData);
				Players.Type("call LobbyView OnInventory btnInventory", () => SceneControl.SceneId == SceneControl.SCENE_TYPE.Inventory);
				Answer(() => State() == InventoryScene.STATE.Default);
				job(server);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// The popups that come up answered with their Ok button until `ready` with none open.
		static void Answer(Func<bool> ready)
		{
			// Ready also needs no popup open, so a popup opened late is still answered.
			Players.AnswerUntil(() => ready() && Popup.OpenCount == 0, "answered");
		}

		static InventoryView Scene()
		{
			return (InventoryView)SceneControl.SceneInstance.SceneViewComponent;
		}

		static InventoryScene.STATE State()
		{
			var scene = SceneControl.SceneInstance as InventoryScene;
			// -1 while another scene is current, so a wait for an inventory state can't match
			// during a scene change.
			return scene == null ? (InventoryScene.STATE)(-1) : (InventoryScene.STATE)scene.State;
		}

		// A tap on the card's cell of the inventory list, scrolled to as a person would.
		static void TapCard(InventoryControl.CardItem card)
		{
			// The private displayCardList gives the cell's index; the list's order, not the card
			// map's, is what the scroller shows.
			var list = (List<InventoryControl.CardItem>)typeof(InventoryScene).GetField("displayCardList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SceneControl.SceneInstance);
			int index = list.IndexOf(card);
			Assert.True(0 <= index, "card not listed");
			// The cell is addressed by that same index, so the scroller is moved to it before the
			// click.
			Players.Type("call EnhancedScroller@cardView/scroller JumpToDataIndex " + index);
			Players.Type("click InvenCardCellView@" + index + " button.Button");
			// One step, so the tap is handled before the caller's next command.
			PlayerLoop.Step();
		}

		static GameServer.Member Me(GameServer.Server server)
		{
			// Needs a logged-in client: Value throws while userObjectID is null.
			return server.State.Members[Client.userObjectID.Value];
		}

		static GameServer.Card ServerCard(GameServer.Server server, long objectID)
		{
			return Me(server).Cards.First(c => c.objectID == objectID);
		}
		#endregion
	}
}
