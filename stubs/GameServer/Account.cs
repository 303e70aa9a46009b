// Stand-in for the game's server: one player account as the server keeps it in the GAME_SERVER_DATA file.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
	class Account
	{
		public string id;
		public string nick;
		public string mail;
		public string fbToken;
		/// <summary>
		/// The install the account is used on; null once logged out.
		/// </summary>
		public string installId;
		/// <summary>
		/// Offered to another install by a Facebook login; it takes the account over on changeInstallId.
		/// </summary>
		public string pendingInstallId;
		public Dictionary<string, JsonNode> runs = new Dictionary<string, JsonNode>();
		public Dictionary<string, int> shopItems = new Dictionary<string, int>();
		public int starsSpent;
		public List<KeyValuePair<int, string>> shares = new List<KeyValuePair<int, string>>();
		public HashSet<int> shownBillboards = new HashSet<int>();
		public bool recformSent;
		public bool recformAwarded;

		public Account(string id)
		{
			this.id = id;
		}

		[JsonIgnore]
		public string Name
		{
			get
			{
				if (!string.IsNullOrEmpty(nick))
				{
					return nick;
				}
				if (mail != null)
				{
					return mail.Split('@')[0];
				}
				return "GRACZ " + id;
			}
		}

		public int BestPoints()
		{
			return runs.Values.Max(run => run["points"].GetValue<int>());
		}

		public long TotalDistance()
		{
			return runs.Values.Sum(run => (long)run["distance"].GetValue<int>());
		}
	}
}
