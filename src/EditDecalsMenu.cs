/*
 * Drives a horizontal, controller-driven menu for placing and editing decals on the car shown on a
 * stand. The menu has four levels: the decals of a saved group plus a trailing add slot, then
 * decal categories, then the decals in a category, then the car sides to put a decal on. Each
 * level refills one shared array of item transforms, and most levels restore their own remembered
 * cursor. Horizontal input moves the cursor and scrolls the strip. Choose goes a level deeper or
 * hands off to the car's decal manager to create or modify a decal, and back climbs a level or
 * raises the go-back event. While that manager reports editing, menu input stops and only the
 * colour picker can be opened.
 */
using MagneticScrollUtils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The item array, cursor index, item colours and scales, the menuActivated flag and the input
/// handlers called from Update come from MenuBase.
/// </summary>
public class EditDecalsMenu : MenuBase
{
    /// <summary>
    /// The level the menu is on; it decides how items are built, what choose and back do, and which
    /// counter holds the cursor.
    /// </summary>
    private enum MenuNavigation
    {
        createDecal,
        chooseCategories,
        chooseDecals,
        chooseCarSides
    }

    /// <summary>
    /// Set either by initialize or lazily in initCar from the stand. While the decal manager is
    /// null, Update skips the editing check.
    /// </summary>
    private RCC_CarControllerV3 currentCarController;
    private CarManager carManager;
    private CarDecalManager carDecalManager;

    [SerializeField] private GameObject decalUiItemPrefab;

    [SerializeField] private CarStandProperty carStand;

    /// <summary>
    /// Anchored position of the first item; each next item is menuItemStepX further along x, and
    /// items left of this x are hidden.
    /// </summary>
    [SerializeField]
    private Vector2 decalMenuItemsStartPosition;

    [SerializeField] private float menuItemStepX;

    /// <summary>
    /// Items whose anchored x is past this value are deactivated by enableMenuItem, so only a
    /// window of the strip shows.
    /// </summary>
    [SerializeField] private float menuItemsVisibilityRightEdgeX;

    [SerializeField] private GameObject itemsParent;

    [SerializeField] private GameObject decalItemsParent;

    [SerializeField] private GameObject decalBrowserWindowParent;
    [SerializeField] private Text chooseButtonText;

    [SerializeField] private Text stretchModeText;

    public Text StretchModeText => stretchModeText;

    [SerializeField] private Text rotateModeText;

    public Text RotateModeText => rotateModeText;

    [SerializeField] private Text scaleModeText;

    public Text ScaleModeText => scaleModeText;

    [SerializeField] private GameObject deleteDecalButton;

    [SerializeField] private GameObject saveDecalGroupButton;

    [SerializeField] private Transform carChooseSidesParent;

    [SerializeField] private GameObject decalsControlPanelObject;

    /// <summary>
    /// Index of the saved decal group being edited, or -1 while a new group is being created.
    /// </summary>
    private int currentDecalGroup = 0;

    private int carDecalGroupIndex = 0;
    private int totalDecalCountForCar;
    // The index of the trailing "add" slot in the decal list; a full group has no such item.
    private int addDecalItemIndex;

    /// <summary>
    /// Remembered cursor per level, loaded and stored by NavigateThroughMenuItems so returning to a
    /// level puts the cursor where it was. The category counter also says which category is opened
    /// and is passed to create.
    /// </summary>
    private int mainDecalsCounter = 0;
    private int categoriesMenuCounter = 0;
    private int decalsItemCounter = 0;
    private int carSidesCounter = 0;

    /// <summary>
    /// True only on the add slot of the group list, where it turns choose into opening the category
    /// list.
    /// </summary>
    private bool canCreate = false;

    private VynilsData vynilsData;

    /// <summary>
    /// Keeps the colour picker from being reopened on every press while it is showing.
    /// </summary>
    private bool decalColoringMenuShown = false;

    [SerializeField] private DecalColorPicker decalColorPicker;

    /// <summary>
    /// Not changed anywhere in this class; initialize uses it to show the mirroring label's parent.
    /// </summary>
    private bool mirroringEnabled = true;

    private int lastCategoryMenuCounter = -1;

    [SerializeField] private Text mirroringTextToChangeColor;

    private MenuNavigation menuNavigation;
    private MenuNavigation previousMenuNavigation;
    public bool MirroringEnabled => mirroringEnabled;

    public void edit(bool createNew = false)
    {
    }

    /// <summary>
    /// Fills the car references from the stand only when none are set yet, then opens the decals of
    /// the first category.
    /// </summary>
    void initCar()
    {
        if (currentCarController == null)
        {
            currentCarController = carStand.getCurrentCarController();
            carManager = currentCarController.GetComponent<CarManager>();
            carDecalManager = currentCarController.GetComponent<CarDecalManager>();
            vynilsData = decalUiItemPrefab.GetComponent<DecalUiItemEdit>().VynilsDataObject;
            initDecalItemsMenu(0);
        }
    }

    /// <summary>
    /// Entry point for the menu: stores the car's components and opens the group's decal list, or
    /// the category list when the index is -1. It is also called again after a delete to rebuild
    /// the list.
    /// </summary>
    public void initialize(RCC_CarControllerV3 currentCarController, CarManager carManager, CarDecalManager carDecalManager, int decalGroupIndex)
    {
        this.currentCarController = currentCarController;
        this.carManager = carManager;
        this.carDecalManager = carDecalManager;


        currentDecalGroup = decalGroupIndex;
        vynilsData = decalUiItemPrefab.GetComponent<DecalUiItemEdit>().VynilsDataObject;

        //when a new decal is created decalGroupIndex will be -1
        carDecalManager.CreatingNewDecal = decalGroupIndex == -1;

        // The manager keeps the group index too, including -1 for a new group.
        carDecalManager.CurrentDecalGroupIndexToEdit = decalGroupIndex;

        if (decalGroupIndex == -1)
        {
            initeCategoriesMenu();
        }
        else
        {
            initMenuItems(currentDecalGroup);
        }

        mirroringTextToChangeColor.transform.parent.gameObject.SetActive(mirroringEnabled);
    }

    /// <summary>
    /// Builds the decal list of one saved group from the JSON stored under the car's name. Inside
    /// this method the name currentDecalGroup means the loaded group, which hides the int field of
    /// the same name.
    /// </summary>
    private void initMenuItems(int decalGroupIndex)
    {
        resetMenuItems();

        // The fallback JSON holds no groups under the model's field name, so it never yields a null
        // group array.
        string carDecalData = SavesManager.GetString($"{carManager.carName}_car_decal_json_data", "{\"carDecalGroupArray\":[]}");

        // The index must lie within the saved group array.
        DecalSaveObject currentDecalGroup = JsonUtility.FromJson<CarDecalArrayGroup>(carDecalData).carDecalGroupArray[decalGroupIndex];

        totalDecalCountForCar = currentDecalGroup.decalObjectsList.Count;
        addDecalItemIndex = totalDecalCountForCar;

        // One extra item is the add slot, unless the group already holds 50 decals. Example: 3
        // decals give 4 items with the add slot at index 3, while 50 decals give 50 items and
        // addDecalItemIndex 50, which matches no item.
        totalDecalCountForCar = totalDecalCountForCar == 50 ? totalDecalCountForCar : totalDecalCountForCar + 1;

        menuItemsArray = new Transform[totalDecalCountForCar];

        Vector2 spawnPos = decalMenuItemsStartPosition;
        for (int i = 0; i < totalDecalCountForCar; i++)
        {
            GameObject go = Instantiate(decalUiItemPrefab, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(itemsParent.transform);

            RectTransform rect = go.GetComponent<RectTransform>();
            rect.anchoredPosition = spawnPos;

            menuItemsArray[i] = go.transform;
            // Items start at scale 2; activateItem later sets the active and inactive scales.
            menuItemsArray[i].localScale = new Vector2(2, 2);

            //add
            if (i == addDecalItemIndex)
            {
                // -1 marks this item as the add entry.
                go.GetComponent<DecalUiItemEdit>().initialize(-1, 0, totalDecalCountForCar, Color.white);
            }
            else
            {
                DecalSaveArayObject decalSaveArayObject = currentDecalGroup.decalObjectsList[i];
                go.GetComponent<DecalUiItemEdit>().initialize(decalSaveArayObject, totalDecalCountForCar);
            }

            enableMenuItem(menuItemsArray[i].transform);

            spawnPos = new Vector2(spawnPos.x + menuItemStepX, spawnPos.y);
        }

        // Restores the last cursor of this list instead of starting at 0.
        currentMenuItemNavigationIndex = mainDecalsCounter;
        menuNavigation = MenuNavigation.createDecal;
        previousMenuNavigation = menuNavigation;

        // The items were just spawned at their unscrolled positions, so a direct scroll to the
        // left brings the restored cursor into view.
        moveItems(-1, true, currentMenuItemNavigationIndex);

        activateItem(currentMenuItemNavigationIndex);
    }

    /// <summary>
    /// Activates the item, then hides it again when its x lies outside the window from the start
    /// position to the right edge. It is called after every placement and scroll.
    /// </summary>
    private void enableMenuItem(Transform menuItem)
    {
        menuItem.gameObject.SetActive(true);

        Vector2 pos = menuItem.GetComponent<RectTransform>().anchoredPosition;
        if (pos.x < decalMenuItemsStartPosition.x || pos.x > menuItemsVisibilityRightEdgeX)
        {
            menuItem.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Creates one item per vinyl category in the data asset and restores the cursor from
    /// categoriesMenuCounter.
    /// </summary>
    private void initeCategoriesMenu()
    {
        resetMenuItems();

        int categoriesMenuArraySize = vynilsData.vynils.Length;

        menuItemsArray = new Transform[categoriesMenuArraySize];

        Vector2 spawnPos = decalMenuItemsStartPosition;

        for (int i = 0; i < categoriesMenuArraySize; i++)
        {
            GameObject go = Instantiate(decalUiItemPrefab, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(itemsParent.transform);

            RectTransform rect = go.GetComponent<RectTransform>();
            rect.anchoredPosition = spawnPos;

            menuItemsArray[i] = go.transform;
            menuItemsArray[i].localScale = new Vector2(2, 2);
            go.GetComponent<DecalUiItemEdit>().initialize(i, categoriesMenuArraySize);

            enableMenuItem(go.transform);

            spawnPos = new Vector2(spawnPos.x + menuItemStepX, spawnPos.y);
        }

        currentMenuItemNavigationIndex = categoriesMenuCounter;
        menuNavigation = MenuNavigation.chooseCategories;
        previousMenuNavigation = menuNavigation;

        moveItems(-1, true, currentMenuItemNavigationIndex);

        activateItem(currentMenuItemNavigationIndex);
    }

    private void initDecalItemsMenu(int categoryIndex)
    {
        resetMenuItems();

        // -1 is treated as category 0 for sizing the list.
        int overrideWeirdCaseIndex = categoryIndex == -1 ? 0 : categoryIndex;

        carChooseSidesParent.gameObject.SetActive(false);
        decalItemsParent.gameObject.SetActive(true);

        int menuArraySize = vynilsData.vynils[overrideWeirdCaseIndex].vynilMaterialArray.Length;

        menuItemsArray = new Transform[menuArraySize];

        Vector2 spawnPos = decalMenuItemsStartPosition;
        for (int i = 0; i < menuArraySize; i++)
        {
            GameObject go = Instantiate(decalUiItemPrefab, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(itemsParent.transform);

            RectTransform rect = go.GetComponent<RectTransform>();
            rect.anchoredPosition = spawnPos;

            menuItemsArray[i] = go.transform;
            menuItemsArray[i].localScale = new Vector2(2, 2);
            // Items take their category from categoriesMenuCounter, not from the parameter.
            go.GetComponent<DecalUiItemEdit>().initialize(categoriesMenuCounter, i, menuArraySize, Color.white);

            enableMenuItem(go.transform);

            spawnPos = new Vector2(spawnPos.x + menuItemStepX, spawnPos.y);
        }

        // The decal cursor starts at 0 each time this list is opened.
        decalsItemCounter = 0;
        currentMenuItemNavigationIndex = decalsItemCounter;
        menuNavigation = MenuNavigation.chooseDecals;
        previousMenuNavigation = menuNavigation;

        moveItems(-1, true, currentMenuItemNavigationIndex);

        activateItem(currentMenuItemNavigationIndex);
    }

    /// <summary>
    /// Reuses the side buttons that already exist under the first child of carChooseSidesParent
    /// instead of instantiating items, and does not scroll them.
    /// </summary>
    private void initCarSidesMenu()
    {
        resetMenuItems();

        carChooseSidesParent.gameObject.SetActive(true);
        decalItemsParent.gameObject.SetActive(false);

        int carSidesMenuArraySize = carChooseSidesParent.GetChild(0).childCount;

        menuItemsArray = new Transform[carSidesMenuArraySize];

        for (int i = 0; i < carSidesMenuArraySize; i++)
        {
            // These scene objects survive resetMenuItems, which skips destruction while on this
            // level.
            menuItemsArray[i] = carChooseSidesParent.GetChild(0).GetChild(i);
        }

        currentMenuItemNavigationIndex = carSidesCounter;
        menuNavigation = MenuNavigation.chooseCarSides;
        previousMenuNavigation = menuNavigation;

        activateItem(currentMenuItemNavigationIndex);
    }

    /// <summary>
    /// Highlights the item at index and dims the rest. Child 0 holds the icon, and the last child
    /// is a selection marker shown only on the active item. On the group list, each existing decal
    /// is also highlighted or cleared on the car, skipping the add slot; the choose and delete
    /// buttons are refreshed at the end.
    /// </summary>
    protected override void activateItem(int index)
    {
        Image menuItemIcon = null;

        if (menuItemsArray.Length != 0)
        {
            menuItemIcon = menuItemsArray[index].GetChild(0).GetComponent<Image>();
        }

        menuItemsArray[index].GetChild(menuItemsArray[index].childCount - 1).gameObject.SetActive(true);

        //high light current decal on vehicle
        if (menuNavigation == MenuNavigation.createDecal && index != addDecalItemIndex) //when index = addDecalItemIndex we are at add a decal
        {
            carDecalManager.highlightDecal(index, true);
        }

        if (menuItemIcon)
        {
            // On the car-sides level, icons keep full alpha whether active or not; other levels
            // use the alpha of the base class colours.
            float alpha = (menuNavigation == MenuNavigation.chooseCarSides) ? 255f : activeMenuItemColor.a;
            menuItemIcon.color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, alpha);
            menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);
        }

        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            Transform t = menuItemsArray[i];

            if (i != index)
            {
                Image itemIcon = menuItemsArray[i].GetChild(0).GetComponent<Image>();

                // Items without an Image on child 0 are left as they are, including their marker
                // and car highlight.
                if (itemIcon)
                {
                    float alpha = (menuNavigation == MenuNavigation.chooseCarSides) ? 255f : inactiveMenuItemColor.a;
                    itemIcon.color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, alpha);
                    t.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);
                    menuItemsArray[i].GetChild(menuItemsArray[i].childCount - 1).gameObject.SetActive(false);

                    if (menuNavigation == MenuNavigation.createDecal && i != addDecalItemIndex) //when i = addDecalItemIndex we are at add a decal
                    {
                        carDecalManager.highlightDecal(i, false);
                    }
                }
            }
        }

        updateChooseButtons();
    }

    /// <summary>
    /// Destroys the instantiated items of the level being left. It must run before menuNavigation
    /// changes, because on the car-sides level the items are scene objects that have to be kept.
    /// </summary>
    private void resetMenuItems()
    {
        foreach (Transform child in menuItemsArray)
        {
            if (menuNavigation != MenuNavigation.chooseCarSides)
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Sets the choose label from localized text and decides whether choose means add; only the add
    /// slot sets canCreate.
    /// </summary>
    private void updateChooseButtons()
    {
        if (menuNavigation == MenuNavigation.createDecal)
        {
            if (currentMenuItemNavigationIndex == addDecalItemIndex)
            {
                deleteDecalButton.SetActive(false);
                chooseButtonText.text = GleyLocalization.Manager.GetText(WordIDs.add_id).ToUpper();
                canCreate = true;
            }
            else
            {
                deleteDecalButton.SetActive(true);
                chooseButtonText.text = GleyLocalization.Manager.GetText(WordIDs.edit_id).ToUpper();
                canCreate = false;
            }
        }
        else if (menuNavigation == MenuNavigation.chooseCategories || menuNavigation == MenuNavigation.chooseCarSides)
        {
            chooseButtonText.text = GleyLocalization.Manager.GetText(WordIDs.select_id).ToUpper();
            canCreate = false;
            deleteDecalButton.SetActive(false);
        }
        else
        {
            // On the decal list the delete button keeps whatever state it had.
            chooseButtonText.text = GleyLocalization.Manager.GetText(WordIDs.choose_id).ToUpper();
            canCreate = false;
        }
    }

    /// <summary>
    /// back is -1 for the back input, which climbs one level: categories and the group list leave
    /// through goBackEvent, decals return to categories, and sides return to decals. Otherwise
    /// choose goes deeper, and on an existing decal or on a side it hands control to the decal
    /// manager.
    /// </summary>
    protected override void ChooseMenuItem(int back = 0)
    {
        PlayMenuSelectionClick();

        if (back == -1)
        {
            //exit decal editing
            PlayMenuSelectionClick();

            if (menuNavigation == MenuNavigation.chooseCategories)
            {
                goBackEvent.Invoke();
                return;
            }

            if (menuNavigation == MenuNavigation.chooseDecals)
            {
                initeCategoriesMenu();
                return;
            }

            if (menuNavigation == MenuNavigation.chooseCarSides)
            {
                initDecalItemsMenu(categoriesMenuCounter);
                return;
            }

            if (menuNavigation == MenuNavigation.createDecal)
            {
                goBackEvent.Invoke();
                return;
            }
        }
        else if (canCreate)
        {
            if (menuNavigation == MenuNavigation.createDecal)
            {
                initeCategoriesMenu();
                return;
            }
        }
        else
        {
            if (menuNavigation == MenuNavigation.chooseCategories)
            {
                initDecalItemsMenu(categoriesMenuCounter);
                return;
            }

            if (menuNavigation == MenuNavigation.chooseDecals)
            {
                initCarSidesMenu();
                return;
            }

            // Menu input stops here; Update turns it back on only after a release of choose or
            // cancel.
            menuActivated = false;
            // The sides strip is visible only on the create path, so it tells create from edit;
            // create receives the side, category and decal counters.
            if (carChooseSidesParent.gameObject.activeSelf)
            {
                //create
                carDecalManager.create(this, currentMenuItemNavigationIndex, categoriesMenuCounter, decalsItemCounter);
            }
            else
            {
                //edit
                enableMirroring(false);
                // Modifies the decal under the cursor in the current group, then hides the delete
                // button and the list.
                carDecalManager.modify(this, currentDecalGroup, currentMenuItemNavigationIndex);
                deleteDecalButton.SetActive(false);
                decalItemsParent.gameObject.SetActive(false);
            }

            carChooseSidesParent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scrolls one step only while the cursor is in the middle of a list of at least 7 items, so
    /// the ends stay pinned. Example with 10 items moving right (direction -1): the thresholds are
    /// 3 and 8, so cursors 4 to 7 scroll the strip left; moving left, the band is 3 to 6.
    /// </summary>
    private void moveItemsPage(int direction)
    {
        int lowThreshold = direction < 0 ? 3 : 2;
        int highThreshold = direction < 0 ? menuItemsArray.Length - 2 : menuItemsArray.Length - 3;

        if (currentMenuItemNavigationIndex > lowThreshold && currentMenuItemNavigationIndex < highThreshold)
        {
            if (menuItemsArray.Length >= 7)
            {
                moveItems(direction);
            }
        }
    }

    /// <summary>
    /// Shifts every item by direction times menuItemStepX and re-applies visibility. Direct mode
    /// shifts by several steps at once and is used right after a list is spawned.
    /// </summary>
    private void moveItems(int direction, bool setDirectPosition = false, int directPositionIndex = -1)
    {
        if (setDirectPosition)
        {
            if (directPositionIndex > 3 && menuItemsArray.Length >= 7)
            {
                // Scrolls so the cursor sits in the fourth visible slot, or near the end so the
                // last items fill the window; with fewer than 7 items the strip fits and stays.
                // Example with 10 items and cursor 8: 8 - (6 - (10 - 8)) = 4 steps left; with
                // cursor 5: 5 - 3 = 2 steps.
                int stepsCount = directPositionIndex > menuItemsArray.Length - 3
                    ? directPositionIndex - (6 - (menuItemsArray.Length - directPositionIndex))
                    : directPositionIndex - 3;

                foreach (Transform item in menuItemsArray)
                {
                    item.GetComponent<RectTransform>().anchoredPosition = new Vector2(item.GetComponent<RectTransform>().anchoredPosition.x + direction* stepsCount * menuItemStepX, item.GetComponent<RectTransform>().anchoredPosition.y);
                    enableMenuItem(item.transform);
                }
            }
        }
        else
        {
            foreach (Transform item in menuItemsArray)
            {
                item.GetComponent<RectTransform>().anchoredPosition = new Vector2(item.GetComponent<RectTransform>().anchoredPosition.x + direction * menuItemStepX, item.GetComponent<RectTransform>().anchoredPosition.y);
                enableMenuItem(item.transform);
            }
        }
    }

    /// <summary>
    /// Negative input moves the cursor to the next index and positive input to the previous one,
    /// clamped to the list. The level's own counter is loaded first and written back afterwards.
    /// Example: on a 5-item list at index 4, a negative input keeps 4.
    /// </summary>
    protected override void NavigateThroughMenuItems(float direction)
    {
        direction = direction > 0 ? 1 : -1;

        switch (menuNavigation)
        {
            case MenuNavigation.createDecal:
                currentMenuItemNavigationIndex = mainDecalsCounter;
                break;
            case MenuNavigation.chooseCategories:
                currentMenuItemNavigationIndex = categoriesMenuCounter;
                break;
            case MenuNavigation.chooseCarSides:
                currentMenuItemNavigationIndex = carSidesCounter;
                break;
            case MenuNavigation.chooseDecals:
                currentMenuItemNavigationIndex = decalsItemCounter;
                break;
        }

        if (direction < 0)
        {
            if (currentMenuItemNavigationIndex < menuItemsArray.Length - 1)
            {
                currentMenuItemNavigationIndex += 1; // +1
            }
            else
            {
                currentMenuItemNavigationIndex = menuItemsArray.Length - 1;
            }
        }
        else
        {
            if (currentMenuItemNavigationIndex > 0)
            {
                currentMenuItemNavigationIndex -= 1; // -1
            }
        }

        switch (menuNavigation)
        {
            case MenuNavigation.createDecal:
                mainDecalsCounter = currentMenuItemNavigationIndex;
                break;
            case MenuNavigation.chooseCategories:
                categoriesMenuCounter = currentMenuItemNavigationIndex;
                break;
            case MenuNavigation.chooseCarSides:
                carSidesCounter = currentMenuItemNavigationIndex;
                break;
            case MenuNavigation.chooseDecals:
                decalsItemCounter = currentMenuItemNavigationIndex;
                break;
        }

        activateItem(currentMenuItemNavigationIndex);
        // The scroll uses the same sign, so a negative input, which raises the index, shifts the
        // items left.
        moveItemsPage((int)direction);
    }

    /// <summary>
    /// Shows the side strip again with the mirroring label white. menuNavigation is still on the
    /// sides level, so choose leads to create again.
    /// </summary>
    public void returnedFromDecalEditing()
    {
        enableMirroring(false);
        carChooseSidesParent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the group list from storage so that changes made while modifying show up.
    /// </summary>
    public void returnedFromDecalModifying()
    {
        decalItemsParent.gameObject.SetActive(true);
        initMenuItems(currentDecalGroup);
    }

    /// <summary>
    /// Hold-to-delete: while the camera-change button is held, the item's slider advances, and once
    /// the item reports ready the decal is deleted; on release, progressSlider(false) is called.
    /// This applies only to an existing decal on the group list with the delete button visible.
    /// </summary>
    private void deleteInput()
    {
        if (menuItemsArray.Length > 1 && currentMenuItemNavigationIndex != addDecalItemIndex && deleteDecalButton.activeSelf)
        {
            DecalUiItemParent currentMenuDecalItem = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<DecalUiItemEdit>();

            if (CarInputController.cameraChangeIsPressing())
            {
                currentMenuDecalItem.progressSlider(true);
                if (currentMenuDecalItem.ReadyToDelete)
                {
                    deleteDecalItemAfterInput();
                }
            }
            else if (CarInputController.cameraChangeWasReleased())
            {
                currentMenuDecalItem.progressSlider(false);
            }
        }
    }

    private void deleteDecalItemAfterInput()
    {
        // The manager returns true when the deleted decal was the group's last, and then the menu
        // leaves; otherwise the list is rebuilt for the same group.
        bool wasLastDecal = carDecalManager.deleteDecal(currentDecalGroup, currentMenuItemNavigationIndex);
        if (!wasLastDecal)
        {
            resetMenuItems();
            initialize(currentCarController, carManager, carDecalManager, currentDecalGroup);
        }
        else
        {
            goBackEvent.Invoke();
        }
    }

    /// <summary>
    /// Opens the colour picker for the current decal and its mirror once per press;
    /// colorChosenFromPicker clears both flags.
    /// </summary>
    private void decalColorInput()
    {
        if (CarInputController.cameraChangeWasPressed() && !decalColoringMenuShown)
        {
            decalColoringMenuShown = true;
            carDecalManager.DecalColoringMenuShown = true;

            decalColorPicker.gameObject.SetActive(true);

            decalColorPicker.initializeWithDecalArrayElement(this, carDecalManager.getcurrentDecal(), carDecalManager.getMirrorDecal());
        }
    }

    public void colorChosenFromPicker()
    {
        decalColoringMenuShown = false;
        carDecalManager.DecalColoringMenuShown = false;
        decalColorPicker.gameObject.SetActive(false);
    }

    /// <summary>
    /// While the manager is editing, the control panel is shown and only colour input is read.
    /// Otherwise, once menuActivated is set, input is handled in the order scroll, choose, back,
    /// delete.
    /// </summary>
    private void Update()
    {
        if (carDecalManager != null)
        {
            decalsControlPanelObject.SetActive(carDecalManager.Editing);
            if (carDecalManager.Editing)
            {
                decalColorInput();
                return;
            }
        }

        if (!menuActivated)
        {
            if (CarInputController.chooseButtonWasReleased() || CarInputController.cancelButtonWasReleased())
            {
                menuActivated = true;
            }

            return;
        }

        HorizontalInput();
        ChooseInput();
        BackInput();
        deleteInput();
    }

    /// <summary>
    /// Only changes the mirroring label colour: red when on, white when off.
    /// </summary>
    public void enableMirroring(bool miroringOn)
    {
        mirroringTextToChangeColor.color = miroringOn ? new Color(255, 0, 0) : new Color(255, 255, 255);
    }

    public EditDecalsMenu()
    {
    }
}
