/*
 * Keeps a single car on display. The car is built from the prefab CarCatalogManager picks, placed
 * at carInstantiatePoint, parented under this transform and, when it has an RCC controller, has
 * its dyno set up, its Photon network component disabled and its controller paused. Each rebuild
 * fills the name, speed and weight labels, then notifies CarSelectionMenu and the customization
 * manager. nextCar moves a local copy of the catalog index within bounds, writes it back and
 * rebuilds. resetCarStand resets the catalog index and rebuilds, and selectCar asks the catalog to
 * save the index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CarStandProperty : MonoBehaviour
{
    [SerializeField] float carRotateSpeed = 0.05f;
    [SerializeField] GameObject[] carPrefabsArray;
    [SerializeField] Transform carInstantiatePoint;

    private int currentCarIndex;
    [SerializeField] int currentIndexToRotate;

    [SerializeField] Transform cylinderStand;


    [SerializeField] Text carNameTextLabel;
    [SerializeField] Text carEngineRpmTextLabel;
    [SerializeField] Text carSpeedTextLabel;
    [SerializeField] Text carWeightLabel;
    [SerializeField] CarSelectionMenu carSelectionMenu;
    [SerializeField] CarCustomizationManager carCustomizationManager;

    private bool carsAreDisabled;
    public int CurrrentIndexToRotate
    {
         set 
         { 
             currentIndexToRotate = value; 
         }       
    }
    public bool CarsAreDisabled
    {
        get
        {
            return carsAreDisabled;
        }
        set
        {
            carsAreDisabled = value;
        }
    }

    private GameObject currentCar;
    private float startRotateSpeed = 0.05f;
    [SerializeField] CarCatalogManager carCatalogManager;
    private void Awake()
    {
        // The track index is the active scene's build index minus 2, for example build index 3
        // gives 1.
        GameUtils.currentTrackToLoad = SceneManager.GetActiveScene().buildIndex - 2;
        // The first car is already built in Awake, before any Start runs.
        resetCarStand();
    }

    public void selectCar()
    {
        carCatalogManager.saveCurrentCarIndex();
    }

    public void resetCarStand()
    {
        carCatalogManager.resetCurrentCarIndex();
        // nextCar steps this local copy and writes it back to the catalog.
        currentCarIndex = carCatalogManager.CurrentCarArrayIndex;
        // On the first call from Awake there is no car yet to destroy.
        if (currentCar)
        {
            Destroy(currentCar);
        }
        createCar();
    }

    public int getCurrentCarIndex()
    {
        return carCatalogManager.CurrentCarArrayIndex;
    }
    private void createCar()
    {
        currentCar = Instantiate(carCatalogManager.getCurrentCarToInstantiate(), carInstantiatePoint.position, carInstantiatePoint.localRotation);
        currentCar.transform.SetParent(transform);
        RCC_CarControllerV3 rccCarControllerV3 = currentCar.GetComponent<RCC_CarControllerV3>();
        // Without an RCC controller the car is neither paused nor is carsAreDisabled set.
        if (rccCarControllerV3 != null)
        {
            rccCarControllerV3.GetComponent<CarDynoManager>().initDyno(true);
            rccCarControllerV3.GetComponent<RCC_PhotonNetwork>().enabled = false;
            rccCarControllerV3.PauseCarController(true);
            carsAreDisabled = true;
        }
        // The arrows show which way more cars exist. With 3 cars, index 0 gives "Name >", index 1
        // gives "< Name >" and index 2 gives "< Name".
        carNameTextLabel.text = (carCatalogManager.CurrentCarArrayIndex == 0?"":"< ") + rccCarControllerV3.GetComponent<CarManager>().carName + (carCatalogManager.CurrentCarArrayIndex == carCatalogManager.getTotalCarsCount() - 1 ? "" : " >");
        // The label gets CarManager.convertRpmToSpeed applied to maxEngineRPM.
        carEngineRpmTextLabel.text = CarManager.convertRpmToSpeed(rccCarControllerV3.maxEngineRPM).ToString();
        carSpeedTextLabel.text = rccCarControllerV3.orgMaxSpeed.ToString()+" km/h";
        // Mass is truncated, not rounded: 1299.8 shows as "1299 kg".
        carWeightLabel.text = ((int)(rccCarControllerV3.GetComponent<Rigidbody>().mass)).ToString()+" kg";
        carSelectionMenu.onCarChanged(currentCar.GetComponent<CarManager>());
        currentCar.GetComponent<CarLookManager>().initCarVisual();
        // The chassis sliders tune the car on the stand.
        if (carCustomizationManager != null)
            carCustomizationManager.initCar(rccCarControllerV3);
    }

    void Start()
    {
        
    }

    public void nextCar(int index)
    {
        bool canSwitch = false;
        // A step is taken only if its sign points toward an index still inside the catalog. With 5
        // cars at index 4, +1 is ignored. CarSelectionMenu passes only ±1.
        if(index < 0 && currentCarIndex > 0)
        {
            canSwitch = true;
        }
        if (index > 0 && currentCarIndex < carCatalogManager.getTotalCarsCount()-1)
        {
            canSwitch = true;
        }
        if (canSwitch)
        {
            currentCarIndex += index;
            carCatalogManager.setCurrentCarIndex(currentCarIndex);
            // The old car is destroyed before the new one is built, so only one car sits under the
            // stand.
            Destroy(currentCar);
            createCar();
        }   
    }

    private void disableCars()
    {
        foreach(Transform c in transform)
        {
            if(c.GetComponent<RCC_CarControllerV3>() != null)
            {
            }
        }
        
    }

    public void pauseCars()
    {
        RCC_CarControllerV3 rccCarControllerV3 = currentCar.GetComponent<RCC_CarControllerV3>();
        if (rccCarControllerV3 != null)
        {
            rccCarControllerV3.PauseCarController(true);
            carsAreDisabled = true;
        }
    }

    void Update()
    {
    }

    private void RotateCar()
    {
        // Each call turns the child at currentIndexToRotate and the cylinder by carRotateSpeed
        // degrees about Y.
        transform.GetChild(currentIndexToRotate).Rotate(0, carRotateSpeed, 0);
        cylinderStand.Rotate(0, carRotateSpeed, 0);
    }

    private Vector3 prevMousePos = Vector3.zero;

    private float lastSignOfRotation = -1;

    private void ManualRotate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            prevMousePos = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            // While dragging, speed is the negated horizontal mouse delta over 5. A 10 pixel move
            // right gives -2 degrees per call.
            float mouseDeltaX = Input.mousePosition.x - prevMousePos.x;
            lastSignOfRotation = Mathf.Sign(mouseDeltaX);
            carRotateSpeed = -(mouseDeltaX / 5f);
            prevMousePos = Input.mousePosition;
        }
        else
        {
            carRotateSpeed = lastSignOfRotation * startRotateSpeed;
            // Without a drag, a nonzero raw Horizontal2 axis sets the speed to its negation.
            // Otherwise speed becomes 0.
            float keyboardVal = Input.GetAxisRaw("Horizontal2");
            if (keyboardVal != 0)
            {
                carRotateSpeed = -keyboardVal;
            }
            else
            {
                carRotateSpeed = 0;
            }
        }      
    }

    public GameObject getCurrentCarObject()
    {
        return currentCar;
    }

    public RCC_CarControllerV3 getCurrentCarController()
    {
        // Reads the controller from whichever car is currently on the stand.
        return currentCar.GetComponent<RCC_CarControllerV3>();
    }
}
