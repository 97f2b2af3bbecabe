// Base of the NGUI war theatre windows: a popup holding the theatre it shows.
public class BaseWarTheatreWindow : PopupWidget
{
    /// <summary>
    /// Protected, so derived windows read and set the shown theatre.
    /// </summary>
    protected TheatreOfWar curTheatre;
}
