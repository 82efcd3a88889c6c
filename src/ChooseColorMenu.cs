/*
 * Builds and drives a horizontally scrolling strip of colour swatches for one customisation slot
 * of the car on the showroom stand. initialize creates one swatch per prefab, restores the saved
 * choice for the current car and scrolls so that choice is in view; it runs once until
 * resetScrollBar clears the initialized flag on back. Each active frame Update reads stick input,
 * moves the selection and pages the strip, slides the strip toward its target and advances the
 * selected swatch's hold-to-unlock slider. activateItem highlights a swatch and pushes its colour
 * to the car and smoke, ChooseMenuItem applies only unlocked swatches, and backing out restores
 * the car's stored look and destroys the swatches.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/**In this script, it is handeled adn activated all of the logic of the color menu inside car showroom scene (choose main car color, break color   , disks color)*/

public class ChooseColorMenu : MenuBase
{
    /// <summary>
    /// Number of swatches treated as one screen. Paging starts once the selection passes the middle
    /// slot (9 / 2 = 4 in integer division), and the page count is the swatch count minus this
    /// value.
    /// </summary>
    int onScreeThumbCount = 9;

    [SerializeField]
    GameObject[] carCustomizationItemPrefabArray;

    [SerializeField]
    CarStandProperty carStandProperty;
    CarManager carManager;

    [SerializeField]
    Scrollbar scrollBar;
    /// <summary>
    /// initialize copies itemDelta into this field.
    /// </summary>
    float itemsDeltaX = 400;
    /// <summary>
    /// Anchored position of the first swatch; each later swatch steps right by itemDelta on the
    /// same y.
    /// </summary>
    [SerializeField]
    Vector2 itemsStartPosition;
    [SerializeField]
    Vector2 itemsEndPosition;
    [SerializeField]
    float itemDelta;
    /// <summary>
    /// Distance the strip parent moves left for each page forward and right for each page back.
    /// </summary>
    [SerializeField]
    float scrollViewMoveStepX;

    /// <summary>
    /// Vector2.zero marks the start position as not yet captured; initialize records the parent's
    /// anchored position only then, so later openings scroll back to the same origin.
    /// </summary>
    Vector2 itemsParentStartPosition = Vector2.zero;
    Vector2 itemsParentPosition;
    Vector2 itemsStartParentPosition;
    /// <summary>
    /// Target that updateItemsPositioning slides the parent toward; paging changes only this target
    /// and the animation does the movement.
    /// </summary>
    Vector2 itemsParentNextPosition;
    /// <summary>
    /// Units per second the strip slides; at 60 frames per second the default 7000 moves about 117
    /// units per frame.
    /// </summary>
    [SerializeField]
    float scroolbarSpeed = 7000;

    [SerializeField]
    Transform itemsParentTransform;
    [SerializeField]
    Transform selectionMark;
    /// <summary>
    /// Clone of selectionMark made by initialize; setcheckMarkToChosenItem reparents it onto the
    /// chosen swatch.
    /// </summary>
    GameObject selectionMarkObject;
    [SerializeField]
    Text chooseLabel;
    /// <summary>
    /// -1 means the arrow base scale has not been read yet; the first built swatch supplies it and
    /// every arrow is scaled from that one value.
    /// </summary>
    float navigationArrowScale = -1;

    /// <summary>
    /// Scrollbar value change per page, computed in initialize.
    /// </summary>
    float scrollBarMoveStep;
    float scrollBarValue;
    float scrollBarStartValue;

    /// <summary>
    /// Pages scrolled so far; starts at 0 and is reset to 0 by resetScrollBar.
    /// </summary>
    int pageCounter;
    int totalPages;

    /// <summary>
    /// The index passed to initialize selects one of these; it is handed to every swatch and is
    /// part of the save key of the selected swatch index.
    /// </summary>
    string[] colorSettingsStrings = { "_rims_unlocked_index", "_car_color_unlocked", "outer_rims_color_unlocked", "_rims_color_unlocked", "_breaks_color_unlocked", "_windows_color_unlocked", "_smoke_color_unlocked" };


    string currentSettingsChangeString;

    [SerializeField]
    private GameObject tireBurnutParticleObject;


    /// <summary>
    /// Guards initialize so reopening without going back keeps the built swatches; resetScrollBar
    /// clears it.
    /// </summary>
    private bool initialized = false;

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Builds the swatches for the slot chosen by colorSettingsIndex and restores its saved
    /// selection. Only the slot at index 0 passes its own index on to each swatch; every other slot
    /// passes -1.
    /// </summary>
    public void initialize(int colorSettingsIndex)
    {
        if (initialized)
            return;

        menuItemsArray = null;

        currentSettingsChangeString = colorSettingsStrings[colorSettingsIndex];
        CarManager passedCar = carStandProperty.getCurrentCarController().GetComponent<CarManager>();
        string passedCarName = passedCar.carName;

        //load car color styles
        menuItemsArray = new Transform[carCustomizationItemPrefabArray.Length];


        // The clone starts as a child of the template, so hiding the template also hides the clone
        // until setcheckMarkToChosenItem moves it onto a swatch.
        selectionMarkObject = Instantiate(selectionMark.gameObject);
        selectionMarkObject.transform.SetParent(selectionMark);
        var markScaleFactor = 1.5f;
        selectionMarkObject.transform.localScale = new Vector3(markScaleFactor, markScaleFactor, markScaleFactor);
        selectionMark.GetComponent<RectTransform>().anchoredPosition = selectionMark.GetComponent<RectTransform>().anchoredPosition;
        selectionMark.gameObject.SetActive(false);


        // Swatches are laid out left to right: with a start x of 0 and itemDelta 200 they sit at
        // 0, 200, 400 and so on.
        float currentItemX = itemsStartPosition.x;
        itemsDeltaX = itemDelta;

        for (int i = 0; i < carCustomizationItemPrefabArray.Length; i++)
        {
            GameObject levelItem = Instantiate(carCustomizationItemPrefabArray[i], itemsParentTransform);
            levelItem.transform.localPosition = Vector2.zero;
            levelItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentItemX, itemsStartPosition.y);
            menuItemsArray[i] = levelItem.transform;
            menuItemsArray[i].GetComponent<ColorUnlockMenuItem>().initialize(carStandProperty.getCurrentCarController().GetComponent<CarLookManager>(), carStandProperty.getCurrentCarController().GetComponent<CarManager>(), currentSettingsChangeString, (colorSettingsIndex == 0) ? colorSettingsIndex : -1);
            menuItemsArray[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(currentItemX, menuItemsArray[i].GetComponent<RectTransform>().anchoredPosition.y);
            currentItemX += itemDelta;
            var currentNavigationArrowScaleMultiplier = 1.5f;
            // Each swatch's last child holds its two navigation arrows; activateItem and
            // setcheckMarkToChosenItem rely on that position too.
            var arrowsParentTransform = menuItemsArray[i].GetChild(menuItemsArray[i].childCount - 1);
            if (navigationArrowScale < 0)
                navigationArrowScale = arrowsParentTransform.GetChild(0).localScale.x;
            // Inner swatches get their arrows switched on here while the first and last keep their
            // prefab state; activateItem then hides the arrow group of every swatch except the
            // selected one.
            if (i > 0 && i < menuItemsArray.Length - 1)
            {
                arrowsParentTransform.GetChild(0).gameObject.SetActive(true);
                arrowsParentTransform.GetChild(1).gameObject.SetActive(true);
            }
            arrowsParentTransform.GetChild(0).localScale = new Vector3(navigationArrowScale * currentNavigationArrowScaleMultiplier, navigationArrowScale * currentNavigationArrowScaleMultiplier, arrowsParentTransform.GetChild(0).localScale.z);

            arrowsParentTransform.GetChild(1).localScale = new Vector3(navigationArrowScale * currentNavigationArrowScaleMultiplier, navigationArrowScale * currentNavigationArrowScaleMultiplier, arrowsParentTransform.GetChild(1).localScale.z);
        }

        //activate scrollbar
        if (scrollBar != null)
        {
            //consider total pages as (menu item array - nr of thumbs on screen)
            totalPages = menuItemsArray.Length - onScreeThumbCount;

            // With 12 swatches totalPages is 3, the handle size is 4 / 12 ≈ 0.33 and the step is
            // (1 - 0.33) / (9 - 4.5) ≈ 0.15 per page. With fewer than nine swatches totalPages is
            // negative, so the paging conditions that need pageCounter < totalPages never pass.
            scrollBar.size = (totalPages + 1f) / menuItemsArray.Length;
            if (itemsParentStartPosition == Vector2.zero)
                itemsParentStartPosition = itemsParentPosition = itemsParentTransform.GetComponent<RectTransform>().anchoredPosition;
            // itemsParentPosition keeps the first captured origin, so every rebuild targets the
            // unscrolled position before the jump below.
            itemsParentNextPosition = itemsParentPosition;
            scrollBarMoveStep = (1 - scrollBar.size) / ((onScreeThumbCount) - (onScreeThumbCount / 2f));
            scrollBarStartValue = scrollBarValue = 0;
        }


        // The saved selection is kept per car and per slot under the car name, the slot fragment
        // and "_index", defaulting to the first swatch.
        int index = SavesManager.GetInt(passedCarName + currentSettingsChangeString + "_index", 0);
        // currentMenuItemNavigationIndex is set to the restored swatch before Update starts
        // reading input, so navigation continues from it.
        setcheckMarkToChosenItem(index);
        activateItem(index);
        currentMenuItemNavigationIndex = index;

        // The selected swatch's arrows are forced on, including the first or last swatch that the
        // build loop left in prefab state.
        var menuItemArrowsParent = menuItemsArray[index].GetChild(menuItemsArray[index].childCount - 1);
        menuItemArrowsParent.GetChild(0).gameObject.SetActive(true);
        menuItemArrowsParent.GetChild(1).gameObject.SetActive(true);

        // Jumps straight to the page that keeps the saved item in view. With index 6 that is 6 - 4
        // + 1 = 3 pages, reduced to totalPages when it would exceed it.
        if (index > (onScreeThumbCount / 2) && pageCounter < totalPages)
        {
            int pagesToMove = (index - (onScreeThumbCount / 2)) + 1;

            if (pagesToMove > totalPages)
            {
                pagesToMove = totalPages;
            }

            // Only targets change here; updateItemsPositioning animates the strip and the
            // scrollbar toward them over the following frames.
            itemsParentNextPosition = new Vector2(itemsParentNextPosition.x - pagesToMove * scrollViewMoveStepX, itemsParentNextPosition.y);
            scrollBarValue += pagesToMove * scrollBarMoveStep;

            pageCounter += pagesToMove;
        }






        initialized = true;
        // Sets the select or unlock label for the restored swatch.
        changeChooseLabelWithUnlock();
    }





    /// <summary>
    /// Replaces the base OnEnable without calling it and blocks input until Update sees the choose
    /// button released, so the press that opened this menu is not read as a choice or an unlock
    /// hold.
    /// </summary>
    protected override void OnEnable()
    {
        menuActivated = false;
    }

    private void Update()
    {
        if (!menuActivated)
        {
            if (!CarInputController.chooseButtonIsPressing())
                menuActivated = true;
            return;
        }
        // Navigation runs before ChooseInput and unlockingLevel, so a choose or a hold in the same
        // frame acts on the newly selected swatch.
        HorizontalInput();
        BackInput();
        updateItemsPositioning();
        ChooseInput();
        unlockingLevel();
    }

    /// <summary>
    /// Highlights the swatch at index, shows its arrows, pushes its colour to the tyre smoke and
    /// calls its updateColorMaterial, then dims every other swatch, hides its arrows and empties
    /// its unlock slider, so unlock progress is lost once the selection moves away.
    /// </summary>
    protected override void activateItem(int index)
    {
        Image buttonImage = menuItemsArray[index].GetChild(0).GetComponent<Image>();
        if (buttonImage != null)
        {
            buttonImage.color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, activeMenuItemColor.a);
        }
        menuItemsArray[index].GetChild(menuItemsArray[index].childCount - 1).gameObject.SetActive(true); //activation of navigation arrows

        //change smoke color

        var colorUnlockMenuItem = menuItemsArray[index].GetComponent<ColorUnlockMenuItem>();

        changeSmokeColor(index);

        colorUnlockMenuItem.updateColorMaterial();

        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            if (i != index)
            {
                Image inactiveButtonImage = menuItemsArray[i].GetChild(0).GetComponent<Image>();
                if (inactiveButtonImage != null)
                {
                    inactiveButtonImage.color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, inactiveMenuItemColor.a);
                }

                //deactivation of navigation arrows
                menuItemsArray[i].GetChild(menuItemsArray[i].childCount - 1).gameObject.SetActive(false);

                //reset the slider of the menu item
                var colorItem = menuItemsArray[i].GetComponent<ColorUnlockMenuItem>();
                if (colorItem)
                    colorItem.resetSliderValue();
            }
        }
    }

    /// <summary>
    /// Does nothing when no smoke object is assigned; otherwise the object needs particle systems
    /// on its first two children.
    /// </summary>
    public void changeSmokeColor(int menuItemIndex)
    {
        if (tireBurnutParticleObject != null)
        {
            ColorUnlockMenuItem itemColorScript = menuItemsArray[menuItemIndex].GetComponent<ColorUnlockMenuItem>();

            // Particle main modules are handles onto their systems, so setting startColor on these
            // local copies changes the live effects.
            var smokeMain = tireBurnutParticleObject.transform.GetChild(0).GetComponent<ParticleSystem>().main;
            var smoke2Main = tireBurnutParticleObject.transform.GetChild(1).GetComponent<ParticleSystem>().main;

            smokeMain.startColor = itemColorScript.ItemColor;
            smoke2Main.startColor = itemColorScript.ItemColor;

            carStandProperty.getCurrentCarController().GetComponent<CarLookManager>().ChangeSmokeColor(itemColorScript.ItemColor);
        }
    }

    /// <summary>
    /// Called every active frame; moves only the x of the strip and keeps its current y. The
    /// scrollbar value moves at 10 per second, so a 0.15 page step takes about 0.015 s.
    /// </summary>
    void updateItemsPositioning()
    {
        if (scrollBar != null)
        {
            //item sliding animation
            itemsParentTransform.GetComponent<RectTransform>().anchoredPosition = Vector2.MoveTowards(itemsParentTransform.GetComponent<RectTransform>().anchoredPosition, new Vector2(itemsParentNextPosition.x, itemsParentTransform.GetComponent<RectTransform>().anchoredPosition.y), Time.deltaTime * scroolbarSpeed);

            //scroolbar animation
            scrollBar.value = Mathf.MoveTowards(scrollBar.value, scrollBarValue, Time.deltaTime * 10);
        }
    }

    /// <summary>
    /// Activates children of the strip whose world x lies strictly between 200 and 1720 and
    /// deactivates the rest.
    /// </summary>
    void hideItems()
    {
        foreach (Transform item in itemsParentTransform)
        {
            if (item.position.x < 1720 && item.position.x > 200)
                item.gameObject.SetActive(true);
            else
                item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs every active frame for the selected swatch. The choose button's held state feeds its
    /// slider, the label is refreshed in the frame the slider reports its maximum, and the label's
    /// parent is visible only while the swatch can be unlocked or already is.
    /// </summary>
    void unlockingLevel()
    {
        //if current choosen level is unlockable, start the unlocking
        ColorUnlockMenuItem currentLevel = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<ColorUnlockMenuItem>();
        if (currentLevel.Unlockable)
        {
            if (currentLevel.updateUnlockSlider(CarInputController.chooseButtonIsPressing()) == currentLevel.getunlockSliderMaxValue())
                changeChooseLabelWithUnlock();
        }

        //enable/disable lock icon
        chooseLabel.transform.parent.gameObject.SetActive((currentLevel.Unlockable || currentLevel.Unlocked)?true:false);
    }

    /// <summary>
    /// Reads the lock state through ChooseLevelItem; when the selected swatch has no such component
    /// the label keeps its previous text.
    /// </summary>
    void changeChooseLabelWithUnlock()
    {
        var levelItem = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<ChooseLevelItem>();
        if (levelItem != null)
        {
            chooseLabel.text = levelItem.Unlocked ? GleyLocalization.Manager.GetText(WordIDs.select_id).ToUpper() : GleyLocalization.Manager.GetText(WordIDs.unlock_id).ToUpper();
        }
    }


    /// <summary>
    /// Edge-triggered: after a step the stick must return to exactly 0 before the next. Right input
    /// is positive and is negated, so NavigateThroughMenuItems moves to the next swatch.
    /// </summary>
    protected override void HorizontalInput()
    {
        float move = CarInputController.getLeftStickHorizontalAxis();
        if (!canChooseHorizontal)
        {
            if (move == 0)
            {
                canChooseHorizontal = true;
            }
            else
            {
                return;
            }
        }
        if (move != 0)
        {
            canChooseHorizontal = false;
            NavigateThroughMenuItems(-move);
            PlayMenuNavigationClick();
            changeChooseLabelWithUnlock();

            // Paging checks the already moved index. With 12 swatches, moving right onto index 5
            // (> 4) scrolls one page while fewer than 3 are scrolled; moving left onto index 7 (<
            // 12 - 4 = 8) scrolls back while any page is scrolled.
            if (scrollBar != null)
            {
                if (move > 0 && currentMenuItemNavigationIndex > (onScreeThumbCount / 2) && pageCounter < totalPages)
                {
                    itemsParentNextPosition = new Vector2(itemsParentNextPosition.x - scrollViewMoveStepX, itemsParentNextPosition.y);
                    scrollBarValue += scrollBarMoveStep;
                    pageCounter++;
                }
                if (move < 0 && currentMenuItemNavigationIndex < (menuItemsArray.Length - (onScreeThumbCount / 2)) && pageCounter > 0)
                {
                    itemsParentNextPosition = new Vector2(itemsParentNextPosition.x + scrollViewMoveStepX, itemsParentNextPosition.y);
                    scrollBarValue -= scrollBarMoveStep;
                    pageCounter--;
                }
            }
        }

    }

    /// <summary>
    /// A back value of -1 takes the back path; any other value chooses the selected swatch.
    /// </summary>
    protected override void ChooseMenuItem(int back = 0)
    {
        ColorUnlockMenuItem currentItem = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<ColorUnlockMenuItem>();


        // On back, the car visual is re-initialised from its stored look, which discards any
        // previewed colour, and the items are destroyed so the next opening rebuilds them; nothing
        // is applied or saved.
        if (back == -1)
        {
            goBackEvent.Invoke();
            PlayMenuSelectionClick();
            carStandProperty.getCurrentCarController().GetComponent<CarLookManager>().initCarVisual();
            resetScrollBar();


            // Both tyre smoke effects are switched off when leaving the menu.
            if (tireBurnutParticleObject != null)
            {
                tireBurnutParticleObject.transform.GetChild(0).gameObject.SetActive(false);
                tireBurnutParticleObject.transform.GetChild(1).gameObject.SetActive(false);
            }

            destroyMenuItems();
            return;
        }

        // Locked swatches do nothing here; they are unlocked by holding choose, which
        // unlockingLevel handles.
        if (currentItem.Unlocked)
        {
            PlayMenuSelectionClick();
            setcheckMarkToChosenItem(currentMenuItemNavigationIndex);
            currentItem.applyItem();

        }
    }

    /// <summary>
    /// The selection mark clone sits under one swatch and is destroyed with it; initialize creates
    /// a new clone and a new array on the next build.
    /// </summary>
    void destroyMenuItems()
    {
        if (menuItemsArray != null)
        {
            foreach (var item in menuItemsArray)
            {
                Destroy(item.gameObject);
            }
        }
    }

    /// <summary>
    /// Moves the single mark clone onto the swatch at index and centres it. After SetParent the
    /// mark is the last child, so with 5 children it moves to index 3 and the arrow group becomes
    /// index 4, keeping childCount - 1 pointing at the arrows.
    /// </summary>
    void setcheckMarkToChosenItem(int index)
    {
        if (menuItemsArray != null)
        {
            if (selectionMarkObject != null)
            {
                selectionMarkObject.SetActive(true);
                selectionMarkObject.transform.SetParent(menuItemsArray[index]);
                selectionMarkObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

                //put the sign behind the arrow parent which has as index menu child count-1    

                selectionMarkObject.transform.SetSiblingIndex(menuItemsArray[index].childCount - 2);
            }
        }
    }

    /// <summary>
    /// Negative direction steps to the next swatch and positive to the previous, stopping at both
    /// ends without wrapping; activateItem runs even when the index did not change.
    /// </summary>
    protected override void NavigateThroughMenuItems(float direction)
    {
        if (direction < 0)
        {
            if (currentMenuItemNavigationIndex < menuItemsArray.Length - 1)
                currentMenuItemNavigationIndex++;
        }
        else
        {
            if (currentMenuItemNavigationIndex > 0)
                currentMenuItemNavigationIndex--;
        }
        activateItem(currentMenuItemNavigationIndex);
    }


    /// <summary>
    /// Snaps the strip and scrollbar back to their start without animation and clears initialized
    /// so the next initialize rebuilds; the scroll targets are reset by initialize instead.
    /// </summary>
    private void resetScrollBar()
    {
        pageCounter = 0;
        initialized = false;
        itemsParentTransform.GetComponent<RectTransform>().anchoredPosition = itemsParentStartPosition;
        if (scrollBar != null)
            scrollBar.value = scrollBarStartValue;
    }
}
