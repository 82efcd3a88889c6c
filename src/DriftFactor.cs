/*
 * Scores drifting and manages a combo multiplier, knock-downs and drift failures. Each unpaused
 * frame it scores the angle between the velocity and the ComPoint-to-ComDirPoint axis, drains a
 * combo meter at a rate scaled by the multiplier, and times how long the car moves on ground.
 * Results go out on driftEvent and scoreEvent, and scoreEvent also carries negative numbers as
 * signal codes beside the real totals. DriftFailed, also called by CollisionHandler for wall taps,
 * applies penalties, resets the combo and stops scoring until enableDriftAgain runs after
 * knockDownTimer, or instead raises knockDownEvent when ShouldGameOverwhenDriftFails is set.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class DriftFactor : MonoBehaviour
{
    private float driftMultiplayer = 1;
    private float driftMultiplayerIncreaseStep = 1;
    private int maxDriftMultiplayer = 5;

    [SerializeField]
    private int scoreToIncreaseDriftMultiplayer = 1000;

    /// <summary>
    /// Combo meter toward the next multiplier step. DecreaseDriftUnit drains it toward 0, and a
    /// drift that scores while it is exactly 0 seeds it with a third of
    /// scoreToIncreaseDriftMultiplayer.
    /// </summary>
    private float currentDriftUnitToAdd = -1;

    /// <summary>
    /// Meter drain per second for each multiplier level. Start halves it when game-over-on-fail is
    /// set, so 20 becomes 10 through integer division.
    /// </summary>
    private int scoreDecreaseRate = 20;

    [SerializeField]
    private float driftFailAngle = 100f;

    [SerializeField]
    private float knockDownTimer = 2;

    [SerializeField]
    private Transform ComPoint;

    [SerializeField]
    private Transform ComDirPoint;

    [SerializeField]
    private float ConstDriftFactor;

    [SerializeField]
    private float minimumSpeedToCountDrift;

    private RCC_CarControllerV3 carController;
    private Rigidbody rigidBody;
    CarManager carManager;

    bool shouldGameOverwhenDriftFails;
    [HideInInspector]
    public DriftScoreCountEvent driftEvent;

    [HideInInspector]
    public SetGlobalScoreEvent scoreEvent;

    private int driftScore;
    private int finalDriftScore;
    private bool comboIncreased;
    private bool driftStarted;

    private int globalScore;
    private bool isKnocked;
    [HideInInspector]
    public UnityEvent knockDownEvent;

    /// <summary>
    /// Seconds of continuous carMovesOnGround before a -5 failure.
    /// </summary>
    float groundDriftTimeLimit = 5;
    float groundDriftTimeCounter;
    public CarManager carManagerIsntance
    {
        set
        {
            carManager = value;
        }
    }
    public bool ShouldGameOverwhenDriftFails
    {
        get
        {
            return shouldGameOverwhenDriftFails;
        }
        set
        {
            shouldGameOverwhenDriftFails = value;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        carController = GetComponent<RCC_CarControllerV3>();
        rigidBody = GetComponent<Rigidbody>();
        GetComponent<RCC_CarControllerV3>().speed = 0;
        // Start reads the flag here, so ShouldGameOverwhenDriftFails must be set before Start runs
        // for the halving to apply.
        scoreDecreaseRate = shouldGameOverwhenDriftFails ? scoreDecreaseRate /2 : scoreDecreaseRate;
    }

    // Update is called once per frame
    void Update()
    {
        if (carController.Paused)
        {
            return;
        }

        // Scoring runs before the drain, so part of a frame's meter gain is drained in the same
        // frame.
        CalculateDriftFactor();
        DecreaseDriftUnit();

        checkGroundDriftFail();
    }

    private void checkGroundDriftFail()
    {
        if (carController.carMovesOnGround())
        {
            groundDriftTimeCounter += Time.deltaTime;
            if (groundDriftTimeCounter >= groundDriftTimeLimit)
            {
                // The counter restarts after each failure, so a car that stays on ground fails
                // again every five seconds.
                groundDriftTimeCounter = 0;
                DriftFailed(-5);
            }
        }
        else
        {
            groundDriftTimeCounter = 0;
        }
    }
    private void CalculateDriftFactor()
    {
        // While knocked down or in reverse gear, nothing is scored and no driftEvent or multiplier
        // step occurs.
        if (isKnocked || carController.currentGear == -1)
        {
            return;
        }
        
        var comDifference = ComDirPoint.position - ComPoint.position;
        comDifference.Normalize();

        float angleGlobalVelocityToCOMDifference = Vector3.Angle(rigidBody.velocity, comDifference);

        bool carSpeedinEnough = carController.speed > minimumSpeedToCountDrift;

        // Above driftFailAngle at speed, the frame is skipped: no score, no event and no
        // multiplier step.
        if (angleGlobalVelocityToCOMDifference >= driftFailAngle && carSpeedinEnough)
        {
            return;
        }
        
        if (carSpeedinEnough &&
            Mathf.Abs(angleGlobalVelocityToCOMDifference) >= ConstDriftFactor &&
            carController.wheelsAreGrounded() &&
            !carController.carMovesOnGround() &&
            carController.direction == 1)
        {
            // Example: speed 100 with maxspeed 200 gives 100 / 200 / 2 = 0.25.
            var speedMultiplier = (carController.speed / (carController.maxspeed) / 2f);

            // Meter gain: an angle of 40 with a speed multiplier of 0.25 gives 40 * 1.35 / 10 =
            // 5.4, truncated to 5.
            int scoreToAddDriftUnit = (int)((angleGlobalVelocityToCOMDifference * (1.1f + speedMultiplier)) / 10);

            // The cast happens before the integer division by 10: at multiplier 2, 40 * 2.25 = 90
            // gives 9, and the next step adds 9 * 2 = 18, so the multiplier counts twice.
            int scoreToAdd = (int) ((angleGlobalVelocityToCOMDifference) * (driftMultiplayer + speedMultiplier)) / 10;

            if (currentDriftUnitToAdd == 0)
            {
                // Integer division: 1000 / 3 gives 333.
                currentDriftUnitToAdd = scoreToIncreaseDriftMultiplayer / 3;
            }

            currentDriftUnitToAdd += scoreToAddDriftUnit;
            driftScore += (int)(scoreToAdd* driftMultiplayer);
            finalDriftScore = driftScore/30;


            driftEvent.Invoke(driftScore,driftMultiplayer,(int)currentDriftUnitToAdd);
            comboIncreased = false;
            driftStarted = true;
            
            globalScore += (int)(scoreToAdd * driftMultiplayer);
            
            scoreEvent.Invoke(globalScore);
        }
        else
        {
            // The pair (-1, -1) signals "not drifting" while the meter value is still reported.
            driftEvent.Invoke(-1,-1,(int)currentDriftUnitToAdd);
        }

        // At the maximum of 5 the meter is held at the threshold. Otherwise the multiplier rises
        // by 1, the meter drops to a quarter (250 for 1000), and -6 is sent on scoreEvent as the
        // combo-up signal.
        if (currentDriftUnitToAdd >= scoreToIncreaseDriftMultiplayer)
        {
            if (driftMultiplayer == maxDriftMultiplayer)
            {
                currentDriftUnitToAdd = scoreToIncreaseDriftMultiplayer;
                comboIncreased = false;
            }
            else
            {
                driftMultiplayer += driftMultiplayerIncreaseStep;
                currentDriftUnitToAdd = scoreToIncreaseDriftMultiplayer / 4;
                comboIncreased = true;

                scoreEvent.Invoke(-6);
            }
        }
    }

    private void enableDriftAgain()
    {
        isKnocked = false;
        scoreEvent.Invoke(-3);
    }
    private void DecreaseDriftUnit()
    {
        // At multiplier 3 and rate 20 the meter drains 60 units per second.
        currentDriftUnitToAdd = Mathf.MoveTowards(currentDriftUnitToAdd, 0, Time.deltaTime * driftMultiplayer * scoreDecreaseRate);

        if (currentDriftUnitToAdd <= 0)
        {
            // A multiplier reached by a step-up survives the meter emptying if no drift has scored
            // since that step-up; otherwise the combo and drift score reset. While the meter stays
            // at 0, this runs every frame.
            if (!comboIncreased)
            {
                scoreEvent.Invoke(globalScore);
                driftMultiplayer = 1;
                driftScore = 0;
                finalDriftScore = 0;
            }

            if (driftStarted)
            {
                driftStarted = false;
                // A drift that ran the meter dry ends once as a -2 failure, because driftStarted
                // is cleared first.
                DriftFailed(-2);
            }
        }
    }
    /// <summary>
    /// Index codes: GameUtils.wallTapEventIndex for wall taps, -5 for a ground drift and -2 for an
    /// emptied meter. Each code is forwarded on scoreEvent, followed by the global score.
    /// </summary>
    public void DriftFailed(int index)
    {
        if(index == GameUtils.wallTapEventIndex){
            // Wall taps during a knock-down are ignored. Otherwise a wall tap only applies the
            // penalty and the knock-down, leaving the multiplier and drift score untouched and
            // never raising knockDownEvent.
            if(!isKnocked){
               
                // The penalty is subtracted as for the ground fail below, never below zero.
                globalScore-=GameUtils.driftFAilScorePenalty; 
                globalScore = globalScore <= 0 ? 0 : globalScore;
                
                scoreEvent.Invoke(index);
                scoreEvent.Invoke(globalScore);
                isKnocked = true;
                Invoke(nameof(enableDriftAgain), knockDownTimer);
            }
            return;
        }
        if(index == -5)
        {
            // In endless mode the ground-drift penalty is skipped.
            if (!GameUtils.endlessMode)
            {
                driftScore = 0;
                globalScore -= GameUtils.driftFAilScorePenalty;
                globalScore = globalScore <= 0 ? 0 : globalScore;
            }
        }

        scoreEvent.Invoke(index);
        scoreEvent.Invoke(globalScore);
        driftMultiplayer = 1;
        driftScore = 0;
        finalDriftScore = 0;
        
        // Every failure that is not a wall tap knocks the car down, even while it is already
        // knocked down, and schedules another enableDriftAgain unless the game-over mode applies.
        isKnocked = true;

        if (shouldGameOverwhenDriftFails)
        {
            // No re-enable is scheduled here, so isKnocked stays true.
            knockDownEvent.Invoke();
        }
        else{
            Invoke(nameof(enableDriftAgain), knockDownTimer);
        }
    }
}
