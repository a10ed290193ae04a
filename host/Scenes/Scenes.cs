// The game's scenes and prefabs, built in code as the Unity editor would have saved them.
using UnityEngine;

public static partial class Scenes
{
    public const int Boot = 0, MainMenu = 1;

    public static void Register()
    {
        Engine.RegisterScene(Boot, "Boot", BuildBoot);
        Engine.RegisterScene(MainMenu, "Main Menu", BuildMainMenu);
        Engine.RegisterScene(Islands, "Islands", BuildIslands);
    }

    static void BuildBoot()
    {
        new GameObject("Scene Loader").AddComponent<NextScene>();
    }
}
