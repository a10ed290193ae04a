/// <summary>
/// Categories a building can belong to, including other.
/// </summary>
public enum buildingType
{
    other,
    barracks,
    fletcher,
    constructionYard,
    airfield,
    navalYard
}
