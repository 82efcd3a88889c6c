/*
 * Drives the car selection screen, where moving the stick left or right asks CarStandProperty to
 * swap the car on the stand, and the stand calls onCarChanged back to refresh the unlock state.
 * Holding choose fills the unlock slider. Handbrake opens the dyno canvas and the camera-change
 * button opens the colour canvas, both only when currentCarInsUnlocked is set. Choosing an
 * unlocked car saves it and leaves through the base back path. Going back resets the stand to the
 * catalog's stored car.
 */
using GleyLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manage the car selection panel
/// </summary>
public class CarSelectionMenu : MenuBase
{
    [SerializeField] CarUnlockMenuItem carUnlockMenuItem;
    [SerializeField] CarStandProperty carStandProperty;
    [SerializeField] Text chooseLabel;
    [SerializeField] GameObject customizeButton;
    [SerializeField] GameObject dynoButton;
    [SerializeField] GameObject carselectionCanvas;
    [SerializeField] GameObject dynoCanvas;
    [SerializeField] GameObject colorChooseCanvas;

    private CarManager currentCar;
    private bool currentCarInsUnlocked = false;

    public GameObject notAvailableInDemoPanel;

    public override void Start()
    {
        base.Start();        
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The navigation index is taken from the catalog each time the menu is enabled, so it
        // matches the car already on the stand.
        currentMenuItemNavigationIndex = carStandProperty.getCurrentCarIndex();
    }

    private void Update()
    {
        // While menuActivated is false no input is read at all.
        if(menuActivated == false)
        {
            return;
        }
        ChooseInput();
        unlockingCar();
        HorizontalInput();
        BackInput();
        changeChooseLabelWithUnlock();
        dynoInput();
        styleInput();
    }
    private void unlockingCar()
    {
        if (carUnlockMenuItem != null && carUnlockMenuItem.gameObject.activeSelf && carUnlockMenuItem.Unlockable)
        {
            // updateUnlockSlider gets whether choose is held. Only when its returned value equals
            // the slider maximum is the car treated as unlocked, saved as selected and its
            // achievement reported.
            if (carUnlockMenuItem.updateUnlockSlider(CarInputController.chooseButtonIsPressing()) == carUnlockMenuItem.getunlockSliderMaxValue())
            {
                changeChooseLabelWithUnlock();
                currentCarInsUnlocked = true;
                carStandProperty.selectCar();

                GameObject currentCarObject = carStandProperty.getCurrentCarObject();
                // Guarded because the stand may have no car object.
                if (currentCarObject != null)
                    DKSteamUtils.unlockAchievement(currentCarObject.GetComponent<CarManager>().UnlockAchievementName);
            }
        }     
    }

    private void changeChooseLabelWithUnlock()
    {
        if (carUnlockMenuItem != null)
        {
            // The label and both extra buttons follow Unlocked: a locked car shows the unlock text
            // and hides customize and dyno.
            chooseLabel.text = carUnlockMenuItem.Unlocked?GleyLocalization.Manager.GetText(WordIDs.select_id).ToUpper() : GleyLocalization.Manager.GetText(WordIDs.unlock_id).ToUpper();
            customizeButton.SetActive(carUnlockMenuItem.Unlocked);
            dynoButton.SetActive(carUnlockMenuItem.Unlocked);
        }
    }

    private void dynoInput()
    {
        // The car index is saved through selectCar before the canvases are swapped. styleInput
        // swaps canvases without saving.
        if (CarInputController.handBrakeIsPressed() && currentCarInsUnlocked)
        {
            carStandProperty.selectCar();
            carselectionCanvas.SetActive(false);
            dynoCanvas.SetActive(true);
            PlayMenuNavigationClick();
        }
    }
    private void styleInput()
    {
        if (CarInputController.cameraChangeWasPressed() && currentCarInsUnlocked)
        {
            PlayMenuNavigationClick();
            carselectionCanvas.SetActive(false);
            colorChooseCanvas.SetActive(true);
        }
    }
    protected override void HorizontalInput()
    {
        float horizontalInput = CarInputController.getLeftStickHorizontalAxis();
        // canChooseHorizontal latches after one step and is only cleared when the axis reads
        // exactly 0. Holding the stick therefore moves one car per push, not one per frame.
        if (canChooseHorizontal == false)
        {
            if (horizontalInput == 0)
            {
                canChooseHorizontal = true;
            }
            else
            {
                return;
            }
        }

        if (horizontalInput != 0)
        {
            canChooseHorizontal = false;
            PlayMenuNavigationClick();
            // Only the stick's direction is passed, so a partly pushed axis changes the car too.
            carStandProperty.nextCar((int)Mathf.Sign(horizontalInput));
        }
    }

    protected override void ChooseMenuItem(int back = 0)
    {
        // Back rebuilds the stand from the catalog's reset index before the base handling, so
        // browsing without choosing is dropped.
        if (back == -1)
        {
            carStandProperty.resetCarStand();
            base.ChooseMenuItem(back);
            return;
        }
        if (carUnlockMenuItem != null)
        {
            // Choose does nothing on a locked car. On an unlocked car it saves the car and then
            // takes the same base path as back (-1).
            if (carUnlockMenuItem.Unlocked)
            {
                carStandProperty.selectCar();
                base.ChooseMenuItem(-1);
            }
        }
    }

    public void onCarChanged(CarManager currentCar)
    {
        this.currentCar = currentCar;
        // initialize returns whether the car counts as unlocked. Demo builds can still force it to
        // false below, which blocks dyno and style input.
        currentCarInsUnlocked = carUnlockMenuItem.initialize(currentCar.carName,currentCar.carPrice,currentCar.AlreadyUnlocked);
        if (GameUtils.isDemo)
        {
            // In a demo build a car marked notAvailableInDemo hides the unlock item and the choose
            // label's parent and shows the demo panel. Other cars restore them.
            if (currentCar.notAvailableInDemo)
            {
                currentCarInsUnlocked = false;
                notAvailableInDemoPanel.SetActive(true);
                carUnlockMenuItem.gameObject.SetActive(false);
                chooseLabel.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                notAvailableInDemoPanel.SetActive(false);
                carUnlockMenuItem.gameObject.SetActive(true);
                chooseLabel.transform.parent.gameObject.SetActive(true);
            }
        }
    }
}
