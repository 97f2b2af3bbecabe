/*
 * Serializable holder for the player an effect applies to; TargetId gives that player's country
 * id, or null when no player is set.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectTarget {
  GlobalPlayer targetPlayer = null;

  public EffectTarget() {
  }

  public EffectTarget(GlobalPlayer player) {
    this.TargetPlayer = player;
  }

  public GlobalPlayer TargetPlayer {
    get { return targetPlayer; }
    set { targetPlayer = value; }
  }

  public string TargetId {
    get {
      if (targetPlayer != null) {
        return targetPlayer.Country.id;
      }
      return null;
    }
  }
}
