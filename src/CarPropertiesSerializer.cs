using UnityEngine;
using Photon.Pun;

[RequireComponent(typeof(RCC_CarControllerV3))]
public class CarPropertiesSerializer : MonoBehaviourPun, IPunObservable
{
    [SerializeField]
    RCC_CarControllerV3 carController;

    float interpolationSpeed = 10;

    float currentGasInput;
    float currentSteerInput;
    float currentEngineRpm;

    float carGasinput;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Only a copy that is not ours follows the received values; the owner's own inputs are left
        // as they are.
        if (!photonView.IsMine)
        {
            interpolateGasInput();
        }
    }


    /// <summary>
    /// Values must be read in the same order they were sent: gas, steer, RPM.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(carController._gasInput);
            stream.SendNext(carController._steerInput);
            stream.SendNext(carController.engineRPM);
        }
        else
        {
            currentGasInput = (float)stream.ReceiveNext();
            currentSteerInput = (float)stream.ReceiveNext();
            currentEngineRpm = (float)stream.ReceiveNext();
        }
    }

    /// <summary>
    /// Eases remote inputs toward the last received values, moving at most 10 units per second, so
    /// a jump of 0.5 takes 0.05 seconds; the RPM moves as fast over its own range (10 times
    /// maxEngineRPM per second).
    /// </summary>
    void interpolateGasInput()
    {
        carController._gasInput = Mathf.MoveTowards(carController._gasInput, currentGasInput, Time.deltaTime * interpolationSpeed);
        carController.steerInput = Mathf.MoveTowards(carController._steerInput, currentSteerInput, Time.deltaTime * interpolationSpeed);
        carController.engineRPM = Mathf.MoveTowards(carController.engineRPM, currentEngineRpm, Time.deltaTime * interpolationSpeed * carController.maxEngineRPM);
    }
}
