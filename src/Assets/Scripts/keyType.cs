/// <summary>
/// Actions that KeyBindingManager maps to keys.
/// </summary>
public enum keyType
{
    openChat,
    submit,
    buildMenu,
    techTree,
    workerMenu,
    weaponMenu,
    settings,
    up,
    down,
    forward,
    backward,
    left,
    right,
    dropBomb
}
