// Stand-in for the road generator asset's tile component: destroys the tile once the player has driven past it.
using UnityEngine;

public class roadDestruction : MonoBehaviour
{
    /// <summary>
    /// How far past the tile's start, along the tile's forward axis, the player must be.
    /// </summary>
    [SerializeField]
    private float destroyDistance = 60f;

    private GameObject playerDriver;

    public void updatePlayerDriver(GameObject player)
    {
        playerDriver = player;
    }

    void Update()
    {
        if (playerDriver == null)
        {
            return;
        }
        Vector3 fromTile = playerDriver.transform.position - transform.position;
        if (Vector3.Dot(fromTile, transform.forward) > destroyDistance)
        {
            Destroy(gameObject);
        }
    }
}
