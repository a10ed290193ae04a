// Stand-in for Steamworks.NET's sample SteamManager: initializes Steam when it wakes, survives scene loads, pumps SteamAPI.RunCallbacks().
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;
    private bool m_bInitialized;

    public static bool Initialized
    {
        get { return s_instance != null && s_instance.m_bInitialized; }
    }

    private void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        // Unlike the sample SteamManager, Awake runs no pack-size, DLL or restart-through-Steam
        // checks before Init.
        m_bInitialized = SteamAPI.Init();
        if (!m_bInitialized) Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed.", this);
    }

    private void OnEnable()
    {
        if (s_instance == null) s_instance = this;
    }

    private void OnDestroy()
    {
        if (s_instance != this) return;
        s_instance = null;
        if (!m_bInitialized) return;
        SteamAPI.Shutdown();
    }

    private void Update()
    {
        if (!m_bInitialized) return;
        SteamAPI.RunCallbacks();
    }
}
