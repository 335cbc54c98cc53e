// Stands in for the game's server: the console entry that starts it on 127.0.0.1 (port from the first argument).
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			string dataDir = args.Length > 1 ? args[1] : null;
			Server server = Server.Start(port, dataDir);
			Console.WriteLine("GameServer listening on " + server.Root + " (data: " + server.DataDir + ")");
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
