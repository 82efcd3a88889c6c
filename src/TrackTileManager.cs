/*
 * Assigns per-track ground, road and physics materials to a track tile at startup. It picks one
 * array slot from the globally selected track number and uses that slot for every array.
 */
using UnityEngine;

public class TrackTileManager : MonoBehaviour
{
    private int materialIndex;

    [SerializeField]
    private bool isHill;

    [SerializeField]
    private bool shouldAssignMaterialAutomaticaly = true;

    [SerializeField]
    private Material[] groundMaterials;
    [SerializeField]
    private Material[] asphaltMaterials;

    [SerializeField]
    private PhysicMaterial[] nonAsphaltRoadMaterials;

    private GameObject groundObject;
    private GameObject roadObject;

    [SerializeField]
    private int maxTreeCountOnHill;

    // Start is called before the first frame update
    void Start()
    {
        if (!shouldAssignMaterialAutomaticaly)
        {
            return;
        }

        // Track numbers are offset by two: currentTrackToLoad 3 selects slot 1. Values below 2, or
        // past an array's end, throw.
        materialIndex = GameUtils.currentTrackToLoad - 2;

        if (!isHill)
        {
            // Non-hill tiles keep their ground meshes under child 0, while hills paint themselves.
            groundObject = transform.GetChild(0).gameObject;
        }
        else
        {
            groundObject = gameObject;
        }

        groundObject.GetComponent<MeshRenderer>().material = groundMaterials[materialIndex];
        groundObject.GetComponent<Collider>().material = nonAsphaltRoadMaterials[materialIndex];

        if (!isHill)
        {
            foreach (Transform child in groundObject.transform)
            {
                child.GetComponent<MeshRenderer>().material = groundMaterials[materialIndex];
                child.GetComponent<Collider>().material = nonAsphaltRoadMaterials[materialIndex];
            }
        }

        if (asphaltMaterials.Length > 0)
        {
            // The road mesh is expected at child 1.
            roadObject = transform.GetChild(1).gameObject;

            foreach (Material material in asphaltMaterials)
            {
                roadObject.GetComponent<MeshRenderer>().material = asphaltMaterials[materialIndex];
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
