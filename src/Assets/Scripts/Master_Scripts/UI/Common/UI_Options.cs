/*
 * Serves as the hook for the in-game options bar. Its button handlers raise a static menuOpened
 * event with a menu keyword and flip plain objects on and off. They also drive an Animator whose
 * panel bools are cleared before one is set, so at most one panel is flagged open.
 */
using UnityEngine;

public class UI_Options : MonoBehaviour
{
    private static UI_Options s_singleton;
    public static UI_Options singleton
    {
        get
        {
            if(s_singleton == null)
            {
                s_singleton = FindObjectOfType<UI_Options>();
            }

            return s_singleton;
        }
    }

    public delegate void MenuOpen(string _name);   
    /// <summary>
    /// The event is static, so subscribers register on the type rather than an instance; handlers
    /// receive "build", "upgrade", "workers", "weapons" or "chat".
    /// </summary>
    public static event MenuOpen menuOpened;
    public GameObject settingsMenu;

    public Animator _animator;

    public void BuildMenuEvent()
    {
        // The event is null when nobody has subscribed, so it is raised only after this check.
        if(menuOpened != null)
        {
            menuOpened("build");
        }
    }

    public void UpgradeMenuEvent()
    {
        if(menuOpened != null)
        {
            menuOpened("upgrade");
        }
    }

    public void WorkersMenuEvent()
    {
        if(menuOpened != null)
        {
            menuOpened("workers");
        }
    }

    public void WeaponsMenuEvent()
    {
        if(menuOpened != null)
        {
            menuOpened("weapons");
        }
    }

    public void ChatMenuEvent()
    {
        if(menuOpened != null)
        {
            menuOpened("chat");
        }
    }

    public void ToggleOn(GameObject Menu)
    {
        // Inverts the object's own active flag.
        bool toActivate = Menu.GetActive();
        toActivate = !toActivate;

        Menu.SetActive(toActivate);
    }

    //This is for the new animated Options Menu.
    public void ToggleMenuAnimation(string menu)
    {
        //Turn on settings window if needed.
        if(_animator == null)
        {
            return;
        }

        // The settings window is shown only for "OpenSettings" and hidden for any other name,
        // before the animator is changed.
        if(menu == "OpenSettings")
        {
            settingsMenu.SetActive(true);
        }

        else
        {
            settingsMenu.SetActive(false);
        }

        //Get the current value of the animator bool that's passed through - i.e. open build Menu.
        bool animValue = _animator.GetBool(menu);

        //Toggle off all the animator bools.
        ToggleOffAnimatorBools();

        //Set the correct bool based on the value grabbed.
        _animator.SetBool(menu, !animValue);
    }

    /// <summary>
    /// Clears every panel bool. ToggleMenuAnimation reads the requested bool before this runs: if
    /// "OpenBuild" was true, all end false and the panel closes; if it was false, only OpenBuild
    /// ends true.
    /// </summary>
    private void ToggleOffAnimatorBools()
    {
        if(_animator == null)
        {
            return;
        }

        _animator.SetBool("OpenBuild", false);
        _animator.SetBool("OpenUpgrade", false);
        _animator.SetBool("OpenWorker", false);
        _animator.SetBool("OpenWeapon", false);
        _animator.SetBool("OpenOptions", false);
        _animator.SetBool("OpenSettings", false);
    }
}
