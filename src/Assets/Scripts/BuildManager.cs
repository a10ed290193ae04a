using UnityEngine;

/// <summary>
/// Both menu handlers are public so UI buttons can call them.
/// </summary>
public class BuildManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AddWeaponMenu()
    {


    }

    public void AddBuildingMenu()
    {

    }

}
