using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents the name displayed outside the slider to identify en environment damage level
/// </summary>
public class UiEnvironmentDamageName : UiBasicView
{
    /// <summary>
    /// Sets the text for the state state label
    /// </summary>
    [SerializeField]
    private Text stateNameLabel;

    /// <summary>
    /// Sets the image for the background
    /// </summary>
    [SerializeField]
    private Image backgroundImage;

    /// <summary>
    /// Sets the sprite for the background when not selected
    /// </summary>
    [SerializeField]
    private Sprite defaultBackground;

    /// <summary>
    /// Sets the sprite for the background when selected
    /// </summary>
    [SerializeField]
    private Sprite selectedBackground;

    /// <summary>
    /// Holds the current state we want to display
    /// </summary>
    private EnvironmentState currentState;

    /// <summary>
    /// Amount of pixel that this view moves on mobile when shown
    /// </summary>
    [SerializeField]
    private float mobileNameOffset = 0.25f;


    /// <summary>
    /// Gets or sets the current state we want to display in this view
    /// </summary>
    /// <value>
    /// The current state.
    /// </value>
    public EnvironmentState CurrentState
    {
        get
        {
            return currentState;
        }

        set
        {
            currentState = value;

            if(currentState != null)
            {
                stateNameLabel.text = currentState.StateName;
            }
        }
    }

    /// <summary>
    /// Gets the environment manager we are registered to
    /// </summary>
    public EnvironmentManager CurrentEnvironmentManager
    {
        get;
        private set;
    }

    /// <summary>
    /// Register to state changes and gets the current state
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        CurrentRectTransform = this.GetComponent<RectTransform>();

        GlobalManager globalManager = GlobalManager.Instance;
        if (globalManager != null)
        {
            CurrentEnvironmentManager = globalManager.CurrentEnvironment;
            CurrentEnvironmentManager.OnStateChanged -= OnStateChanged;
            CurrentEnvironmentManager.OnStateChanged += OnStateChanged;

            OnStateChanged(CurrentEnvironmentManager.CurrentState);
        }
    }

    /// <summary>
    /// Gets or sets the parent view of this ui control
    /// </summary>
    public UiEnvironmentView ParentView
    {
        get; set;
    }

    /// <summary>
    /// Gets the current rect transform.
    /// </summary>
    /// <value>The current rect transform.</value>
    public RectTransform CurrentRectTransform
    {
        get;
        private set;
    }

    /// <summary>
    /// Shows the background color or not depending on the current state
    /// </summary>
    /// <param name="newState">New state to check if it's the same as ours</param>
    public void OnStateChanged(EnvironmentState newState)
    {
        if(newState == null)
        {
            backgroundImage.enabled = false;

            return;
        }


        backgroundImage.enabled = (CurrentState == newState);

        ParentView.ChangeEnviromentEffects(newState);
    }

    /// <summary>
    /// Deregisters to state changes
    /// </summary>
    private void OnDestroy()
    {
        if(CurrentEnvironmentManager != null)
        {
            CurrentEnvironmentManager.OnStateChanged -= OnStateChanged;
        }
    }
}
