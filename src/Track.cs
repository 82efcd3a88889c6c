/*
 * Exposes the inspector-set lap count of this track as read-only.
 */
using UnityEngine;

public class Track : MonoBehaviour
{
    [SerializeField] int lapCount;
    public int LapCount { get => lapCount; }
}
