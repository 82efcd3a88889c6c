using UnityEngine;

/// <summary>
/// Adds nothing to WheelMappingUIComponent.
/// </summary>
public class KeyboardAndGamePadMappingUiComponent : WheelMappingUIComponent
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
