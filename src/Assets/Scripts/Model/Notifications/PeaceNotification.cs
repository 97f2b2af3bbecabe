/// <summary>
/// Side notification with no time limit for a peace in progress between the human player and
/// another country. The constructor captures the global manager, human player and country provider,
/// then picks the other side of the peace as TargetCountry, whose flag, sprite and name the
/// properties expose. It expires when the peace is null or reports itself expired.
/// </summary>
public class PeaceNotification : GameNotification
{
    public PeaceNotification(PeaceHandler.Peace peace) : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.DIPLOMATIC, IconNotificationType.PEACE_IN_PROGRESS)
    {
        CurrentGlobalManager = GlobalManager.Instance;
        HumanPlayer = CurrentGlobalManager.Player;
        Countries = CurrentGlobalManager.Countries;
        CurrentPeace = peace;
        HasTimeDuration = false;
        SetNotificationContent();        
    }

    public PeaceHandler.Peace            CurrentPeace { get; private set; }

    /// <summary>
    /// The flag, sprite and name are null while no target country is set.
    /// </summary>
    public UnityEngine.Texture2D         PlayerFlag  { get { return TargetCountry != null ? TargetCountry.flagTex : null; } }
    
    public UnityEngine.Sprite            PlayerSprite  { get { return TargetCountry != null ? TargetCountry.flagSprite : null; } }

    public string                        PlayerName { get { return TargetCountry != null ? TargetCountry.interialName : null; } }

    protected GlobalManager              CurrentGlobalManager { get; private set; }

    protected GlobalPlayer               HumanPlayer { get; private set; }

    protected CountriesProvider          Countries { get; private set; }

    public Country TargetCountry { get; protected set; }

    public override void UpdateState()
    {            
        bool invlalidPeace = true;

        // Expires exactly when PeaceExpired is true.
        HasExpired = CurrentPeace == null || CurrentPeace.PeaceExpired == invlalidPeace;
    }

    public void SetNotificationContent()
    {
        //Find the other side of the peace
        string humanCountryName = HumanPlayer.Country.interialName;
        TargetCountry = null;
        // Sides are matched by country name. When the Key side is the human's, Value is the other
        // side; otherwise Key is taken, including for a peace where neither side is human.
        if(CurrentPeace.Key.Country.interialName == humanCountryName)
        {
            TargetCountry = CurrentPeace.Value.Country;
        }
        else
    {        
            TargetCountry = CurrentPeace.Key.Country;
        }
    }
}
