// Stand-in for the game's server: everything it keeps, as read from and written to the GAME_SERVER_DATA file.
using System.Collections.Generic;

namespace GameServer
{
	class State
	{
		public List<Account> accounts = new List<Account>();
		public int installCount;
		/// <summary>
		/// The popups getBillboards hands out, each to every player once.
		/// </summary>
		public List<Billboard> billboards = new List<Billboard>();
		/// <summary>
		/// The running contest; null when none runs.
		/// </summary>
		public Contest contest;
	}
}
