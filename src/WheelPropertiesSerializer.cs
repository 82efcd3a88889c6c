/*
 * Syncs a wheel's visual rotation over Photon: the owner sends the wheel model's Euler angles, and
 * other clients pass them to wheelRotationSync.
 */
using Photon.Pun;
using UnityEngine;
[RequireComponent(typeof(RCC_WheelCollider))]
public class WheelPropertiesSerializer : MonoBehaviourPun, IPunObservable
{
    RCC_WheelCollider wheelCollider;
    private void Start()
    {
        wheelCollider = GetComponent<RCC_WheelCollider>();
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(wheelCollider.wheelModel.rotation.eulerAngles);
        }
        else {
            // Data can arrive before Start has run, so the collider is fetched here if it is still
            // missing.
            if(wheelCollider==null)
                wheelCollider = GetComponent<RCC_WheelCollider>();
            wheelCollider.wheelRotationSync((Vector3)stream.ReceiveNext());
        }
    }

}
