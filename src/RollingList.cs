/*
 * Roller that draws a Ranking as rows from a pool of RollingListItem rows, growing the pool as
 * needed and never destroying rows. Populate sets startY from the contest and login state and
 * paints one row per entry. The top three of a non-contest ranking get cups, and a hidden spacer
 * row follows any entry flagged emptyLineAfter. Leftover rows are hidden, then endY is set and the
 * list scrolls back to the start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RollingList : Roller
{
	public GameObject itemPrefab;

	public List<RollingListItem> items;

	public Transform[] cups; //has to be ordered 1st, 2nd, 3rd

    public float nextItemY;
    public float itemHeight;

	public void Populate(Ranking ranking)
	{
		gameObject.SetActive(true);

		HideCups();

		if (ranking.isContest)
		{
			if (User.HasFB())
			{
				if (ranking.contestActive)
				{
					startY = -0.9f;
				}
				else
				{
					startY = -0.7f;
				}
			}
			else
			{
				startY = -0.7f;
			}
		}
		else
		{
			startY = 0f;
		}

		List<RankingItem> rankItems = ranking.items;

		// Grows the pool to one row per entry. Spacer rows are added below when needed.
		for (int i = items.Count; i < rankItems.Count; i++)
		{
			CreateItem();
		}

		// Counts the spacers so far, each shifting later entries down one row: with a spacer after
		// entry 2, entry 3 lands on row 4.
		int skipped = 0;
		for (int i = 0; i < rankItems.Count; i++)
		{
			int rank = rankItems[i].rank;
			if (!ranking.isContest && rank < 4)
			{
				items[i + skipped].SetCup(cups[rank - 1]);
			}

			items[i + skipped].Paint(rankItems[i], ranking.isContest);

			if (rankItems[i].emptyLineAfter)
			{
				if (items.Count <= rankItems.Count + skipped)
				{
					CreateItem();
				}
				skipped += 1;
				items[i + skipped].Hide();
			}
		}

		for (int i = rankItems.Count + skipped; i < items.Count; i++)
		{
			items[i].Hide();
		}

		// Five rows fit without scrolling: 8 rows of height 0.1 give an endY of 0.3, and five or
		// fewer give 0. This replaces the endY accumulated by CreateItem.
		endY = Mathf.Clamp((rankItems.Count + skipped - 5) * itemHeight, 0f, float.MaxValue);

		Reset();
	}

	void CreateItem()
	{
		GameObject go = (GameObject)Instantiate(itemPrefab);
		Transform gotr = go.transform;
		gotr.parent = tf;
		gotr.localPosition = new Vector3(0f, nextItemY, 0f);
		nextItemY -= itemHeight;
		// Rows stack downward one itemHeight apart, from nextItemY.
		endY += itemHeight;

		items.Add(go.GetComponent<RollingListItem>());
	}

	void HideCups()
	{
		foreach (var cup in cups)
		{
			cup.gameObject.SetActive(false);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
