using UnityEngine;

/// <summary>
/// Set by the copy placed in the scene when it wakes, so Instance carries that copy's scene
/// references.
/// </summary>
public abstract class SingletonMonoBehavior<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = this as T;
    }
}
