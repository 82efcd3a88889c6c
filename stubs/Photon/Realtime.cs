// Stand-in for Photon Realtime (rooms, players, options of Photon PUN 2): one process, no network.
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    /// <summary>
    /// Room, player and option types are held as plain data. LobbyType and DisconnectCause carry
    /// only a few of the values that Photon defines.
    /// </summary>
    public enum LobbyType
    {
        Default
    }

    public enum DisconnectCause
    {
        None,
        DisconnectByClientLogic
    }

    public class WebFlags
    {
    }

    public class AppSettings
    {
        public string FixedRegion;
    }

    public class TypedLobby
    {
        public string Name;
        public LobbyType Type;

        public TypedLobby(string name, LobbyType type)
        {
            Name = name;
            Type = type;
        }
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
        public bool IsOpen = true;
        public bool IsVisible = true;
        public string[] CustomRoomPropertiesForLobby;
        public Hashtable CustomRoomProperties;
    }

    /// <summary>
    /// A room as the lobby lists it: only the properties listed for the lobby.
    /// </summary>
    public class RoomInfo
    {
        public string Name { get; internal set; }
        public Hashtable CustomProperties { get; internal set; }
        public int PlayerCount { get; internal set; }
        public byte MaxPlayers { get; internal set; }
        public bool RemovedFromList { get; internal set; }

        public RoomInfo(string roomName)
        {
            Name = roomName;
            CustomProperties = new Hashtable();
        }
    }

    public class Player
    {
        public int ActorNumber { get; internal set; }
        public string NickName { get; internal set; }
        public Hashtable CustomProperties { get; internal set; }

        internal Player(int actorNumber, string nickName)
        {
            ActorNumber = actorNumber;
            NickName = nickName;
            CustomProperties = new Hashtable();
        }

        /// <summary>
        /// Merges at once (a null value removes the key); in a room OnPlayerPropertiesUpdate follows
        /// on the next frame.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, WebFlags webFlags = null)
        {
            // expectedValues and webFlags are ignored here, unlike Photon, which uses
            // expectedValues as a compare-and-swap check before applying the change.
            if (propertiesToSet == null || propertiesToSet.Count == 0)
            {
                return false;
            }
            Hashtable changed = new Hashtable();
            foreach (var pair in propertiesToSet)
            {
                if (pair.Value == null)
                {
                    CustomProperties.Remove(pair.Key);
                }
                else
                {
                    CustomProperties[pair.Key] = pair.Value;
                }
                changed[pair.Key] = pair.Value;
            }
            PhotonNetwork.PlayerPropertiesChanged(this, changed);
            return true;
        }
    }
}
