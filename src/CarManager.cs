/*
 * Follows one car through a race and applies remote players' customisation to it. Each waypoint
 * the car reaches is passed to UpdateWaypointsCount. That method advances wayPointCounter only in
 * order, counts a lap when waypoint 1 is reached after the last one, raises lapIncreaseUIEvent,
 * and raises FinishRaceEvent on the final lap or at a finisher waypoint. The same call sets
 * currentWaypoint, which Update uses each frame to compare distances and set GoingOnWrongDirection
 * after a second without progress. initializeCarRPC, a Photon RPC, reads a player's custom data
 * and passes the colours, decals and rim kit to CarLookManager and CarDecalManager.
 */
using System.Collections;
using UnityEngine;
using Photon.Realtime;
using Photon.Pun;
public class CarManager : MonoBehaviour
{
    #region Public Variables
    public string carName;
    public int carPrice;
    #endregion
    #region Private Variables
    /// <summary>
    /// Lap currently being driven, starting at 1; it is compared with the track's lap count when
    /// waypoint 1 is reached again.
    /// </summary>
    private int currentLapCounter=1;
    private bool goingOnWrongDirection;
    [SerializeField] private bool alreadyUnlocked;
    [SerializeField] private PlayerNameBillboard playerNameBillboard;
    [SerializeField] private string unlockAchievementName;
    public bool notAvailableInDemo;
    private Transform currentWaypoint;
    /// <summary>
    /// Index of the last waypoint passed in order; 0 before the race starts.
    /// </summary>
    private int wayPointCounter;
    /// <summary>
    /// Distance to currentWaypoint measured on the previous frame; 0 means there is no reading yet,
    /// so the next frame only records a distance.
    /// </summary>
    private float previousLengthToWaypoint;
    /// <summary>
    /// Lap total copied from the track at each waypoint and passed to the lap UI event.
    /// </summary>
    private int totalLapCount;
    private bool paused;
    
    #endregion
    #region Public Events
    [HideInInspector]
    public UnityEngine.Events.UnityEvent FinishRaceEvent;
    [HideInInspector]
    public LapIncreaseUIEvent lapIncreaseUIEvent;
    #endregion
    #region Getters&Setters
    public bool GoingOnWrongDirection
    {
        get
        {
            return goingOnWrongDirection;
        }

        set
        {
            goingOnWrongDirection = value;
        }
    }
    public bool AlreadyUnlocked
    {
        get
        {
            return alreadyUnlocked;
        }
    }
    public string UnlockAchievementName
    {
        get
        {
            return unlockAchievementName;
        }
    }
    #endregion
    #region Unity Event Functions
    void Start()
    {

    }

    public void UpdateWaypointsCount (Transform nextWaypoint)
    {
        // Objects without a Waypoint component are ignored.
        Waypoint waypoint = nextWaypoint.GetComponent<Waypoint>();
        if (waypoint == null) return;
        // A finisher waypoint ends the race on contact, whatever the counters hold.
        if (waypoint.IsFinisher)
        {
            // FINISH
            FinishRaceEvent.Invoke();
        }
        else
        {
            // The track sits two levels up: the waypoint, its container, then the object carrying
            // Track; the container's child count sets how many waypoints make one lap.
            Track trackFromWaypoint = nextWaypoint.parent.parent.GetComponent<Track>();
            totalLapCount = trackFromWaypoint.LapCount;
            // Waypoint 1 both starts the race and closes each lap. With a container of 6 children,
            // reaching it when wayPointCounter is 5 completes a lap: on the final lap the finish
            // event fires, otherwise the counter restarts at 1 and the lap number rises.
            if(waypoint.WaypointIndex == 1)
            {
                if (wayPointCounter == nextWaypoint.parent.childCount - 1)
                {
                    if (currentLapCounter == trackFromWaypoint.LapCount)
                    {
                        //FINISH
                        FinishRaceEvent.Invoke();
                        return;
                    }
                    else
                    {
                        wayPointCounter = 1;
                        currentLapCounter++;
                        lapIncreaseUIEvent.Invoke(currentLapCounter, totalLapCount);
                    }
                }
                else if (wayPointCounter == 0)
                {
                    // This is the first pass of waypoint 1, at the start of the race.
                    wayPointCounter++;
                }
            } else
            {
                // Waypoints count only in order: at counter 2, waypoint 3 advances it, while
                // reaching waypoint 4 leaves it at 2, so skipping part of the track stops the lap
                // from completing.
                if (wayPointCounter == waypoint.WaypointIndex - 1)
                    wayPointCounter++;
            }

            // Resetting the distance makes CheckWrongDirection take a fresh reading toward the new
            // target instead of comparing against the old one.
            previousLengthToWaypoint = 0;
            currentWaypoint = nextWaypoint;
        }
    }

    void Update()
    {
        if (paused)
            return;
        CheckWrongDirection();
    }

    /// <summary> Validate in runtime if the car is going on the wrong direction on the track 
    /// </summary>
    private void CheckWrongDirection()
    {
        if (currentWaypoint != null)
        {
            // The car is on course while its distance to the current waypoint keeps shrinking.
            float currentLengthToWaypoint = Vector3.Distance(transform.position, currentWaypoint.position);
            if (previousLengthToWaypoint != 0)
            {
                // A shrinking distance cancels any pending alert and clears the flag at once.
                if (currentLengthToWaypoint < previousLengthToWaypoint)
                {
                    if (IsInvoking("wrongDirAlert"))
                        CancelInvoke("wrongDirAlert");
                    goingOnWrongDirection = false;
                }
                else
                {
                    // A distance that stops shrinking schedules the flag for one second later, so
                    // the warning appears only if no frame in that second brings the car closer.
                    if (!IsInvoking("wrongDirAlert"))
                        Invoke("wrongDirAlert", 1f);
                }
            }
            previousLengthToWaypoint = currentLengthToWaypoint;
        }
    }

    void wrongDirAlert()
    {
        goingOnWrongDirection = true;
    }
    #endregion
    #region Public Methods
    /// <summary> Tell the car controller to freeze physics
    /// </summary>
    /// <param name="pauseFlag"> Boolean to pause the controller </param>
    public void PauseCarManager(bool pauseFlag)
    {
        // The flag stops only the direction checks here; the controller's own pause handles the
        // physics.
        paused = pauseFlag;
        GetComponent<RCC_CarControllerV3>().PauseCarController(pauseFlag);
    }
    public void Restart()
    {
        // The counters return to their pre-start state, so waypoint 1 is needed to begin counting
        // again; totalLapCount keeps the value from the last waypoint reached, or 0 if none was
        // reached.
        wayPointCounter = 0;
        currentLapCounter = 1;
        lapIncreaseUIEvent.Invoke(currentLapCounter, totalLapCount);
    }

    /// <summary> Convert rpm float units to int speed units
    /// </summary>
    /// <param name="rpm"> current rpm</param>
    /// <returns> Returns a speed int value (not unit)</returns>
    public static int convertRpmToSpeed(float rpm)
    {
        // Linear scaling, truncated: 5252 rpm gives 210, and 1000 rpm gives 39.98, returned as 39.
        return (int)((210f * rpm) / 5252f);
    }

    /// <summary> Resets the car transform to the failPoint and turns off all velocity
    /// </summary>
    /// <param name="failPoint"> Transform to go</param>
    public void resetToFailPoint(Transform failPoint)
    {
        RCC_CarControllerV3 carController = GetComponent<RCC_CarControllerV3>();
        // Both the controller's speed and the rigidbody velocity are zeroed before the move, so
        // the car does not carry its old forward motion to the fail point.
        carController.speed = 0;
        carController.GetComponent<Rigidbody>().velocity = Vector3.zero;
        transform.position = failPoint.position;
        transform.rotation = failPoint.rotation;
    }
    #endregion
    #region PunRPC
    [PunRPC]
    public void initializeCarRPC(ExitGames.Client.Photon.Hashtable playerCustomData)
    {
        // Applies another player's look from the hashtable they shared; each entry is optional and
        // is applied only when present and of the expected form.
        CarLookManager carLookManager = GetComponent<CarLookManager>();
        CarDecalManager carDecalManager = GetComponent<CarDecalManager>();
        Color carColor = Color.white;
        Color windowsColor = Color.white;
        Color rimsColor = Color.black;
        Color outerRimsColor = Color.black;
        Color smokeColor = Color.white;
        Color breaksColor = Color.red;
        object playerName;
        playerCustomData.TryGetValue("playerNameKey", out playerName);
        if (playerNameBillboard != null)
        {
            playerNameBillboard.updateTextWithPlayerName(playerName as string);
        }
       

        carLookManager.updateDriverVisibility();

        object bodyColorString;
        playerCustomData.TryGetValue("bodyColorStringKey", out bodyColorString);
        // Each colour string is applied only when it parses; a missing or malformed one leaves
        // that part's material unchanged.
        if (ColorUtility.TryParseHtmlString(bodyColorString as string, out carColor))
        {
            carLookManager.ChangeCarMainColor(carColor);
        }

        object windowColorString;
        playerCustomData.TryGetValue("windowColorStringKey", out windowColorString);
        if (ColorUtility.TryParseHtmlString(windowColorString as string, out windowsColor))
        {
            carLookManager.ChangeWindowsColor(windowsColor);
        }

        object rimsColorString;
        playerCustomData.TryGetValue("rimsColorStringKey", out rimsColorString);
        if (ColorUtility.TryParseHtmlString(rimsColorString as string, out rimsColor))
        {
            carLookManager.ChangeDisksColor(rimsColor);
        }

        object outerRimsColorString;
        playerCustomData.TryGetValue("outerRimsColorStringKey", out outerRimsColorString);
        if (ColorUtility.TryParseHtmlString(outerRimsColorString as string, out outerRimsColor))
        {
            carLookManager.ChangeOuterDisksColor(outerRimsColor);
        }

        object smokeColorString;
        playerCustomData.TryGetValue("smokeColorStringKey", out smokeColorString);
        if (ColorUtility.TryParseHtmlString(smokeColorString as string, out smokeColor))
        {
            // Inside ChangeSmokeColor, this client's own opacity setting replaces the smoke alpha.
            carLookManager.ChangeSmokeColor(smokeColor);
        }

        object breaksColorString;
        playerCustomData.TryGetValue("breaksColorStringKey", out breaksColorString);
        if (ColorUtility.TryParseHtmlString(breaksColorString as string, out breaksColor))
        {
            carLookManager.ChangeBreaksColor(breaksColor);
        }
        object decalBytes ;
        object decalIndex;
        playerCustomData.TryGetValue("decalJsonStringKey", out decalBytes);
        playerCustomData.TryGetValue("currentDecalIndexKey", out decalIndex);


        //Decode json data to a string
        if (decalBytes is byte[] decalByteData && decalIndex is int decalIndexValue)
        {
            string decalDataJsonString = System.Text.Encoding.UTF8.GetString(decalByteData);
            carDecalManager.initialize(decalDataJsonString, decalIndexValue);
        }

        object rimsIndex;
        playerCustomData.TryGetValue("rimsIndex", out rimsIndex);
        // changeWheelsKit ignores an index that any wheel root cannot show, so a bad value keeps
        // the current rims.
        if (rimsIndex is int rimsIndexValue)
            carLookManager.changeWheelsKit(rimsIndexValue);
    }
    #endregion
}
