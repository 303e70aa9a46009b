// Stand-in for the game's server: the running contest (getRanking's contest_id and rules address).
namespace GameServer
{
	class Contest
	{
		public int id;
		public string url;
	}
}
