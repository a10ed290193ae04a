// The game's scenes and prefabs, built in code as the Unity editor would have saved them.
using UnityEngine;
using Steamworks;

public static partial class Scenes
{
    public const int Boot = 0, MainMenu = 1;

    public static void Register()
    {
        Engine.RegisterScene(Boot, "Boot", BuildBoot);
        foreach (string board in new[] { "LumberChallenge", "StoneChallenge", "GoldChallenge", "BPChallenge", "AllResourceChallenge" })
            SteamUserStats.CreateLeaderboard(board, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeSeconds);
        Engine.RegisterScene(MainMenu, "Main Menu", BuildMainMenu);
        Engine.RegisterScene(Islands, "Islands", BuildIslands);
        Engine.RegisterScene(Launchers, "Launchers", BuildLaunchers);
        Engine.RegisterScene(OldWalls, "Old Walls", BuildOldWalls);
        Engine.RegisterScene(Prototypes, "Prototypes", BuildPrototypes);
        Engine.RegisterScene(ChallengeMap, "Challenge Map", BuildChallengeMap);
        Engine.RegisterScene(BattleMap, "Battle Map", () => BuildMultiplayerMap("Battle Map", BattleMap, 2, new Vector3(-30, 0, 0), new Vector3(30, 0, 0)));
        Engine.RegisterScene(FourCorners, "Four Corners", () => BuildMultiplayerMap("Four Corners", FourCorners, 4, new Vector3(-30, 0, -15), new Vector3(30, 0, 15), new Vector3(30, 0, -15), new Vector3(-30, 0, 15)));
    }

    /// <summary>A flat ground: a box collider whose top is at y = 0, size by size.</summary>
    static GameObject Ground(string name, float size)
    {
        GameObject ground = new GameObject(name);
        BoxCollider box = ground.AddComponent<BoxCollider>();
        box.center = new Vector3(0, -0.5f, 0);
        box.size = new Vector3(size, 1, size);
        return ground;
    }

    /// <summary>The camera Camera.main finds (tagged MainCamera), under a parent or at the root (null).</summary>
    static GameObject MainCamera(Transform parent)
    {
        GameObject cam = new GameObject("Main Camera");
        cam.transform.SetParent(parent, false);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    static void BuildBoot()
    {
        new GameObject("Scene Loader").AddComponent<NextScene>();
        new GameObject("Steam Manager").AddComponent<SteamManager>();
    }
}
