// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm, a real HTTP POST; env var GAME_SERVER_URL stands for https://game-server.example/.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

	}

	/// <summary>
	/// Posts at once; isDone turns true when the answer is in. Only the game server's address is
	/// reachable: its prefix is replaced by GAME_SERVER_URL, and when that is unset (or the address is
	/// another one) nothing is sent and error says why.
	/// </summary>
	public class WWW
	{
		public const string ServerPrefix = "https://game-server.example/";
		internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task<HttpResponseMessage> request;
		string answer;
		string failure;
		bool finished;

		public WWW(string url, WWWForm form)
		{
			string target = ServerAddress(url);
			if (target == null)
			{
				Finish(null, url.StartsWith(ServerPrefix) ? "GAME_SERVER_URL is not set" : "Not reachable from here: " + url);
			}
			else
			{
				request = client.PostAsync(target, new FormUrlEncodedContent(form.fields));
			}
		}

		/// <summary>
		/// The address on GAME_SERVER_URL that a game server url maps to; null for other urls or when
		/// the setting is unset.
		/// </summary>
		internal static string ServerAddress(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (!url.StartsWith(ServerPrefix) || string.IsNullOrEmpty(server))
			{
				return null;
			}
			return server.TrimEnd('/') + "/" + url.Substring(ServerPrefix.Length);
		}

		void Finish(string text, string error)
		{
			answer = text;
			failure = error;
			finished = true;
		}

		/// <summary>Blocks until the answer is in.</summary>
		internal void WaitDone()
		{
			if (finished)
			{
				return;
			}
			try
			{
				HttpResponseMessage response = request.GetAwaiter().GetResult();
				string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (Exception e)
			{
				Finish("", e.GetBaseException().Message);
			}
		}

		public bool isDone
		{
			get
			{
				if (!finished && request.IsCompleted)
				{
					WaitDone();
				}
				return finished;
			}
		}

		public string error
		{
			get { return isDone ? failure : null; }
		}

		public string text
		{
			get { return isDone ? answer ?? "" : ""; }
		}
	}
}
