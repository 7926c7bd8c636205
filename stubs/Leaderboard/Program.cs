// Stand-in of the game's leaderboard server: runs it on 127.0.0.1 at the given port (default 5080)
// until stdin closes or Ctrl+C.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Leaderboard {
	static class Program {
		static void Main(string[] args) {
			int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
			LeaderboardServer server = new LeaderboardServer(port);
			server.Start();
			Console.WriteLine("Leaderboard listening on http://127.0.0.1:" + port);

			ManualResetEventSlim done = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
			Task.Run(() => { while (Console.In.ReadLine() != null) { } done.Set(); });
			done.Wait();
			server.Stop();
		}
	}
}
