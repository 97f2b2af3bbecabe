using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gets appended to the slider when we want to see a mark of current or next state
/// </summary>
public class UiEnvironmentDamageMark : MonoBehaviour
{
    /// <summary>
    /// Sets the text for the current state name
    /// </summary>
    [SerializeField]
    private Text stateName;

    /// <summary>
    /// Gets or sets the current state we represent
    /// </summary>
    /// <value>The current state.</value>
    private EnvironmentState currentState;

    public EnvironmentState CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value ;

            UpdateStateName();
        }
    }

    /// <summary>
    /// Updates the state name based on the state we have
    /// </summary>
    public void UpdateStateName()
    {
        if(CurrentState != null)
        {
            stateName.text = LanguageManager.Instance.GetValue(CurrentState.StateNameKey);
        }
    }
}
