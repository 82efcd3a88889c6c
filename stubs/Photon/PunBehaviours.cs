// Stand-in for Photon PUN 2 components (views, callbacks, RPCs, streams): one process, no network.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient,
        AllBuffered,
        OthersBuffered,
        AllViaServer,
        AllBufferedViaServer
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    /// <summary>
    /// Empty here; PUN's carries the sender, the view and the send time.
    /// </summary>
    public struct PhotonMessageInfo
    {
    }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public class ServerSettings
    {
        public AppSettings AppSettings = new AppSettings();
    }

    /// <summary>
    /// Values come out in the order they went in. A written stream's ToArray() feeds a reading one.
    /// </summary>
    public class PhotonStream
    {
        private readonly List<object> data;
        private int readIndex;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            data = incomingData == null ? new List<object>() : new List<object>(incomingData);
        }

        public bool IsWriting { get; private set; }

        public bool IsReading
        {
            get { return !IsWriting; }
        }

        public void SendNext(object obj)
        {
            if (!IsWriting)
            {
                Debug.LogError("PhotonStream: SendNext on a reading stream.");
                return;
            }
            data.Add(obj);
        }

        public object ReceiveNext()
        {
            if (IsWriting || readIndex >= data.Count)
            {
                Debug.LogError("PhotonStream: ReceiveNext with nothing to read.");
                return null;
            }
            return data[readIndex++];
        }

        public object[] ToArray()
        {
            return data.ToArray();
        }
    }

    /// <summary>
    /// Scene and prefab views count as this client's; a host or test may set IsMine false for a
    /// remote copy.
    /// </summary>
    public class PhotonView : MonoBehaviour
    {
        /// <summary>
        /// Settable here, while PUN's IsMine is read-only and follows the view's owner.
        /// </summary>
        public bool IsMine { get; set; } = true;

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            // Every All target runs at once on this client. PUN runs the ViaServer targets only
            // when the server echoes the call, and keeps buffered calls for later joiners, which
            // this stub does not.
            bool local = target == RpcTarget.All || target == RpcTarget.AllBuffered || target == RpcTarget.AllViaServer
                || target == RpcTarget.AllBufferedViaServer || (target == RpcTarget.MasterClient && PhotonNetwork.IsMasterClient);
            Send(methodName, local, parameters);
        }

        public void RPC(string methodName, Player targetPlayer, params object[] parameters)
        {
            Send(methodName, targetPlayer == PhotonNetwork.LocalPlayer, parameters);
        }

        private void Send(string methodName, bool local, object[] parameters)
        {
            if (!PhotonNetwork.InRoom)
            {
                Debug.LogWarning("RPC " + methodName + " not sent: the client is not in a room.");
                return;
            }
            if (!local)
            {
                return;
            }
            if (parameters == null)
            {
                parameters = new object[0];
            }
            bool found = false;
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Matches on name and argument count only; PUN also checks argument types and
                    // can pass a PhotonMessageInfo as an extra last argument.
                    if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true) || method.GetParameters().Length != parameters.Length)
                    {
                        continue;
                    }
                    found = true;
                    try
                    {
                        method.Invoke(behaviour, parameters);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            if (!found)
            {
                Debug.LogError("PhotonView on " + name + " has no [PunRPC] method " + methodName + ".");
            }
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        private PhotonView cachedView;

        public PhotonView photonView
        {
            get
            {
                if (cachedView == null)
                {
                    cachedView = GetComponent<PhotonView>();
                }
                return cachedView;
            }
        }
    }

    /// <summary>
    /// PhotonNetwork calls these on every enabled instance on an active object, one frame after
    /// the request.
    /// </summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnDisconnected(DisconnectCause cause)
        {
        }

        public virtual void OnJoinedLobby()
        {
        }

        public virtual void OnLeftLobby()
        {
        }

        public virtual void OnRoomListUpdate(List<RoomInfo> roomList)
        {
        }

        public virtual void OnCreatedRoom()
        {
        }

        public virtual void OnCreateRoomFailed(short returnCode, string message)
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnJoinRoomFailed(short returnCode, string message)
        {
        }

        public virtual void OnLeftRoom()
        {
        }

        /// <summary>
        /// PhotonNetwork here never calls this or OnPlayerLeftRoom, even when AddRemoteRoom changes
        /// a room's count; PUN calls them as remote players join and leave.
        /// </summary>
        public virtual void OnPlayerEnteredRoom(Player newPlayer)
        {
        }

        public virtual void OnPlayerLeftRoom(Player otherPlayer)
        {
        }

        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
        {
        }
    }
}
