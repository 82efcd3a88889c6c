/*
 * Asset listing vinyl groups, each holding materials with a thumbnail sprite and X and Y flip
 * deltas.
 */
using UnityEngine;

[System.Serializable]
public class VynilMaterialData
{
    public Material material ;
    public Sprite thumb ;
    public float flipXDelta ;
    public float flipYDelta ;
}

[System.Serializable]
public class VynilDataObject
{
    public VynilMaterialData[] vynilMaterialArray;
}

[CreateAssetMenu(fileName = "VynilData", menuName = "Game/VynilsData", order = 5)]
public class VynilsData : ScriptableObject
{
    public VynilDataObject[] vynils ;
}
