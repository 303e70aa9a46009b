// Stand-in for the game's server: an HTTP server on 127.0.0.1 that keeps accounts, runs, shop and survey state, popups and the contest in a JSON file (GAME_SERVER_DATA) and answers the game's api.php requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Requests are POSTs of the form fields json and hash (Hasher.HashWWW of json) to
	/// api.php/&lt;endpoint&gt;; every answer is {"json": inner, "hash": Hasher.HashWWW(inner)} with inner
	/// {"status":1,"data":{...}} or {"status":0,"message":...}. Requests are answered one at a time.
	/// The state is read from the file GAME_SERVER_DATA names at Start and written after each request
	/// that changed it; unset, it is kept in memory only.
	/// </summary>
	public class Server
	{
		const int rankingLength = 10;

		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly JsonSerializerOptions fileOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, IncludeFields = true, WriteIndented = true };

		State state = new State();
		string dataPath;
		string saved;

		HttpListener listener;
		Thread thread;
		volatile bool stopping;

		/// <summary>
		/// Listens on a free loopback port; returns the base url, e.g. http://127.0.0.1:5123/.
		/// </summary>
		public string Start()
		{
			dataPath = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			if (!string.IsNullOrEmpty(dataPath) && File.Exists(dataPath))
			{
				state = JsonSerializer.Deserialize<State>(File.ReadAllText(dataPath), fileOptions) ?? new State();
			}
			saved = JsonSerializer.Serialize(state, fileOptions);
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string baseUrl = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(baseUrl);
			listener.Start();
			thread = new Thread(Listen) { IsBackground = true };
			thread.Start();
			return baseUrl;
		}

		public void Stop()
		{
			stopping = true;
			listener.Close();
			thread.Join();
		}

		void Listen()
		{
			while (true)
			{
				try
				{
					Handle(listener.GetContext());
				}
				catch (Exception) when (stopping)
				{
					// The listener was closed by Stop, maybe while a request was answered.
					return;
				}
			}
		}

		void Handle(HttpListenerContext context)
		{
			string answer;
			string path = context.Request.Url.AbsolutePath;
			lock (state)
			{
				if (path == "/index/recform")
				{
					answer = SurveyPage(context.Request.QueryString["user_id"]);
					context.Response.ContentType = "text/html; charset=utf-8";
				}
				else
				{
					string inner = Answer(path, ReadForm(context.Request));
					answer = new JsonObject { ["json"] = inner, ["hash"] = Hasher.HashWWW(inner) }.ToJsonString(jsonOptions);
					context.Response.ContentType = "application/json; charset=utf-8";
				}
				Save();
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		/// <summary>
		/// Writes the state to the file when it differs from what the file holds.
		/// </summary>
		void Save()
		{
			string text = JsonSerializer.Serialize(state, fileOptions);
			if (!string.IsNullOrEmpty(dataPath) && text != saved)
			{
				File.WriteAllText(dataPath, text);
				saved = text;
			}
		}

		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			foreach (string field in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int equals = field.IndexOf('=');
				if (equals > 0)
				{
					form[WebUtility.UrlDecode(field.Substring(0, equals))] = WebUtility.UrlDecode(field.Substring(equals + 1));
				}
			}
			return form;
		}

		string Answer(string path, Dictionary<string, string> form)
		{
			string json;
			string hash;
			if (!form.TryGetValue("json", out json) || !form.TryGetValue("hash", out hash) || !Hasher.IsHashOf(json, hash))
			{
				return Refuse("NIEPRAWIDŁOWE ZAPYTANIE");
			}
			const string prefix = "/api.php/";
			string endpoint = path.StartsWith(prefix) ? path.Substring(prefix.Length) : path;
			try
			{
				JsonObject request = JsonNode.Parse(json).AsObject();
				switch (endpoint)
				{
				case "registerNick":
					return RegisterNick(request);
				case "registerFB":
					return RegisterFB(request);
				case "changeInstallId":
					return ChangeInstallId(request);
				case "logout":
					return Logout(request);
				case "changeFBToken":
					return ChangeFBToken(request);
				case "share":
					return Share(request);
				case "getBillboards":
					return GetBillboards(request);
				case "getRanking":
					return GetRanking(request);
				case "sendRuns":
					return SendRuns(request);
				case "shop":
					return Shop(request);
				case "getTotalDistance":
					return GetTotalDistance(request);
				case "getUserData":
					return GetUserData(request);
				case "recFormAward":
					return RecFormAward(request);
				default:
					return Refuse("NIEZNANE ZAPYTANIE");
				}
			}
			catch (Exception)
			{
				// Not JSON, or a field missing or of the wrong kind.
				return Refuse("NIEPRAWIDŁOWE ZAPYTANIE");
			}
		}

		static string Ok(JsonObject data)
		{
			return new JsonObject { ["status"] = 1, ["data"] = data }.ToJsonString(jsonOptions);
		}

		static string Refuse(string message, JsonObject data = null)
		{
			JsonObject inner = new JsonObject { ["status"] = 0, ["message"] = message };
			if (data != null)
			{
				inner["data"] = data;
			}
			return inner.ToJsonString(jsonOptions);
		}

		static string Text(JsonObject request, string key)
		{
			JsonNode node = request[key];
			return node == null ? null : node.ToString();
		}

		Account Find(string id)
		{
			return state.accounts.FirstOrDefault(account => account.id == id);
		}

		Account NewAccount()
		{
			Account account = new Account((state.accounts.Count + 1).ToString());
			account.installId = NewInstallId();
			state.accounts.Add(account);
			return account;
		}

		string NewInstallId()
		{
			state.installCount++;
			return "install-" + state.installCount;
		}

		/// <summary>
		/// Null when user_id and installation_id name an account used on that install, else the refusal;
		/// an account used elsewhere is answered with install_id_correct 0.
		/// </summary>
		string CheckInstall(JsonObject request, out Account account)
		{
			account = Find(Text(request, "user_id"));
			if (account == null)
			{
				return Refuse("NIEZNANY GRACZ");
			}
			if (account.installId == null || account.installId != Text(request, "installation_id"))
			{
				return Refuse("KONTO JEST UŻYWANE NA INNYM URZĄDZENIU", new JsonObject { ["install_id_correct"] = 0 });
			}
			return null;
		}

		string RegisterNick(JsonObject request)
		{
			Account account = NewAccount();
			account.nick = Text(request, "nick");
			return Ok(new JsonObject { ["user_id"] = account.id, ["install_id"] = account.installId });
		}

		/// <summary>
		/// A new mail makes a new account, or adds Facebook to the nick account the install uses. A known
		/// mail logs in to its account; if another install uses it, a new install id is only offered
		/// (confirmation_required 1) until changeInstallId takes it.
		/// </summary>
		string RegisterFB(JsonObject request)
		{
			string mail = Text(request, "mail");
			if (string.IsNullOrEmpty(mail))
			{
				return Refuse("BRAK ADRESU E-MAIL");
			}
			string installId = Text(request, "installation_id");
			bool confirmationRequired = false;
			Account account = state.accounts.FirstOrDefault(a => a.mail == mail);
			if (account == null)
			{
				account = Find(Text(request, "user_id"));
				if (account == null || account.mail != null || account.installId == null || account.installId != installId)
				{
					account = NewAccount();
				}
				account.mail = mail;
			}
			else if (account.installId == null)
			{
				account.installId = NewInstallId();
			}
			else if (account.installId != installId)
			{
				account.pendingInstallId = NewInstallId();
				confirmationRequired = true;
			}
			account.fbToken = Text(request, "fb_token");
			return Ok(new JsonObject
			{
				["user_id"] = account.id,
				["install_id"] = confirmationRequired ? account.pendingInstallId : account.installId,
				["confirmation_required"] = confirmationRequired ? 1 : 0
			});
		}

		string ChangeInstallId(JsonObject request)
		{
			Account account = Find(Text(request, "user_id"));
			string installId = Text(request, "installation_id");
			if (account == null || account.pendingInstallId == null || account.pendingInstallId != installId)
			{
				return Refuse("NIEPRAWIDŁOWE ZAPYTANIE");
			}
			account.installId = installId;
			account.pendingInstallId = null;
			return Ok(new JsonObject());
		}

		string Logout(JsonObject request)
		{
			Account account;
			string refusal = CheckInstall(request, out account);
			if (refusal != null)
			{
				return refusal;
			}
			account.installId = null;
			return Ok(new JsonObject());
		}

		string ChangeFBToken(JsonObject request)
		{
			Account account;
			string refusal = CheckInstall(request, out account);
			if (refusal != null)
			{
				return refusal;
			}
			account.fbToken = Text(request, "fb_token");
			return Ok(new JsonObject());
		}

		/// <summary>
		/// The share is kept with the account; without a Facebook token it cannot be posted
		/// (fb_token_valid 0).
		/// </summary>
		string Share(JsonObject request)
		{
			Account account;
			string refusal = CheckInstall(request, out account);
			if (refusal != null)
			{
				return refusal;
			}
			if (string.IsNullOrEmpty(account.fbToken))
			{
				return Refuse("NIEPRAWIDŁOWY TOKEN FACEBOOKA", new JsonObject { ["fb_token_valid"] = 0 });
			}
			account.shares.Add(new KeyValuePair<int, string>(request["share_id"].GetValue<int>(), Text(request, "value")));
			return Ok(new JsonObject());
		}

		string GetBillboards(JsonObject request)
		{
			Account account = Find(Text(request, "user_id"));
			if (account == null)
			{
				return Refuse("NIEZNANY GRACZ");
			}
			JsonArray list = new JsonArray();
			foreach (Billboard billboard in state.billboards.Where(b => !account.shownBillboards.Contains(b.id)))
			{
				account.shownBillboards.Add(billboard.id);
				list.Add(new JsonObject
				{
					["id"] = billboard.id,
					["type"] = billboard.type,
					["location"] = billboard.location,
					["title"] = billboard.title,
					["message"] = billboard.message,
					["url"] = billboard.url,
					["share_id"] = billboard.shareId
				});
			}
			return Ok(new JsonObject { ["billboards"] = list });
		}

		/// <summary>
		/// Players with runs ordered by their best run's points; the contest (the file's, if one runs)
		/// counts Facebook players only and gives its top three a prize. The top ten are listed, and a
		/// player placed lower gets his own row after a gap.
		/// </summary>
		string GetRanking(JsonObject request)
		{
			bool contest = request["contest"].GetValue<int>() == 1;
			string userId = Text(request, "user_id");
			List<Account> players = state.accounts
				.Where(a => a.runs.Count > 0 && (!contest || a.mail != null))
				.OrderByDescending(a => a.BestPoints())
				.ThenBy(a => int.Parse(a.id))
				.ToList();
			int own = players.FindIndex(a => a.id == userId);
			JsonArray items = new JsonArray();
			for (int i = 0; i < players.Count && i < rankingLength; i++)
			{
				items.Add(RankingItem(players[i], i + 1, contest, i == rankingLength - 1 && own >= rankingLength));
			}
			if (own >= rankingLength)
			{
				items.Add(RankingItem(players[own], own + 1, contest, false));
			}
			JsonObject data = new JsonObject { ["items"] = items };
			if (contest && state.contest == null)
			{
				data["contest_active"] = 0;
				data["contest_id"] = 0;
				data["title"] = "BRAK KONKURSU";
				data["message"] = "NASTĘPNY KONKURS JUŻ WKRÓTCE.";
				data["url"] = "";
			}
			else if (contest)
			{
				data["contest_active"] = 1;
				data["contest_id"] = state.contest.id;
				data["title"] = own >= 0 ? "JESTEŚ NA " + (own + 1) + ". MIEJSCU" : "ZAGRAJ I WALCZ O NAGRODY";
				data["message"] = "GRACZY W KONKURSIE: " + players.Count + ". NAGRODY DLA TRZECH NAJLEPSZYCH.";
				data["url"] = state.contest.url;
			}
			return Ok(data);
		}

		static JsonObject RankingItem(Account account, int rank, bool contest, bool emptyLineAfter)
		{
			return new JsonObject
			{
				["rank"] = rank,
				["name"] = account.Name,
				["id"] = account.id,
				["points"] = account.BestPoints().ToString(),
				["is_fb"] = account.mail != null,
				["is_colored"] = contest && rank <= 3,
				["empty_line_after"] = emptyLineAfter
			};
		}

		/// <summary>
		/// Keeps each run under its id (the "run_" key without the prefix) and answers the ids kept.
		/// </summary>
		string SendRuns(JsonObject request)
		{
			Account account;
			string refusal = CheckInstall(request, out account);
			if (refusal != null)
			{
				return refusal;
			}
			JsonArray runIds = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> run in request["data"].AsObject())
			{
				string id = run.Key.StartsWith("run_") ? run.Key.Substring(4) : run.Key;
				account.runs[id] = run.Value.DeepClone();
				runIds.Add(id);
			}
			return Ok(new JsonObject { ["run_ids"] = runIds });
		}

		/// <summary>
		/// shop_items are the current levels and counts, stars_spent what was spent since the last report.
		/// </summary>
		string Shop(JsonObject request)
		{
			Account account;
			string refusal = CheckInstall(request, out account);
			if (refusal != null)
			{
				return refusal;
			}
			JsonObject data = request["data"].AsObject();
			foreach (KeyValuePair<string, JsonNode> item in data["shop_items"].AsObject())
			{
				account.shopItems[item.Key] = item.Value.GetValue<int>();
			}
			account.starsSpent += data["stars_spent"].GetValue<int>();
			return Ok(new JsonObject());
		}

		string GetTotalDistance(JsonObject request)
		{
			long total = state.accounts.Sum(account => account.TotalDistance());
			return Ok(new JsonObject { ["totalDistance"] = total.ToString() });
		}

		string GetUserData(JsonObject request)
		{
			Account account = Find(Text(request, "user_id"));
			if (account == null)
			{
				return Refuse("NIEZNANY GRACZ");
			}
			return Ok(new JsonObject
			{
				["recform_sent"] = account.recformSent ? "1" : "0",
				["recform_awarded"] = account.recformAwarded ? "1" : "0"
			});
		}

		string RecFormAward(JsonObject request)
		{
			Account account = Find(Text(request, "user_id"));
			if (account == null)
			{
				return Refuse("NIEZNANY GRACZ");
			}
			if (!account.recformSent)
			{
				return Refuse("ANKIETA NIE ZOSTAŁA WYSŁANA");
			}
			if (account.recformAwarded)
			{
				return Refuse("NAGRODA ZOSTAŁA JUŻ PRZYZNANA");
			}
			account.recformAwarded = true;
			return Ok(new JsonObject());
		}

		/// <summary>
		/// The survey page the game opens (index/recform?user_id=...): opening it counts as sending the
		/// survey.
		/// </summary>
		string SurveyPage(string userId)
		{
			Account account = Find(userId);
			if (account == null)
			{
				return "<html><body><p>Nieznany gracz.</p></body></html>";
			}
			account.recformSent = true;
			return "<html><body><p>Dziękujemy za wypełnienie ankiety!</p></body></html>";
		}
	}
}
