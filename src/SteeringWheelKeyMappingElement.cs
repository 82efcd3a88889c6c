/*
 * Pairs a button name with a button index. Both are set in the constructor and can be changed
 * later through the properties.
 */
using UnityEngine;

class SteeringWheelKeyMappingElement {

    private int buttonIndex;
    private string buttonName;

    public SteeringWheelKeyMappingElement(string buttonName, int buttonIndex) {
        this.buttonName = buttonName;
        this.buttonIndex = buttonIndex;
    }

    public int ButtonIndex {
        get => buttonIndex;
        set => buttonIndex = value;
    }

    public string ButtonName {
        get => buttonName;
        set => buttonName = value;
    }
}
