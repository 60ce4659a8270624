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
			for (int i = 0; i < 20 && LobbyState() < LobbyScene.STATE.LoadingData; ++i)
			{
				PlayerLoop.RunUntil(() => Popup.OpenCount > 0 || LobbyState() >= LobbyScene.STATE.LoadingData, 10);
				if (Players.Shows<AttendancePopup>()) Popup.Focused.Close();	// not the store's job
				else if (Popup.OpenCount > 0) Players.Type("call Popup OnClick btnOk");
			}
			Assert.True(PlayerLoop.RunUntil(() => LobbyState() >= LobbyScene.STATE.LoadingData && Popup.OpenCount == 0, 10));
		}

		static LobbyScene.STATE LobbyState()
		{
			var scene = SceneControl.SceneInstance as LobbyScene;
			return scene != null ? (LobbyScene.STATE)scene.State : (LobbyScene.STATE)(-1);
		}

		static GameServer.Player OnServer(GameServer.Server server)
		{
			return server.State.Members[UserControl.Me.objectID].Player;
		}

		// StoreControl's buy of a game-money product, run until the server answers.
		static List<ProvideControl.Data> provided;
		static API_RESULT Buy(Action<Action<API_RESULT, int, List<ProvideControl.Data>>> buy)
		{
			API_RESULT? result = null;
			buy((r, code, list) => { result = r; provided = list; });
			Assert.True(PlayerLoop.RunUntil(() => result != null, 30));
			return result.Value;
		}

		[Fact]
		public void BuyingRhythmPointsSpendsDiamondsAndAddsThePoints()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				ToIdleLobby(server, "Buyer");
				RhythmPointStoreControl.UpdateDisplayList();
				var product = RhythmPointStoreControl.DisplayList[0];
				int diamond = UserControl.Diamond, rhythmPoint = UserControl.RhythmPoint;
				Assert.Equal(API_RESULT.Ok, Buy(cb => StoreControl.BuyRhythmPoint(product, cb)));
				Assert.Equal(diamond - product.Price, UserControl.Diamond);
				Assert.Equal(product.Quantity, provided.Single().Quantity);	// applied by the purchase-done popup (StoreAssist)
				Assert.Equal(rhythmPoint + product.Quantity, OnServer(server).freeRhythmPoint + OnServer(server).rhythmPoint);
				Assert.Equal(diamond - product.Price, OnServer(server).freeDiamond + OnServer(server).diamond);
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
				UserControl.DecreaseDiamond(UserControl.Diamond - product.Price + 1);
				Assert.Equal(API_RESULT.CashShortageExcept, Buy(cb => StoreControl.BuyHeadphone(product, cb)));
				Assert.Equal(headphone, UserControl.Headphone);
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
				OnServer(server).freeDiamond = OnServer(server).diamond = 0;
				Assert.Equal(API_RESULT.CashShortageExcept, Buy(cb => StoreControl.BuyHeadphone(product, cb)));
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
