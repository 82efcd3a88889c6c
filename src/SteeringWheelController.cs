/*
 * Reads a steering wheel through GIC every frame and turns its axes, buttons, POV hat and other
 * controllers' sliders into input values and one-pass press flags, which other code reads and
 * clears through the properties. Start runs initForceFeedbackWheel. It loads the saved steering
 * settings, picks the wheel, records its index and name in GameUtils, and fills the shared
 * SteeringWheelButtonMappingIndices list with saved or default bindings. Update runs the button
 * and axis remap loops, then polls GIC, reads input and sends counter-steer force. A remap needs
 * prepareButtonForAssignLoop or CurrentAxisToAssign set before its Awaiting flag.
 */
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Most state belongs to the instance, but the chosen wheel, its availability and its controller
/// index live in static GameUtils fields that outlast scenes. The bindings live in a singleton
/// list.
/// </summary>
public class SteeringWheelController : MonoBehaviour
{

    /// <summary>
    /// Invoked with the captured index when a remap loop binds a button or axis, and with the
    /// reloaded handbrake index when a slider is taken as the handbrake.
    /// </summary>
    [HideInInspector]
    public UnityIntegerParameterEvent newButtonAssigned;

    #region Variables
    [Header("Debug info")]
    public List<GIC_Controller> Controllers;

    string actualState;
    string activeForces;
    string propertiesEdit;
    string buttonStatus;

    string forcesLabel;
    string[] activeForceAndEffect;

    float verticalInput;
    float horizontalInput;
    /// <summary>
    /// The WasPressed flags are true for one wheelInput pass after a press, then go false while the
    /// button is held or once it is released. Their setters let callers clear them after handling.
    /// </summary>
    bool chooseButtonWasPressed;
    bool backButtonWasPressed;
    /// <summary>
    /// Level state: true on every pass that reaches the look-back button while it reads 1, unlike
    /// the one-shot flags.
    /// </summary>
    bool lookBackIsPressed;
    float gasInput;
    float brakeInput;
    float handBrakeInput;
    float clutchInput;
    float steeringInput;
    /// <summary>
    /// Steering from the previous read, used to detect a move large enough to switch input to the
    /// wheel.
    /// </summary>
    float oldSteeringInput;
    bool gearUpWasPressed;
    bool gearDownWasPressed;
    bool cameraChangeWasPressed;
    bool pauseGameWasPressed;
    /// <summary>
    /// One-shot flag for a shifter button; CurrentGear holds the gear it selected.
    /// </summary>
    bool manualGearSwitched;

    public bool ChooseButtonWasPressed
    {
        get
        {
            return chooseButtonWasPressed;
        }
        set
        {
            chooseButtonWasPressed = value;
        }
    }

    /// <summary>
    /// Held state of the choose button, refreshed on each pass that reaches button 0.
    /// </summary>
    public bool ChooseButtonIsPressing
    {
        get
        {
            return chooseButtonIsPressing;
        }
    }

    /// <summary>
    /// Set from POV entries 0 and 4 as +1 or -1, or 0 when both read 0. Any other reading leaves it
    /// unchanged.
    /// </summary>
    public float VerticalInput
    {
        get
        {
            return verticalInput;
        }
        set
        {
            verticalInput = value;
        }
    }

    /// <summary>
    /// Set from POV entries 2 and 6 as +1 or -1, or 0 when both read 0.
    /// </summary>
    public float HorizontalInput
    {
        get
        {
            return horizontalInput;
        }
        set
        {
            horizontalInput = value;
        }
    }

    /// <summary>
    /// True for one pass after button 2 is pressed. A second event needs a release of button 2
    /// first, because backButtonIsHolding blocks it.
    /// </summary>
    public bool BackButtonWasPressed
    {
        get
        {
            return backButtonWasPressed;
        }
        set
        {
            backButtonWasPressed = value;
        }
    }

    /// <summary>
    /// 0 to 1 from the throttle axis via calculatePedalRange. It is overwritten on every pass while
    /// a wheel is chosen and no remap is pending.
    /// </summary>
    public float GasInput
    {
        get
        {
            return gasInput;
        }
        set
        {
            gasInput = value;
        }
    }

    /// <summary>
    /// 0 to 1 from the brake axis, by the same formula as the gas.
    /// </summary>
    public float BrakeInput
    {
        get
        {
            return brakeInput;
        }
        set
        {
            brakeInput = value;
        }
    }

    /// <summary>
    /// One-shot flag from the mapped gear-up button. It is not reported while a gear-down event is
    /// pending, and the reverse also holds.
    /// </summary>
    public bool GearUpWasPressed
    {
        get
        {
            return gearUpWasPressed;
        }
        set
        {
            gearUpWasPressed = value;
        }
    }

    public bool GearDownWasPressed
    {
        get
        {
            return gearDownWasPressed;
        }
        set
        {
            gearDownWasPressed = value;
        }
    }

    /// <summary>
    /// -1 to 1: the raw steering axis clamped to ±currentSteeringRange and divided by it.
    /// </summary>
    public float SteeringInput
    {
        get
        {
            return steeringInput;
        }
        set
        {
            steeringInput = value;
        }
    }

    /// <summary>
    /// 0 to 1 from an external slider, or the mapped wheel button's 0 or 1 when the slider value is
    /// 0.
    /// </summary>
    public float HandBrakeInput
    {
        get
        {
            return handBrakeInput;
        }
        set
        {
            handBrakeInput = value;
        }
    }

    /// <summary>
    /// One-shot flag from the button stored under change_camera_key_index in the mapping list.
    /// </summary>
    public bool CameraChangeWasPressed
    {
        get
        {
            return cameraChangeWasPressed;
        }
        set
        {
            cameraChangeWasPressed = value;
        }
    }

    /// <summary>
    /// One-shot flag from wheel button 24.
    /// </summary>
    public bool PauseGameWasPressed
    {
        get
        {
            return pauseGameWasPressed;
        }
        set
        {
            pauseGameWasPressed = value;
        }
    }

    public bool ManualGearSwitched
    {
        get
        {
            return manualGearSwitched;
        }
        set
        {
            manualGearSwitched = value;
        }
    }

    /// <summary>
    /// 1 to 6, or -1 for reverse, as getCurrentGear maps the shifter button last reported. It
    /// starts at 1.
    /// </summary>
    public int CurrentGear
    {
        get
        {
            return currentGear;
        }
        set
        {
            currentGear = value;
        }
    }
    public float ClutchInput
    {
        get
        {
            return clutchInput;
        }
        set
        {
            clutchInput = value;
        }
    }
    /// <summary>
    /// Changes only the field. wheelInput finds bindings in the shared mapping list through
    /// getbuttonIndexFromKey, so this setter alone does not change which button acts. The same
    /// holds for the gear and look-back index properties.
    /// </summary>
    public int HandbrakeButtonIndex
    {
        get
        {
            return handbrakeButtonIndex;
        }
        set
        {
            handbrakeButtonIndex = value;
        }
    }
    public int GearDownButtonIndex
    {
        get
        {
            return gearDownButtonIndex;
        }
        set
        {
            gearDownButtonIndex = value;
        }
    }
    public int GearUpButtonIndex
    {
        get
        {
            return gearUpButtonIndex;
        }
        set
        {
            gearUpButtonIndex = value;
        }
    }
    public int Gear_1_ButtonIndex
    {
        get
        {
            return gear_1_ButtonIndex;
        }
        set
        {
            gear_1_ButtonIndex = value;
        }
    }
    public int Gear_2_ButtonIndex
    {
        get
        {
            return gear_2_ButtonIndex;
        }
        set
        {
            gear_2_ButtonIndex = value;
        }
    }
    public int Gear_3_ButtonIndex
    {
        get
        {
            return gear_3_ButtonIndex;
        }
        set
        {
            gear_3_ButtonIndex = value;
        }
    }
    public int Gear_4_ButtonIndex
    {
        get
        {
            return gear_4_ButtonIndex;
        }
        set
        {
            gear_4_ButtonIndex = value;
        }
    }
    public int Gear_5_ButtonIndex
    {
        get
        {
            return gear_5_ButtonIndex;
        }
        set
        {
            gear_5_ButtonIndex = value;
        }
    }
    public int Gear_6_ButtonIndex
    {
        get
        {
            return gear_6_ButtonIndex;
        }
        set
        {
            gear_6_ButtonIndex = value;
        }
    }
    /// <summary>
    /// Reads and writes the same field as Gear_6_ButtonIndex.
    /// </summary>
    public int Gear_6_ButtonIndex1
    {
        get
        {
            return gear_6_ButtonIndex;
        }
        set
        {
            gear_6_ButtonIndex = value;
        }
    }
    public int Gear_R_ButtonIndex
    {
        get
        {
            return gear_R_ButtonIndex;
        }
        set
        {
            gear_R_ButtonIndex = value;
        }
    }

    /// <summary>
    /// Setting this true makes newButtonMappingLoop capture the next pressed wheel button into the
    /// element chosen by prepareButtonForAssignLoop. The flag clears itself on capture.
    /// </summary>
    public bool AwaitingNewButtonMapping { get => awaitingNewButtonMapping; set => awaitingNewButtonMapping = value; }
    /// <summary>
    /// Setting this true makes newAxisMappingLoop bind the next moved axis to the target in
    /// CurrentAxisToAssign.
    /// </summary>
    public bool AwaitingNewAxisMapping { get => awaitingNewAxisMapping; set => awaitingNewAxisMapping = value; }
    /// <summary>
    /// 0 is steering, 1 throttle, 2 brake. Any other value ends the capture and fires the event
    /// without saving anything.
    /// </summary>
    public int CurrentAxisToAssign { get => currentAxisToAssign; set => currentAxisToAssign = value; }
    public int LookBackCameraButtonIndex { get => lookBackCameraButtonIndex; set => lookBackCameraButtonIndex = value; }
    public bool LookBackIsPressed { get => lookBackIsPressed; set => lookBackIsPressed = value; }

    // mappings
    int chooseButtonIndex = 0;
    /// <summary>
    /// The _Default fields are used when SavesManager has no saved value for the binding's key.
    /// </summary>
    int steeringAxisIndex_Default = 0;
    int handbrakeButtonIndex;
    int gearDownButtonIndex;
    int gearUpButtonIndex;
    int changeCameraButtonIndex;
    int gear_1_ButtonIndex;
    int gear_2_ButtonIndex;
    int gear_3_ButtonIndex;
    int gear_4_ButtonIndex;
    int gear_5_ButtonIndex;
    int gear_6_ButtonIndex;
    int gear_R_ButtonIndex;
    int throttleAxisIndex_Default = 1;
    int brakeAxisIndex_Default = 5;
    int handbrakeButtonIndex_Default = 2;
    int gearDownButtonIndex_Default = 4;
    int gearUpButtonIndex_Default = 5;
    int changeCameraButtonIndex_Default = 3;
    int lookBackButtonIndex_Default = 11;
    int gear_1_ButtonIndex_Default = 12;
    int gear_2_ButtonIndex_Default = 13;
    int gear_3_ButtonIndex_Default = 14;
    int gear_4_ButtonIndex_Default = 15;
    int gear_5_ButtonIndex_Default = 16;
    int gear_6_ButtonIndex_Default = 17;
    int gear_R_ButtonIndex_Default = 18;
    int downArrowKeyCode = 18000;
    int upArrowKeyCode = 0;
    int leftArrowKeyCode = 27000;
    int rightArrowKeyCode = 9000;
    /// <summary>
    /// Frame counter for throttling GIC.Update; see updateGIC.
    /// </summary>
    int gIcUpdateCount = 0;

    [SerializeField]
    bool debug = false;
    bool chooseButtonIsPressing = false;
    /// <summary>
    /// Set on a back press and cleared whenever button 2 reads 0. It blocks a second back event
    /// until release.
    /// </summary>
    bool backButtonIsHolding = false;
    bool wheelIsInAction = false;
    int cameraChangeIndex = 3;
    int pauseGameIndex = 9;
    /// <summary>
    /// Smoothed force sent to the wheel; each frame it moves toward rawCounterSteerValue.
    /// </summary>
    int currentCounterSteerValue;
    /// <summary>
    /// Force target from updateCounterSteerValues, already multiplied by the resistance.
    /// </summary>
    int rawCounterSteerValue;
    int maxSteerAngle;
    int lookBackCameraButtonIndex;
    bool resetWheelFlag;
    bool applySteeringFactor;
    bool wheelHasForceFeedback = false;
    bool externalHandbrakeIsInAction = false;
    bool awaitingNewButtonMapping = false;
    bool awaitingNewAxisMapping = false;
    int currentAxisToAssign = 0;
    /// <summary>
    /// Entry of the shared mapping list that a button capture writes into. It must be set before
    /// AwaitingNewButtonMapping, because the slider check in newButtonMappingLoop reads its
    /// ButtonName.
    /// </summary>
    SteeringWheelKeyMappingElement currentElementToAssign;
    /// <summary>
    /// Button whose press was last reported. While it matches, held passes report no new event, and
    /// it returns to kNoButtonId when that button reads 0.
    /// </summary>
    ButtonIds currentButtonId = ButtonIds.kNoButtonId;
    int currentGear = 1;
    private string projectName;
    /// <summary>
    /// Raw steering units that count as full lock; loaded from saves, default 25000.
    /// </summary>
    private int currentSteeringRange = 25000;
    /// <summary>
    /// Multiplier on the counter-steer target; loaded from saves, default 50.
    /// </summary>
    private int currentSteeringResistance = 50;
    int updateEach = 10;
    /// <summary>
    /// Passed to GIC.Init as its log file name, and restored if it is empty.
    /// </summary>
    string logFile = "GIC_Drift_King.log";
    /// <summary>
    /// Tags for currentButtonId. kButtonManualGear covers all shifter buttons together.
    /// </summary>
    enum ButtonIds
    {
        kNoButtonId = -1,
        kButtonChoose = 0,
        kButtonBack = 2,
        kButtonCameraChange = 3,
        kButtonGearUp = 4,
        kButtonGearDown = 5,
        kButtonPause = 9,
        kButtonManualGear = 10,
        kLookBack = 11,
    }
    #endregion Variables


    // Use this for initialization
    void Start()
    {
        initForceFeedbackWheel();
    }

    void enableSteeringFactor()
    {
        applySteeringFactor = true;
    }

    /// <summary>
    /// Rereads steering range and resistance from saves. The floats are truncated, so 25000.9
    /// becomes 25000. The next wheelInput and updateCounterSteerValues use the new values.
    /// </summary>
    public void updateSteeringWheelSettings()
    {
        float newSteeringRange = SavesManager.GetFloat("steering_range", 25000f);
        float newSteeringResistance = SavesManager.GetFloat("steering_resistance", 50f);
        currentSteeringRange = (int)newSteeringRange;
        currentSteeringResistance = (int)newSteeringResistance;
    }


    

    /// <summary>
    /// Init the connection with the wheel device and check if it has or not the ForceFeedback component
    /// </summary>
    void initForceFeedbackWheel()
    {
        updateSteeringWheelSettings();
        // This runs only once per process. The shared GameUtils flags stop later instances from
        // reinitialising GIC, but the saved steering settings are still reloaded, and a later
        // instance (the next scene's) takes over from the destroyed one of the scene before.
        if (GameUtils.wheelInitialized)
        {
            CarInputController.steeringWheelController = this;
            Controllers = GIC.controllers;
        }
        // If GIC is already up without a chosen wheel, or an earlier attempt marked the wheel
        // unavailable, init is not retried and Controllers is left as it was.
        if (GIC.initalized || GameUtils.wheelInitialized || GameUtils.wheelIsNotAvailable) { return; }

        if (string.IsNullOrEmpty(projectName))
        {
            projectName = Application.productName;
            print("current product name " + projectName);
        }

        if (string.IsNullOrEmpty(logFile))
        {
            logFile = "GIC_Drift_King.log";

        }
        // On success the controller list comes from GIC. On failure the wheel is marked
        // unavailable and no bindings are loaded.
        if (GIC.Init(projectName, logFile))
        {
            Debug.Log("gInputControllers initalized!");
            Debug.Log(string.Format("num controllers: {0}", GIC.numControllers));
            Controllers = GIC.controllers;

            // wheelInitialized is always false here, because of the return above. So with no
            // controllers the else branch runs and marks the wheel unavailable, which makes later
            // instances stop at that return.
            if (Controllers.Count == 0)
            {
                if (GameUtils.wheelInitialized)
                {
                    GameUtils.wheelIsNotAvailable = false;
                }
                else
                {
                    GameUtils.wheelIsNotAvailable = true;
                }

                return;
            }

            // First pass: the first controller that reports force feedback is chosen, and the loop
            // stops.
            for (int i = 0; i < Controllers.Count; i++)
            {
                GIC_Controller c = Controllers[i];
                if (c.Info.HasForceFeedback)
                {
                    CarInputController.steeringWheelController = this;

                    initButtonMappings();
                    GameUtils.wheelInitialized = true;
                    GameUtils.currentForceFeedbackControllerIndex = i;
                    GameUtils.steeringWheelName = c.Info.Name;

                    break;
                }
            }

            // Second pass, run only when no force-feedback device was chosen. A controller is
            // accepted when its lowercased name contains both the lowercased brand and the
            // lowercased model of an entry in the known wheel list.
            if (GameUtils.wheelInitialized == false)
            {

                for (int i = 0; i < Controllers.Count; i++)
                {
                    GIC_Controller c = Controllers[i];
                    if (c.Info.HasForceFeedback == false)
                    {
                        string controllerName = c.Info.Name.ToLower();
                        for (int i2 = 0; i2 < GameUtils.StringConstants.wheelModels.Count; i2++)
                        {
                            GameUtils.WheelDeviceModel wheelModel = GameUtils.StringConstants.wheelModels[i2];
                            string brand_name = wheelModel.WheelBrand.ToLower();
                            string device_name = wheelModel.WheelModel.ToLower();
                            if (controllerName.Contains(brand_name) && controllerName.Contains(device_name))
                            {
                                CarInputController.steeringWheelController = this;

                                initButtonMappings();
                                GameUtils.wheelInitialized = true;
                                GameUtils.currentForceFeedbackControllerIndex = i;
                                GameUtils.steeringWheelName = c.Info.Name;

                                // This break leaves only the model loop, so later controllers are
                                // still checked. If several match, the last one's index and name
                                // are kept, and initButtonMappings runs once per match.
                                break;
                            }
                        }
                    }
                }
            }

            // Availability follows whether either pass chose a device.
            if (GameUtils.wheelInitialized)
            {
                GameUtils.wheelIsNotAvailable = false;
            }
            else
            {
                GameUtils.wheelIsNotAvailable = true;
            }
        }
        else
        {
            Debug.LogError("error during the init of gInputControllers");
            GameUtils.wheelIsNotAvailable = true;
        }
    }

    /// <summary>
    /// Applies the current counter-steer force to the force feedback wheel.
    /// </summary>

    private void updateForceFeedback()
    {
        // Force is sent only while the wheel is the active input source (see enableWheelInput).
        if (CarInputController.wheelIsEnabled == false)
        {
            return;
        }

        // Controllers accepted by name alone report no force feedback, so they get no force.
        if ((GameUtils.currentForceFeedbackControllerIndex != -1) && Controllers != null && Controllers.Count > 0 && Controllers[GameUtils.currentForceFeedbackControllerIndex].Info.HasForceFeedback)
        {
            // t is deltaTime * 10, about 0.167 at 60 fps. Going from 0 toward 750, the first frame
            // sends (int)125. Lerp clamps t at 1 on very slow frames.
            currentCounterSteerValue = (int)(Mathf.Lerp(currentCounterSteerValue, rawCounterSteerValue, Time.deltaTime * 10f));
            // The sign is flipped so the wheel pushes against the counter-steer; the resistance
            // setting (default 50) is already in rawCounterSteerValue (updateCounterSteerValues).
            GIC.UpdateForceFeedback(GameUtils.currentForceFeedbackControllerIndex, -currentCounterSteerValue);
        }
    }


    //assign mappings indices saved in the saves manager
    public void initButtonMappings()
    {

        // Each call appends to the singleton list without clearing it. getbuttonIndexFromKey
        // returns the first entry with a given key, so entries appended by later calls are not the
        // ones it reads.
        SteeringWheelButtonMappingIndices.getInstance().SteeringAxisIndex = SavesManager.GetInt("steering_key", steeringAxisIndex_Default);
        SteeringWheelButtonMappingIndices.getInstance().ThrottleAxisIndex = SavesManager.GetInt("throttle_key_index", throttleAxisIndex_Default);
        SteeringWheelButtonMappingIndices.getInstance().BrakeAxisIndex = SavesManager.GetInt("brake_key_index", brakeAxisIndex_Default);
        handbrakeButtonIndex = SavesManager.GetInt("handbrake_key_index", handbrakeButtonIndex_Default);
        gearDownButtonIndex = SavesManager.GetInt("gear_down_key_index", gearDownButtonIndex_Default);
        gearUpButtonIndex = SavesManager.GetInt("gear_up_key_index", gearUpButtonIndex_Default);
        changeCameraButtonIndex = SavesManager.GetInt("change_camera_key_index", changeCameraButtonIndex_Default);
        lookBackCameraButtonIndex = SavesManager.GetInt("look_back_camera_key_index", lookBackButtonIndex_Default);
        gear_1_ButtonIndex = SavesManager.GetInt("gear_1_key_index", gear_1_ButtonIndex_Default);
        gear_2_ButtonIndex = SavesManager.GetInt("gear_2_key_index", gear_2_ButtonIndex_Default);
        gear_3_ButtonIndex = SavesManager.GetInt("gear_3_key_index", gear_3_ButtonIndex_Default);
        gear_4_ButtonIndex = SavesManager.GetInt("gear_4_key_index", gear_4_ButtonIndex_Default);
        gear_5_ButtonIndex = SavesManager.GetInt("gear_5_key_index", gear_5_ButtonIndex_Default);
        gear_6_ButtonIndex = SavesManager.GetInt("gear_6_key_index", gear_6_ButtonIndex_Default);
        gear_R_ButtonIndex = SavesManager.GetInt("gear_r_key_index", gear_R_ButtonIndex_Default);
        // When the list starts empty, the positions are: 0 handbrake, 1 gear down, 2 gear up, 3 to
        // 8 gears 1 to 6, 9 reverse, 10 camera, 11 look back. prepareButtonForAssignLoop and
        // saveButtonIndexForMappingName take these positions.
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("handbrake_key_index", handbrakeButtonIndex));
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("gear_down_key_index", gearDownButtonIndex));
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("gear_up_key_index", gearUpButtonIndex));
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("gear_1_key_index", gear_1_ButtonIndex));
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("gear_2_key_index", gear_2_ButtonIndex));
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("gear_3_key_index", gear_3_ButtonIndex));
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("gear_4_key_index", gear_4_ButtonIndex));
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("gear_5_key_index", gear_5_ButtonIndex));
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("gear_6_key_index", gear_6_ButtonIndex));
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("gear_r_key_index", gear_R_ButtonIndex));
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("change_camera_key_index", changeCameraButtonIndex));
        SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Add(new SteeringWheelKeyMappingElement("look_back_camera_key_index", lookBackCameraButtonIndex));
    }

    /// <summary>
    /// Returns the wheel button bound to a save key, taken from the first list entry with that
    /// name. With no match it returns 0, which is also the choose button.
    /// </summary>
    int getbuttonIndexFromKey(string saveBindingKey)
    {
        int buttonIndex = 0;
        foreach (SteeringWheelKeyMappingElement steeringWheelKeyMappingElement in SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList)
        {
            if (steeringWheelKeyMappingElement.ButtonName.Equals(saveBindingKey))
            {
                buttonIndex = steeringWheelKeyMappingElement.ButtonIndex;
                break;
            }
        }
        return buttonIndex;
    }

    /// <summary>
    /// oldButtonIndex is used as a position in the shared list, not as a wheel button, and the
    /// entry at that position gets newButtonIndex. An out-of-range position changes no entry, but
    /// newButtonIndex is still saved under mappingName.
    /// </summary>
    public void saveButtonIndexForMappingName(string mappingName, int oldButtonIndex, int newButtonIndex)
    {
        for (int ii = 0; ii < SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList.Count; ii++)
        {
            if (ii == oldButtonIndex)
            {
                SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList[ii].ButtonIndex = newButtonIndex;
                break;
            }
        }

        SavesManager.SetInt(mappingName, newButtonIndex);
    }

    public void resetWheel()
    {
    }

    private void OnApplicationQuit()
    {
        // Shuts GIC down when the application quits.
        GIC.Destroy();
    }

    /// <summary>
    /// awaits user input on a wheel axis 
    /// </summary>
    void newAxisMappingLoop()
    {
        // Reads the controller at GameUtils.currentForceFeedbackControllerIndex, so a wheel must
        // have been chosen.
        if (awaitingNewAxisMapping && GIC.initalized)
        {
            float maxAxisTwoSideRangeValue = 32767;
            for (int i = 0; i < GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].axis.Length; i++)
            {
                // Raw axis values run from -32768 to 32767. Past ±30000 the axis is read as a
                // pedal resting near full scale: 1 - |v|/32767. Otherwise it is read as centred:
                // v/32767. For example, a pedal at rest at 32767 or -32768 reads 0, and pressed to
                // 20000 it reads about 0.61.
                float range = Mathf.Abs(GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].axis[i]) > 30000 ? 1 - (Mathf.Abs(GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].axis[i]) / maxAxisTwoSideRangeValue) : (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].axis[i] / maxAxisTwoSideRangeValue);
                // Pedal-like axes are kept to 0..1 and centred axes to -1..1.
                range = Mathf.Abs(GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].axis[i]) > 30000 ? Mathf.Clamp(range, 0f, 1f) : Mathf.Clamp(range, -1f, 1f);

                // The lowest-indexed axis past 10% is bound. A centred axis resting between 3277
                // and 30000 away from 0 is taken at once. Example: steering turned to 5000 reads
                // about 0.15 and is bound.
                if (Mathf.Abs(range) > 0.1f)
                {
                    print("current axis index = " + i);
                    awaitingNewAxisMapping = false;
                    // The choice is saved under the same keys initButtonMappings reads, so it
                    // survives a restart.
                    if (currentAxisToAssign == 0)
                    {
                        SteeringWheelButtonMappingIndices.getInstance().SteeringAxisIndex = i;
                        SavesManager.SetInt("steering_key", i);
                    }
                    else if (currentAxisToAssign == 1)
                    {
                        SteeringWheelButtonMappingIndices.getInstance().ThrottleAxisIndex = i;
                        SavesManager.SetInt("throttle_key_index", i);
                    }
                    else if (currentAxisToAssign == 2)
                    {
                        SteeringWheelButtonMappingIndices.getInstance().BrakeAxisIndex = i;
                        SavesManager.SetInt("brake_key_index", i);
                    }
                    newButtonAssigned.Invoke(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// awaits user input on a wheel button
    /// </summary>
    void newButtonMappingLoop()
    {
        if (awaitingNewButtonMapping && GIC.initalized)
        {
            // The lowest pressed button index wins. It is saved under the element's ButtonName,
            // which is its save key, and written into the shared list entry, so wheelInput uses it
            // at once.
            for (int i = 0; i < GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons.Length; i++)
            {
                if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[i] == 1 && currentElementToAssign != null)
                {
                    SavesManager.SetInt(currentElementToAssign.ButtonName, i);
                    currentElementToAssign.ButtonIndex = i;
                    newButtonAssigned.Invoke(i);
                    awaitingNewButtonMapping = false;
                    return;
                }
            }

            for (int i = 0; i < Controllers.Count; i++)
            {
                // Example: a slider at 16384 gives calculatePedalRange 0.5, and 1 - 0.5 = 0.5 is
                // over 0.3, so the bind is taken. The slider must be just above 9830.
                float maxPedalRangeValue = 32767;
                // When the wheel has no pressed button and the handbrake is being mapped, moving the
                // slider on any other controller past 30% counts as a handbrake bind. The handbrake
                // index is then reloaded from saves instead of taking a new button index.
                if (i != GameUtils.currentForceFeedbackControllerIndex && currentElementToAssign.ButtonName == "handbrake_key_index" && (1 - calculatePedalRange(GIC.controllers[i].slider[0], maxPedalRangeValue)) > 0.3f)
                {
                    handbrakeButtonIndex = SavesManager.GetInt("handbrake_key_index", handbrakeButtonIndex_Default);
                    currentElementToAssign.ButtonIndex = handbrakeButtonIndex;
                    newButtonAssigned.Invoke(handbrakeButtonIndex);
                    awaitingNewButtonMapping = false;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// buttonIndex is a position in the shared mapping list (see initButtonMappings), not a wheel
    /// button.
    /// </summary>
    public void prepareButtonForAssignLoop(int buttonIndex)
    {
        currentElementToAssign = SteeringWheelButtonMappingIndices.getInstance().ButtonMappingIndexList[buttonIndex];
    }

    /// <summary>
    /// Maps a raw value v to 1 - v/max, clamped to 0..1. With max 32767, 32767 gives 0, 16384 gives
    /// about 0.5, and 0 or any negative value gives 1.
    /// </summary>
    float calculatePedalRange(int pedal, float maxPedalRangeValue)
    {
        return Mathf.Clamp(1 - (pedal / maxPedalRangeValue), 0f, 1f);
    }

    /// <summary>
    /// Makes the wheel the active input source and turns keyboard and gamepad off. Called on
    /// steering or POV movement.
    /// </summary>
    void enableWheelInput()
    {
        if (CarInputController.wheelIsEnabled == false)
        {
            CarInputController.keyboardIsEnabled = false;
            CarInputController.gamePadIsEnabled = false;
            CarInputController.wheelIsEnabled = true;
        }
    }


    /// <summary>
    /// this is the main loop that handles the user input 
    /// </summary>
    void wheelInput()
    {
        // Input stays at its last values while a remap is pending or no wheel is chosen.
        if (GameUtils.currentForceFeedbackControllerIndex >= 0 && awaitingNewButtonMapping == false && awaitingNewAxisMapping == false)
        {
            float maxPedalRangeValue = 32767;
            float maxBrakeRangeValue = 32767;

            for (int i = 0; i < GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].axis.Length; i++)
            {
                float range = currentSteeringRange;

                // A raw reading of exactly 0 gives gasInput 0, not the 1 that calculatePedalRange
                // would return. The brake below follows the same rule.
                if (Mathf.Abs(GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].axis[SteeringWheelButtonMappingIndices.getInstance().ThrottleAxisIndex]) > 0)
                {
                    gasInput = calculatePedalRange(GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].axis[SteeringWheelButtonMappingIndices.getInstance().ThrottleAxisIndex], maxPedalRangeValue);
                }
                else
                {
                    gasInput = 0;
                }

                if (Mathf.Abs(GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].axis[SteeringWheelButtonMappingIndices.getInstance().BrakeAxisIndex]) > 0)
                {
                    brakeInput = calculatePedalRange(GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].axis[SteeringWheelButtonMappingIndices.getInstance().BrakeAxisIndex], maxBrakeRangeValue);
                }
                else
                {
                    brakeInput = 0;
                }

                // Example with range 25000: raw 12500 gives 0.5, and raw -30000 is clamped to
                // -25000 and gives -1.
                float rawSteeringInput = Mathf.Clamp(GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].axis[SteeringWheelButtonMappingIndices.getInstance().SteeringAxisIndex], -range, range);
                steeringInput = rawSteeringInput / range;
                // A move of more than 0.1 between reads switches input to the wheel.
                if (Mathf.Abs(steeringInput - oldSteeringInput) > 0.1f)
                {
                    enableWheelInput();
                }
                oldSteeringInput = steeringInput;
            }

            // The last non-wheel controller's slider sets the handbrake. A released external
            // handbrake, or none, reads 0 here, which makes the wheel button below take over.
            handBrakeInput = 0;
            for (int i = 0; i < Controllers.Count; i++)
            {
                if (i != GameUtils.currentForceFeedbackControllerIndex)
                {
                    // 1 - calculatePedalRange(s) equals s/32767 clamped to 0..1, so 0 gives 0 and
                    // 16384 gives about 0.5.
                    handBrakeInput = 1 - calculatePedalRange(GIC.controllers[i].slider[0], maxPedalRangeValue);
                }
            }

            if (handBrakeInput == 0)
            {
                // Fallback: the raw 0 or 1 of the wheel button stored under handbrake_key_index.
                handBrakeInput = GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[getbuttonIndexFromKey("handbrake_key_index")];
            }
            print("handbrake input = " + handBrakeInput);


            // Entry 2 gives +1 and entry 6 gives -1, and entry 2 wins if both read 1. Entries 0
            // and 4 do the same for vertical. The pov array needs at least seven entries.
            for (int i = 0; i < GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].pov.Length; i++)
            {

                if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].pov[2] == 1 || GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].pov[6] == 1)
                {
                    horizontalInput = GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].pov[2] == 1 ? 1 : -1;
                    enableWheelInput();
                }
                else if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].pov[2] == 0 && GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].pov[6] == 0)
                {
                    horizontalInput = 0;
                }


                if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].pov[0] == 1 || GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].pov[4] == 1)
                {
                    verticalInput = GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].pov[0] == 1 ? 1 : -1;
                    enableWheelInput();
                }
                else if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].pov[0] == 0 && GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].pov[4] == 0)
                {
                    verticalInput = 0;
                }
            }

            // Buttons are scanned from 0 upward, and each reported press returns at once. So at
            // most one event is reported per frame, and the buttons after it wait for a later
            // frame.
            for (int i = 0; i < GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons.Length; i++)
            {
                int buttonValue = GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[i];

                // Held states are refreshed only for buttons the scan reaches before a return.
                if (i == chooseButtonIndex)
                {
                    chooseButtonIsPressing = buttonValue == 1;
                }

                if (i == getbuttonIndexFromKey("look_back_camera_key_index"))
                {
                    lookBackIsPressed = buttonValue == 1;
                }

                if (buttonValue == 1)
                {
                    // Choose is button 0, so while it is held every pass returns here and no other
                    // button is read.
                    if (i == chooseButtonIndex)
                    {
                        if (chooseButtonWasPressed == false && currentButtonId != ButtonIds.kButtonChoose)
                        {
                            chooseButtonWasPressed = true;
                            currentButtonId = ButtonIds.kButtonChoose;
                            return;
                        }
                        else
                        {
                            chooseButtonWasPressed = false;
                            return;
                        }
                    }

                    // Back fires once a press; held (it is also the default handbrake), it lets the
                    // buttons after it be read.
                    if (i == 2)
                    {
                        if (backButtonWasPressed == false && currentButtonId != ButtonIds.kButtonBack && !backButtonIsHolding)
                        {
                            backButtonWasPressed = true;
                            backButtonIsHolding = true;
                            currentButtonId = ButtonIds.kButtonBack;
                            return;
                        }
                        else
                        {
                            backButtonWasPressed = false;
                        }
                    }

                    // Same edge pattern: the first pass reports the press, then each held pass
                    // sets the flag false and returns, until a release resets currentButtonId.
                    if (i == getbuttonIndexFromKey("change_camera_key_index"))
                    {
                        if (cameraChangeWasPressed == false && currentButtonId != ButtonIds.kButtonCameraChange)
                        {
                            cameraChangeWasPressed = true;
                            currentButtonId = ButtonIds.kButtonCameraChange;
                            return;
                        }

                        else
                        {
                            cameraChangeWasPressed = false;
                            return;
                        }
                    }

                    if (i == getbuttonIndexFromKey("gear_down_key_index"))
                    {
                        // This gates on gearUpWasPressed, so gear down is ignored while a gear-up
                        // event is pending. The gear-up check below mirrors it.
                        if (gearUpWasPressed == false && currentButtonId != ButtonIds.kButtonGearDown)
                        {
                            gearDownWasPressed = true;
                            currentButtonId = ButtonIds.kButtonGearDown;
                            return;
                        }
                        else
                        {
                            gearDownWasPressed = false;
                            return;
                        }
                    }

                    if (i == getbuttonIndexFromKey("gear_up_key_index"))
                    {
                        if (gearDownWasPressed == false && currentButtonId != ButtonIds.kButtonGearUp)
                        {
                            GearUpWasPressed = true;
                            currentButtonId = ButtonIds.kButtonGearUp;
                            return;
                        }
                        else
                        {
                            GearUpWasPressed = false;
                            return;
                        }
                    }

                    if (i == getbuttonIndexFromKey("gear_1_key_index") ||
                        i == getbuttonIndexFromKey("gear_2_key_index") ||
                        i == getbuttonIndexFromKey("gear_3_key_index") ||
                        i == getbuttonIndexFromKey("gear_4_key_index") ||
                        i == getbuttonIndexFromKey("gear_5_key_index") ||
                        i == getbuttonIndexFromKey("gear_6_key_index") ||
                        i == getbuttonIndexFromKey("gear_r_key_index"))
                    {
                        // All shifter buttons share kButtonManualGear, so a new gear is reported
                        // only after a pass in which every shifter button read 0.
                        if (manualGearSwitched == false && currentButtonId != ButtonIds.kButtonManualGear)
                        {
                            manualGearSwitched = true;
                            currentButtonId = ButtonIds.kButtonManualGear;

                            // Example with default bindings: button 13 gives gear 2 and button 18
                            // gives -1.
                            currentGear = getCurrentGear(i);
                            return;
                        }
                        else
                        {
                            manualGearSwitched = false;
                            return;
                        }
                    }

                    // Pause is read from fixed button 24, not from a binding. The release check
                    // below also reads entry 24, so the buttons array needs at least 25 entries.
                    if (i == 24)
                    {
                        if (pauseGameWasPressed == false && currentButtonId != ButtonIds.kButtonPause)
                        {
                            pauseGameWasPressed = true;
                            currentButtonId = ButtonIds.kButtonPause;
                            return;
                        }
                        else
                        {
                            pauseGameWasPressed = false;
                            return;
                        }
                    }
                }
                // These release checks run after every button in the scan. Each clears its flag
                // and currentButtonId only when its button reads 0 and was the last one reported.
                if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[chooseButtonIndex] == 0 && currentButtonId == ButtonIds.kButtonChoose)
                {
                    currentButtonId = ButtonIds.kNoButtonId;
                    chooseButtonWasPressed = false;
                }
                if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[2] == 0 && currentButtonId == ButtonIds.kButtonBack)
                {
                    currentButtonId = ButtonIds.kNoButtonId;
                    backButtonWasPressed = false;
                }
                if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[2] == 0)
                {
                    backButtonIsHolding = false;
                }
                if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[getbuttonIndexFromKey("change_camera_key_index")] == 0 && currentButtonId == ButtonIds.kButtonCameraChange)
                {
                    currentButtonId = ButtonIds.kNoButtonId;
                    cameraChangeWasPressed = false;
                }
                if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[getbuttonIndexFromKey("gear_down_key_index")] == 0 && currentButtonId == ButtonIds.kButtonGearDown)
                {
                    currentButtonId = ButtonIds.kNoButtonId;
                    gearDownWasPressed = false;
                }
                if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[getbuttonIndexFromKey("gear_up_key_index")] == 0 && currentButtonId == ButtonIds.kButtonGearUp)
                {
                    currentButtonId = ButtonIds.kNoButtonId;
                    gearUpWasPressed = false;
                }
                if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[24] == 0 && currentButtonId == ButtonIds.kButtonPause)
                {
                    currentButtonId = ButtonIds.kNoButtonId;
                    pauseGameWasPressed = false;
                }
                if (GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[getbuttonIndexFromKey("gear_1_key_index")] == 0 &&
                    GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[getbuttonIndexFromKey("gear_2_key_index")] == 0 &&
                    GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[getbuttonIndexFromKey("gear_3_key_index")] == 0 &&
                    GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[getbuttonIndexFromKey("gear_4_key_index")] == 0 &&
                    GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[getbuttonIndexFromKey("gear_5_key_index")] == 0 &&
                    GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[getbuttonIndexFromKey("gear_6_key_index")] == 0 &&
                    GIC.controllers[GameUtils.currentForceFeedbackControllerIndex].buttons[getbuttonIndexFromKey("gear_r_key_index")] == 0 &&
                    currentButtonId == ButtonIds.kButtonManualGear)
                {
                    currentButtonId = ButtonIds.kNoButtonId;
                    manualGearSwitched = false;
                }
            }
        }
    }

    /// <summary>
    /// manually maps the activeGear value
    /// </summary>
    /// <param name="buttonIndex"></param>
    /// <returns></returns>
    int getCurrentGear(int buttonIndex)
    {
        // Starts at 1, so gear 1 and unmatched buttons both give 1. The checks run in order with
        // no else, so if two keys share a button the later one wins: gear 2 and reverse on one
        // button gives -1.
        int gear = 1;
        if (buttonIndex == getbuttonIndexFromKey("gear_2_key_index"))
        {
            gear = 2;
        }
        if (buttonIndex == getbuttonIndexFromKey("gear_3_key_index"))
        {
            gear = 3;
        }
        if (buttonIndex == getbuttonIndexFromKey("gear_4_key_index"))
        {
            gear = 4;
        }
        if (buttonIndex == getbuttonIndexFromKey("gear_5_key_index"))
        {
            gear = 5;
        }
        if (buttonIndex == getbuttonIndexFromKey("gear_6_key_index"))
        {
            gear = 6;
        }
        if (buttonIndex == getbuttonIndexFromKey("gear_r_key_index"))
        {
            gear = -1;
        }
        return gear;
    }


    /// <summary>
    /// Sets the force target as (int)(counterSteerValue * (int)maxSteerAngle) * resistance.
    /// Example: 0.5 and 30.9 with resistance 50 make the angle 30, then 0.5 * 30 = 15, and 15 * 50
    /// = 750. updateForceFeedback eases toward this value and sends its negative.
    /// </summary>
    public void updateCounterSteerValues(float counterSteerValue, float maxSteerAngle)
    {
        this.maxSteerAngle = (int)maxSteerAngle;
        rawCounterSteerValue = (int)(counterSteerValue * this.maxSteerAngle) * currentSteeringResistance;
        print("raw steer value = " + rawCounterSteerValue);
    }


    // Update is called once per frame
    void Update()
    {
        // The remap loops run before updateGIC. While a remap flag is set, wheelInput skips its
        // work. A capture clears the flag, and wheelInput then reads input in the same frame.
        newButtonMappingLoop();
        newAxisMappingLoop();
        updateGIC();
    }

    private void updateGIC()
    {
        if (GIC.initalized)
        {
            // GIC.Update runs once the count reaches updateEach, so with 10 the devices are polled
            // once every 11 frames. wheelInput and updateForceFeedback still run every frame.
            if (gIcUpdateCount >= updateEach)
            {
                GIC.Update();
                gIcUpdateCount = 0;
            }
            else
            {
                gIcUpdateCount += 1;
            }
            wheelInput();
            updateForceFeedback();
        }
        else
        {
            // With GIC down the shared flag is cleared, so an instance started later skips the
            // early branch of initForceFeedbackWheel. It may then initialise GIC again, unless the
            // wheel was marked unavailable.
            GameUtils.wheelInitialized = false;
        }
    }
}
