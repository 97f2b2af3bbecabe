/*
 * On each handled interval, sets an AI player's tax rate to a fixed fraction of the way between
 * the allowed minimum and maximum.
 */
using UnityEngine;

public class TaxHandler : ActionHandler
{
    public int handlerInterval = 10;

    /// <summary>
    /// Position within the allowed tax range: 0 selects the minimum and 1 the maximum.
    /// </summary>
    public float taxPercentage = 0.5f;

    public TaxHandler()
    {
        this.HandlerType = Type.TaxHandler;
        this.handlerName = "Tax Handler";
    }

    private bool ShouldHandle
    {
        get
        {
            return GlobalManager.Instance.timer.IsIntervalueHit(handlerInterval);
        }
    }

    private PlayerTaxes TaxRate { get; set; }

    public override void Initialize(AIPlayer aiPlayer)
    {
        this.SetAIPlayer(aiPlayer);
        this.TaxRate = CurrentPlayer.Economy.TaxRate;
    }

    public override void HandleAction()
    {
        if (ShouldHandle)
        {
            HandleTax();
        }
    }

    public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
    {
        GameObject newObject = new GameObject();
        TaxHandler newHandler = newObject.AddComponent<TaxHandler>();
        newHandler.handlerInterval = this.handlerInterval;
        newHandler.taxPercentage = this.taxPercentage;
        newHandler.Initialize(aiPlayer);
        return newHandler;
    }

    private void HandleTax()
    {
        // Without the tax object taken from the player in Initialize, the tick does nothing.
        if (TaxRate == null)
        {
            return;
        }

        float min = TaxRate.MinTaxes;
        float max = TaxRate.MaxTaxes;
        float range = max - min;
        // Example: minimum 0.1, maximum 0.5 and the default 0.5 give 0.1 + 0.4 × 0.5 = 0.3.
        float newTaxValue = min + range * taxPercentage;

        TaxRate.FloatValue = newTaxValue;
    }
}
