using UnityEngine;

/// <summary>
/// The coin wallet, kept in PlayerPrefs. It grows only by the coins credited when a level completes.
/// </summary>
public static class StoreManager
{
    const string coinsKey = "coins";

    public static int GetCoins()
    {
        return PlayerPrefs.GetInt(coinsKey);
    }

    public static void AddCoins(int amount)
    {
        PlayerPrefs.SetInt(coinsKey, GetCoins() + amount);
    }

    public static void DeductCoins(int amount)
    {
        AddCoins(-amount);
    }
}
