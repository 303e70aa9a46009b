// Stand-in for the game's server: a billboard (a popup the server hands to every player once), as kept in the GAME_SERVER_DATA file.
namespace GameServer
{
	class Billboard
	{
		public int id;
		public string type;
		public string location;
		public string title;
		public string message;
		public string url;
		public int shareId;
	}
}
