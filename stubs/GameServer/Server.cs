// Stand-in for the game's server: answers NetworkHandler's .jsp methods on 127.0.0.1 and keeps users, records, replays, tournaments and results in memory, and all but the tournaments (seeded at each start) in a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// Runs an HTTP server on a loopback port that Start finds by briefly binding a listener to
	/// port 0. Before serving, Start reloads the JsonProperty fields from the file and seeds this
	/// week's two started tournaments and last week's finished one; the tournaments themselves are
	/// not written to the file. A background thread reads each request's "token" form field as JSON
	/// parameters, and Handle dispatches on the URL path. A Refusal becomes its code with empty
	/// data, and an unknown path gets a 404 with an empty body. After every handled call, the whole
	/// state is written to the file. A record replaces a user's best on a board only when its time
	/// is lower; boards are sorted by time, then by idx, and a row's ranking is its position plus
	/// one. Results get their idx lazily, from the same counter that numbers records.
	/// </summary>
	public class Server
	{
		class User { public string id, name, nationality, token; public int mine, star; }
		class Record { public int idx, mapVersion; public string userId, nation, tournamentKey, replay, isCompressed; public double time; }
		class Tour { public string key, nation, status; public int reward; public DateTime startedAt, finishedAt; }
		class Result { public int idx; public long? receivedAt; }
		class Refusal : Exception { public string code; public Refusal(string code, string message) : base(message) { this.code = code; } }

		// Nations of the tournaments; a rankings list shows the best TOP_COUNT and the caller's own row below them.
		static readonly string[] NATIONS = { "Korea", "Japan", "France" };
		const int TOP_COUNT = 50;

		HttpListener listener;
		Thread thread;
		readonly string file;	// the state kept across runs: the fields marked JsonProperty
		[JsonProperty] readonly Dictionary<string, User> users = new Dictionary<string, User>();
		[JsonProperty] readonly Dictionary<string, Record> best = new Dictionary<string, Record>();	// by "tournamentKey|nation|userId" ("" key: nation records)
		readonly List<Tour> tournaments = new List<Tour>();
		[JsonProperty] readonly Dictionary<string, Result> results = new Dictionary<string, Result>();	// by "tournamentKey|userId"
		[JsonProperty] int nextIdx = 1;

		public Server(string file)
		{
			this.file = file;
		}

		public string Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string url = "http://127.0.0.1:" + port + "/";
			if (File.Exists(file))
			{
				JsonConvert.PopulateObject(File.ReadAllText(file), this);
			}

			// Weekly tournaments from Monday 00:00 UTC; keys are "<'yy> W<week>/<nation>", e.g. "25 W23/Korea".
			DateTime today = DateTime.UtcNow.Date;
			DateTime monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
			AddTour(monday, NATIONS[0], 10000, "started");
			AddTour(monday, NATIONS[1], 20000, "started");
			AddTour(monday.AddDays(-7), NATIONS[2], 10000, "finished");

			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
			return url;
		}

		public void Stop()
		{
			listener.Close();
			thread.Join();
		}

		void AddTour(DateTime start, string nation, int reward, string status)
		{
			string key = string.Format("{0:D2} W{1:D2}/{2}", ISOWeek.GetYear(start) % 100, ISOWeek.GetWeekOfYear(start), nation);
			tournaments.Add(new Tour { key = key, nation = nation, status = status, reward = reward, startedAt = start, finishedAt = start.AddDays(7) });
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;	// closed by Stop
				}
				try
				{
					string body;
					using (StreamReader reader = new StreamReader(context.Request.InputStream))
					{
						body = reader.ReadToEnd();
					}
					string answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), HttpUtility.ParseQueryString(body)["token"]);
					byte[] bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
					context.Response.StatusCode = answer == null ? 404 : 200;
					context.Response.ContentType = "application/json; charset=utf-8";
					context.Response.Close(bytes, true);
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is IOException)
				{
					// The client went away, or Stop closed the listener during the answer.
				}
			}
		}

		// The answer's JSON, or null (empty body) for an unknown method.
		string Answer(string method, string token)
		{
			JObject data;
			try
			{
				JObject p = string.IsNullOrEmpty(token) ? new JObject() : JObject.Parse(token);
				data = Handle(method, p);
				if (data == null)
				{
					return null;
				}
			}
			catch (Refusal e)
			{
				return new JObject { ["code"] = e.code, ["value"] = e.Message, ["data"] = new JObject() }.ToString(Formatting.None);
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is JsonException)
			{
				return new JObject { ["code"] = "400", ["value"] = "bad params: " + e.Message, ["data"] = new JObject() }.ToString(Formatting.None);
			}
			File.WriteAllText(file, JsonConvert.SerializeObject(this));
			data["servertime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			return new JObject { ["code"] = "200", ["value"] = "success", ["data"] = data }.ToString(Formatting.None);
		}

		JObject Handle(string method, JObject p)
		{
			switch (method)
			{
				case "version.jsp":
					return new JObject();
				case "access.jsp":
				{
					string id = (string)Need(p, "userid");
					if (!users.TryGetValue(id, out User user))
					{
						users[id] = user = new User { id = id };
					}
					user.name = (string)p["username"] ?? user.name ?? string.Empty;
					user.nationality = (string)p["nationality"] ?? user.nationality ?? string.Empty;
					user.token = Guid.NewGuid().ToString("N");
					return new JObject { ["userid"] = id, ["username"] = user.name, ["nationality"] = user.nationality, ["session_token"] = user.token };
				}
				case "selectUserDataForMobile.jsp":
				{
					User user = Caller(p);
					List<Record> mine = best.Values.Where(r => r.userId == user.id && r.tournamentKey == string.Empty).ToList();
					return new JObject { ["userid"] = user.id, ["username"] = user.name, ["nationality"] = user.nationality, ["mine"] = user.mine, ["star"] = user.star,
						["nations"] = new JArray(mine.Select(r => r.nation)), ["records"] = new JArray(mine.Select(r => r.time)) };
				}
				case "updateNationRecordForMobile.jsp":
				{
					User user = Caller(p);
					JArray nations = (JArray)Need(p, "nations"), records = (JArray)Need(p, "records");
					if (nations.Count != records.Count)
					{
						throw new Refusal("400", "nations and records differ in length");
					}
					for (int i = 0; i < nations.Count; ++i)
					{
						Post(user, string.Empty, (string)nations[i], (double)records[i], 0, null, "0");
					}
					return new JObject();
				}
				case "updateNationRecordWithReplay.jsp":
					return PostWithReplay(p, string.Empty);
				case "updateTournamentRecordWithReplay.jsp":
				{
					Tour tour = FindTour(p);
					if (tour.nation != (string)Need(p, "nation"))
					{
						throw new Refusal("400", "the tournament is for " + tour.nation);
					}
					return PostWithReplay(p, tour.key);
				}
				case "updatePropertyForMobile.jsp":
				{
					User user = Caller(p);
					user.mine = (int)Need(p, "mine");
					user.star = (int)Need(p, "star");
					return new JObject { ["mine"] = user.mine, ["star"] = user.star };
				}
				case "selectNationRecords.jsp":
					return Rows(string.Empty, (string)Need(p, "nation"), (string)p["userid"], false);
				case "selectTournamentRecords.jsp":
					return Rows(FindTour(p).key, (string)Need(p, "nation"), (string)p["userid"], false);
				case "selectTournamentMyRecords.jsp":
					return Rows(FindTour(p).key, (string)Need(p, "nation"), (string)p["userid"], true);
				case "selectNationReplayData.jsp":
					return Replay(p, string.Empty);
				case "selectTournamentReplayData.jsp":
					return Replay(p, FindTour(p).key);
				case "selectTournament.jsp":
					return new JObject { ["tournaments"] = new JArray(tournaments.Select(t => new JObject { ["tournamentkey"] = t.key, ["nation"] = t.nation, ["reward"] = t.reward,
						["startedat"] = new DateTimeOffset(t.startedAt).ToUnixTimeMilliseconds(), ["finishedat"] = new DateTimeOffset(t.finishedAt).ToUnixTimeMilliseconds(), ["status"] = t.status })) };
				case "selectTournamentResult.jsp":
				{
					User user = Caller(p);
					JArray list = new JArray();
					foreach (Tour tour in tournaments.Where(t => t.status == "finished"))
					{
						List<Record> board = Board(tour.key, tour.nation);
						int i = board.FindIndex(r => r.userId == user.id);
						Result result = i < 0 ? null : ResultOf(tour.key, user.id);
						if (result != null && result.receivedAt == null)
						{
							list.Add(new JObject { ["idx"] = result.idx, ["tournamentkey"] = tour.key, ["nation"] = tour.nation, ["ranking"] = i + 1, ["record"] = board[i].time });
						}
					}
					return new JObject { ["results"] = list };
				}
				case "updateTournamentResultReceivedAt.jsp":
				{
					User user = Caller(p);
					int idx = (int)Need(p, "result_idx");
					string key = (string)Need(p, "tournamentkey");
					if (!results.TryGetValue(key + "|" + user.id, out Result result) || result.idx != idx)
					{
						throw new Refusal("404", "unknown result");
					}
					if (result.receivedAt != null)
					{
						throw new Refusal("409", "reward already received");
					}
					result.receivedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
					return new JObject { ["idx"] = idx, ["tournamentkey"] = key, ["received_at"] = result.receivedAt };
				}
			}
			return null;
		}

		static JToken Need(JObject p, string name)
		{
			JToken value = p[name];
			if (value == null || value.Type == JTokenType.Null || (value.Type == JTokenType.String && (string)value == string.Empty))
			{
				throw new Refusal("400", "missing params: " + name);
			}
			return value;
		}

		// The user of the session token, or (without one) of the userid.
		User Caller(JObject p)
		{
			string token = (string)p["session_token"], id = (string)p["userid"];
			if (token != null)
			{
				User user = users.Values.FirstOrDefault(u => u.token == token);
				if (user == null || (id != null && id != user.id))
				{
					throw new Refusal("401", "invalid session");
				}
				return user;
			}
			if (id == null || !users.ContainsKey(id))
			{
				throw new Refusal("404", "unknown user");
			}
			return users[id];
		}

		Tour FindTour(JObject p)
		{
			string key = (string)Need(p, "tournamentkey");
			Tour tour = tournaments.FirstOrDefault(t => t.key == key);
			if (tour == null)
			{
				throw new Refusal("404", "unknown tournament");
			}
			return tour;
		}

		JObject PostWithReplay(JObject p, string key)
		{
			User user = Caller(p);
			string nation = (string)Need(p, "nation");
			user.name = (string)p["username"] ?? user.name;
			user.nationality = (string)p["nationality"] ?? user.nationality;
			Post(user, key, nation, (double)Need(p, "record"), (int?)p["mapversion"] ?? 0, (string)p["replay"], (string)p["iscompressed"] ?? "0");
			return Rows(key, nation, user.id, true);
		}

		// Only a better (lower) time replaces the user's best.
		void Post(User user, string key, string nation, double time, int mapVersion, string replay, string isCompressed)
		{
			string k = key + "|" + nation + "|" + user.id;
			if (best.TryGetValue(k, out Record old) && old.time <= time)
			{
				return;
			}
			best[k] = new Record { idx = nextIdx++, userId = user.id, nation = nation, tournamentKey = key, time = time, mapVersion = mapVersion, replay = replay, isCompressed = isCompressed };
		}

		// Best records of a board, fastest first (the earlier one first on a tie).
		List<Record> Board(string key, string nation)
		{
			return best.Values.Where(r => r.tournamentKey == key && r.nation == nation).OrderBy(r => r.time).ThenBy(r => r.idx).ToList();
		}

		// The top of the board and the user's own row below it, or (onlyMine) the user's row alone.
		JObject Rows(string key, string nation, string userId, bool onlyMine)
		{
			List<Record> board = Board(key, nation);
			JArray list = new JArray();
			for (int i = 0; i < board.Count; ++i)
			{
				Record r = board[i];
				if (onlyMine ? r.userId == userId : (i < TOP_COUNT || r.userId == userId))
				{
					User u = users[r.userId];
					list.Add(new JObject { ["idx"] = r.idx, ["userid"] = r.userId, ["username"] = u.name, ["nationality"] = u.nationality, ["nation"] = r.nation,
						["tournamentkey"] = r.tournamentKey, ["record"] = r.time, ["ranking"] = i + 1, ["mapversion"] = r.mapVersion, ["existreplay"] = !string.IsNullOrEmpty(r.replay) });
				}
			}
			return new JObject { ["records"] = list };
		}

		JObject Replay(JObject p, string key)
		{
			// The user's best on that board, if it is still the record asked for.
			string k = key + "|" + (string)Need(p, "nation") + "|" + (string)Need(p, "userid");
			if (!best.TryGetValue(k, out Record r) || r.idx != (int)Need(p, "index") || string.IsNullOrEmpty(r.replay))
			{
				throw new Refusal("404", "no replay");
			}
			return new JObject { ["idx"] = r.idx, ["userid"] = r.userId, ["username"] = users[r.userId].name, ["nation"] = r.nation, ["tournamentkey"] = key,
				["record"] = r.time, ["mapversion"] = r.mapVersion, ["replay"] = r.replay, ["iscompressed"] = r.isCompressed };
		}

		Result ResultOf(string key, string userId)
		{
			if (!results.TryGetValue(key + "|" + userId, out Result result))
			{
				results[key + "|" + userId] = result = new Result { idx = nextIdx++ };
			}
			return result;
		}
	}
}
