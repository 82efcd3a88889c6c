/*
 * Runs one race scene. On Start it reads saved settings, spawns the selected car (through Photon
 * when in a room, locally otherwise) and wires the car's drift, score, lap, waypoint, knock-down
 * and finish events to the HUD canvas. Update counts down timed offline levels and checks the
 * pause button. FinishRace can be reached from the countdown, the car's finish event, a failed
 * drift or the menu, and it acts only once. Restart and menu calls reset the time scale and load
 * the TrackLoader scene, and in a room the local car sends its setup RPCs to other players.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using InControl;
using UnityEngine.Rendering.PostProcessing;

using UnityEngine.Events;
using Photon.Pun;
using Photon.Realtime;

public class GameManager : MonoBehaviourPunCallbacks
{

    GameObject currentCar;
    /// <summary>
    /// Seconds left in a timed level; it is set from the level duration in Start and decreased in
    /// Update.
    /// </summary>
    float levelTimeCounter = -1;
    [SerializeField]
    LevelData currentLevelData;
    [SerializeField]
    bool isDemoScene = false;
    [SerializeField]
    bool isCircuit;
    [SerializeField]
    float timeScale = 1f;
    [SerializeField]
    GameObject mainCanvas;
    MainGameCanvas canvas;
    [SerializeField]
    bool isInfiniteTrack = true;
    

    [SerializeField]
    GameObject[] carsArrayToInstantiate;

    [SerializeField]
    Transform carInstantiatePoint;

    DriftFactor driftFactor;
    CarManager carManager;

    Track currentTrack;

    public UnityEvent startRaceEvent;

    bool gamePaused;

    [SerializeField]
    PauseMenuController pauseMenuController;
    [SerializeField]
    GameOverController gameOverController;

    [SerializeField]
    roadGenerate roadGenerateObject;

    bool raceFinished = false;

    int raceglobalScore = 0;


    [SerializeField]
    GameObject dynoStandCanvas;
    [SerializeField]
    CarCatalogManager carCatalogManager;

    /// <summary>
    /// Spawn child index. It stays 0 offline, while online it holds the 1-based player index from
    /// the room properties, so spawn lookups subtract one.
    /// </summary>
    int currentInstantiatePointIndex;

    /// <summary>
    /// Set once in Start when connected and in a room, and it selects the networked paths below.
    /// </summary>
    bool online = false;

    #region GETTER FOR SCRIPTS

    public bool IsInfiniteTrack { get => isInfiniteTrack; }

    #endregion


    [SerializeField]
    GameObject[] objectsToDisableWhenOnline;


    // Start is called before the first frame update
    void Start()
    {
        CarInputActions.Instance().initListeners();

        if (PhotonNetwork.IsConnectedAndReady && PhotonNetwork.InRoom)
        {
            online = true;
        }

        GameUtils.isManual = SavesManager.GetInt("gear", 0);

        Time.timeScale = timeScale;

        if (currentLevelData != null)
        {
            levelTimeCounter = currentLevelData.levelDuration;
        }

        // The saved value is an index into GameUtils.fpsValues, not a frame rate; the default 0
        // picks the first entry.
        int defaultFpsValue = 0;
        int currentFpsValue = SavesManager.GetInt("current_Fps_Value", defaultFpsValue);
        Application.targetFrameRate = GameUtils.fpsValues[currentFpsValue];

        canvas = mainCanvas.GetComponent<MainGameCanvas>();
        CanvasScaler canvasScaler = canvas.GetComponent<CanvasScaler>();
        // A match value of 1.0 scales the UI by screen height alone, whatever the width.
        canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        canvasScaler.matchWidthOrHeight = 1.0f;
        GameUtils.currentTrackToLoad = SceneManager.GetActiveScene().buildIndex;

        GameUtils.endlessMode = isInfiniteTrack;
        // Endless, training and online races have no countdown, so the time label is hidden;
        // training levels also hide the score and drift labels.
        if (isInfiniteTrack || currentLevelData.isTrainingLevel || online)
        {
            canvas.hideTimeLabel();

            if (currentLevelData.isTrainingLevel)
            {
                canvas.hideScoreLabel();
                canvas.hideDriftLabel();
            }
        }

        // Instantiate the current selected car
        initPlayer();

        Invoke("updateGraphics", 0.2f);

        InputManager.OnDeviceDetached += this.onGamePadDetached;
    }

    /// <summary>
    /// The device event is static and outlives the scene, so the handler goes with this manager.
    /// </summary>
    private void OnDestroy()
    {
        InputManager.OnDeviceDetached -= this.onGamePadDetached;
    }

    /// <summary>
    /// Pauses when a gamepad is unplugged during the race, but never unpauses if already paused.
    /// </summary>
    private void onGamePadDetached(InputDevice inputDevice)
    {
        if (!gamePaused && !raceFinished)
        {
            PauseGame();
        }
    }

    /// <summary>
    /// Applies saved graphics options to the first PostProcessLayer and PostProcessVolume found in
    /// the scene. Saved integers are cast straight to the enums, so stored values must follow the
    /// enum order.
    /// </summary>
    private void updateGraphics()
    {
        PostProcessLayer postProcessLayer = GameObject.FindObjectOfType<PostProcessLayer>();
        PostProcessVolume postProcessVolume = GameObject.FindObjectOfType<PostProcessVolume>();

        GameObject directionalLightObject = GameObject.Find("Directional light");
        GameObject globalVolume = GameObject.Find("Global Volume");
        int defaultAntialiasing = 3;
        int currentAntialiasing = SavesManager.GetInt("current_antialiasing", defaultAntialiasing);
        postProcessLayer.antialiasingMode = (PostProcessLayer.Antialiasing)currentAntialiasing;

        int defaultAmbientOcclusion = 1;
        int currentAmbientOcclusion = SavesManager.GetInt("current_ambient_occlusion", defaultAmbientOcclusion);
        AmbientOcclusion ambientOcclusion = null;
        // TryGetSettings leaves the out value null when the profile lacks the effect, and the null
        // check then skips it.
        postProcessVolume.profile.TryGetSettings<AmbientOcclusion>(out ambientOcclusion);
        if (ambientOcclusion != null)
        {
            ambientOcclusion.active = (currentAmbientOcclusion == 0 ? false : true);
        }

        int defaultMotionBlur = 1;
        int currentMotionBlur = SavesManager.GetInt("current_motion_blur", defaultMotionBlur);
        MotionBlur motionBlur = null;
        postProcessVolume.profile.TryGetSettings<MotionBlur>(out motionBlur);
        if (motionBlur != null)
        {
            motionBlur.active = (currentMotionBlur == 0 ? false : true);
        }

        // Shadows change only when an object named exactly "Directional light" exists.
        if (directionalLightObject != null)
        {
            int defaultShadowsQuality = 2;
            int currentShadowsQuality = SavesManager.GetInt("current_shadowsQuality", defaultShadowsQuality);
            directionalLightObject.GetComponent<Light>().shadows = (LightShadows)(currentShadowsQuality);
        }
    }

    // Update is called once per frame
    void Update()
    {
        GlobalInput();
        // Only scenes with a build index above 1 that are timed, not training and offline count
        // down. Time.deltaTime is scaled, so an offline pause (time scale 0) also stops the clock.
        // A 90 second level finishes after 90 seconds of unpaused play.
        if (GameUtils.currentTrackToLoad > 1 && !isInfiniteTrack && !currentLevelData.isTrainingLevel && !online)
        {
            levelTimeCounter = levelTimeCounter - Time.deltaTime;
            if (levelTimeCounter <= 0)
            {
                FinishRace();
            }
            else
            {

                canvas.updateLevelTime(currentLevelData, levelTimeCounter);
            }
        }
    }

    void GlobalInput()
    {

        // Ignored once the race has finished.
        if (!raceFinished && CarInputController.pauseButtonWasPressed())
        {
            PauseGame();
        }
    }

    public void PauseGame()
    {

        // One call either pauses or resumes. In a Photon room time keeps running at 1 while the
        // pause menu shows; offline it stops at 0.
        gamePaused = !gamePaused;
        carManager.PauseCarManager(gamePaused);
        pauseMenuController.PauseGame(gamePaused ? 1 : 0);
        Time.timeScale = gamePaused ? (PhotonNetwork.InRoom ? 1 : 0) : 1;
    }

    private void instantiateLocalPlayer()
    {
        // With child spawn points, the offline car always takes child 0 because the index stays 0
        // offline; without children it uses the parent's position.
        Vector3 instantiatePosition = carInstantiatePoint.childCount > 0 ? carInstantiatePoint.GetChild(currentInstantiatePointIndex).position : carInstantiatePoint.position;
        currentCar = Instantiate(carCatalogManager.getCurrentCarToInstantiate(), instantiatePosition, Quaternion.identity);
        // Control is on only in demo scenes; elsewhere StartRace turns it on.
        currentCar.GetComponent<RCC_CarControllerV3>().canControl = isDemoScene;
        GetComponent<RCC_SceneManager>().RegisterPlayer(currentCar.GetComponent<RCC_CarControllerV3>());
        // The Photon sync component is disabled on a car that was not created through Photon.
        currentCar.GetComponent<RCC_PhotonNetwork>().enabled = false;
    }

    private void initPlayer()
    {
        carCatalogManager.resetCurrentCarIndex();
        Vector3 instantiatePosition = Vector3.zero;
        if (PhotonNetwork.IsConnectedAndReady)
        {
            if (PhotonNetwork.InRoom)
            {
                // Without a playerIndexKey property no car is created online, currentCar stays
                // null, and all setup below is skipped.
                if (PhotonNetwork.LocalPlayer.CustomProperties.TryGetValue("playerIndexKey", out object playerIndex))
                {
                    currentInstantiatePointIndex = (int)playerIndex;
                    print("Instantiating Player " + (int)playerIndex);
                    // Player index 2 takes spawn child 1.
                    instantiatePosition = carInstantiatePoint.childCount > 0 ? carInstantiatePoint.GetChild(currentInstantiatePointIndex - 1).position : carInstantiatePoint.position;

                    // PhotonNetwork.Instantiate takes a prefab name, so the catalog prefab is
                    // passed by name and the car is created for every client in the room.
                    currentCar = PhotonNetwork.Instantiate(carCatalogManager.getCurrentCarToInstantiate().name, instantiatePosition, Quaternion.identity);


                    GetComponent<RCC_SceneManager>().RegisterPlayer(currentCar.GetComponent<RCC_CarControllerV3>());
                }
            }
            else
            {
                // Connected but not in a room is handled like offline.
                instantiateLocalPlayer();

            }
        }
        else
        {

            instantiateLocalPlayer();

        }




        if (currentCar != null)
        {

            currentCar.GetComponent<RCC_CarControllerV3>().applyCounterSteering = true;
            if (online)
            {
                // Only the car owned by this client gets HUD wiring, and only then are the listed
                // scene objects hidden.
                if (currentCar.GetComponent<PhotonView>().IsMine)
                {
                    setUpPlayerLocalCar();
                    disableSceneObjectsWhenInOnline();
                }
            }
            else
            {
                setUpPlayerLocalCar();
            }

        }
    }

    private void disableSceneObjectsWhenInOnline()
    {
        if (objectsToDisableWhenOnline != null)
        {
            for (int i = 0; i < objectsToDisableWhenOnline.Length; i++)
            {
                objectsToDisableWhenOnline[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Needs currentCar to be set. It subscribes this manager to the car's events, enables its dyno
    /// manager, builds its look and starts the road generator if one is assigned.
    /// </summary>
    public void setUpPlayerLocalCar()
    {
        driftFactor = currentCar.GetComponent<DriftFactor>();
        // True only on endless tracks; the knock-down listener below ends the race through
        // driftFailed.
        driftFactor.ShouldGameOverwhenDriftFails = isInfiniteTrack;

        driftFactor.driftEvent.AddListener(DriftCallBack);
        driftFactor.scoreEvent.AddListener(IncreaseGlobalScore);
        driftFactor.knockDownEvent.AddListener(driftFailed);

        carManager = currentCar.GetComponent<CarManager>();
        carManager.FinishRaceEvent.AddListener(FinishRace);
        carManager.lapIncreaseUIEvent.AddListener(SetCurrentLapCount);

        currentCar.GetComponent<CollisionHandler>().WaypointUpdateEvent.AddListener(UpdatecheckPoint);
        driftFactor.carManagerIsntance = carManager;

        currentCar.GetComponent<CarDynoManager>().enabled = true;
        currentCar.GetComponent<CarLookManager>().initCarVisual();

        if (roadGenerateObject != null)
        {
            roadGenerateObject.initRoadGenerator(currentCar);
        }

        // Rotation is applied 0.1 seconds later by rotateCar, which reads the same spawn child
        // used for the position.
        Invoke("rotateCar", 0.1f);
    }

    /// <summary>
    /// After joining, the local car's look and dyno RPCs go to every other player and carry this
    /// player's custom properties.
    /// </summary>
    public override void OnJoinedRoom()
    {
        print("on joined room");
        if (currentCar != null)
        {
            currentCar.GetComponent<PhotonView>().RPC("initializeCarRPC", RpcTarget.Others, PhotonNetwork.LocalPlayer.CustomProperties);
            currentCar.GetComponent<PhotonView>().RPC("initializeCarDynoRPC", RpcTarget.Others, PhotonNetwork.LocalPlayer.CustomProperties);
        }
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {

        print("Player " + newPlayer.ActorNumber + " entered room");
        if (currentCar != null)
        {
            // Only the newcomer receives these RPCs, so it gets the setup of cars already in the
            // room.
            currentCar.GetComponent<PhotonView>().RPC("initializeCarRPC", newPlayer, PhotonNetwork.LocalPlayer.CustomProperties);
            currentCar.GetComponent<PhotonView>().RPC("initializeCarDynoRPC", newPlayer, PhotonNetwork.LocalPlayer.CustomProperties);
        }
    }



    public override void OnLeftRoom()
    {
        print("Some Player left room");
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        print("Player " + otherPlayer.ActorNumber + " left room");
    }

    public override void OnPlayerPropertiesUpdate(Player target, ExitGames.Client.Photon.Hashtable changedProps)
    {
        print("Player " + target.ActorNumber + " properties updated");
    }

    private void rotateCar()
    {
        // Online, index 3 reads child 2, and offline index 0 reads child 0, which matches the
        // children used for spawn positions.
        int spawnPointIndex = online ? currentInstantiatePointIndex - 1 : currentInstantiatePointIndex;
        Quaternion localRotation = carInstantiatePoint.childCount > 0 ? carInstantiatePoint.GetChild(spawnPointIndex).localRotation : carInstantiatePoint.localRotation;
        if (currentCar != null)
        {
            currentCar.transform.localRotation = localRotation;
        }
    }

    public void StartRace()
    {
        if (currentCar)
        {
            currentCar.GetComponent<RCC_CarControllerV3>().canControl = true;
        }
    }

    public void FinishRace()
    {
        // The raceFinished flag makes the body run only once, although the countdown, the finish
        // event, a failed drift and GoToMenu can all call it.
        if (!raceFinished)
        {
            currentCar.GetComponent<RCC_CarControllerV3>().canControl = false;
            carManager.PauseCarManager(true);
            // raceglobalScore holds the last non-negative score the car sent.
            gameOverController.FinishRace(currentLevelData, raceglobalScore);
            raceFinished = true;
            canvas.finishRace();
        }
    }

    void IncreaseGlobalScore(int score)
    {
        // The score event passes a running total, so it replaces rather than adds; the negative
        // values are event codes for the HUD, not a total.
        if (score >= 0)
        {
            raceglobalScore = score;
        }
        // Online the HUD also updates while paused, since PauseGame leaves time running in a room;
        // offline, scores sent while paused are not shown.
        if (online)
        {
            if (!raceFinished)
            {
                canvas.IncreaseGlobalScore(score);
            }
        }
        else
        {
            if (!gamePaused && !raceFinished)
            {
                canvas.IncreaseGlobalScore(score);
            }
        }
    }
    void SetCurrentLapCount(int currentLap, int totalLapCount)
    {
        if (!gamePaused && !raceFinished)
        {
            canvas.SetCurrentLapCount(currentLap, totalLapCount);
        }
    }

    void DriftCallBack(int driftScore, float driftMultiplayer, int driftScoreProgress)
    {
        if (!gamePaused && !raceFinished)
        {
            canvas.UpdateDriftScore(driftScore, driftMultiplayer, driftScoreProgress);
        }
    }

    public void UpdatecheckPoint(Transform nextWaypoint)
    {
        // carManager is set only in setUpPlayerLocalCar, so waypoints reached before that are
        // ignored.
        if (carManager != null)
        {
            carManager.UpdateWaypointsCount(nextWaypoint);
        }
    }

    public void RestartGame()
    {
        // currentTrackToLoad still holds the build index stored in Start, while GoToMenu sets it
        // to 0.
        CarInputController.resetWheel();
        Time.timeScale = 1.0f;
        GameUtils.GoingToMenu = false;
        SceneManager.LoadSceneAsync("TrackLoader");
    }

    private void driftFailed()
    {
        FinishRace();
    }

    public void GoToMenu()
    {

        // In a running non-training race, the first call toggles the pause state, forces time to 1
        // and finishes the race to show the game-over screen. Only a later call, once the race is
        // finished or on a training level, leaves the room and loads TrackLoader.
        if (!raceFinished && !currentLevelData.isTrainingLevel)
        {
            PauseGame();
            Time.timeScale = 1;
            FinishRace();
        }
        else
        {


            if (PhotonNetwork.InRoom)
            {

                // The client leaves the room and disconnects from Photon before the scene load
                // starts.
                PhotonNetwork.LeaveRoom(true);
                PhotonNetwork.Disconnect();
            }

           
            CarInputController.resetWheel();
            Time.timeScale = 1.0f;
            GameUtils.GoingToMenu = true;
            GameUtils.photonLevelLoading = false;
            GameUtils.currentTrackToLoad = 0;
            SceneManager.LoadSceneAsync("TrackLoader");

        }
    }

    public void runDynoStand()
    {
        // The flag is set before GoToMenu, but in an unfinished race GoToMenu only finishes it, so
        // the flag waits for a later menu call.
        GameUtils.runDynoStandInMenu = true;
        GoToMenu();
    }
}
