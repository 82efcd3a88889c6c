/*
 * Lets the player preview, buy and pick body kits and rims for the car saved under
 * current_car_key_, with ownership and the last pick kept in SavesManager. setBodyKitChange
 * switches between the two item lists, rebuilds menuItemsArray and restyles owned entries.
 * HorizontalInput and chooseItem move currentMenuItemNavigationIndex and call changeKit, which
 * applies the kit to the car's CarLookManager. buyItem charges PlayerProfile gold and marks the
 * item owned, and ResetOnBack reapplies the saved choices. currentBodyKitType decides which list,
 * save keys and price each of these uses, so setBodyKitChange(1) must run before anything acts on
 * the rims list.
 */
using UnityEngine;
using UnityEngine.UI;
public class BodyKitChooseMenu : MenuBase
{
    /// <summary>
    /// Each entry's children 0 and 1 are images and its last child is a lock marker; in body kit
    /// entries the child before the lock is a text label.
    /// </summary>
    [SerializeField] Transform rimsMenuItemsParent, bodyKitsMenuItemsParent;
    /// <summary>
    /// Indexed by currentCarIndex, so this array must follow the same order as the saved car index
    /// and the children of carsArrayParent.
    /// </summary>
    [SerializeField] CarDataStorage[] carScriptableObjects;
    [SerializeField] Transform carsArrayParent;
    int currentCarIndex;
    /// <summary>
    /// Starts at mainBody and keeps its value across disable and enable, so the changeKit call in
    /// OnEnable applies whichever type was last shown.
    /// </summary>
    BodyKitType currentBodyKitType = BodyKitType.mainBody;
    /// <summary>
    /// Shown only while an unowned item is selected; it is hidden on purchase, when an owned item
    /// is chosen and on back.
    /// </summary>
    [SerializeField] GameObject buyButtonObject;

    public override void Start()
    {
        base.Start();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // The current car is read on every enable (the first runs before Start), and its rim 0 and
        // body kit 0 are marked as owned.
        currentCarIndex = SavesManager.GetInt("current_car_key_", 0);
        SavesManager.SetInt(carScriptableObjects[currentCarIndex].RimKey + 0, 1);
        SavesManager.SetInt(carScriptableObjects[currentCarIndex].BodyKitKey + 0, 1);
        changeKit(
           SavesManager.GetInt(carScriptableObjects[currentCarIndex].LastUnlockedRimKey,0),
           SavesManager.GetInt(carScriptableObjects[currentCarIndex].LastUnlockedBodyKitKey,0));
        OnCameraChangeEvent();
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // Both lists are hidden here, so neither shows again until setBodyKitChange is called.
        bodyKitsMenuItemsParent.gameObject.SetActive(false);
        rimsMenuItemsParent.gameObject.SetActive(false);
    }
   public void setBodyKitChange(int bodyKitType)
    {
        // Children 0 and 1 of this menu are the per-type panels, and the argument indexes them
        // directly, so only 0 (mainBody) and 1 (rimsBody) are valid.
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);       
        transform.GetChild(bodyKitType).gameObject.SetActive(true);        
        currentBodyKitType = (BodyKitType)bodyKitType;
        switch (currentBodyKitType)
        {
            case BodyKitType.mainBody:
                bodyKitsMenuItemsParent.gameObject.SetActive(true);
                // menuItemsArray is replaced with the chosen list's entries, so navigation walks
                // only that list.
                menuItemsArray = new Transform[bodyKitsMenuItemsParent.childCount];
                for (int i = 0; i < menuItemsArray.Length; i++)
                {
                    menuItemsArray[i] = bodyKitsMenuItemsParent.GetChild(i);
                    // Entry 0 is skipped because OnEnable always marks it owned, so it keeps its
                    // default styling.
                    if (i > 0)
                    {                        
                        // Owned entries lose the lock and get the active colors; unowned entries
                        // keep whatever styling they already have.
                        if (SavesManager.GetInt(carScriptableObjects[currentCarIndex].BodyKitKey + i, 0)==1) {
                            menuItemsArray[i].GetChild(menuItemsArray[i].childCount - 1).gameObject.SetActive(false);
                            menuItemsArray[i].GetChild(menuItemsArray[i].childCount-2).GetComponent<Text>().color = Color.white;
                            menuItemsArray[i].GetChild(0).GetComponent<Image>().color = activeMenuItemColor;
                            menuItemsArray[i].GetChild(1).GetComponent<Image>().color = Color.white;
                        }
                    }
                }
                // Navigation resumes at the last chosen body kit: a saved 2 highlights entry 2,
                // and changeKit below applies it.
                currentMenuItemNavigationIndex = SavesManager.GetInt(carScriptableObjects[currentCarIndex].LastUnlockedBodyKitKey, 0);
                activateItem(currentMenuItemNavigationIndex);
                break;
            case BodyKitType.rimsBody:
                rimsMenuItemsParent.gameObject.SetActive(true);
                menuItemsArray = new Transform[rimsMenuItemsParent.childCount];
                for (int i = 0; i < menuItemsArray.Length; i++)
                {
                    menuItemsArray[i] = rimsMenuItemsParent.GetChild(i);
                    if (i > 0)
                    {
                        // Rim entries have no text label, so only the lock and the two images
                        // change.
                        if (SavesManager.GetInt(carScriptableObjects[currentCarIndex].RimKey + i, 0) == 1)
                        {
                            menuItemsArray[i].GetChild(menuItemsArray[i].childCount - 1).gameObject.SetActive(false);
                            menuItemsArray[i].GetChild(0).GetComponent<Image>().color = activeMenuItemColor;
                            menuItemsArray[i].GetChild(1).GetComponent<Image>().color = Color.white;
                        }
                    }
                }
                currentMenuItemNavigationIndex = SavesManager.GetInt(carScriptableObjects[currentCarIndex].LastUnlockedRimKey, 0);
                activateItem(currentMenuItemNavigationIndex);
                break;

        }
        // Called with no arguments, so the kit at the index just restored is applied.
        changeKit();
    }

    void Update()
    {
        if (!menuActivated)
            return;
    }

    protected override void HorizontalInput()
    {
        // The axis is negated, so forward runs opposite to the raw horizontal axis.
        float horizontalInput = -Input.GetAxis("Horizontal");
        // Allows one step per push: after a move, input is ignored until the axis reads exactly 0
        // again.
        if (!canChooseHorizontal)
        {
            if (horizontalInput == 0)
                canChooseHorizontal = true;
            else
                return;
        }
        if (horizontalInput != 0)
        {
            canChooseHorizontal = false;
            NavigateThroughMenuItems(horizontalInput);
            PlayMenuNavigationClick();
            // The newly highlighted kit is previewed on the car at once, whether it is owned or
            // not.
            changeKit();
        }
    }
    /// <summary>
    /// -1 means use the navigation index, which then stays where it is.
    /// </summary>
    void changeKit(int defaultRimsIndex = -1,int defaultBodyKitIndex=-1)
    {
        // Only the argument for the current type is used and the other is ignored, which is why
        // OnEnable can pass both. For example, in mainBody a call with (3, 1) applies body kit 1
        // and moves the navigation index to 1.
        switch (currentBodyKitType)
        {
            case BodyKitType.mainBody:
                int bodyKitIndexValue = defaultBodyKitIndex != -1 ?defaultBodyKitIndex: currentMenuItemNavigationIndex;
                currentMenuItemNavigationIndex = defaultBodyKitIndex != -1 ? defaultBodyKitIndex : currentMenuItemNavigationIndex;
                // The car that gets the kit is the child of carsArrayParent at currentCarIndex.
                carsArrayParent.GetChild(currentCarIndex).GetComponent<CarLookManager>().changeBodyKit(bodyKitIndexValue);
                break;
            case BodyKitType.rimsBody:
                int rimsIndexValue = defaultRimsIndex != -1 ? defaultRimsIndex : currentMenuItemNavigationIndex;
                currentMenuItemNavigationIndex = defaultRimsIndex != -1 ? defaultRimsIndex : currentMenuItemNavigationIndex;
                carsArrayParent.GetChild(currentCarIndex).GetComponent<CarLookManager>().changeWheelsKit(rimsIndexValue);
                break;
        }

    }
    /// <summary>
    /// Buys the item at currentMenuItemNavigationIndex if the player has enough gold and does
    /// nothing otherwise. Body kit n costs bodyKitUnlockPrices[n - 1] because entry 0 is free, so
    /// with prices {100, 250, 400} body kit 3 costs 400; every rim costs the single
    /// rimsUnlockPrice.
    /// </summary>
    public void buyItem()
    {
        switch (currentBodyKitType)
        {
            case BodyKitType.mainBody:                
                if (SingletonMonoBehavior<PlayerProfile>.Instance.CurrentPlayerData.gold >= carScriptableObjects[currentCarIndex].bodyKitUnlockPrices[currentMenuItemNavigationIndex - 1])
                {
                    Transform currentItem = menuItemsArray[currentMenuItemNavigationIndex];
                    currentMenuItemNavigationIndex = currentItem.GetSiblingIndex();
                    // Marks the item owned and makes it the saved choice, so the next OnEnable or
                    // ResetOnBack applies it.
                    SavesManager.SetInt(carScriptableObjects[currentCarIndex].BodyKitKey + currentMenuItemNavigationIndex, 1);
                    SavesManager.SetInt(carScriptableObjects[currentCarIndex].LastUnlockedBodyKitKey, currentItem.GetSiblingIndex());
                    currentItem.GetChild(currentItem.childCount -1).gameObject.SetActive(false);
                    currentItem.GetChild(0).GetComponent<Image>().color = activeMenuItemColor;
                    currentItem.GetChild(currentItem.childCount - 2).GetComponent<Text>().color = Color.white;
                    currentItem.GetChild(1).GetComponent<Image>().color = Color.white;
                    buyButtonObject.SetActive(false);
                    changeKit(-1,currentMenuItemNavigationIndex);
                    // The price is read again at the same index as in the gold check, so the
                    // amount deducted is the amount that was checked.
                    SingletonMonoBehavior<PlayerProfile>.Instance.changeGoldAmount(-carScriptableObjects[currentCarIndex].bodyKitUnlockPrices[currentMenuItemNavigationIndex - 1]);
                }
                break;
            case BodyKitType.rimsBody:
                if (SingletonMonoBehavior<PlayerProfile>.Instance.CurrentPlayerData.gold >= carScriptableObjects[currentCarIndex].rimsUnlockPrice)
                {
                    Transform currentItem = menuItemsArray[currentMenuItemNavigationIndex];
                    currentMenuItemNavigationIndex = currentItem.GetSiblingIndex();
                    SavesManager.SetInt(carScriptableObjects[currentCarIndex].RimKey + currentMenuItemNavigationIndex, 1);
                    SavesManager.SetInt(carScriptableObjects[currentCarIndex].LastUnlockedRimKey, currentItem.GetSiblingIndex());
                    currentItem.GetChild(currentItem.childCount - 1).gameObject.SetActive(false);
                    currentItem.GetChild(0).GetComponent<Image>().color = activeMenuItemColor;
                    currentItem.GetChild(1).GetComponent<Image>().color = Color.white;
                    buyButtonObject.SetActive(false);
                    changeKit(currentMenuItemNavigationIndex);
                    SingletonMonoBehavior<PlayerProfile>.Instance.changeGoldAmount(-carScriptableObjects[currentCarIndex].rimsUnlockPrice);
                }
                break;
        }
        
    }
    /// <summary>
    /// Takes the clicked entry, and its sibling index becomes the navigation index. An unowned
    /// entry is previewed and the buy button shows its price. An owned entry is also saved as the
    /// last choice, which ResetOnBack later restores.
    /// </summary>
    override public void chooseItem(Transform buttonObject)
    {
        switch (currentBodyKitType)
        {
            case BodyKitType.mainBody:
                int buttonIndex = buttonObject.GetSiblingIndex();
                currentMenuItemNavigationIndex = buttonIndex;
                if (SavesManager.GetInt(carScriptableObjects[currentCarIndex].BodyKitKey + buttonIndex, 0) == 0)
                {
                    buyButtonObject.SetActive(true);
                    // For example, clicking body kit 2 shows bodyKitUnlockPrices[1].
                    buyButtonObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = carScriptableObjects[currentCarIndex].bodyKitUnlockPrices[currentMenuItemNavigationIndex - 1].ToString();
                }
                else {
                    buyButtonObject.SetActive(false);
                    SavesManager.SetInt(carScriptableObjects[currentCarIndex].LastUnlockedBodyKitKey, buttonIndex);
                }
                activateItem(buttonIndex);
                changeKit(-1, buttonIndex);
                break;
            case BodyKitType.rimsBody:
                buttonIndex = buttonObject.GetSiblingIndex();
                currentMenuItemNavigationIndex = buttonIndex;
                if (SavesManager.GetInt(carScriptableObjects[currentCarIndex].RimKey + buttonIndex, 0) == 0)
                {
                    buyButtonObject.SetActive(true);
                    buyButtonObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = carScriptableObjects[currentCarIndex].rimsUnlockPrice.ToString();
                }
                else {
                    buyButtonObject.SetActive(false);
                    SavesManager.SetInt(carScriptableObjects[currentCarIndex].LastUnlockedRimKey, buttonIndex);
                }
                activateItem(buttonIndex);
                changeKit(buttonIndex);
                break;
        }
    }
    /// <summary>
    /// Drops any preview of an unowned item by reapplying the saved last choice for the current
    /// type, then hides the buy button.
    /// </summary>
    public override void ResetOnBack()
    {

        changeKit(
          SavesManager.GetInt(carScriptableObjects[currentCarIndex].LastUnlockedRimKey, 0),
          SavesManager.GetInt(carScriptableObjects[currentCarIndex].LastUnlockedBodyKitKey, 0));
        buyButtonObject.SetActive(false);
    }
    /// <summary>
    /// These values double as child indices of this menu in setBodyKitChange.
    /// </summary>
    public enum BodyKitType { mainBody,rimsBody}
}
