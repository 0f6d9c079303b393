/*
 * Shows one of three high-score lists, either friends, daily world or all-time world, with the
 * login, invite or loading widgets that fit the player's state. The list is rebuilt each time the
 * window is enabled. An animated toggle slides the window up, moves on to the next list type and
 * slides it back. Keyboard input and the private button handlers forward to GameManager.
 */
using UnityEngine;

public class ScoresWindowController : WindowController
{
    private enum HighScoreListType
    {
        WorldDailyTop,
        FriendTop,
        WorldAlltimeTop
    }

    #region Variables

    public MenuHighScoreList highScoreList;

    public GameObject inviteFriendsButton;

    public GameObject loginFacebookButton;

    public GameObject nextHighScoreListButton;

    public GameObject continueButton;

    public tk2dTextMesh headerText;

    public tk2dTextMesh loginFacebookInfoText;

    public GameObject loadingTopText;

    private Vector3 continueStartPosition;
    private Vector3 nextHighScoreButtonStartPosition;

    /// <summary>
    /// This field is left uninitialized, so it starts at the first enum member, WorldDailyTop.
    /// </summary>
    private HighScoreListType shownHighscoreList;

    #endregion Variables

    #region Initialization

    public void UpdateWindow()
    {
        SetHighscoreList();
    }

    private void OnEnable()
    {
        UpdateWindow();
    }

    private void Awake()
    {
        continueStartPosition = continueButton.transform.localPosition;
        nextHighScoreButtonStartPosition = nextHighScoreListButton.transform.localPosition;
    }

    #endregion Initialization

    #region Highscore list

    public void SetHighscoreList()
    {
        GameManager gm = Singleton<GameManager>.Instance;

        // Every optional widget is first reset to its default, with only the list visible. Each
        // branch below then turns on just what its case needs.
        inviteFriendsButton.SetActive(false);
        loginFacebookButton.SetActive(false);
        loginFacebookInfoText.gameObject.SetActive(false);
        highScoreList.gameObject.SetActive(true);
        loadingTopText.gameObject.SetActive(false);

        if (shownHighscoreList == HighScoreListType.FriendTop)
        {
            headerText.text = "Friends Top";
            if (gm.IsPlayerLoggedIn())
            {
                highScoreList.SetEntries(gm.FriendTop);
                inviteFriendsButton.SetActive(true);
            }
            else
            {
                // A friends list cannot be shown without login, so the list is replaced by the
                // login prompt and button.
                highScoreList.gameObject.SetActive(false);
                loginFacebookInfoText.gameObject.SetActive(true);
                loginFacebookButton.gameObject.SetActive(true);
            }
        }
        else if (shownHighscoreList == HighScoreListType.WorldDailyTop)
        {
            headerText.text = "Daily World Top";
            // World lists show a loading text until GameManager reports worldTopFetched. Once
            // fetched, an invite button is shown to logged-in players and a login button to the
            // others.
            if (gm.worldTopFetched)
            {
                highScoreList.SetEntries(gm.WorldDailyTop);
                if (gm.IsPlayerLoggedIn())
                {
                    inviteFriendsButton.gameObject.SetActive(true);
                }
                else
                {
                    loginFacebookButton.gameObject.SetActive(true);
                }
            }
            else
            {
                loadingTopText.gameObject.SetActive(true);
            }
        }
        else if(shownHighscoreList == HighScoreListType.WorldAlltimeTop)
        {
            headerText.text = "Wall of Fame";
            if (gm.worldTopFetched)
            {
                highScoreList.SetEntries(gm.WorldAlltimeTop);
                if (gm.IsPlayerLoggedIn())
                {
                    inviteFriendsButton.gameObject.SetActive(true);
                }
                else
                {
                    loginFacebookButton.gameObject.SetActive(true);
                }
            }
            else
            {
                loadingTopText.gameObject.SetActive(true);
            }
        }
    }

    #endregion Highscore list

    #region Animation

    public System.Collections.IEnumerator AnimatedToggleHighscoreList()
    {
        // The window is moved 21 units up over 66% of moveAnimationTime. The list is switched only
        // after that wait, so the swap happens while the window is away.
        Vector3 moveTargetPosition = transform.localPosition;
        moveTargetPosition.y += 21;
        StartCoroutine(MoveWindow(transform.localPosition, moveTargetPosition, true, moveAnimationTime * 0.66f, true));
        yield return new WaitForSeconds(moveAnimationTime * 0.66f);

        // Just actual toggling the world/friends highscore list
        if (shownHighscoreList == HighScoreListType.FriendTop)
        {
            shownHighscoreList = HighScoreListType.WorldAlltimeTop;
        }
        else if(shownHighscoreList == HighScoreListType.WorldAlltimeTop)
        {
            shownHighscoreList = HighScoreListType.WorldDailyTop;
        }
        else
        {
            shownHighscoreList = HighScoreListType.FriendTop;
        }
        SetHighscoreList();

        StartCoroutine(MoveWindow(transform.localPosition, activatedTargetPosition, true, moveAnimationTime * 0.66f, true));
    }

    #endregion Animation

    #region User interactions

    // Update is called once per frame
    void Update()
    {
        // Space, Return and Escape all restart through Continue.
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
        {
            Continue();
        }
    }

    private void ToggleHighscoreList()
    {
        StartCoroutine(AnimatedToggleHighscoreList());
    }

    /// <summary>
    /// Continue play
    /// </summary>
    private void Continue()
    {
        Singleton<GameManager>.Instance.RestartNow();
    }

    private void InviteFriends()
    {
        Singleton<GameManager>.Instance.InviteFriends();
    }

    private void Login()
    {
        Singleton<GameManager>.Instance.Loginfb();
    }

    #endregion User interactions
}
