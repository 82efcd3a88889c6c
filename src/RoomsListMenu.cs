/*
 * Shows the Photon lobby's rooms in pages of up to eight entries and lets the player page,
 * refresh, open a room creation popup, join a room or create one. Enabling connects through
 * dkNetworkManager; onConnectedToMasterServer then joins the lobby, and OnRoomListUpdate builds
 * the entries through showRoomsList and showRoomsOnScreen. Joining runs through ChooseMenuItem and
 * then onJoinedRoom; creating runs through createRoomAndStartGame and then OnCreatedRoom. Both
 * routes publish the local car's look and tuning as player properties and load the TrackLoader
 * scene. While roomCreation, gameStarting or joiningRoom is set, Update ignores all input.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using System.Linq;

public class RoomsListMenu : MenuBase
{
	[SerializeField]
	private GameObject roomListEntryPrefab;

	[SerializeField]
	private GameObject loadingIndicator;

	[SerializeField]
	private GameObject noRoomstextObject;

	[SerializeField]
	private Transform itemsParent;

	[SerializeField]
	private DkNetworkManager dkNetworkManager;

	[SerializeField]
	private GameObject prevButton;

	[SerializeField]
	private GameObject nextButton;

	[SerializeField]
	private GameObject joinButton;

	[SerializeField]
	private GameObject refreshButton;

	[SerializeField]
	private GameObject createRoomButton;

	/// <summary>
	/// mRoomsList is the list the pages are cut from; pagesCounter is the zero-based page on
	/// screen, and totalPages is the page count.
	/// </summary>
	private List<RoomInfo> mRoomsList; private int maxRecordPerPage = 8; private int totalPages; private int pagesCounter;

	[SerializeField]
	private float itemsStartPositionY = 500f;

	/// <summary>
	/// Vertical distance between rows, which start at itemsStartPositionY and go down.
	/// </summary>
	private float deltaYStep = 130f;

	private int firstRoomIndex;

	private int lastRoomIndex;

	private int leaderBoardPageCounter;

	private int totalRoomsCount;

	[SerializeField]
	private Transform roomCreationPopupParent;

	[SerializeField]
	private GameObject roomListChooseButtonsGroup;

	private bool roomCreation;

	/// <summary>
	/// gameStarting and joiningRoom block input while a create or join is pending; only
	/// onJoinOrCreateRoomFailed clears them.
	/// </summary>
	private bool gameStarting;

	private bool joiningRoom;

	private string createdRoomName = "new Room";

	/// <summary>
	/// Kept from createRoomAndStartGame because OnCreatedRoom reads the track index from its custom
	/// room properties.
	/// </summary>
	private RoomOptions createdRoomOptions;

	[SerializeField]
	private LevelData currentLevelDataToLoad;

	[SerializeField]
	private CarStandProperty carStandProperty;

	public LevelData CurrentLevelDataToLoad
	{
		get
		{
			return this.currentLevelDataToLoad;
		}
		set
		{
			this.currentLevelDataToLoad = value;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// The list starts empty, and the loading indicator stays on until the first room list
		// update arrives.
		this.loadingIndicator.SetActive(true);
		this.mRoomsList = new List<RoomInfo>();
		this.dkNetworkManager.connectToMasterServer(this, PhotonNetwork.NickName);
	}

	public override void onConnectedToMasterServer()
	{
		// Photon sends room lists only to clients in a lobby, so this step is what leads to
		// OnRoomListUpdate.
		this.dkNetworkManager.joinLobby();
	}

	public void disconnectFromMasterServer()
	{
		this.dkNetworkManager.DisconnectFromMasterServer();
	}

	public override void onDisconnectedFromMasterServer()
	{
		this.deletePage();
		this.currentMenuItemNavigationIndex = 0;
		this.refreshButton.SetActive(false);
		this.createRoomButton.SetActive(false);
		this.loadingIndicator.SetActive(true);
		this.noRoomstextObject.SetActive(false);
		this.mRoomsList.Clear();
		// The emptied list is shown at once (no rows, counts and paging of none, join hidden), so
		// choosing or paging before the new list arrives finds nothing stale.
		this.showRoomsList(this.mRoomsList, 0);
	}

	/// <summary>
	/// Fills the held list with 35 entries of one name and sets the counts and join button from
	/// them without drawing any row; its page count comes out as 35 / 8 + 1 = 5.
	/// </summary>
	private void generateTestRoomsList()
	{
		for (int i = 0; i < 35; i++)
		{
			RoomInfo item = new RoomInfo("asdasd");
			this.mRoomsList.Add(item);
		}
		this.totalRoomsCount = this.mRoomsList.Count;
		this.totalPages = this.totalRoomsCount / this.maxRecordPerPage + 1;
		if (this.mRoomsList.Count > 0)
		{
			this.joinButton.SetActive(true);
			return;
		}
		this.joinButton.SetActive(false);
	}

	public override void OnRoomListUpdate(List<RoomInfo> roomList)
	{
		// A list has arrived, so refreshing and room creation are offered again.
		this.loadingIndicator.SetActive(false);
		this.refreshButton.SetActive(true);
		this.createRoomButton.SetActive(true);
		// An empty update keeps the held list on screen and shows the no-rooms text.
		if (roomList.Count == 0)
		{
			this.noRoomstextObject.SetActive(true);
			this.showRoomsList(this.mRoomsList, 0);
			return;
		}
		this.noRoomstextObject.SetActive(false);
		// The received list object itself becomes the held list.
		this.showRoomsList(roomList, 0);
	}

	/// <summary>
	/// Triggered by the camera-change button: it clears the page as a disconnect does, then asks
	/// dkNetworkManager for fresh rooms.
	/// </summary>
	private void refreshLobby()
	{
		this.deletePage();
		this.currentMenuItemNavigationIndex = 0;
		this.refreshButton.SetActive(false);
		this.createRoomButton.SetActive(false);
		this.loadingIndicator.SetActive(true);
		this.noRoomstextObject.SetActive(false);
		this.mRoomsList.Clear();
		// The emptied list is shown at once (no rows, counts and paging of none, join hidden), so
		// choosing or paging before the new list arrives finds nothing stale.
		this.showRoomsList(this.mRoomsList, 0);
		this.dkNetworkManager.refreshRooms();
	}

	/// <summary>
	/// Precondition: roomOptions.CustomRoomProperties must hold an int under "trackIndex", or the
	/// cast in OnCreatedRoom fails. Input stays blocked from here until the room is created or the
	/// attempt fails.
	/// </summary>
	public void createRoomAndStartGame(LevelData curLevelData, string roomName, RoomOptions roomOptions)
	{
		this.gameStarting = true;
		this.createdRoomOptions = roomOptions;
		this.currentLevelDataToLoad = curLevelData;
		this.createdRoomName = roomName;
		PhotonNetwork.CreateRoom(roomName, roomOptions, null, null);
		this.loadingIndicator.SetActive(true);
	}

	/// <summary>
	/// Gathers the car on the stand, its look strings, saved decal data and suspension tuning into
	/// one Hashtable and sets it on the local Photon player, where other players in the room can
	/// read it. playerIndex is the room's player count plus one: 1 for a room's creator, 3 for
	/// someone joining a room that holds two.
	/// </summary>
	private void initializePlayerBeforeJoining(int totalPlayerCountInRoom = 0)
	{
		GameObject currentCarObject = this.carStandProperty.getCurrentCarObject();
		CarManager carManager = currentCarObject.GetComponent<CarManager>();
		CarLookManager carLookManager = currentCarObject.GetComponent<CarLookManager>();
		CarDynoManager carDynoManager = currentCarObject.GetComponent<CarDynoManager>();
		int playerIndex = totalPlayerCountInRoom + 1;
		string carName = carManager.carName;
		// The car index comes from the saved current-car key, not from the object on the stand.
		int carIndex = SavesManager.GetInt("current_car_key_", 0);
		int rimsIndex = carLookManager.CurrentDisksKitNumber;
		string playerName = DriftKingPlayer.playerName;
		string carColorSaveString = carLookManager.CarColorSaveString;
		string rimColorSaveString = carLookManager.RimColorSaveString;
		string outerRimsColorSaveString = carLookManager.OuterRimsColorSaveString;
		string windowColorSaveString = carLookManager.WindowColorSaveString;
		string breaksColorSaveString = carLookManager.BreaksColorSaveString;
		string smokeColorSaveString = carLookManager.SmokeColorSaveString;
		// Decal and suspension save keys are all prefixed with the car name, so each car keeps its
		// own saves.
		int currentDecalIndex = SavesManager.GetInt(carManager.carName + "_car_current_decal_group_index_", 0);
		// Decal JSON is sent as UTF-8 bytes; with no save a JSON holding no decal groups is used.
		string decalJson = SavesManager.GetString(carManager.carName + "_car_decal_json_data", "{\"carDecalGroupArray\":[]}");
		byte[] bytes = Encoding.UTF8.GetBytes(decalJson);
		// The dyno saves its tuning without touching the car on the stand, so the saved values win.
		float currentFrontOffsetValue = SavesManager.GetFloat(carName + "_front_suspension_offset", carDynoManager.CurrentFrontOffsetValue);
		float currentRareOffsetValue = SavesManager.GetFloat(carName + "_Rear_suspension_offset", carDynoManager.CurrentRareOffsetValue);
		float currentFrontDistanceValue = SavesManager.GetFloat(carName + "_front_suspension_distance", carDynoManager.CurrentFrontDistanceValue);
		float currentRareDistanceValue = SavesManager.GetFloat(carName + "_Rear_suspension_distance", carDynoManager.CurrentRareDistanceValue);
		ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable
		{
			{
				"playerIndexKey",
				playerIndex
			},
			{
				"playerNameKey",
				playerName
			},
			{
				"carNameKey",
				carName
			},
			{
				"carIndexKey",
				carIndex
			},
			{
				"rimsIndex",
				rimsIndex
			},
			{
				"bodyColorStringKey",
				carColorSaveString
			},
			{
				"rimsColorStringKey",
				rimColorSaveString
			},
			{
				"outerRimsColorStringKey",
				outerRimsColorSaveString
			},
			{
				"windowColorStringKey",
				windowColorSaveString
			},
			{
				"breaksColorStringKey",
				breaksColorSaveString
			},
			{
				"smokeColorStringKey",
				smokeColorSaveString
			},
			{
				"decalJsonStringKey",
				bytes
			},
			{
				"currentDecalIndexKey",
				currentDecalIndex
			},
			{
				"onlineFrontOffsetKey",
				currentFrontOffsetValue
			},
			{
				"onlineRareOffsetKey",
				currentRareOffsetValue
			},
			{
				"onlineFrontSuspensionDistancesetKey",
				currentFrontDistanceValue
			},
			{
				"onlineRareSuspensionDistanceKey",
				currentRareDistanceValue
			}
		};
		PhotonNetwork.LocalPlayer.SetCustomProperties(customProperties, null, null);
	}

	public override void OnCreatedRoom()
	{
		// The cast to int throws if the key is absent or holds another type.
		int currentTrackToLoad = (int)this.createdRoomOptions.CustomRoomProperties["trackIndex"];
		GameUtils.GoingToMenu = false;
		GameUtils.photonLevelLoading = true;
		GameUtils.currentLevelData = this.currentLevelDataToLoad;
		GameUtils.currentTrackToLoad = currentTrackToLoad;
		this.initializePlayerBeforeJoining(0);
		this.loadingIndicator.SetActive(true);
		this.gameStarting = true;
		// Called by name after 1 second, so renaming startGameAfterCreatingRoom stops the scene
		// from loading.
		base.Invoke("startGameAfterCreatingRoom", 1f);
	}

	private void startGameAfterCreatingRoom()
	{
		SceneManager.LoadSceneAsync("TrackLoader");
	}

	/// <summary>
	/// While the popup is open, the list and its buttons are hidden and Update ignores all input.
	/// </summary>
	public void showRoomCreationPopup(bool showFlag)
	{
		this.roomCreation = showFlag;
		this.roomCreationPopupParent.gameObject.SetActive(showFlag);
		this.roomListChooseButtonsGroup.SetActive(!showFlag);
		this.itemsParent.gameObject.SetActive(!showFlag);
	}

	/// <summary>
	/// Replaces the held list, recounts rooms and pages, shows join only when any room exists, and
	/// draws the given page.
	/// </summary>
	private void showRoomsList(List<RoomInfo> roomList, int pageIndex)
	{
		// A rebuilt list starts again from the given page (the first), so a stale page past a shorter
		// list cannot make a negative row count.
		this.pagesCounter = pageIndex;
		this.mRoomsList = roomList;
		this.totalRoomsCount = this.mRoomsList.Count;
		// Rounded up: 8 rooms give 1 page, 9 give 2, 0 give none.
		this.totalPages = (this.totalRoomsCount + this.maxRecordPerPage - 1) / this.maxRecordPerPage;
		if (this.mRoomsList.Count > 0)
		{
			this.joinButton.SetActive(true);
		}
		else
		{
			this.joinButton.SetActive(false);
		}
		this.showRoomsOnScreen();
	}

	/// <summary>
	/// With 3 pages, page 0 shows only next, page 1 shows both, and page 2 shows only prev.
	/// </summary>
	private void updateNextAndPrevButtons()
	{
		// Both start hidden, so a list of one page shows neither, whatever the last list showed.
		this.prevButton.SetActive(false);
		this.nextButton.SetActive(false);
		if (this.pagesCounter < this.totalPages && this.totalPages > 1)
		{
			this.nextButton.SetActive(true);
			if (this.pagesCounter > 0)
			{
				this.prevButton.SetActive(true);
			}
			if (this.pagesCounter == this.totalPages - 1)
			{
				this.nextButton.SetActive(false);
			}
			else
			{
				this.nextButton.SetActive(true);
			}
		}
		if (this.pagesCounter == 0 && this.totalPages > 1)
		{
			this.prevButton.SetActive(false);
			this.nextButton.SetActive(true);
		}
	}

	/// <summary>
	/// Nulls menuItemsArray so navigation ignores input until showRoomsOnScreen rebuilds it.
	/// Destroy waits until the end of the frame, so removing children inside the foreach does not
	/// disturb the loop.
	/// </summary>
	private void deletePage()
	{
		this.menuItemsArray = null;
		if (this.itemsParent.childCount > 0)
		{
			foreach (Transform child in this.itemsParent)
			{
				Object.Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Moves one page at a time and only within 0 to totalPages - 1; at either end nothing is
	/// redrawn and no click plays.
	/// </summary>
	private void changePage(int direction)
	{
		if (direction > 0)
		{
			if (this.pagesCounter < this.totalPages - 1)
			{
				this.deletePage();
				this.pagesCounter += direction;
				this.showRoomsOnScreen();
				this.PlayMenuNavigationClick();
				return;
			}
		}
		else if (direction < 0 && this.pagesCounter > 0)
		{
			this.deletePage();
			this.pagesCounter += direction;
			this.showRoomsOnScreen();
			this.PlayMenuNavigationClick();
		}
	}

	/// <summary>
	/// A page's rows run from mRoomsList[page * 8] up to the lesser of the next page's start and
	/// the room count; with 19 rooms on page 2 that is 16 to 19, so three rows. Each row sits 130
	/// units below the one before, is numbered by its place in the whole list, and the first row is
	/// selected.
	/// </summary>
	private void showRoomsOnScreen()
	{
		this.firstRoomIndex = this.pagesCounter * this.maxRecordPerPage;
		this.lastRoomIndex = ((this.totalRoomsCount > this.maxRecordPerPage) ? Mathf.Min(this.firstRoomIndex + this.maxRecordPerPage, this.totalRoomsCount) : this.totalRoomsCount);
		this.lastRoomIndex = ((this.lastRoomIndex > this.totalRoomsCount) ? this.totalRoomsCount : this.lastRoomIndex);
		int pageEntryCount = this.lastRoomIndex - this.firstRoomIndex;
		this.menuItemsArray = new Transform[pageEntryCount];
		this.currentMenuItemNavigationIndex = 0;
		float positionY = this.itemsStartPositionY;

		for (int i = this.firstRoomIndex, j = 0; i < this.lastRoomIndex; i++, j++)
		{
			GameObject roomEntry = Object.Instantiate<GameObject>(this.roomListEntryPrefab, Vector2.zero, Quaternion.identity);
			roomEntry.transform.SetParent(this.itemsParent);
			roomEntry.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, positionY);
			roomEntry.transform.localScale = Vector3.one;
			roomEntry.GetComponent<RoomListEntry>().initializeRoomListItemWithInfo(i + 1, this.mRoomsList[i]);
			this.menuItemsArray[j] = roomEntry.transform;
			positionY -= this.deltaYStep;
		}
		this.activateItem(this.currentMenuItemNavigationIndex);
		this.updateNextAndPrevButtons();
	}

	/// <summary>
	/// Bumpers change the page, camera change refreshes, and handbrake opens the creation popup
	/// only once a list has arrived and the create button is showing.
	/// </summary>
	private void Update()
	{
		if (!this.menuActivated || this.roomCreation || this.gameStarting || this.joiningRoom)
		{
			return;
		}
		this.BackInput();
		this.ChooseInput();
		if (CarInputController.leftBumperWasPressed())
		{
			this.changePage(-1);
		}
		else if (CarInputController.rightBumperWasPressed())
		{
			this.changePage(1);
		}
		if (CarInputController.cameraChangeWasPressed())
		{
			this.refreshLobby();
		}
		if (CarInputController.handBrakeIsPressed() && this.createRoomButton.activeSelf)
		{
			this.showRoomCreationPopup(true);
		}
		this.VerticalInput();
	}

	/// <summary>
	/// Back (-1) leaves through goBackEvent. Otherwise the highlighted row is joined, but only
	/// while the join button shows, and activateItem hides it for full rooms.
	/// </summary>
	protected override void ChooseMenuItem(int back = 0)
	{
		this.PlayMenuSelectionClick();
		if (back == -1)
		{
			this.goBackEvent.Invoke();
			return;
		}
		if (this.joinButton.activeSelf && this.menuItemsArray.Length != 0)
		{
			RoomInfo info = this.menuItemsArray[this.currentMenuItemNavigationIndex].GetComponent<RoomListEntry>().Info;
			// The join is sent only for rooms that advertise a "trackName" property; only then is
			// input held until it is answered.
			if (info.CustomProperties.ContainsKey("trackName"))
			{
				this.joiningRoom = true;
				this.initializePlayerBeforeJoining(info.PlayerCount);
				this.dkNetworkManager.joinRoom(info.Name);
				this.loadingIndicator.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Re-reads the highlighted row, which must hold an int under "trackIndex"; without that key no
	/// scene is loaded. The player properties are set again with the same player count.
	/// </summary>
	public override void onJoinedRoom()
	{
		if (this.joinButton.activeSelf && !this.roomCreation && this.menuItemsArray.Length != 0)
		{
			RoomInfo info = this.menuItemsArray[this.currentMenuItemNavigationIndex].GetComponent<RoomListEntry>().Info;
			if (info.CustomProperties.ContainsKey("trackIndex"))
			{
				GameUtils.GoingToMenu = false;
				GameUtils.photonLevelLoading = true;
				GameUtils.currentTrackToLoad = (int)info.CustomProperties["trackIndex"];
				this.initializePlayerBeforeJoining(info.PlayerCount);
				SceneManager.LoadSceneAsync("TrackLoader");
			}
		}
	}

	public override void onJoinOrCreateRoomFailed()
	{
		// The room filled, closed or went since the list was loaded, or the new room's name is
		// taken: the list and the creation popup take input again.
		this.joiningRoom = false;
		this.gameStarting = false;
		this.loadingIndicator.SetActive(false);
	}

	/// <summary>
	/// This list neither wraps nor skips: navigation stops at the first and last row. A null array,
	/// as left by deletePage, is ignored.
	/// </summary>
	protected override void NavigateThroughMenuItems(float direction)
	{
		if (this.menuItemsArray == null)
		{
			return;
		}
		if (direction < 0f)
		{
			if (this.currentMenuItemNavigationIndex >= this.menuItemsArray.Length - 1)
			{
				return;
			}
			this.currentMenuItemNavigationIndex++;
		}
		else
		{
			if (this.currentMenuItemNavigationIndex <= 0)
			{
				return;
			}
			this.currentMenuItemNavigationIndex--;
		}
		this.activateItem(this.currentMenuItemNavigationIndex);
	}

	/// <summary>
	/// Only rows whose child 0 has an enabled Image are recoloured and rescaled. Selecting a row
	/// also sets the join button from that row's IsFull, so moving onto a full room hides join and
	/// ChooseMenuItem will not join it.
	/// </summary>
	protected override void activateItem(int index)
	{
		UnityEngine.UI.Image image = null;
		if (this.menuItemsArray.Length != 0)
		{
			image = this.menuItemsArray[index].GetChild(0).GetComponent<UnityEngine.UI.Image>();
		}
		if (image && image.enabled)
		{
			image.color = new Color(this.activeMenuItemColor.r, this.activeMenuItemColor.g, this.activeMenuItemColor.b, 255f);
			this.menuItemsArray[index].localScale = new Vector2(this.activeMenuItemScale, this.activeMenuItemScale);
			if (this.menuItemsArray[index].GetComponent<RoomListEntry>().IsFull)
			{
				this.joinButton.SetActive(false);
			}
			else
			{
				this.joinButton.SetActive(true);
			}
		}
		for (int i = 0; i < this.menuItemsArray.Length; i++)
		{
			Transform rectTransform = this.menuItemsArray[i];
			if (i != index)
			{
				UnityEngine.UI.Image otherImage = this.menuItemsArray[i].GetChild(0).GetComponent<UnityEngine.UI.Image>();
				if (otherImage && otherImage.enabled)
				{
					otherImage.color = new Color(this.inactiveMenuItemColor.r, this.inactiveMenuItemColor.g, this.inactiveMenuItemColor.b, 255f);
					rectTransform.localScale = new Vector2(this.inActiveMenuItemScale, this.inActiveMenuItemScale);
				}
			}
		}
	}
}
