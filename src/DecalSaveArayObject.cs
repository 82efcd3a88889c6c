/*
 * Serializable record of one decal: its indices, flip sign, transform, color, and texture offset
 * and tiling.
 */
using System;
using UnityEngine;

[Serializable]
public class DecalSaveArayObject {
    public int categoryIndex, decalIndex, sideIndex;
    public int flipSign;
    public Vector3 position, rotation, scale;
    public Color color;
    public Vector2 offset, tiling;

    private float flipXDelta, flipYDelta;
    public float rotationDirectionCounter;
}
