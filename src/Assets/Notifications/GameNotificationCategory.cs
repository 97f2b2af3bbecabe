/// <summary>
/// Group of notifications; each side bar shows the icons of one category
/// </summary>
public enum GameNotificationCategory
{
    INTERNAL_INFO,
    PROGRAM,
    DIPLOMATIC,
    WAR,
    POPUPS,
    HINT
}
