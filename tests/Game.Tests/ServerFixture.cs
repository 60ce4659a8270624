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
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			Server = GameServer.Server.Start(port);
			Client.endpoint = Server.BaseUrl + "api";
		}

		public void Dispose()
		{
			Server.Stop();
		}
	}
}
