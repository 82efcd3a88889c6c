/*
 * Keeps the selected index into an Inspector-set array of car prefabs. It loads the index from
 * SavesManager on Start and writes it back only when saveCurrentCarIndex is called. The prev and
 * next methods step the index and return the prefab at the new position.
 */
using UnityEngine;

public class CarCatalogManager : MonoBehaviour {
    private int currentCarArrayIndex = 0;
    [SerializeField]
    private GameObject[] carsArray;
    public int CurrentCarArrayIndex {
        get { return currentCarArrayIndex; }
    }

    // Use this for initialization
    void Start() {
        resetCurrentCarIndex();
    }

    /// <summary>
    /// Throws away any unsaved stepping and reloads the stored index, or 0 when nothing is stored.
    /// </summary>
    public void resetCurrentCarIndex() {
        currentCarArrayIndex = SavesManager.GetInt("current_car_key_", 0);
    }

    public void saveCurrentCarIndex() {
        SavesManager.SetInt("current_car_key_", currentCarArrayIndex);
    }

    public GameObject getCurrentCarToInstantiate() {
        return carsArray[currentCarArrayIndex];
    }

    /// <summary>
    /// Stops at the last car instead of wrapping: with 3 cars and index 2, the index stays 2 and
    /// carsArray[2] is returned again.
    /// </summary>
    public GameObject getNextCar() {
        if (currentCarArrayIndex < carsArray.Length - 1) {
            currentCarArrayIndex++;
        }
        return carsArray[currentCarArrayIndex];
    }

    public GameObject getPrevCar() {
        if (currentCarArrayIndex > 0) {
            currentCarArrayIndex--;
        }
        return carsArray[currentCarArrayIndex];
    }

    private void setCurrentCar() {
        SavesManager.SetInt("current_car_key_", currentCarArrayIndex);
    }

    /// <summary>
    /// There is no range check, so the caller must pass a value from 0 to getTotalCarsCount() - 1
    /// before indexing with it.
    /// </summary>
    public void setCurrentCarIndex(int currentCarArrayIndex) {
        this.currentCarArrayIndex = currentCarArrayIndex;
    }

    public int getTotalCarsCount() {
        return carsArray.Length;
    }
}
