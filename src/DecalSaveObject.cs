/*
 * Serializable list of decal records that starts out as an empty list rather than null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DecalSaveObject {
    public List<DecalSaveArayObject> decalObjectsList;
    public DecalSaveObject() {
        decalObjectsList = new List<DecalSaveArayObject>();
    }
}
