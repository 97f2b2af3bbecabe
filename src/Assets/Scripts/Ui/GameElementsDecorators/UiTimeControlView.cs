using UnityEngine;
using UnityEngine.UI;

public class UiTimeControlView : UiBasicView {
    [SerializeField] private UITabButton pauseButton;
    [SerializeField] private UITabButton normalSpeedButton;
    [SerializeField] private UITabButton highSpeedButton;
    private static UiTimeControlView instance;

    #region Properties
    public static UiTimeControlView Instance {
        get {
            return instance;
        }
    }

    Timer Timer {
        get {
            return GlobalManager.Instance.timer;
        }
    }

    public UITabButton PauseButton {
        get {
            return pauseButton;
        }
    }
    #endregion

    #region Overrided Methods
    protected override void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        base.Awake();
    }

    protected override void Update()
    {
        base.Update();
        Timer timer = GlobalManager.Instance.timer;
        bool isActualGame = GlobalManager.Instance.gameStage == GlobalManager.GameStage.actualyGame;
        UiBackgroundBlend blend = UnityUiRoot.Instance.BackgroundBlend;
        UiProjectsWindow projects = UnityUiRoot.Instance.ProjectsWindow;
        UiChooseCountriesConfirm choosenCountriesConfirm = UnityUiRoot.Instance.ChooseCountriesConfirm;
        UiCountriesSelectorWindow countrySelector = UnityUiRoot.Instance.CountriesSelector;
        UiPeaceNegotiationProvinceMenu peaceMenu = UnityUiRoot.Instance.PeaceNegotiationProvinceMenu;
        UiProvinceLiberationWindow liberationWindow = UnityUiRoot.Instance.ProvinceLiberation;
        UiStockExchangedCountrySelectView stockSelectCountry = UnityUiRoot.Instance.StockExchangeSelectCountry;
        bool isAnyPopupVisible = true;
        if (!isActualGame || 
            blend.IsWindowVisible || projects.IsWindowVisible || choosenCountriesConfirm.IsWindowVisible || 
            countrySelector.IsWindowVisible || peaceMenu.IsWindowVisible || liberationWindow.IsWindowVisible ||
            stockSelectCountry.IsWindowVisible) {
            isAnyPopupVisible = false;
        }

        if (isAnyPopupVisible) {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                timer.SetTimeSpeed(Timer.TimeLevel.pause);
            }

            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                timer.SetTimeSpeed(Timer.TimeLevel.normal);
            }

            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                timer.SetTimeSpeed(Timer.TimeLevel.fast);
            }
        }
    }

    public override void UpdateMe() {
        ChangeButtonColor();
    }
    #endregion

    #region Public Methods
    public void PauseGame()
    {
        Timer.SetTimeSpeed(Timer.TimeLevel.pause);
        if (CurrentSoundsManager != null)
        {
            CurrentSoundsManager.PlaySound(CurrentSoundsManager.StopButtonSound);
        }
    }

    public void RunNormalSpeed()
    {
        Timer.SetTimeSpeed(Timer.TimeLevel.normal);
        if (CurrentSoundsManager != null)
        {
            CurrentSoundsManager.PlaySound(CurrentSoundsManager.PlayButtonSound);
        }
    }

    public void RunHighSpeed()
    {
        Timer.SetTimeSpeed(Timer.TimeLevel.fast);
        if (CurrentSoundsManager != null)
        {
            CurrentSoundsManager.PlaySound(CurrentSoundsManager.FastForwardButtonSound);
        }
    }

    public void SetButtonsActive(bool isEnabled)
    {
        pauseButton.CurrentButton.enabled = isEnabled;
        normalSpeedButton.CurrentButton.enabled = isEnabled;
        highSpeedButton.CurrentButton.enabled = isEnabled;
    }
    #endregion

    #region Private Methods
    private void ChangeButtonColor()
    {
        Timer.TimeLevel speed = Timer.GetTimeSpeed();
        pauseButton.Active = false;
        normalSpeedButton.Active = false;
        highSpeedButton.Active = false;
        switch (speed)
        {
            case Timer.TimeLevel.pause:
                pauseButton.Active = true;
                break;
            case Timer.TimeLevel.normal:
                normalSpeedButton.Active = true;
                break;
            case Timer.TimeLevel.fast:
                highSpeedButton.Active = true;
                break;
        }
    }
    #endregion
}
