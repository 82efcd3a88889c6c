/*
 * Component on a placed decal that records which decal it is by category, decal and side index. It
 * holds the decal GameObject and shows or hides its bounding-box meshes.
 */
using UnityEngine;

public class DecalBoundingBox : MonoBehaviour {

    private int decalIndex;
    private int categoryIndex;
    private int sideIndex;
    [SerializeField]
    private Transform[] decalBoundingBoxMeshArray;
    [SerializeField]
    private GameObject decalObject;
    public GameObject DecalObject {
        get {
            return decalObject;
        }

        set {
            decalObject = value;
        }
    }
    public int DecalIndex {
        get {
            return decalIndex;
        }

        set {
            decalIndex = value;
        }
    }

    public int CategoryIndex {
        get {
            return categoryIndex;
        }

        set {
            categoryIndex = value;
        }
    }

    public int SideIndex {
        get {
            return sideIndex;
        }

        set {
            sideIndex = value;
        }
    }

    /// <summary>
    /// Sets every listed mesh's GameObject to the same active state; an empty array does nothing.
    /// </summary>
    public void enableBoundingBox(bool enableFlag) {
        for (int i = 0; i < decalBoundingBoxMeshArray.Length; i++) {
            decalBoundingBoxMeshArray[i].gameObject.SetActive(enableFlag);
        }
    }
}
