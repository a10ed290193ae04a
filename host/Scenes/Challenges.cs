// The main menu's single-player challenges: the kept ChallengeManager with one Resource_Challenge per resource, and their
// buttons: one picks the challenge, its "Add" button adds it to those played together.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The description text, image and best-time text are placed in the single-player menu before
    /// the challenges, because each challenge's buttons go under the description's parent and use
    /// both.
    /// </summary>
    static ChallengeManager BuildChallenges(Transform singlePlayerMenu)
    {
        // Puts a SteamStatsAndAchievements in the scene, where its singleton property finds it
        // with FindObjectOfType.
        new GameObject("Steam").AddComponent<SteamStatsAndAchievements>();
        GameObject managerGO = new GameObject("Challenge Manager");
        ChallengeManager manager = managerGO.AddComponent<ChallengeManager>();
        Text description = Ui.Text("Challenge Description", singlePlayerMenu);
        Image image = Ui.Image("Challenge Image", singlePlayerMenu);
        Ui.Text("BestTimeText", singlePlayerMenu, "Best Time --:--");
        // The three numbers after the amount are the normal, silver and gold time limits: lumber
        // needs 30 items within 600, 300 or 180.
        Challenge(manager, "Lumber", Resource_Challenge.ResourceType.lumber, 30, 600, 300, 180, "Collect 30 lumber.", description, image);
        Challenge(manager, "Stone", Resource_Challenge.ResourceType.stone, 30, 600, 300, 180, "Collect 30 stone.", description, image);
        Challenge(manager, "Minerals", Resource_Challenge.ResourceType.mineral, 30, 600, 300, 180, "Collect 30 minerals.", description, image);
        Challenge(manager, "BP", Resource_Challenge.ResourceType.buildPts, 50, 300, 180, 120, "Earn 50 build points.", description, image);
        Challenge(manager, "All", Resource_Challenge.ResourceType.all, 100, 900, 600, 400, "Collect 100 of everything together.", description, image);
        return manager;
    }

    /// <summary>
    /// Adds one disabled Resource_Challenge to the manager's own object, so all five share that
    /// object, then adds a select button and an "Add" button for it.
    /// </summary>
    static void Challenge(ChallengeManager manager, string name, Resource_Challenge.ResourceType resource, int amount,
        float normal, float silver, float gold, string text, Text description, Image image)
    {
        Resource_Challenge challenge = manager.gameObject.AddComponent<Resource_Challenge>();
        challenge.enabled = false;
        challenge.resource = resource;
        challenge.amountToCollect = amount;
        challenge.challengeName = name;
        challenge.timeLimit = normal;
        challenge.timeLimitSilver = silver;
        challenge.timeLimitGold = gold;

        // The description's parent is the single-player menu, so the buttons sit beside the
        // description.
        Button button = Ui.Button(name, description.transform.parent);
        button.gameObject.AddComponent<UI_ChallengeName>().label = button.GetComponentInChildren<Text>();
        UI_ChallengeButton info = button.gameObject.AddComponent<UI_ChallengeButton>();
        info._Description = text;
        // Each challenge gets its own new Sprite, named after it.
        info._Image = new Sprite { name = name };
        info.descriptImage = image;
        info.descriptionText = description;
        // Persistent listeners run in the order added: the description loads first, then the best
        // time for this name, then the manager selects the challenge.
        button.onClick.AddPersistentListener(info, "LoadDescription");
        button.onClick.AddPersistentListener(info, "LoadBestTime", name);
        button.onClick.AddPersistentListener(manager, "SetChallenge", challenge);
        Ui.Button("Add " + name, description.transform.parent, manager, "AddChallenge", challenge);
    }
}
