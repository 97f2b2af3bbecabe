/*
 * Holds one project filter's text key, icon sprite and parameter mapping type, which Unity
 * serializes from the inspector and code reads only through getters.
 */
using UnityEngine;

[System.Serializable]
public class ProjectsFilterSettings
{
    [SerializeField]
    private string filterTextKey;
    [SerializeField]
    private Sprite iconSprite;
    [SerializeField]
    private ParameterProvider.ParameterMappingType effectType;

    public Sprite IconSprite
    {
        get { return iconSprite; }
    }

    public string FilterTextKey
    {
        get { return filterTextKey; }
    }

    public ParameterProvider.ParameterMappingType EffectType
    {
        get { return effectType; }
    }
}
