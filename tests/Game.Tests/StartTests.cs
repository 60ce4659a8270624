using System;
using System.IO;
using System.Linq;
using Xunit;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.quaretra.project.app.control;
using com.quaretra.project.app.view;
using com.quaretra.project.client;

namespace Game.Tests
{
	/// <summary>The program from its boot component: scene "Game" with Startup, as the host starts it.</summary>
	[Collection("engine")]
	public class StartTests
	{
		// The engine's paths, once a process as in Unity: data under src/, persistent data in a fresh folder.
		public static void SetPaths()
		{
			// Once RootPath ends in src/Resources, the paths are already set. Later calls return
			// here, so the process keeps one persistent-data folder.
			if (Resources.RootPath.EndsWith(Path.Combine("src", "Resources"))) return;
			string src = AppContext.BaseDirectory;
			while (!Directory.Exists(Path.Combine(src, "src", "Resources"))) src = Path.GetDirectoryName(src);
			src = Path.Combine(src, "src");
			// Persistent data goes to a new temp folder for each process, so no saved state from
			// an earlier run is read.
			Application.SetPaths(src, Path.Combine(src, "StreamingAssets"), Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
			Resources.RootPath = Path.Combine(src, "Resources");
		}

		// No object, popup or request left from an earlier test.
		public static void Reset()
		{
			Popup.CloseAll(false);
			PlayerLoop.Reset();
			Client.instance.stopAll();
			Client.instance.pause(false);
		}

		public static void Boot(string scene = "Game")
		{
			SetPaths();
			Reset();
			SceneManager.LoadScene(scene, LoadSceneMode.Single);
		}

		[Fact]
		public void EntryHandsOverToTitleWithTheServerOnline()
		{
			GameServer.Server server = ServerFixture.StartServer();
			try
			{
				Boot();
				Assert.True(PlayerLoop.RunUntil(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Title && NetworkControl.IsDone, 60));
				Assert.Equal(NetworkControl.SERVER_STATE.Online, NetworkControl.ServerState);
				Assert.Equal(server.BaseUrl + "api", Client.endpoint);
			}
			finally
			{
				PlayerLoop.Reset();
				server.Stop();
			}
		}

		[Fact]
		public void TitleShowsTheNetworkErrorWhenTheServerIsDown()
		{
			try
			{
				// The hosts are mapped to a free port where no server is started, so the client's
				// requests to them find nothing listening.
				ServerFixture.MapHostsToFreePort();
				Boot();
				Assert.True(PlayerLoop.RunUntil(() => SceneControl.SceneId == SceneControl.SCENE_TYPE.Title && Popup.OpenCount > 0, 60));
				Assert.Equal(NetworkControl.SERVER_STATE.Failed, NetworkControl.ServerState);
				Assert.Equal("System/Popup_Exception_1Btn", Popup.Focused.name);
			}
			finally
			{
				PlayerLoop.Reset();
			}
		}
	}
}
