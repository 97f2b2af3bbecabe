/// <summary>
/// AI player that keeps the base peace behaviour, but in war runs only one neutral operation
/// handler, initialized with a null AI player, instead of the war handler list.
/// </summary>
public class AINeutral : AIPlayer
{
    private ActionHandler operationHandler;

    public AINeutral(GlobalPlayer player) : base(player)
    {
        operationHandler = new OperationHandlerNeutral();
        this.operationHandler.Initialize(null);
    }

  protected override void BehaviourNormal()
  {
    base.BehaviourNormal();
  }

  protected override void BehaviourInWar()
  {
      operationHandler.HandleAction();
    }
  }
