/*
 * On Start, shows each listed object only in the demo build and hides it otherwise.
 */
using UnityEngine;

public class DemoGameObjectEnabler : MonoBehaviour {

    public GameObject[] objectsToEnable;
    // Use this for initialization
    void Start() {
        foreach (GameObject g in objectsToEnable) {
            g.SetActive(GameUtils.isDemo ? true : false);
        }
    }
}
