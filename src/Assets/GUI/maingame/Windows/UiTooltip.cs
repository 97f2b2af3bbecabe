/*
 * Pooled tooltip panel that a single static instance exposes. Callers first reset it with SetLine,
 * which clears pooled rows and sets the header, then append rows and separators with the Add
 * methods, and finally call Show with a screen position. Rows and separators are instantiated once
 * and then reused by toggling their active state, with activeLines counting how many pooled rows
 * are in use. Each frame Update clamps the panel inside the screen and hides it once the object it
 * describes goes inactive. Update also records the mouse position, which Show and Update compare
 * against to detect dragging.
 */
using UnityEngine;
using System.Collections.Generic;


public class UiTooltip : UiBasicView
{
    [SerializeField]
    private UiTooltipLine linePrafab;
    [SerializeField]
    private UiTooltipLine headerPrafab;
    [SerializeField]
    private UiTooltipLine separatorPrafab;
    [SerializeField]
    private float mobileOffset = 40.0f;

    /// <summary>
    /// Number of pooled rows currently handed out; rows at indices below this value are in use, and
    /// the rest of the pool is spare.
    /// </summary>
    private int activeLines = 0;
    /// <summary>
    /// Created lazily by the first SetLine call and kept as the first child so it sits above every
    /// row.
    /// </summary>
    private UiTooltipLine header;
    private List<UiTooltipLine> lines = new List<UiTooltipLine>();
    private List<UiTooltipLine> separators = new List<UiTooltipLine>();
    private RectTransform rectTransform;

    /// <summary>
    /// Set in Awake, so the last tooltip to wake becomes the instance.
    /// </summary>
    private static UiTooltip instance;
    private static Color defaultColor = Color.white;
    private static Color warningColor = Color.red;

    public bool IsShow
    {
        get { return gameObject.activeSelf; }
    }

    public static UiTooltip Instance { get { return instance; } }

    public GameObject CurrentObject { get; set; }

    /// <summary>
    /// Anchor requested by Show; HandleTooltipOffScreenBehaviour derives the actual transform
    /// position from it every frame.
    /// </summary>
    private Vector3 basicPostion = Vector3.zero;

    public Vector3 BasicPostion
    {
        get { return basicPostion; }
        set { basicPostion = value; }
    }

    public int ActiveLines { get { return activeLines; } }

    /// <summary>
    /// Mouse position from the previous frame, written at the end of Update.
    /// </summary>
    private Vector3 oldMousePos = Vector3.zero;


    /// <summary>
    /// Does nothing when no rows were added. While the left button is held down from an earlier
    /// frame and the mouse has moved, the call is ignored, so the tooltip keeps its position during
    /// a drag.
    /// </summary>
    public void Show(Vector3 pos)
    {

        if (activeLines > 0)
        {
            if (Input.GetKey(KeyCode.Mouse0) && !Input.GetKeyDown(KeyCode.Mouse0))
            {
                if (oldMousePos != Input.mousePosition)
                {
                    return;
                }
            }

            BasicPostion = pos;
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }
    }

    public void Hide()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shifts the panel left so its right edge stays on screen, and up so its bottom edge stays on
    /// screen; the panel is positioned by its top edge. For example, with Screen.width 1920, width
    /// 300 and x 1800, x becomes 1620. On mobile the width is multiplied by the canvas scale factor
    /// first, but the height check always uses the unscaled height.
    /// </summary>
    public void HandleTooltipOffScreenBehaviour()
    {
        Vector3 target = BasicPostion;
		
        if (GlobalManager.Instance.IsRunningOnMobile())
        {
            float scaledWidth = (rectTransform.rect.width * GameLayout.Instance.GuiCanvasScaleFactory);
			
			if ( target.x + scaledWidth > Screen.width) {

                target.x = Screen.width - scaledWidth;
            }
        }
        else if (target.x + rectTransform.rect.width > Screen.width)
        {
            target.x = Screen.width - rectTransform.rect.width;
        }
		
		if ( target.y - rectTransform.rect.height < 0 ) {
			
			target.y = rectTransform.rect.height;
		}

        this.transform.position = target;
    }

    /// <summary>
    /// Starts a new tooltip: hides every pooled row and separator, then shows the header only when
    /// text is non-empty.
    /// </summary>
    public void SetLine(string text = "", Sprite icon = null)
    {
        Clear();

        if (header == null)
        {
            header = CreateHeader();
        }

        bool active = !string.IsNullOrEmpty(text);
        header.gameObject.SetActive(active);
        if (active)
        {
            header.Label.text = text;
        }
    }

    /// <summary>
    /// Same as AddLine, but the caller supplies the colour. The icon object is hidden when no
    /// sprite is given, so a reused row never keeps an old icon.
    /// </summary>
    public UiTooltipLine AddColorLine(string text, Sprite icon, Color color)
    {
        UiTooltipLine line = GetFreeLine();
        line.Label.text = text;
        line.Label.color = color;
        if (icon != null)
        {
            line.icon.sprite = icon;
            line.icon.gameObject.SetActive(true);
        }
        else
        {
            line.icon.gameObject.SetActive(false);
        }

        return line;
    }

    /// <summary>
    /// Takes the next pooled row, colours it red when warning is set and white otherwise, and shows
    /// the icon only when one is given.
    /// </summary>
    public UiTooltipLine AddLine(string text = "", Sprite icon = null, bool warning = false)
    {
        UiTooltipLine line = GetFreeLine();
        line.Label.text = text;
        Color color = defaultColor;
        if (warning)
        {
            color = warningColor;
        }

        line.Label.color = color;
        if (icon != null)
        {
            line.icon.sprite = icon;
            line.icon.gameObject.SetActive(true);
        }
        else
        {
            line.icon.gameObject.SetActive(false);
        }

        return line;
    }

    public UiTooltipLine AddLineValueText(int value, string text, Sprite icon = null)
    {
        string line = string.Format("{0} {1}", value, text);
        return AddLine(line, icon);
    }

    /// <summary>
    /// Multiply takes priority over percent. For example, value 0.25 with "F2" gives "0.25",
    /// "25.00%" with percent, or "x0.25" with multiply.
    /// </summary>
    public UiTooltipLine AddLineValueTextFloat(float value, string text, Sprite icon, bool multiply = false, bool percent = false, string format = "F2")
    {
        string stringValue = string.Empty;
        if (!multiply)
        {

            if (!percent)
            {
                stringValue = value.ToString(format);
            }
            else
            {
                stringValue = string.Format("{0}%", (value * 100).ToString(format));
            }
        }
        else
        {
            stringValue = "x" + value.ToString(format);
        }

        string line = string.Format("{0} {1}", stringValue, text);
        return AddLine(line, icon);
    }

    /// <summary>
    /// With no anchor, the separator is placed after the first spare pooled row, if there is one.
    /// Reuses an inactive separator (the last one found in the list) or creates one. It is moved to
    /// the sibling index just after the anchor, which places it below that row in the layout.
    /// </summary>
    public UiTooltipLine AddSeparator(UiTooltipLine afterLine)
    {
        if (afterLine == null && lines.Count > 0 && activeLines < lines.Count)
        {
            afterLine = lines[activeLines];
        }

        UiTooltipLine separator = null;
        foreach (UiTooltipLine line in separators)
        {
            if (!line.gameObject.activeSelf)
            {
                separator = line;
            }
        }

        if (separator == null)
        {
            separator = Instantiate(separatorPrafab);
            separator.transform.SetParent(this.transform);
            separator.transform.localScale = Vector3.one;
            separators.Add(separator);
        }

        separator.gameObject.SetActive(true);

        if (afterLine != null)
        {
            separator.transform.SetSiblingIndex(afterLine.transform.GetSiblingIndex() + 1);
        }

        return separator;
    }

    /// <summary>
    /// Rows stay in the pool; resetting activeLines makes the next GetFreeLine reuse them from
    /// index 0.
    /// </summary>
    public void Clear()
    {
        foreach (UiTooltipLine line in lines)
        {
            line.gameObject.SetActive(false);
        }

        foreach (UiTooltipLine separotor in separators)
        {
            separotor.gameObject.SetActive(false);
        }

        activeLines = 0;
    }

    public UiTooltipLine GetFirstLine()
    {
        if (lines.Count > 0)
        {
            return lines[0];
        }

        return null;
    }

    /// <summary>
    /// Returns the last row handed out since the last Clear, or null when none is in use.
    /// </summary>
    public UiTooltipLine GetSecondLastLine()
    {
        if (lines.Count > 0 && activeLines > 0 && activeLines <= lines.Count)
        {
            return lines[activeLines - 1];
        }

        return null;
    }



    /// <summary>
    /// Reuses lines[activeLines] when the pool has a spare row and creates one otherwise; either
    /// path increments activeLines exactly once.
    /// </summary>
    private UiTooltipLine GetFreeLine()
    {
        if (lines.Count == 0)
        {
            return CreateLine();
        }

        if (activeLines + 1 > lines.Count)
        {

            return CreateLine();
        }

        UiTooltipLine freeLine = lines[activeLines];
        freeLine.gameObject.SetActive(true);

        activeLines++;

        return freeLine;
    }

    private UiTooltipLine CreateLine()
    {
        UiTooltipLine newLine = Instantiate(linePrafab);
        newLine.transform.SetParent(this.transform);
        newLine.transform.localScale = Vector3.one;
        lines.Add(newLine);
        newLine.gameObject.SetActive(true);
        activeLines++;
        return newLine;
    }

    /// <summary>
    /// Header is not added to lines, so Clear and the pool never touch it.
    /// </summary>
    private UiTooltipLine CreateHeader()
    {
        UiTooltipLine newLine = Instantiate(headerPrafab);
        newLine.transform.SetParent(this.transform);
        // Forcing the header to the first sibling keeps it above rows that were created earlier.
        newLine.transform.SetAsFirstSibling();
        newLine.transform.localScale = Vector3.one;
        return newLine;
    }


    /// <summary>
    /// The panel starts hidden, and it registers itself with the UI root so other code can reach
    /// it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        instance = this;
        this.Hide();

        rectTransform = GetComponent<RectTransform>();
        UnityUiRoot.Instance.Tooltip = this;
    }

    /// <summary>
    /// Runs the clamp every frame, even while hidden. When the tracked object leaves the active
    /// hierarchy, the tooltip hides if the object itself is deactivated, or if the left button is
    /// held and the mouse has moved.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        HandleTooltipOffScreenBehaviour();
        if (CurrTooltip.CurrentObject != null)
        {
            if (CurrTooltip.CurrentObject.activeInHierarchy == false)
            {
                HandleTooltipOffScreenBehaviour();
                if (CurrTooltip.CurrentObject != null)
                {
                    if (CurrTooltip.CurrentObject.activeSelf == false)
                    {
                        this.Hide();
                        CurrTooltip.CurrentObject = null;
                    }
                }

                if (Input.GetKey(KeyCode.Mouse0))
                {
                    if (oldMousePos != Input.mousePosition)
                    {
                        this.Hide();
                        CurrTooltip.CurrentObject = null;
                    }
                }
            }
        }

        // Updated last, so the comparisons made earlier in this Update and in the next Show use
        // the previous frame's position.
        oldMousePos = Input.mousePosition;
    }
}
