using UnityEngine;

public class SnowParticle : MonoBehaviour
{
    GameObject playerObject;
    float yDistanceConst;

    // Update is called once per frame
    void Update()
    {
        updatePosition();
    }

    /// <summary>
    /// Until the Player-tagged object is found, a call only looks for it and records the height gap.
    /// Later calls follow x and z while keeping that gap.
    /// </summary>
    void updatePosition()
    {
        if (!playerObject)
        {
            playerObject = GameObject.FindGameObjectWithTag("Player");
            if (playerObject)
                yDistanceConst = transform.position.y - playerObject.transform.position.y;
            return;
        }
        transform.position = new Vector3(playerObject.transform.position.x, playerObject.transform.position.y + yDistanceConst, playerObject.transform.position.z);
    }
}
