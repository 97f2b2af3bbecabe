/*
 * Serializable data for one development level: growth, unemployment, HDI and trade thresholds,
 * plus a display name loaded from localization.
 */
using System;
[Serializable]
public class EDlevel {

  public enum Type {
    Low=0, Med=1, Hight=2
  }

  public string id;
  public Type type;
  public string interialName;
  public string localzationKey;
  
  public float minimumGDPpreCapita;
  public float gdpGrowModyfier;
  public float populationGrowModyfier;
  public float minimumGdpToUneployesFight;
  public float maximumUnemplyerLevel;
  public float hightUnemployesLevel;

  public int hdiBasicLevel;

  public float minTradeEffiency;
  public float gdpLoseInLowExport;

  /// <summary>
  /// An empty translation of localzationKey sets interialName to a single space instead of keeping
  /// the previous value.
  /// </summary>
  public void LoadLocalization() {
    LanguageManager lang = LanguageManager.Instance;
    string interialNameTranslate = lang.GetValue(localzationKey);
    if (interialNameTranslate != string.Empty) {
      interialName = interialNameTranslate;
    } else {
      interialName = " ";
    }
  }

}
