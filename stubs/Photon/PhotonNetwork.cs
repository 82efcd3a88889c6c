// Stand-in for Photon PUN 2 (game networking): one process, no network; rooms live here.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    /// <summary>
    /// Requests change nothing at once; their result and callbacks come at the start of the next
    /// frame (Engine.FrameStarted), with the state flags changed just before the callbacks.
    /// </summary>
    public static class PhotonNetwork
    {
        private class RoomData
        {
            public string Name;
            public Hashtable Properties;
            public string[] LobbyKeys; // null: every property is listed in the lobby
            public int PlayerCount;
            public byte MaxPlayers;
            public bool IsOpen = true;
            public bool IsVisible = true;
            public bool CreatedHere;

            public RoomInfo ToInfo()
            {
                RoomInfo info = new RoomInfo(Name);
                foreach (var pair in Properties)
                {
                    if (LobbyKeys == null || Array.IndexOf(LobbyKeys, pair.Key as string) >= 0)
                    {
                        info.CustomProperties[pair.Key] = pair.Value;
                    }
                }
                info.PlayerCount = PlayerCount;
                info.MaxPlayers = MaxPlayers;
                return info;
            }
        }

        private static readonly List<Action> queue = new List<Action>();
        private static readonly List<RoomData> rooms = new List<RoomData>();
        private static bool connecting, connected, disconnecting, lobbyBusy, inLobby, roomBusy;
        private static RoomData room;
        private static int session;

        public static Player LocalPlayer { get; private set; }
        public static ServerSettings PhotonServerSettings { get; private set; }
        public static bool AutomaticallySyncScene { get; set; }

        static PhotonNetwork()
        {
            Clear();
            Engine.FrameStarted += Deliver;
            Engine.OnReset += Clear;
        }

        public static bool IsConnected
        {
            get { return connected; }
        }

        public static bool IsConnectedAndReady
        {
            get { return connected && !disconnecting && !lobbyBusy && !roomBusy; }
        }

        public static bool InLobby
        {
            get { return inLobby; }
        }

        public static bool InRoom
        {
            get { return room != null; }
        }

        public static string NickName
        {
            // Read-only here; in PUN the nickname can also be set.
            get { return LocalPlayer.NickName; }
        }

        internal static bool IsMasterClient
        {
            // Internal here but public in PUN. It is true only in a room this client created,
            // whereas PUN can hand the master role to a joined client when the master leaves.
            get { return room != null && room.CreatedHere; }
        }

        private static bool Ready
        {
            get { return connected && !disconnecting; }
        }

        /// <summary>
        /// For the host and tests: another player's room (replaced if the name exists; no players
        /// closes it). Every property is listed in the lobby; a client in the lobby gets a room-list
        /// update next frame holding only this room, as the service sends only the changes (a closed
        /// room flagged RemovedFromList). It was sent while the client was in the lobby, so it
        /// arrives even if a lobby leave requested before is answered first.
        /// </summary>
        public static void AddRemoteRoom(string name, Hashtable customProperties, int playerCount, byte maxPlayers)
        {
            if (playerCount <= 0)
            {
                if (rooms.RemoveAll(r => r.Name == name && r != room) > 0 && inLobby)
                {
                    RoomInfo removed = new RoomInfo(name);
                    removed.RemovedFromList = true;
                    Enqueue(() => Call(t => t.OnRoomListUpdate(new List<RoomInfo> { removed })));
                }
                return;
            }
            RoomData data = Find(name);
            if (data == null)
            {
                data = new RoomData();
                data.Name = name;
                rooms.Add(data);
            }
            data.Properties = Copy(customProperties);
            data.LobbyKeys = null;
            data.PlayerCount = playerCount;
            data.MaxPlayers = maxPlayers;
            data.CreatedHere = false;
            if (inLobby)
            {
                RoomInfo info = data.ToInfo();
                Enqueue(() => Call(t => t.OnRoomListUpdate(new List<RoomInfo> { info })));
            }
        }

        public static bool ConnectUsingSettings()
        {
            if (connected || connecting)
            {
                Debug.LogWarning("ConnectUsingSettings: already connected or connecting.");
                return false;
            }
            // PhotonServerSettings is never read here; PUN uses its AppSettings to reach the
            // service.
            connecting = true;
            Enqueue(() =>
            {
                connecting = false;
                connected = true;
                Call(t => t.OnConnectedToMaster());
            });
            return true;
        }

        /// <summary>
        /// Drops every result still pending; OnDisconnected follows next frame.
        /// </summary>
        public static void Disconnect()
        {
            if ((!connected && !connecting) || disconnecting)
            {
                return;
            }
            session++;
            connecting = false;
            disconnecting = true;
            Enqueue(() =>
            {
                LeaveCurrentRoom();
                connected = disconnecting = lobbyBusy = roomBusy = inLobby = false;
                Call(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        public static bool JoinLobby()
        {
            if (!Ready || inLobby || room != null || lobbyBusy || roomBusy)
            {
                Debug.LogWarning("JoinLobby: not possible now.");
                return false;
            }
            lobbyBusy = true;
            Enqueue(() =>
            {
                lobbyBusy = false;
                inLobby = true;
                Call(t => t.OnJoinedLobby());
                Call(t => t.OnRoomListUpdate(ListedRooms()));
            });
            return true;
        }

        public static bool LeaveLobby()
        {
            if (!inLobby || lobbyBusy)
            {
                return false;
            }
            lobbyBusy = true;
            Enqueue(() =>
            {
                lobbyBusy = false;
                inLobby = false;
                Call(t => t.OnLeftLobby());
            });
            return true;
        }

        /// <summary>
        /// typedLobby and expectedUsers are ignored here; in PUN they choose the lobby that lists
        /// the room and reserve slots for the named users.
        /// </summary>
        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null, string[] expectedUsers = null)
        {
            if (!Ready || room != null || roomBusy)
            {
                Debug.LogWarning("CreateRoom: not possible now.");
                return false;
            }
            roomBusy = true;
            Enqueue(() =>
            {
                roomBusy = false;
                string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
                if (Find(name) != null)
                {
                    Debug.LogWarning("CreateRoom failed: a room named " + name + " exists.");
                    // 32766: ErrorCode.GameIdAlreadyExists
                    Call(t => t.OnCreateRoomFailed(32766, "A game with the specified id already exist."));
                    return;
                }
                RoomOptions options = roomOptions ?? new RoomOptions();
                RoomData data = new RoomData();
                data.Name = name;
                data.Properties = Copy(options.CustomRoomProperties);
                data.LobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0];
                data.PlayerCount = 1;
                data.MaxPlayers = options.MaxPlayers;
                data.IsOpen = options.IsOpen;
                data.IsVisible = options.IsVisible;
                data.CreatedHere = true;
                rooms.Add(data);
                EnterRoom(data);
                Call(t => t.OnCreatedRoom());
                Call(t => t.OnJoinedRoom());
            });
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (!Ready || room != null || roomBusy)
            {
                Debug.LogWarning("JoinRoom: not possible now.");
                return false;
            }
            roomBusy = true;
            Enqueue(() =>
            {
                roomBusy = false;
                RoomData data = Find(roomName);
                if (data == null || !data.IsOpen || (data.MaxPlayers > 0 && data.PlayerCount >= data.MaxPlayers))
                {
                    Debug.LogWarning("JoinRoom failed: room " + roomName + " is missing, closed or full.");
                    // ErrorCode.GameDoesNotExist, GameClosed or GameFull
                    short code = data == null ? (short)32758 : !data.IsOpen ? (short)32764 : (short)32765;
                    Call(t => t.OnJoinRoomFailed(code, "Game " + roomName + " is missing, closed or full."));
                    return;
                }
                data.PlayerCount++;
                EnterRoom(data);
                Call(t => t.OnJoinedRoom());
            });
            return true;
        }

        /// <summary>
        /// becomeInactive is ignored here; in PUN it lets the player stay in the room as inactive
        /// and rejoin, if the room's PlayerTtl allows.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (room == null || roomBusy)
            {
                return false;
            }
            roomBusy = true;
            Enqueue(() =>
            {
                roomBusy = false;
                LeaveCurrentRoom();
                Call(t => t.OnLeftRoom());
                // As with the real service, the client is back on the master server afterwards.
                Enqueue(() => Call(t => t.OnConnectedToMaster()));
            });
            return true;
        }

        /// <summary>
        /// Loads the prefab registered under that name with the engine's Resources; every view on
        /// the copy is this client's.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            if (room == null)
            {
                Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": the client is not in a room.");
                return null;
            }
            GameObject prefab = Resources.Load(prefabName) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("PhotonNetwork.Instantiate: no prefab named " + prefabName + " in Resources.");
                return null;
            }
            GameObject copy = UnityEngine.Object.Instantiate(prefab, position, rotation);
            PhotonView[] views = copy.GetComponentsInChildren<PhotonView>(true);
            if (views.Length == 0)
            {
                // Adds a PhotonView when the prefab has none; PUN instead refuses such a prefab
                // with an error.
                views = new PhotonView[] { copy.AddComponent<PhotonView>() };
            }
            foreach (PhotonView view in views)
            {
                view.IsMine = true;
            }
            return copy;
        }

        public static void LoadLevel(int levelNumber)
        {
            // Only loads the scene on this client; PUN also pauses its message queue and, with
            // AutomaticallySyncScene set on the master client, makes the other clients load it.
            SceneManager.LoadSceneAsync(levelNumber);
        }

        internal static void PlayerPropertiesChanged(Player player, Hashtable changed)
        {
            if (room != null && player == LocalPlayer)
            {
                Enqueue(() =>
                {
                    if (room != null)
                    {
                        Call(t => t.OnPlayerPropertiesUpdate(player, changed));
                    }
                });
            }
        }

        private static void EnterRoom(RoomData data)
        {
            inLobby = false;
            room = data;
            // ActorNumber becomes the room's player count here. PUN's server gives each joiner a
            // new number, so numbers that are unique there can repeat here after players leave.
            LocalPlayer.ActorNumber = data.PlayerCount;
        }

        private static void LeaveCurrentRoom()
        {
            if (room == null)
            {
                return;
            }
            room.PlayerCount--;
            if (room.PlayerCount <= 0)
            {
                rooms.Remove(room);
            }
            room = null;
            LocalPlayer.ActorNumber = -1;
        }

        private static RoomData Find(string name)
        {
            return rooms.Find(r => r.Name == name);
        }

        private static List<RoomInfo> ListedRooms()
        {
            List<RoomInfo> list = new List<RoomInfo>();
            foreach (RoomData data in rooms)
            {
                if (data.IsVisible && data.IsOpen)
                {
                    list.Add(data.ToInfo());
                }
            }
            return list;
        }

        private static Hashtable Copy(Hashtable source)
        {
            Hashtable copy = new Hashtable();
            if (source != null)
            {
                foreach (var pair in source)
                {
                    copy[pair.Key] = pair.Value;
                }
            }
            return copy;
        }

        private static void Enqueue(Action action)
        {
            int queuedSession = session;
            queue.Add(() =>
            {
                if (queuedSession == session)
                {
                    action();
                }
            });
        }

        private static void Call(Action<MonoBehaviourPunCallbacks> callback)
        {
            foreach (MonoBehaviourPunCallbacks target in UnityEngine.Object.FindObjectsOfType<MonoBehaviourPunCallbacks>())
            {
                if (target == null || !target.enabled || !target.gameObject.activeInHierarchy)
                {
                    continue;
                }
                try
                {
                    callback(target);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }

        private static void Deliver()
        {
            if (queue.Count == 0)
            {
                return;
            }
            Action[] due = queue.ToArray();
            queue.Clear();
            foreach (Action action in due)
            {
                action();
            }
        }

        private static void Clear()
        {
            queue.Clear();
            rooms.Clear();
            connecting = connected = disconnecting = lobbyBusy = inLobby = roomBusy = false;
            room = null;
            session++;
            LocalPlayer = new Player(-1, "");
            PhotonServerSettings = new ServerSettings();
            AutomaticallySyncScene = false;
        }
    }
}
