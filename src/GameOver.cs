/*
 * Shows the end-of-race menu. FinishRace plays the menu's entry animation, pays out money from the
 * score, uploads the score to a Steam leaderboard for eligible offline races, and starts a counter
 * animation after 0.3 seconds. Each active frame, Update handles vertical navigation and choose
 * input and advances that animation. In a Photon room, the second item stays highlighted and all
 * numbers appear at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class GameOver : MenuBase
{
    [SerializeField] Text finalScoreLabel;
    [SerializeField] Text finalMoneyLabel;
    [SerializeField] Text totalMoneyLabel;

    float finalMoneyAmount;
    /// <summary>
    /// The player's money before and after the payout; the total counter animates between these two
    /// values.
    /// </summary>
    float currentMoneyAmountBeforeIncrease;
    float totalMoneyAmountAfterIncrease;

    [SerializeField] float numbersAnimationSpeed;
    float currentGlobalScore;
    bool shouldAnimatenumbers;

    float finalScoreCounter;
    float finalMoneyCounter;
    float finalTotalMoneyAmountCounter;
    bool onlineFinishRace;

    public override void Start()
    {
        base.Start();

        // Outside the demo, the last item is hidden and the array is cut to its first two entries,
        // so navigation never reaches it.
        if (!GameUtils.isDemo)
        {
            Transform[] temp;
            temp = menuItemsArray;
            menuItemsArray[menuItemsArray.Length - 1].gameObject.SetActive(false);
            menuItemsArray = new Transform[2];
            menuItemsArray[0] = temp[0];
            menuItemsArray[1] = temp[1];
        }

        // In a Photon room, item 0's visuals and, in the demo, the last item's visuals are hidden.
        // Index 1 is then forced, and the later activateItem(0) is also remapped to 1 because
        // onlineFinishRace is set.
        if (Photon.Pun.PhotonNetwork.IsConnected)
        {
            if (Photon.Pun.PhotonNetwork.InRoom)
            {
                menuItemsArray[0].GetChild(0).gameObject.SetActive(false);

                if (GameUtils.isDemo)
                {
                    menuItemsArray[menuItemsArray.Length - 1].GetChild(0).gameObject.SetActive(false);
                }

                currentMenuItemNavigationIndex = 1;
                activateItem(currentMenuItemNavigationIndex);
                onlineFinishRace = true;
            }
        }
        activateItem(0);
    }

    void Update()
    {
        if (!menuActivated)
        {
            return;
        }

        VerticalInput();
        ChooseInput();
        animateNumbers();
    }

    /// <summary>
    /// Child 0 of each item holds an inactive image (child 0) and an active image (child 1). These
    /// are swapped only when menuItemActivationByColor is false, while the scale always changes.
    /// Online races always highlight index 1.
    /// </summary>
    protected override void activateItem(int index)
    {
        if (onlineFinishRace)
        {
            currentMenuItemNavigationIndex = 1;
            index = currentMenuItemNavigationIndex;
        }
        Image inactiveImage = null;
        Image activeImage = null;
        if (menuItemsArray.Length > 0)
        {
            inactiveImage = menuItemsArray[index].GetChild(0).GetChild(0).GetComponent<Image>();
            activeImage = menuItemsArray[index].GetChild(0).GetChild(1).GetComponent<Image>();
        }

        if (inactiveImage)
        {
            if (!menuItemActivationByColor)
            {
                inactiveImage.enabled = false;
                activeImage.enabled = true;
            }
            menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);
        }

        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            Transform menuItem = menuItemsArray[i];
            if (i != index)
            {
                Image itemInactiveImage = menuItemsArray[i].GetChild(0).GetChild(0).GetComponent<Image>();
                Image itemActiveImage = menuItemsArray[i].GetChild(0).GetChild(1).GetComponent<Image>();

                if (itemInactiveImage)
                {
                    if (!menuItemActivationByColor)
                    {
                        itemInactiveImage.enabled = true;
                        itemActiveImage.enabled = false;
                    }
                    menuItem.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);
                }
            }
        }
    }

    /// <summary>
    /// Only the demo opens the Steam overlay store page, and only when SteamManager is initialized.
    /// </summary>
    public void wishlist()
    {
        if (!GameUtils.isDemo)
        {
            return;
        }

        if (SteamManager.Initialized)
        {
            SteamFriends.ActivateGameOverlayToWebPage("https://store.steampowered.com/app/1469690/Drift_King/", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
        }
    }

    public void FinishRace(LevelData levelData, int currentGlobalScore)
    {
        if (Photon.Pun.PhotonNetwork.IsConnected)
        {
            if (Photon.Pun.PhotonNetwork.InRoom)
            {
                onlineFinishRace = true;
            }
        }
        GameUtils.raceIsFinished = true;
        this.currentGlobalScore = currentGlobalScore;
        transform.GetChild(0).GetComponent<Animator>().SetTrigger("menuin");
        // The payout is the score times finishRaceMoneyMultiplier, truncated to an int. For
        // example, 12345 at 0.1 pays 1234.
        finalMoneyAmount = currentGlobalScore * GameUtils.finishRaceMoneyMultiplayer;
        currentMoneyAmountBeforeIncrease = DriftKingPlayer.Instance.Money;
        print("before increase money = " + currentMoneyAmountBeforeIncrease);
        int moneyAmount = (int)finalMoneyAmount;
        DriftKingPlayer.Instance.updateMoney(moneyAmount, true);
        totalMoneyAmountAfterIncrease = DriftKingPlayer.Instance.Money;
        print("after increase money = " + totalMoneyAmountAfterIncrease);
        // Training levels, the demo and Photon-room races never upload to the leaderboard.
        if (!levelData.isTrainingLevel)
        {
            if (!GameUtils.isDemo)
            {
                if (!onlineFinishRace)
                {
                    SteamScoreUploader.getInstance().uploadScoreToSteam(levelData.leaderBoardIndex, currentGlobalScore);
                }
            }
        }

        finalScoreCounter = 0;
        finalMoneyCounter = 0;
        // The total counter starts at the old balance and climbs by the actual increase that
        // updateMoney produced.
        finalTotalMoneyAmountCounter = currentMoneyAmountBeforeIncrease;

        Invoke("enableNumbersAnimation", .3f);
    }

    void enableNumbersAnimation()
    {
        shouldAnimatenumbers = true;
    }

    /// <summary>
    /// Each counter moves toward its target by a third of its full amount per second, so all of
    /// them finish in about three seconds. For example, a score of 9000 rises by 3000 per second.
    /// Online races skip this and show the final values, with a negative score shown as 0. The "n0"
    /// format groups the digits and drops decimals.
    /// </summary>
    void animateNumbers()
    {
        if (!shouldAnimatenumbers)
        {
            return;
        }
        float scoreStartIncrement = currentGlobalScore / 3;
        float moneyStartIncrement = finalMoneyAmount / 3;
        float totalMoneyStartIncrement = (totalMoneyAmountAfterIncrease - currentMoneyAmountBeforeIncrease) / 3;

        float scoreToreach = currentGlobalScore;
        float moneyAmountToReach = finalMoneyAmount;

        if (onlineFinishRace)
        {
            if (scoreToreach < 0)
            {
                scoreToreach = 0;
            }
            finalScoreLabel.text = ((int)scoreToreach).ToString("n0");
            finalMoneyLabel.text = ((int)moneyAmountToReach).ToString("n0");
            totalMoneyLabel.text = ((int)totalMoneyAmountAfterIncrease).ToString("n0");

            return;
        }

        finalScoreCounter = Mathf.MoveTowards(finalScoreCounter, scoreToreach, Time.deltaTime * scoreStartIncrement);
        finalScoreLabel.text = ((int)finalScoreCounter).ToString("n0");

        finalMoneyCounter = Mathf.MoveTowards(finalMoneyCounter, moneyAmountToReach, Time.deltaTime * moneyStartIncrement);
        finalMoneyLabel.text = ((int)finalMoneyCounter).ToString("n0");

        finalTotalMoneyAmountCounter = Mathf.MoveTowards(finalTotalMoneyAmountCounter, totalMoneyAmountAfterIncrease, Time.deltaTime * totalMoneyStartIncrement);
        totalMoneyLabel.text = ((int)finalTotalMoneyAmountCounter).ToString("n0");
    }
}
