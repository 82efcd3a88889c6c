/*
 * Returns the inspector-assigned resetPoint transform to any caller.
 */
using UnityEngine;

public class FailResetPoint : MonoBehaviour
{
    [SerializeField] Transform resetPoint;
    public Transform getResetPoint()
    {
        return resetPoint;
    }
}
