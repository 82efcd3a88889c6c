// Stand-in for Realistic Car Controller's settings asset: one shared instance, back to defaults on an engine reset.
using UnityEngine;

public class RCC_Settings
{
    private static RCC_Settings instance;

    static RCC_Settings()
    {
        Engine.OnReset += () => instance = null;
    }

    public static RCC_Settings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RCC_Settings();
            }
            return instance;
        }
    }

    public bool useAutomaticGear = true;
}
