// Stand-in for Realistic Car Controller's scene manager: remembers the player's car.
using UnityEngine;

public class RCC_SceneManager : MonoBehaviour
{
    public RCC_CarControllerV3 activePlayerVehicle;

    public void RegisterPlayer(RCC_CarControllerV3 playerVehicle)
    {
        activePlayerVehicle = playerVehicle;
    }
}
