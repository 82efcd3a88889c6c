/*
 * Lazily created single shared store for the wheel's axis indices and button mapping list. The
 * private constructor means instances come only from getInstance, which builds the object on its
 * first call.
 */
using System.Collections.Generic;
using UnityEngine;

public class SteeringWheelButtonMappingIndices {

    private int steeringAxisIndex;
    private int throttleAxisIndex;
    private int brakeAxisIndex;
    /// <summary>
    /// Starts empty. WheelSettingsMenu reads entries 0 to 11 by position, so they must be filled
    /// before that menu is enabled.
    /// </summary>
    private List<SteeringWheelKeyMappingElement> buttonMappingIndexList;

    // singleton stuff
    private static SteeringWheelButtonMappingIndices _instance;
    public static SteeringWheelButtonMappingIndices getInstance() {
        if (_instance == null) {
            _instance = new SteeringWheelButtonMappingIndices();
        }
        return _instance;
    }

    private SteeringWheelButtonMappingIndices() {
        buttonMappingIndexList = new List<SteeringWheelKeyMappingElement>();
    }

    public int SteeringAxisIndex {
        get {
            return steeringAxisIndex;
        }

        set {
            steeringAxisIndex = value;
        }
    }

    public int ThrottleAxisIndex {
        get {
            return throttleAxisIndex;
        }

        set {
            throttleAxisIndex = value;
        }
    }

    public int BrakeAxisIndex {
        get {
            return brakeAxisIndex;
        }

        set {
            brakeAxisIndex = value;
        }
    }

    /// <summary>
    /// Instance property that reads and replaces the shared static. Assigning null makes the next
    /// getInstance build a fresh, empty object.
    /// </summary>
    public SteeringWheelButtonMappingIndices Instance {
        get {
            return _instance;
        }

        set {
            _instance = value;
        }
    }

    internal List<SteeringWheelKeyMappingElement> ButtonMappingIndexList {
        get {
            return buttonMappingIndexList;
        }
    }
}
