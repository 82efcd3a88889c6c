// Stand-in for the road generator asset's traffic car: keeps its lane and player, and removes itself once left behind.
using UnityEngine;

public class vehicleScript : MonoBehaviour
{
    /// <summary>
    /// Name of the lane waypoint ("laneL1", "laneR1") the car follows.
    /// </summary>
    public string nameWP_GO;

    /// <summary>
    /// How far behind the player, along the player's forward axis, the car may fall.
    /// </summary>
    [SerializeField]
    private float destroyDistance = 60f;

    private GameObject playerObject;

    public void setPlayerObject(GameObject player)
    {
        playerObject = player;
    }

    void Update()
    {
        if (playerObject == null)
        {
            return;
        }
        Vector3 fromPlayer = transform.position - playerObject.transform.position;
        if (Vector3.Dot(fromPlayer, playerObject.transform.forward) < -destroyDistance)
        {
            Destroy(gameObject);
        }
    }
}
