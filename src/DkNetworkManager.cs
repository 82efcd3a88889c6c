/*
 * Connects to Photon in the region saved under currentRegionString and passes connection, lobby
 * and room callbacks on to the MenuBase given to connectToMasterServer. The refreshingRooms flag
 * ties refreshRooms, OnLeftLobby and OnRoomListUpdate together. A refresh leaves the lobby, the
 * leave callback rejoins it, and the next room list update sends the full cached list to the menu
 * once. cachedRoomList is cleared on each lobby join and patched by every room list update.
 */
using Photon.Pun;
using System.Collections.Generic;
using Steamworks;
using Photon.Realtime;
using UnityEngine;
using System.Text;

public class DkNetworkManager : MonoBehaviourPunCallbacks
{
    TypedLobby customLobby = new TypedLobby("DriftKingLobby", LobbyType.Default);
    MenuBase callbackUi;
    string playerNickName;
    HAuthTicket authTicket;
    /// <summary>
    /// refreshingRooms starts true, so the first room list after the first lobby join reaches the
    /// menu.
    /// </summary>
    bool connected=false,refreshingRooms=true;
    public bool Connected { get => connected; set => connected = value; }
    Dictionary<string,RoomInfo> cachedRoomList = new Dictionary<string, RoomInfo>();
    public void connectToMasterServer(MenuBase callbackUi,string playerNickName)
    {
        // Does nothing when already connected, so callbackUi and the nickname from the earlier
        // call stay in place.
        if (!PhotonNetwork.IsConnected)
        {
            this.callbackUi = callbackUi;
            this.playerNickName = playerNickName;
            PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion = SavesManager.GetString("currentRegionString", "eu");
            PhotonNetwork.ConnectUsingSettings();
            // With this on, clients load the same level the master client loads through
            // PhotonNetwork.LoadLevel.
            PhotonNetwork.AutomaticallySyncScene = true;
        }
    }
    /// <summary>
    /// Fills a 1024-byte buffer with a Steam session ticket, trims it to the returned length and
    /// hex-encodes it with two lowercase digits per byte, so bytes 0x0A and 0xFF give "0aff".
    /// </summary>
    string GetSteamAuthTicket(out HAuthTicket hAuthTicket)
    {
        byte[] ticket = new byte[1024];
        uint ticketLength;
        hAuthTicket = SteamUser.GetAuthSessionTicket(ticket, ticket.Length, out ticketLength);
        System.Array.Resize<byte>(ref ticket, (int)ticketLength);
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < ticketLength; i++)
        {
            stringBuilder.AppendFormat("{0:x2}", ticket[i]);
        }
        return stringBuilder.ToString();
    }
    public void refreshRooms() {
        refreshingRooms = true;
        // OnLeftLobby sees refreshingRooms set and rejoins, which brings a fresh room list.
        PhotonNetwork.LeaveLobby();
    }
    public override void OnLeftLobby()
    {
        if (refreshingRooms)
            PhotonNetwork.JoinLobby();
    }
    public void DisconnectFromMasterServer()
    {
        if (PhotonNetwork.IsConnected)
        {
            PhotonNetwork.Disconnect();
        }
    }
    public override void OnDisconnected(DisconnectCause cause)
    {
        base.OnDisconnected(cause);
        connected = false;
        // Set back to true so that after a reconnect the next lobby join reports its room list
        // again.
        refreshingRooms = true;
        callbackUi.onDisconnectedFromMasterServer();
        print("disconnected from master server");
    }
    public override void OnConnectedToMaster()
    {
        print("connected to master server");
        connected = true;
        callbackUi.onConnectedToMasterServer();
    }
    public void joinLobby()
    {
        if (!PhotonNetwork.InLobby)
            PhotonNetwork.JoinLobby();
    }
    public void leaveLobby()
    {
        if (PhotonNetwork.InLobby)
        {
            // Cleared before leaving so that OnLeftLobby does not rejoin.
            refreshingRooms = false;
            PhotonNetwork.LeaveLobby();
        }
    }
    public override void OnJoinedLobby()
    {
        // The lobby sends its whole list after a join; rooms gone while out of it are not flagged.
        cachedRoomList.Clear();
        print("joined to lobby");
        callbackUi.onJoinedtoLobby();
    }
    public override void OnCreatedRoom()
    {
        // These room callbacks check callbackUi because it is set only by a connectToMasterServer
        // call made while disconnected.
        if (callbackUi)
            callbackUi.OnCreatedRoom();
    }
    public void joinRoom(string name)
    {
        PhotonNetwork.JoinRoom(name);
    }
    public override void OnJoinedRoom()
    {
        if (callbackUi)
            callbackUi.onJoinedRoom();        
    }
    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        if (callbackUi)
            callbackUi.onJoinOrCreateRoomFailed();
    }
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        if (callbackUi)
            callbackUi.onJoinOrCreateRoomFailed();
    }
    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
    }
    /// <summary>
    /// Each update holds only the rooms changed since the last one; the cache is kept up to date on
    /// every update, but the menu gets the cached list only on the first update after a refresh.
    /// </summary>
    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        for (int i = 0; i < roomList.Count; i++)
        {
            RoomInfo info = roomList[i];
            // For example, a cache of {A, B} and an update that removes A and adds C leaves {B,
            // C}.
            if (info.RemovedFromList)
            {
                cachedRoomList.Remove(info.Name);
            }
            else
            {
                cachedRoomList[info.Name] = info;
            }
        }
        if (refreshingRooms)
        {
            // Passes the whole cached list, not the changes alone.
            callbackUi.OnRoomListUpdate(new List<RoomInfo>(cachedRoomList.Values));
            refreshingRooms = false;
        }
    }
}
