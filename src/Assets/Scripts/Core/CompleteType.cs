/// <summary>
/// Completion levels, ranging from incomplete through complete to silver and gold.
/// </summary>
public enum CompleteType
{
    incomplete,
    complete,
    silver,
    gold
}
