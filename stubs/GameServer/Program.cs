// Game server stand-in: `dotnet run --project stubs/GameServer [port]` serves until killed.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 80;
			Server server = Server.Start(port);
			Console.WriteLine("GameServer listening on " + server.BaseUrl);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
