// Game server stand-in: `dotnet run --project stubs/GameServer [port]` serves until killed; a line typed to it
// (a number of days) moves its clock on.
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
			Console.WriteLine("GameServer listening on " + server.BaseUrl + "; a typed number of days moves its clock on");
			string line;
			long days;
			while ((line = Console.ReadLine()) != null)
			{
				if (long.TryParse(line, out days)) State.Offset += days * 24 * 60 * 60 * 1000;
			}
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
