/*
 * Lets a player place, edit, mirror and delete decals on a car, and stores them as JSON under a
 * per-car save key. Each decal is a bounding-box object parented under one of five side children
 * of decalBoundingBoxParent, with a decal prefab instance as the box's child, and the live list
 * allDecalObjectsList holds those boxes. create or modify opens an edit session, then Update polls
 * input each frame to move, rotate, scale, stretch, flip or mirror the box under edit. set commits
 * the box to the list and writes the whole list as one group, and discard ends the session.
 * initialize rebuilds the list from one saved group in saved order, and deleteDecal uses one index
 * for both the list and that group, so the two orders must match.
 */
using Knife.DeferredDecals;
using Photon.Pun;
using UnityEngine;

#nullable disable
/// <summary>
/// Keeps one edit session at a time: currentDecal, boundingBox and the mirror pair are the objects
/// under edit, and the index fields describe them.
/// </summary>
public class CarDecalManager : MonoBehaviour
{
  /// <summary>
  /// Local units per second; move multiplies it by input and Time.deltaTime, e.g. 0.5 * 1 * 0.02 =
  /// 0.01 units in a 50 fps frame.
  /// </summary>
  private float decalMoveSpeed = 0.5f;
  /// <summary>
  /// Degrees per second for rotate: at 30 and a 0.02 s frame, the decal turns 0.6 degrees.
  /// </summary>
  private float decalRotateSpeed = 30f;
  /// <summary>
  /// Scale units per second for scale and stretch; every resulting axis is clamped to
  /// minScale..maxScale.
  /// </summary>
  private float decalScaleSpeed = 0.5f;
  /// <summary>
  /// Saved group index read in Start; -1 makes initialize load no group.
  /// </summary>
  private int currentCarDecalGroupIndex = -1;
  /// <summary>
  /// While true, the next saveDecalList appends a new group; that save clears it, so later saves
  /// overwrite the group at currentDecalGroupIndexToEdit.
  /// </summary>
  private bool creatingNewDecal = true;
  /// <summary>
  /// Update does nothing unless this is true; create and modify set it and discard clears it.
  /// </summary>
  private bool editing;
  /// <summary>
  /// True when the session came from modify, so set replaces a list entry instead of appending, and
  /// discard keeps the box.
  /// </summary>
  private bool modifying;
  /// <summary>
  /// When true, triggers and bumpers stretch single axes in stretch; rotate and scale then do
  /// nothing.
  /// </summary>
  private bool stretchMode;
  private Vector3 currentDecalScale = Vector3.one;
  private Vector3 currentBoundingBoxScale = Vector3.one;
  private Vector3 currentDecalRotationAngles = Vector3.zero;
  private Vector3 currentDecalRotationCounter = Vector3.zero;
  /// <summary>
  /// Bound on the decal's RotationDirectionCounter, which counts seconds of rotation: 12 s at 30
  /// degrees a second is one full turn.
  /// </summary>
  private float maxDirectionalCount = 12f;
  private Color currentDecalColor = Color.white;
  /// <summary>
  /// While true, move, rotate, scale, stretch and flip apply to mirrorBoundingBox or mirrorDecal as
  /// well, and create builds a new mirror for each decal.
  /// </summary>
  private bool mirroring;
  private Vector3 mirrorDecalScale = Vector3.one;
  private Vector3 mirrorBoundingBoxScale = Vector3.one;
  private Vector3 mirrorDecalRotationCounter = Vector3.zero;
  [SerializeField]
  private Transform decalsParentObject;
  [SerializeField]
  private Transform decalBoundingBoxParent;
  [SerializeField]
  private GameObject decalObjectBoundingBox;
  [SerializeField]
  private VynilsData vynilsData;
  [SerializeField]
  private GameObject decalPrefab;
  [SerializeField]
  private AudioSource sprayAudioSource;
  /// <summary>
  /// Upper and lower clamp for each scaled axis; a box never scales past 2 or below 0.1 through
  /// scale or stretch.
  /// </summary>
  private float maxScale = 2f;
  private float minScale = 0.1f;
  private GameObject currentDecal;
  private GameObject mirrorDecal;
  private EditDecalsMenu editDecalsMenu;
  private GameObject boundingBox;
  private GameObject mirrorBoundingBox;
  /// <summary>
  /// Category and decal index into vynilsData.vynils for the decal being created.
  /// </summary>
  private int categoryIndex;
  private int decalIndex;
  /// <summary>
  /// Index of the side child the current box sits under; it equals the DecalSides value and the
  /// decalTransforms index.
  /// </summary>
  private int sideIndex;
  private int mirrorSideIndex;
  private CarManager carManager;
  /// <summary>
  /// Bounding boxes of the decals that are set, in the order they are saved; each box's DecalObject
  /// is its decal.
  /// </summary>
  private System.Collections.Generic.List<GameObject> allDecalObjectsList;
  /// <summary>
  /// Group that saveDecalList overwrites once creatingNewDecal is false; a first save in a session
  /// sets it to the appended group's index.
  /// </summary>
  private int currentDecalGroupIndexToEdit;
  private bool decalColoringMenuShown;
  private float directionRotationCounter;
  // The frame in which a menu started editing or closed the colour menu: that press is the menu's.
  private int menuInputFrame = -1;
  /// <summary>
  /// Default local position and rotation per side, indexed like DecalSides: 0 left, 1 right, 2 top,
  /// 3 front, 4 back. New boxes start at the position; new decals are instantiated with the
  /// rotation.
  /// </summary>
  private DecalTransform[] decalTransforms = new DecalTransform[5]
  {
    new DecalTransform(new Vector3(-0.5f, 0f, 0f), new Vector3(270f, 90f, 0f)),
    new DecalTransform(new Vector3(0.5f, 0f, 0f), new Vector3(270f, 180f, 90f)),
    new DecalTransform(new Vector3(0f, 0.4f, 0f), new Vector3(180f, 270f, 180f)),
    new DecalTransform(new Vector3(0f, 0f, 0.5f), new Vector3(270f, 90f, 90f)),
    new DecalTransform(new Vector3(0f, 0f, -0.5f), new Vector3(270f, 270f, 90f))
  };
  /// <summary>
  /// Default position of the current side; createMirrorDecal adds its x when reflecting a box on
  /// sides 2 to 4.
  /// </summary>
  private Vector3 currentDecalPosition;
  private Vector3 mirrorDecalPosition;
  private Vector3 currentDecalRotation = Vector3.zero;
  private Vector3 mirrorDecalRotation = Vector3.zero;
  /// <summary>
  /// Chooses which local axes move, scale and stretch change.
  /// </summary>
  private CarDecalManager.DecalSides currentDecalSide;
  private CarDecalManager.DecalSides mirrorDecalSide;

  public bool Editing => this.editing;

  public bool CreatingNewDecal
  {
    get => this.creatingNewDecal;
    set => this.creatingNewDecal = value;
  }

  /// <summary>
  /// Group that saves overwrite when not creating a new one; the menu can set it before modify.
  /// </summary>
  public int CurrentDecalGroupIndexToEdit
  {
    get => this.currentDecalGroupIndexToEdit;
    set => this.currentDecalGroupIndexToEdit = value;
  }

  public bool DecalColoringMenuShown
  {
    get => this.decalColoringMenuShown;
    // Update skips all input while the colour menu is shown and also in the frame the flag
    // changed.
    set
    {
      this.decalColoringMenuShown = value;
      this.menuInputFrame = Time.frameCount;
    }
  }

  public Transform DecalBoundingBoxParent => this.decalBoundingBoxParent;

  /// <summary>
  /// Looks up CarManager first because every save key starts with its carName.
  /// </summary>
  private void Start()
  {
    this.carManager = this.GetComponent<CarManager>();
    // In a Photon room, a car owned by another player returns here and loads no saved decals;
    // offline, or for the local player's car, the saved group is loaded.
    if (PhotonNetwork.IsConnectedAndReady && PhotonNetwork.InRoom && !this.GetComponent<PhotonView>().IsMine)
      return;
    // Key holding the selected group index for this car; 0 when none is saved.
    this.currentCarDecalGroupIndex = SavesManager.GetInt(this.carManager.carName + "_car_current_decal_group_index_", 0);
    this.initialize(this.currentCarDecalGroupIndex);
  }

  /// <summary>
  /// Destroys each box; Unity destroys a GameObject's children with it, so the decal under each box
  /// goes too. The list itself is left as it is; initialize replaces it.
  /// </summary>
  private void clearDecalsList()
  {
    if (this.allDecalObjectsList == null)
      return;
    foreach (GameObject decalObject in this.allDecalObjectsList)
      Object.Destroy(decalObject);
  }

  /// <summary>
  /// Rebuilds the scene decals from one group of the given JSON. Old boxes are destroyed and a new
  /// empty list is made before any check, so an empty array or index -1 leaves no decals. An index
  /// past the group count throws from the list indexer.
  /// </summary>
  public void initialize(string decalJsonString, int decalGroupIndex)
  {
    CarDecalArrayGroup carDecalArrayGroup = JsonUtility.FromJson<CarDecalArrayGroup>(decalJsonString);
    this.clearDecalsList();
    this.allDecalObjectsList = new System.Collections.Generic.List<GameObject>();
    if (carDecalArrayGroup.carDecalGroupArray.Count == 0 || decalGroupIndex == -1)
      return;
    DecalSaveObject carDecalGroup = carDecalArrayGroup.carDecalGroupArray[decalGroupIndex];
    if (carDecalGroup.decalObjectsList.Count <= 0)
      return;
    foreach (DecalSaveArayObject savedDecal in carDecalGroup.decalObjectsList)
    {
      int categoryIndex = savedDecal.categoryIndex;
      int decalIndex = savedDecal.decalIndex;
      int sideIndex = savedDecal.sideIndex;
      Color color = savedDecal.color;
      float rotationDirectionCounter = savedDecal.rotationDirectionCounter;
      Vector3 position = savedDecal.position;
      Vector3 rotation = savedDecal.rotation;
      Vector3 scale = savedDecal.scale;
      Vector2 tiling = savedDecal.tiling;
      Vector2 offset = savedDecal.offset;
      // The box is created at the origin and then parented, so the saved local position and scale
      // are relative to the side child picked by sideIndex.
      GameObject decalBox = Object.Instantiate<GameObject>(this.decalObjectBoundingBox, Vector3.zero, Quaternion.identity);
      decalBox.transform.SetParent(this.decalBoundingBoxParent.GetChild(sideIndex));
      decalBox.transform.localPosition = position;
      decalBox.transform.localScale = scale;
      // Loaded boxes start with their outline hidden; highlightDecal shows one.
      decalBox.GetComponent<DecalBoundingBox>().enableBoundingBox(false);
      GameObject decalObject = Object.Instantiate<GameObject>(this.decalPrefab, Vector3.zero, Quaternion.identity);
      decalObject.transform.SetParent(decalBox.transform);
      decalObject.transform.localPosition = Vector3.zero;
      decalObject.transform.localScale = Vector3.one;
      // The saved rotation is the decal's local euler angles under its box, as saveDecalList
      // writes them.
      decalObject.transform.localRotation = Quaternion.Euler(rotation);
      decalBox.GetComponent<DecalBoundingBox>().DecalObject = decalObject;
      decalBox.GetComponent<DecalBoundingBox>().SideIndex = sideIndex;
      decalBox.GetComponent<DecalBoundingBox>().DecalIndex = decalIndex;
      decalBox.GetComponent<DecalBoundingBox>().CategoryIndex = categoryIndex;
      Decal decalComponent = decalObject.GetComponent<Decal>();
      if (decalComponent != null)
      {
        // Material and flip deltas come from vynilsData by category and decal index; an index the
        // data does not hold throws.
        decalComponent.DecalMaterial = this.vynilsData.vynils[categoryIndex].vynilMaterialArray[decalIndex].material;
        decalComponent.InstancedColor = color;
        decalComponent.UVOffset = offset;
        decalComponent.UVTiling = tiling;
        decalComponent.DecalFlipXDelta = this.vynilsData.vynils[categoryIndex].vynilMaterialArray[decalIndex].flipXDelta;
        decalComponent.DecalFlipYDelta = this.vynilsData.vynils[categoryIndex].vynilMaterialArray[decalIndex].flipYDelta;
        decalComponent.RotationDirectionCounter = rotationDirectionCounter;
      }
      // Boxes go into the list in saved order, so list position i is saved entry i of this group.
      this.allDecalObjectsList.Add(decalBox);
    }
  }

  /// <summary>
  /// Loads the group from this car's save key; with the default -1 no group is loaded.
  /// </summary>
  private void initialize(int decalGroupIndex = -1)
  {
    // The default JSON holds an empty group array under the model's field name, so a car with no
    // saved data deserializes to no groups rather than a null group array.
    this.initialize(SavesManager.GetString(this.carManager.carName + "_car_decal_json_data", "{\"carDecalGroupArray\":[]}"), decalGroupIndex);
  }

  /// <summary>
  /// Runs the handlers in a fixed order each frame. set comes before discard, and set may call
  /// create, which opens the next session at once. save and switchBetweenStretchAndScale both read
  /// handBrakeIsPressed, so one frame with the handbrake pressed both saves and toggles stretch
  /// mode.
  /// </summary>
  private void Update()
  {
    if (!this.editing || this.decalColoringMenuShown || this.menuInputFrame == Time.frameCount)
      return;
    this.move();
    this.rotate();
    this.scale();
    this.set();
    this.save();
    this.discard();
    this.flip();
    this.stretch();
    this.switchBetweenStretchAndScale();
    this.mirror();
  }

  /// <summary>
  /// decalIndex is a position in the live list. decalGroupIndex is stored as the group index to edit,
  /// and the real category comes from the box.
  /// </summary>
  public void modify(EditDecalsMenu editDecalsMenu, int decalGroupIndex, int decalIndex)
  {
    // The menu is kept because discard and switchStretchScaleUI call back into it.
    this.editDecalsMenu = editDecalsMenu;
    // Stamping the frame makes Update skip this frame, so the press that chose the decal does not
    // also reach set.
    this.menuInputFrame = Time.frameCount;
    // Position decalIndex must exist in the live list; a larger index throws.
    DecalBoundingBox boxComponent = this.allDecalObjectsList[decalIndex].GetComponent<DecalBoundingBox>();
    this.currentDecal = boxComponent.DecalObject;
    this.boundingBox = this.allDecalObjectsList[decalIndex];
    this.boundingBox.GetComponent<DecalBoundingBox>().DecalIndex = boxComponent.DecalIndex;
    this.creatingNewDecal = false;
    this.currentDecalGroupIndexToEdit = decalGroupIndex;
    this.editing = true;
    this.modifying = true;
    // Any earlier mirror is dropped from the session, so a mirror for this decal comes only from a
    // new mirror press.
    this.mirroring = false;
    this.categoryIndex = boxComponent.CategoryIndex;
    this.decalIndex = decalIndex;
    // The side comes from the box, so move, scale and mirror use the axes of the decal's own side.
    this.sideIndex = boxComponent.SideIndex;
    this.currentDecalSide = (CarDecalManager.DecalSides) this.sideIndex;
    // Only the side's default position is loaded; the box keeps its own position, scale and
    // rotation.
    this.currentDecalPosition = this.decalTransforms[this.sideIndex].position;
  }

  /// <summary>
  /// Parses the saved JSON and indexes the group, which throws when the index is past the group
  /// count, then empties the live list. Clear only drops references; the boxes stay in the scene.
  /// </summary>
  private void refreshDecalsArrayWithGroupIndex(int decalGroupIndex)
  {
    _ = JsonUtility.FromJson<CarDecalArrayGroup>(SavesManager.GetString(this.carManager.carName + "_car_decal_json_data", "{\"carDecalGroupArray\":[]}")).carDecalGroupArray[decalGroupIndex].decalObjectsList.Count;
    this.allDecalObjectsList.Clear();
  }

  /// <summary>
  /// Opens a session for a new decal on sideIndex, using the material at categoryIndex and
  /// decalIndex.
  /// </summary>
  public void create(EditDecalsMenu editDecalsMenu, int sideIndex, int categoryIndex, int decalIndex)
  {
    // Assigned first because switchStretchScaleUI below writes to this menu.
    this.editDecalsMenu = editDecalsMenu;
    this.menuInputFrame = Time.frameCount;
    this.categoryIndex = categoryIndex;
    this.directionRotationCounter = 0.0f;
    // Scale and stretch mode reset only when the side changes, so further decals on the same side
    // start at the last scale.
    if (sideIndex != this.sideIndex)
    {
      this.currentDecalScale = this.currentBoundingBoxScale = Vector3.one;
      this.stretchMode = false;
      this.switchStretchScaleUI();
    }
    // Stored only after the comparison above, which needs the previous side.
    this.sideIndex = sideIndex;
    this.decalIndex = decalIndex;
    this.currentDecalSide = (CarDecalManager.DecalSides) sideIndex;
    this.currentDecalPosition = this.decalTransforms[sideIndex].position;
    this.currentDecalRotation = this.decalTransforms[sideIndex].rotation;
    this.editing = true;
    this.modifying = false;
    // The new box sits at the side's default local position with the current scale; its outline is
    // left as the prefab has it until set hides it.
    this.boundingBox = Object.Instantiate<GameObject>(this.decalObjectBoundingBox, Vector3.zero, Quaternion.identity);
    this.boundingBox.transform.SetParent(this.decalBoundingBoxParent.GetChild(sideIndex));
    this.boundingBox.transform.localPosition = this.currentDecalPosition;
    this.boundingBox.transform.localScale = this.currentBoundingBoxScale;
    // The decal is instantiated with the side's rotation in world space; parenting keeps that
    // world rotation, so its local rotation under the box follows from it.
    this.currentDecal = Object.Instantiate<GameObject>(this.decalPrefab, Vector3.zero, Quaternion.Euler(this.currentDecalRotation));
    this.currentDecal.transform.SetParent(this.boundingBox.transform);
    this.currentDecal.transform.localPosition = Vector3.zero;
    this.currentDecal.transform.localScale = Vector3.one;
    this.boundingBox.GetComponent<DecalBoundingBox>().DecalObject = this.currentDecal;
    this.boundingBox.GetComponent<DecalBoundingBox>().CategoryIndex = categoryIndex;
    this.boundingBox.GetComponent<DecalBoundingBox>().DecalIndex = decalIndex;
    this.boundingBox.GetComponent<DecalBoundingBox>().SideIndex = sideIndex;
    Decal decalComponent = this.currentDecal.GetComponent<Decal>();
    if (decalComponent != null)
    {
      decalComponent.DecalMaterial = this.vynilsData.vynils[categoryIndex].vynilMaterialArray[decalIndex].material;
      decalComponent.DecalFlipXDelta = this.vynilsData.vynils[categoryIndex].vynilMaterialArray[decalIndex].flipXDelta;
      decalComponent.DecalFlipYDelta = this.vynilsData.vynils[categoryIndex].vynilMaterialArray[decalIndex].flipYDelta;
      // New decals take the colour saveDecalList recorded from the last decal.
      decalComponent.InstancedColor = this.currentDecalColor;
      decalComponent.MaterialCategoryIndex = categoryIndex;
      decalComponent.MaterialDecalIndex = decalIndex;
    }
    // Cached for createMirrorDecal, which builds the mirror rotation from these angles.
    this.currentDecalRotationAngles = this.currentDecal.transform.localRotation.eulerAngles;
    // When mirroring is on from the previous decal, a mirror is built at once without reading
    // input or toggling.
    if (!this.mirroring)
      return;
    this.createMirrorDecal(false);
  }

  /// <summary>
  /// Commits the box under edit when the choose button was pressed, then plays the spray sound.
  /// </summary>
  private void set()
  {
    if (!this.editing || this.boundingBox == null || !CarInputController.chooseButtonWasPresed())
      return;
    DecalBoundingBox boxComponent = this.boundingBox.GetComponent<DecalBoundingBox>();
    // A new decal gets its indexes written, is hidden and appended, with its mirror after it, and
    // the list is saved. create then opens a fresh decal on the same side, so each confirm leaves
    // a placed decal behind.
    if (!this.modifying)
    {
      boxComponent.SideIndex = this.sideIndex;
      boxComponent.CategoryIndex = this.categoryIndex;
      boxComponent.DecalIndex = this.decalIndex;
      boxComponent.enableBoundingBox(false);
      // Appending puts the new decal last, matching the entry saveDecalList writes last.
      this.allDecalObjectsList.Add(this.boundingBox);
      if (this.mirroring && this.mirrorBoundingBox != null)
      {
        DecalBoundingBox mirrorBoxComponent = this.mirrorBoundingBox.GetComponent<DecalBoundingBox>();
        mirrorBoxComponent.SideIndex = this.mirrorSideIndex;
        mirrorBoxComponent.CategoryIndex = this.mirrorBoundingBox.GetComponent<DecalBoundingBox>().CategoryIndex;
        mirrorBoxComponent.DecalIndex = this.mirrorBoundingBox.GetComponent<DecalBoundingBox>().DecalIndex;
        mirrorBoxComponent.enableBoundingBox(false);
        this.allDecalObjectsList.Add(this.mirrorBoundingBox);
      }
      // Saved before create replaces currentDecal, so the colour is read from the decal just set.
      this.saveDecalList();
      this.create(this.editDecalsMenu, this.sideIndex, this.categoryIndex, this.decalIndex);
    }
    else
    {
      // decalIndex here is the list position set by modify. A mirror already set by an earlier
      // confirm is in the list and is not appended again.
      this.allDecalObjectsList[this.decalIndex] = this.boundingBox;
      if (this.mirroring && this.mirrorBoundingBox != null && !this.allDecalObjectsList.Contains(this.mirrorBoundingBox))
      {
        DecalBoundingBox mirrorBoxComponent = this.mirrorBoundingBox.GetComponent<DecalBoundingBox>();
        mirrorBoxComponent.SideIndex = this.mirrorSideIndex;
        mirrorBoxComponent.CategoryIndex = this.mirrorBoundingBox.GetComponent<DecalBoundingBox>().CategoryIndex;
        mirrorBoxComponent.DecalIndex = this.mirrorBoundingBox.GetComponent<DecalBoundingBox>().DecalIndex;
        mirrorBoxComponent.enableBoundingBox(false);
        this.allDecalObjectsList.Add(this.mirrorBoundingBox);
      }
      // The modified box is already in place in the list; saving writes the whole list over the
      // group being edited.
      this.saveDecalList();
    }
    this.sprayAudioSource.Play();
  }

  /// <summary>
  /// Builds one group from every box in the list and writes it back into the saved JSON. Nothing is
  /// written when there is no current decal or the list is empty.
  /// </summary>
  private void saveDecalList()
  {
    if (this.currentDecal == null || this.allDecalObjectsList.Count <= 0)
      return;
    // Remembers this colour as the one create gives the next decal.
    this.currentDecalColor = this.currentDecal.GetComponent<Decal>().InstancedColor;
    CarDecalArrayGroup carDecalArrayGroup = JsonUtility.FromJson<CarDecalArrayGroup>(SavesManager.GetString(this.carManager.carName + "_car_decal_json_data", "{\"carDecalGroupArray\":[]}"));
    if (carDecalArrayGroup.carDecalGroupArray.Count == 0)
      carDecalArrayGroup.carDecalGroupArray = new System.Collections.Generic.List<DecalSaveObject>();
    // A new group is built per save, with entries in list order, so the saved group always mirrors
    // the whole live list.
    DecalSaveObject decalGroup = new DecalSaveObject();
    foreach (GameObject decalBox in this.allDecalObjectsList)
    {
      DecalBoundingBox boxComponent = decalBox.GetComponent<DecalBoundingBox>();
      GameObject decalObject = boxComponent.DecalObject;
      Decal decalComponent = decalObject.GetComponent<Decal>();
      DecalSaveArayObject decalSaveArayObject = new DecalSaveArayObject();
      decalSaveArayObject.categoryIndex = boxComponent.CategoryIndex;
      decalSaveArayObject.color = decalComponent.InstancedColor;
      decalSaveArayObject.sideIndex = boxComponent.SideIndex;
      decalSaveArayObject.decalIndex = boxComponent.DecalIndex;
      decalSaveArayObject.position = decalBox.transform.localPosition;
      // Stores the decal's local euler angles, the form initialize feeds back into
      // Quaternion.Euler.
      decalSaveArayObject.rotation = decalObject.transform.localRotation.eulerAngles;
      decalSaveArayObject.scale = decalBox.transform.localScale;
      decalSaveArayObject.offset = decalComponent.UVOffset;
      decalSaveArayObject.tiling = decalComponent.UVTiling;
      decalSaveArayObject.rotationDirectionCounter = decalComponent.RotationDirectionCounter;
      decalGroup.decalObjectsList.Add(decalSaveArayObject);
    }
    // The first save of a new group appends it and records its index; e.g. with two saved groups
    // it lands at index 2, and later saves in the session overwrite group 2.
    if (this.creatingNewDecal)
    {
      carDecalArrayGroup.carDecalGroupArray.Add(decalGroup);
      this.currentDecalGroupIndexToEdit = carDecalArrayGroup.carDecalGroupArray.Count - 1;
    }
    else
      carDecalArrayGroup.carDecalGroupArray[this.currentDecalGroupIndexToEdit] = decalGroup;
    string json = JsonUtility.ToJson(carDecalArrayGroup);
    SavesManager.SetString(this.carManager.carName + "_car_decal_json_data", json);
    // Cleared so further saves overwrite the group instead of appending more.
    this.creatingNewDecal = false;
  }

  /// <summary>
  /// The handbrake saves the list without ending the session.
  /// </summary>
  private void save()
  {
    if (!CarInputController.handBrakeIsPressed())
      return;
    this.saveDecalList();
  }

  /// <summary>
  /// Moves the box only while an edit session is open.
  /// </summary>
  private void editMode()
  {
    if (!this.editing)
      return;
    this.move();
  }

  /// <summary>
  /// Removes entry decalIndex from the saved group and the box at decalIndex from the live list, so
  /// the list must hold that group in saved order. Returns true when the group became empty and was
  /// deleted.
  /// </summary>
  public bool deleteDecal(int groupIndex, int decalIndex)
  {
    bool groupDeleted = false;
    CarDecalArrayGroup carDecalArrayGroup = JsonUtility.FromJson<CarDecalArrayGroup>(SavesManager.GetString(this.carManager.carName + "_car_decal_json_data", "{\"carDecalGroupArray\":[]}"));
    DecalSaveObject carDecalGroup = carDecalArrayGroup.carDecalGroupArray[groupIndex];
    DecalSaveArayObject savedDecal = carDecalGroup.decalObjectsList[decalIndex];
    carDecalGroup.decalObjectsList.Remove(savedDecal);
    DecalBoundingBox boxComponent = this.allDecalObjectsList[decalIndex].GetComponent<DecalBoundingBox>();
    boxComponent.enableBoundingBox(false);
    // Only the decal under the box is destroyed; the box is hidden and dropped from the list.
    Object.Destroy(boxComponent.DecalObject);
    this.allDecalObjectsList.RemoveAt(decalIndex);
    // Deleting the last decal removes the whole group rather than saving an empty one; the saved
    // entry removal above is then not written.
    if (this.allDecalObjectsList.Count == 0)
    {
      this.deleteDecalGroup(groupIndex);
      groupDeleted = true;
    }
    else
    {
      string json = JsonUtility.ToJson(carDecalArrayGroup);
      SavesManager.SetString(this.carManager.carName + "_car_decal_json_data", json);
    }
    return groupDeleted;
  }

  /// <summary>
  /// Removes one group from the saved JSON and moves the stored selected group index to match.
  /// </summary>
  public void deleteDecalGroup(int groupIndex)
  {
    CarDecalArrayGroup carDecalArrayGroup = JsonUtility.FromJson<CarDecalArrayGroup>(SavesManager.GetString(this.carManager.carName + "_car_decal_json_data", "{\"carDecalGroupArray\":[]}"));
    carDecalArrayGroup.carDecalGroupArray.Remove(carDecalArrayGroup.carDecalGroupArray[groupIndex]);
    string json = JsonUtility.ToJson(carDecalArrayGroup);
    SavesManager.SetString(this.carManager.carName + "_car_decal_json_data", json);
    // Later groups shift down by one, so a stored group index above groupIndex follows its group,
    // and one past the last group left falls back to the last (or 0 with none).
    int selectedGroup = SavesManager.GetInt(this.carManager.carName + "_car_current_decal_group_index_", 0);
    // For example, with four groups and 2 selected, deleting group 1 stores 1; with 0 selected and
    // groups left, deleting group 0 keeps 0.
    if (selectedGroup > groupIndex || selectedGroup >= carDecalArrayGroup.carDecalGroupArray.Count)
      SavesManager.SetInt(this.carManager.carName + "_car_current_decal_group_index_", selectedGroup > 0 ? selectedGroup - 1 : 0);
  }

  /// <summary>
  /// On cancel, ends the session. A modified decal keeps its edits in the scene; a new decal and
  /// its mirror are destroyed.
  /// </summary>
  private void discard()
  {
    if (!CarInputController.cancelButtonWasPresed())
      return;
    if (this.modifying)
    {
      // A mirror made while modifying and never set is destroyed too.
      if (this.mirroring && this.mirrorBoundingBox != null && !this.allDecalObjectsList.Contains(this.mirrorBoundingBox))
        Object.Destroy(this.mirrorBoundingBox);
      this.editDecalsMenu.returnedFromDecalModifying();
    }
    else
    {
      // The decal is destroyed with its box anyway; both checks guard against a session with no
      // objects.
      if (this.currentDecal != null)
        Object.Destroy(this.currentDecal);
      if (this.boundingBox != null)
        Object.Destroy(this.boundingBox);
      if (this.mirroring && this.mirrorBoundingBox != null)
        Object.Destroy(this.mirrorBoundingBox);
      // Cleared so the next create does not build a mirror automatically.
      this.mirroring = false;
      this.editDecalsMenu.returnedFromDecalEditing();
    }
    this.editing = false;
  }

  /// <summary>
  /// Moves the box in the plane of its side, scaled by decalMoveSpeed and Time.deltaTime. Left and
  /// right move y and z, with z reversed on the left; top moves x and z; front and back move x and
  /// y, with x reversed on the front. The mirror gets the same steps, with the x step reversed on
  /// top, front and back.
  /// </summary>
  private void move()
  {
    if (this.boundingBox == null)
      return;
    float horizontalMovement = CarInputController.getHorizontaltDecalMovement();
    float verticalMovement = CarInputController.getVerticaltDecalMovement();
    switch (this.currentDecalSide)
    {
      case CarDecalManager.DecalSides.leftDecalSide:
      case CarDecalManager.DecalSides.rightDecalSide:
        this.boundingBox.transform.localPosition = new Vector3(this.boundingBox.transform.localPosition.x, this.boundingBox.transform.localPosition.y + this.decalMoveSpeed * verticalMovement * Time.deltaTime, this.boundingBox.transform.localPosition.z + this.decalMoveSpeed * horizontalMovement * Time.deltaTime * (this.currentDecalSide == CarDecalManager.DecalSides.leftDecalSide ? -1f : 1f));
        if (!this.mirroring || this.mirrorBoundingBox == null)
          break;
        // The z sign for the mirror is taken from mirrorDecalSide, which createMirrorDecal sets.
        this.mirrorBoundingBox.transform.localPosition = new Vector3(this.mirrorBoundingBox.transform.localPosition.x, this.mirrorBoundingBox.transform.localPosition.y + this.decalMoveSpeed * verticalMovement * Time.deltaTime, this.mirrorBoundingBox.transform.localPosition.z + this.decalMoveSpeed * horizontalMovement * Time.deltaTime * (this.mirrorDecalSide == CarDecalManager.DecalSides.leftDecalSide ? -1f : 1f));
        break;
      case CarDecalManager.DecalSides.topDecalSide:
        this.boundingBox.transform.localPosition = new Vector3(this.boundingBox.transform.localPosition.x + this.decalMoveSpeed * verticalMovement * Time.deltaTime, this.boundingBox.transform.localPosition.y, this.boundingBox.transform.localPosition.z + this.decalMoveSpeed * -horizontalMovement * Time.deltaTime);
        if (!this.mirroring || this.mirrorBoundingBox == null)
          break;
        this.mirrorBoundingBox.transform.localPosition = new Vector3(this.mirrorBoundingBox.transform.localPosition.x - this.decalMoveSpeed * verticalMovement * Time.deltaTime, this.mirrorBoundingBox.transform.localPosition.y, this.mirrorBoundingBox.transform.localPosition.z + this.decalMoveSpeed * -horizontalMovement * Time.deltaTime);
        break;
      case CarDecalManager.DecalSides.frontDecalSdie:
      case CarDecalManager.DecalSides.backDecalSide:
        this.boundingBox.transform.localPosition = new Vector3(this.boundingBox.transform.localPosition.x + this.decalMoveSpeed * horizontalMovement * Time.deltaTime * (this.currentDecalSide == CarDecalManager.DecalSides.frontDecalSdie ? -1f : 1f), this.boundingBox.transform.localPosition.y + this.decalMoveSpeed * verticalMovement * Time.deltaTime, this.boundingBox.transform.localPosition.z);
        if (!this.mirroring || this.mirrorBoundingBox == null)
          break;
        this.mirrorBoundingBox.transform.localPosition = new Vector3(this.mirrorBoundingBox.transform.localPosition.x + this.decalMoveSpeed * horizontalMovement * Time.deltaTime * (this.currentDecalSide == CarDecalManager.DecalSides.frontDecalSdie ? 1f : -1f), this.mirrorBoundingBox.transform.localPosition.y + this.decalMoveSpeed * verticalMovement * Time.deltaTime, this.mirrorBoundingBox.transform.localPosition.z);
        break;
    }
  }

  /// <summary>
  /// Spins the decal about its local up axis while a bumper is held; in stretch mode the bumpers
  /// stretch instead, so this returns.
  /// </summary>
  private void rotate()
  {
    if (this.currentDecal == null || this.stretchMode)
      return;
    bool leftPressed = CarInputController.leftBumperIsPressing();
    bool rightPressed = CarInputController.rightBumperIsPressing();
    if (leftPressed | rightPressed)
    {
      float direction = 0.0f;
      // The left bumper wins when both are held.
      if (leftPressed)
        direction = -1f;
      else if (rightPressed)
        direction = 1f;
      Decal decalComponent = this.currentDecal.GetComponent<Decal>();
      // The counter moves by elapsed seconds, e.g. 6 s of one bumper reaches 6, half a turn;
      // createMirrorDecal reads it to pick the mirror angle.
      decalComponent.RotationDirectionCounter += direction * Time.deltaTime;
      // The decal's own counter wraps to 0 after a full turn (12 s at 30 degrees a second).
      decalComponent.RotationDirectionCounter = Mathf.Abs(decalComponent.RotationDirectionCounter) > this.maxDirectionalCount ? 0.0f : decalComponent.RotationDirectionCounter;
      this.currentDecalRotationCounter = direction * Vector3.up * this.decalRotateSpeed * Time.deltaTime;
      this.currentDecal.transform.Rotate(this.currentDecalRotationCounter);
      if (this.mirroring && this.mirrorDecal != null)
        this.mirrorDecal.transform.Rotate(-direction * Vector3.up * this.decalRotateSpeed * Time.deltaTime);
    }
    // Refreshed every frame, even without input, so a mirror made this session starts from the
    // current angles.
    this.currentDecalRotationAngles = this.currentDecal.transform.localRotation.eulerAngles;
    MonoBehaviour.print(this.directionRotationCounter);
  }

  /// <summary>
  /// The handbrake toggles between scale and stretch mode and updates the menu labels.
  /// </summary>
  private void switchBetweenStretchAndScale()
  {
    if (!CarInputController.handBrakeIsPressed())
      return;
    this.stretchMode = !this.stretchMode;
    this.switchStretchScaleUI();
  }

  /// <summary>
  /// In stretch mode the mode label names scale mode and the rotate and scale labels read stretch Y
  /// and stretch X; otherwise it names stretch mode and they read rotate and scale.
  /// </summary>
  private void switchStretchScaleUI()
  {
    this.editDecalsMenu.StretchModeText.text = this.stretchMode ? GleyLocalization.Manager.GetText(WordIDs.scale_mode_id).ToUpper() : GleyLocalization.Manager.GetText(WordIDs.stretch_mode).ToUpper();
    this.editDecalsMenu.RotateModeText.text = this.stretchMode ? GleyLocalization.Manager.GetText(WordIDs.stretch_id).ToUpper() + " Y" : GleyLocalization.Manager.GetText(WordIDs.rotate_id).ToUpper();
    this.editDecalsMenu.ScaleModeText.text = this.stretchMode ? GleyLocalization.Manager.GetText(WordIDs.stretch_id).ToUpper() + " X" : GleyLocalization.Manager.GetText(WordIDs.scale_id).ToUpper();
  }

  /// <summary>
  /// Scales the two axes lying in the side's plane together and pins the side's normal axis to 1.
  /// The left trigger shrinks and wins over the right.
  /// </summary>
  private void scale()
  {
    if (this.boundingBox == null || this.stretchMode)
      return;
    bool shrinkPressed = CarInputController.leftTriggerIsPressed();
    bool growPressed = CarInputController.rightTriggerIsPressed();
    if (!(shrinkPressed | growPressed))
      return;
    float direction = 0.0f;
    if (shrinkPressed)
      direction = -1f;
    else if (growPressed)
      direction = 1f;
    float x;
    float y;
    float z;
    if (this.currentDecalSide == CarDecalManager.DecalSides.rightDecalSide || this.currentDecalSide == CarDecalManager.DecalSides.leftDecalSide)
    {
      x = 1f;
      // Each axis is clamped on its own: e.g. y 1.0 growing at 0.5 over a 0.02 s frame becomes
      // 1.01, while an axis already at 2 stays at 2.
      y = Mathf.Clamp(this.boundingBox.transform.localScale.y + direction * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
      z = Mathf.Clamp(this.boundingBox.transform.localScale.z + direction * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
    }
    else
    {
      if (this.currentDecalSide == CarDecalManager.DecalSides.frontDecalSdie || this.currentDecalSide == CarDecalManager.DecalSides.backDecalSide)
      {
        x = Mathf.Clamp(this.boundingBox.transform.localScale.x + direction * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
        y = Mathf.Clamp(this.boundingBox.transform.localScale.y + direction * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
        z = 1f;
      }
      else if (this.currentDecalSide == CarDecalManager.DecalSides.topDecalSide)
      {
        x = Mathf.Clamp(this.boundingBox.transform.localScale.x + direction * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
        y = 1f;
        z = Mathf.Clamp(this.boundingBox.transform.localScale.z + direction * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
      }
      else
        return;
    }
    this.currentBoundingBoxScale = new Vector3(x, y, z);
    this.currentDecalScale = this.currentBoundingBoxScale;
    this.boundingBox.transform.localScale = this.currentDecalScale;
    // The mirror box takes the same scale, not a reflected one.
    if (!this.mirroring || this.mirrorBoundingBox == null)
      return;
    this.mirrorBoundingBoxScale = new Vector3(x, y, z);
    this.mirrorDecalScale = this.mirrorBoundingBoxScale;
    this.mirrorBoundingBox.transform.localScale = this.mirrorDecalScale;
  }

  /// <summary>
  /// Stretches one axis at a time: triggers change width (z on left, right and top; x on front and
  /// back) and bumpers change height (y on left, right, front and back; x on top). The normal axis
  /// stays 1.
  /// </summary>
  private void stretch()
  {
    if (this.boundingBox == null || !this.stretchMode)
      return;
    bool rightTriggerPressed = CarInputController.rightTriggerIsPressed();
    bool leftTriggerPressed = CarInputController.leftTriggerIsPressed();
    bool rightBumperPressed = CarInputController.rightBumperIsPressing();
    bool leftBumperPressed = CarInputController.leftBumperIsPressing();
    float x = 1f;
    float y = 1f;
    float z = 1f;
    if (rightTriggerPressed | leftTriggerPressed)
    {
      float widthDirection = 0.0f;
      // The left trigger narrows and wins when both are held.
      if (leftTriggerPressed)
        widthDirection = -1f;
      else if (rightTriggerPressed)
        widthDirection = 1f;
      if (this.currentDecalSide == CarDecalManager.DecalSides.rightDecalSide || this.currentDecalSide == CarDecalManager.DecalSides.leftDecalSide)
      {
        x = 1f;
        y = this.boundingBox.transform.localScale.y;
        z = Mathf.Clamp(this.boundingBox.transform.localScale.z + widthDirection * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
      }
      else
      {
        if (this.currentDecalSide == CarDecalManager.DecalSides.frontDecalSdie || this.currentDecalSide == CarDecalManager.DecalSides.backDecalSide)
        {
          x = Mathf.Clamp(this.boundingBox.transform.localScale.x + widthDirection * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
          y = this.boundingBox.transform.localScale.y;
          z = 1f;
        }
        else if (this.currentDecalSide == CarDecalManager.DecalSides.topDecalSide)
        {
          x = this.boundingBox.transform.localScale.x;
          y = 1f;
          z = Mathf.Clamp(this.boundingBox.transform.localScale.z + widthDirection * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
        }
        else
          return;
      }
      // Written back before the bumpers are read, so a frame with both inputs applies height on
      // top of the new width.
      this.currentBoundingBoxScale = new Vector3(x, y, z);
      this.currentDecalScale = this.currentBoundingBoxScale;
      this.boundingBox.transform.localScale = this.currentDecalScale;
      if (this.mirroring && this.mirrorBoundingBox != null)
      {
        this.mirrorBoundingBoxScale = new Vector3(x, y, z);
        this.mirrorDecalScale = this.mirrorBoundingBoxScale;
        this.mirrorBoundingBox.transform.localScale = this.mirrorDecalScale;
      }
    }
    if (!(rightBumperPressed | leftBumperPressed))
      return;
    float heightDirection = 0.0f;
    // Bumpers run the other way from triggers: the right bumper shrinks and wins when both are
    // held.
    if (rightBumperPressed)
      heightDirection = -1f;
    else if (leftBumperPressed)
      heightDirection = 1f;
    if (this.currentDecalSide == CarDecalManager.DecalSides.rightDecalSide || this.currentDecalSide == CarDecalManager.DecalSides.leftDecalSide)
    {
      x = 1f;
      y = Mathf.Clamp(this.boundingBox.transform.localScale.y + heightDirection * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
      z = this.boundingBox.transform.localScale.z;
    }
    else
    {
      if (this.currentDecalSide == CarDecalManager.DecalSides.frontDecalSdie || this.currentDecalSide == CarDecalManager.DecalSides.backDecalSide)
      {
        x = this.boundingBox.transform.localScale.x;
        y = Mathf.Clamp(this.boundingBox.transform.localScale.y + heightDirection * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
        z = 1f;
      }
      else
      {
        // A side outside the enum leaves the height unchanged.
        if (this.currentDecalSide != CarDecalManager.DecalSides.topDecalSide)
          return;
        x = Mathf.Clamp(this.boundingBox.transform.localScale.x + heightDirection * this.decalScaleSpeed * Time.deltaTime, this.minScale, this.maxScale);
        y = 1f;
        z = this.boundingBox.transform.localScale.z;
      }
    }
    this.currentBoundingBoxScale = new Vector3(x, y, z);
    this.currentDecalScale = this.currentBoundingBoxScale;
    this.boundingBox.transform.localScale = this.currentDecalScale;
    if (!this.mirroring || this.mirrorBoundingBox == null)
      return;
    this.mirrorBoundingBoxScale = new Vector3(x, y, z);
    this.mirrorDecalScale = this.mirrorBoundingBoxScale;
    this.mirrorBoundingBox.transform.localScale = this.mirrorDecalScale;
  }

  /// <summary>
  /// Shows or hides the outline of the box at index. When showing, its decal becomes the current
  /// decal and its side, angles and scale are loaded. An empty list returns; an index past the
  /// count throws.
  /// </summary>
  public void highlightDecal(int index, bool highlihtFlag)
  {
    if (this.allDecalObjectsList.Count <= 0)
      return;
    DecalBoundingBox boxComponent = this.allDecalObjectsList[index].GetComponent<DecalBoundingBox>();
    boxComponent.enableBoundingBox(highlihtFlag);
    if (!highlihtFlag)
      return;
    this.currentDecal = boxComponent.DecalObject;
    this.sideIndex = boxComponent.SideIndex;
    this.currentDecalRotationAngles = this.currentDecal.transform.localRotation.eulerAngles;
    this.currentBoundingBoxScale = boxComponent.transform.localScale;
  }

  /// <summary>
  /// The parsed JSON is not used; the scene is rebuilt from group index through initialize,
  /// destroying the boxes shown before.
  /// </summary>
  public void highlightDecalGroup(int index)
  {
    JsonUtility.FromJson<CarDecalArrayGroup>(SavesManager.GetString(this.carManager.carName + "_car_decal_json_data", "{\"carDecalGroupArray\":[]}"));
    this.initialize(index);
  }

  /// <summary>
  /// True when the live list holds at least one box.
  /// </summary>
  public bool atleastOneDecalIsSet() => this.allDecalObjectsList.Count > 0;

  /// <summary>
  /// Toggles a UV flip on the current decal and its mirror. Flipping X sets offset x to -flipXDelta
  /// when it is exactly 0, else back to 0, and negates tiling x; e.g. delta 1 turns offset 0,
  /// tiling 1 into -1 and -1, and a second flip restores them. Y works the same way.
  /// </summary>
  private void flip()
  {
    if (this.currentDecal == null || this.boundingBox == null)
      return;
    bool flipX = CarInputController.flipXwasPressed();
    bool flipY = CarInputController.flipYwasPressed();
    float flipXdelta = this.currentDecal.GetComponent<Decal>().DecalFlipXDelta;
    float flipYdelta = this.currentDecal.GetComponent<Decal>().DecalFlipYDelta;
    if (flipX)
    {
      this.currentDecal.GetComponent<Decal>().UVOffset.x = this.currentDecal.GetComponent<Decal>().UVOffset.x == 0f ? -flipXdelta : 0.0f;
      this.currentDecal.GetComponent<Decal>().UVTiling.x = this.currentDecal.GetComponent<Decal>().UVTiling.x * -1f;
      if (this.mirroring && this.mirrorDecal != null)
      {
        // The mirror uses the current decal's delta, which matches since both come from the same
        // material entry.
        this.mirrorDecal.GetComponent<Decal>().UVOffset.x = this.mirrorDecal.GetComponent<Decal>().UVOffset.x == 0f ? -flipXdelta : 0.0f;
        this.mirrorDecal.GetComponent<Decal>().UVTiling.x = this.mirrorDecal.GetComponent<Decal>().UVTiling.x * -1f;
      }
    }
    if (!flipY)
      return;
    this.currentDecal.GetComponent<Decal>().UVOffset.y = this.currentDecal.GetComponent<Decal>().UVOffset.y == 0f ? -flipYdelta : 0.0f;
    this.currentDecal.GetComponent<Decal>().UVTiling.y = this.currentDecal.GetComponent<Decal>().UVTiling.y * -1f;
    if (!this.mirroring || this.mirrorDecal == null)
      return;
    this.mirrorDecal.GetComponent<Decal>().UVOffset.y = this.mirrorDecal.GetComponent<Decal>().UVOffset.y == 0f ? -flipYdelta : 0.0f;
    this.mirrorDecal.GetComponent<Decal>().UVTiling.y = this.mirrorDecal.GetComponent<Decal>().UVTiling.y * -1f;
  }

  /// <summary>
  /// Toggles or builds the mirror of the box under edit. With shouldcheckInput false, from create,
  /// no input is read and nothing toggles; a mirror is built only if mirroring is already on.
  /// </summary>
  private void createMirrorDecal(bool shouldcheckInput = true)
  {
    bool mirrorRequested = !shouldcheckInput || CarInputController.mirroringWasPressed();
    float mirroredAngle = 0.0f;
    // Read before the input check, so currentDecal must exist whenever this runs.
    Decal currentDecalComponent = this.currentDecal.GetComponent<Decal>();
    if (!mirrorRequested)
      return;
    // Toggling also updates the menu's mirror indicator.
    if (shouldcheckInput)
    {
      this.mirroring = !this.mirroring;
      this.editDecalsMenu.enableMirroring(this.mirroring);
    }
    Vector3 mirrorRotation = this.currentDecalRotationAngles;
    if (this.mirroring)
    {
      switch (this.sideIndex)
      {
        // Left and right mirror onto each other: the mirror takes the other side's default x and
        // the box's y and z.
        case 0:
          this.mirrorSideIndex = 1;
          // Counter in (-6, 0) or (6, 12), a quarter to half turn range, uses the x angle as is;
          // otherwise 180 minus it. For example, counter 3 and x angle 300 give 180 - 300 = -120.
          mirroredAngle = currentDecalComponent.RotationDirectionCounter > -6f && currentDecalComponent.RotationDirectionCounter < 0f || currentDecalComponent.RotationDirectionCounter > 6f && currentDecalComponent.RotationDirectionCounter < 12f ? this.currentDecalRotationAngles.x : 180f - this.currentDecalRotationAngles.x;
          this.mirrorDecalPosition = new Vector3(this.decalTransforms[this.mirrorSideIndex].position.x, this.boundingBox.transform.localPosition.y, this.boundingBox.transform.localPosition.z);
          mirrorRotation = new Vector3(this.decalTransforms[this.mirrorSideIndex].rotation.x + this.decalTransforms[0].rotation.x - mirroredAngle, this.decalTransforms[this.mirrorSideIndex].rotation.y, this.decalTransforms[this.mirrorSideIndex].rotation.z);
          break;
        case 1:
          this.mirrorSideIndex = 0;
          mirroredAngle = currentDecalComponent.RotationDirectionCounter > -6f && currentDecalComponent.RotationDirectionCounter < 0f || currentDecalComponent.RotationDirectionCounter > 6f && currentDecalComponent.RotationDirectionCounter < 12f ? this.currentDecalRotationAngles.x : 180f - this.currentDecalRotationAngles.x;
          this.mirrorDecalPosition = new Vector3(this.decalTransforms[this.mirrorSideIndex].position.x, this.boundingBox.transform.localPosition.y, this.boundingBox.transform.localPosition.z);
          mirrorRotation = new Vector3(this.decalTransforms[this.mirrorSideIndex].rotation.x + this.decalTransforms[1].rotation.x - mirroredAngle, 0.0f, 90f);
          break;
        // Top, front and back mirror onto the same side: x is reflected, -(box x + side default
        // x), e.g. box x 0.2 gives -0.2 since these sides' default x is 0.
        case 2:
          mirroredAngle = this.currentDecalRotationAngles.y;
          this.mirrorDecalPosition = new Vector3(-(this.boundingBox.transform.localPosition.x + this.currentDecalPosition.x), this.boundingBox.transform.localPosition.y, this.boundingBox.transform.localPosition.z);
          this.mirrorSideIndex = this.sideIndex;
          // The top side mirrors the y angle: twice the side's default y minus the current y
          // angle.
          mirrorRotation = new Vector3(this.decalTransforms[this.mirrorSideIndex].rotation.x, this.decalTransforms[this.mirrorSideIndex].rotation.y + this.decalTransforms[this.mirrorSideIndex].rotation.y - mirroredAngle, this.decalTransforms[this.mirrorSideIndex].rotation.z);
          break;
        case 3:
          mirroredAngle = currentDecalComponent.RotationDirectionCounter > -6f && currentDecalComponent.RotationDirectionCounter < 0f || currentDecalComponent.RotationDirectionCounter > 6f && currentDecalComponent.RotationDirectionCounter < 12f ? this.currentDecalRotationAngles.x : 180f - this.currentDecalRotationAngles.x;
          this.mirrorDecalPosition = new Vector3(-(this.boundingBox.transform.localPosition.x + this.currentDecalPosition.x), this.boundingBox.transform.localPosition.y, this.boundingBox.transform.localPosition.z);
          this.mirrorSideIndex = this.sideIndex;
          // Front and back mirror the x angle: twice the side's default x minus the chosen angle.
          mirrorRotation = new Vector3(this.decalTransforms[this.mirrorSideIndex].rotation.x + this.decalTransforms[this.mirrorSideIndex].rotation.x - mirroredAngle, this.decalTransforms[this.mirrorSideIndex].rotation.y, this.decalTransforms[this.mirrorSideIndex].rotation.z);
          break;
        case 4:
          mirroredAngle = currentDecalComponent.RotationDirectionCounter > -6f && currentDecalComponent.RotationDirectionCounter < 0f || currentDecalComponent.RotationDirectionCounter > 6f && currentDecalComponent.RotationDirectionCounter < 12f ? this.currentDecalRotationAngles.x : 180f - this.currentDecalRotationAngles.x;
          this.mirrorDecalPosition = new Vector3(-(this.boundingBox.transform.localPosition.x + this.currentDecalPosition.x), this.boundingBox.transform.localPosition.y, this.boundingBox.transform.localPosition.z);
          this.mirrorSideIndex = this.sideIndex;
          mirrorRotation = new Vector3(this.decalTransforms[this.mirrorSideIndex].rotation.x + this.decalTransforms[this.mirrorSideIndex].rotation.x - mirroredAngle, this.decalTransforms[this.mirrorSideIndex].rotation.y, this.decalTransforms[this.mirrorSideIndex].rotation.z);
          break;
      }
      this.mirrorDecalSide = (CarDecalManager.DecalSides) this.sideIndex;
      // Built the same way as in create: parented under the mirror side's child, at the mirrored
      // position, with the current box scale.
      this.mirrorBoundingBox = Object.Instantiate<GameObject>(this.decalObjectBoundingBox, Vector3.zero, Quaternion.identity);
      this.mirrorBoundingBox.transform.SetParent(this.decalBoundingBoxParent.GetChild(this.mirrorSideIndex));
      this.mirrorBoundingBox.transform.localPosition = this.mirrorDecalPosition;
      this.mirrorBoundingBox.transform.localScale = this.currentBoundingBoxScale;
      this.mirrorDecal = Object.Instantiate<GameObject>(this.decalPrefab, Vector3.zero, Quaternion.identity);
      this.mirrorDecal.transform.SetParent(this.mirrorBoundingBox.transform);
      this.mirrorDecal.transform.localPosition = Vector3.zero;
      this.mirrorDecal.transform.localScale = Vector3.one;
      this.mirrorDecal.transform.localRotation = Quaternion.Euler(mirrorRotation);
      this.mirrorBoundingBox.GetComponent<DecalBoundingBox>().DecalObject = this.mirrorDecal;
      // Material indexes come from the source box, so the mirror shows the same vinyl.
      this.mirrorBoundingBox.GetComponent<DecalBoundingBox>().CategoryIndex = this.boundingBox.GetComponent<DecalBoundingBox>().CategoryIndex;
      this.mirrorBoundingBox.GetComponent<DecalBoundingBox>().DecalIndex = this.boundingBox.GetComponent<DecalBoundingBox>().DecalIndex;
      this.mirrorBoundingBox.GetComponent<DecalBoundingBox>().SideIndex = this.mirrorSideIndex;
      Decal mirrorDecalComponent = this.mirrorDecal.GetComponent<Decal>();
      if (mirrorDecalComponent != null)
      {
        mirrorDecalComponent.DecalMaterial = this.vynilsData.vynils[this.boundingBox.GetComponent<DecalBoundingBox>().CategoryIndex].vynilMaterialArray[this.boundingBox.GetComponent<DecalBoundingBox>().DecalIndex].material;
        mirrorDecalComponent.DecalFlipXDelta = this.vynilsData.vynils[this.boundingBox.GetComponent<DecalBoundingBox>().CategoryIndex].vynilMaterialArray[this.boundingBox.GetComponent<DecalBoundingBox>().DecalIndex].flipXDelta;
        mirrorDecalComponent.DecalFlipYDelta = this.vynilsData.vynils[this.boundingBox.GetComponent<DecalBoundingBox>().CategoryIndex].vynilMaterialArray[this.boundingBox.GetComponent<DecalBoundingBox>().DecalIndex].flipYDelta;
        mirrorDecalComponent.InstancedColor = this.currentDecal.GetComponent<Decal>().InstancedColor;
        float flipXdelta = this.currentDecal.GetComponent<Decal>().DecalFlipXDelta;
        // The mirror's X flip is set opposite to the source's, so it shows the image reversed:
        // source offset 0 gives the mirror -delta and negated tiling.
        this.mirrorDecal.GetComponent<Decal>().UVOffset.x = this.currentDecal.GetComponent<Decal>().UVOffset.x == 0f ? -flipXdelta : 0.0f;
        this.mirrorDecal.GetComponent<Decal>().UVTiling.x = this.currentDecal.GetComponent<Decal>().UVTiling.x * -1f;
      }
    }
    else
    {
      // Turning mirroring off with no mirror box does nothing.
      if (this.mirrorBoundingBox == null)
        return;
      // Destroying the box also removes the mirror decal parented under it; a mirror already set
      // leaves the list too, so it is no longer saved.
      this.allDecalObjectsList.Remove(this.mirrorBoundingBox);
      Object.Destroy(this.mirrorBoundingBox);
    }
  }

  /// <summary>
  /// The mirror press only acts while the menu reports mirroring as enabled.
  /// </summary>
  private void mirror()
  {
    if (!CarInputController.mirroringWasPressed() || !this.editDecalsMenu.MirroringEnabled)
      return;
    this.createMirrorDecal();
  }

  /// <summary>
  /// Needs a current decal; the menu edits colour through the returned component.
  /// </summary>
  public Decal getcurrentDecal() => this.currentDecal.GetComponent<Decal>();

  public Decal getMirrorDecal()
  {
    // Returns null when no mirror exists or it was destroyed, which Unity's null check reports.
    return this.mirrorDecal == null ? null : this.mirrorDecal.GetComponent<Decal>();
  }

  /// <summary>
  /// Values match decalTransforms indexes and the child order under decalBoundingBoxParent, since
  /// sideIndex is cast to this and passed to GetChild.
  /// </summary>
  private enum DecalSides
  {
    leftDecalSide,
    rightDecalSide,
    topDecalSide,
    frontDecalSdie,
    backDecalSide,
  }
}
