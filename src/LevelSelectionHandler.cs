using UnityEngine;

public class LevelSelectionHandler : MonoBehaviour
{
    public static int currentLevel;
    /// <summary>
    /// A count: levels 0 to unlockedLevels - 1 can be played. 1 on a fresh install.
    /// </summary>
    public static int unlockedLevels = 1;

    void Awake()
    {
        unlockedLevels = PlayerPrefs.GetInt(GameEnums.levelsCompleted, 1);
    }

    /// <summary>
    /// Level button handler: an unlocked level becomes the one to play, a locked one is refused.
    /// </summary>
    public void SelectLevel(int level)
    {
        if (level >= unlockedLevels)
        {
            Debug.Log("Level " + (level + 1) + " is locked");
            return;
        }
        currentLevel = level;
        Debug.Log("Level " + (level + 1) + " selected");
    }
}
