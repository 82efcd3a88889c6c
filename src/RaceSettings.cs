using UnityEngine;


public class RaceSettings : MonoBehaviour
{
  
    void Awake()
    {
        // Set in Awake so automatic gears are on before any car reads the settings in Start.
        RCC_Settings.Instance.useAutomaticGear = true;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
