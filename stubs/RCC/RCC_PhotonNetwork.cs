// Stand-in for Realistic Car Controller's Photon sync component: the game only switches it off; it sends nothing.
using UnityEngine;

public class RCC_PhotonNetwork : MonoBehaviour
{
}
