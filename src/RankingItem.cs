/// <summary>
/// One row of a ranking as the game server sends it; rank starts at 1.
/// </summary>
public class RankingItem
{
	public int rank;
	public string name;
	public string id;
	public string points;
	public bool isFB;
	/// <summary>
	/// Contest rows that win a prize show a cup.
	/// </summary>
	public bool isColored;
	/// <summary>
	/// A gap follows this row, e.g. between the top of the list and the player's own row.
	/// </summary>
	public bool emptyLineAfter;

	public RankingItem(int rank, string name, string id, string points, bool isFB, bool isColored, bool emptyLineAfter)
	{
		this.rank = rank;
		this.name = name;
		this.id = id;
		this.points = points;
		this.isFB = isFB;
		this.isColored = isColored;
		this.emptyLineAfter = emptyLineAfter;
	}
}
