/*
 * Two-page rankings screen: page 0 shows firstRanking, which may carry a contest, and page 1 shows
 * secondRanking. Each Ranking is fetched once and marked fresh on success. Switching pages reuses
 * fresh data or fetches again while the loading label shows. A ranking's callbacks only redraw if
 * their page is current, and a first-page result with no active contest jumps to page 1. Hide
 * cancels both requests and clears freshness, and a Facebook login forces a refetch.
 */
using UnityEngine;

public class RankingPane : MonoBehaviour, IHardwareBackable
{
    public Ranking firstRanking;
    public Ranking secondRanking;
	public RollingList rollingList;

    /// <summary>
    /// Holds 0 or 1. Callbacks compare against it, so a late reply for the other page is marked
    /// fresh but not drawn.
    /// </summary>
    private int page;
    private bool isFirstRankingFresh;
    private bool isSecondRankingFresh;

	public GameObject loadingLabel;
	public GameObject errorLabel;

	public RankingNotification contestActiveNotif;
	public RankingNotification contestInactiveNotif;
    public GameObject friendInviteBonusDisplay;
    public GameObject loginFBPrompt;

    public ButtonFlipper buttonFlipper;

    void Awake()
    {
        firstRanking.SetActions(FirstRankingGetSuccess, FirstRankingGetFail);
        secondRanking.SetActions(SecondRankingGetSuccess, SecondRankingGetFail);

        // Removed in OnDestroy so the static event does not call into a destroyed pane.
        User.LoggedIntoFB += ForceRefresh;
    }

    void OnDestroy()
    {
        User.LoggedIntoFB -= ForceRefresh;
    }

    void FirstRankingGetSuccess()
    {
        isFirstRankingFresh = true;
        if (page == 0)
        {
            if (firstRanking.contestActive)
            {
                PopulateCurrentPage();
            }
            else
            {
                // With no active contest, page 0 is skipped. SwitchPageTo then shows
                // secondRanking, fetching it first if it is not fresh.
                SwitchToSecondPageAction();
            }
        }
    }

    void FirstRankingGetFail()
    {
        if (page == 0)
        {
            ToggleError(true);
            ToggleLoading(false);
        }
    }

    void SecondRankingGetSuccess()
    {
        isSecondRankingFresh = true;
        if (page == 1)
        {
            PopulateCurrentPage();
        }
    }

    void SecondRankingGetFail()
    {
        if (page == 1)
        {
            ToggleError(true);
            ToggleLoading(false);
        }
    }

    void PopulateCurrentPage()
    {
        ToggleLoading(false);

		if (page == 0)
		{
            rollingList.Populate(firstRanking);

			if (User.HasFB())
			{
				if (firstRanking.contestActive)
				{
					contestActiveNotif.Set(firstRanking.rankTitle, firstRanking.rankMessage, firstRanking.url);
					contestInactiveNotif.Toggle(false);

                    // The invite bonus is offered once per contest, only while the last rewarded
                    // contest id is below the current one.
                    friendInviteBonusDisplay.SetActive(User.LastInvitedFriendsContestID < firstRanking.contestId);
				}
				else
				{
					contestInactiveNotif.Set(firstRanking.rankTitle, firstRanking.rankMessage, firstRanking.url);
					contestActiveNotif.Toggle(false);
				}

			    loginFBPrompt.SetActive(false);
			}
			else
			{
                loginFBPrompt.SetActive(true);
				contestActiveNotif.Toggle(false);
				contestInactiveNotif.Toggle(false);
			}
		}
		else if (page == 1)
		{
            rollingList.Populate(secondRanking);

            loginFBPrompt.SetActive(false);
			contestActiveNotif.Toggle(false);
			contestInactiveNotif.Toggle(false);
		}

        // Runs after Populate has set a new startY, so the list scrolls back to the top of the new
        // layout.
        rollingList.Reset();
    }

    void ToggleLoading(bool enable)
    {
        loadingLabel.SetActive(enable);
    }

    void ToggleError(bool enable)
    {
        errorLabel.SetActive(enable);
    }

    void SwitchPageTo(int newPage)
    {
        // Requests for the current page are ignored, so repeated taps neither refetch nor flip the
        // buttons again.
        if (page != newPage)
        {
            ToggleError(false);
            rollingList.Hide();
            page = newPage;
            GetRankingForCurrentPage();
            buttonFlipper.Flip();
        }
    }

    /// <summary>
    /// Fresh data is drawn immediately. Otherwise a fetch starts and the success or fail callback
    /// finishes the job.
    /// </summary>
    void GetRankingForCurrentPage()
    {
        if (page == 0)
        {
            if (isFirstRankingFresh)
            {
                PopulateCurrentPage();
            }
            else
            {
                firstRanking.GetRanking();
                ToggleLoading(true);
            }
        }
        else
        {
            if (isSecondRankingFresh)
            {
                PopulateCurrentPage();
            }
            else
            {
                secondRanking.GetRanking();
                ToggleLoading(true);
            }
        }
    }

    /// <summary>
    /// Marks both rankings stale but refetches only the current page. The other page is fetched
    /// when it is switched to.
    /// </summary>
    void ForceRefresh()
    {
        isFirstRankingFresh = false;
        isSecondRankingFresh = false;
        GetRankingForCurrentPage();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        PopupManager.ChangedLocation(PopupManager.MenuLocation.Ranking);

        page = 0;
        rollingList.Hide();
        GetRankingForCurrentPage();
        buttonFlipper.Reset();

		FlurryUniversal.LogEvent("RANK BUTTON");

        HardwareBackHandler.Register(this);
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        firstRanking.Cancel();
        secondRanking.Cancel();
        // Cleared so that the next Show fetches new data.
        isFirstRankingFresh = isSecondRankingFresh = false;

		ToggleError(false);
		ToggleLoading(false);

        PopupManager.ChangedLocation(PopupManager.MenuLocation.Main);

        HardwareBackHandler.Deregister(this);
    }

    void SwitchToFirstPageAction()
    {
        SwitchPageTo(0);
		FlurryUniversal.LogEvent("RANK BUTTON");
    }

    void SwitchToSecondPageAction()
    {
        SwitchPageTo(1);
		FlurryUniversal.LogEvent("RANK OVERALL BUTTON");
    }

    void InviteFriendsAction()
    {
        FBConnection.InviteFriends(FriendsInvited);
    }

    void FriendsInvited()
    {
        // Uses the same guard as the bonus display: 1000 coins are granted at most once per
        // contest id, and recording the id closes the offer.
        if (User.LastInvitedFriendsContestID < firstRanking.contestId)
        {
            PlayerInfo.Coins += 1000;
            User.LastInvitedFriendsContestID = firstRanking.contestId;
            friendInviteBonusDisplay.SetActive(false);
        }
    }

	void OpenURLAction()
	{
		Application.OpenURL(firstRanking.url);
	}

    public void HardwareBackAction()
    {
        UIControl.instance.HideRankingsAction();
    }
}
