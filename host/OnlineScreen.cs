// The online screen: the room list (RoomsListMenu with RoomListEntry rows) and its creation popup (CreateRoomMenu); the host's typing and other players' rooms.
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    public static class OnlineScreen
    {
        /// <summary>
        /// The screen holds the loading and no-rooms labels, the rows' parent, the button group and
        /// the creation popup. The result is the main menu's choose event that opens the screen.
        /// </summary>
        public static UnityEvent Build(GameObject canvas, MainMenu mainMenu, DkNetworkManager networkManager)
        {
            GameObject screen = Child(canvas, "Online");
            screen.SetActive(false);
            GameObject noRooms = Label(screen, "NoRooms", "NO ROOMS");
            noRooms.SetActive(false);
            GameObject rows = Child(screen, "Rooms");
            GameObject buttons = Child(screen, "Buttons");
            GameObject popup = Child(screen, "CreateRoom");
            popup.SetActive(false);

            RoomsListMenu menu = AddMenu<RoomsListMenu>(screen);
            Set(menu, "roomListEntryPrefab", Entry());
            Set(menu, "loadingIndicator", Label(screen, "Loading", "CONNECTING..."));
            Set(menu, "noRoomstextObject", noRooms);
            Set(menu, "itemsParent", rows.transform);
            Set(menu, "dkNetworkManager", networkManager);
            Set(menu, "prevButton", Button(buttons, "Prev", "< PAGE (V)"));
            Set(menu, "nextButton", Button(buttons, "Next", "PAGE (B) >"));
            Set(menu, "joinButton", Button(buttons, "Join", "JOIN (RETURN)"));
            Set(menu, "refreshButton", Button(buttons, "Refresh", "REFRESH (C)"));
            Set(menu, "createRoomButton", Button(buttons, "Create", "CREATE ROOM (SPACE)"));
            Set(menu, "roomCreationPopupParent", popup.transform);
            Set(menu, "roomListChooseButtonsGroup", buttons);
            menu.goBackEvent = Open(menu, mainMenu);
            menu.goBackEvent.AddListener(menu.disconnectFromMasterServer);
            Popup(popup, menu);

            return Event(() =>
            {
                // The garage's car stand is built by the next main-menu item; the list reads it only
                // when it publishes the car's setup.
                Set(menu, "carStandProperty", GarageScreen.Stand);
                mainMenu.gameObject.SetActive(false);
                screen.SetActive(true);
            });
        }

        /// <summary>
        /// Rows: name (InputField), player count, track, create; back closes the popup.
        /// </summary>
        static void Popup(GameObject popup, RoomsListMenu rooms)
        {
            CreateRoomMenu menu = AddMenu<CreateRoomMenu>(popup, "Name", "Players", "Track", "Create");
            Transform row = popup.transform;
            Set(menu, "roomNameInputField", Child(row.GetChild(0).gameObject, "Input").AddComponent<InputField>());
            Set(menu, "playersCountTextLabel", Child(row.GetChild(1).gameObject, "Value").AddComponent<Text>());
            Set(menu, "levelNameTextLabel", Child(row.GetChild(2).gameObject, "Value").AddComponent<Text>());
            Set(menu, "levelThumbImage", Child(row.GetChild(2).gameObject, "Thumb").AddComponent<Image>());
            Set(menu, "levelDataArray", OnlineTracks());
            Set(menu, "roomListMenu", rooms);
            Set(menu, "createButton", Button(popup, "CreateButton", "CREATE (RETURN)"));
            menu.goBackEvent = Event(() => rooms.showRoomCreationPopup(false));
        }

        /// <summary>
        /// The row prefab: child 0 the highlight Image, then number, name, track and players.
        /// </summary>
        static GameObject Entry()
        {
            GameObject entry = Engine.CreateAsset("RoomEntry");
            entry.AddComponent<RectTransform>();
            Image background = Child(entry, "Background").AddComponent<Image>();
            RoomListEntry row = entry.AddComponent<RoomListEntry>();
            Set(row, "backgroundImage", background);
            Set(row, "roomNumber", Child(entry, "Number").AddComponent<Text>());
            Set(row, "roomName", Child(entry, "Name").AddComponent<Text>());
            Set(row, "trackName", Child(entry, "Track").AddComponent<Text>());
            Set(row, "roomPlayerCount", Child(entry, "Players").AddComponent<Text>());
            return entry;
        }

        static GameObject Label(GameObject parent, string name, string text)
        {
            GameObject label = Child(parent, name);
            label.AddComponent<Text>().text = text;
            return label;
        }

        static GameObject Button(GameObject parent, string name, string text)
        {
            GameObject button = Label(parent, name, text);
            button.SetActive(false);
            return button;
        }

        /// <summary>
        /// The tracks a room can race on: the race scenes' tracks but training.
        /// </summary>
        static LevelData[] OnlineTracks()
        {
            return System.Array.FindAll(Tracks.Levels, level => !level.isTrainingLevel);
        }

        static string TrackName(LevelData track)
        {
            return GleyLocalization.Manager.GetText(track.translatedWordId).ToUpper() + track.translatedWordSuffix.ToUpper();
        }

        /// <summary>
        /// A car prefab's online parts: the input sync and serializers its PhotonView observes, and
        /// the name billboard (hidden until a remote player's name arrives).
        /// </summary>
        public static void CarParts(GameObject car, RCC_CarControllerV3 controller, CarManager manager)
        {
            car.AddComponent<NetworkSyncController>();
            Set(car.AddComponent<CarPropertiesSerializer>(), "carController", controller);
            foreach (RCC_WheelCollider wheel in new[] { controller.FrontLeftWheelCollider, controller.FrontRightWheelCollider, controller.RearLeftWheelCollider, controller.RearRightWheelCollider })
            {
                wheel.gameObject.AddComponent<WheelPropertiesSerializer>();
            }
            GameObject billboard = Child(car, "NameBillboard");
            billboard.SetActive(false);
            Set(billboard.AddComponent<PlayerNameBillboard>(), "playerNameText", billboard.AddComponent<TMPro.TextMeshPro>());
            Set(manager, "playerNameBillboard", billboard.GetComponent<PlayerNameBillboard>());
        }

        /// <summary>
        /// Another player in the room, as their client's PhotonNetwork.Instantiate and GameManager
        /// RPCs reach this one: a copy of their car that is not ours at their spawn slot, started,
        /// then their look and tuning (here the copy is the RPCs' only receiver).
        /// </summary>
        public static GameObject RemotePlayer(string carName, Hashtable properties)
        {
            Transform slot = GameObject.Find("SpawnPoints").transform.GetChild((int)properties["playerIndexKey"] - 1);
            GameObject car = Object.Instantiate(Resources.Load(carName) as GameObject, slot.position, Quaternion.identity);
            PhotonView view = car.GetComponent<PhotonView>();
            view.IsMine = false;
            Engine.Step();
            view.RPC("initializeCarRPC", RpcTarget.All, properties);
            view.RPC("initializeCarDynoRPC", RpcTarget.All, properties);
            return car;
        }

        /// <summary>
        /// The streams the other player's car sends (NetworkSyncController: gas, brake, steer;
        /// CarPropertiesSerializer: gas, steer, rpm) arriving at its copy here.
        /// </summary>
        public static void RemoteInputs(GameObject car, float gas, float brake, float steer, float rpm)
        {
            car.GetComponent<NetworkSyncController>().OnPhotonSerializeView(new PhotonStream(false, new object[] { gas, brake, steer }), new PhotonMessageInfo());
            car.GetComponent<CarPropertiesSerializer>().OnPhotonSerializeView(new PhotonStream(false, new object[] { gas, steer, rpm }), new PhotonMessageInfo());
        }

        /// <summary>
        /// The `player` command: another player's car joins the race in that slot with their name,
        /// body colour and rims; the tuning they publish is their car's own.
        /// </summary>
        public static void Player(int slot, string carName, string playerName, string bodyColor, int rims)
        {
            GameObject prefab = Resources.Load(carName) as GameObject;
            CarDynoManager dyno = prefab.GetComponent<CarDynoManager>();
            RCC_CarControllerV3 controller = prefab.GetComponent<RCC_CarControllerV3>();
            RemotePlayer(carName, new Hashtable
            {
                { "playerIndexKey", slot }, { "playerNameKey", playerName }, { "bodyColorStringKey", bodyColor }, { "rimsIndex", rims },
                { "onlineFrontOffsetKey", dyno.DefaultFrontOffsetValue }, { "onlineRareOffsetKey", dyno.DefaultRearOffsetValue },
                { "onlineFrontSuspensionDistancesetKey", controller.FrontRightWheelCollider.wheelCollider.suspensionDistance },
                { "onlineRareSuspensionDistanceKey", controller.RearRightWheelCollider.wheelCollider.suspensionDistance },
            });
        }

        /// <summary>
        /// The `inputs` command: the inputs the named player streams reach their car.
        /// </summary>
        public static void Inputs(string playerName, float gas, float brake, float steer, float rpm)
        {
            foreach (PlayerNameBillboard billboard in Object.FindObjectsOfType<PlayerNameBillboard>())
            {
                if (billboard.GetComponent<TMPro.TextMeshPro>().text == playerName)
                {
                    RemoteInputs(billboard.transform.parent.gameObject, gas, brake, steer, rpm);
                    Engine.Step();
                    return;
                }
            }
            Debug.Log("inputs: no player " + playerName);
        }

        /// <summary>
        /// The `type` command: what the keyboard would type into the focused field (focus selects
        /// the whole text, so typing replaces it).
        /// </summary>
        public static void Type(string text)
        {
            foreach (InputField field in Object.FindObjectsOfType<InputField>())
            {
                if (field.isFocused && field.gameObject.activeInHierarchy)
                {
                    field.text = text;
                }
            }
        }

        /// <summary>
        /// The `room` command: another player's room on that track (by build index), listed with its
        /// track name as CreateRoomMenu would publish it.
        /// </summary>
        public static void AddRoom(string name, int trackIndex, int players, byte maxPlayers)
        {
            LevelData track = System.Array.Find(OnlineTracks(), level => level.levelBuildIndex == trackIndex);
            if (track == null)
            {
                Debug.Log("room: no track with build index " + trackIndex);
                return;
            }
            PhotonNetwork.AddRemoteRoom(name, new Hashtable { { "trackName", TrackName(track) }, { "trackIndex", trackIndex } }, players, maxPlayers);
        }
    }
}
