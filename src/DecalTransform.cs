using UnityEngine;

/// <summary>
/// decal transform.
/// </summary>
[System.Serializable]
public class DecalTransform
{


    public Vector3 position;
    public Vector3 rotation;


    /// <summary>
    /// Instance.
    /// </summary>
    public DecalTransform(Vector3 position, Vector3 rotation)
    {

        // Vector3 is a struct, so both values are copied.
        this.position = position;
        this.rotation = rotation;

    }


}
