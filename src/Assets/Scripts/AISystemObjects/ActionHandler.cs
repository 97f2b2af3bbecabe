/*
 * Base component for AI actions. An AIPlayer holds these in its peace and war lists, finds them by
 * HandlerType, and calls HandleAction on each handler once per tick. Initialize binds the handler
 * to its AI player, which CurrentPlayer then reads through. InitializeSettings, HandleAction,
 * GetCopyFor and OnDestroy are hooks that do nothing, or return null, here and are meant to be
 * overridden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ActionHandler : MonoBehaviour
{
    /// <summary>
    /// AIPlayer.GetHandler matches handlers on these values. Because handlerType is serialized,
    /// inserting or reordering members can change which kind a saved value maps to.
    /// </summary>
    [Serializable]
    public enum Type
    {
        // default operation for actions that don't want to get involved in war situation
        OperationHandlerNeutral,

        // default logistics when player is not in war
        UnitHandlerPeaceDefault,

        // default logistics when player is in war
        UnitHandlerWarDefault,

        WarDeclarationHandler,

        BlockBehaviour,

        PeaceNegotiationsDumbHandler,

        PeaceNegotiationsHandler,

        SpyActionsHandler,

        DebtHandler,

        ProjectHandler,

        NuclearArsenalHandler,
        NuclearAttackHandler,

        IndustryProfileHandler,

        StockExchangeHandler,

        FundingHandler,

        ElectionsHandler,

        TaxHandler,
    }

    #region Constants

    #endregion

    #region Fields

    /// <summary>
    /// Set by Initialize or SetAIPlayer. CurrentPlayer dereferences it, so it must be set before
    /// that property is read.
    /// </summary>
    private AIPlayer aiPlayer;
    // ReSharper disable once InconsistentNaming
    protected string handlerName;

    [SerializeField]
    private Type handlerType;

    private bool isVisibleInEditor;

    #endregion

    #region Properties

    public AIPlayer AiPlayer
    {
        get
        {
            return this.aiPlayer;
        }
    }

    public GlobalPlayer CurrentPlayer
    {
        get
        {
            return this.AiPlayer.Player;
        }
    }

    [SerializeField]
    public string HandlerName
    {
        get
        {
            return this.handlerName;
        }
    }

    public Type HandlerType
    {
        get
        {
            return this.handlerType;
        }

        // The protected setter lets subclasses fix their own type in code, while the serialized
        // field holds the Inspector value.
        protected set
        {
            this.handlerType = value;
        }
    }

    public bool IsVisibleInEditor
    {
        get
        {
            return isVisibleInEditor;
        }

        set
        {
            this.isVisibleInEditor = value;
        }
    }

    #endregion

    #region Methods

    protected void SetAIPlayer(AIPlayer aiPlayer)
    {
        this.aiPlayer = aiPlayer;
    }

    // object is initialized before settings -> has empty values
    public virtual void Initialize(AIPlayer aiPlayer)
    {
        // Overrides that do more should keep this assignment, since AiPlayer and CurrentPlayer
        // read it.
        this.aiPlayer = aiPlayer;
    }

    public virtual void InitializeSettings(List<string> values)
    {
    }

    /// <summary>
    /// Does nothing here; AIPlayer calls this on each tick for every handler in the active list.
    /// </summary>
    public virtual void HandleAction()
    {
    }

    /// <summary>
    /// Returns null here, so callers get no copy unless a subclass overrides this.
    /// </summary>
    public virtual ActionHandler GetCopyFor(AIPlayer aiPlayer)
    {
        return null;
    }

    protected virtual void OnDestroy()
    {
    }

    #endregion
}
