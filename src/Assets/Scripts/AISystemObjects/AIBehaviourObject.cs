/*
 * Holds the same AI setup data as AIBehaviour, but as a Unity component, adding an icon sprite and
 * a tooltip key. Both of these are private serialized fields that are exposed through plain
 * get/set properties.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class AIBehaviourObject : MonoBehaviour 
{
    public bool isVisibleInEditor = false;
    public bool isWarBehaviourVisible = false;
    public bool isNormalBehaviourVisible = false;
    public bool arePlayersVisibleInEditor = false;

    /// <summary>
    /// Kept private but serialized, so the icon and tooltip key can be set in the Inspector while
    /// code reaches them only through IconSprite and TooltipKey.
    /// </summary>
    [SerializeField]
    private Sprite iconSprite = null;
    [SerializeField]
    private string tooltipKey = string.Empty;
    
    public List<string> countryNames = new List<string>();
    public List<ActionHandler> normalBehaviour = new List<ActionHandler>();
    public List<ActionHandler> warBehaviour = new List<ActionHandler>();

  public AIBehaviourObject()
  {
  }

  public AIBehaviourObject(string settingsName)
  {
    // This name is the inherited UnityEngine.Object name, so ToString returns the same name Unity
    // shows for the object.
    this.name = settingsName;
  }

  public string TooltipKey
  {
    get 
    {
      return tooltipKey;
    }
    set 
    {
      tooltipKey = value;
    }
  }

  public Sprite IconSprite
  {
    get 
    {
      return iconSprite;
    }
    set 
    {
      iconSprite = value;
    }
  }

  public override string ToString()
  {
    return this.name;
  }

  public void AddActionHandler(ActionHandler newHandler, List<ActionHandler> destination)
  {
  }
}
