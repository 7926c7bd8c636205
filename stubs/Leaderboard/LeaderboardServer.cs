// Stand-in of the game's leaderboard server. GET /scores answers the best ten, best first, one per
// line: name, score, character separated by tabs. POST /scores takes the form fields name, score and
// character (application/x-www-form-urlencoded); a missing field, a score or character that isn't a
// whole number, or a name with a tab or line break gets 400. Scores are kept in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Leaderboard {
	public class LeaderboardServer {
		record Entry(string Name, int Score, int Character, long Order);

		readonly HttpListener listener = new HttpListener();
		readonly List<Entry> entries = new List<Entry>();
		long posted;

		public LeaderboardServer(int port) {
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public void Start() {
			listener.Start();
			Task.Run(Listen);
		}

		public void Stop() {
			listener.Close();
		}

		async Task Listen() {
			while (listener.IsListening) {
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context) {
			HttpListenerResponse response = context.Response;
			try {
				HttpListenerRequest request = context.Request;
				if (request.Url.AbsolutePath.TrimEnd('/') != "/scores") Answer(response, 404, "not found\n");
				else if (request.HttpMethod == "GET") Answer(response, 200, TopList());
				else if (request.HttpMethod == "POST") Answer(response, Post(request) ? 200 : 400, "");
				else Answer(response, 405, "method not allowed\n");
			}
			catch (Exception) {
				response.Abort();
			}
		}

		string TopList() {
			StringBuilder text = new StringBuilder();
			lock (entries) {
				foreach (Entry e in entries.OrderByDescending(e => e.Score).ThenBy(e => e.Order).Take(10)) {
					text.Append(e.Name).Append('\t').Append(e.Score).Append('\t').Append(e.Character).Append('\n');
				}
			}
			return text.ToString();
		}

		bool Post(HttpListenerRequest request) {
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				form[key] = WebUtility.UrlDecode(eq < 0 ? "" : pair.Substring(eq + 1));
			}

			if (!form.TryGetValue("name", out string name) || name.Length == 0 || name.IndexOfAny(new[] { '\t', '\r', '\n' }) >= 0) return false;
			if (!form.TryGetValue("score", out string score) || !int.TryParse(score, out int scoreValue)) return false;
			if (!form.TryGetValue("character", out string character) || !int.TryParse(character, out int characterValue)) return false;
			lock (entries) entries.Add(new Entry(name, scoreValue, characterValue, posted++));
			return true;
		}

		static void Answer(HttpListenerResponse response, int status, string text) {
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			response.StatusCode = status;
			response.ContentType = "text/plain; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}
	}
}
