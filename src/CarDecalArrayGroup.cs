/*
 * Serializable wrapper that holds a list of DecalSaveObject decal groups.
 */
using System.Collections.Generic;

[System.Serializable]
public class CarDecalArrayGroup {
    public List<DecalSaveObject> carDecalGroupArray;
}
