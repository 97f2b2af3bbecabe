/*
 * Holds a named AI setup as a serializable data object: a list of country names plus two lists of
 * action handlers, one for peace and one for war. The bool fields are foldout flags, and ToString
 * returns the name so the setup can be listed by it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// This is an container of behaviours.
/// </summary>
[Serializable]
public class AIBehaviour
{
  public string name;
  
  public bool isVisibleInEditor = false;
  public bool isWarBehaviourVisible  = false;
  public bool isNormalBehaviourVisible = false;
  public bool arePlayersVisibleInEditor = false;
  public List<string> countryNames = new List<string>();
  public List<ActionHandler> normalBehaviour = new List<ActionHandler>();
  public List<ActionHandler> warBehaviour = new List<ActionHandler>();
  
  public AIBehaviour()
  {
  }

  public AIBehaviour(string settingsName)
  {
    this.name = settingsName;
  }

  public override string ToString()
  {
    return this.name;
  }
}
