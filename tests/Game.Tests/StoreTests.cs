using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using UnityEngine;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.scene;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;

namespace Game.Tests
{
	[Collection("engine")]
	public class StoreTests
	{
		// A player in the Lobby with its start popups (attendance, offers, notices) tapped away as a person does.
		static void ToIdleLobby(GameServer.Server server, string nickname)
		{
			Players.ToLobby(server, nickname);
			// There are at most 20 rounds, each waiting up to 10 for a popup or for LoadingData.
			// This relies on the STATE values being ordered, with LoadingData after the start
			// popups.
			for (int i = 0; i < 20 && LobbyState() < LobbyScene.STATE.LoadingData; ++i)
			{
				PlayerLoop.RunUntil(() => Popup.OpenCount > 0 || LobbyState() >= LobbyScene.STATE.LoadingData, 10);
				if (Players.Shows<AttendancePopup>()) Popup.Focused.Close();	// not the store's job
				else if (Popup.OpenCount > 0) Players.Type("call Popup OnClick btnOk");
			}
			// This passes only with LoadingData reached and no popup left open.
			Assert.True(PlayerLoop.RunUntil(() => LobbyState() >= LobbyScene.STATE.LoadingData && Popup.OpenCount == 0, 10));
		}

		static LobbyScene.STATE LobbyState()
		{
			var scene = SceneControl.SceneInstance as LobbyScene;
			// -1 stands for no Lobby scene being current.
			return scene != null ? (LobbyScene.STATE)scene.State : (LobbyScene.STATE)(-1);
		}

		static GameServer.Player OnServer(GameServer.Server server)
		{
			// The server's record of the logged-in player, looked up by the client's object id.
			return server.State.Members[UserControl.Me.objectID].Player;
		}

		// StoreControl's buy of a game-money product, run until the server answers.
		static API_RESULT Buy(Action<Action<API_RESULT, int, List<ProvideControl.Data>>> buy)
		{
			// The result stays null until the callback runs. Value is read only after RunUntil has
			// seen it set within 30.
			API_RESULT? result = null;
			buy((r, code, list) => result = r);
			Assert.True(PlayerLoop.RunUntil(() => result != null, 30));
			return result.Value;
		}

		// A player in the Lobby presses the store button (its first-time help read first).
		static StorePopup OpenStore(GameServer.Server server, string nickname)
		{
			Players.ToLobby(server, nickname);
			Players.Settle(SceneControl.SCENE_TYPE.Lobby, (int)LobbyScene.STATE.Wait);
			Players.Type("call LobbyView OnStore btnStore", () => Players.Shows<FullHelpPopup>() || Players.Shows<StorePopup>());
			// Up to five help popups are answered in turn before the store is expected.
			for (int i = 0; i < 5 && Players.Shows<FullHelpPopup>(); i++) Players.Type("call FullHelpPopup OnClick btnOk");
			Assert.True(PlayerLoop.RunUntil(Players.Shows<StorePopup>, 10));
			// Single throws unless exactly one StorePopup exists, so a duplicate store fails the
			// test.
			return UnityEngine.Object.FindObjectsOfType<StorePopup>().Single();
		}

		// The popups after a buy (goods received, purchase done) answered with their Ok, back to the store.
		static void BackToStore(StorePopup store)
		{
			// At most five popups are handled. Each one's Ok is pressed only once it is enabled,
			// and the next is taken after focus moves off it.
			for (int i = 0; i < 5 && !(Popup.Focused is StorePopup); i++)
			{
				Popup shown = Popup.Focused;
				Assert.True(PlayerLoop.RunUntil(() => shown.BtnOkEnable, 10));
				Players.Type("call " + shown.GetType().Name + " OnClick btnOk", () => Popup.Focused != shown);
			}
			// Back means the store is focused and is the only popup open.
			Assert.True(PlayerLoop.RunUntil(() => Popup.Focused == store && Popup.OpenCount == 1, 10));
		}

		// A person buys rhythm points: the Lobby's store button (its help read first), the rhythm-point menu, an item, the buy
		// popup's Ok, then the goods received and the purchase done answered with their Ok, back to the store.
		[Fact]
		public void TheStoreSellsRhythmPointsForDiamonds()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				StorePopup store = OpenStore(server, "Buyer");
				Players.Type("call StorePopup OnMenu menus/3");
				Assert.Equal(StorePopup.TYPE.RhythmPoint, store.Type);
				var product = RhythmPointStoreControl.DisplayList[0];
				// The balances are read before the buy so the change can be checked.
				int diamond = UserControl.Diamond, rhythmPoint = UserControl.RhythmPoint;
				Players.Type("call StorePopup OnClickRhythmPoint menus[3].Items[0]", Players.Shows<StoreBuyPopup>);
				Players.Type("call StoreBuyPopup OnClick btnOk", Players.Shows<RewardPopup>);
				BackToStore(store);
				Assert.Equal(diamond - product.Price, UserControl.Diamond);
				Assert.Equal(rhythmPoint + product.Quantity, UserControl.RhythmPoint);
				// The label uses invariant group separators, so 12345 shows as "12,345".
				Assert.Equal((rhythmPoint + product.Quantity).ToString("#,0", System.Globalization.CultureInfo.InvariantCulture), store.RhythmPoint.text);
				// The server keeps free and paid counts apart; their sum must equal the client's
				// single count.
				Assert.Equal(rhythmPoint + product.Quantity, OnServer(server).freeRhythmPoint + OnServer(server).rhythmPoint);
				Assert.Equal(diamond - product.Price, OnServer(server).freeDiamond + OnServer(server).diamond);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		[Fact]
		public void TheStoreExpandsTheCardInventoryForDiamonds()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				StorePopup store = OpenStore(server, "Expander");
				Players.Type("call StorePopup OnMenu menus/6");
				int max = UserControl.CardInvenMaxCount, diamond = UserControl.Diamond;
				// The product is found by the number of expansions already made, so its price and
				// quantity are those of this expansion.
				var product = CardInvenExpandStoreControl.Find(UserControl.CardInvenExpandCount);
				Players.Type("call StorePopup OnClickInvenExpand menus[6].Items[0]", Players.Shows<StoreBuyPopup>);
				// The bought notice is a plain Popup, so the exact type is compared rather than a
				// subclass.
				Players.Type("call StoreBuyPopup OnClick btnOk", () => Popup.Focused != null && Popup.Focused.GetType() == typeof(Popup));	// bought
				BackToStore(store);
				// An expansion adds its bonus on top of its quantity. For example, 100 slots plus
				// 10 plus 5 gives 115.
				Assert.Equal(max + product.Quantity + product.BonusQuantity, UserControl.CardInvenMaxCount);
				Assert.Equal(UserControl.CardInvenMaxCount, OnServer(server).maxCardInvenCount);
				Assert.Equal(diamond - product.Price, UserControl.Diamond);
				Assert.Equal(UserControl.Diamond, OnServer(server).freeDiamond + OnServer(server).diamond);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// A person buys the coin menu's select card (its cell's buy button, the buy popup's Ok, the bought popup's Ok) and uses
		// it: the group, the card, its confirmation; the card is the player's and the select card spent.
		[Fact]
		public void ASelectCardBoughtWithCoinsIsUsedForACard()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				StorePopup store = OpenStore(server, "Chooser");
				Players.Type("call StorePopup OnMenu menus/1");
				int cards = InventoryControl.CardMap.Count, coin = UserControl.FenmevanCoin;
				Players.Type("call FenmevanCoinStoreItem@1/itemPrefabs[1] OnClickBuy gameObject", Players.Shows<StoreBuyPopup>);	// the second cell's Buy
				Players.Type("call StoreBuyPopup OnClick btnOk", Players.Shows<RewardPopup>);
				Players.Type("call RewardPopup OnClick btnOk", Players.Shows<ChangeGroupPopup>);
				Players.Type("call ChangeGroupPopup OnClickItem items[0]", Players.Shows<SelectCardPopup>);	// the first group
				Players.Type("call SelectCardPopup OnClickItem items[0]", Players.Shows<SelectCardDetailPopup>);	// its first card
				Players.Type("call SelectCardDetailPopup OnClick btnOk", Players.Shows<CardGetPopup>);
				BackToStore(store);
				Assert.Equal(cards + 1, InventoryControl.CardMap.Count);
				Assert.Equal(OnServer(server).freeFenmevanCoin + OnServer(server).fenmevanCoin, UserControl.FenmevanCoin);
				// The second cell was bought, so its price is DisplayList[1].
				Assert.Equal(coin - FenmevanCoinStoreControl.DisplayList[1].Price, UserControl.FenmevanCoin);
				// Using the card spends the bought select card, leaving the server's count at
				// zero.
				Assert.Equal(0, server.State.Members[UserControl.Me.objectID].SelectCardCount[1]);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// The client refuses a buy it cannot pay, without a call.
		[Fact]
		public void AGameMoneyBuyWithTooLittleMoneyIsRefused()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ToIdleLobby(server, "Short");
				HeadphoneStoreControl.UpdateDisplayList();
				var product = HeadphoneStoreControl.DisplayList[0];
				int headphone = UserControl.Headphone;
				// This leaves exactly one diamond short. For example, 500 owned at a price of 300
				// takes away 201, leaving 299.
				UserControl.DecreaseDiamond(UserControl.Diamond - product.Price + 1);
				Assert.Equal(API_RESULT.CashShortageExcept, Buy(cb => StoreControl.BuyHeadphone(product, cb)));
				Assert.Equal(headphone, UserControl.Headphone);
				// The server's count is still 0, so the refused buy never reached it.
				Assert.Equal(0, OnServer(server).headphone);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		// The server checks the balance as well: diamonds spent elsewhere (another device) leave the client's count behind,
		// and the server's shortage code reaches StoreControl's shortage path through ApiExceptControl; nothing is bought.
		[Fact]
		public void ABuyTheServerFindsShortOfDiamondsTakesTheShortagePath()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ToIdleLobby(server, "Spent");
				HeadphoneStoreControl.UpdateDisplayList();
				var product = HeadphoneStoreControl.DisplayList[0];
				int diamond = UserControl.Diamond, headphone = UserControl.Headphone;
				// Only the server's balances are zeroed. The client still believes it can pay, so
				// the refusal must come from the server.
				OnServer(server).freeDiamond = OnServer(server).diamond = 0;
				Assert.Equal(API_RESULT.CashShortageExcept, Buy(cb => StoreControl.BuyHeadphone(product, cb)));
				// On the shortage path nothing is deducted on the client.
				Assert.Equal(diamond, UserControl.Diamond);
				Assert.Equal(headphone, UserControl.Headphone);
				Assert.Equal(0, OnServer(server).headphone);
				Assert.Equal(0, Popup.OpenCount);	// not the general error popup
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}
	}
}
