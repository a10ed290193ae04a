/// <summary>
/// Eight values: a ranking, five challenge resources, games and wins.
/// </summary>
public enum leaderBoard
{
    Ranking,
    AllResource,
    BP,
    Minerals,
    Lumber,
    Stone,
    TotalGames,
    Wins
}
