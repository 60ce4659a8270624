/*
 * Starts the test server, brings a saved player through the title screen's automatic login to the
 * Lobby, and checks the client's nickname and login flag before resetting the loop and stopping
 * the server.
 */
using Xunit;
using UnityEngine;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;

namespace Game.Tests
{
	[Collection("engine")]
	public class LobbyTests
	{
		[Fact]
		public void ASavedPlayerLogsInFromTheTitleToTheLobby()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				Players.ToLobby(server, "Saved");
				Assert.Equal("Saved", UserControl.Nickname);
				Assert.True(LoginControl.IsLogined);
			}
			finally
			{
				// This runs in the finally block, so the loop is reset and the server stopped even
				// when an assertion above fails.
				PlayerLoop.Reset();
				server.Stop();
			}
		}
	}
}
