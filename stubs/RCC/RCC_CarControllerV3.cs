// Stand-in for Realistic Car Controller (vehicle physics): no simulation. speed and direction follow the
// Rigidbody velocity set by the host or a test; the driven car reads its inputs from the game's CarInputController.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    private const int totalGears = 6;

    public bool canControl = true;
    public bool externalController;
    public bool applyCounterSteering;

    public RCC_WheelCollider FrontLeftWheelCollider;
    public RCC_WheelCollider FrontRightWheelCollider;
    public RCC_WheelCollider RearLeftWheelCollider;
    public RCC_WheelCollider RearRightWheelCollider;

    /// <summary>
    /// Built at runtime by the real controller; here the scene sets it. Child 0 holds the chassis BoxCollider.
    /// </summary>
    public GameObject colliderParent;

    public float maxEngineRPM = 7000f;
    public float engineRPM;
    public float maxspeed = 220f;
    public float orgMaxSpeed;
    public float steerAngle = 40f;
    public float counterSteeringFactor = 0.5f;
    public float gearShiftingThreshold = 0.85f;
    public float clutchThreshold = 0.25f;

    /// <summary>
    /// km/h, from the Rigidbody velocity.
    /// </summary>
    public float speed;
    /// <summary>
    /// 1 moving forward (or standing), -1 moving backward along transform.forward.
    /// </summary>
    public int direction = 1;
    /// <summary>
    /// 1..6 forward, -1 reverse.
    /// </summary>
    public int currentGear = 1;

    public float gasInput;
    public float brakeInput;
    public float steerInput;
    public float handbrakeInput;
    public float counterSteerInput;

    private Rigidbody rigid;

    public bool Paused { get; private set; }

    /// <summary>
    /// The project's addition: the gearbox chosen in the settings (GameUtils.isManual) overrides automatic gears.
    /// </summary>
    private bool automaticGears
    {
        get { return RCC_Settings.Instance.useAutomaticGear && GameUtils.isManual == 0; }
    }

    public RCC_WheelCollider[] allWheelColliders
    {
        get { return GetComponentsInChildren<RCC_WheelCollider>(); }
    }

    public float _gasInput
    {
        get { return Mathf.Clamp(gasInput, 0f, 1f); }
        set { gasInput = value; }
    }

    public float _steerInput
    {
        get { return Mathf.Clamp(steerInput + counterSteerInput, -1f, 1f); }
    }

    void Awake()
    {
        orgMaxSpeed = maxspeed;
    }

    void FixedUpdate()
    {
        followRigidbody();
    }

    void Update()
    {
        followRigidbody();
        if (Paused)
        {
            return;
        }

        if (canControl && !externalController)
        {
            readInputs();
        }
        else if (!externalController)
        {
            clearInputs();
        }

        counterSteerInput = 0f;
        if (applyCounterSteering)
        {
            counterSteerInput = Mathf.Clamp(slideAmount() * counterSteeringFactor, -1f, 1f);
            if (!externalController)
            {
                CarInputController.updateCounterSteerValues(counterSteerInput, steerAngle);
            }
        }

        float wheelSteer = steerAngle * _steerInput;
        if (FrontLeftWheelCollider != null)
        {
            FrontLeftWheelCollider.wheelCollider.steerAngle = wheelSteer;
        }
        if (FrontRightWheelCollider != null)
        {
            FrontRightWheelCollider.wheelCollider.steerAngle = wheelSteer;
        }

        if (automaticGears)
        {
            automaticGear();
        }
    }

    private void followRigidbody()
    {
        if (rigid == null)
        {
            rigid = GetComponent<Rigidbody>();
            if (rigid == null)
            {
                return;
            }
        }
        Vector3 velocity = rigid.velocity;
        speed = velocity.magnitude * 3.6f;
        direction = Vector3.Dot(velocity, transform.forward) < -0.01f ? -1 : 1;
    }

    /// <summary>
    /// Sideways share of the velocity (-1..1), positive when the car slides to its right.
    /// </summary>
    private float slideAmount()
    {
        if (rigid == null || rigid.velocity.magnitude < 0.5f)
        {
            return 0f;
        }
        return Vector3.Dot(rigid.velocity, transform.right) / rigid.velocity.magnitude;
    }

    private void readInputs()
    {
        steerInput = CarInputController.CarActionsInputController.carSteeringHorizontalAxis();
        gasInput = CarInputController.CarActionsInputController.gasInput();
        brakeInput = CarInputController.CarActionsInputController.breakInput();
        handbrakeInput = CarInputController.CarActionsInputController.handBrakeIsPressing() ? 1f : 0f;

        if (!automaticGears)
        {
            if (CarInputController.manualShiftGear())
            {
                currentGear = CarInputController.currentManualGear;
            }
            if (CarInputController.CarActionsInputController.gearUpWasPressed())
            {
                currentGear = currentGear == -1 ? 1 : Mathf.Clamp(currentGear + 1, 1, totalGears);
            }
            if (CarInputController.CarActionsInputController.gearDownWasPressed())
            {
                currentGear = currentGear <= 1 ? -1 : currentGear - 1;
            }
        }
    }

    private void clearInputs()
    {
        steerInput = 0f;
        gasInput = 0f;
        brakeInput = 0f;
        handbrakeInput = 0f;
    }

    private void automaticGear()
    {
        if (direction == -1)
        {
            currentGear = -1;
            return;
        }
        int gear = maxspeed > 0f ? 1 + (int)(speed / maxspeed * totalGears) : 1;
        currentGear = Mathf.Clamp(gear, 1, totalGears);
    }

    /// <summary>
    /// A paused car reads no input and keeps its inputs at zero.
    /// </summary>
    public void PauseCarController(bool pause)
    {
        Paused = pause;
        if (pause)
        {
            clearInputs();
            counterSteerInput = 0f;
        }
    }

    public void updateSteerAngle(float newSteerAngle)
    {
        steerAngle = newSteerAngle;
    }

    /// <summary>
    /// Set by the host or a test: the car drives on non-asphalt ground.
    /// </summary>
    public bool offRoad;

    /// <summary>
    /// True when the car is off the asphalt.
    /// </summary>
    public bool carMovesOnGround()
    {
        return offRoad;
    }

    public bool wheelsAreGrounded()
    {
        return true;
    }
}
