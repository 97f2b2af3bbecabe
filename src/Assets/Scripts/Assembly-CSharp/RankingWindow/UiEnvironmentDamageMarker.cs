using UnityEngine;

/// <summary>
/// Represents a register where a new state name has to be placed
/// </summary>
public class UiEnvironmentDamageMarker : MonoBehaviour
{
    /// <summary>
    /// Sets the transform for the marker name
    /// </summary>
    [SerializeField]
    private UiEnvironmentDamageName nameMark;

    /// <summary>
    /// Sets the rect transform we want to move to the appropiate position
    /// </summary>
    [SerializeField]
    private RectTransform nameRect;

    /// <summary>
    /// Sets the line which length has to be changed
    /// </summary>
    [SerializeField]
    private RectTransform line;

    /// <summary>
    /// Gets the rect transform to move for the marker if any
    /// </summary>
    public RectTransform NameRect
    {
        get
        {
            return nameRect;
        }
    }

    /// <summary>
    /// Gets the line which size has to be changed
    /// </summary>
    public RectTransform Line
    {
        get
        {
            return line;
        }
    }

    /// <summary>
    /// Gets the state mark object
    /// </summary>
    public UiEnvironmentDamageName NameMark
    {
        get
        {
            return nameMark;
        }
    }
}
