/*
 * Menu where the player sets steering wheel bindings and adjusts steering range and force. On
 * enable it loads the slider values from SavesManager and fills each mapping row's label from the
 * shared SteeringWheelButtonMappingIndices. Choosing a mapping row puts steeringWheelController
 * into axis or button capture and freezes navigation. The freeze lasts until the controller's
 * newButtonAssigned event calls back or the player backs out. Backing out with no capture pending
 * saves the sliders and leaves the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

/// <summary>
/// Menu items 0-2 are axis rows, 3-14 are wheel button rows, 15 is the range slider and 16 is the
/// force slider.
/// </summary>
public class WheelSettingsMenu : MenuBase {
    [SerializeField]
    private GameObject chooseButton;

    /// <summary>
    /// Bounds are inclusive, so there are 12 button rows, 3 through 14.
    /// </summary>
    private int buttonMappingStartIndex = 3;
    private int buttonMappingEndIndex = 14;
    private Dictionary<int, List<string>> settingsValues;
    private Dictionary<int, List<int>> settingsValuesIndices;
    [SerializeField]
    private Slider wheelSteeringRangeSlider;
    [SerializeField]
    private Slider wheelSteeringForceSlider;
    private const int steeringRangeSliderIndex = 15;
    private const int steeringForceSliderIndex = 16;
    [SerializeField]
    private SteeringWheelController steeringWheelController;

    /// <summary>
    /// True from choosing a mapping row until a binding arrives or is cancelled. While it is set,
    /// Update skips navigation so the current row cannot change.
    /// </summary>
    private bool awaitingToAssign = false;

    /// <summary>
    /// Runs base.OnEnable first, then resets to row 0 before loading values, so the menu reopens on
    /// the first row.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        settingsValues = new Dictionary<int, List<string>>();
        currentMenuItemNavigationIndex = 0;
        activateItem(0);
        initWheelSettings();
        refreshMapping();
    }

    // refresh mapping from constants on menu enable
    private void refreshMapping() {
        // Subscribes newButtonAssigned to the controller's event, which delivers captured
        // bindings.
        steeringWheelController.newButtonAssigned.AddListener(newButtonAssigned);
        WheelMappingUIComponent steeringMappingComponent = menuItemsArray[0].GetComponent<WheelMappingUIComponent>();
        WheelMappingUIComponent throttleMappingComponent = menuItemsArray[1].GetComponent<WheelMappingUIComponent>();
        WheelMappingUIComponent brakeMappingComponent = menuItemsArray[2].GetComponent<WheelMappingUIComponent>();
        // Uses Unity's bool check on components: if any of the three is missing, none of the axis
        // labels is updated.
        if (steeringMappingComponent && throttleMappingComponent && brakeMappingComponent) {
            string steeringAxisIndex = SteeringWheelButtonMappingIndices.getInstance().SteeringAxisIndex.ToString();
            string throttlAxisIndex = SteeringWheelButtonMappingIndices.getInstance().ThrottleAxisIndex.ToString();
            string brakeAxisIndex = SteeringWheelButtonMappingIndices.getInstance().BrakeAxisIndex.ToString();
            steeringMappingComponent.setButtonMappingText(steeringAxisIndex);
            throttleMappingComponent.setButtonMappingText(throttlAxisIndex);
            brakeMappingComponent.setButtonMappingText(brakeAxisIndex);
        }

        // j walks ButtonMappingIndexList from 0 alongside i; the list needs at least 12 entries,
        // or indexing throws.
        for (int i = buttonMappingStartIndex, j = 0; i <= buttonMappingEndIndex; i++, j++) {
            WheelMappingUIComponent buttonMappingComponent = menuItemsArray[i].GetComponent<WheelMappingUIComponent>();
            if (buttonMappingComponent) {
                // Row i shows list entry i - 3, so row 5 shows entry 2.
                string buttonAssinged = SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList[j].ButtonIndex.ToString();
                buttonMappingComponent.setButtonMappingText(buttonAssinged);
            }
        }
    }

    private void initWheelSettings() {
        // Range is stored at 1000 times the slider scale: the default 25000 shows as 25, and
        // saving multiplies back. Force is stored as the slider shows it, with a default of 50.
        float wheelSteeringRange = SavesManager.GetFloat("steering_range", 25000);
        float wheelSteeringForce = SavesManager.GetFloat("steering_resistance", 50);
        wheelSteeringRangeSlider.value = wheelSteeringRange / 1000;
        wheelSteeringForceSlider.value = wheelSteeringForce;
    }

    /// <summary>
    /// Back and choose are read even while a capture is pending, which is what lets the player
    /// cancel it.
    /// </summary>
    void Update() {
        if (!menuActivated) {
            return;
        }
        BackInput();
        ChooseInput();
        if (!awaitingToAssign) {
            VerticalInput();
            HorizontalInput();
        }
    }

    /// <summary>
    /// A back value of -1 takes the back path; any other value acts on the current row.
    /// </summary>
    protected override void ChooseMenuItem(int back = 0) {
        if (back == -1) {
            if (awaitingToAssign) {
                // Stops the glow and puts the saved label text back.
                menuItemsArray[currentMenuItemNavigationIndex].GetComponent<WheelMappingUIComponent>().mappingLoop(false);
                // Both waits are cleared, so the next wheel button or axis is not assigned.
                awaitingToAssign = false;
                steeringWheelController.AwaitingNewButtonMapping = false;
                steeringWheelController.AwaitingNewAxisMapping = false;
                // switch on button
                chooseButton.SetActive(true);
            }
            else {
                float steeringRangeValue = wheelSteeringRangeSlider.value * 1000;
                float steeringResistanceValue = wheelSteeringForceSlider.value;
                SavesManager.SetFloat("steering_range", steeringRangeValue);
                SavesManager.SetFloat("steering_resistance", steeringResistanceValue);
                CarInputController.updateWheelSettings();
                goBackEvent.Invoke();
            }
        }
        else {
            // A choose while a capture is pending is ignored, though the click below still plays.
            if (!awaitingToAssign) {
                // switch off button
                chooseButton.SetActive(false);
                if (currentMenuItemNavigationIndex >= 0 && currentMenuItemNavigationIndex < buttonMappingStartIndex) {
                    menuItemsArray[currentMenuItemNavigationIndex].GetComponent<WheelMappingUIComponent>().mappingLoop(true);
                    steeringWheelController.AwaitingNewAxisMapping = true;
                    // Rows 0, 1 and 2 are passed on as the axis index, in the steering, throttle
                    // and brake order used by refreshMapping.
                    steeringWheelController.CurrentAxisToAssign = currentMenuItemNavigationIndex;
                    awaitingToAssign = true;
                }
                if (currentMenuItemNavigationIndex >= buttonMappingStartIndex && currentMenuItemNavigationIndex <= buttonMappingEndIndex) {
                    menuItemsArray[currentMenuItemNavigationIndex].GetComponent<WheelMappingUIComponent>().mappingLoop(true);
                    steeringWheelController.AwaitingNewButtonMapping = true;
                    // The button slot is the row minus 3, so row 3 is slot 0 and row 14 is slot
                    // 11.
                    steeringWheelController.prepareButtonForAssignLoop(currentMenuItemNavigationIndex - buttonMappingStartIndex);
                    awaitingToAssign = true;
                }
            }
        }

        PlayMenuSelectionClick();
    }

    /// <summary>
    /// Labels whichever row is current, which works because navigation is frozen while
    /// awaitingToAssign is set.
    /// </summary>
    public void newButtonAssigned(int newButtonId) {
        menuItemsArray[currentMenuItemNavigationIndex].GetComponent<WheelMappingUIComponent>().assingNewButton(newButtonId.ToString());
        awaitingToAssign = false;
    }

    protected override void HorizontalInput() {
        // steering going right
        float leftStickHorizontalAxis = CarInputController.getLeftStickHorizontalAxis();
        // Dead zone: stick deflection under half has no effect.
        float xAxisMinValue = 0.5f;
        switch (currentMenuItemNavigationIndex) {
            case steeringRangeSliderIndex: {
                    if (Mathf.Abs(leftStickHorizontalAxis) >= xAxisMinValue) {
                        // Applied every frame the stick is held: full right, 1.0, adds about 0.33
                        // per frame to the range slider.
                        sliderActions(wheelSteeringRangeSlider, leftStickHorizontalAxis / 3f);
                    }
                    break;
                }
            case steeringForceSliderIndex: {
                    if (Mathf.Abs(leftStickHorizontalAxis) >= xAxisMinValue) {
                        sliderActions(wheelSteeringForceSlider, leftStickHorizontalAxis / 2f);
                    }
                    break;
                }
        }
    }

    protected override void NavigateThroughMenuItems(float direction) {
        base.NavigateThroughMenuItems(direction);
        // The choose prompt shows only on mapping rows 0 to 14, not on the two sliders.
        if (currentMenuItemNavigationIndex <= buttonMappingEndIndex) {
            chooseButton.SetActive(true);
        }
        else {
            chooseButton.SetActive(false);
        }
    }

    /// <summary>
    /// Unity's Slider clamps its value to its min and max, so repeated steps stop at the ends.
    /// </summary>
    private void sliderActions(Slider slider, float sliderValue) {
        slider.value += sliderValue;
    }
}
