/*
 * Static holder of game-wide settings and state. It holds the resolution and frame-rate option
 * tables, a list of known steering-wheel brand and model pairs, and public static flags and values
 * that any script can read or change. Because they are static, these values stay as they are
 * across scene loads for the whole run.
 */
using System.Collections.Generic;
using UnityEngine;


public class GameUtils {
    // possible resolutions
    public static int[] resolutionWidthValues = {
        1920,
        1600,
        1280,
        1152,
    };
    /// <summary>
    /// Parallel to resolutionWidthValues: the same index gives one resolution, so index 2 is 1280
    /// by 720.
    /// </summary>
    public static int[] resolutionheightValues = {
        1080,
        900,
        720,
        648,
    };
    /// <summary>
    /// Not sorted: index 0 is 60, index 1 is 30 and index 2 is 45, so any code that maps an index
    /// to a rate must follow this order.
    /// </summary>
    public static int[] fpsValues = {
        60,
        30,
        45,
    };

    public class StringConstants {
        public const string currentCameraView = "currentCameraView";

        /// <summary>
        /// Lowercase brand and model names. One brand can appear several times, and one redline
        /// entry has an empty model string.
        /// </summary>
        public static List<WheelDeviceModel> wheelModels = new List<WheelDeviceModel> {
            new WheelDeviceModel("thrustmaster", "ferrari"),
            new WheelDeviceModel("microsoft", "sidewinder"),
            new WheelDeviceModel("fanatec", "standard"),
            new WheelDeviceModel("fanatec", "porsche"),
            new WheelDeviceModel("fanatec", "csr"),
            new WheelDeviceModel("fanatec", "clubsport"),
            new WheelDeviceModel("frex", "simwheel"),
            new WheelDeviceModel("frex", "sim2pedal"),
            new WheelDeviceModel("frex", "sim3pedal"),
            new WheelDeviceModel("frex", "shift"),
            new WheelDeviceModel("ecci", "trackstar"),
            new WheelDeviceModel("a1", "gt"),
            new WheelDeviceModel("a1", "rs"),
            new WheelDeviceModel("a1", "gearbox"),
            new WheelDeviceModel("a1", "pro"),
            new WheelDeviceModel("act", "pro"),
            new WheelDeviceModel("act", "rs"),
            new WheelDeviceModel("redline", ""),
            new WheelDeviceModel("revzalot", "p36"),
            new WheelDeviceModel("defender", "forsage"),
            new WheelDeviceModel("atomic", "lamborghini"),
            new WheelDeviceModel("thomas", "tsw"),
            new WheelDeviceModel("cst", "pedals"),
            new WheelDeviceModel("redline", "pedals"),
        };
    }

    /// <summary>
    /// Immutable brand and model pair: both are set in the constructor and exposed only through
    /// getters.
    /// </summary>
    public class WheelDeviceModel {
        private string wheelBrand;
        private string wheelModel;

        public string WheelBrand {
            get {
                return wheelBrand;
            }
        }

        public string WheelModel {
            get {
                return wheelModel;
            }
        }

        public WheelDeviceModel(string wheelBrand, string wheelModel) {
            this.wheelBrand = wheelBrand;
            this.wheelModel = wheelModel;
        }
    }

    /// <summary>
    /// These initializers are only start-up values; each static keeps whatever was last assigned to
    /// it.
    /// </summary>
    public static bool GoingToMenu = true;
    public static bool photonLevelLoading = false;
    public static bool PracticeRace = false;
    public static int currentTrackToLoad = 3;
    public static float maxSkidVolumeScale = 0.1f;
    public static int isManual = 0;
    public static bool endlessMode = false;
    public static bool runDynoStandInMenu = false;
    public static bool isDemo = false;
    public static bool raceIsFinished = false;
    public static bool wheelInitialized = false;
    public static bool wheelIsNotAvailable = false;
    public static string steeringWheelName = "steering wheel";

    /// <summary>
    /// Null until some code assigns it, since it has no initializer.
    /// </summary>
    public static LevelData currentLevelData;

    // score settings //

    // drift fail
    public static int driftFAilScorePenalty = 10000;

    public static float finishRaceMoneyMultiplayer = 0.07f;
    public static int wallTapEventIndex = -10;
    public static int currentForceFeedbackControllerIndex = -1;
    // decal count for cars
    public const int totalDecalsCountForCars = 50;
    public const string EditorWindowName = "Drift Game";
    public const string GameName = "DriftKing";
}
