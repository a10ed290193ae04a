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

    static void BuildBoot()
    {
        new GameObject("Scene Loader").AddComponent<NextScene>();
        new GameObject("Steam Manager").AddComponent<SteamManager>();
    }
}
