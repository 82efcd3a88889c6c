/*
 * Applies a car's cosmetic setup: it keeps one body kit and one wheel kit active among child
 * objects and recolours the body, window, rim, outer rim and brake materials and the tyre smoke.
 * initCarVisual is the entry point for the locally owned car. It restores the saved body kit and
 * rim kit and sets driver visibility from the track. It then calls loadCarColorData, which reads
 * each part's saved html colour, falls back to the stock colour in carDataObject, and hands the
 * result to the matching Change method. Wheel colours go through per-car material copies made on
 * first use and assigned to tagged renderers under wheelsParents, while body and window colours
 * are set on renderer material slots by index. CarManager.initializeCarRPC calls the same Change
 * methods for other players' cars.
 */
using UnityEngine;

public class CarLookManager : MonoBehaviour
{
    #region private variables
    /// <summary>
    /// Each entry is one body kit root; changeBodyKit keeps exactly one of them active and indexes
    /// this array directly, so a saved body kit number must stay within its length.
    /// </summary>
    [SerializeField] private Transform[] bodyKits;
    /// <summary>
    /// Each entry is a wheel root whose children are the wheel kits in order, with the brake holder
    /// as the last child; each kit holds groups whose children are the parts tagged rimhub or
    /// outerrim that the rim colour methods search for.
    /// </summary>
    [SerializeField] private Transform[] wheelsParents;
    [SerializeField] private CarDataStorage carDataObject;
    [SerializeField] private Material mainMaterial;
    [SerializeField] private Material[] trackMaterials;
    [SerializeField] private MeshRenderer carMainMesh;
    [SerializeField] private MeshRenderer[] carExtraMeshes;
    /// <summary>
    /// Parallel to carExtraMeshes: entry i is the material slot painted on carExtraMeshes[i], so it
    /// needs at least as many entries as carExtraMeshes.
    /// </summary>
    [SerializeField] private int[] carExtraMeshMaterialIndices;
    [SerializeField] private MeshRenderer carWindowMesh;
    /// <summary>
    /// Slot in carMainMesh's materials that holds the body paint; it must be a valid slot index for
    /// that mesh.
    /// </summary>
    [SerializeField] private int carMainMaterialIndexInMesh;
    /// <summary>
    /// Window slot on carMainMesh; a negative value skips the main-mesh window step in
    /// ChangeWindowsColor.
    /// </summary>
    [SerializeField] private int carWindowMaterialIndexInMesh;
    /// <summary>
    /// Extra window slots on carMainMesh; when this has any entries, ChangeWindowsColor leaves
    /// carWindowMesh alone.
    /// </summary>
    [SerializeField] private int[] windowMeshExtramaterialIndices;
    /// <summary>
    /// Slot to colour on carWindowMesh; the default -1 colours every material there that has _Color
    /// or _VehicleColor.
    /// </summary>
    [SerializeField] private int windowMeshMaterialIndex = -1;
    [SerializeField] private Material disksMaterial;
    [SerializeField] private Material outerDiskMaterial;
    [SerializeField] private Material breaksMaterial;
    /// <summary>
    /// Per-car copies of the three wheel material assets, created on the first colour change and
    /// then reused, so all rims of this car share one recoloured material.
    /// </summary>
    private Material disksMaterialInstance, outerDiskMaterialInstance, breaksMaterialInstance;
    [SerializeField] private Material windowMaterial;
    [SerializeField] private Transform mainColorMaterials;
    [SerializeField] private Transform windowMaterials;
    [SerializeField] private MeshRenderer[] carDisksMaterial;
    [SerializeField] private Cubemap[] trackCubeMaps;
    [SerializeField] private Cubemap menuCubemap;
    [SerializeField] private GameObject interiorGameObject;
    [SerializeField] private GameObject driverObject;
    private RCC_CarControllerV3 carController;
    private Color carCurrentColor;
    private Color rimsCurrentColor;
    private Color outerRimsCurrentColor;
    private Color breaksCurrentColor;
    private Color windowsColor;
    private Color smokeColor;
    /// <summary>
    /// Stock colours taken from carDataObject during loadCarColorData, kept so callers can read the
    /// original look through the Default properties.
    /// </summary>
    private Color defaultcarCurrentColor;
    private Color defaultrimsCurrentColor;
    private Color defaultouterRimsCurrentColor;
    private Color defaultbreaksCurrentColor;
    private Color defaultwindowsColor;
    private Color defaultsmokeColor;

    /// <summary>
    /// Html colour text in #RRGGBBAA form, either read from saves or built from the stock colour;
    /// loadCarColorData sets each one alongside its colour.
    /// </summary>
    private string rimColorSaveString = "";
    private string outerRimsColorSaveString = "";
    private string breaksColorSaveString = "";
    private string carColorSaveString = "";
    private string windowColorSaveString = "";
    private string smokeColorSaveString = "";
    [SerializeField] private MeshRenderer[] breaksMeshes;
    [SerializeField] private GameObject tireBurnutParticleObject;
    /// <summary>
    /// Wheel kit index restored in initCarVisual from the save key ending in _rims_unlocked_index.
    /// </summary>
    private int currentDisksKitNumber;
    #endregion

    #region Getters&Setters
    public CarDataStorage CarDataObject
    {
        get { return carDataObject; }
    }

    public Color CarCurrentColor
    {
        get { return carCurrentColor; }
        set { carCurrentColor = value; }
    }

    public Color RimsCurrentColor
    {
        get { return rimsCurrentColor; }
        set { rimsCurrentColor = value; }
    }

    public Color BreaksCurrentColor
    {
        get { return breaksCurrentColor; }
        set { breaksCurrentColor = value; }
    }

    public Color OuterRimsCurrentColor
    {
        get { return outerRimsCurrentColor; }
        set { outerRimsCurrentColor = value; }
    }

    public Color WindowsColor
    {
        get { return windowsColor; }
        set { windowsColor = value; }
    }

    public Color SmokeColor
    {
        get { return smokeColor; }
        set { smokeColor = value; }
    }
    public string RimColorSaveString
    {
        get
        {
            return rimColorSaveString;
        }

        set
        {
            rimColorSaveString = value;
        }
    }
    public string OuterRimsColorSaveString
    {
        get
        {
            return outerRimsColorSaveString;
        }

        set
        {
            outerRimsColorSaveString = value;
        }
    }
    public string BreaksColorSaveString
    {
        get
        {
            return breaksColorSaveString;
        }

        set
        {
            breaksColorSaveString = value;
        }
    }
    public string CarColorSaveString
    {
        get
        {
            return carColorSaveString;
        }

        set
        {
            carColorSaveString = value;
        }
    }
    public string WindowColorSaveString
    {
        get
        {
            return windowColorSaveString;
        }

        set
        {
            windowColorSaveString = value;
        }
    }
    public string SmokeColorSaveString
    {
        get
        {
            return smokeColorSaveString;
        }

        set
        {
            smokeColorSaveString = value;
        }
    }

    public int CurrentDisksKitNumber
    {
        set
        {
            currentDisksKitNumber = value;
        }

        get
        {
            return currentDisksKitNumber;
        }
    }

    public Color DefaultcarCurrentColor
    { get { return defaultcarCurrentColor; } }

    public Color DefaultrimsCurrentColor
    { get { return defaultrimsCurrentColor; } }

    public Color DefaultouterRimsCurrentColor
    { get { return defaultouterRimsCurrentColor; } }

    public Color DefaultbreaksCurrentColor
    { get { return defaultbreaksCurrentColor; } }

    public Color DefaultwindowsColor
    { get { return defaultwindowsColor; } }

    public Color DefaultsmokeColor
    { get { return defaultsmokeColor; } }
    #endregion
    #region Unity Event Functions
    private void Start()
    {
    }

    #endregion
    #region Public Methods

    /// <summary> Load car colors from saved data, if not uses the ones defined in carDataStorage
    /// </summary>
    public void loadCarColorData()
    {
        // The car name prefixes every save key below, so each car keeps its own colour set.
        string carName = GetComponent<CarManager>().carName;
        // Each of the six parts follows the same order: record the stock colour, build its html
        // fallback, read the saved string with that fallback, then apply the colour only if the
        // string parses, so a malformed saved value leaves that part's material as it was.
        defaultrimsCurrentColor = carDataObject.wheelsColor;
        // ToHtmlStringRGBA gives eight hex digits without a hash, so the prefix makes a string
        // TryParseHtmlString accepts; for example, opaque white becomes #FFFFFFFF.
        string rimsDefaultColorString = "#" + ColorUtility.ToHtmlStringRGBA(carDataObject.wheelsColor);

        rimsCurrentColor = Color.white;
        rimColorSaveString = SavesManager.GetString(carName + "_rims_color_unlocked", rimsDefaultColorString);
        if (ColorUtility.TryParseHtmlString(rimColorSaveString, out rimsCurrentColor))
            ChangeDisksColor(rimsCurrentColor);

        defaultouterRimsCurrentColor = carDataObject.outerRimsColor;
        outerRimsColorSaveString = "#" + ColorUtility.ToHtmlStringRGBA(carDataObject.outerRimsColor);
        outerRimsCurrentColor = Color.white;
        outerRimsColorSaveString = SavesManager.GetString(carName + "outer_rims_color_unlocked", outerRimsColorSaveString);
        if (ColorUtility.TryParseHtmlString(outerRimsColorSaveString, out outerRimsCurrentColor))
            ChangeOuterDisksColor(outerRimsCurrentColor);

        defaultbreaksCurrentColor = carDataObject.breaksColor;
        breaksColorSaveString = "#" + ColorUtility.ToHtmlStringRGBA(carDataObject.breaksColor);
        breaksCurrentColor = Color.white;
        breaksColorSaveString = SavesManager.GetString(carName + "_breaks_color_unlocked", breaksColorSaveString);
        if (ColorUtility.TryParseHtmlString(breaksColorSaveString, out breaksCurrentColor))
            ChangeBreaksColor(breaksCurrentColor);

        defaultcarCurrentColor = carDataObject.carMainColor;
        carColorSaveString = "#" + ColorUtility.ToHtmlStringRGBA(carDataObject.carMainColor);
        carCurrentColor = Color.white;
        carColorSaveString = SavesManager.GetString(carName + "_car_color_unlocked", carColorSaveString);
        if (ColorUtility.TryParseHtmlString(carColorSaveString, out carCurrentColor))
            ChangeCarMainColor(carCurrentColor);

        defaultwindowsColor = carDataObject.windowsColor;
        windowColorSaveString = "#" + ColorUtility.ToHtmlStringRGBA(carDataObject.windowsColor);
        windowsColor = carDataObject.windowsColor;
        windowColorSaveString = SavesManager.GetString(carName + "_windows_color_unlocked", windowColorSaveString);
        if (ColorUtility.TryParseHtmlString(windowColorSaveString, out windowsColor))
            ChangeWindowsColor(windowsColor);

        defaultsmokeColor = carDataObject.smokeColor;
        smokeColorSaveString = "#" + ColorUtility.ToHtmlStringRGBA(carDataObject.smokeColor);
        smokeColor = carDataObject.smokeColor;
        smokeColorSaveString = SavesManager.GetString(carName + "_smoke_color_unlocked", smokeColorSaveString);
        // ChangeSmokeColor replaces the alpha with the saved opacity, so the alpha stored in this
        // string is not the one shown.
        if (ColorUtility.TryParseHtmlString(smokeColorSaveString, out smokeColor))
            ChangeSmokeColor(smokeColor);
    }

    /// <summary> Init car visual parts from the carDataStorage data and saved data, set wheelsKit, driver visibility, colors
    /// </summary>
    public void initCarVisual()
    {
        // Only the local player's car reads local saves; a car owned by another client in the same
        // Photon room returns here and can be dressed from that player's data by
        // CarManager.initializeCarRPC.
        if (Photon.Pun.PhotonNetwork.IsConnected && Photon.Pun.PhotonNetwork.InRoom && !GetComponent<Photon.Pun.PhotonView>().IsMine)
        { return; }

        // The saved body kit choice is shown again, as the saved rims are below.
        int currentBodykit = SavesManager.GetInt(carDataObject.LastUnlockedBodyKitKey, 0);
        changeBodyKit(currentBodykit);
        currentDisksKitNumber = carDataObject.wheelsKitIndex;

        updateDriverVisibility();

        // Saved rim kit index, 0 when nothing is saved; changeWheelsKit below ignores an index
        // that some wheel root cannot show.
        currentDisksKitNumber = SavesManager.GetInt(GetComponent<CarManager>().carName + "_rims_unlocked_index", 0);
        changeWheelsKit(currentDisksKitNumber);
        // Colours can come after the kit switch because the colour methods reach every kit under
        // wheelsParents, active or not, since foreach over a Transform visits inactive children
        // too.
        loadCarColorData();
    }

    public void updateDriverVisibility()
    {
        // The driver is shown when the track index is above 1, hidden for 0 and 1.
        if (GameUtils.currentTrackToLoad > 1)
        {
            if (driverObject != null)
                driverObject.SetActive(true);
        }
        else
        {
            if (driverObject != null)
                driverObject.SetActive(false);
        }
    }

    public void ChangeSmokeColor(Color newColor)
    {
        // Opacity is a single setting shared by all cars, and with no saved value the smoke is
        // fully opaque; for example, a saved 0.5 turns (1, 0, 0, 1) into (1, 0, 0, 0.5).
        float opacity = SavesManager.GetFloat("smokeOpacity", 1f);
        newColor = new Color(newColor.r, newColor.g, newColor.b, opacity);
        // The controller is looked up on first use and cached in carController for later calls.
        if (carController == null)
            carController = GetComponent<RCC_CarControllerV3>();
        // Smoke is recoloured only on cars that have a tyre smoke object assigned, and the colour
        // is then pushed to every wheel collider of the controller.
        if (tireBurnutParticleObject != null)
        {
            foreach (RCC_WheelCollider wheel in carController.allWheelColliders)
                wheel.SmokeColor = newColor;
        }
    }

    public void ChangeWindowsColor(Color newColor, int index = -1)
    {
        // Three sources of window material are tried: a single window slot on the main mesh, a
        // list of extra slots on the main mesh, and a separate window mesh that is used only when
        // that list is empty.
        if (carWindowMaterialIndexInMesh >= 0)
        {
            // A material with _Color gets its diffuse, specular and rim colour set together;
            // otherwise _VehicleColor is used, and a material with neither property is left
            // unchanged.
            if (carMainMesh.materials[carWindowMaterialIndexInMesh].HasProperty("_Color"))
            {
                carMainMesh.materials[carWindowMaterialIndexInMesh].SetColor("_Color", newColor);
                carMainMesh.materials[carWindowMaterialIndexInMesh].SetColor("_SpecColor", newColor);
                carMainMesh.materials[carWindowMaterialIndexInMesh].SetColor("_RimColor", newColor);
            }
            else if (carMainMesh.materials[carWindowMaterialIndexInMesh].HasProperty("_VehicleColor"))
            {
                carMainMesh.materials[carWindowMaterialIndexInMesh].SetColor("_VehicleColor", newColor);
            }
        }

        if (windowMeshExtramaterialIndices.Length > 0)
        {
            for (int i = 0; i < windowMeshExtramaterialIndices.Length; i++)
            {
                if (carMainMesh != null)
                {
                    if (carMainMesh.materials[windowMeshExtramaterialIndices[i]].HasProperty("_Color"))
                    {
                        carMainMesh.materials[windowMeshExtramaterialIndices[i]].SetColor("_Color", newColor);
                        carMainMesh.materials[windowMeshExtramaterialIndices[i]].SetColor("_SpecColor", newColor);
                        carMainMesh.materials[windowMeshExtramaterialIndices[i]].SetColor("_RimColor", newColor);
                    }
                    else if (carMainMesh.materials[windowMeshExtramaterialIndices[i]].HasProperty("_VehicleColor"))
                    {
                        carMainMesh.materials[windowMeshExtramaterialIndices[i]].SetColor("_VehicleColor", newColor);
                    }
                }
            }
        }

        if (carWindowMesh != null && windowMeshExtramaterialIndices.Length == 0)
        {
            // The array is read once, edited, and assigned back, so all edits land on this
            // renderer's materials in one step.
            Material[] allMaterials = carWindowMesh.materials;

            if (windowMeshMaterialIndex >= 0)
            {
                allMaterials[windowMeshMaterialIndex].SetColor("_Color", newColor);
                allMaterials[windowMeshMaterialIndex].SetColor("_SpecColor", newColor);
                allMaterials[windowMeshMaterialIndex].SetColor("_RimColor", newColor);
            }
            else
            {
                // With no slot index set, every material on the window mesh that exposes a known
                // colour property is tinted.
                foreach (Material material in allMaterials)
                {
                    if (material.HasProperty("_Color"))
                    {
                        material.SetColor("_Color", newColor);
                        material.SetColor("_SpecColor", newColor);
                        material.SetColor("_RimColor", newColor);
                    }
                    else if (material.HasProperty("_VehicleColor"))
                        material.SetColor("_VehicleColor", newColor);
                }
            }
            carWindowMesh.materials = allMaterials;
        }
    }
    /// <summary> Change the car main color
    /// </summary>
    /// <param name="newColor"> Color to change to </param>
    /// <param name="index"> index of the color material in the car visual prefab, set to -1 if there's only one color material</param>
    public void ChangeCarMainColor(Color newColor, int index = -1)
    {
        // Renderer.materials gives this renderer its own material copies, so the paint change
        // affects this car only and leaves the shared asset alone.
        if (carMainMesh.materials[carMainMaterialIndexInMesh].HasProperty("_Color"))
        {
            carMainMesh.materials[carMainMaterialIndexInMesh].SetColor("_Color", newColor);
            carMainMesh.materials[carMainMaterialIndexInMesh].SetColor("_SpecColor", newColor);
            carMainMesh.materials[carMainMaterialIndexInMesh].SetColor("_RimColor", newColor);
        }
        else if (carMainMesh.materials[carMainMaterialIndexInMesh].HasProperty("_VehicleColor"))
            carMainMesh.materials[carMainMaterialIndexInMesh].SetColor("_VehicleColor", newColor);

        if (carExtraMeshes.Length > 0)
        {
            // On each extra mesh only the slot named in carExtraMeshMaterialIndices is painted,
            // and the inner loop stops once it is; if that slot number is beyond the mesh's
            // material count, nothing on that mesh changes.
            for (int i = 0; i < carExtraMeshes.Length; i++)
            {
                Material[] allMaterials = carExtraMeshes[i].materials;
                for (int j = 0; j < allMaterials.Length; j++)
                {
                    if (j == carExtraMeshMaterialIndices[i])
                    {
                        if (carExtraMeshes[i].materials[j].HasProperty("_Color"))
                        {
                            carExtraMeshes[i].materials[j].SetColor("_Color", newColor);
                            carExtraMeshes[i].materials[j].SetColor("_SpecColor", newColor);
                            carExtraMeshes[i].materials[j].SetColor("_RimColor", newColor);
                            break;
                        }
                        else if (carExtraMeshes[i].materials[j].HasProperty("_VehicleColor"))
                        {
                            carExtraMeshes[i].materials[j].SetColor("_VehicleColor", newColor);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary> Change the disks(rims) color,
    /// </summary>
    /// <param name="newColor"> Color to change to </param>
    /// <param name="index"> index of the color material in the car visual prefab, set to -1 if there's only one color material</param>
    public void ChangeDisksColor(Color newColor, int index = -1)
    {
        // One instance, made on the first call and recoloured on later ones, is shared by every rim
        // hub on this car, leaving the disksMaterial asset unchanged.
        if (disksMaterialInstance == null)
            disksMaterialInstance = new Material(disksMaterial);
        Material materialToUse = disksMaterialInstance;
        if (materialToUse.HasProperty("_Color"))
        {
            materialToUse.SetColor("_Color", newColor);
            materialToUse.SetColor("_RimColor", newColor);
        }
        else if (materialToUse.HasProperty("_VehicleColor"))
            materialToUse.SetColor("_VehicleColor", newColor);

        // Walks four levels (wheel root, wheel kit, group, part); only parts tagged rimhub take
        // the material, and each gets the shared instance, so a later call recolours them all at
        // once.
        foreach (Transform wheelsKitTransform in wheelsParents)
        {
            foreach (Transform wheelParentsTransform in wheelsKitTransform)
            {
                foreach (Transform wheelGroupTransform in wheelParentsTransform)
                {
                    foreach (Transform wheelTransform in wheelGroupTransform)
                    {
                        if (wheelTransform.tag == "rimhub")
                            wheelTransform.GetComponent<MeshRenderer>().material = materialToUse;
                    }
                }
            }
        }
    }

    /// <summary> Change the outer disks(rims) color,
    /// </summary>
    /// <param name="newColor"> Color to change to </param>
    /// <param name="index"> index of the color material in the car visual prefab, set to -1 if there's only one color material</param>
    public void ChangeOuterDisksColor(Color newColor, int index = -1)
    {
        // This is a per-car copy made on first use, like the rim hub one, and kept separately so
        // the outer rims can differ in colour.
        if (outerDiskMaterialInstance == null)
            outerDiskMaterialInstance = new Material(outerDiskMaterial);
        Material materialToUse = outerDiskMaterialInstance;
        // Only _Color and _RimColor are set here; a material lacking _Color keeps its colour.
        if (materialToUse.HasProperty("_Color"))
        {
            materialToUse.SetColor("_Color", newColor);
            materialToUse.SetColor("_RimColor", newColor);
        }

        foreach (Transform wheelsKitTransform in wheelsParents)
        {
            foreach (Transform wheelParentsTransform in wheelsKitTransform)
            {
                foreach (Transform wheelGroupTransform in wheelParentsTransform)
                {
                    foreach (Transform wheelTransform in wheelGroupTransform)
                    {
                        // Only parts tagged outerrim are changed, in every kit including the
                        // inactive ones.
                        if (wheelTransform.tag == "outerrim")
                            wheelTransform.GetComponent<MeshRenderer>().material = materialToUse;
                    }
                }
            }
        }
    }

    /// <summary> Change the breaks color from the rim
    /// </summary>
    /// <param name="newColor"> Color to change to </param>
    /// <param name="index"> index of the color material in the car visual prefab, set to -1 if there's only one color material</param>
    public void ChangeBreaksColor(Color newColor, int index = -1)
    {
        if (breaksMaterialInstance == null)
            breaksMaterialInstance = new Material(breaksMaterial);
        Material materialToUse = breaksMaterialInstance;
        if (materialToUse.HasProperty("_Color"))
            materialToUse.SetColor("_Color", newColor);
        else if (materialToUse.HasProperty("_VehicleColor"))
            materialToUse.SetColor("_VehicleColor", newColor);

        // The brake renderer is the first child of the last child of each wheel root, so every
        // root needs that layout; one brake material serves all kits.
        for (int i = 0; i < wheelsParents.Length; i++)
        {
            Transform wheelsKitTransform = wheelsParents[i];
            int lastChildIndex = wheelsKitTransform.childCount - 1;
            wheelsKitTransform.GetChild(lastChildIndex).GetChild(0).GetComponent<MeshRenderer>().material = materialToUse;
        }
    }

    /// <summary> Enables the index body kit visuals 
    /// </summary>
    public void changeBodyKit(int index)
    {
        // All kits are hidden first so exactly one remains active afterwards; the index must be
        // within bodyKits.
        foreach (Transform bodyKitTransform in bodyKits)
            bodyKitTransform.gameObject.SetActive(false);

        bodyKits[index].gameObject.SetActive(true);
        carDataObject.bodyKitIndex = index;
    }

    /// <summary> Enables the index wheels kit visuals 
    /// </summary>
    public void changeWheelsKit(int index)
    {
        // Every wheel root must have a wheel set at this index (its last child is the brake holder),
        // otherwise nothing changes; it prevents some roots switching while others cannot.
        if (index < 0)
            return;
        // For example, a root with four children has kits 0 to 2, and index 3 would be its brake
        // holder, so that index makes the method return before anything is hidden.
        foreach (Transform wheelsKitTransform in wheelsParents)
        {
            if (index >= wheelsKitTransform.childCount - 1)
                return;
        }

        for (int i = 0; i < wheelsParents.Length; i++)
        {
            Transform wheelsKitTransform = wheelsParents[i];
            // The last child is skipped so the brake holder stays visible whatever kit is chosen.
            for (int j = 0; j < wheelsKitTransform.childCount - 1; j++)
                wheelsKitTransform.GetChild(j).gameObject.SetActive(false);
        }

        foreach (Transform wheelsKitTransform in wheelsParents)
            wheelsKitTransform.GetChild(index).gameObject.SetActive(true);

        // This is recorded only after a successful switch, because the early returns leave it
        // untouched.
        carDataObject.wheelsKitIndex = index;
    }
    #endregion
}
