/*
 * Draws one ranking row. Paint writes the rank, name and points and sets the icons and name colour
 * from a RankingItem. SetCup moves one of the list's shared cup objects onto this row, and Hide
 * turns the row off.
 */
using UnityEngine;

public class RollingListItem : MonoBehaviour
{
	public TextMesh rankDisplay;
	public TextMesh nameDisplay;
	public TextMesh pointsDisplay;
	public GameObject fbIcon;
	public GameObject cup;
	public Transform iconAndName;

	public void Paint(RankingItem item, bool isContest)
	{
		gameObject.SetActive(true);

		// The non-contest top three get an empty rank, because the cup takes its place.
		string rank = (isContest || item.rank > 3) ? item.rank.ToString("n0", Helper.numberFormatter) + "." : string.Empty;
		rankDisplay.text = rank;

        // Name room shrinks with the rank text. Rank "12." has 3 characters, which leaves 19 for
        // the name and shifts the icon to -0.425. An empty rank counts as 2.
        int rankLength = rank != string.Empty ? rank.Length : 2;
		nameDisplay.text = item.name.ShortenTo(22 - rankLength);
		iconAndName.SetLocalPositionX(-0.5f + 0.025f * rankLength);

		cup.SetActive(isContest && item.isColored);

		fbIcon.SetActive(!isContest && item.isFB);

		// The player's own row is drawn green.
		if (item.id == User.ID)
		{
			nameDisplay.renderer.material = FontMaterialManager.green;
		}
		else
		{
			nameDisplay.renderer.material = FontMaterialManager.white;
		}

		pointsDisplay.text = Helper.FormatStringAsNumber(item.points);
	}

	public void SetCup(Transform cup)
	{
		cup.gameObject.SetActive(true);
		// Reparenting makes the cup move with this row while the list scrolls.
		cup.parent = transform;
		cup.SetLocalPositionXY(rankDisplay.transform);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
