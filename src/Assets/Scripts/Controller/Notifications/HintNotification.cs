/// <summary>
/// Keep information that passes to hintPanel
/// </summary>
public class HintNotification : GameNotification
{
    public HintNotification(string title, string firstString, string secondString) 
        : base(GameNotificationType.HINTPANEL_NOTIFICAITON, GameNotificationCategory.HINT, IconNotificationType.NONE)
    {
        this.firstString = firstString;
        this.secondString = secondString;
        // Stamps the in-game date once, at creation, in the form " (date)" with a leading space;
        // it does not follow later time changes.
        DateString = string.Format(" ({0})", GameTime.CurrentDateString);
        NotificationTitle = title;
    }

    private string firstString;
    public string FirstString
    {
        get { return firstString; }
    }

    private string secondString;
    public string SecondString
    {
        get { return secondString; }
    }

    private string dateString;
    public string DateString
    {
        get { return dateString; }
        set { dateString = value; }
    }    

    /// <summary>
    /// The constructor never sets this, so every hint starts with false until a caller sets it.
    /// </summary>
    private bool dontNeedLocalization;
    public bool DontNeedLocalization
    {
        get { return dontNeedLocalization; }
        set { dontNeedLocalization = value; }
    }

    /// <summary>
    /// Read through the global manager on each access rather than kept in a field.
    /// </summary>
    private Timer GameTime
    {
        get { return GlobalManager.Instance.timer; }
    }
}
