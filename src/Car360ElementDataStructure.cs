/*
 * Car configuration asset that holds the car's colours, its chosen colour, body kit and wheel
 * indices, upgrade percentage tables, engine swap and unlock prices, wheel and suspension setup
 * values, and the key strings for customization. Two small serializable classes wrap a price array
 * and a value array so that arrays of arrays can be shown and saved in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class DynoUnlockPriceData
{
    public int[] dynoParameterPrices;

}

[System.Serializable]
public class DynoParameterDataValue
{
    public float[] dynoParameterValues;
}





[CreateAssetMenu(fileName = "CarData", menuName = "Cars/CarData", order = 1)]
public class CarDataStorage : ScriptableObject
{

    [Header("Car Look")]
    public string objectName = "CarData";

    
    
    public Color windowsColor = Color.black;
    public Color smokeColor = Color.white;

    [Header("Engine Power percentage increase values")]
    public float[] enginePowerPercentageIncreaseValues;

    [Header("Max speed percentage increase values")]
    public float[] maxSpeedPercentageIncreaseValues;

    [Header("Weight gain Percentage increase values")]
    public int[] weightGainPercentageValues;

    [Header("Engine swap prices")]
    public int[] powerUpPrices;

    public Color carMainColor;
    public Color wheelsColor;
    public Color outerRimsColor;
    public Color breaksColor;

    public int mainColorIndex;
    public int wheelsColorIndex;
    public int breaksColorIndex;

    public int bodyKitIndex;
    public int wheelsKitIndex;

    [Header("Dyno")]

    public float frontOffset;
    public float rearOffset;
    public float frontCamber;
    public float rearCamber;
    public float frontSuspensionDistances;
    public float rearSuspensionDistances;
    public float frontSuspensionDampers;
    public float rearSuspensionDampers;
    public float frontSuspensionSprings;
    public float rearSuspensionSprings;

    [Header("Prices")]

    public int rimsUnlockPrice;
    public int bodyColorUnlockPrice;
    /// <summary>
    /// Field initializers only seed newly created assets, and values saved on an asset replace
    /// them.
    /// </summary>
    public int[] bodyKitUnlockPrices = new int[] { 5000, 10000 };

    public DynoUnlockPriceData[] DynoUnlockPrices;

    [Header("CarCustomizationKeys")]

    public string BodyKitKey;
    public string RimKey;

    public string LastUnlockedRimKey;
    public string LastUnlockedBodyKitKey;

    [Header("DynoCustomizationKeys")]

    public string[] DynoCustomizationKeys;

    public string[] LastUnlockedDynoKeys;

    [Header("DynoParameterValues")]

    public DynoParameterDataValue[] dynoParamterDataValues;


}
