/*
 * Gives each subclass one lazily created instance. The first Instance read builds a new GameObject
 * with that component and keeps it across scene loads.
 */
using System;
using UnityEngine;
 
public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    #region Static

    public static T Instance => LazyInstance.Value;

    static readonly Lazy<T> LazyInstance = new Lazy<T>(CreateSingleton);

    static T CreateSingleton()
    {
        var ownerObject = new GameObject($"{typeof(T).Name} (singleton)");
        var instance = ownerObject.AddComponent<T>();
        DontDestroyOnLoad(ownerObject);
        return instance;
    }

    #endregion
}
