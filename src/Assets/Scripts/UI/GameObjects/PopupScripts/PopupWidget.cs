/*
 * Serves as the base for pop-up windows that move through a four-step state cycle. ShowWindow goes
 * from Hide to Opening and plays the root's scale tween forward. AnimationEnd advances Opening to
 * Visible and Closing to Hide, and Hide plays the tween in reverse and enters Closing. Show stores
 * the yes, no and other callbacks and the title when the window is hidden or closing; when it is
 * open or opening, Show hides it instead. ShowWindow also records whether the game timer was
 * already paused, which ShouldUnpauseGame uses together with PauseGame.
 */
using UnityEngine;
using System;


public class PopupWidget : BaseGuiSpawnElement{


    public enum ImportantLevel
    {
        InfoPopup,
        MainWindow,
        ImportantMainWindow,
        ExtraSeparatedWindow,
        TutorialWindow,
    }

    public ImportantLevel WindowImportantLevel
    {
        get
        {
            return importantLevel;
        }
    }


    /// <summary>
    /// Inspector default for pausing; OnStart copies it into widgetPauseGame, which PauseGame can
    /// then override for each use.
    /// </summary>
    [SerializeField]
    protected bool pauseGame = false;

    protected bool widgetPauseGame = false;
    public bool ShouldUnpauseGame
    {
        get
        {
            // True only when this widget pauses and the timer was running at ShowWindow. With
            // PauseGame true and a running timer this gives true; if the timer was already paused
            // it gives false.
            if (!PauseGame)
                return false;

            if (gameWasPaused)
                return false;

            return true;            
        }
    }

    public bool PauseGame
    {
        get
        {
            return widgetPauseGame;
        }
        set
        {
            widgetPauseGame = value;
        }
    }

    public UIButton YesButton;
    public UIButton NoButton;
    public UIButton OtherButton;
    public UILabel title;

    public bool IsVisible
    {
        get
        {
            return state == State.Visible;
        }
    }

    public State PopupState
    {
        get
        {
            return state;
        }
    }

    [SerializeField]
    protected ImportantLevel importantLevel = ImportantLevel.MainWindow;

    protected Action _yesAction;
    protected Action _noAction;
    protected Action _otherAction;

    public GameObject root;
    protected State state = State.Hide;
    protected Action actionOnWindowClose;

    private bool gameWasPaused = false;


    protected void OnStart()
    {
        // Forces the hidden state and deactivates the object; subclasses call it from Start.
        state = State.Hide;
        gameObject.SetActive(false);
        TooltipsWidget.HideText();

        widgetPauseGame = this.pauseGame;
		SetupFonts( transform );
    }

    public void Show()
    {
        Show(null, null, null, string.Empty);
    }

    public virtual void Show(string text)
    {
        Show(null, null, null, text);
    }

    public virtual void Show(Action YesAction, Action NoAction, string text)
    {
        Show(YesAction, NoAction, null, text);
    }

    public void Show(Action YesAction, Action NoAction, Action OtherAction, string text)
    {
        // Closing counts as hidden, so a Show during the close animation re-arms the callbacks. A
        // Show while open or opening acts as a toggle and hides the window.
        if (state == State.Hide || state == State.Closing)
        {
            if (title != null)
                title.text = text;
            _yesAction = YesAction;
            _noAction = NoAction;
            _otherAction = OtherAction;

            ShowPopupWindow();                
        }
        else if (state == State.Visible || state == State.Opening)
        {
            Hide();
        }
    }

    private void ShowPopupWindow()
    {
    }

    public void ShowWindow(Action onWindowClose)
    {
        // Captured before opening, so ShouldUnpauseGame can tell whether the timer was already
        // paused when this window opened.
        this.gameWasPaused = GlobalManager.Instance.timer.IsPaused;
        gameObject.SetActive(true);
        root.gameObject.SetActive(true);
        root.GetComponent<TweenScale>().PlayForward();
        state = State.Opening;

        if (importantLevel != ImportantLevel.TutorialWindow)
            CircularMenu.HideAllMenus();

        // Replaces any earlier close callback; Hide runs it once and then clears it.
        this.actionOnWindowClose = onWindowClose;
    }

    public void ButtonClick(UIButton source)
    {
        // Buttons are matched by reference; a source that is none of the three does nothing.
        if (source == YesButton)
        {
            ClickYes();
        }
        else if (source == NoButton)
        {
            ClickNo();
        }
        else if (source == OtherButton)
        {
            ClickOther();
        }
    }
    public void ClickYes()
    {
        // Hide runs first, so the close callback fires before the yes action. The action still
        // runs when the window was not open and Hide did nothing.
        Hide();
        if (_yesAction != null)
            _yesAction();
    }

    public void ClickNo()
    {
        Hide();
        if (_noAction != null)
            _noAction();
    }

    public void ClickOther()
    {
        Hide();
        if (_otherAction != null)
            _otherAction();

    }

    public void AnimationEnd()
    {
        if (state == State.Opening)
        {
            state = State.Visible;
            OnWidgetFinishShowing();
        }
        else if (state == State.Closing)
        {
            state = State.Hide;
            gameObject.gameObject.SetActive(false);
            root.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called after animation for showing widget is done. State of widget is Visible.
    /// </summary>
    protected virtual void OnWidgetFinishShowing()
    {

    }

    /// <summary>
    /// Close only visible or opening state of wiget
    /// </summary>
    public virtual void Hide()
    {
        if (state == State.Visible || state == State.Opening)
        {
            root.GetComponent<TweenScale>().PlayReverse();
            state = State.Closing;

            // DontExecuteCloseCallback skips the callback for one Hide only: the flag is restored
            // here, and the skipped callback stays stored until ShowWindow replaces it.
            if (executeCloseCallback && (actionOnWindowClose != null))
            {
                actionOnWindowClose();
                actionOnWindowClose = null;
            }

            if (!executeCloseCallback)
                executeCloseCallback = true;
        }
    }

    protected bool executeCloseCallback = true;
    public void DontExecuteCloseCallback()
    {
        executeCloseCallback = false;
    }

    /// <summary>
    /// Only temporary show widget. State didn't change
    /// </summary>
    public void TemporaryShow()
    {
        root.GetComponent<TweenScale>().PlayForward();
    }


    /// <summary>
    /// Only temporary hide widget. State didn't change
    /// </summary>
    public void TemporaryHide()
    {
        root.GetComponent<TweenScale>().PlayReverse();
    }

    public enum State
    {
        Hide = 0,
        Opening = 1,
        Visible = 2,
        Closing = 3,
    }

}
