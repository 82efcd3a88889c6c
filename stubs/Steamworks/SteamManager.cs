// Stand-in for the Steamworks.NET sample SteamManager: starts the Steam stand-in and pumps its callbacks every frame.
using Steamworks;
using UnityEngine;

/// <summary>
/// Created on first read of Initialized (or by a scene), kept across scene loads.
/// </summary>
public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;
    private bool initialized;

    public static bool Initialized
    {
        get
        {
            if (instance == null)
            {
                new GameObject("SteamManager").AddComponent<SteamManager>();
            }
            return instance != null && instance.initialized;
        }
    }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        initialized = SteamAPI.Init();
    }

    private void Update()
    {
        if (initialized)
        {
            SteamAPI.RunCallbacks();
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
