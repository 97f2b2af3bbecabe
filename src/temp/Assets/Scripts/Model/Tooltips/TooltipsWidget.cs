using UnityEngine;

/// <summary>
/// Widget that shows a tooltip text next to the mouse position
/// </summary>
public class TooltipsWidget : BaseGuiSpawnElement {

    #region Static PIIS
    /// <summary>
    /// Active tooltip widget
    /// </summary>
    protected static TooltipsWidget Instance;

    /// <summary>
    /// The description whose text is currently shown. UpdateText ignores every other source.
    /// </summary>
    protected static TooltipsDescription currTooltipsSource;
    #endregion

    #region public fields

    /// <summary>
    /// The root
    /// </summary>
    public TweenScale root;

    /// <summary>
    /// The title
    /// </summary>
    public UILabel title;

    /// <summary>
    /// The background
    /// </summary>
    public UISprite background;
    #endregion

    /// <summary>
    /// Current state of widget
    /// </summary>
    private PopupWidget.State state;

    /// <summary>
    /// Current state of widget
    /// </summary>
    public PopupWidget.State State { 
        get { return this.state; } 
    }

    /// <summary>
    /// Together with textToShow, this holds one text to show once the closing animation ends.
    /// </summary>
    bool showAfterHide = false;

    string textToShow;

    /// <summary>
    /// Visible text property
    /// </summary>
    public string VisibleText {
        get { return this.title.text; }
        set { this.title.text = value; }
    }

    private Vector3 mousePositionWhenShow = Vector3.zero;

    public override void OnSpawn(MainMenu mainMenu)
    {
        mainMenu.ToolTips = this;
    }

    void Awake() {
        // The last widget to run Awake becomes the shared instance used by the static methods.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Starts hidden with the root inactive. Show then activates the root and plays the scale
        // tween forward.
        this.state = PopupWidget.State.Hide;
        this.root.gameObject.SetActive(false);
        SetupFonts(this.transform);       
    }

    void Update() {
        if(this.state == PopupWidget.State.Visible) {
            // Hides once the mouse is more than 100 pixels from where it was when shown. This is
            // checked only while fully visible, not while opening.
            if(Vector3.Distance(Input.mousePosition, this.mousePositionWhenShow) > 100) {
                Hide();
            }
        }
    }

    /// <summary>
    /// Shows text in a tootips; if we are visible or opening - we need first hide - and show then
    /// </summary>
    public void Show(string text) {
        // A closing tooltip is treated like a hidden one. It takes the new text and plays forward
        // again.
        if(state == PopupWidget.State.Hide || state == PopupWidget.State.Closing) {
            // we are hidden or closing - so show
            this.title.text = text;
            // Must run after the text is set, because the size comes from the label's printed
            // size.
            CalculateSizePostion();
            
            // set us visible
            this.root.gameObject.SetActive(true);
            this.root.PlayForward();
            this.state = PopupWidget.State.Opening;
            // Reference point for the distance check in Update.
            this.mousePositionWhenShow = Input.mousePosition;
        }
        else if(state == PopupWidget.State.Visible || state == PopupWidget.State.Opening) {
            // we are visible/opening so hide first
            Hide();
            // control should be show right after it hides
            textToShow = text;
            // The queued text is shown from AnimationEnd once the closing tween finishes.
            showAfterHide = true;
        }
    }
    /// <summary>
    /// center the text widget when we need nuthing to have more space that needed inside of background ;]
    /// </summary>
    void CalculateSizePostion() {
        // origin is on the middle!
        Vector3 pos = Input.mousePosition;
        
        // Start from 4 to 8 pixels in reference border.
        // label have to set overflow resize height and anchor in a TopLeft

        // label and background values
        Transform needTransform = title.transform;                  // tranform holds informationd about position in parent and real size       
        // The label's local offset inside the background is used below as the padding between
        // border and text.
        Vector3 labelPosition = needTransform.localPosition;

        // get me real size 
        Vector3 realLabelScale = needTransform.localScale;

        // Printed size is scaled by the label's local scale to get the on-screen extent.
        Vector2 labelPrintedSize = title.printedSize;
        labelPrintedSize.x *= realLabelScale.x;
        labelPrintedSize.y *= realLabelScale.y;

        // backgorund value
        Vector4 borders = background.border;

        // count values for width and height
        float space = 8;
        // Width is text plus left and right borders, twice the label inset beyond the left border,
        // plus 8. For example: text 100x20, scale 1, borders 4 on every side, label at (8,-8)
        // gives 100+4+4+(8-4)*2+8 = 124 by 20+4+4+(8-4)*2+8 = 44.
        labelPrintedSize.x = labelPrintedSize.x + borders.x + borders.z + ((labelPosition.x - borders.x) * 2) + space;
        labelPrintedSize.y = labelPrintedSize.y + borders.y + borders.w + ((-labelPosition.y - borders.y) * 2) + space;

        // move lower left angle in the center of text
        pos.x += labelPrintedSize.x * 0.5f;   
        // Shifts the centre up and right by half the size. A mouse at (500,300) with the 124x44
        // box above puts the centre at (562,322).
        pos.y += labelPrintedSize.y * 0.5f;
        
        // out if screen control
        if( (pos.x + labelPrintedSize.x * 0.5f) > Screen.width ) {
            // Keeps the right edge on screen. With the box above on an 1024 pixel wide screen, the
            // centre x is capped at 1024-62 = 962.
            pos.x = Screen.width - (labelPrintedSize.x * 0.5f);
        }
        // This left check uses the full width rather than half, so the centre x is kept at least
        // one full width from the left edge.
        if( (pos.x - labelPrintedSize.x) < 0 ) {
            pos.x = labelPrintedSize.x;
        }
        
        if( (pos.y + labelPrintedSize.y * 0.5f) > Screen.height ) {
            pos.y = Screen.height - (labelPrintedSize.y * 0.5f);
        }
        // The same rules as for x apply vertically, using height.
        if( (pos.y - labelPrintedSize.y) < 0 ) {
            pos.y = labelPrintedSize.y;
        }
        // center on the middle of the screen
        pos.x -= Screen.width * 0.5f;
        // Input.mousePosition has its origin at the bottom-left. Subtracting half the screen moves
        // it to the centre origin used for the root's local position.
        pos.y -= Screen.height * 0.5f;

        this.root.transform.localPosition = pos;
    }

    /// <summary>
    /// Container is clicked - all childs that is bellow it in terms of event comsumption is meaningless
    /// </summary>
    public void onClick()
    {
        // Clicks during opening or closing are ignored.
        if(this.state == PopupWidget.State.Visible) {
            this.Hide();
        }
    }

    /// <summary>
    /// Called when animation on the root (tweenScale attached) has finished
    /// </summary>
    public void AnimationEnd()
    {
        // we show up something
        if(this.state == PopupWidget.State.Opening) {
            // AnimationEnd must be called when the root tween finishes. It completes Opening to
            // Visible and Closing to Hide.
            this.state = PopupWidget.State.Visible;
        }
        else if(this.state == PopupWidget.State.Closing) {
            this.state = PopupWidget.State.Hide;
            this.root.gameObject.SetActive(false);
            // show it again, control is called right after value has finished closing
            if(showAfterHide) {
                // The flag is cleared before Show so the queued text is shown only once.
                showAfterHide = false;
                Show(textToShow);
            }
        }
    }

    /// <summary>
    /// Updates text in the tooltips 
    /// </summary>
    /// <param name="tooltipText">New value for tooltip value</param>
    public void UpdateToolText(string tooltipText) {
        this.VisibleText = tooltipText;
    }

    /// <summary>
    /// Hide this window
    /// </summary>
    public void Hide()
    {
        // Calling Hide while already hidden or closing does nothing.
        if(this.state == PopupWidget.State.Visible || this.state == PopupWidget.State.Opening) {
            this.root.PlayReverse();
            this.state = PopupWidget.State.Closing;
        }
    }

    #region STATIC 

    /// <summary>
    /// Information about mouse hover to show Tooltip
    /// </summary>
    /// <param name="source">Source of the thing thats going to show the text</param>
    /// <param name="tooltipText">A value that would be shown as a tootip</param>
    public static void ShowText(TooltipsDescription source, string tooltipText) {
        // Without a spawned widget, show, update and hide requests are dropped silently.
        if(Instance != null) {
            Instance.Show(tooltipText);
            // The source is recorded even when Show only queues the text behind a closing
            // animation.
            currTooltipsSource = source;
        }
    }

    /// <summary>
    /// Updates tooltip in the actual tooltip description
    /// </summary>
    /// <param name="source">Source of the brodcaster</param>
    /// <param name="tooltipText">Updated text in the tooltips</param>
    public static void UpdateText(TooltipsDescription source, string tooltipText) {
        if(Instance != null) {
            if(source == currTooltipsSource) {
                // Updates that arrive while the tooltip is opening or closing are dropped.
                if(Instance.State == PopupWidget.State.Visible) {
                    Instance.UpdateToolText(tooltipText);
                }
            }
        }
    }

    /// <summary>
    /// Information about mouse hover to hide Tooltip
    /// </summary>
    public static void HideText() {
        if(Instance != null) {
            Instance.Hide();
            // Clearing the source makes later UpdateText calls from the old description do
            // nothing.
            currTooltipsSource = null;
        }
    }
    #endregion
}
