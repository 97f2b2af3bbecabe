using UnityEngine;

[System.Serializable]
public class PropertyDescription
{
    public Property.Type effectType;
    public Texture iconForProject;

    // Property name for inspector
    public string internalName;

    // Property.Type.Type.<LocalizationKey> == internalName
    // Example.: Property.Type.Gdp -> Gdp
    public string localizationKey;

    public bool showAsPercent;
    public int floatPercision;

    /// <summary>
    /// Used only when no target specified and is not nationalRelation -> means eq. value is 1 if Switzerland is target,
    /// but it changes relation between Switzerland and Owner of project.
    /// </summary>
    public bool occursBetweenPlayers;

    //---------------------------------------------------
    public string FloatPrecsionString
    {
        get { return string.Format("F{0}", floatPercision); }
    }

    //---------------------------------------------------
    public string GetFormatedValue(float value)
    {
        if (showAsPercent)
        {
            return string.Format("{0}%", (100.0F * value).ToString(FloatPrecsionString));
        }

        return value.ToString(FloatPrecsionString);
    }

} // public class PropertyDescription
