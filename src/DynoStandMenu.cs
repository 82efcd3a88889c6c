/*
 * A tuning menu for the car on a stand: ten sliders drive camber, suspension offset and distance,
 * tyre stiffness, counter-steering and maximum steer angle of that car live, and the values are
 * stored per car name. Update fetches the car lazily, then runs navigation, stick-driven slider
 * changes, apply, reset and a test drive. Sliders hold scaled physics values (offsets and
 * distances ×100, stiffness and counter-steering ×10, camber and steer angle as they are), so
 * initDyno, saveCarState, resetDynoToDefault and the setters must all use the same factors. Tweaks
 * are only stored when saveCarState runs.
 */
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class DynoStandMenu : MenuBase
{
    [SerializeField] CarStandProperty carStand;
    /// <summary>
    /// Stays null until the stand supplies a car; every setter dereferences it, so they must not
    /// run before initCurrentCar.
    /// </summary>
    RCC_CarControllerV3 currentCar;
    CarManager currentCarManager;
    CarDynoManager currentCarDynoManager;
    WheelCollidersmanager wheelCollidersManager;
    [SerializeField] GameObject applyButton;

    [SerializeField]
    private GameObject resetButton;

    [SerializeField]
    private float sliderValueChangeSpeed;

    public LevelData trainingLevelData;
    /// <summary>
    /// Physics-unit values captured at the end of initDyno; resetDynoToDefault rescales them to
    /// slider units.
    /// </summary>
    float defaultFrontCamber, defaultRareCamber;
    float defaultFronSuspensionOffset, defaultRareSuspensionOffset;
    float defaultFrontSuspensionDistance, defaultRareSuspensionDistance;
    float defaultForwardStiffness, defaultSidewaysStiffness;
    float defaultCounterSteeringFactor;
    float defaultMaxSteerAngle;



    public override void Start()
    {
        base.Start();
        activateItem(0);
        //values unavailable, cause currentCar is empty.
        //needs to be initialized with initDyno method.
    }

    /// <summary>
    /// initCurrentCar runs first so the car and its managers exist before any input handler applies
    /// slider values to it.
    /// </summary>
    void Update()
    {
        if (!menuActivated)
            return;

        // Cheap after the first success, since it only does work while currentCar is null.
        initCurrentCar();
        VerticalInput();
        HorizontalInput();
        ChooseInput();
        BackInput();
        TestRace();

        resetValuesToDefault();
    }

    void resetValuesToDefault()
    {
        // The reset runs 0.1 s later through Invoke by method name, so renaming resetDynoToDefault
        // would silently stop it.
        if (CarInputController.cameraChangeWasPressed())
        {
            Invoke("resetDynoToDefault", 0.1f);
        }
    }

    /// <summary>
    /// A negative argument means going back: saved values are reloaded after 0.1 s, dropping
    /// unsaved tweaks, and the base class handles the navigation. Otherwise the choice acts as
    /// apply, saving only when the apply button is visible, that is after a stick change since the
    /// last save.
    /// </summary>
    protected override void ChooseMenuItem(int back = 0)
    {
        PlayMenuSelectionClick();
        //going back
        if (back < 0) //back from settings
        {
            // Also invoked by name, so initDyno must keep this name.
            Invoke("initDyno", 0.1f);
            base.ChooseMenuItem(-1);
            return;
        }

        if (applyButton.activeSelf)
        {
            saveCarState();
        }
        applyButton.SetActive(false);
    }


    /// <summary>
    /// Writes each slider back in physics units under the car name plus a suffix, dividing by the
    /// factor initDyno multiplied by: a front offset slider at 35 is stored as 0.35. The keys,
    /// including the capital R on rear ones, must match those initDyno reads.
    /// </summary>
    void saveCarState()
    {
        SavesManager.SetFloat(currentCarManager.carName + "_front_camber", menuItemsArray[0].GetComponent<Slider>().value);
        SavesManager.SetFloat(currentCarManager.carName + "_Rear_camber", menuItemsArray[1].GetComponent<Slider>().value);
        // Initial offset and stiffness values pass through Mathf.Abs in initDyno, so a negative
        // stored value loads back as its positive magnitude.
        SavesManager.SetFloat(currentCarManager.carName + "_front_suspension_offset", menuItemsArray[2].GetComponent<Slider>().value / 100f);
        SavesManager.SetFloat(currentCarManager.carName + "_Rear_suspension_offset", menuItemsArray[3].GetComponent<Slider>().value / 100f);
        SavesManager.SetFloat(currentCarManager.carName + "_front_suspension_distance", menuItemsArray[4].GetComponent<Slider>().value / 100f);
        SavesManager.SetFloat(currentCarManager.carName + "_Rear_suspension_distance", menuItemsArray[5].GetComponent<Slider>().value / 100f);
        SavesManager.SetFloat(currentCarManager.carName + "_forward_stiffness", menuItemsArray[6].GetComponent<Slider>().value / 10f);
        SavesManager.SetFloat(currentCarManager.carName + "_sideways_stiffness", menuItemsArray[7].GetComponent<Slider>().value / 10f);
        SavesManager.SetFloat(currentCarManager.carName + "_counter_steering", menuItemsArray[8].GetComponent<Slider>().value / 10f);
        SavesManager.SetFloat(currentCarManager.carName + "_max_steering_angle", menuItemsArray[9].GetComponent<Slider>().value);
        applyButton.SetActive(false);
    }

    /// <summary>
    /// Defaults are the values captured in initDyno, rescaled the same way as the saved ones.
    /// Camber is written unnegated, as initDyno loads it.
    /// </summary>
    void resetDynoToDefault()
    {
        menuItemsArray[0].GetComponent<Slider>().value = defaultFrontCamber;
        menuItemsArray[1].GetComponent<Slider>().value = defaultRareCamber;
        menuItemsArray[2].GetComponent<Slider>().value = defaultFronSuspensionOffset * 100;
        menuItemsArray[3].GetComponent<Slider>().value = defaultRareSuspensionOffset * 100;
        menuItemsArray[4].GetComponent<Slider>().value = defaultFrontSuspensionDistance * 100;
        menuItemsArray[5].GetComponent<Slider>().value = defaultRareSuspensionDistance * 100;
        menuItemsArray[6].GetComponent<Slider>().value = defaultForwardStiffness * 10;
        menuItemsArray[7].GetComponent<Slider>().value = defaultSidewaysStiffness * 10;
        menuItemsArray[8].GetComponent<Slider>().value = defaultCounterSteeringFactor * 10;
        menuItemsArray[9].GetComponent<Slider>().value = defaultMaxSteerAngle;

        // Same application order as initDyno, offsets first and cambers last.
        setFrontSuspensionOffset(menuItemsArray[2].GetComponent<Slider>());
        setRearSuspensionOffset(menuItemsArray[3].GetComponent<Slider>());
        setFrontSuspensionDistance(menuItemsArray[4].GetComponent<Slider>());
        setRearSuspensionDistance(menuItemsArray[5].GetComponent<Slider>());
        setForwarDstiffness(menuItemsArray[6].GetComponent<Slider>());
        setSidewaysStiffness(menuItemsArray[7].GetComponent<Slider>());
        setCounterSteering(menuItemsArray[8].GetComponent<Slider>());
        setMaxSteeringAngle(menuItemsArray[9].GetComponent<Slider>());
        setFrontCamber(menuItemsArray[0].GetComponent<Slider>());
        setRearCamber(menuItemsArray[1].GetComponent<Slider>());

        // Saving right away makes the reset persist without pressing apply, and also hides the
        // apply button.
        saveCarState();
    }

    /// <summary>
    /// The wheel colliders manager is taken from the parent of the front-left wheel collider, so
    /// all wheel colliders are expected under one parent carrying it.
    /// </summary>
    void initCurrentCar()
    {
        if (currentCar == null)
        {
            currentCar = carStand.getCurrentCarController();
            currentCarManager = currentCar.GetComponent<CarManager>();
            currentCarDynoManager = currentCar.GetComponent<CarDynoManager>();
            // initDyno runs once per car, right after the references it depends on are set.
            wheelCollidersManager = currentCar.FrontLeftWheelCollider.transform.parent.GetComponent<WheelCollidersmanager>();
            initDyno();
        }
    }

    /// <summary>
    /// Loads the saved values onto the sliders and the car, then captures the car's physics as the
    /// defaults, so a back drops unsaved tweaks from the defaults too. If nothing is saved for a
    /// key, the car's current value is the fallback.
    /// </summary>
    public void initDyno()
    {
        if (currentCar != null)
        {
            menuItemsArray[0].GetComponent<Slider>().value = SavesManager.GetFloat(currentCarManager.carName + "_front_camber", currentCar.FrontLeftWheelCollider.camber);
            menuItemsArray[1].GetComponent<Slider>().value =  SavesManager.GetFloat(currentCarManager.carName + "_Rear_camber", currentCar.RearLeftWheelCollider.camber);
            // Mathf.Abs drops the sign of the wheel's local x, so a fallback of -0.8 shows as 80;
            // the rear offset falls back to the rear-right wheel.
            menuItemsArray[2].GetComponent<Slider>().value =  Mathf.Abs(SavesManager.GetFloat(currentCarManager.carName + "_front_suspension_offset", currentCar.FrontLeftWheelCollider.transform.localPosition.x) * 100f);
            menuItemsArray[3].GetComponent<Slider>().value =  Mathf.Abs(SavesManager.GetFloat(currentCarManager.carName + "_Rear_suspension_offset", currentCar.RearRightWheelCollider.transform.localPosition.x) * 100f);
            menuItemsArray[4].GetComponent<Slider>().value =  Mathf.Abs(SavesManager.GetFloat(currentCarManager.carName + "_front_suspension_distance" , currentCar.FrontLeftWheelCollider.wheelCollider.suspensionDistance) * 100f);
            menuItemsArray[5].GetComponent<Slider>().value =  Mathf.Abs(SavesManager.GetFloat(currentCarManager.carName + "_Rear_suspension_distance", currentCar.RearLeftWheelCollider.wheelCollider.suspensionDistance) * 100f);
            menuItemsArray[6].GetComponent<Slider>().value =  Mathf.Abs(SavesManager.GetFloat(currentCarManager.carName + "_forward_stiffness", currentCar.FrontLeftWheelCollider.CarGroundMaterial.frictions[0].forwardStiffness) * 10);
            menuItemsArray[7].GetComponent<Slider>().value =  Mathf.Abs(SavesManager.GetFloat(currentCarManager.carName + "_sideways_stiffness", currentCar.RearLeftWheelCollider.CarGroundMaterial.frictions[0].sidewaysStiffness) * 10);
            // Counter-steering and steer angle have no Mathf.Abs, so a negative value reaches the
            // slider as is.
            menuItemsArray[8].GetComponent<Slider>().value = SavesManager.GetFloat(currentCarManager.carName + "_counter_steering", currentCar.counterSteeringFactor) * 10f;
            menuItemsArray[9].GetComponent<Slider>().value = SavesManager.GetFloat(currentCarManager.carName + "_max_steering_angle", currentCar.steerAngle);

            // Pushes the loaded slider values onto the car before the defaults are captured below.
            setFrontSuspensionOffset(menuItemsArray[2].GetComponent<Slider>());
            setRearSuspensionOffset(menuItemsArray[3].GetComponent<Slider>());
            setFrontSuspensionDistance(menuItemsArray[4].GetComponent<Slider>());
            setRearSuspensionDistance(menuItemsArray[5].GetComponent<Slider>());
            setForwarDstiffness(menuItemsArray[6].GetComponent<Slider>());
            setSidewaysStiffness(menuItemsArray[7].GetComponent<Slider>());
            setCounterSteering(menuItemsArray[8].GetComponent<Slider>());
            setMaxSteeringAngle(menuItemsArray[9].GetComponent<Slider>());
            setFrontCamber(menuItemsArray[0].GetComponent<Slider>());
            setRearCamber(menuItemsArray[1].GetComponent<Slider>());

            defaultFrontCamber = currentCar.FrontLeftWheelCollider.camber;
            defaultRareCamber = currentCar.RearLeftWheelCollider.camber;
            // Offset defaults come from the dyno manager's stored values, not from the wheel
            // positions the setters just moved.
            defaultFronSuspensionOffset = currentCarDynoManager.DefaultFrontOffsetValue;
            defaultRareSuspensionOffset = currentCarDynoManager.DefaultRearOffsetValue;
            defaultFrontSuspensionDistance = currentCar.FrontLeftWheelCollider.wheelCollider.suspensionDistance;
            defaultRareSuspensionDistance = currentCar.RearLeftWheelCollider.wheelCollider.suspensionDistance;
            defaultForwardStiffness = currentCar.FrontLeftWheelCollider.CarGroundMaterial.frictions[0].forwardStiffness;
            defaultSidewaysStiffness = currentCar.RearLeftWheelCollider.CarGroundMaterial.frictions[0].sidewaysStiffness;
            defaultCounterSteeringFactor = currentCar.counterSteeringFactor;
            defaultMaxSteerAngle = currentCar.steerAngle;
        }
    }


    /// <summary>
    /// Adds deflection × deltaTime × sliderValueChangeSpeed to the focused slider: at 0.5
    /// deflection, speed 20 and 60 fps that is about 0.17 per frame, 10 per second, clamped by the
    /// slider's own range.
    /// </summary>
    protected override void HorizontalInput()
    {
        float joyStickValue = CarInputController.getLeftStickHorizontalAxis();

        if (joyStickValue != 0)
        {
            // Showing the apply button marks unsaved changes, which ChooseMenuItem uses to decide
            // whether to save.
            applyButton.SetActive(true);
            menuItemsArray[currentMenuItemNavigationIndex].GetComponent<Slider>().value += Time.deltaTime * joyStickValue * sliderValueChangeSpeed;
            // All ten values are reapplied, not just the focused one, so whichever slider moved
            // reaches the car.
            setFrontCamber(menuItemsArray[0].GetComponent<Slider>());
            setRearCamber(menuItemsArray[1].GetComponent<Slider>());
            setFrontSuspensionOffset(menuItemsArray[2].GetComponent<Slider>());
            setRearSuspensionOffset(menuItemsArray[3].GetComponent<Slider>());
            setFrontSuspensionDistance(menuItemsArray[4].GetComponent<Slider>());
            setRearSuspensionDistance(menuItemsArray[5].GetComponent<Slider>());
            setForwarDstiffness(menuItemsArray[6].GetComponent<Slider>());
            setSidewaysStiffness(menuItemsArray[7].GetComponent<Slider>());
            setCounterSteering(menuItemsArray[8].GetComponent<Slider>());
            setMaxSteeringAngle(menuItemsArray[9].GetComponent<Slider>());
        }
    }

    /// <summary>
    /// Child 0 of each item is its highlight image and child 1 its text thumbnail. The chosen item
    /// is highlighted by colour or by enabling the image, per menuItemActivationByColor, and all
    /// others get the inactive look.
    /// </summary>
    protected override void activateItem(int index)
    {
        Image imageRenderer = null;
        Image textThumb = null;
        // Guards only the chosen item's lookup; with an empty array the loop below does nothing.
        if (menuItemsArray.Length != 0)
        {
            imageRenderer = menuItemsArray[index].GetChild(0).GetComponent<Image>();
            textThumb = menuItemsArray[index].GetChild(1).GetComponent<Image>();
        }
        if (imageRenderer)
        {
            if (menuItemActivationByColor)
            {
                imageRenderer.color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, activeMenuItemColor.a);
            }
            else
            {
                imageRenderer.enabled = true;
                if (textThumb != null)
                {
                    textThumb.color = new Color(activeMenuItemColor.r, activeMenuItemColor.g, activeMenuItemColor.b, activeMenuItemColor.a);
                }
            }
            // Scaling happens only when child 0 carries an Image, for both the active and the
            // inactive items.
            menuItemsArray[index].localScale = new Vector2(activeMenuItemScale, activeMenuItemScale);
        }

        for (int i = 0; i < menuItemsArray.Length; i++)
        {
            Transform item = menuItemsArray[i];
            if (i != index)
            {
                Image inActiveImageRenderer = null;
                Image inActiveTextThumb = null;

                inActiveImageRenderer = menuItemsArray[i].GetChild(0).GetComponent<Image>();
                inActiveTextThumb = menuItemsArray[i].GetChild(1).GetComponent<Image>();

                if (inActiveImageRenderer)
                {
                    if (menuItemActivationByColor)
                    {
                        inActiveImageRenderer.color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, inactiveMenuItemColor.a);
                    }
                    else
                    {
                        inActiveImageRenderer.enabled = false;
                        if (inActiveTextThumb != null)
                        {
                            inActiveTextThumb.color = new Color(inactiveMenuItemColor.r, inactiveMenuItemColor.g, inactiveMenuItemColor.b, inactiveMenuItemColor.a);
                        }
                    }
                    item.localScale = new Vector2(inActiveMenuItemScale, inActiveMenuItemScale);
                }
            }
        }
    }

    /// <summary>
    /// The handbrake saves the current tune, sets the static GameUtils fields for the training
    /// level, choosing the demo build index when isDemo is set, and loads the TrackLoader scene
    /// asynchronously.
    /// </summary>
    void TestRace()
    {
        if (CarInputController.handBrakeIsPressed())
        {
            saveCarState();

            GameUtils.GoingToMenu = false;
            GameUtils.photonLevelLoading = false;
            GameUtils.currentLevelData = trainingLevelData;
            GameUtils.currentTrackToLoad = GameUtils.isDemo ? trainingLevelData.demoLevelBuildIndex : trainingLevelData.levelBuildIndex;
            SceneManager.LoadSceneAsync("TrackLoader");
        }
    }

    /// <summary>
    /// Camber sliders hold raw values, so the value passes straight through.
    /// </summary>
    public void setFrontCamber(Slider slider)
    {
        RCC_Customization.SetFrontCambers(currentCar, slider.value);
    }

    public void setRearCamber(Slider slider)
    {
        RCC_Customization.SetRearCambers(currentCar, slider.value);
    }

    /// <summary>
    /// Slider units are hundredths: a value of 25 becomes 0.25.
    /// </summary>
    public void setFrontSuspensionDistance(Slider slider)
    {
        RCC_Customization.SetFrontSuspensionsDistances(currentCar, slider.value / 100f);
    }

    public void setRearSuspensionDistance(Slider slider)
    {
        RCC_Customization.SetRearSuspensionsDistances(currentCar, slider.value / 100f);
    }

    /// <summary>
    /// Offsets go through the wheel colliders manager instead of RCC_Customization, using the same
    /// ÷100 scale.
    /// </summary>
    public void setFrontSuspensionOffset(Slider slider)
    {
        wheelCollidersManager.setFrontOffset(slider.value / 100f);
    }
    public void setRearSuspensionOffset(Slider slider)
    {
        wheelCollidersManager.setRearOffset(slider.value / 100f);
    }

    /// <summary>
    /// One value is written to all four wheels, only to friction entry 0 of each ground material: a
    /// slider at 15 gives 1.5.
    /// </summary>
    public void setForwarDstiffness(Slider slider)
    {
        currentCar.FrontLeftWheelCollider.CarGroundMaterial.frictions[0].forwardStiffness = currentCar.FrontRightWheelCollider.CarGroundMaterial.frictions[0].forwardStiffness =
            currentCar.RearLeftWheelCollider.CarGroundMaterial.frictions[0].forwardStiffness = currentCar.RearRightWheelCollider.CarGroundMaterial.frictions[0].forwardStiffness =
                slider.value / 10f;
    }

    public void setSidewaysStiffness(Slider slider)
    {
        currentCar.FrontLeftWheelCollider.CarGroundMaterial.frictions[0].sidewaysStiffness = currentCar.FrontRightWheelCollider.CarGroundMaterial.frictions[0].sidewaysStiffness =
            currentCar.RearLeftWheelCollider.CarGroundMaterial.frictions[0].sidewaysStiffness = currentCar.RearRightWheelCollider.CarGroundMaterial.frictions[0].sidewaysStiffness =
                slider.value / 10f;
    }
    /// <summary>
    /// ÷10 scale, matching the ×10 in initDyno.
    /// </summary>
    public void setCounterSteering(Slider slider)
    {
        currentCar.counterSteeringFactor = slider.value / 10f;
    }
    /// <summary>
    /// Steer angle uses no scaling.
    /// </summary>
    public void setMaxSteeringAngle(Slider slider)
    {
        currentCar.steerAngle = slider.value;
    }

    /// <summary>
    /// Choosing an item through a button does nothing in this menu.
    /// </summary>
    public override void chooseItem(Transform buttonObject)
    {
       
    }
    /// <summary>
    /// Going back needs no extra reset here; unsaved values are dropped by initDyno in
    /// ChooseMenuItem.
    /// </summary>
    public override void ResetOnBack()
    {
        
    }
}
