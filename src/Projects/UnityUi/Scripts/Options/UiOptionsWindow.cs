/*
 * Keeps an options window's controls in sync with the game's audio, visual-detail, hint, autosave,
 * language and screen settings, and passes each change to the owning manager. At start it fills
 * the language and resolution dropdowns and caches the sound manager. Each time the window is
 * shown, OnBeforeShowWindow reads the current values back into the controls. The UI callbacks then
 * push edits outward. Every resolution found at start stays in resOptions. The dropdown is rebuilt
 * from that list when fullscreen is toggled, and a selected entry is mapped back to a resolution
 * by matching its text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class UiOptionsWindow : UiBaseWindow
{
	[SerializeField] private UnityEngine.UI.Slider soundsSlider;
	[SerializeField] private UnityEngine.UI.Slider musicSlider;
	
	[Space]
	[SerializeField] private UnityEngine.UI.Toggle particles;
	[SerializeField] private UnityEngine.UI.Toggle trees;
	[SerializeField] private UnityEngine.UI.Toggle cities;
	[SerializeField] private UnityEngine.UI.Toggle shadows;
	
	[Space]
	[SerializeField] private UnityEngine.UI.Toggle hideHints;
	
	[SerializeField] private GameObject autosaveSettingsObject;
	[SerializeField] private UnityEngine.UI.Text autosaveNameLabel;
	
	[SerializeField] private UnityEngine.UI.Dropdown languageChangeDropdown;
	[SerializeField] private GameObject languageNeedRestart;
    [SerializeField] private UnityEngine.UI.Toggle fullscreenToggle;
    [SerializeField] private UnityEngine.UI.Dropdown resolutionsDropdown;

    [SerializeField] private GameObject languageSelectRoot;
    [SerializeField] private GameObject graphicOptionRoot;

    public SoundsManager CurrentSoundManager { get; set; }

    protected DarkTonic.MasterAudio.GroupBus SoundsBus { get; set; }

    protected DarkTonic.MasterAudio.PlaylistController MusicBus { get; set; }

    /// <summary>
    /// Pairs a resolution with its dropdown entry; isAllowed records whether it passed the last
    /// fullscreen aspect filter in RefreshAvailableResolutions.
    /// </summary>
    private class ResolutionOption {
            public Resolution resolution;
            public Dropdown.OptionData option;
            public bool isAllowed = true;

            public ResolutionOption(Resolution res, Dropdown.OptionData opt) {
                resolution = res;
                option = opt;
            }
        }

    /// <summary>
    /// Filled once in LoadAvailableResolutions in the order the graphics manager returns, never
    /// sorted or cleared, so the full set survives every dropdown rebuild.
    /// </summary>
    private List<ResolutionOption> resOptions = new List<ResolutionOption>();

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnStart()
    {
        base.OnStart();

        LoadAviableLanguages();
        LoadAvailableResolutions();
        LoadReferences();
    }

    public override void OnSpawn()
    {
        base.OnSpawn();

        UnityUiRoot.Instance.OptionsWindow = this;
    }

    protected override void OnBeforeShowWindow()
    {
        base.OnBeforeShowWindow();

        // Covers a window shown before OnStart cached the reference, since the two slider lines
        // below dereference CurrentSoundManager.
        if (CurrentSoundManager == null)
        {
            LoadReferences();
        }

        soundsSlider.value = CurrentSoundManager.GetSoundsVolume();
        musicSlider.value = CurrentSoundManager.GetMusicVolume();
        // Detail levels become toggles: any level above 0 shows as on, 0 or below as off.
        particles.isOn = ParticleManager.GetParticleDetailLevel() > 0 ? true : false;
        trees.isOn = ParticleManager.GetTreesDetailLevel() > 0 ? true : false;
        cities.isOn = CityParticles.GetCitiesDetailLevel() > 0 ? true : false;
        shadows.isOn = CityParticles.GetShadowsDetailLevel() > 0 ? true : false;

        LoadAutosaveSettings();

        if (UnityUiRoot.Instance.BackgroundBlend)
        {
            UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
        }

        hideHints.isOn = GlobalManager.Instance.tutorials.EnableTutorials;
        // The target language id is used directly as the dropdown option index.
        languageChangeDropdown.value = LanguageManager.Instance.TargetLanguageId;

        // Dropdown options are sorted by text, so the index is found by matching text rather than
        // by position in resOptions.
        resolutionsDropdown.value = GetCurrentResolutionIndex();
        fullscreenToggle.isOn = Screen.fullScreen;

    	// Graphics controls are hidden when running on mobile.
    	graphicOptionRoot.SetActive ( !GlobalManager.Instance.IsRunningOnMobile () );
    }

    /// <summary>
    /// Compares the ToString text of the resolution the graphics manager reports against each
    /// option's text. It falls back to index 0, the first sorted entry, when nothing matches, for
    /// example after the fullscreen filter has removed the current resolution.
    /// </summary>
    protected int GetCurrentResolutionIndex()
    {
        Resolution currentResolution = GraphicsManager.Instance.GetCurrentSetResolution();
        string currentResolutionText = currentResolution.ToString();
        for (int i = 0; i < resolutionsDropdown.options.Count; i++)
        {
            if (resolutionsDropdown.options[i].text == currentResolutionText)
            {
                return i;
            }
        }
        return 0;
    }

    protected override void OnBeforeHideWindow()
    {
        if (UnityUiRoot.Instance.BackgroundBlend)
        {
            UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
        }
    }

    protected override void OnGuiUpdate()
    {
        LanguageManager languageManager = LanguageManager.Instance;

        // Polled every GUI update, so the restart notice follows the target language even when it
        // is changed elsewhere.
        languageNeedRestart.SetActive(languageManager.CurrentLanguage != languageManager.TargetLanguage);
    }

    /// <summary>
    /// Maps the selected dropdown entry back to a Resolution through the first resOptions entry
    /// whose text equals the option's text. Screen.currentResolution is returned when the index is
    /// out of range or no entry matches.
    /// </summary>
    public Resolution GetCurrentResolution()
    {
        if (resolutionsDropdown.value >= resolutionsDropdown.options.Count)
        {
            return Screen.currentResolution;
        }

        Dropdown.OptionData curResOption = resolutionsDropdown.options[resolutionsDropdown.value];
        ResolutionOption targetRes = resOptions.Find(res => res.resolution.ToString() == curResOption.text);
        if (targetRes != null)
        {
            return targetRes.resolution;
        }

        return Screen.currentResolution;
    }

    /// <summary>
    /// Order matters: fullscreen is applied first, then the dropdown is rebuilt with the aspect
    /// filter. The resolution returned by that rebuild, which may differ from the current one, is
    /// applied together with the fullscreen flag.
    /// </summary>
    public void OnFullscreenChange()
    {
        bool fullscreenValue = fullscreenToggle.isOn;
        GraphicsManager.Instance.SetFullscreen(fullscreenValue);

        Resolution currentResolution = GraphicsManager.Instance.GetCurrentSetResolution();

        Resolution newResolution = RefreshAvailableResolutions(fullscreenValue, currentResolution);

        GraphicsManager.Instance.SetResolution(newResolution.width, newResolution.height, fullscreenValue);
    }

    public void OnResolutionChange(int selectedIndex)
    {
        // The selectedIndex argument is not read; the selection is taken from the dropdown's own
        // value.
        GraphicsManager.Instance.SetResolution(GetCurrentResolution());
    }

    public void OnSoundsVolumeChange()
    {
        CurrentSoundManager.SetSoundsVolume(soundsSlider.value, false);
    }

    public void OnMusicVolumeChange()
    {
        CurrentSoundManager.SetMusicVolume(musicSlider.value);
    }

	public void OnParticlesChange(bool isOn)
	{
		// On maps to detail level 1 and off to level 0.
		int targetLevel = isOn ? 1 : 0;

		ParticleManager.SetParticleDetailLevel( targetLevel, true );
	}

	public void OnTreesChange(bool isOn)
	{
		int targetLevel = isOn ? 1 : 0;

		ParticleManager.SetTreesDetailLevel( targetLevel, true );
	}

    public void OnCitiesChange(bool isOn)
    {
        int targetLevel = isOn ? 1 : 0;

        CityParticles.SetCitiesDetailLevel(targetLevel, true);
    }

    public void OnShadowsChange(bool isOn)
    {
        int targetLevel = isOn ? 1 : 0;

        CityParticles.SetShadowsDetailLevel(targetLevel, true);
    }

    /// <summary>
    /// Steps the autosave preset, then refreshes the label so it shows the new preset.
    /// </summary>
    public void NextAutosaveOption()
    {
        GlobalManager.Instance.NextAutosaveSettings();
        LoadAutosaveSettings();
    }

    public void PreviousAutosaveOption()
    {
        GlobalManager.Instance.PreviousAutosaveSettings();
        LoadAutosaveSettings();
    }

    public void OnHideHintsChange(bool isOn)
    {
        GlobalManager.Instance.tutorials.EnableTutorials = isOn;
    }

    public void ResetAllHints()
    {
        GlobalManager.Instance.tutorials.ResetAllHintsVisbility();
    }

    public void SetLanguageOption(int langId)
    {
        LanguageManager lManager = LanguageManager.Instance;

        lManager.SetLanguageSetting(langId);

        // In the main menu a real language change reloads the menu at once; in other stages only
        // the restart notice is updated.
        if (GlobalManager.Instance.gameStage == GlobalManager.GameStage.mainMenu)
        {
            if (lManager.CurrentLanguage != lManager.TargetLanguage)
            {
                LoadingManager.Instance.ReloadMainMenu();
            }
        }
        else
        {
            languageNeedRestart.SetActive(lManager.CurrentLanguage != lManager.TargetLanguage);
        }
    }

    protected void LoadReferences()
    {
        CurrentSoundManager = GlobalManager.Instance.SoundManager;
    }

    /// <summary>
    /// Hides the autosave panel when there is no current preset. Otherwise the preset is localized
    /// before OptionText is read.
    /// </summary>
    private void LoadAutosaveSettings()
    {
        GlobalManager gManager = GlobalManager.Instance;
        AutosaveSettings currentSettings = gManager.CurrentAutosaveSettings;

        bool hasSettings = currentSettings != null;
        autosaveSettingsObject.SetActive(hasSettings);

        if (hasSettings)
        {
            currentSettings.LoadLocalization(LanguageManager.Instance);
            autosaveNameLabel.text = currentSettings.OptionText;
        }
    }

    private void LoadAviableLanguages()
    {
        List<Dropdown.OptionData> languageOptions = new List<Dropdown.OptionData>();

        foreach (var lang in LanguageManager.Instance.LanguageCollection)
        {
            // Null entries in the language collection are skipped and get no option.
            if (lang != null)
            {
                Dropdown.OptionData option = new Dropdown.OptionData(lang.LanguageNameKey, lang.LanguageFlag);
                languageOptions.Add(option);
            }
        }

        languageChangeDropdown.AddOptions(languageOptions);
    }

    /// <summary>
    /// Adds one option per available resolution and records each pair in resOptions. If none are
    /// reported, the current screen resolution is used so the dropdown is never empty.
    /// </summary>
    private void LoadAvailableResolutions()
    {
        var resolutionOptions = new List<Dropdown.OptionData>();
        var availRes = GraphicsManager.Instance.GetAvailableResolutions();
        for (int i = 0; i < availRes.Count; i++)
        {
            var option = new Dropdown.OptionData(availRes[i].ToString());
            resolutionOptions.Add(option);
            resOptions.Add(new ResolutionOption(availRes[i], option));
        }

        if (resolutionOptions.Count == 0)
        {
            var option = new Dropdown.OptionData(Screen.currentResolution.ToString());
            resolutionOptions.Add(option);
            resOptions.Add(new ResolutionOption(Screen.currentResolution, option));
        }

        // Sort
        resolutionOptions.Sort(
            delegate (Dropdown.OptionData x, Dropdown.OptionData y) {
                return x.text.CompareTo(y.text);
            }
        );

        resolutionsDropdown.AddOptions(resolutionOptions);
        resolutionOptions.Clear();
    }

    /// <summary>
    /// Rebuilds the dropdown from resOptions. In windowed mode every entry is allowed; in
    /// fullscreen only native-aspect ones are. Entries left out are marked not allowed.
    /// </summary>
    private Resolution RefreshAvailableResolutions(bool forFullScreen, Resolution currentResolution)
    {
        var resolutionOptions = new List<Dropdown.OptionData>();
        resolutionsDropdown.ClearOptions();

        Resolution newBestRes = currentResolution;
        bool allResHigher = true;
        for (int i = 0; i < resOptions.Count; i++)
        {
            if (forFullScreen == false || GraphicsManager.Instance.IsResolutionNativeAspect(resOptions[i].resolution))
            {
                resOptions[i].isAllowed = true;
                var option = new Dropdown.OptionData(resOptions[i].resolution.ToString());
                resolutionOptions.Add(option);
                // An allowed entry equal to the current resolution means it is still selectable,
                // so no replacement is needed.
                if (CompareResolutions(resOptions[i].resolution, currentResolution) == 0)
                {
                    allResHigher = false;
                }
            }
            else 
            {
                resOptions[i].isAllowed = false;
            }
        }

        // Sort
        resolutionOptions.Sort(
            delegate (Dropdown.OptionData x, Dropdown.OptionData y) {
                return x.text.CompareTo(y.text);
            }
        );

        resolutionsDropdown.AddOptions(resolutionOptions);
        resolutionOptions.Clear();

        // In fullscreen with no exact match, the first allowed entry in resOptions order that
        // compares greater than the current one is chosen. If none does, the current resolution is
        // kept. Windowed mode always returns the current resolution.
        if (forFullScreen && allResHigher)
        {
            for (int i = 0; i < resOptions.Count; i++)
            {
                if (resOptions[i].isAllowed && CompareResolutions(resOptions[i].resolution, currentResolution) > 0)
                {
                    newBestRes = resOptions[i].resolution;
                    break;
                }
            }

            return newBestRes;
        }

        return currentResolution;
    }

    /// <summary>
    /// Returns 0 only when width, height and refresh rate all match, and 1 when any one of them is
    /// larger. Because of this, 1920x1080@30 against 1280x720@60 returns 1 in both directions.
    /// </summary>
    private int CompareResolutions(Resolution resA, Resolution resB)
    {
        if (resA.width == resB.width && resA.height == resB.height && resA.refreshRate == resB.refreshRate)
        {
            return 0;
        }

        if (resA.width > resB.width || resA.height > resB.height || resA.refreshRate > resB.refreshRate)
        {
            return 1;
        }

        return -1;
    }
}
