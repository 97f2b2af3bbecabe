/*
 * Maps an advantage value, such as the attacker share from Operation, to a localized description
 * and display colour through a list of ranges. The caller runs Localize first to replace each
 * range's text with the looked-up value of its key. GetAdvantageDescription then returns the first
 * matching range, or the fallback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Non monobehaviour class which contains definition of Operation Advantage decription. It also provides 
/// all neccessary methods which works only on properties of this class.
/// </summary>
[System.Serializable]
public class OperationAdvantage
{
    [System.Serializable]
    public class AdvantageDecription
    {
        public float minValue;
        public float maxValue;
        public string advantageTextKey = string.Empty;
        public string advantageText = string.Empty;
        public Color displayColor = Color.white;

        public AdvantageDecription()
        {
        }

        public AdvantageDecription(string description, float minValue, float maxValue)
        {
            this.advantageText = description;
            this.minValue = minValue;
            this.maxValue = maxValue;
        }
    }

    public List<AdvantageDecription> intervals = new List<AdvantageDecription>();
    /// <summary>
    /// Fallback for values outside every range; Localize does not touch it.
    /// </summary>
    private AdvantageDecription unknownAdvantage = new AdvantageDecription("unknown", 0f, 1f);

    public void Localize()
    {
        var lm = LanguageManager.Instance;
        for (int i = 0; i < this.intervals.Count; i++)
        {
            var interval = this.intervals[i];
            interval.advantageText = lm.GetValue(interval.advantageTextKey);
        }
    }

    /// <summary>
    /// Each range includes its minimum and excludes its maximum, except the last range, which
    /// includes it. With [0, 0.5) and [0.5, 1], the values 0.5 and 1 both map to the second range,
    /// and 1.2 maps to "unknown". Where ranges overlap, list order decides.
    /// </summary>
    public string GetAdvantageDescription(float advantage, out Color col)
    {
        for (int i = 0; i < intervals.Count; i++)
        {
            AdvantageDecription advantageDescription = intervals[i];
            bool includeMax = false;
            if (i == intervals.Count - 1)
            {
                includeMax = (advantage <= advantageDescription.maxValue);
            }
            else
            {
                includeMax = (advantage < advantageDescription.maxValue);
            }
            if (advantage >= advantageDescription.minValue && includeMax)
            {
                col = advantageDescription.displayColor;
                return advantageDescription.advantageText;
            }
        }
        col = unknownAdvantage.displayColor;
        return unknownAdvantage.advantageText;
    }
}
