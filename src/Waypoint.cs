/*
 * Gives a waypoint its sibling position as its index, set in Start, and an inspector-set finisher
 * flag.
 */
using UnityEngine;
public class Waypoint : MonoBehaviour
{
    int waypointIndex;
    [SerializeField] bool isFinisher;
    public int WaypointIndex { get => waypointIndex; }
    public bool IsFinisher { get => isFinisher; }

    void Start()
    {
        waypointIndex = transform.GetSiblingIndex();
    }
}
