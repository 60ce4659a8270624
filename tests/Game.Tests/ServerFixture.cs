using System;
using UnityEngine;
using com.quaretra.project.client;

namespace Game.Tests
{
	/// <summary>The server stand-in on a free loopback port, the engine's paths set, and the client pointed at it.</summary>
	public sealed class ServerFixture : IDisposable
	{
		public readonly GameServer.Server Server;

		public ServerFixture()
		{
			StartTests.SetPaths();
			Server = StartServer();
			Client.endpoint = Server.BaseUrl + "api";
		}

		// The server stand-in on a free loopback port, with the host names the client fetches from mapped to it.
		public static GameServer.Server StartServer()
		{
			GameServer.State.Offset = 0;	// the server's clock as it is
			return GameServer.Server.Start(MapHostsToFreePort());
		}

		public static int MapHostsToFreePort()
		{
			// Port 0 lets the system choose a free loopback port. The listener is stopped at once
			// so the server can bind that same port.
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			// Both host names point at the one port, so with no server started on it every fetch
			// fails.
			WWW.HostMap["storage.example"] = WWW.HostMap["notice.example"] = "127.0.0.1:" + port;
			return port;
		}

		public void Dispose()
		{
			Server.Stop();
		}
	}
}
