/// <summary>
/// Shared enumerations and constants: trigger kinds, notification permission states, and game
/// modes, which GameManager._mode holds and UpgradeHandler.PlayGame checks. It also holds string
/// identifiers for achievements and the best-score leaderboard, and banner positions and sizes with
/// explicit values starting at 1. TABLET_BANNER is marked obsolete.
/// </summary>
public enum triggerType
{ 
    CircleTrigger,
    normalizeTrigger,
}

public enum objectTriggerType
{
    colorSmoke,
}

public enum OSNotificationPermission
{
    NotDetermined,
    Denied,
    Authorized,
}

public enum GameMode
{
    Loop,
    challenge,
    multiplay,
    help,
}

#region Helpers
public static class GPGSIds
{
    public const string achievement_3 = "YOUR_ACHIEVEMENT_3_ID";
    public const string achievement_4 = "YOUR_ACHIEVEMENT_4_ID";
    public const string achievement_5 = "YOUR_ACHIEVEMENT_5_ID";
    public const string achievement_6 = "YOUR_ACHIEVEMENT_6_ID";
    public const string achievement_7 = "YOUR_ACHIEVEMENT_7_ID";
    public const string achievement_8 = "YOUR_ACHIEVEMENT_8_ID";
    public const string achievement_9 = "YOUR_ACHIEVEMENT_9_ID";
    public const string achievement_10 = "YOUR_ACHIEVEMENT_10_ID";

    public const string leaderboard_best_score = "YOUR_LEADERBOARD_BEST_SCORE_ID";
    public const string achievement_1 = "YOUR_ACHIEVEMENT_1_ID";
    public const string achievement_2 = "YOUR_ACHIEVEMENT_2_ID";
}
#endregion Helpers

public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}

public enum IronSourceBannerSize
{
    BANNER = 1,
    LARGE_BANNER = 2,
    RECTANGLE_BANNER = 3,
	[System.Obsolete]
	TABLET_BANNER = 4,
    SMART_BANNER = 5
}
