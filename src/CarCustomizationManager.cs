/*
 * Connects UI sliders to one car's RCC controller and wheel collider manager, so tuning values
 * pass between the UI, saved data and the car. initCar must run first. It stores the controller,
 * fetches the car's CarDataStorage and WheelCollidersmanager, and then initializeUI loads slider
 * values and pushes every value to the car once. After that, Update reapplies camber, suspension
 * distance and offset from the sliders each frame. Spring, damper, target and threshold values
 * reach the car only when their setters are called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CarCustomizationManager : MonoBehaviour
{
    /// <summary>
    /// Stays null until initCar runs. Update, initializeUI and most setters skip the car while it
    /// is null.
    /// </summary>
    private RCC_CarControllerV3 currentCarController = null;

    [Header("Steering")]
    public Slider frontOffset;
    public Slider rearOffset;
    public Slider frontCamber;
    public Slider rearCamber;
    public Slider frontSuspensionDistances;
    public Slider rearSuspensionDistances;
    public Slider frontSuspensionDampers;
    public Slider rearSuspensionDampers;
    public Slider frontSuspensionSprings;
    public Slider rearSuspensionSprings;


    /// <summary>
    /// Found in initCar on the parent of the front-left wheel collider. The offset setters use it
    /// without a null check.
    /// </summary>
    private WheelCollidersmanager wheelCollidersManager;

    [Header("Configuration")]
    public Slider gearShiftingThreshold;
    public Slider clutchThreshold;
    /// <summary>
    /// Supplies the default slider values and receives the spring and damper slider values written
    /// back by their setters.
    /// </summary>
    private CarDataStorage carDataStorage;

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Sets the controller before initializeUI, because initializeUI does nothing while
    /// currentCarController is null.
    /// </summary>
    public void initCar(RCC_CarControllerV3 carController)
    {
        currentCarController = carController;
        carDataStorage = currentCarController.GetComponent<CarLookManager>().CarDataObject;

        // Assumes the manager sits on the parent object shared with the front-left wheel collider.
        wheelCollidersManager = currentCarController.FrontLeftWheelCollider.transform.parent.GetComponent<WheelCollidersmanager>();

        initializeUI(); 
    }

    void Update()
    {
        // Only camber, suspension distance and offset are pushed every frame. Springs and dampers
        // are applied only when their setters are called.
        if (currentCarController != null)
        {
            SetFrontCambersBySlider(frontCamber);

            SetRearCambersBySlider(rearCamber);

            SetFrontSuspensionDistancesBySlider(frontSuspensionDistances);

            SetRearSuspensionDistancesBySlider(rearSuspensionDistances);

            SetFrontOffset(frontOffset);

            SetRearOffset(rearOffset);
        }
    }

    /// <summary>
    /// Indices 0 to 5 pair front camber, rear camber, front offset, rear offset, front distance and
    /// rear distance with both storage arrays. Each array therefore needs at least six entries.
    /// </summary>
    private void initializeUI()
    {
        if (currentCarController != null)
        {
            // Each value is the saved float under the key at that index, with the first dyno
            // parameter value at the same index as the fallback.
            frontCamber.value = SavesManager.GetFloat(carDataStorage.LastUnlockedDynoKeys[0], carDataStorage.dynoParamterDataValues[0].dynoParameterValues[0]);
            rearCamber.value = SavesManager.GetFloat(carDataStorage.LastUnlockedDynoKeys[1], carDataStorage.dynoParamterDataValues[1].dynoParameterValues[0]);
            frontOffset.value = SavesManager.GetFloat(carDataStorage.LastUnlockedDynoKeys[2], carDataStorage.dynoParamterDataValues[2].dynoParameterValues[0]);
            rearOffset.value = SavesManager.GetFloat(carDataStorage.LastUnlockedDynoKeys[3], carDataStorage.dynoParamterDataValues[3].dynoParameterValues[0]);
            frontSuspensionDistances.value = SavesManager.GetFloat(carDataStorage.LastUnlockedDynoKeys[4], carDataStorage.dynoParamterDataValues[4].dynoParameterValues[0]);
            rearSuspensionDistances.value = SavesManager.GetFloat(carDataStorage.LastUnlockedDynoKeys[5], carDataStorage.dynoParamterDataValues[5].dynoParameterValues[0]);
            // Springs and dampers load from CarDataStorage fields rather than saves. Their setters
            // write these same fields.
            frontSuspensionDampers.value = carDataStorage.frontSuspensionDampers;
            rearSuspensionDampers.value = carDataStorage.rearSuspensionDampers;
            frontSuspensionSprings.value = carDataStorage.frontSuspensionSprings;
            rearSuspensionSprings.value = carDataStorage.rearSuspensionSprings;
            // lets manually set values to scene 
            SetFrontCambersBySlider(frontCamber);
            SetRearCambersBySlider(rearCamber);
            SetFrontOffset(frontOffset);
            SetRearOffset(rearOffset);
            SetFrontSuspensionDistancesBySlider(frontSuspensionDistances);
            SetRearSuspensionDistancesBySlider(rearSuspensionDistances);
            SetFrontSuspensionsSpringDamperBySlider(frontSuspensionDampers);
            SetRearSuspensionsSpringDamperBySlider(rearSuspensionDampers);
            SetFrontSuspensionsSpringForceBySlider(frontSuspensionSprings);
            SetRearSuspensionsSpringForceBySlider(rearSuspensionSprings);
        }
    }

    public void SetFrontOffset(Slider slider, float floatValue = -1f)
    {
        // Reads the frontOffset field, not the slider argument.
        wheelCollidersManager.setFrontOffset(frontOffset.value);
        // A positive floatValue replaces the slider value only after the old value went to the
        // wheel colliders, so the new value reaches them on the next call, such as the next
        // Update. The default -1, or 0, leaves the slider unchanged.
        frontOffset.value = floatValue > 0 ? floatValue : frontOffset.value;
    }
    public void SetRearOffset(Slider slider, float floatValue = -1f)
    {
        wheelCollidersManager.setRearOffset(rearOffset.value);
        rearOffset.value = floatValue > 0 ? floatValue : rearOffset.value;
    }

    /// <summary>
    /// Works like the offset setters: it applies the current field value and then optionally
    /// overwrites the slider.
    /// </summary>
    public void SetFrontCambersBySlider(Slider slider, float floatValue = -1f)
    {
        if (currentCarController != null)
        {
            RCC_Customization.SetFrontCambers(currentCarController, frontCamber.value);
        } 
        // For example, a floatValue of 2 sets the slider now, and the car gets camber 2 at the
        // next Update.
        frontCamber.value = floatValue > 0 ? floatValue : frontCamber.value;
    }

    public void SetRearCambersBySlider(Slider slider, float floatValue = -1f)
    {
        if (currentCarController != null)
        {
            RCC_Customization.SetRearCambers(currentCarController, rearCamber.value);
        }
        rearCamber.value = floatValue > 0 ? floatValue : rearCamber.value;
    }

    /// <summary>
    /// Unlike the other setters, this one uses the slider argument and ignores floatValue. Neither
    /// Update nor initializeUI calls it.
    /// </summary>
    public void SetFrontSuspensionTargetsBySlider(Slider slider, float floatValue = -1f)
    {
        if (currentCarController != null)
        {
            RCC_Customization.SetFrontSuspensionsTargetPos(currentCarController, slider.value);
        }
    }

    public void SetRearSuspensionTargetsBySlider(Slider slider, float floatValue = -1f)
    {
        if (currentCarController != null)
        {
            RCC_Customization.SetRearSuspensionsTargetPos(currentCarController, slider.value);
        }
    }
    /// <summary>
    /// Applies the frontSuspensionDistances field and then optionally overwrites it, in the same
    /// order as the camber setters.
    /// </summary>
    public void SetFrontSuspensionDistancesBySlider(Slider slider, float floatValue = -1f)
    {
        if (currentCarController != null)
        {
            RCC_Customization.SetFrontSuspensionsDistances(currentCarController, frontSuspensionDistances.value);
        }
        frontSuspensionDistances.value = floatValue > 0 ? floatValue : frontSuspensionDistances.value;
    }

    public void SetRearSuspensionDistancesBySlider(Slider slider, float floatValue = -1f)
    {
        if (currentCarController != null)
        {
            RCC_Customization.SetRearSuspensionsDistances(currentCarController, rearSuspensionDistances.value);
        }
        rearSuspensionDistances.value = floatValue > 0 ? floatValue : rearSuspensionDistances.value;
    }

    public void SetFrontSuspensionsSpringForceBySlider(Slider slider)
    {
        // Slider 0.5 gives 50000. The car only gets 10000 to 100000, so slider values below 0.1 or
        // above 1 are clamped; the slider value itself is stored, as initializeUI reads it back.
        float springForce = slider.value * 10 * 10000;
        if (currentCarController != null)
        {
            RCC_Customization.SetFrontSuspensionsSpringForce(currentCarController, Mathf.Clamp(springForce, 10000, 100000));
        }
        carDataStorage.frontSuspensionSprings = slider.value;
    }
    public void SetRearSuspensionsSpringForceBySlider(Slider slider)
    {
        // Uses the same mapping as the front springs. For example, a slider value of 0.05 gives
        // 5000, which is clamped up to 10000.
        float springForce = slider.value * 10 * 10000;
        if (currentCarController != null)
        {
            RCC_Customization.SetRearSuspensionsSpringForce(currentCarController, Mathf.Clamp(springForce, 10000, 100000));
        }
        carDataStorage.rearSuspensionSprings = slider.value;
    }
    public void SetFrontSuspensionsSpringDamperBySlider(Slider slider)
    {
        // Slider 0.5 gives 5000. The car gets it clamped to 1000–10000; the slider value itself is
        // stored, as initializeUI reads it back.
        float springDamper = slider.value * 10 * 1000;
        if (currentCarController != null)
        {
            RCC_Customization.SetFrontSuspensionsSpringDamper(currentCarController, Mathf.Clamp(springDamper, 1000, 10000));
        }
        carDataStorage.frontSuspensionDampers = slider.value;
    }
    public void SetRearSuspensionsSpringDamperBySlider(Slider slider)
    {
        // Uses the same mapping as the front dampers. For example, a slider value of 1.5 gives
        // 15000, which is clamped down to 10000.
        float springDamper = slider.value * 10 * 1000;
        if (currentCarController != null)
        {
            RCC_Customization.SetRearSuspensionsSpringDamper(currentCarController, Mathf.Clamp(springDamper, 1000, 10000));
        }
        carDataStorage.rearSuspensionDampers = slider.value;
    }

    public void SetGearShiftingThresholdBySlider(Slider slider)
    {
        if (currentCarController != null)
        {
            // For example, a slider value of 0.3 is sent as 0.5, and 0.99 is sent as 0.95. The
            // value is not stored.
            RCC_Customization.SetGearShiftingThreshold(currentCarController, Mathf.Clamp(slider.value, 0.5f, 0.95f));
        }
    }

    public void SetClutchThresholdBySlider(Slider slider)
    {
        if (currentCarController != null)
        {
            // The clutch threshold is clamped to the range 0.1 to 0.9, so a slider value of 0 is
            // sent as 0.1. The value is not stored.
            RCC_Customization.SetClutchThreshold(currentCarController, Mathf.Clamp(slider.value, 0.1f, 0.9f));
        }
    }

}
