/*
 * Holds the map's visual layout settings as a scene singleton. It switches between a schematic
 * look, which forces particle, shadow, city and tree detail to zero, and a beauty look, which
 * reapplies the detail levels the managers report. It also derives per-context province
 * transparency from the current look. On Awake it measures the physical screen diagonal to flag
 * phone-sized devices and computes a GUI canvas scale factor. Instance is set only once Awake has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLayout : MonoBehaviour
{
    private static GameLayout instance;

    [Space, SerializeField] private Color projectsArrowColor;
    [SerializeField] private Sprite projectsArrowSprite;

    private bool schematicLayoutSet;
    private MapContextView.ContexView currContex;

    [SerializeField]
    private float provincesBeautyAlpha = 0.4f;
    [SerializeField]
    private float provincesSchematicAlpha = 0.4f;
    [SerializeField]
    private float mobileExtraColor = 0.25f;
    [SerializeField]
    private List<LayoutSettings> layoutSettings = new List<LayoutSettings>();

    public static GameLayout Instance { get { return instance; } }

    public bool SchematicLayoutSet { get { return schematicLayoutSet; } }

    /// <summary>
    /// Base province alpha for the active look, before GetProvinceAlpha applies per-context and
    /// mobile adjustments.
    /// </summary>
    public float ProvinceAlphaMod
    {
        get
        {
            if (schematicLayoutSet)
                return provincesSchematicAlpha;
            return provincesBeautyAlpha;
        }
    }

    [Space]
    [SerializeField]
    private float guiScaleForMobile = 1;

    [SerializeField]
    private float sideMenuHeightScaleForMobile = 1;

    [SerializeField]
    private float mobilePhoneMaxScreenSize = 7;

    [SerializeField]
    private float dynamicMobileScaleW = 800f;
    [SerializeField]
    private float dynamicMobileScaleH = 600f;

    [SerializeField]
    public float eventWindowMaxHeight = 600f;

    private float currAlpha = 1;

    /// <summary>
    /// Starts true while schematicLayoutSet starts false, so the first GetProvinceAlpha call always
    /// misses the cache and computes a value.
    /// </summary>
    private bool prevSchematicLayoutSet = true;

    private bool runOnMobilePhone;

    /// <summary>
    /// Decided by GlobalManager's mobile check, not by the screen-size based RunOnMobilePhone flag;
    /// falls back to 1 while GlobalManager is missing.
    /// </summary>
    public float GuiScale
    {
        get
        {
            if ((GlobalManager.Instance != null) && (GlobalManager.Instance.IsRunningOnMobile() == true))
            {
                return guiScaleForMobile;
            }
            else
            {
                return 1;
            }
        }
    }

    public bool RunOnMobilePhone
    {
        get { return runOnMobilePhone; }
    }

    public Color ProjectsArrowColor
    {
        get { return projectsArrowColor; }
    }

    public Sprite ProjectsArrowSprite
    {
        get { return projectsArrowSprite; }
        set { projectsArrowSprite = value; }
    }

    public float SideMenuHeightScaleForMobile
    {
        get { return sideMenuHeightScaleForMobile; }
    }

    /// <summary>
    /// Clamped to at least 1 so the division in Awake never divides by zero or a negative value.
    /// </summary>
    public float DynamicMobileScaleW
    {
        get { return Mathf.Max(1, dynamicMobileScaleW); }
    }

    public float DynamicMobileScaleH
    {
        get { return Mathf.Max(1, dynamicMobileScaleH); }
    }

    private float guiCanvasScaleFactory = 1f;

    public float GuiCanvasScaleFactory
    {
        get { return guiCanvasScaleFactory; }
    }

    void Awake()
    {
        instance = this;

        CheckScreenSize();

        // Takes the larger of the two axis ratios; for example, a 1920x1080 screen against 800x600
        // gives max(2.4, 1.8) = 2.4.
        guiCanvasScaleFactory = Mathf.Max(Screen.width / DynamicMobileScaleW, Screen.height / DynamicMobileScaleH);
    }


    /// <summary>
    /// Pixels divided by Screen.dpi give inches, so phoneSize is the diagonal in inches, compared
    /// with mobilePhoneMaxScreenSize. If Screen.dpi is 0, the float division yields infinity or NaN
    /// and the comparison is false, so the device is not flagged as a phone.
    /// </summary>
    private void CheckScreenSize()
    {
        float width = Screen.width / Screen.dpi;
        float height = Screen.height / Screen.dpi;

        float phoneSize = Mathf.Sqrt(Mathf.Pow(width,2) + Mathf.Pow(height,2));

        runOnMobilePhone = phoneSize < mobilePhoneMaxScreenSize;
    }

    /// <summary>
    /// True selects the schematic look and false the beauty look; the parameterless overload
    /// toggles instead.
    /// </summary>
    public void Switch(bool state)
    {
        if (state)
        {
            SwitchToSchematic();
        }
        else
        {
            SwitchToBeauty();
        }
    }

    public void Switch()
    {
        if (schematicLayoutSet == false)
        {
            SwitchToSchematic();
        }
        else
        {
            SwitchToBeauty();
        }
    }

    private void SwitchToSchematic()
    {
        ParticleManager.SetParticleDetailLevel(0, false);
        CityParticles.SetShadowsDetailLevel(0, false);
        CityParticles.SetCitiesDetailLevel(0, false);
        ParticleManager.SetTreesDetailLevel(0, false);

        schematicLayoutSet = true;

        if (GlobalManager.Instance.IsRunningOnMobile() == false)
        {
            if( GlobalManager.Instance.camSelector != null )
                GlobalManager.Instance.camSelector.ColorCorrection.enabled = false;
            ShowAirplanesEffect( false );
        }
    }

    private void SwitchToBeauty()
    {
        schematicLayoutSet = false;
        // Restores detail by re-applying the levels the managers report through their getters.
        ParticleManager.SetTreesDetailLevel(ParticleManager.GetTreesDetailLevel(), false);
        CityParticles.SetCitiesDetailLevel(CityParticles.GetCitiesDetailLevel(), false);
        CityParticles.SetShadowsDetailLevel(CityParticles.GetShadowsDetailLevel(), false);
        ParticleManager.SetParticleDetailLevel(ParticleManager.GetParticleDetailLevel(), false);

        if (GlobalManager.Instance.IsRunningOnMobile() == false)
        {
            if ( (GlobalManager.Instance.camSelector != null) && (GlobalManager.Instance.IsRunningOnMobile() == false) )
                    GlobalManager.Instance.camSelector.ColorCorrection.enabled = true;
            ShowAirplanesEffect( true );
        }
    }

    /// <summary>
    /// Metoda wyłącza animacje samolotów, jeżeli właczony jest tryb schematyczny.
    /// </summary>
	private void ShowAirplanesEffect( bool show )
    {
        if( ParticleManager.Instance != null && ParticleManager.Instance.AirplanesShipsEffectRoot != null )
            ParticleManager.Instance.AirplanesShipsEffectRoot.SetActive( show );
    }

    /// <summary>
    /// Caches the last result keyed by context and look, and recomputes only when either differs
    /// from the previous call. The first matching layoutSettings entry scales the base alpha; with
    /// no match it stays unscaled. On mobile, mobileExtraColor is added afterwards: beauty 0.4
    /// times an entry's 0.4 gives 0.16, plus 0.25 gives 0.41.
    /// </summary>
    public float GetProvinceAlpha(MapContextView.ContexView contexType)
    {
        if (currContex != contexType || prevSchematicLayoutSet != schematicLayoutSet)
        {
            float alpha = ProvinceAlphaMod;

            for (int i = 0; i < layoutSettings.Count; i++)
            {
                if (layoutSettings[i].contex == contexType)
                {
                    alpha *= layoutSettings[i].provinceAlpha;
                    break;
                }
            }

            if (GlobalManager.Instance.IsRunningOnMobile())
            {
                alpha += mobileExtraColor;
            }

            currContex = contexType;
            currAlpha = alpha;
            prevSchematicLayoutSet = schematicLayoutSet;

            return alpha;
        }

        return currAlpha;
    }

    [System.Serializable]
    public class LayoutSettings
    {
        public MapContextView.ContexView contex;
        public float provinceAlpha = 0.4f;
    }
}
