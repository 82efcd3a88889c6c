using GleyLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Horizontal carousel of a car's decal groups, with one trailing "create new group" item while
/// fewer than 50 groups exist; the selected index is persisted per car name.
/// </summary>
public class BrowseDecalsMenu : MenuBase
{
    [SerializeField]
    private CarStandProperty carStand;
    [SerializeField]
    private Vector2 decalMenuItemsStartPosition;
    [SerializeField]
    private float menuItemStepX;
    [SerializeField]
    private float menuItemsVisibilityRightEdgeX;
    [SerializeField]
    private GameObject itemsParent;
    [SerializeField]
    private GameObject decalMenuItemPrefab;
    //---
    private RCC_CarControllerV3 currentCarController;
    private CarManager carManager;
    private CarDecalManager carDecalManager;
    //---
    [SerializeField]
    private GameObject deleteButton;
    [SerializeField]
    private GameObject editButton;
    [SerializeField]
    private Text createButtonText;
    [SerializeField]
    private EditDecalsMenu editDecalsMenu;
    [SerializeField]
    private Text totalDecalGroupsCountText;

    private bool decalsLimitReached = false;
    /// <summary>
    /// Runs every frame from Update but does its work only once, on the first frame
    /// currentCarController is still null; the car on the stand is looked up lazily because it may
    /// not exist when the menu is enabled.
    /// </summary>
    private void initCar()
    {
        if(currentCarController == null)
        {
            currentCarController = carStand.getCurrentCarController();
            carManager = currentCarController.GetComponent<CarManager>();
            carDecalManager = currentCarController.GetComponent<CarDecalManager>();
            initMenuItems();
        }               
    }

    public void initMenuItems()
    {
        // Destroys the previous item objects so rebuilding after a delete does not leave stale
        // items on screen.
        resetMenuItems();

        //This is the current array with all the decals from all the decal groups
        CarDecalArrayGroup groupArray = JsonUtility.FromJson<CarDecalArrayGroup>(
            SavesManager.GetString(carManager.carName + "_car_decal_json_data","{\"carDecalGroupArray\":[]}"));

        //sets the number of menu items dinamically based on the decal groups count + 1 (+1 for the create new decals group item)
        int itemsCount = groupArray.carDecalGroupArray.Count;

        // 50 is the group limit; it must match the value checked on the next line.
        totalDecalGroupsCountText.text = itemsCount.ToString()+ "/" + 50.ToString();
        // At exactly 50 groups no create item is added, so 50 groups give 50 items, while 3 groups
        // give 4 items with the create item at index 3.
        decalsLimitReached = itemsCount == 50 ? true : false;
        itemsCount = decalsLimitReached ? itemsCount : itemsCount + 1;

        menuItemsArray = new Transform[itemsCount];

        Vector2 nextMenuItemPosition = decalMenuItemsStartPosition;

        //Instantiate the item object(a DecalUIItem object) for every decal group even the last item(create new decal group)
        for (int i = 0; i < itemsCount; i++)
        {
            int groupArrayItemIndex = i;
            if (!decalsLimitReached)
            {
                // When the create item exists, the last slot gets group index -1, which marks it
                // as the create item for DecalUIItem.
                groupArrayItemIndex= groupArrayItemIndex == itemsCount - 1 ? -1 : i;
            }
           
            // Cannot trigger, because -1 is only assigned when the limit is not reached.
            if (groupArrayItemIndex == -1 && decalsLimitReached)
                break;


            GameObject newUiDecalItem = Instantiate(decalMenuItemPrefab,Vector3.zero,Quaternion.identity);

            newUiDecalItem.transform.SetParent(itemsParent.transform);
            newUiDecalItem.GetComponent<RectTransform>().anchoredPosition = nextMenuItemPosition;
            enableMenuItem(newUiDecalItem.transform);

            //the creation item is always the last item in the array that holds all menu items(so at the index: groupArray.carDecalGroupArray.Count
            //this is accomplished by setting its groupArrayItemIndex parameter to -1
            menuItemsArray[decalsLimitReached ? groupArrayItemIndex : i] = newUiDecalItem.transform;
            // Items are scaled by 2 after parenting, so prefab scale changes must account for
            // this.
            menuItemsArray[decalsLimitReached ? groupArrayItemIndex : i].localScale = new Vector2(2, 2);

            newUiDecalItem.GetComponent<DecalUIItem>().initialize(groupArray, groupArrayItemIndex, itemsCount);

            nextMenuItemPosition = new Vector2(nextMenuItemPosition.x + menuItemStepX, nextMenuItemPosition.y);
        }

        //sets the create item as selected if there are no decal groups
        if(itemsCount == 1)
        {
            SavesManager.SetInt(carManager.carName + "_car_current_decal_group_index_", 0);
            currentMenuItemNavigationIndex = 0;
        }
        else
        {
            currentMenuItemNavigationIndex = SavesManager.GetInt(carManager.carName + "_car_current_decal_group_index_",0);
        }
        // Jumps the carousel straight to the restored selection instead of stepping item by item.
        moveItems(-1, true, currentMenuItemNavigationIndex);

        activateItem(currentMenuItemNavigationIndex);    
    }

    protected override void NavigateThroughMenuItems(float direction)
    {
        if (direction < 0)
        {
            if (currentMenuItemNavigationIndex < menuItemsArray.Length - 1)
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
        // A partial tilt is one step, as in EditDecalsMenu.
        moveItemsPage(direction > 0 ? 1 : -1);
    }

    /// <summary>
    /// moves the menu items page
    /// used to make the menu item selector in the content center smoothly
    /// </summary>
    /// <param name="direction"></param>
    private void moveItemsPage(int direction)
    {
        // Scrolling only happens while the selection is away from both ends, and only with 7 or
        // more items, so the first and last few items are reached by moving the highlight rather
        // than the row.
        int minIndex = direction < 0 ? 3 : 2;
        int maxIndex = direction < 0 ? menuItemsArray.Length - 2 : menuItemsArray.Length - 3;

        if (currentMenuItemNavigationIndex > minIndex &&
            currentMenuItemNavigationIndex < maxIndex &&
            menuItemsArray.Length >= 7)
        {
            moveItems(direction);
        }
    }
    private void moveItems(int direction,bool setDirectPosition = false,int directPositionIndex = -1)
    {
        if (setDirectPosition)
        {
            // For a restored index of 4 or more, with at least 8 items, the row is shifted left by
            // as many steps as paging from index 0 would make. Example: 10 items at index 5 gives
            // 5-3=2 steps; index 8 (past Length-3) gives 8-(6-(10-8))=4 steps, keeping the last
            // items in view.
            if (directPositionIndex > 3 && menuItemsArray.Length >= 8)
            {
                //position items in middle of screen
                //case 1
                //the index isn't close to the end of the array 
                //case 2
                //the index is < than the -2(isAfter2lastItemIndex)
                int stepsCount = directPositionIndex > menuItemsArray.Length-3 ? directPositionIndex - (6 - (menuItemsArray.Length - directPositionIndex)) : directPositionIndex - 3;
                foreach (Transform menuItem in menuItemsArray)
                {
                    menuItem.GetComponent<RectTransform>().anchoredPosition =
                    new Vector2(menuItem.GetComponent<RectTransform>().anchoredPosition.x + direction * stepsCount * menuItemStepX,
                    menuItem.GetComponent<RectTransform>().anchoredPosition.y);
                    enableMenuItem(menuItem);
                }
            }
        }
        else
        {
            foreach (Transform menuItem in menuItemsArray)
            {
                menuItem.GetComponent<RectTransform>().anchoredPosition =
                    new Vector2(menuItem.GetComponent<RectTransform>().anchoredPosition.x + direction * menuItemStepX,
                    menuItem.GetComponent<RectTransform>().anchoredPosition.y);
                enableMenuItem(menuItem);
            }
        }
    }
    private void enableMenuItem(Transform menuItem)
    {
        menuItem.gameObject.SetActive(true);
        Vector2 menuItemAnchorPoint = menuItem.GetComponent<RectTransform>().anchoredPosition;
        // Items left of the start position or right of the visibility edge are hidden, so only the
        // visible window shows after each shift.
        if (menuItemAnchorPoint.x < decalMenuItemsStartPosition.x ||
            menuItemAnchorPoint.x > menuItemsVisibilityRightEdgeX)
        {
            menuItem.gameObject.SetActive(false);
        }
    }

    protected override void activateItem(int index)
    {
        //activate item
        menuItemsArray[index].GetChild(0).GetComponent<Image>().color = activeMenuItemColor;
        // The last child of an item is the delete label. It is skipped when the create item is the
        // only item.
        if (menuItemsArray.Length > 1)//of the create item
            menuItemsArray[index].GetChild(menuItemsArray[index].childCount - 1).gameObject.SetActive(true);//delete item label

        // Maps the create item to -1 for the decal manager; at the 50 limit every index is a real
        // group.
        carDecalManager.highlightDecalGroup(decalsLimitReached?index: index==menuItemsArray.Length-1?-1:index);

        //deactivate items
        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            Transform item = menuItemsArray[i];
            if (i != index)
            {
                item.GetChild(0).GetComponent<Image>().color =
                inactiveMenuItemColor;
                if (menuItemsArray.Length > 1)
                    menuItemsArray[i].GetChild(menuItemsArray[i].childCount - 1).gameObject.SetActive(false);
            }
        }
        updateChooseButtons();
    }
    private void resetMenuItems()
    {
        foreach(Transform menuItem in menuItemsArray)
        {
            Destroy(menuItem.gameObject);
        }
    }
    private void updateChooseButtons()
    {
        DecalUIItem decalUIItem = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<DecalUIItem>();
        if(decalUIItem != null)
        {
            // Edit and delete are hidden on the create item; ChooseMenuItem reads these button
            // states to decide whether to create or select.
            if (decalUIItem.CreationMenuItem)
            {
                //changes the choose button label if the item is a creation Item    
                createButtonText.text = GleyLocalization.Manager.GetText(WordIDs.create_id).ToUpper();
                editButton.SetActive(false);
                deleteButton.SetActive(false);
            }
            else
            {
                createButtonText.text = GleyLocalization.Manager.GetText(WordIDs.select_id).ToUpper();
                editButton.SetActive(true);
                deleteButton.SetActive(true);
            }
        }
    }

    protected override void ChooseMenuItem(int back = 0)
    {
        PlayMenuSelectionClick();
        if (back == -1)
        {
            //back to the car selection menu
            goBackEvent.Invoke();
            return;
        }
        // Both buttons being inactive means the create item is selected, so the editor opens with
        // -1 for a new group.
        if(deleteButton.activeSelf == false && editButton.activeSelf==false)
        {
            //if chose menu item is the create item from creation item
            menuItemChooseEvents[0].Invoke();//enable editMenu canvas
            editDecalsMenu.initialize(currentCarController,carManager,carDecalManager,-1);

        }
        else
        {
            // Selecting stores the group index per car so the next open of this menu restores it.
            SavesManager.SetInt(carManager.carName + "_car_current_decal_group_index_",currentMenuItemNavigationIndex);
            //back to the car selection menu
            goBackEvent.Invoke();
        }
    }
    private void editInput()
    {
        
        if (CarInputController.handBrakeIsPressed() && editButton.activeSelf)
        {
            PlayMenuSelectionClick();
            menuItemChooseEvents[0].Invoke();//enable editMenu canvas
            editDecalsMenu.initialize(currentCarController, carManager, carDecalManager, currentMenuItemNavigationIndex);
        }
    }
    private bool canDeleteDecal = true;
    private void deleteInput()
    {
        // The last index is skipped as the create item, except at the 50 limit, where the last
        // item is a real group.
        if (menuItemsArray.Length > 1 && (decalsLimitReached || currentMenuItemNavigationIndex != menuItemsArray.Length - 1))
        {
            DecalUiItemParent selectedDecalUiItem = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<DecalUIItem>();
            if (CarInputController.cameraChangeIsPressing() && canDeleteDecal)
            {
                selectedDecalUiItem.progressSlider(true);
                if (selectedDecalUiItem.ReadyToDelete)
                {
                    deleteDecalGroupAfterInput();
                    // Blocks repeated deletes while the button is still held; it is re-armed only
                    // on release.
                    canDeleteDecal = false;
                }
            }
            else if (CarInputController.cameraChangeWasReleased())
            {
                selectedDecalUiItem.progressSlider(false);
                canDeleteDecal = true;
            }
        }
    }
    private void deleteDecalGroupAfterInput()
    {
        carDecalManager.deleteDecalGroup(currentMenuItemNavigationIndex);
        // initMenuItems restores the stored group index, which deleteDecalGroup keeps within the
        // groups left.
        currentMenuItemNavigationIndex = 0;
        resetMenuItems();
        // initMenuItems already calls resetMenuItems, so items are destroyed before each rebuild.
        initMenuItems();
    }
    private void Update()
    {
        // Input is ignored until the choose button is released once, so the press that opened this
        // menu does not also select an item.
        if(menuActivated == false)
        {
            if (CarInputController.chooseButtonWasReleased())
            {
                menuActivated = true;
            }
            return;
        }
        HorizontalInput();
        BackInput();
        ChooseInput();
        editInput();
        // Runs after the input handlers, so on the very first active frame those handlers may
        // still see the fields unset.
        initCar();
        deleteInput();
    }
}
