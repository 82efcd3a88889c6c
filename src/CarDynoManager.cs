/*
 * Applies a car's saved tuning to its RCC controller and wheel colliders, and keeps the detached
 * front brake models turned with the steering. Start sets up the shared input actions, then runs
 * initDyno only for the locally owned car when online, or always when offline. initDyno records
 * the controller's stock RPM, top speed and mass once per car name and scales the live values by
 * the selected engine's percentages. It then loads suspension, friction, camber and steering
 * values from SavesManager, using the current controller values as fallbacks. The Photon RPC
 * applies only the suspension offsets and distances, and updateNewEngineParametersWithIndex
 * recomputes engine values from the stored stock numbers.
 */
using Gley.Localization;
using InControl;
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Linq;
using UnityEngine;

public class CarDynoManager : MonoBehaviour
{
    private CarDataStorage carDataStorage;
    [Header("Initial Values")]
    [SerializeField] private float defaultFrontOffsetValue = 0.72f;//The front wheels tracks
    [SerializeField] private float defaultRearOffsetValue = 0.72f;//The rear wheels tracks
    [Header("Other References")]
    [SerializeField] private RCC_CarControllerV3 carController;
    /// <summary>
    /// Taken from the front-right wheel collider's parent, so both axles' offsets go through that
    /// one component.
    /// </summary>
    private WheelCollidersmanager wheelCollidersManager;//can be moved
    [SerializeField] private CarManager carManager;
    [Header("Breaks")]
    [SerializeField] private Transform[] wheelBreaks;
    /// <summary>
    /// Filled by initBreaks with each brake's former grandparent; while it is null,
    /// updateBrakesRotation does nothing.
    /// </summary>
    private Transform[] wheelBrakeOriginalParents;

    /// <summary>
    /// Set at the end of initDyno so that every later call returns at once.
    /// </summary>
    private bool initialized;
    /// <summary>
    /// Stock RPM, speed and mass as first recorded for this car name; they stay zero until initDyno
    /// runs.
    /// </summary>
    private int defaultEngineRpm;
    public int DefaultEngineRpm => defaultEngineRpm;
    private int defaultSpeed;
    public int DefaultSpeed => defaultSpeed;
    private int defaultWeight;
    public int DefaultWeight => defaultWeight;

    public float DefaultFrontOffsetValue => defaultFrontOffsetValue;
    public float DefaultRearOffsetValue => defaultRearOffsetValue;

    private float currentFrontOffsetValue;
    public float CurrentFrontOffsetValue => currentFrontOffsetValue;

    private float currentRareOffsetValue;
    public float CurrentRareOffsetValue => currentRareOffsetValue;

    private float currentFrontDistanceValue;
    public float CurrentFrontDistanceValue => currentFrontDistanceValue;

    private float currentRareDistanceValue;
    public float CurrentRareDistanceValue => currentRareDistanceValue;

    private float maxSteerAngle;


    private void Start()
    {
        carDataStorage = GetComponent<CarLookManager>().CarDataObject;
        CarInputActions.Instance().initListeners();

        // Online, only the copy owned by this client loads its tuning from local saves; copies
        // owned by others are not initialised here.
        if (PhotonNetwork.IsConnectedAndReady)
        {
            if (PhotonNetwork.InRoom && GetComponent<PhotonView>().IsMine == true)
            {
                initDyno();
            }
        }
        else
        {
            initDyno();
        }

    }

    //////// This is the general configuration
    public void initDyno(bool shouldCarPause = false)
    {
        if (initialized == true)
        {
            return;
        }
        CarLookManager carLookManager = GetComponent<CarLookManager>();
        // Picks one entry from each of the three percentage arrays below, so it must be within
        // their bounds; it is 0 when nothing is saved.
        int selectedEngineIndex = SavesManager.GetInt(carManager.carName + "_engine_index", 0);

        // The first run for a car name stores the controller's untouched values as defaults, and
        // later runs read them back, so the stock numbers survive the boost applied below.
        if (SavesManager.GetInt(carManager.carName + "_car_initialized", 0) == 0)
        {
            defaultEngineRpm = (int)carController.maxEngineRPM;
            defaultSpeed = (int)carController.maxspeed;
            defaultWeight = (int)carController.GetComponent<Rigidbody>().mass;
            SavesManager.SetInt(carManager.carName + "_max_engine_rpm", defaultEngineRpm);
            SavesManager.SetInt(carManager.carName + "_max_speed", defaultSpeed);
            SavesManager.SetInt(carManager.carName + "_default_weight", defaultWeight);
            SavesManager.SetInt(carManager.carName + "_car_initialized", 1);
        }
        else
        {
            defaultEngineRpm = SavesManager.GetInt(carManager.carName + "_max_engine_rpm", (int)carController.maxEngineRPM);
            defaultSpeed = SavesManager.GetInt(carManager.carName + "_max_speed", (int)carController.maxspeed);
            defaultWeight = SavesManager.GetInt(carManager.carName + "_default_weight", (int)carController.GetComponent<Rigidbody>().mass);
        }

        // The boost is added to the controller's current values and truncated to int. For example,
        // maxEngineRPM 7000 with a 10 percent entry gives 7000 + 700 = 7700.
        int calculatedEngineRpm = (int)carController.maxEngineRPM + (int)(carController.maxEngineRPM * carLookManager.CarDataObject.enginePowerPercentageIncreaseValues[selectedEngineIndex] / 100);
        int calculatedSpeed = (int)carController.maxspeed + (int)(carController.maxspeed * carLookManager.CarDataObject.maxSpeedPercentageIncreaseValues[selectedEngineIndex] / 100);
        int calculatedWeight = (int)carController.GetComponent<Rigidbody>().mass + (int)(carController.GetComponent<Rigidbody>().mass * carLookManager.CarDataObject.weightGainPercentageValues[selectedEngineIndex] / 100);

        carController.maxEngineRPM = calculatedEngineRpm;
        carController.maxspeed = calculatedSpeed;
        carController.GetComponent<Rigidbody>().mass = calculatedWeight;

        wheelCollidersManager = carController.FrontRightWheelCollider.transform.parent.GetComponent<WheelCollidersmanager>();

        currentFrontOffsetValue = SavesManager.GetFloat(carManager.carName + "_front_suspension_offset", defaultFrontOffsetValue);
        currentRareOffsetValue = SavesManager.GetFloat(carManager.carName + "_Rear_suspension_offset", defaultRearOffsetValue);
        wheelCollidersManager.setFrontOffset(currentFrontOffsetValue);
        wheelCollidersManager.setRearOffset(currentRareOffsetValue);

        // Each axle falls back to its right-hand wheel's current suspension distance.
        currentFrontDistanceValue = SavesManager.GetFloat(carManager.carName + "_front_suspension_distance", carController.FrontRightWheelCollider.wheelCollider.suspensionDistance);
        currentRareDistanceValue = SavesManager.GetFloat(carManager.carName + "_Rear_suspension_distance", carController.RearRightWheelCollider.wheelCollider.suspensionDistance);
        RCC_Customization.SetFrontSuspensionsDistances(carController, currentFrontDistanceValue);
        RCC_Customization.SetRearSuspensionsDistances(carController, currentRareDistanceValue);

        //this might look odd but I don't see a designed way to get these values from all 4 wheels, either this or create a getter in WheelControllerScript
        carController.FrontLeftWheelCollider.CarGroundMaterial.frictions[0].forwardStiffness =
        carController.FrontRightWheelCollider.CarGroundMaterial.frictions[0].forwardStiffness =
        carController.RearLeftWheelCollider.CarGroundMaterial.frictions[0].forwardStiffness =
        carController.RearRightWheelCollider.CarGroundMaterial.frictions[0].forwardStiffness =
        SavesManager.GetFloat(carManager.carName + "_forward_stiffness", carController.FrontLeftWheelCollider.CarGroundMaterial.frictions[0].forwardStiffness);

        // As with forward stiffness, one saved value goes into the first friction entry of all
        // four wheels, falling back to the front-left wheel's current value.
        carController.FrontLeftWheelCollider.CarGroundMaterial.frictions[0].sidewaysStiffness =
        carController.FrontRightWheelCollider.CarGroundMaterial.frictions[0].sidewaysStiffness =
        carController.RearLeftWheelCollider.CarGroundMaterial.frictions[0].sidewaysStiffness =
        carController.RearRightWheelCollider.CarGroundMaterial.frictions[0].sidewaysStiffness =
        SavesManager.GetFloat(carManager.carName + "_sideways_stiffness", carController.FrontLeftWheelCollider.CarGroundMaterial.frictions[0].sidewaysStiffness);

        RCC_Customization.SetFrontCambers(carController, SavesManager.GetFloat(carManager.carName + "_front_camber", carController.FrontRightWheelCollider.camber));
        RCC_Customization.SetRearCambers(carController, SavesManager.GetFloat(carManager.carName + "_Rear_camber", carController.RearLeftWheelCollider.camber));

        carController.counterSteeringFactor = SavesManager.GetFloat(carManager.carName + "_counter_steering", carController.counterSteeringFactor);

        // Falls back to the controller's steerAngle, and the result is applied through
        // updateSteerAngle.
        maxSteerAngle = SavesManager.GetFloat(carManager.carName + "_max_steering_angle", carController.steerAngle);
        carController.updateSteerAngle(maxSteerAngle);

        // With shouldCarPause true the brakes stay under their wheels, and because initialized is
        // still set, a later call cannot detach them.
        if (shouldCarPause == false)
        {
            initBreaks();
        }
        initialized = true;

    }

    /// <summary>
    /// Each of the four keys must be present and hold a boxed float, because a missing key leaves
    /// null and the unboxing cast throws. The method neither reads nor sets initialized, and it
    /// leaves engine, friction, camber and steering untouched.
    /// </summary>
    [PunRPC]
    public void initializeCarDynoRPC(ExitGames.Client.Photon.Hashtable playerCustomData)
    {
        wheelCollidersManager = carController.FrontRightWheelCollider.transform.parent.GetComponent<WheelCollidersmanager>();

        playerCustomData.TryGetValue("onlineFrontOffsetKey", out object frontOffset);
        playerCustomData.TryGetValue("onlineRareOffsetKey", out object rareOffset);
        playerCustomData.TryGetValue("onlineFrontSuspensionDistancesetKey", out object frontSuspensionDistance);
        playerCustomData.TryGetValue("onlineRareSuspensionDistanceKey", out object rareSuspensionDistance);

        currentFrontOffsetValue = (float)frontOffset;
        currentRareOffsetValue = (float)rareOffset;
        currentFrontDistanceValue = (float)frontSuspensionDistance;
        currentRareDistanceValue = (float)rareSuspensionDistance;

        wheelCollidersManager.setFrontOffset(currentFrontOffsetValue);
        wheelCollidersManager.setRearOffset(currentRareOffsetValue);
        RCC_Customization.SetFrontSuspensionsDistances(carController, currentFrontDistanceValue);
        RCC_Customization.SetRearSuspensionsDistances(carController, currentRareDistanceValue);
    }

    /// <summary>
    /// Unlike initDyno, this scales the stored stock values, so repeated calls do not compound:
    /// defaultSpeed 200 with a 15 percent entry gives 230 every time. initDyno must have run first,
    /// otherwise the defaults and results are zero.
    /// </summary>
    public void updateNewEngineParametersWithIndex(int currentEngineIndex)
    {
        CarLookManager carLookManager = GetComponent<CarLookManager>();

        int calculatedEngineRpm = defaultEngineRpm + (int)(defaultEngineRpm * carLookManager.CarDataObject.enginePowerPercentageIncreaseValues[currentEngineIndex] / 100);
        int calculatedSpeed = defaultSpeed + ((int)(defaultSpeed * carLookManager.CarDataObject.maxSpeedPercentageIncreaseValues[currentEngineIndex] / 100));
        int calculatedWeight = defaultWeight + ((int)(defaultWeight * carLookManager.CarDataObject.weightGainPercentageValues[currentEngineIndex] / 100));

        carController.maxEngineRPM = calculatedEngineRpm;
        carController.maxspeed = calculatedSpeed;
        carController.GetComponent<Rigidbody>().mass = calculatedWeight;

    }

    // This moves the brakes from under wheel model to body parent/root
    // This is exactly the same thing as moving the brakes in editor, move outside, then drag back and drop into wheel

    private void initBreaks()
    {
        // Creating this array switches on updateBrakesRotation. Each brake's grandparent is
        // recorded, and the brake is moved under that grandparent's parent, so three parent levels
        // must exist. SetParent keeps the world pose by default.
        wheelBrakeOriginalParents = new Transform[wheelBreaks.Length];
        for (int i = 0; i < wheelBreaks.Length; i++)
        {
            Transform brake = wheelBreaks[i];
            wheelBrakeOriginalParents[i] = brake.parent.parent;
            brake.SetParent(wheelBrakeOriginalParents[i].parent);
        }
    }

    //Run every Update
    private void updateBrakesRotation()
    {
        if (wheelBrakeOriginalParents != null)
        {
            // Only the first two brakes are turned, by the front-left and front-right steer
            // angles, so wheelBreaks needs at least two entries in that order.
            float steerAngle = carController.FrontLeftWheelCollider.wheelCollider.steerAngle;
            float steerAngle2 = carController.FrontRightWheelCollider.wheelCollider.steerAngle;

            Quaternion currentRotation = wheelBreaks[0].transform.localRotation;
            Quaternion currentRotation2 = wheelBreaks[1].transform.localRotation;
            // The whole rotation is replaced: a fixed -90 on X plus the steer angle on Y, so a
            // steer angle of 15 gives (-90, 15, 0).
            currentRotation.eulerAngles = new Vector3(-90, steerAngle, 0);
            wheelBreaks[0].transform.localRotation = currentRotation;
            currentRotation2.eulerAngles = new Vector3(-90, steerAngle2, 0);
            wheelBreaks[1].transform.localRotation = currentRotation2;
        }
    }

    private void Update()
    {
        updateBrakesRotation();
    }

}
