using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps a bool array under one PlayerPrefs key, one '0' or '1' per entry.
/// </summary>
public static class PlayerPrefsX
{
    /// <summary>
    /// A missing key gives defaultSize entries of defaultValue.
    /// </summary>
    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        string stored = PlayerPrefs.GetString(key, null);
        if (stored == null)
        {
            return Enumerable.Repeat(defaultValue, defaultSize).ToArray();
        }
        return stored.Select(c => c == '1').ToArray();
    }

    public static void SetBoolArray(string key, bool[] boolArray)
    {
        PlayerPrefs.SetString(key, string.Concat(boolArray.Select(b => b ? '1' : '0')));
    }
}
