/// <summary>
/// Element updated by a TimerLoop (see Timer.AddObjectToUpdate).
/// </summary>
public interface ITick
{
    void Tick();
}
