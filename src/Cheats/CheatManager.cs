/*
 * Applies resource cheats. CheckCode matches an exact, case-sensitive code, adds resources to the
 * Enconomy_Manager singleton and returns whether the code was recognized. The codes stone, lumber,
 * minerals and bp each add 100 of one resource, and addall adds 500 to all four.
 */
using UnityEngine;

public class CheatManager : MonoBehaviour
{
    //SINGLETON
    static private CheatManager s_singleton;
    /// <summary>
    /// Finds and caches the scene's CheatManager on first access.
    /// </summary>
    static public CheatManager singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<CheatManager>();
            }
            return s_singleton;
        }
    }

    private int cheatIndex;
    public string cheatString = string.Empty;

	public bool loggingKeys;

    /// <summary>
    /// cheatString holds the code only during this call and is empty again on return, whether or
    /// not it matched; any unlisted code returns false and changes nothing.
    /// </summary>
    public bool CheckCode(string code)
    {
        cheatString = code;
        bool temp = false;

        switch (cheatString)
        {
            case "stone":
                AddStone();
                temp = true;
                break;
            case "lumber":
                AddLumber();
                temp = true;
                break;
            case "minerals":
                AddMinerals();
                temp = true;
                break;
            case "bp":
                AddBP();
                temp = true;
                break;
            case "addall":
                AddAll();
                temp = true;
                break;
            default:
                temp = false;
                break;
        }

        cheatString = string.Empty;
        return temp;
    }

    private void AddStone()
    {
        Enconomy_Manager.singleton.stone += 100;
    }

    private void AddLumber()
    {
        Enconomy_Manager.singleton.lumber += 100;
    }

    private void AddMinerals()
    {
        Enconomy_Manager.singleton.minerals += 100;
    }

    private void AddBP()
    {
        Enconomy_Manager.singleton.buildPoints += 100;
    }

    private void AddAll()
    {
        Enconomy_Manager.singleton.buildPoints += 500;
        Enconomy_Manager.singleton.minerals += 500;
        Enconomy_Manager.singleton.stone += 500;
        Enconomy_Manager.singleton.lumber += 500;
    }
}
