/// <summary>
/// PlayerPrefs keys.
/// </summary>
public static class GameEnums
{
    public const string helpShowed = "helpShowed";
    public const string levelsCompleted = "levelsCompleted";
    public const string charactersBought = "charactersBought";
}
