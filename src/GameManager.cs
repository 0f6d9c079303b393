using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Globalization;
using Facebook;

public class GameManager : Singleton<GameManager>
{
    [HideInInspector]
    public int assumedScreenDpi = 219;

    public enum SOMEStatus
    {
        none,
        initializing,
        loggingIn,
        fetchingInfo, // info download: used to fetch data after User information has been done
        sendingInfo, // info sending, used to upload information or when sending errors
        connectFailed,
        connected,
        fetchingUpdatedInfo,
        sendingUpdatedInfo
    }

    public PlayerControl player;
    public GameObject startLine;
    public GameObject finishLine;
    public GameObject hurdlePrefab;
    public ResultWindowController resultWindowPrefab;
    ResultWindowController resultWindow = null;
    public WindowController superSkillInfoWindowPrefab;
    public SuperSkillWindowController superSkillInfoWindow = null;
    public ScoresWindowController leaderboardsWindowPrefab;
    ScoresWindowController leaderboardsWindow = null;
    public WindowController gameMenuWindowPrefab;
    GameMenuWindowController gameMenuWindow = null;
    public SettingsWindowController settingsWindowPrefab;
    SettingsWindowController settingsWindow = null;
    public ControlsAdjustWindowController controlsAdjustWindowPrefab;
    ControlsAdjustWindowController controlsAdjustWindow = null;
    public GameInfoWindowController gameInfoWindowPrefab;
    GameInfoWindowController gameInfoWindow = null;
    public RateWindowController rateWindowPrefab;
    RateWindowController rateWindow = null;
    public WelcomeWindowController welcomeWindowPrefab;
    WelcomeWindowController welcomeWindow = null;
    public CountrySelectionWindowController countrySelectionWindowPrefab;
    public CountrySelectionWindowController countrySelectionWindow = null;
    private tk2dUIItem superSkillInfoButton;
    private tk2dUIItem backgroundButton;
    private GameObject helpGameObject;
    public tk2dUIItem helpButton;
    public tk2dUIItem countryButton;
    private Transform centerCameraAnchor;
    public bool loadGameAtStartup = true;
    public bool askRating;
    public int gameStartCount;

    private string gameVersion = "1.0.3";
    private string playerId = "Me";
    private string playerName = "Me";
    private string playerCountryCode = null;
    private SOMEStatus currentSOMEStatus = SOMEStatus.none;
    private float lastSOMEStatusUpdateTime;
    private float onFacebookInitCompleteLastExecuteTime = -10.0f;
    private bool facebookInitCalled;
    private float timeScaleBeforeSomeSuspend;
    private bool ratingAsked;
    private bool shouldAskCountryCode;
    private bool restarted;
    private bool audioEnabled = true;

    // friend lists: id -> friend info
    private Dictionary<string, FacebookFriendInfo> friends = new Dictionary<string, FacebookFriendInfo>();
    // list of friends who joined after invitation
    public List<string> joinedInvitedFriends = new List<string>();
    // friends who were invited by sending game request and haven't received the game yet
    public Dictionary<string, List<string>> pendingInvites = new Dictionary<string, List<string>>();

    // dev fields
    public string devFBIdAndName;
    Dictionary<string, FacebookFriendInfo> devFriends = new Dictionary<string, FacebookFriendInfo>() {
        { "100000000000001", new FacebookFriendInfo("100000000000001", "Alex Example", true) },
        { "100000000000002", new FacebookFriendInfo("100000000000002", "Sam Sample", true) },
        { "Sam Sample", new FacebookFriendInfo("Sam Sample", "Sam Sample", true) },
        { "Sam Testing", new FacebookFriendInfo("Sam Testing", "Sam Testing", true) },
        { "100000000000003", new FacebookFriendInfo("100000000000003", "?????????????????????????????????????????????????", true) }
    };
    List<string> devJoinedInvitedFriends = new List<string>();

    // flag sprites
    private Dictionary<string, Sprite> countryFlagSprites = new Dictionary<string, Sprite>();

    // performance record
    private PerformanceRecord currentPerformRecord;
    private PerformanceRecord previousPerformRecord;
    private List<PerformanceRecord> throwRecords = new List<PerformanceRecord>();

    /*
     *  default leaderboard lists
     */
    private HighScoreList _friendTop;
    private HighScoreList _worldDailyTop;
    private HighScoreList _worldAlltimeTop;

    public HighScoreListEntry targetFriendTopEntry;
    public HighScoreListEntry targetWorldDailyTopEntry;
    public HighScoreListEntry targetWorldAlltimeTopEntry;

    public bool worldTopFetched;
    public bool friendTopFetched;
    private float leaderBoardsRefreshTime = 0.0f;
    public float todaysBestResult;
    private float alltimeBestResult;
    public float previousTodaysBestResult;
    public float previousAlltimeBestResult;
    public int? previousWorldDailyTopRank;
    public int? previousWorldAlltimeTopRank;
    public int? previousFriendTopRank;
    public float? previousWorldDailyTopScore;
    public float? previousWorldAlltimeTopScore;
    public float? previousFriendTopScore;
    public string todayString;

    public Color sysFontColor;
    public Color enabledButtonColor;
    public Color selectedButtonColor;
    public Color disabledButtonColor;
    public GameObject watermarkText;
    public Dictionary<string, float> superSkillResults = new Dictionary<string, float>();
    private bool reloading;

    /*
     *  accessors
     */
    public float AlltimeBestResult
    {
        get { return alltimeBestResult; }
        set { alltimeBestResult = value; }
    }

    public string GetVersion()
    {
        return gameVersion;
    }

    public string GetOS()
    {
        return "Android";
    }

    public string PlayerName
    {
        get { return playerName; }
        set { playerName = value; }
    }

    public string PlayerId
    {
        get { return playerId; }
        set { playerId = value; }
    }

    public string PlayerCountryCode
    {
        get { return playerCountryCode; }
        set
        {
            playerCountryCode = value;
            SetCountryButtonFlag();
        }
    }

    public void SetLoadedPlayerCountryCode(string code)
    {
        playerCountryCode = code;
    }

    void SetCountryButtonFlag()
    {
        if (countryButton != null) {
            bool wasActive = countryButton.gameObject.activeInHierarchy;
            countryButton.gameObject.SetActive(true);
            SpriteRenderer spriterenderer = countryButton.gameObject.GetComponentInChildren<SpriteRenderer>();
            spriterenderer.sprite = GameManager.Instance.GetCountryFlagSprite(playerCountryCode);
            countryButton.gameObject.SetActive(wasActive);
        } else {
            Debug.LogError("GameManager::SetCountryButtonFlag - country button was null - could not set flag sprite for country " + playerCountryCode);
        }
    }

    void Awake() { }

    void Start()
    {
        if (GameManager.Instance != this) {
            Destroy(gameObject);
            return;
        }

        Application.targetFrameRate = 60;

        SetButtonDefaultPositions();

        todayString = FormatAsDate(DateTime.Now);
        SaveLoad.Load();

        GA.SettingsGA.Build = gameVersion;
        SelsarenScoresApi.Instance.appVersion = gameVersion;
        SelsarenScoresApi.Instance.osInfo = GetOS();

        if (PlayerId == "Me") {
            StartCoroutine(GetScoresFromServer());
        } else {
            Loginfb();
        }

        DontDestroyOnLoad(gameObject);

        // load first scene
        StartCoroutine(SetScene());
        AdManager.Instance.InitializeAds();

        gestureReader.RegisterPressHandler(PressHandler);
        gestureReader.RegisterMoveHandler(MoveHandler);
        gestureReader.RegisterReleaseHandler(ReleaseHandler);
        GA.API.Design.NewEvent("GameRun", gameStartCount);
    }

    void OnLevelWasLoaded()
    {
        if (GameManager.Instance != this) {
            Destroy(gameObject);
            return;
        }

        StartCoroutine(SetScene());
    }

    IEnumerator SetScene()
    {
        reloading = false;

        previousPerformRecord = currentPerformRecord;
        currentPerformRecord = new PerformanceRecord();
        throwRecords.Add(currentPerformRecord);

        UpdateTargetTopEntries();

        while (GameObject.Find("JavelinMan") == null) {
            yield return true;
        }
        player = GameObject.Find("JavelinMan").GetComponent<PlayerControl>();

        while (GameObject.Find("FinishLine") == null) {
            yield return true;
        }
        finishLine = GameObject.Find("FinishLine");
        finishLine.transform.FindChild("HelpVisualization").gameObject.SetActive(false);

        while (GameObject.Find("StartLine") == null) {
            yield return true;
        }
        startLine = GameObject.Find("StartLine");
        startLine.transform.FindChild("HelpVisualization").gameObject.SetActive(false);

        while(GameObject.Find("Anchor (MiddleCenter)") == null) {
            yield return true;
        }
        centerCameraAnchor = GameObject.Find("Anchor (MiddleCenter)").transform;

        while (GameObject.Find("SuperSkillText") == null) {
            yield return true;
        }
        tk2dTextMesh superSkillText = GameObject.Find("SuperSkillText").GetComponent<tk2dTextMesh>();

        while (GameObject.Find("SuperSkillInfoButton") == null) {
            yield return true;
        }
        superSkillInfoButton = GameObject.Find("SuperSkillInfoButton").GetComponent<tk2dUIItem>();

        while (GameObject.Find("BackgroundButton") == null) {
            yield return true;
        }
        backgroundButton = GameObject.Find("BackgroundButton").GetComponent<tk2dUIItem>();

        while (GameObject.Find("GameMenuButton") == null) {
            yield return true;
        }
        gameMenuButton = GameObject.Find("GameMenuButton").GetComponent<tk2dUIItem>();

        while (GameObject.Find("RestartButton") == null) {
            yield return true;
        }
        restartButton = GameObject.Find("RestartButton").GetComponent<tk2dUIItem>();
        restartButton.gameObject.SetActive(false);

        while (GameObject.Find("HelpButton") == null) {
            yield return true;
        }
        helpButton = GameObject.Find("HelpButton").GetComponent<tk2dUIItem>();

        while (GameObject.Find("HelpGameObject") == null) {
            yield return true;
        }
        helpGameObject = GameObject.Find("HelpGameObject");

        while (GameObject.Find("WatermarkText") == null) {
            yield return true;
        }
        watermarkText = GameObject.Find("WatermarkText");
        watermarkText.SetActive(false);

        superSkillInfoButton.OnClick += EnableSuperSkillInfoWindow;
        backgroundButton.OnClick += BackgroundTapHandler;
        gameMenuButton.OnClick += EnableGameMenuWindow;
        helpButton.OnClick += EnableHelp;
        restartButton.OnClick += RestartNow;
        isHelpOn = false;
        helpGameObject.SetActive(false);
        helpGameObject.transform.parent = centerCameraAnchor;
        helpGameObject.transform.localPosition = Vector3.zero;

        while (GameObject.Find("CountryButton") == null) {
            yield return true;
        }
        countryButton = GameObject.Find("CountryButton").GetComponent<tk2dUIItem>();
        SetCountryButtonFlag();
        countryButton.OnClick += EnableCountrySelection;

        resultWindow = Instantiate(resultWindowPrefab) as ResultWindowController;
        resultWindow.gameObject.SetActive(false);
        resultWindow.transform.parent = centerCameraAnchor;

        superSkillInfoWindow = Instantiate(superSkillInfoWindowPrefab) as SuperSkillWindowController;
        superSkillInfoWindow.gameObject.SetActive(false);
        superSkillInfoWindow.transform.parent = centerCameraAnchor;

        leaderboardsWindow = Instantiate(leaderboardsWindowPrefab) as ScoresWindowController;
        leaderboardsWindow.gameObject.SetActive(false);
        leaderboardsWindow.transform.parent = centerCameraAnchor;

        gameMenuWindow = Instantiate(gameMenuWindowPrefab) as GameMenuWindowController;
        gameMenuWindow.gameObject.SetActive(false);
        gameMenuWindow.transform.parent = centerCameraAnchor;

        settingsWindow = Instantiate(settingsWindowPrefab) as SettingsWindowController;
        settingsWindow.gameObject.SetActive(false);
        settingsWindow.transform.parent = centerCameraAnchor;

        controlsAdjustWindow = Instantiate(controlsAdjustWindowPrefab) as ControlsAdjustWindowController;
        controlsAdjustWindow.gameObject.SetActive(false);
        controlsAdjustWindow.transform.parent = centerCameraAnchor;

        gameInfoWindow = Instantiate(gameInfoWindowPrefab) as GameInfoWindowController;
        gameInfoWindow.gameObject.SetActive(false);
        gameInfoWindow.transform.parent = centerCameraAnchor;

        countrySelectionWindow = Instantiate(countrySelectionWindowPrefab) as CountrySelectionWindowController;
        countrySelectionWindow.gameObject.SetActive(false);
        countrySelectionWindow.transform.parent = centerCameraAnchor;

        for (int i = 0; i < 10; ++i) {
            GameObject hurdle = Instantiate(hurdlePrefab) as GameObject;
            Vector3 position = startLine.transform.position;
            position.x += (13.75f + i * 9.14f) * 1.278f;
            hurdle.transform.position = position;
        }

        player.alltimeBestResult = alltimeBestResult;

        DateTime day = DateTime.Now;
        for (int i = 0; i < 7; ++i) {
            if (superSkillResults.ContainsKey(FormatAsDate(day))) {
                player.superSkillDistances[i] = superSkillResults[FormatAsDate(day)];
            }
            day = day.AddDays(-1.0);
        }

        player.UpdateSuperSkill();
        superSkillText.text = "Super Skill: " + Mathf.RoundToInt(player.superSkill);

        // set ads for Start
        AdManager.Instance.HideAds();

        while (GameObject.Find("ThrowButton") == null) {
            yield return true;
        }
        GameObject throwButton = GameObject.Find("ThrowButton");
        while (GameObject.Find("RunLeftFootButton") == null) {
            yield return true;
        }
        GameObject leftStepButton = GameObject.Find("RunLeftFootButton");
        while (GameObject.Find("RunRightFootButton") == null) {
            yield return true;
        }
        GameObject rightStepButton = GameObject.Find("RunRightFootButton");

        throwButton.transform.parent = centerCameraAnchor;
        leftStepButton.transform.parent = centerCameraAnchor;
        rightStepButton.transform.parent = centerCameraAnchor;

        Vector3 newThrowButtonPos = Camera.main.ScreenPointToRay(throwButtonPos).GetPoint(0.0f);
        newThrowButtonPos.z = throwButton.transform.position.z;
        throwButton.transform.position = newThrowButtonPos;

        Vector3 newLeftStepButtonPos = Camera.main.ScreenPointToRay(leftStepButtonPos).GetPoint(0.0f);
        newLeftStepButtonPos.z = leftStepButton.transform.position.z;
        leftStepButton.transform.position = newLeftStepButtonPos;

        Vector3 newRightStepButtonPos = Camera.main.ScreenPointToRay(rightStepButtonPos).GetPoint(0.0f);
        newRightStepButtonPos.z = rightStepButton.transform.position.z;
        rightStepButton.transform.position = newRightStepButtonPos;

        throwButton.transform.localScale = new Vector3(buttonScale, buttonScale, buttonScale);
        rightStepButton.transform.localScale = new Vector3(buttonScale, buttonScale, buttonScale);
        leftStepButton.transform.localScale = new Vector3(-buttonScale, buttonScale, buttonScale);

        ActivateCountryButton();

        if (gameStartCount == 0 && performanceNumber == 0) {
            // this is the very first run, don't drift the help visualization button away
        } else {
            helpButton.gameObject.GetComponent<SimpleObjectMover>().enabled = false;
        }

        if (!audioEnabled) {
            AudioListener.volume = 0.0f;
        }

        ReduceInertiaFromScene();
    }

    void ReduceInertiaFromScene()
    {
        Rigidbody2D[] rigidbodies = FindObjectsOfType<Rigidbody2D>();
        foreach (Rigidbody2D body in rigidbodies) {
            body.inertia = body.inertia / 5.0f;
        }
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("http://hurdles.selsaren.com/privacypolicy.php");
    }

    public void EnableHelp()
    {
        StartCoroutine(EnableHelpRoutine());
    }

    public void EnableCountrySelection()
    {
        if (!countrySelectionWindow.gameObject.activeInHierarchy &&
            !resultWindow.gameObject.activeInHierarchy) {

            player.enabled = false;
            Score.Instance.gameObject.SetActive(false);

            PlayerControl.Instance.HideTouchControlButtons();
            helpButton.gameObject.SetActive(false);

            CoachController.Instance.DisableMessage();
            helpGameObject.SetActive(false);

            countrySelectionWindow.ActivateWindow();
            countrySelectionWindow.countrySelectionList.SetEntries();
        }
    }

    public bool IsFriend(string friendPlayerId)
    {
        if (PlayerId == friendPlayerId) {
            return true;
        }

        if (friends.ContainsKey(friendPlayerId)) {
            return true;
        }

        return false;
    }

    IEnumerator EnableHelpRoutine()
    {
        if (!isHelpOn)
        {
            if (welcomeWindow != null && welcomeWindow.gameObject.activeInHierarchy)
            {
                welcomeWindow.DeactivateWindow();
                yield return new WaitForSeconds(welcomeWindow.moveAnimationTime);
            }

            player.ShowTouchControlButtons();
            helpGameObject.SetActive(true);
            helpButton.gameObject.SetActive(false);
            gameMenuButton.gameObject.SetActive(false);
            isHelpOn = true;

            CoachController.Instance.DisableMessage();

            superSkillInfoButton.gameObject.SetActive(false);
            countryButton.gameObject.SetActive(false);
        }
    }

    public bool IsHelpOn()
    {
        return isHelpOn;
    }

    public void DisableHelpButtons()
    {
        helpButton.gameObject.SetActive(false);
        superSkillInfoButton.gameObject.SetActive(false);
        countryButton.gameObject.SetActive(false);
    }

    public void EnableRestartButton()
    {
        gameMenuButton.gameObject.SetActive(false);
        restartButton.gameObject.SetActive(true);
    }

    public void DisableRestartButton()
    {
        restartButton.gameObject.SetActive(false);
    }

    public void SetButtonDefaultPositions()
    {
        ReadButtonPositions();

        GameObject throwButton = GameObject.Find("ThrowButton");

        float available_h = Screen.height;
        if (Screen.dpi == 0) {
            // editor is always 0
            buttonScale = 1.0f;
            return;
        }
        float available_screen_h_in_mm = available_h / Screen.dpi * 25.4f;
        // assumes that all buttons have the same sprite
        // first two coords should start from center of the button

        Vector3 center = throwButton.collider.bounds.center;
        float sprite_width_in_units = throwButton.collider.bounds.extents.x;
        Vector2 coord1 = Camera.main.WorldToScreenPoint(center);
        Vector2 coord2 = Camera.main.WorldToScreenPoint(center + new Vector3(sprite_width_in_units, 0, 0));

        float diff = (coord1 - coord2).magnitude;
        float normalized_diff = diff / Screen.dpi * 25.4f;

        float newButtonScale = Mathf.Min(15.0f / normalized_diff, available_screen_h_in_mm / 4.0f / normalized_diff);

        buttonScale = newButtonScale;
    }

    public void ReadButtonPositions()
    {
        GameObject throwButton = GameObject.Find("ThrowButton");
        GameObject leftStepButton = GameObject.Find("RunLeftFootButton");
        GameObject rightStepButton = GameObject.Find("RunRightFootButton");

        throwButtonPos = Camera.main.WorldToScreenPoint(throwButton.transform.position);
        leftStepButtonPos = Camera.main.WorldToScreenPoint(leftStepButton.transform.position);
        rightStepButtonPos = Camera.main.WorldToScreenPoint(rightStepButton.transform.position);
    }

    private void PressHandler(int fingerId, GestureInfo gestureInfo)
    {
        if (adjustingControls) {
            Ray ray = Camera.main.ScreenPointToRay(gestureInfo.LastTouch.position);
            RaycastHit hitInfo;
            bool hit = Physics.Raycast(ray, out hitInfo, 1000.0f);

            if (hit) {
                Collider targetCollider = hitInfo.collider;
                GameObject targetObject = targetCollider.gameObject;
                if (targetObject.transform.FindChild ("AdjustableControl") != null) {
                    dragUIItem = targetObject;
                    dragStartPosition = targetObject.transform.position;
                }
            }
        }

        if (isHelpOn) {
            HelpController controllerToSkip = helpGameObject.GetComponent<HelpController>();
            if (controllerToSkip != null) {
                controllerToSkip.SetSkipPressed();
            }
        }
    }

    private void ReleaseHandler(int fingerId, GestureInfo gestureInfo)
    {
        if (countrySelectionWindow != null && countrySelectionWindow.gameObject.activeInHierarchy) {
            countrySelectionWindow.ReleaseHandler(gestureInfo);
        } else {
            dragUIItem = null;
            if (lastSwipeButton != null) {
                lastSwipeButton.GetComponent<tk2dUIItem>().Release();
                lastSwipeButton = null;
            }
        }
    }

    private void BackgroundTapHandler()
    {
        if (player.GetCurrentPerformPhase() == PlayerControl.PerformPhase.Waiting) {
            player.OnReadyTapReceived();
        }
    }

    private void MoveHandler(int fingerId, GestureInfo gestureInfo)
    {
        if (adjustingControls) {
            if (dragUIItem) {
                Ray ray = Camera.main.ScreenPointToRay(gestureInfo.LastTouch.position);
                Vector3 pos = ray.GetPoint(1.0f);
                Vector3 setPos = dragStartPosition;
                setPos.x = pos.x; setPos.y = pos.y;
                dragUIItem.transform.position = setPos;
            }
        } else {
            Ray ray = Camera.main.ScreenPointToRay(gestureInfo.LastTouch.position);
            RaycastHit hitInfo;
            bool hit = Physics.Raycast(ray, out hitInfo, 1000.0f);

            if (hit) {
                // swipe handling
                Collider targetCollider = hitInfo.collider;
                GameObject targetObject = targetCollider.gameObject;
                if (targetObject.transform.FindChild ("SwipeButton") != null) {
                    if (targetObject != lastSwipeButton) {
                        if (lastSwipeButton != null) {
                            lastSwipeButton.GetComponent<tk2dUIItem>().Release();
                        }
                        targetObject.GetComponent<tk2dUIItem>().Press(new tk2dUITouch(gestureInfo.LastTouch.phase, gestureInfo.LastTouch.fingerId, gestureInfo.LastTouch.position, gestureInfo.LastTouch.deltaPosition, gestureInfo.LastTouch.deltaTime));
                        lastSwipeButton = targetObject;
                    }
                }
            } else if (lastSwipeButton != null) {
                lastSwipeButton.GetComponent<tk2dUIItem>().Release();
                lastSwipeButton = null;
            }
        }
    }

    public void EnableSuperSkillInfoWindow()
    {
        if (!superSkillInfoWindow.gameObject.activeInHierarchy &&
            !resultWindow.gameObject.activeInHierarchy)
        {
            player.enabled = false;
            Score.Instance.gameObject.SetActive(false);

            PlayerControl.Instance.HideTouchControlButtons();
            helpButton.gameObject.SetActive(false);

            CoachController.Instance.DisableMessage();
            helpGameObject.SetActive(false);

            superSkillInfoWindow.ActivateWindow();
        }
    }

    public bool IsGameMenuOn()
    {
        return gameMenuWindow.gameObject.activeInHierarchy;
    }

    public void EnableGameInfoWindow()
    {
        if (gameMenuWindow.currentOperation == WindowController.Operation.None &&
            gameInfoWindow.currentOperation == WindowController.Operation.None)
        {
            gameMenuWindow.DeactivateWindow();
            gameInfoWindow.ActivateWindow();
        }
    }

    public void EnableGameMenuWindow()
    {
        if (gameMenuWindow.gameObject.activeInHierarchy) {
            gameMenuWindow.Continue();
        } else if (settingsWindow.gameObject.activeInHierarchy) {
            settingsWindow.Continue();
        } else if (controlsAdjustWindow.gameObject.activeInHierarchy) {
            controlsAdjustWindow.Continue();
        } else if (superSkillInfoWindow.gameObject.activeInHierarchy) {
            superSkillInfoWindow.Continue();
        } else if (countrySelectionWindow.gameObject.activeInHierarchy) {
            countrySelectionWindow.Continue();
        } else if (gameInfoWindow.gameObject.activeInHierarchy) {
            gameInfoWindow.Continue();
        } else if (!gameMenuWindow.gameObject.activeInHierarchy) {
            player.enabled = false;
            Score.Instance.gameObject.SetActive(false);

            CoachController.Instance.DisableMessage();
            helpGameObject.SetActive(false);

            gameMenuWindow.ActivateWindow();
            AdManager.Instance.ShowAds();

            PlayerControl.Instance.HideTouchControlButtons();
            helpButton.gameObject.SetActive(false);
        }
    }

    public void EnableLeaderboardsWindow()
    {
        StartCoroutine(EnableLeaderboardsWindowRoutine());
    }

    public IEnumerator EnableLeaderboardsWindowRoutine()
    {
        resultWindow.DeactivateWindow();
        yield return new WaitForSeconds(resultWindow.moveAnimationTime);
        leaderboardsWindow.ActivateWindow();
    }

    public void ContinueAfterMenu()
    {
        player.enabled = true;
        Score.Instance.gameObject.SetActive(true);
        AdManager.Instance.HideAds();

        PlayerControl.Instance.ShowTouchControlButtons();
        helpButton.gameObject.SetActive(true);
        superSkillInfoButton.gameObject.SetActive(true);
        ActivateCountryButton();

        gameMenuButton.gameObject.SetActive(true);
    }

    private void ActivateCountryButton()
    {
        if (PlayerCountryCode != null) {
            countryButton.gameObject.SetActive(true);
        } else {
            countryButton.gameObject.SetActive(false);
        }
    }

    public int GetPerformanceNumber()
    {
        return performanceNumber;
    }

    public PerformanceRecord GetCurrentPerformanceRecord()
    {
        return currentPerformRecord;
    }

    public PerformanceRecord GetPreviousPerformanceRecord()
    {
        return previousPerformRecord;
    }

    // Update is called once per frame
    void Update ()
    {
        // inputs
        if (player.GetCurrentPerformPhase() == PlayerControl.PerformPhase.Waiting) {
            if (Input.GetKeyDown(KeyCode.Space)
                || Input.GetKeyDown(KeyCode.Return)) {
                if (!countrySelectionWindow.gameObject.activeInHierarchy) {
                    player.OnReadyTapReceived();
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.S)) {
            Application.CaptureScreenshot(Application.persistentDataPath + "/screenshot.png", 2);
        }

        if (shouldAskCountryCode) {
            if (player.GetCurrentPerformPhase() == PlayerControl.PerformPhase.Waiting) {
                EnableCountrySelection();
                if (countrySelectionWindow.gameObject.activeInHierarchy) {
                    shouldAskCountryCode = false;
                }
            }
        }
    }

    public void ToggleSounds()
    {
        if (audioEnabled) {
            AudioListener.volume = 0.0f;
            audioEnabled = false;
        } else {
            AudioListener.volume = 1.0f;
            audioEnabled = true;
        }
    }

    void HandleScore()
    {
        if (FormatAsDate(DateTime.Now) != todayString) {
            todaysBestResult = 0.0f;
            targetFriendTopEntry = null;
            targetWorldDailyTopEntry = null;
            targetWorldAlltimeTopEntry = null;
            todayString = FormatAsDate(DateTime.Now);
        }

        previousWorldDailyTopRank = WorldDailyTop.GetBestRank(PlayerId);
        previousWorldDailyTopScore = WorldDailyTop.GetBestScore(PlayerId);
        previousWorldAlltimeTopRank = WorldAlltimeTop.GetBestRank(PlayerId);
        previousWorldAlltimeTopScore = WorldAlltimeTop.GetBestScore(PlayerId);
        previousFriendTopRank = FriendTop.GetBestRank(PlayerId);
        previousFriendTopScore = FriendTop.GetBestScore(PlayerId);
        previousTodaysBestResult = todaysBestResult;
        previousAlltimeBestResult = alltimeBestResult;

        if (Score.Instance.score == 0.0f) {
            return;
        }

        bool didWeImproveIndividualResult = false;
        GetCurrentPerformanceRecord().resultScore = Score.Instance.score;

        if (todaysBestResult == 0.0f || Score.Instance.score < todaysBestResult) {
            todaysBestResult = Score.Instance.score;
            superSkillResults[FormatAsDate(DateTime.Now)] = Score.Instance.score;
            didWeImproveIndividualResult = true;
        }

        if (alltimeBestResult == 0.0f || Score.Instance.score < alltimeBestResult) {
            AlltimeBestResult = Score.Instance.score;
            didWeImproveIndividualResult = true;
        }

        string playerNamePresentation = TrimName(PlayerName);
        if (PlayerCountryCode != null) {
            playerNamePresentation = playerNamePresentation + ", " + PlayerCountryCode;
        }

        int? worldTopIndex = WorldDailyTop.Add(PlayerId, playerNamePresentation, Score.Instance.score);
        int? worldAlltimeIndex = WorldAlltimeTop.Add(PlayerId, playerNamePresentation, Score.Instance.score);
        int? friendTopIndex = FriendTop.Add(PlayerId, playerNamePresentation, Score.Instance.score);

        if (IsPlayerLoggedIn()) {
            if (worldTopIndex != null || friendTopIndex != null || worldAlltimeIndex != null) {
                StartCoroutine(SyncHighScoresToServer());
            }
        }

        if (PlayerId == "Me") {
            if (!worldTopFetched) {
                StartCoroutine(GetScoresFromServer());
            }
        } else {
            if (Time.realtimeSinceStartup - leaderBoardsRefreshTime > 3600 || !worldTopFetched) {
                StartCoroutine(GetScoresFromServer());
            }
        }

        if (didWeImproveIndividualResult) {
            SaveLoad.Save();
        }
    }

    public void UpdateTargetTopEntries()
    {
        if (targetFriendTopEntry == null ||
            todaysBestResult < targetFriendTopEntry.score) {
            int? bestFriendTopRank = FriendTop.GetBestRank(playerId);
            if (bestFriendTopRank != null && bestFriendTopRank > 0) {
                targetFriendTopEntry = FriendTop.GetEntry((int)(bestFriendTopRank - 1));
            } else if (bestFriendTopRank == 0 && bestFriendTopRank != null) {
                // player is already the first in this list, set the next target to 2nd place
                targetFriendTopEntry = FriendTop.GetEntry((int)(bestFriendTopRank + 1));
            } else {
                targetFriendTopEntry = FriendTop.GetEntry(FriendTop.Count - 1);
            }
        }

        if (targetWorldDailyTopEntry == null ||
            todaysBestResult < targetWorldDailyTopEntry.score) {
            int? bestWorldDailyRank = WorldDailyTop.GetBestRank(playerId);
            if (bestWorldDailyRank != null && bestWorldDailyRank > 0) {
                targetWorldDailyTopEntry = WorldDailyTop.GetEntry((int)(bestWorldDailyRank - 1));
            } else if (bestWorldDailyRank == 0 && bestWorldDailyRank != null) {
                // player is already the first in this list, set the next target to 2nd place
                targetWorldDailyTopEntry = WorldDailyTop.GetEntry((int)(bestWorldDailyRank + 1));
            } else {
                targetWorldDailyTopEntry = WorldDailyTop.GetEntry(WorldDailyTop.Count - 1);
            }
        }

        if (targetWorldAlltimeTopEntry == null ||
            todaysBestResult < targetWorldAlltimeTopEntry.score) {
            int? bestWorldAlltimeRank = WorldAlltimeTop.GetBestRank(playerId);
            if (bestWorldAlltimeRank != null && bestWorldAlltimeRank > 0) {
                targetWorldAlltimeTopEntry = WorldAlltimeTop.GetEntry((int)(bestWorldAlltimeRank - 1));
            } else if (bestWorldAlltimeRank == 0 && bestWorldAlltimeRank != null) {
                targetWorldAlltimeTopEntry = WorldAlltimeTop.GetEntry(0);
            } else {
                targetWorldAlltimeTopEntry = WorldAlltimeTop.GetEntry(WorldAlltimeTop.Count - 1);
            }
        }
    }

    public void DelayedRestart(float delay)
    {
        restarted = false;
        Invoke("Restart", delay);
    }

    public void RestartNow()
    {
        restarted = false;
        Restart();
    }

    private void Restart()
    {
        if (restarted) {
            return;
        }

        if (ShouldAskRating()) {
            leaderboardsWindow.DeactivateWindow();
            resultWindow.DeactivateWindow();
            rateWindow = Instantiate(rateWindowPrefab) as RateWindowController;
            rateWindow.transform.parent = centerCameraAnchor;
            rateWindow.ActivateWindow();
            ratingAsked = true;
        } else {
            performanceNumber++;
            restarted = true;
            Application.LoadLevel(Application.loadedLevel);
        }
    }

    private bool ShouldAskRating()
    {
        bool shouldAsk = false;

        if (askRating && !ratingAsked) {
            if (gameStartCount >= 1 || performanceNumber > 30) {
                if (performanceNumber >= 5 && player.GetCurrentPerformPhase() == PlayerControl.PerformPhase.Finished) {
                    if (Score.Instance.score == todaysBestResult
                        || (Score.Instance.score < 15.0f && performanceNumber > 15)) {
                        shouldAsk = true;
                    }
                }
            }
        }

        return shouldAsk;
    }

    public void DelayedEnableResultWindow()
    {
        StartCoroutine(EnableResultWindow(1.5f));
    }

    public IEnumerator EnableResultWindow(float delay)
    {
        restarted = false;

        yield return new WaitForSeconds(delay);

        while (superSkillInfoWindow.gameObject.activeInHierarchy) {
            yield return new WaitForSeconds(0.05f);
        }

        if (!restarted && player.GetCurrentPerformPhase() == PlayerControl.PerformPhase.Finished) {
            Score.Instance.gameObject.SetActive(false);
            CoachController.Instance.DisableMessage();
            helpGameObject.SetActive(false);

            HandleScore();
            player.HideTouchControlButtons();
            resultWindow.ActivateWindow();
            AdManager.Instance.ShowAds();
        }
    }

    public IEnumerator ReloadGame(bool handleScore = true)
    {
        reloading = true;
        yield return new WaitForSeconds(2.0f);
        performanceNumber++;
        Application.LoadLevel(Application.loadedLevel);
    }

    public int GetWeekNumber(DateTime time)
    {
        CultureInfo cul = CultureInfo.InvariantCulture;
        return cul.Calendar.GetWeekOfYear(time, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
    }

    public int GetDayOfYear(DateTime time)
    {
        CultureInfo cul = CultureInfo.InvariantCulture;
        return cul.Calendar.GetDayOfYear(time);
    }

    public HighScoreList WorldDailyTop {
        get {
            string listName = System.DateTime.Now.Year + "d" + GetDayOfYear(System.DateTime.Now);
            if (_worldDailyTop == null || listName.CompareTo(_worldDailyTop.listName) != 0) {
                _worldDailyTop = new HighScoreList();
                _worldDailyTop.listName = listName;
                _worldDailyTop.ListType = HighScoreList.HighScoreListType.RankingList;
                _worldDailyTop.MaxEntries = 10;
                _worldDailyTop.Ordering = HighScoreList.SortOrder.Ascending;
                worldTopFetched = false;
                targetWorldDailyTopEntry = null;
            }
            return _worldDailyTop;
        }
    }

    public HighScoreList WorldAlltimeTop {
        get {
            string listName = "alltime";
            if (_worldAlltimeTop == null || listName.CompareTo(_worldAlltimeTop.listName) != 0) {
                _worldAlltimeTop = new HighScoreList();
                _worldAlltimeTop.listName = listName;
                _worldAlltimeTop.ListType = HighScoreList.HighScoreListType.RankingList;
                _worldAlltimeTop.MaxEntries = 10;
                _worldAlltimeTop.Ordering = HighScoreList.SortOrder.Ascending;
            }
            return _worldAlltimeTop;
        }
    }

    public HighScoreList FriendTop {
        get {
            string listName = "friendtop";
            if (_friendTop == null) {
                _friendTop = new HighScoreList();
                _friendTop.listName = listName;
                _friendTop.ListType = HighScoreList.HighScoreListType.RankingList;
                _friendTop.Ordering = HighScoreList.SortOrder.Ascending;
                friendTopFetched = false;
            }
            return _friendTop;
        }
    }

    public void OpenRating()
    {
        Application.OpenURL("market://details?id=com.selsaren.hurdles");
    }

    public void OpenSelsarenGames()
    {
        GA.API.Design.NewEvent("SelsarenGames", gameStartCount);
        Application.OpenURL("market://search?q=pub:Selsaren");
    }

    public void OpenFacebookPage()
    {
        Singleton<Share>.Instance.LaunchFacebook();
    }

    IEnumerator GetScoresFromServer()
    {
        List<SelsarenScoresRequestFilter> requestFilters = new List<SelsarenScoresRequestFilter>();

        #region FriendTop filter
        if (PlayerId != "Me") {
            List<string> fetchPlayerIds = new List<string>();

            fetchPlayerIds.Add(PlayerId);
            foreach (FacebookFriendInfo friend in friends.Values) {
                if (friend.appInstalled) {
                    fetchPlayerIds.Add(friend.id);
                }
            }

            SelsarenScoresRequestFilter friendTopFilter = new SelsarenScoresRequestFilter();
            friendTopFilter.SetPlayerIds(fetchPlayerIds);
            friendTopFilter.AddScoreTypeConstraint(FriendTop.listName);
            requestFilters.Add(friendTopFilter);

            // it's all in one batch to save some bandwith
        }
        #endregion FriendTop filter

        #region WorldDailyTop filter
        SelsarenScoresRequestFilter worldDailyTopFilter = new SelsarenScoresRequestFilter();
        worldDailyTopFilter.searchGlobalTopScoresOnly = true;
        worldDailyTopFilter.AddScoreTypeConstraint(WorldDailyTop.listName);
        requestFilters.Add(worldDailyTopFilter);
        #endregion WorldDailyTop filter

        #region WorldAlltimeTop filter
        SelsarenScoresRequestFilter worldAlltimeTopFilter = new SelsarenScoresRequestFilter();
        worldAlltimeTopFilter.searchGlobalTopScoresOnly = true;
        worldAlltimeTopFilter.AddScoreTypeConstraint(WorldAlltimeTop.listName);
        requestFilters.Add(worldAlltimeTopFilter);
        #endregion WorldAlltimeTop filter

        SelsarenScoresFetchRequest request = SelsarenScoresApi.Instance.GetScores(requestFilters);

        yield return request.GetWWWRequest();

        if (request.GetTopScoresCount() != null) {
            WorldDailyTop.MaxEntries = (int)request.GetTopScoresCount();
        }

        Dictionary<string, object> alltimeTopDetails = request.GetTopDetails(WorldAlltimeTop.listName);
        if (alltimeTopDetails != null) {

            if (alltimeTopDetails.ContainsKey("score_count")) {
                long alltimeTopEntries = (long)alltimeTopDetails["score_count"];
                WorldAlltimeTop.MaxEntries = (int)alltimeTopEntries;
            }
        }

        List<SelsarenScoreInfo> scoreInfos = request.GetScores();
        if (scoreInfos == null) {
            if (request.IsRequestIgnored()) {
                Debug.LogWarning("GameManager::GetScoresFromServer - server ignored our score fetch request");
                GA.API.Design.NewEvent("GetScores:Failure:RequestIgnored", Time.realtimeSinceStartup);
            } else if (!String.IsNullOrEmpty(request.GetWWWRequest().error)) {
                Debug.LogWarning("GameManager::GetScoresFromServer - web request error: " + request.GetWWWRequest().error);
                GA.API.Design.NewEvent("GetScores:Failure:" + request.GetWWWRequest().error, Time.realtimeSinceStartup);
            } else {
                Debug.LogError("GameManager::GetScoresFromServer - got null from request.GetScores");
                GA.API.Design.NewEvent("GetScores:Failure:NullFromServer", Time.realtimeSinceStartup);
            }
            if (currentSOMEStatus == SOMEStatus.fetchingInfo || currentSOMEStatus == SOMEStatus.fetchingUpdatedInfo) {
                SetSOMEStatusOnFailure();
            }
            yield break; // CONTINUE GRACEFULLY
        }

        int friendScores = 0;
        int worldDailyTopScores = 0;

        HighScoreListEntry friendTopBestEntry = FriendTop.GetBestEntry(PlayerId);
        HighScoreListEntry worldDailyTopBestEntry = WorldDailyTop.GetBestEntry(PlayerId);
        HighScoreListEntry worldAlltimeTopBestEntry = WorldAlltimeTop.GetBestEntry(PlayerId);

        float friendListScoreLocal = 0.0f;
        float worldDailyTopScoreLocal = 0.0f;
        float worldAlltimeTopScoreLocal = 0.0f;
        float friendListScoreRemote = 0.0f;
        float worldDailyTopScoreRemote = 0.0f;
        float worldAlltimeTopScoreRemote = 0.0f;

        if (friendTopBestEntry != null) {
            friendListScoreLocal = friendTopBestEntry.score;
        }
        if (worldDailyTopBestEntry != null) {
            worldDailyTopScoreLocal = worldDailyTopBestEntry.score;
        }
        if (worldAlltimeTopBestEntry != null) {
            worldAlltimeTopScoreLocal = worldAlltimeTopBestEntry.score;
        }

        foreach (SelsarenScoreInfo scoreInfo in scoreInfos) {
            if (scoreInfo.scoreType == WorldDailyTop.listName) {
                if (!String.IsNullOrEmpty(scoreInfo.publicPlayerId)) {
                    WorldDailyTop.ChangePlayerIdentity(scoreInfo.publicPlayerId, scoreInfo.playerId, scoreInfo.appData);
                }
                WorldDailyTop.Add(scoreInfo.playerId, scoreInfo.appData, scoreInfo.score);
                worldDailyTopScores++;
                if (scoreInfo.playerId == PlayerId) {
                    if (worldDailyTopScoreRemote == 0.0f) {
                        worldDailyTopScoreRemote = scoreInfo.score;
                    } else {
                        Debug.LogError("GameManager::GetScoresFromServer - received many world top scores for player '" + playerId + "'");
                    }
                }
            } else if (scoreInfo.scoreType == FriendTop.listName) {
                friendScores++;
                if (friends.ContainsKey(scoreInfo.playerId)) {
                    FriendTop.Add(scoreInfo.playerId, scoreInfo.appData, scoreInfo.score);
                } else if (scoreInfo.playerId == PlayerId) {
                    FriendTop.Add(playerId, scoreInfo.appData, scoreInfo.score);
                    if (friendListScoreRemote == 0.0f) {
                        friendListScoreRemote = scoreInfo.score;
                    } else {
                        Debug.LogError("GameManager::GetScoresFromServer - received many friend list scores for player '" + playerId + "'");
                    }
                } else {
                    Debug.LogError("GameManager::GetScoresFromServer - received score for unknown friend '" + scoreInfo.playerId + "'");
                }
            } else if (scoreInfo.scoreType == WorldAlltimeTop.listName) {
                if (!String.IsNullOrEmpty(scoreInfo.publicPlayerId)) {
                    WorldAlltimeTop.ChangePlayerIdentity(scoreInfo.publicPlayerId, scoreInfo.playerId, scoreInfo.appData);
                }
                WorldAlltimeTop.Add(scoreInfo.playerId, scoreInfo.appData, scoreInfo.score);
                if (scoreInfo.playerId == PlayerId) {
                    if (worldAlltimeTopScoreRemote == 0.0f) {
                        worldAlltimeTopScoreRemote = scoreInfo.score;
                    } else {
                        Debug.LogError("GameManager::GetScoresFromServer - received many world alltime list scores for player '" + playerId + "'");
                    }
                }
            } else {
                Debug.LogError("GameManager::GetScoresFromServer - received unknown score type '" + scoreInfo.scoreType + "', ignoring");
            }
        }

        worldTopFetched = true;
        leaderBoardsRefreshTime = Time.realtimeSinceStartup;
        bool needToSyncScoresToServer = false;
        GA.API.Design.NewEvent("GetScores:Success", Time.realtimeSinceStartup);

        StartCoroutine(RefreshMenuAfterReceivingScores());

        if (PlayerId != "Me") {
            friendTopFetched = true;

            if (worldDailyTopScoreLocal < worldDailyTopScoreRemote
                && WorldDailyTop.GetWouldBeIndex(worldDailyTopScoreLocal) != null) {
                needToSyncScoresToServer = true;
            } else if (worldDailyTopScoreRemote > 0.0f && worldDailyTopScoreRemote < todaysBestResult) {
                todaysBestResult = worldDailyTopScoreRemote;
                superSkillResults[FormatAsDate(DateTime.Now)] = worldDailyTopScoreRemote;
            }

            if (worldAlltimeTopScoreLocal < worldAlltimeTopScoreRemote) {
                if (WorldAlltimeTop.GetWouldBeIndex(worldAlltimeTopScoreLocal) != null) {
                    needToSyncScoresToServer = true;
                }
            }

            if (friendListScoreLocal < friendListScoreRemote) {
                needToSyncScoresToServer = true;
            } else if (friendListScoreRemote > 0.0f && friendListScoreRemote < AlltimeBestResult) {
                AlltimeBestResult = friendListScoreRemote;
            }
            GA.API.Design.NewEvent("GetScores:FriendScores", friendScores);
        }

        if (needToSyncScoresToServer) {
            if (currentSOMEStatus == SOMEStatus.fetchingUpdatedInfo) {
                UpdateSOMEStatus(SOMEStatus.sendingUpdatedInfo);
            } else {
                UpdateSOMEStatus(SOMEStatus.sendingInfo);
            }
            StartCoroutine(SyncHighScoresToServer());
        } else {
            if (PlayerId != "Me") {
                UpdateSOMEStatus(SOMEStatus.connected);
                SaveLoad.Save();
            }
        }
    }

    IEnumerator SyncHighScoresToServer()
    {
        List<SelsarenScoreInfo> scoresToSend = new List<SelsarenScoreInfo>();

        DateTime currDate = DateTime.Now;
        int currDayNum = GetDayOfYear(currDate);

        HighScoreListEntry friendTopEntry = FriendTop.GetBestEntry(PlayerId);
        HighScoreListEntry worldDailyTopEntry = WorldDailyTop.GetBestEntry(PlayerId);
        HighScoreListEntry worldAlltimeTopEntry = WorldAlltimeTop.GetBestEntry(PlayerId);

        float maxScore = 0.0f;

        if (friendTopEntry != null) {
            SelsarenScoreInfo scoreInfo = new SelsarenScoreInfo();
            scoreInfo.playerId = PlayerId;
            scoreInfo.score = friendTopEntry.score;
            scoreInfo.scoreType = FriendTop.listName;
            scoreInfo.appData = friendTopEntry.playerName;
            scoreInfo.performedAt = friendTopEntry.performedAt;
            scoresToSend.Add(scoreInfo);
            if (scoreInfo.score > maxScore) {
                maxScore = scoreInfo.score;
            }
        }

        if (worldDailyTopEntry != null) {
            SelsarenScoreInfo scoreInfo = new SelsarenScoreInfo();
            scoreInfo.playerId = PlayerId;
            scoreInfo.topScore = worldDailyTopEntry.score;
            scoreInfo.scoreType = WorldDailyTop.listName;
            scoreInfo.appData = worldDailyTopEntry.playerName;
            scoreInfo.performedAt = worldDailyTopEntry.performedAt;
            scoresToSend.Add(scoreInfo);
            if (scoreInfo.score > maxScore) {
                maxScore = scoreInfo.score;
            }
        }

        if (worldAlltimeTopEntry != null) {
            SelsarenScoreInfo scoreInfo = new SelsarenScoreInfo();
            scoreInfo.playerId = PlayerId;
            scoreInfo.topScore = worldAlltimeTopEntry.score;
            scoreInfo.scoreType = WorldAlltimeTop.listName;
            scoreInfo.appData = worldAlltimeTopEntry.playerName;
            scoreInfo.performedAt = worldAlltimeTopEntry.performedAt;
            scoresToSend.Add(scoreInfo);
            if (scoreInfo.score > maxScore) {
                maxScore = scoreInfo.score;
            }
        }

        if (scoresToSend.Count == 0) {
            yield break; // CONTINUE GRACEFULLY
        }

        Dictionary<string, object> scoresVerifyData = null;
        if (maxScore < 12.0f) {
            scoresVerifyData = new Dictionary<string, object>();
            scoresVerifyData["rrbp"] = rightStepButtonPos;
            scoresVerifyData["lrbp"] = leftStepButtonPos;
            scoresVerifyData["trd"] = currentPerformRecord.resultScore;
            scoresVerifyData["rsts"] = currentPerformRecord.runSuccessTaps;
            scoresVerifyData["ss"] = player.superSkill;
            scoresVerifyData["chs"] = currentPerformRecord.crashedHurdles;
        }

        SelsarenScoresUpdateRequest request = SelsarenScoresApi.Instance.UpdateScores(scoresToSend, scoresVerifyData);
        if (request == null) {
            Debug.LogError("GameManager::SyncHighScoresToServer - update request was null");
            GA.API.Design.NewEvent("SyncScores:Failure:UpdateRequestNull", Time.realtimeSinceStartup);
            yield break; // CONTINUE GRACEFULLY
        }

        yield return request.GetWWWRequest();

        if (String.IsNullOrEmpty(request.GetWWWRequest().error)) {
            UpdateSOMEStatus(SOMEStatus.connected);
            GA.API.Design.NewEvent("SyncScores:Success", Time.realtimeSinceStartup);
            SaveLoad.Save();
        } else {
            Debug.LogError("GameManager::SyncHighScoresToServer - update request failed: " + request.GetWWWRequest().error);
            GA.API.Design.NewEvent("SyncScores:Failure:" + request.GetWWWRequest().error, Time.realtimeSinceStartup);
            // a failed sync during login ends the login; a later one leaves the status as is
            if (currentSOMEStatus == SOMEStatus.sendingInfo || currentSOMEStatus == SOMEStatus.sendingUpdatedInfo) {
                SetSOMEStatusOnFailure();
            }
        }
    }

    IEnumerator RefreshMenuAfterReceivingScores()
    {
        if (leaderboardsWindow.gameObject.activeInHierarchy && leaderboardsWindow.currentOperation == WindowController.Operation.None) {
            leaderboardsWindow.DeactivateWindow();
            int performanceNumberAtStart = GameManager.Instance.GetPerformanceNumber();
            yield return new WaitForSeconds(leaderboardsWindow.moveAnimationTime);
            if (GameManager.Instance.GetPerformanceNumber() == performanceNumberAtStart) {
                leaderboardsWindow.SetHighscoreList();
                leaderboardsWindow.ActivateWindow();
            }
        }
    }

    void UpdateSOMEStatus(SOMEStatus newStatus)
    {
        currentSOMEStatus = newStatus;
        lastSOMEStatusUpdateTime = Time.realtimeSinceStartup;
    }

    public bool IsPlayerLoggedIn()
    {
        bool loggedIn = FB.IsLoggedIn;

        if (loggedIn) {
            if (currentSOMEStatus == SOMEStatus.connected
                || currentSOMEStatus == SOMEStatus.sendingUpdatedInfo
                || currentSOMEStatus == SOMEStatus.fetchingUpdatedInfo) {
                return true;
            }
        }
        return false;
    }

    public bool IsPlayerLoggingIn()
    {
        return currentSOMEStatus == SOMEStatus.initializing
            || currentSOMEStatus == SOMEStatus.loggingIn
            || currentSOMEStatus == SOMEStatus.fetchingInfo
            || currentSOMEStatus == SOMEStatus.sendingInfo;
    }

    public bool IsPlayerLoginFailed()
    {
        return currentSOMEStatus == SOMEStatus.connectFailed;
    }

    string TrimName(string name)
    {
        int firstSpace = name.IndexOf(" ");
        if (firstSpace > 0 && firstSpace < name.Length - 2) {
            return name.Substring(0, firstSpace + 2);
        }
        return name;
    }

    public void Loginfb()
    {
        if (Time.realtimeSinceStartup - onFacebookInitCompleteLastExecuteTime < 10.0f
            && currentSOMEStatus != SOMEStatus.connectFailed) {
            return;
        }

        onFacebookInitCompleteLastExecuteTime = -10.0f;

        UpdateSOMEStatus(SOMEStatus.initializing);
        GA.API.Design.NewEvent("Facebook:StartLogin", Time.realtimeSinceStartup);

        if (!facebookInitCalled) {
            FB.Init(OnFacebookInitComplete, OnHideUnity);
            facebookInitCalled = true;
        } else {
            OnFacebookInitComplete();
        }
    }

    public void LogoutPlayer()
    {
        PlayerId = "Me";
        PlayerName = "Me";
        PlayerCountryCode = null;
        SetCountryButtonFlag();
        FB.Logout();
        currentSOMEStatus = SOMEStatus.none;
        friends.Clear();
        ClearHighScoreListsAfterLogout();
        SaveLoad.Save();

        StartCoroutine(GetScoresFromServer());
    }

    private void ClearHighScoreListsAfterLogout()
    {
        FriendTop.Clear();
        friendTopFetched = false;
        WorldDailyTop.Clear();
        WorldAlltimeTop.Clear();
        worldTopFetched = false;
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown) {
            // pause the game while it is hidden behind the Facebook UI
            timeScaleBeforeSomeSuspend = Time.timeScale;
            SetTimeScale(0.0f);
        } else {
            SetTimeScale(timeScaleBeforeSomeSuspend);
        }
    }

    public void SetTimeScale(float newTimeScale)
    {
        Time.timeScale = newTimeScale;
    }

    private void OnFacebookInitComplete()
    {
        if (Time.realtimeSinceStartup - onFacebookInitCompleteLastExecuteTime < 10.0f
            && currentSOMEStatus != SOMEStatus.connectFailed) {
            return; // happens when iOS device is slower and OnFacebookInitComplete gets called twice
        }
        onFacebookInitCompleteLastExecuteTime = Time.realtimeSinceStartup;

        UpdateSOMEStatus(SOMEStatus.loggingIn);

        if (!FB.IsLoggedIn) {
            FB.Login("basic_info,user_friends,user_location,user_hometown", FBLoginCallback);
        } else {
            FBLoginCallback(null);
        }
    }

    public void FBLoginCallback(FBResult result)
    {
        if (!FB.IsLoggedIn) {
            // facebook is down, or the user rejected it, use normal access
            GA.API.Design.NewEvent("Facebook:LoginFailed", Time.realtimeSinceStartup);
            UpdateSOMEStatus(SOMEStatus.connectFailed);
            return;
        }

        FB.API("/me/permissions", HttpMethod.GET, delegate(FBResult result2)
        {
        }, null);

        if (currentSOMEStatus == SOMEStatus.connected) {
            UpdateSOMEStatus(SOMEStatus.fetchingUpdatedInfo);
        } else {
            GA.API.Design.NewEvent("Facebook:LoginOK", Time.realtimeSinceStartup);
            UpdateSOMEStatus(SOMEStatus.fetchingInfo);
        }
        FB.API("/me?fields=id,name,location,hometown,friends.limit(1000).fields(name,id,installed)", HttpMethod.GET, FBFriendsFetchedCallback);
    }

    private void FBFriendsFetchedCallback(FBResult result)
    {
        if (!String.IsNullOrEmpty(result.Error)) {
            Debug.LogError("GameManager::FBFriendsFetchedCallback - got error from FBResult: " + result.Error);
            SetSOMEStatusOnFailure();
            GA.API.Design.NewEvent("Facebook:FriendsFetchFailed:" + result.Error, Time.realtimeSinceStartup);
            return;
        }

        string resultString = result.Text;

        if (resultString.StartsWith("{")) {
            Dictionary<string, object> responseToCheck = Json.Deserialize(resultString) as Dictionary<string, object>;
            if (responseToCheck != null && responseToCheck.ContainsKey("cancelled")) {
                SetSOMEStatusOnFailure();
                GA.API.Design.NewEvent("Facebook:FriendsFetchFailed:Cancelled", Time.realtimeSinceStartup);
                return;
            }
        } else {
            SetSOMEStatusOnFailure();
            GA.API.Design.NewEvent("Facebook:FriendsFetchFailed:UnsupportedResponse", Time.realtimeSinceStartup);
            return;
        }

        Dictionary<string, object> userInfo = Json.Deserialize(resultString) as Dictionary<string, object>;
        if (!userInfo.ContainsKey("name")) {
            SetSOMEStatusOnFailure();
            return;
        }

        playerName = (string) userInfo["name"];
        playerId = FB.UserId;

        if (PlayerCountryCode == null) {
            if (userInfo.ContainsKey("hometown")) {
                Dictionary<string, object> hometownDict = (Dictionary<string, object>)userInfo["hometown"];

                if (hometownDict.ContainsKey("name")) {
                    string hometownName = (string)hometownDict["name"];
                    string hometownCountryCode = ResolveCountryCode(hometownName);
                    if (hometownCountryCode != null) {
                        PlayerCountryCode = hometownCountryCode;
                        shouldAskCountryCode = false;
                    } else {
                        shouldAskCountryCode = true;
                    }
                } else {
                    shouldAskCountryCode = true;
                }
            } else {
                shouldAskCountryCode = true;
            }
        }

        if (PlayerCountryCode == null) {
            if (userInfo.ContainsKey("location")) {
                Dictionary<string, object> locationDict = (Dictionary<string, object>)userInfo["location"];

                if (locationDict.ContainsKey("name")) {
                    string locationName = (string)locationDict["name"];
                    string locationCountryCode = ResolveCountryCode(locationName);
                    if (locationCountryCode != null) {
                        PlayerCountryCode = locationCountryCode;
                        shouldAskCountryCode = false;
                    } else {
                        shouldAskCountryCode = true;
                    }
                } else {
                    shouldAskCountryCode = true;
                }
            } else {
                shouldAskCountryCode = true;
            }
        }

        UpdateHighScoreListsAfterLogin();

        object valueDictObject;
        userInfo.TryGetValue("friends", out valueDictObject);

        if (valueDictObject != null) {
            List<object> friendsFound = ((Dictionary<string, object>)valueDictObject)["data"] as List<object>;
            Dictionary<string, FacebookFriendInfo> newFriends = new Dictionary<string, FacebookFriendInfo>();
            foreach (object friendObject in friendsFound) {
                Dictionary<string, object> friendInfoDict = friendObject as Dictionary<string, object>;

                string flUserName = "N/A";
                string flUserId = "N/A";
                bool appInstalled = false;

                if (friendInfoDict.ContainsKey("name")) {
                    flUserName = friendInfoDict["name"] as string;
                }
                if (friendInfoDict.ContainsKey("id")) {
                    flUserId = friendInfoDict["id"] as string;
                }
                if (friendInfoDict.ContainsKey("installed")) {
                    appInstalled = true;
                    if (pendingInvites.ContainsKey(flUserId)) {
                        pendingInvites.Remove(flUserId);
                        joinedInvitedFriends.Add(flUserId);
                    }
                }

                if (flUserName.CompareTo("N/A") != 0 && flUserId.CompareTo("N/A") != 0) {
                    FacebookFriendInfo friendInfo = new FacebookFriendInfo(flUserId, flUserName, appInstalled);

                    newFriends[flUserId] = friendInfo;
                }
            }

            if (newFriends.Count > 0) {
                friends = newFriends;
            }
        }

        GA.API.Design.NewEvent("Facebook:FriendsFetchSucceeded", Time.realtimeSinceStartup);
        StartCoroutine(GetScoresFromServer());
    }

    private void UpdateHighScoreListsAfterLogin()
    {
        string playerNamePresentation = TrimName(playerName);
        if (PlayerCountryCode != null) {
            playerNamePresentation = playerNamePresentation + ", " + PlayerCountryCode;
        }

        HighScoreListEntry worldDailyTopEntry = WorldDailyTop.GetBestEntry("Me");
        if (worldDailyTopEntry != null) {
            WorldDailyTop.ChangePlayerIdentity("Me", playerId, playerNamePresentation);
            WorldDailyTop.DropOutEveryoneBut(playerId);
        }

        HighScoreListEntry worldAlltimeTopEntry = WorldAlltimeTop.GetBestEntry("Me");
        if (worldAlltimeTopEntry != null) {
            WorldAlltimeTop.ChangePlayerIdentity("Me", playerId, playerNamePresentation);
            WorldAlltimeTop.DropOutEveryoneBut(playerId);
        }

        HighScoreListEntry friendTopEntry = FriendTop.GetBestEntry("Me");
        if (friendTopEntry != null) {
            FriendTop.ChangePlayerIdentity("Me", playerId, playerNamePresentation);
            FriendTop.DropOutEveryoneBut(playerId);
        }
    }

    private void SetSOMEStatusOnFailure()
    {
        if (currentSOMEStatus == SOMEStatus.fetchingUpdatedInfo
            || currentSOMEStatus == SOMEStatus.sendingUpdatedInfo) {
            UpdateSOMEStatus(SOMEStatus.connected);
        } else {
            UpdateSOMEStatus(SOMEStatus.connectFailed);
        }
    }

    public void ShareResultsScreenshot()
    {
        SaveLoad.WaitForSaveToFinish();
        Singleton<Share>.Instance.CaptureScreenshot();
    }

    public void ShareResultsScreenshotCompleted()
    {
        float resultScore = Score.Instance.score;
        string description = "I achieved " + String.Format("{0:0.00}", resultScore) + " seconds in Hurdles Masters.";

        Singleton<Share>.Instance.ShareScreenshot("Share Result", description, description);
        GA.API.Design.NewEvent("Share:Result", resultScore);
        resultWindow.ShareResultsCompleted();
    }

    private List<string> GetNonPlayingFriendIds()
    {
        List<string> nonPlayingFriendIds = new List<string>();
        foreach (var friend in friends.Values) {
            if (!friend.appInstalled) {
                nonPlayingFriendIds.Add(friend.id);
            }
        }
        return nonPlayingFriendIds;
    }

    public void InviteFriends()
    {
        if (!IsPlayerLoggedIn()) {
            Debug.LogError("GameManager::InviteFriends - some status: " + currentSOMEStatus + ", logged in: " + IsPlayerLoggedIn() + " -> abort");
            return;
        }

        List<string> nonPlayingFriendIds = GetNonPlayingFriendIds();
        string suggestions = "[{$user_ids$: [" + String.Join(", ", nonPlayingFriendIds.ToArray()) + "]}]";
        suggestions = suggestions.Replace("$", "\"");

        GA.API.Design.NewEvent("InviteFriends:Started", Time.realtimeSinceStartup);
        FB.AppRequest("Try Hurdles Masters!", callback: FBInviteCallback);
    }

    private void FBInviteCallback(FBResult result)
    {
        if (result.Error != null) {
            Debug.LogError("GameManager::FBInviteCallback - Error occurred: " + result.Error + ", Message: " + result.Text);
            return;
        }

        Dictionary<string, object> response = Json.Deserialize(result.Text) as Dictionary<string, object>;

        string requestId;
        if (response.ContainsKey("cancelled")) {
            bool cancelled = (bool)response["cancelled"];
            if (cancelled) {
                GA.API.Design.NewEvent("InviteFriends:Cancelled", Time.realtimeSinceStartup);
                return;
            }
        }

        if (response.ContainsKey("request")) {
            requestId = (string)response["request"];
        } else {
            Debug.LogError("GameManager::FBInviteCallback - no request found from response: " + result.Text);
            requestId = "Foobar";
        }

        object friendsObject;
        if (!response.TryGetValue("to", out friendsObject)) {
            Debug.LogError("GameManager::FBInviteCallback - FATAL: no friends found from response: " + result.Text);
            return;
        }

        List<object> listOfPersonsObjects = (List<object>)friendsObject;
        List<string> nonPlayingFriendIds = GetNonPlayingFriendIds();

        int sentInvites = 0;

        foreach (var personObject in listOfPersonsObjects) {
            string personId = (string)personObject;
            if (!nonPlayingFriendIds.Contains(personId)) {
                string requestActionString;
                if (listOfPersonsObjects.Count > 1) {
                    requestActionString = requestId + "_" + personId + "?method=delete";
                } else {
                    requestActionString = requestId;
                }
                FB.API(requestActionString, HttpMethod.DELETE, delegate(FBResult result2)
                {
                }, null);
            } else {
                if (!pendingInvites.ContainsKey(personId)) {
                    pendingInvites.Add(personId, new List<string>());
                }
                pendingInvites[personId].Add(requestId);
                sentInvites++;
            }
        }

        GA.API.Design.NewEvent("InviteFriends:SentInvites", sentInvites);
    }

    public void EnableSettingsWindow()
    {
        settingsWindow.ActivateWindow();
        gameMenuWindow.DeactivateWindow();
    }

    public void StartAdjustControls()
    {
        adjustingControls = true;
        AdManager.Instance.HideAds();
        PlayerControl.Instance.ShowTouchControlButtons();

        gameMenuWindow.DeactivateWindow();
        settingsWindow.DeactivateWindow();
        controlsAdjustWindow.ActivateWindow();
        GA.API.Design.NewEvent("AdjustControls", gameStartCount);
    }

    private string ResolveCountryCode(string locationName)
    {
        int index = 0;
        foreach (string name in CountryArrays.Names) {
            if (locationName.Contains(name)) {
                return CountryArrays.Abbreviations[index];
            }
            ++index;
        }
        return null;
    }

    public Sprite GetCountryFlagSprite(string countryCode)
    {
        if (String.IsNullOrEmpty(countryCode)) {
            return null;
        }

        countryCode = countryCode.ToLower();
        if (countryFlagSprites.ContainsKey(countryCode)) {
            return countryFlagSprites[countryCode];
        }

        TextAsset file = Resources.Load(countryCode) as TextAsset;
        if (file == null) {
            return null;
        }

        Texture2D t2d = new Texture2D(64, 44, TextureFormat.RGB24, false);
        t2d.name = "CountryFlag-" + countryCode;
        t2d.LoadImage(file.bytes);

        Sprite ret = Sprite.Create(t2d, new Rect(0, 0, 64, 44), new Vector2(0.5f, 0.5f), 250);
        ret.name = t2d.name;
        countryFlagSprites[countryCode] = ret;

        #if !UNITY_ANDROID
        Resources.UnloadAsset(file);
        #endif

        return ret;
    }

    public void QuitApp()
    {
        if (SaveLoad.IsSaveInProgress()) {
            SaveLoad.WaitForSaveToFinish();
        }
        Application.Quit();
    }

    public string FormatAsDate(DateTime time)
    {
        CultureInfo cul = CultureInfo.InvariantCulture;
        int year = cul.Calendar.GetYear(time);
        int month = cul.Calendar.GetMonth(time);
        int day = cul.Calendar.GetDayOfMonth(time);
        return year + "-" + month + "-" + day;
    }

    // dev friendly buttons
    public TouchScreenGestureReader gestureReader;
    public GameObject dragUIItem;
    public  Vector3 dragStartPosition;

    public Vector2 throwButtonPos;
    public Vector2 leftStepButtonPos;
    public Vector2 rightStepButtonPos;

    public float buttonScale;
    private tk2dUIItem gameMenuButton;
    private tk2dUIItem restartButton;

    public GameObject lastSwipeButton = null;
    public Shader sysfontShader;

    int performanceNumber = 0;
    private bool isHelpOn;

    public bool adjustingControls;
}
