/*
 * Runs a horizontal track picker. The stick moves the selection without wrap-around and highlights
 * it. When the selection passes the visible thumbnails, the item row and a scrollbar move by fixed
 * steps. Holding choose on a locked track fills its unlock slider, and StartRace loads an unlocked
 * track through the "TrackLoader" scene. The hand brake raises the leaderboard event. Demo mode
 * limits play to tracks flagged availableInDemo and hides the leaderboard button.
 */
using GleyLocalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TrackSelection : MenuBase
{
    [SerializeField] private int totalUnlockedTracksCount;
    /// <summary>
    /// Number of thumbnails visible at once; the scroll paging math depends on it.
    /// </summary>
    private int onScreeThumbCount=3;
    private Vector2 itemsParentPosition;
    /// <summary>
    /// Target anchored position that updateItemsPositioning moves the row toward.
    /// </summary>
    private Vector2 itemsParentNextPosition;
    [SerializeField] private Text chooseLabel;
    [SerializeField] private Scrollbar scrollBar;
    [SerializeField] private Transform itemsParentTransform;
    [SerializeField] private float scroolbarSpeed = 7000;
    private float scrollBarMoveStep;
    private float scrollBarValue;
    /// <summary>
    /// Scroll steps taken so far, kept between 0 and totalPages-1.
    /// </summary>
    private int pageCounter;
    private int totalPages;
    /// <summary>
    /// Anchored-x distance the row shifts per scroll step.
    /// </summary>
    private float itemsDeltaX = 730;
    public UnityEvent leaderboardsShowEvent;
    [SerializeField] private LeaderboardsMenu leaderboardsMenu;
    [SerializeField] private GameObject leaderBoardsButton;
    /// <summary>
    /// World-x bounds used by hideItems: x is the left edge and y the right edge, both exclusive.
    /// </summary>
    [SerializeField] private Vector2 itemsLeftAndRightEdgePositions;


    public override void Start()
    {
        base.Start();
        activateItem(0);
        if (scrollBar != null)
        {
            // Worked example with 8 tracks: totalPages is 5, scrollbar size is 4/8 = 0.5 and the
            // step is (1-0.5)/3 ≈ 0.167. At most 4 scroll steps are possible.
            totalPages = menuItemsArray.Length - onScreeThumbCount;
            scrollBar.size = (float)(totalPages-1) / menuItemsArray.Length;
            itemsParentPosition = itemsParentTransform.GetComponent<RectTransform>().anchoredPosition;
            itemsParentNextPosition = itemsParentPosition;
            scrollBarMoveStep = (1 - scrollBar.size) / onScreeThumbCount;
            scrollBarValue = 0;
        }

        if (GameUtils.isDemo && leaderBoardsButton!=null)
        {
          leaderBoardsButton.SetActive(false);
        }

    }
  
    /// <summary>
    /// Runs only while the menu is active; the row position and scrollbar animate every frame
    /// toward their targets.
    /// </summary>
    private void Update()
    {
        if (!menuActivated) return;
        HorizontalInput();
        BackInput();
        ChooseInput();
        unlockingLevel();
        updateItemsPositioning();
        showLeaderboards();

    }

    /// <summary>
    /// Activates children whose world x lies strictly between the two edges and deactivates the
    /// rest.
    /// </summary>
    private void hideItems()
    {
        foreach (Transform t in itemsParentTransform)
        {

            if (t.position.x > itemsLeftAndRightEdgePositions.x && t.position.x < itemsLeftAndRightEdgePositions.y)
            {
                t.gameObject.SetActive(true);
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }
    }

    private void showLeaderboards()
    {
        // Fires on every frame the hand brake reads as pressed; never in demo.
        if (CarInputController.handBrakeIsPressed()&&!GameUtils.isDemo)
        {
            leaderboardsShowEvent.Invoke();
        }
    }

    private void updateItemsPositioning()
    {
        if (scrollBar != null)
        {
            // Moves only x, at scroolbarSpeed units per second; the scrollbar value eases at 10
            // per second.
            itemsParentTransform.GetComponent<RectTransform>().anchoredPosition = Vector2.MoveTowards(itemsParentTransform.GetComponent<RectTransform>().anchoredPosition, new Vector2(itemsParentNextPosition.x, itemsParentTransform.GetComponent<RectTransform>().anchoredPosition.y), Time.deltaTime * scroolbarSpeed);
            scrollBar.value = Mathf.MoveTowards(scrollBar.value, scrollBarValue, Time.deltaTime * 10);
        }
    }

    private void unlockingLevel()
    {
        // Each selected menu item must carry a ChooseLevelItem, since it is used here without a
        // check.
        ChooseLevelItem item = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<ChooseLevelItem>();
        if (item.Unlockable)
        {
            if (GameUtils.isDemo)
            {
                // In demo, only tracks available in demo take unlock progress. The label refreshes
                // once the slider returns its maximum.
                if (item.availableInDemo && item.updateUnlockSlider(CarInputController.chooseButtonIsPressing()) == item.getunlockSliderMaxValue())
                {
                    changeChooseLabelWithUnlock();
                }
            }
            else
            {
                 if (item.updateUnlockSlider(CarInputController.chooseButtonIsPressing()) == item.getunlockSliderMaxValue())
            {
                changeChooseLabelWithUnlock();
            }
            }
        }
    }

    private void changeChooseLabelWithUnlock()
    {
        // In demo the label's parent is hidden for tracks not available in demo. The text reads
        // CHOOSE for unlocked tracks and UNLOCK otherwise.
        ChooseLevelItem currentItem = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<ChooseLevelItem>();
        if (currentItem!=null)
        {
            if(GameUtils.isDemo)
            {
                if (!currentItem.availableInDemo)
                {
                    chooseLabel.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    chooseLabel.transform.parent.gameObject.SetActive(true);
                }
            }
            chooseLabel.text = (currentItem.Unlocked == true) ? GleyLocalization.Manager.GetText(WordIDs.choose_id).ToUpper() : GleyLocalization.Manager.GetText(WordIDs.unlock_id).ToUpper();
        }
    
    }

    

    protected override void HorizontalInput()
    {
        float direction = CarInputController.getLeftStickHorizontalAxis();
        if (!canChooseHorizontal)
        {
            if (direction == 0)
            {
                canChooseHorizontal = true;
            }
            else return;
        }

        if (direction != 0)
        {
            canChooseHorizontal = false;
            // Passes the negated axis, so pushing right raises the index.
            NavigateThroughMenuItems(-direction);
            PlayMenuNavigationClick();
            changeChooseLabelWithUnlock();

            if (scrollBar != null)
            {
                // Scrolls right only once the selection reaches index 3 or beyond and pages
                // remain. With 8 items, moving from index 2 to 3 takes the first step.
                if (direction > 0 && currentMenuItemNavigationIndex >= onScreeThumbCount && pageCounter < totalPages-1)
                {
                    itemsParentNextPosition = new Vector2(itemsParentNextPosition.x -itemsDeltaX, itemsParentNextPosition.y);
                    scrollBarValue += scrollBarMoveStep;
                    pageCounter++;
                }

                // Scrolls back while the selection is below length-3+1 and some steps have been
                // taken; with 8 items, that means below 6.
                if (direction < 0 && currentMenuItemNavigationIndex < (menuItemsArray.Length - onScreeThumbCount+1) && pageCounter > 0)
                {
                    itemsParentNextPosition = new Vector2(itemsParentNextPosition.x + itemsDeltaX, itemsParentNextPosition.y);
                    scrollBarValue -= scrollBarMoveStep;
                    pageCounter--;
                }
            }
        }
    }

    /// <summary>
    /// Clamps at both ends instead of wrapping.
    /// </summary>
    protected override void NavigateThroughMenuItems(float direction)
    {
        if (direction < 0)
        {
            if (currentMenuItemNavigationIndex < menuItemsArray.Length-1)
            {
                currentMenuItemNavigationIndex++;
            }       
        }
        else
        {
            if (currentMenuItemNavigationIndex > 0)
            {

                currentMenuItemNavigationIndex--;
            }        
        }
        activateItem(currentMenuItemNavigationIndex);
    }

    /// <summary>
    /// The active row gets the active colour on the Image under its button, the active scale and
    /// its last child shown as a marker. Every other row hides its last child, resets its unlock
    /// slider and, if it has a button, gets the inactive colour and scale.
    /// </summary>
    protected override void activateItem(int index)
    {
        Button currentbutton = null;
        if (menuItemsArray.Length > 0)
        {
            currentbutton = menuItemsArray[index].GetChild(0).GetComponent<Button>();
        }
        if (currentbutton)
        {
            currentbutton.transform.GetChild(0).GetComponent<Image>().color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, activeMenuItemColor.a);
            menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);
            menuItemsArray[index].GetChild(menuItemsArray[index].childCount - 1).gameObject.SetActive(true);
        }

        // inactivating other itemMenu
        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            Transform currentMenuButton = menuItemsArray[i];
            if (i != index)
            {
                Button nextbutton = menuItemsArray[i].GetChild(0).GetComponent<Button>();
                menuItemsArray[i].GetChild(menuItemsArray[i].childCount - 1).gameObject.SetActive(false);
                ChooseLevelItem item = menuItemsArray[i].GetComponent<ChooseLevelItem>();
                if (item)
                {
                    item.resetSliderValue();
                }
                if (nextbutton)
                {
                    nextbutton.transform.GetChild(0).GetComponent<Image>().color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, inactiveMenuItemColor.a);
                    currentMenuButton.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);
                }
            }
        }
    }

    /// <summary>
    /// -1 means back. Any other value fires only the first choose event, and the click plays in
    /// both cases.
    /// </summary>
    protected override void ChooseMenuItem(int back=0)
    {
        if (back == -1)
        {
            goBackEvent.Invoke();
        }
        else
        {
            menuItemChooseEvents[0].Invoke();
        }
        PlayMenuSelectionClick();
    }

    /// <summary>
    /// Only unlocked tracks load, and in demo they must also be available in demo.
    /// </summary>
    public void StartRace()
    {
        ChooseLevelItem item = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<ChooseLevelItem>();
        if (item)
        {
            if (GameUtils.isDemo)
            {
                if (item.availableInDemo && item.Unlocked)
                {
                    loadLevel(item);
                }
            }
            else
            {
                if (item.Unlocked)
                loadLevel(item);
        }

    }
    }

    /// <summary>
    /// Stores the level data and the build index in GameUtils, using the demo build index in demo
    /// mode, then loads "TrackLoader" asynchronously.
    /// </summary>
    private void loadLevel(ChooseLevelItem levelChooseItem)
    {
        GameUtils.GoingToMenu = false;
        GameUtils.photonLevelLoading = false;
        GameUtils.currentLevelData = levelChooseItem.LevelDataObject;
        GameUtils.currentTrackToLoad = GameUtils.isDemo? levelChooseItem.LevelDataObject.demoLevelBuildIndex:levelChooseItem.LevelDataObject.levelBuildIndex;
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("TrackLoader");
   

    }

    public void goToLeaderboardsView()
    {

        // Hands the selected track's level data to the leaderboards menu.
        ChooseLevelItem item = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<ChooseLevelItem>();
        leaderboardsMenu.initLeaderboard(item.LevelDataObject);

    }

}
