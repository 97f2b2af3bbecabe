/*
 * Controls one country's player by running lists of action handlers on a shared timer.
 * InitializeAI finds the player, either passed in or looked up from the stored country name, then
 * links the player back to this object and parents it under the player's object. AddToUpdate
 * registers with the global timer only once a player exists, so InitializeAI has to come first. On
 * each Tick the player's InWar flag picks the war list or the normal list, and every handler in
 * that list runs in order.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class AIPlayer : MonoBehaviour, ITick
{
  public bool isVisibleInEditor = false;
  /// <summary>
  /// Shared by every AI player. AddToUpdate and RemoveFromUpdate must pass the same loop type so
  /// the timer releases the entry it registered.
  /// </summary>
  private static TimerLoop.Type timerLoopType = TimerLoop.Type.DaylyCountryUpdate;
  private GlobalPlayer player;
  private string countryName;

  public AIPlayer(GlobalPlayer playerToControl)
  {
    this.player = playerToControl;
    this.gameObject.transform.parent = playerToControl.gameObject.transform;
  }

  public GlobalPlayer Player
  {
    get { return this.player; }
  }

  public string CountryName
  {
      get
      {
          return countryName;
      }

      set
      {
          countryName = value;
      }
  }

    public string AiSettingName { get; set; }

    public Sprite AiSettingIcon { get; set; }

  public List<ActionHandler> normalActionHandlers = new List<ActionHandler>();
  public List<ActionHandler> warActionHandlers = new List<ActionHandler>();

  public AIPlayer(string countryName)
  {
      this.countryName = countryName;
  }

    public void InitializeAI(GlobalPlayer givenPlayer = null)
  {
      
      // A passed player is used as is; otherwise the player is looked up by the stored country
      // name, which needs the global manager.
      if (givenPlayer == null && GlobalManager.Instance != null)
      {
          player = GlobalManager.Instance.Countries.GetPlayerFromCountryId(countryName);
          if( NullCheck.IsNull(player, string.Format("Player for country {0} could not be found (for AI)", countryName) ))
          {
              // Returning here leaves AIController unset and the object unparented when no player
              // matches the country.
              return;
          }
      }
      else
      {
          player = givenPlayer;
      }
      

      // Two-way link: the player can reach its AI, and this object moves under the player's object
      // in the hierarchy.
      this.player.AIController = this;
      this.gameObject.transform.parent = player.gameObject.transform;
  }

  /// <summary>
  /// AI is added to timer that is responsible for handling ai (every month seems good as not to overload the game).
  /// </summary>
  public void AddToUpdate()
  {
    // With no player there is nothing to drive, so the object is not added to the timer.
    if (this.player != null)
    {
      GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
    }
  }

  public void RemoveFromUpdate()
  {
    GlobalManager.Instance.timer.ReleaseObjectToUpdate(this, timerLoopType);
  }
  /// <summary>
  /// Searches the peace handlers first, then the war ones. If a type is in both lists, the one from
  /// normalActionHandlers is returned; if it is in neither, the result is null.
  /// </summary>
  public ActionHandler GetHandler(ActionHandler.Type handlerType)
  {
    ActionHandler actionHandler = this.GetHandler(this.normalActionHandlers, handlerType);

    if (actionHandler == null)
    {
      actionHandler = this.GetHandler(this.warActionHandlers, handlerType);
    }

    return actionHandler;
  }

  public ActionHandler GetHandler(List<ActionHandler> actionHandlerList, ActionHandler.Type handlerType)
  {
    // List.Find returns the first handler with a matching type, or null when none matches.
    ActionHandler actionHandler = actionHandlerList.Find((currentHandler)=>
       {
        return currentHandler.HandlerType == handlerType;
      });

    return actionHandler;
  }
  
  public void Tick()
  {
    if (this.Player == null || this.Player.NoneExist == true)
    {  // player is not ready yet or was destroyed e.g. annexation
      return;
    }

    // The mode is chosen again on every tick, so a player that enters or leaves war switches lists
    // on the next timer update.
    if (this.player.InWar == true)
    {
      this.BehaviourInWar();
    }
    else
    {
      this.BehaviourNormal();
    }
  }

  protected virtual void BehaviourInWar()
  {
    this.HandleAcitons(this.warActionHandlers);
  }
  
  protected virtual void BehaviourNormal()
  {
      this.HandleAcitons(this.normalActionHandlers);
  }
  
  /// <summary>
  /// Calls HandleAction once per handler in list order; an empty list does nothing.
  /// </summary>
  protected void HandleAcitons(List<ActionHandler> handlers)
  {
      for (int i = 0; i < handlers.Count; i++)
      {
        handlers[i].HandleAction();
      }
  }
}
