/*
 * Drives the engine upgrade menu for the car on the stand. It ignores input until the choose
 * button is released, then loads the car once, restores its saved engine index and gives each menu
 * item its unlock key and price. Moving between items previews that engine's RPM, speed and weight
 * against the car's current values, using colored arrows. Choosing an unlocked item saves its
 * index per car name, applies it through CarDynoManager and moves the equipped mark. Going back
 * clears the loaded car, so the next visit reloads it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EngineUpgradeCanvas : MenuBase
{
    #region engine components

    [SerializeField] CarStandProperty carStand;

    [SerializeField] Text carNameLabel;
    [SerializeField] Text carEngineRpmLabel;
    [SerializeField] Text carSpeedLabel;
    [SerializeField] Text carWeightLabel;

    /// <summary>
    /// Null means no car is loaded yet: initCar fills it once, and going back clears it.
    /// </summary>
    RCC_CarControllerV3 currentCarController;

    CarManager carManager;
    CarLookManager carLookManager;
    #endregion

    /// <summary>
    /// Colors for a better or a worse stat. refreshEngineStatsUI reads the arrow direction back
    /// from these colors, so they must differ from each other and from white.
    /// </summary>
    [SerializeField] Color increaseColor;
    [SerializeField] Color decreaseColor;
    [SerializeField] Text chooseLabel;

    [SerializeField] GameObject selectionMarkObject;

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Each item gets a per-car key made from the car name and the item index, and its price from
    /// powerUpPrices at the same index. Only the first item starts unlocked. powerUpPrices needs at
    /// least as many entries as there are items.
    /// </summary>
    void initMenuItems()
    {

        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            CarUnlockMenuItem carMenuItem = menuItemsArray[i].GetComponent<CarUnlockMenuItem>();
            string unlockKey = carManager.carName + "_engine_key_" + i;

            int unlockPrice = carLookManager.CarDataObject.powerUpPrices[i];
            bool unlockOnStart = i == 0 ? true : false;
            carMenuItem.initialize(unlockKey, unlockPrice, unlockOnStart);
        }

    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// Update calls this every active frame, but it only does work while no car is loaded, so the
    /// stand is queried once per visit. The saved index defaults to 0, and highlighting it also
    /// fills the stat labels.
    /// </summary>
    void initCar()
    {

        if (currentCarController == null)
        {
            if (menuActivated)
            {
                currentCarController = carStand.getCurrentCarController();
                carManager = currentCarController.GetComponent<CarManager>();
                carLookManager = currentCarController.GetComponent<CarLookManager>();

                currentMenuItemNavigationIndex = SavesManager.GetInt(carManager.carName + "_engine_index", 0);
                activateItem(currentMenuItemNavigationIndex);
                // The last child of each item is the "equipped" mark. The previous car's mark is
                // turned off first; ChooseMenuItem moves it between the previous index and the
                // current one.
                menuItemsArray[prevMenuItemNavigationIndex].GetChild(menuItemsArray[prevMenuItemNavigationIndex].childCount - 1).gameObject.SetActive(false);
                prevMenuItemNavigationIndex = currentMenuItemNavigationIndex;
                menuItemsArray[currentMenuItemNavigationIndex].GetChild(menuItemsArray[currentMenuItemNavigationIndex].childCount - 1).gameObject.SetActive(true);
                // This runs after carManager and carLookManager are set, because it needs the car
                // name and the price data.
                initMenuItems();
            }
        }

    }

    /// <summary>
    /// With -1 it shows the saved engine, and otherwise the given index, so navigating can preview
    /// engines that are not equipped. Each stat is the dyno default raised by that engine's
    /// percentage, with the added part truncated. For example, RPM 7000 at 10 gives 7000 + 700 =
    /// 7700, and speed 200 at -5 gives 200 - 10 = 190.
    /// </summary>
    void refreshEngineStatsUI(int currentEngineIndex = -1)
    {
        if (currentEngineIndex == -1)
            currentEngineIndex = SavesManager.GetInt(carManager.carName + "_engine_index", 0);
        CarDynoManager carDynoManager = currentCarController.GetComponent<CarDynoManager>();
        float currentMass = currentCarController.GetComponent<Rigidbody>().mass;
        int defaultEngineRpm = carDynoManager.DefaultEngineRpm;
        int defaultSpeed = carDynoManager.DefaultSpeed;
        int defaultWeight = carDynoManager.DefaultWeight;

        int currentEngineRpm = defaultEngineRpm + (int)((defaultEngineRpm * carLookManager.CarDataObject.enginePowerPercentageIncreaseValues[currentEngineIndex]) / 100f);
        int currentSpeed = defaultSpeed + (int)((defaultSpeed * carLookManager.CarDataObject.maxSpeedPercentageIncreaseValues[currentEngineIndex] / 100f));
        int currentWeight = defaultWeight + (int)((defaultWeight * carLookManager.CarDataObject.weightGainPercentageValues[currentEngineIndex] / 100f));

        // Both arrows of every label are hidden and reset to white first, so no arrow from an
        // earlier preview stays on.
        carEngineRpmLabel.transform.GetChild(0).gameObject.SetActive(false);
        carEngineRpmLabel.transform.GetChild(1).gameObject.SetActive(false);

        carSpeedLabel.transform.GetChild(0).gameObject.SetActive(false);
        carSpeedLabel.transform.GetChild(1).gameObject.SetActive(false);

        carWeightLabel.transform.GetChild(0).gameObject.SetActive(false);
        carWeightLabel.transform.GetChild(1).gameObject.SetActive(false);


        carEngineRpmLabel.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        carEngineRpmLabel.transform.GetChild(1).GetComponent<Image>().color = Color.white;


        carSpeedLabel.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        carSpeedLabel.transform.GetChild(1).GetComponent<Image>().color = Color.white;


        carWeightLabel.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        carWeightLabel.transform.GetChild(1).GetComponent<Image>().color = Color.white;


        carNameLabel.text = carManager.carName;
        carEngineRpmLabel.text = CarManager.convertRpmToSpeed(currentEngineRpm).ToString();
        carSpeedLabel.text = currentSpeed.ToString() + "km/h";
        carWeightLabel.text = currentWeight.ToString() + " kg";

        // The preview is compared with the car's current values: higher is increaseColor, lower is
        // decreaseColor and equal stays white. For example, 7700 against a current 7000 gives
        // increaseColor. Weight is reversed, so a lighter result gets increaseColor.
        carEngineRpmLabel.color = currentEngineRpm < currentCarController.maxEngineRPM ? decreaseColor : currentEngineRpm > currentCarController.maxEngineRPM ? increaseColor : Color.white;
        carSpeedLabel.color = currentSpeed < currentCarController.maxspeed ? decreaseColor : currentSpeed > currentCarController.maxspeed ? increaseColor : Color.white;
        carWeightLabel.color = currentWeight < currentMass ? increaseColor : currentWeight > currentMass ? decreaseColor : Color.white;

        // Child 0 is the arrow for a higher number and child 1 the arrow for a lower one, both
        // taken from the color just set. For weight, lighter maps to child 1 and heavier to child
        // 0. A value of -1 means equal, and no arrow is shown.
        int rpmIndex = carEngineRpmLabel.color == increaseColor ? 0 : carEngineRpmLabel.color == decreaseColor ? 1 : -1;
        int speedIndex = carSpeedLabel.color == increaseColor ? 0 : carSpeedLabel.color == decreaseColor ? 1 : -1;
        int weightIndex = carWeightLabel.color == increaseColor ? 1 : carWeightLabel.color == decreaseColor ? 0 : -1;

        if (rpmIndex != -1)
        {
            carEngineRpmLabel.transform.GetChild(rpmIndex).gameObject.SetActive(true);

            Image arrow = carEngineRpmLabel.transform.GetChild(rpmIndex).GetComponent<Image>();
            arrow.color = rpmIndex == 1 ? decreaseColor : rpmIndex == 0 ? increaseColor : Color.white;
        }

        if (speedIndex != -1)
        {
            carSpeedLabel.transform.GetChild(speedIndex).gameObject.SetActive(true);

            Image arrow = carSpeedLabel.transform.GetChild(speedIndex).GetComponent<Image>();
            arrow.color = speedIndex == 1 ? decreaseColor : speedIndex == 0 ? increaseColor : Color.white;
        }

        if (weightIndex != -1)
        {
            carWeightLabel.transform.GetChild(weightIndex).gameObject.SetActive(true);

            Image arrow = carWeightLabel.transform.GetChild(weightIndex).GetComponent<Image>();
            arrow.color = weightIndex == 1 ? increaseColor : weightIndex == 0 ? decreaseColor : Color.white;
        }

    }

    /// <summary>
    /// This reads ChooseLevelItem, not CarUnlockMenuItem; items without that component leave the
    /// label text unchanged.
    /// </summary>
    void changeChooseLabelWithUnlock()
    {
        ChooseLevelItem carMenuItem = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<ChooseLevelItem>();
        if (carMenuItem != null)
        {

            if (!carMenuItem.Unlocked)
            {
                chooseLabel.text = GleyLocalization.Manager.GetText(WordIDs.unlock_id).ToUpper();
            }
            else
            {
                chooseLabel.text = GleyLocalization.Manager.GetText(WordIDs.select_id).ToUpper();
            }

        }
    }

    /// <summary>
    /// For unlockable items, this feeds whether the choose button is held into the item's unlock
    /// slider each frame. When the slider returns its maximum, the label is refreshed so it can
    /// switch from unlock to select.
    /// </summary>
    void unlockingPower()
    {
        CarUnlockMenuItem carMenuItem = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<CarUnlockMenuItem>();
        if (carMenuItem != null)
        {
            if (carMenuItem.Unlockable)
            {
                if (carMenuItem.updateUnlockSlider(CarInputController.chooseButtonIsPressing()) == carMenuItem.getunlockSliderMaxValue())
                {
                    changeChooseLabelWithUnlock();
                }

            }
        }

    }

    /// <summary>
    /// Highlights the item through the Button on its child 1 and shows its child 2, then reverts
    /// every other item. Items whose Button is missing or disabled keep their look. It ends by
    /// previewing that engine, so currentCarController and carLookManager must already be set.
    /// </summary>
    protected override void activateItem(int index)
    {
        Button carButton = null;

        if (menuItemsArray.Length > 0)
        {
            carButton = menuItemsArray[index].GetChild(1).GetComponent<Button>();
        }

        if (carButton && carButton.enabled)
        {
            carButton.targetGraphic.color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, activeMenuItemColor.a);
            menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);
            menuItemsArray[index].GetChild(2).gameObject.SetActive(true);
        }

        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            Transform carMenuitem = menuItemsArray[i];
            if (i != index)
            {
                Button btn = menuItemsArray[i].GetChild(1).GetComponent<Button>();

                if (btn && btn.enabled)
                {
                    btn.targetGraphic.color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, inactiveMenuItemColor.a);
                    carMenuitem.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);
                    menuItemsArray[i].GetChild(2).gameObject.SetActive(false);
                }
            }
        }
        refreshEngineStatsUI(index);

    }

    /// <summary>
    /// Items without CarUnlockMenuItem ignore both choose and back.
    /// </summary>
    protected override void ChooseMenuItem(int back = 0)
    {
        CarUnlockMenuItem carMenuItem = menuItemsArray[currentMenuItemNavigationIndex].GetComponent<CarUnlockMenuItem>();

        if (carMenuItem != null)
        {
            if (back == -1)
            {
                goBackEvent.Invoke();
                // Clearing the car and menuActivated makes initCar reload on return, and makes
                // Update wait for a fresh release of the choose button.
                currentCarController = null;
                PlayMenuSelectionClick();
                menuActivated = false;
            }
            else
            {
                if (carMenuItem.Unlocked)
                {
                    PlayMenuSelectionClick();
                    // initCar and refreshEngineStatsUI(-1) later restore this saved index.
                    SavesManager.SetInt(carManager.carName + "_engine_index", currentMenuItemNavigationIndex);
                    currentCarController.GetComponent<CarDynoManager>().updateNewEngineParametersWithIndex(currentMenuItemNavigationIndex);
                    refreshEngineStatsUI(currentMenuItemNavigationIndex);
                    menuItemsArray[prevMenuItemNavigationIndex].GetChild(menuItemsArray[prevMenuItemNavigationIndex].childCount - 1).gameObject.SetActive(false);
                    menuItemsArray[currentMenuItemNavigationIndex].GetChild(menuItemsArray[currentMenuItemNavigationIndex].childCount - 1).gameObject.SetActive(true);

                    prevMenuItemNavigationIndex = currentMenuItemNavigationIndex;
                }
            }
        }
    }

    /// <summary>
    /// Input is ignored until the choose button is released, so the press that opened this menu
    /// does not count as a choice. The label is updated before input is handled, and initCar runs
    /// after the input calls.
    /// </summary>
    void Update()
    {
        if (!menuActivated)
        {
            if (CarInputController.chooseButtonWasReleased())
            {
                menuActivated = true;
            }

            return;
        }

        changeChooseLabelWithUnlock();
        HorizontalInput();
        ChooseInput();
        BackInput();
        initCar();
        unlockingPower();
    }
}
