/*
 * On Start, hides each listed object in the demo build and shows it in the full build.
 */
using UnityEngine;

public class DemoGameObjectDisabler : MonoBehaviour {

    public GameObject[] objectsToDisable;
    // Use this for initialization
    void Start() {
        foreach (GameObject g in objectsToDisable) {
            g.SetActive(GameUtils.isDemo ? false : true);
        }
    }
}
