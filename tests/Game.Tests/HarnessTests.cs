using System;
using System.Linq;
using Xunit;
using UnityEngine;
using com.quaretra.project.client;

namespace Game.Tests
{
	/// <summary>The API test harness (ClientMain) and the secure-value Tester, each the scene the host builds from its argument, through the gui lines.</summary>
	[Collection("engine")]
	public class HarnessTests : IClassFixture<ServerFixture>, IDisposable
	{
		readonly GameServer.Server server;

		public HarnessTests(ServerFixture fixture)
		{
			// One server shared by the whole class, from the fixture.
			server = fixture.Server;
		}

		public void Dispose()
		{
			// Reset after each test, so the booted scene stops running before the next one starts.
			PlayerLoop.Reset();
		}

		// The first line the last OnGUI pass drew that starts so.
		static string Shown(string start)
		{
			return GUI.Shown.FirstOrDefault(s => s.StartsWith(start));
		}

		[Fact]
		public void ClientMainShowsTheAccountCodeTheServerGave()
		{
			// Cleared so that nothing stored by earlier runs is shown in the fields.
			PlayerPrefs.DeleteAll();
			StartTests.Boot("ClientMain");
			string url = server.BaseUrl + "api";
			Players.Type("gui SERVER URL = " + url, () => Shown("field: SERVER URL") == "field: SERVER URL = " + url);
			// Waits until the code is no longer 0, then compares it with the last authentication
			// the server made.
			Players.Type("gui Account.createAuthentication", () => Shown("field: ACCOUNT CODE") != "field: ACCOUNT CODE = 0");
			Assert.Equal("field: ACCOUNT CODE = " + server.State.Auths.Last().userID, Shown("field: ACCOUNT CODE"));
		}

		[Fact]
		public void TesterShowsANewValueAfterRandom()
		{
			StartTests.Boot("Tester");
			Assert.True(PlayerLoop.RunUntil(() => GUI.Shown.Contains("button: Random")));
			// The label before Random; the wait below passes once it differs.
			string before = Shown("label: ");
			Players.Type("gui Random", () => Shown("label: ") != before);
		}
	}
}
