/*
 * ApplyStart passes attackModifier to the army's SetUnitMod for unitName, and ApplyEnd passes its
 * negation; both return that call's result.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectUnits {
  public String unitName;
  public int attackModifier;

  [HideInInspector]
  public int unitIdx;

  public EffectUnits() {

  }

  public bool ApplyStart(GlobalPlayer gp, GlobalPlayer other) {
    return gp.Army.SetUnitMod(unitName, attackModifier);
  }

  public bool ApplyEnd(GlobalPlayer gp, GlobalPlayer other) {
    return gp.Army.SetUnitMod(unitName, -attackModifier);
  }

}
