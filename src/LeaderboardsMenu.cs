using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

/// <summary>
/// loads on screen leaderboards
/// </summary>
public class LeaderboardsMenu : MenuBase
{
    /// <summary>
    /// Handle of the board found by name; only set once the find call result reports success.
    /// </summary>
    SteamLeaderboard_t m_SteamLeaderboard;
    List<LeaderboardEntry_t> mLeaderboardEntries;
    /// <summary>
    /// Kept as fields so the call results stay referenced until Steam answers; a new call replaces
    /// the one pending.
    /// </summary>
    private CallResult<LeaderboardFindResult_t> OnLeaderboardFindResultCallResult;
    private CallResult<LeaderboardScoresDownloaded_t> OnLeaderboardScoresDownloadedCallResult;
    private float m_FeetTraveledStat;

    [SerializeField]
    GameObject loadingIndicator;
    GameObject rootMenuObject;
    [SerializeField]
    private Text leaderboardTrackTitleLabel;
    [SerializeField]
    private int maxLeaderboardPerPage = 8;
    [SerializeField]
    private int maxLeaderboardsToShow = 100;
    /// <summary>
    /// Vertical gap between rows; rows start at startY and move down this much each.
    /// </summary>
    private float deltaYStep = 130;
    [SerializeField]
    private float startY = 630;
    private int totalPages;
    /// <summary>
    /// Zero-based index of the page shown.
    /// </summary>
    private int pagesCounter;//number of pages on screen;
    int firstLeaderboardIndex;
    int lastLeaderBoardIndex;
    private int leaderBoardPageCounter;

    [SerializeField]
    private Transform itemsParent;
    [SerializeField]
    private GameObject leaderboardEntryPrefab;
    [SerializeField]
    private Text maxLeaderboardsToShowLabel;

    [SerializeField]
    bool testing;
    [SerializeField]
    GameObject prevButton;
    [SerializeField]
    GameObject nextButton;
    [SerializeField]
    GameObject noDataObject;

    int totalLeaderBoardsEntryCount;
    public override void Start()
    {
        base.Start();
        maxLeaderboardsToShowLabel.text = "Top " + maxLeaderboardsToShow.ToString();
    }

    /// <summary>
    /// called from another script to init leaderboard
    /// </summary>
    /// <param name="levelData"></param>
    public void initLeaderboard(LevelData levelData)
    {
        noDataObject.SetActive(false);
        // The list is recreated on each init so entries from the previous track are not appended
        // to.
        mLeaderboardEntries = new List<LeaderboardEntry_t>();
        pagesCounter = 0;
        // The page buttons start hidden too, so a board of one page or none shows neither.
        prevButton.SetActive(false);
        nextButton.SetActive(false);
        loadingIndicator.SetActive(true);
        leaderboardTrackTitleLabel.text = GleyLocalization.Manager.GetText(levelData.translatedWordId).ToUpper() + "-"+ GleyLocalization.Manager.GetText(WordIDs.leaderboard_id).ToUpper();
        findLeaderboard(levelData.leaderBoardIndex);
    }

    /// <summary>
    /// called from another script to set root menu object
    /// </summary>
    /// <param name="rootMenuObject"></param>
    public void setRootObject(GameObject rootMenuObject)
    {
        this.rootMenuObject = rootMenuObject;
    }

    /// <summary>
    /// finds leaderboard by name
    /// </summary>
    /// <param name="leaderBoardIndex"></param>
    void findLeaderboard(int leaderBoardIndex)
    {
        // When Steam is not initialized nothing is requested and the loading indicator stays on.
        if (SteamManager.Initialized)
        {
            OnLeaderboardFindResultCallResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
            SteamAPICall_t handle = SteamUserStats.FindOrCreateLeaderboard(DKSteamUtils.leaderboards[leaderBoardIndex], ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
            OnLeaderboardFindResultCallResult.Set(handle, null);
        }
    }

    /// <summary>
    /// gets leaderboard information from steam
    /// </summary>
    void downloadLeaderBoard()
    {
        OnLeaderboardScoresDownloadedCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);
        // Asks for global ranks 1 to maxLeaderboardsToShow, the menu's own limit for every board.
        SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(m_SteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, maxLeaderboardsToShow);
        OnLeaderboardScoresDownloadedCallResult.Set(handle, null);
    }

    /// <summary>
    /// sets next and prev buttons depending on leaderboard page index
    /// </summary>
    void updateNextAndPrevButtons()
    {

        // The button states depend on totalPages; with one page or none, neither button is changed
        // here.
        if (pagesCounter < totalPages && totalPages > 1)
        {
            nextButton.SetActive(true);
            if (pagesCounter > 0)
            {
                prevButton.SetActive(true);
            }
            if (pagesCounter == totalPages - 1)
            {
                nextButton.SetActive(false);
            }
            else
            {
                nextButton.SetActive(true);
            }
        }
        if (pagesCounter == 0 && totalPages > 1)
        {
            prevButton.SetActive(false);
            nextButton.SetActive(true);
        }
    }

    /// <summary>
    /// changes leaderboard page
    /// </summary>
    /// <param name="direction">-1 for previous page and +1 for next page</param>
    void changePage(int direction)
    {
        if (direction > 0)
        {
            // Upper bound is totalPages - 1 because pagesCounter starts at 0.
            if (pagesCounter < totalPages - 1)
            {
                deletePage();
                pagesCounter += direction;
                showLeaderboardsOnScreen();
            }
        }
        else
            if (direction < 0 && pagesCounter > 0)
        {
            deletePage();
            pagesCounter += direction;
            showLeaderboardsOnScreen();
        }
    }

    /// <summary>
    /// deletes current leaderboard page
    /// </summary>
    void deletePage()
    {
        // Destroy runs at frame end, so the old rows stay in the hierarchy while the new page is
        // built.
        foreach (Transform item in itemsParent)
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// handles input
    /// </summary>
    void Update()
    {
        if (menuActivated == false)
        {
            return;
        }
        BackInput();

        // Handbrake goes to the next page and camera change to the previous one; only one of them
        // runs per frame.
        if (CarInputController.handBrakeIsPressed())
        {
            changePage(1);
        }
        else
             if (CarInputController.cameraChangeWasPressed())
        {
            changePage(-1);
        }
    }

    /// <summary>
    /// callback called when leaderboard data was found
    /// </summary>
    /// <param name="pCallback"></param>
    /// <param name="bIOFailure"></param>
    void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        // If the board is not found or I/O fails, no download starts and the no-data message
        // replaces the loading indicator.
        if (pCallback.m_bLeaderboardFound != 0 && !bIOFailure)
        {
            m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
            downloadLeaderBoard();
        }
        else
        {
            loadingIndicator.SetActive(false);
            noDataObject.SetActive(true);
        }
    }

    /// <summary>
    /// called when leaderboard ranks were downloaded
    /// </summary>
    /// <param name="pCallback"></param>
    /// <param name="bIOFailure"></param>
    void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        loadingIndicator.SetActive(false);
        if (testing == false)
        {
            initSteamLeaderboardList(pCallback);
        }
        else
        {
            initSteamLeaderboardTestEntry();
        }
    }

    /// <summary>
    /// populates leaderboard with test data for testing purposes
    /// </summary>
    void initSteamLeaderboardTestEntry()
    {
        if (mLeaderboardEntries == null)
        {
            mLeaderboardEntries = new List<LeaderboardEntry_t>();
        }
        //test  data for ranks
        totalLeaderBoardsEntryCount = 35;
        for (int i = 0; i < totalLeaderBoardsEntryCount; i++)
        {
            LeaderboardEntry_t le;
            le = new LeaderboardEntry_t();
            le.m_nGlobalRank = i + 1;
            le.m_nScore = Random.Range(1, 10000);

            mLeaderboardEntries.Add(le);
        }

        // Rounds up: 35 entries at 8 per page gives (35 + 7) / 8 = 5 pages.
        totalPages = (totalLeaderBoardsEntryCount + maxLeaderboardPerPage - 1) / maxLeaderboardPerPage;
        showLeaderboardsOnScreen();
    }

    /// <summary>
    /// creates a leaderboard list and populates with entries
    /// </summary>
    /// <param name="pCallback"></param>
    void initSteamLeaderboardList(LeaderboardScoresDownloaded_t pCallback)
    {
        // Uses the count Steam reports; entries are read by index from the downloaded handle.
        totalLeaderBoardsEntryCount = pCallback.m_cEntryCount;
        for (int i = 0; i < pCallback.m_cEntryCount; i++)
        {
            LeaderboardEntry_t le;
            SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, out le, null, 0);
            mLeaderboardEntries.Add(le);
        }

        if (pCallback.m_cEntryCount > 0)
        {
            // The menu's own limits are kept for the next board; only the page count follows the
            // entries. Example: 20 entries at 8 per page gives (20 + 7) / 8 = 3 pages.
            totalPages = (mLeaderboardEntries.Count + maxLeaderboardPerPage - 1) / maxLeaderboardPerPage;
            showLeaderboardsOnScreen();
        }
        else
        {
            noDataObject.SetActive(true);
        }
    }

    /// <summary>
    /// instantiates leaderboards on screen
    /// </summary>
    void showLeaderboardsOnScreen()
    {
        firstLeaderboardIndex = pagesCounter * maxLeaderboardPerPage;
        // Example: page 2 with 8 per page shows indices 16 up to 24, or fewer at the end of the
        // list.
        lastLeaderBoardIndex =  totalLeaderBoardsEntryCount > maxLeaderboardPerPage ? Mathf.Min(firstLeaderboardIndex + maxLeaderboardPerPage, maxLeaderboardsToShow) : totalLeaderBoardsEntryCount;

        // Keeps the last index within the entries actually read, so mLeaderboardEntries[i] stays
        // in range.
        lastLeaderBoardIndex = lastLeaderBoardIndex > totalLeaderBoardsEntryCount ? totalLeaderBoardsEntryCount : lastLeaderBoardIndex;//if bad data from steam
        
        
        float y = startY;
        for (int i = firstLeaderboardIndex; i < lastLeaderBoardIndex; i++)
        {

            LeaderboardEntry_t le = mLeaderboardEntries[i];
            GameObject newEntry = Object.Instantiate(leaderboardEntryPrefab, Vector2.zero, Quaternion.identity);
            // SetParent keeps world position by default; anchoredPosition and scale are then set
            // to place the row.
            newEntry.transform.SetParent(itemsParent);
            newEntry.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, y);
            newEntry.GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);
            newEntry.GetComponent<SteamLeaderboardEntry>().initSteamLeaderboardEntry(le,testing);

            y -= deltaYStep;

        }
        updateNextAndPrevButtons();
    }

    /// <summary>
    /// called when back button is pressed, closes leaderboard and loads previous menu
    /// </summary>
    /// <param name="back">-1 for back button</param>
    protected override void ChooseMenuItem(int back = 0)
    {
        if (back == -1)
        {
            goBackEvent.Invoke();
            rootMenuObject.SetActive(true);
            loadingIndicator.SetActive(false);
            deletePage();
        }
        PlayMenuSelectionClick();
    }
}
