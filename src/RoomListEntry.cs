/*
 * Fills one row of a Photon room list from a RoomInfo. The row shows a number, the room name, the
 * track name and the player count, and sets a full flag that colors the count red or white.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;

public class RoomListEntry : MonoBehaviour {

    private bool isFull;
    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private Text roomNumber;
    [SerializeField]
    private Text roomName;
    [SerializeField]
    private Text roomPlayerCount;
    [SerializeField]
    private Text trackName;

    [SerializeField]
    private Color selectedColor;
    [SerializeField]
    private Color unselectedColor;

    /// <summary>
    /// Stored so the room can be read back later through Info.
    /// </summary>
    private RoomInfo info;

    public RoomInfo Info {
        get {
            return info;
        }
    }

    public bool IsFull {
        get {
            return isFull;
        }

        set {
            isFull = value;
        }
    }

    public void initializeRoomListItemWithInfo(int roomListindex, RoomInfo info) {
        this.info = info;
        roomNumber.text = roomListindex + ".";
        roomName.text = info.Name;
        // Used as the label when the room has no trackName custom property.
        object trackNameValue = "unknow Track";
        if (info.CustomProperties.ContainsKey("trackName")) {
            info.CustomProperties.TryGetValue("trackName", out trackNameValue);
        }
        trackName.text = trackNameValue.ToString();
        roomPlayerCount.text = info.PlayerCount + "/" + info.MaxPlayers;
        // Full only on exact equality: with MaxPlayers 4, a count of 4 shows "4/4", sets isFull
        // and turns the count red.
        if (info.PlayerCount == info.MaxPlayers) {
            // set full;
            isFull = true;
            roomPlayerCount.color = new Color(255, 0, 0);
        }
        else {
            isFull = false;
            roomPlayerCount.color = new Color(255, 255, 255);
        }
    }
}
