/// <summary>
/// Gui element refreshed by its window.
/// </summary>
public interface IUiUpdateElement
{
    void UpdateGuiElements();
}
