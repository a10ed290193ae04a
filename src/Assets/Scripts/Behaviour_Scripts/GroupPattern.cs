/// <summary>
/// Formation shapes for a group move; rectangular is the only one.
/// </summary>
public enum GroupPattern
{
    rectangular
}
