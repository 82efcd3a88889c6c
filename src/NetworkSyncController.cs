/*
 * Mirrors a remote player's car inputs over Photon. The owner sends gas, brake and steer on each
 * serialization tick. Other clients store the received values and copy them into the car
 * controller every frame, after Start has handed that controller to external control.
 */
using Photon.Pun;
using UnityEngine;

[RequireComponent(typeof(RCC_CarControllerV3))]
public class NetworkSyncController : MonoBehaviourPunCallbacks, IPunObservable
{
    private RCC_CarControllerV3 carController;
    private bool isMine;
    private float gasInput;
    private float brakeInput;
    private float steerInput;

    bool isOnline;

    private void Start()
    {
        carController = GetComponent<RCC_CarControllerV3>();
        // Decided once in Start: if the room is joined later, isOnline stays false and received
        // inputs are never applied.
        if (PhotonNetwork.IsConnectedAndReady && PhotonNetwork.InRoom && !photonView.IsMine)
        {
            carController.externalController = true;
            carController.canControl = false;
            isOnline = true;
        }
    }

    private void Update()
    {
        if (!carController)
        {
            return;
        }

        isMine = photonView.IsMine;

        if (isOnline && !isMine) // it means it's another online character
        {
            carController.gasInput = gasInput;
            carController.brakeInput = brakeInput;
            carController.steerInput = steerInput;
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (!carController)
        {
            return;
        }

        if (stream.IsWriting)
        {
            stream.SendNext(carController.gasInput);
            stream.SendNext(carController.brakeInput);
            stream.SendNext(carController.steerInput);
        }
        else if (stream.IsReading)
        {
            // Reads must follow the same order as the sends above, because values come back by
            // position.
            gasInput = (float)stream.ReceiveNext();
            brakeInput = (float)stream.ReceiveNext();
            steerInput = (float)stream.ReceiveNext();
        }
    }
}
