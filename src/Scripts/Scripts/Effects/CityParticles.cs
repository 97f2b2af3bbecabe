/*
 * Controls the city particle effects and the shadow and ambient occlusion settings, keeping both
 * levels in PlayerPrefs. Awake caches the renderers of every child particle system, applies the
 * stored city level (which can deactivate this object), finds a light, applies the stored shadow
 * level and, if still active, applies shadows again one second later. The static setters save a
 * preference first and then act through the static instance, so they change nothing in the scene
 * while no instance has run Awake. While particles are switched on, Update shows or hides them by
 * the camera's scroll value.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityParticles : MonoBehaviour
{
    private const string CITIES_DETAILS_LEVEL = "CITIES_DETAILS_LEVEL";
    private const string SHADOWS_DETAILS_LEVEL = "SHADOWS_DETAILS_LEVEL";
    private ParticleSystem[] particlesSystems;
    /// <summary>
    /// Each Awake overwrites this, so the static methods act on the most recently awakened object.
    /// </summary>
    private static CityParticles instance;
    private Light globalLight;
    private CameraController cameraController;
    private bool particleVisible;
    /// <summary>
    /// The player's on or off choice; Update changes visibility only while it is true, whereas
    /// particleVisible holds the visibility last applied.
    /// </summary>
    private bool particleVisibleState;
    private List<ParticleSystemRenderer> particlesRenderer = new List<ParticleSystemRenderer>();
    /// <summary>
    /// Particles show only while the camera's ScrollGuiOnModFixNormal is below this value.
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    private float turnOffDistance = 1;

    public static CityParticles Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
        particlesSystems = GetComponentsInChildren<ParticleSystem>(true);

        for (int i = 0; i < particlesSystems.Length; ++i)
        {
            ParticleSystemRenderer renderer = particlesSystems[i].GetComponent<ParticleSystemRenderer>();
            if (renderer != null)
            {
                particlesRenderer.Add(renderer);
            }
        }

        SetCitiesDetailLevel(GetCitiesDetailLevel(), true);
        globalLight = FindObjectOfType<Light>();
        SetShadowsDetail(GetShadowsDetailLevel());

        // A level of 0 or a schematic layout deactivates the object in the call above, and a
        // coroutine cannot be started on an inactive object.
        if (gameObject.activeSelf)
        {
            StartCoroutine(SetupAO());
        }
    }

    private void Start()
    {
        cameraController = GlobalManager.Instance.camSelector;
        if (GlobalManager.Instance.IsRunningOnMobile())
            cameraController.Cam.depthTextureMode = DepthTextureMode.None;
    }

    private System.Collections.IEnumerator SetupAO()
    {
        //Do NOT ask me why. Shadows always lose the AO when there is no wait for a second.
        yield return new WaitForSeconds(1f);
        SetShadowsDetail(GetShadowsDetailLevel());
    }

    private void Update()
    {
        if (particleVisibleState && cameraController != null)
        {
            bool show = cameraController.ScrollGuiOnModFixNormal < turnOffDistance;
            // Acting only on a change avoids touching every renderer each frame; with the default
            // of 1, a scroll value of 0.4 shows them and 1.2 hides them.
            if (show != particleVisible)
            {
                SetParticleDetailLevel(show ? 1 : 0);
            }
        }
    }

    public void SetParticleDetailLevelState(int newValue)
    {
        particleVisibleState = newValue > 0;
        SetParticleDetailLevel(newValue);
    }

    private void SetParticleDetailLevel(float newValue)
    {
        bool show = newValue > 0;
        // Saved before the mobile override, so on mobile Update sees no change and stops calling
        // this every frame.
        particleVisible = show;

        if (GlobalManager.Instance.IsRunningOnMobile())
            show = false;

        for (int i = 0; i < particlesRenderer.Count; ++i)
        {
            particlesRenderer[i].enabled = show;
        }
    }

    public void SetShadowsDetail(int newValue)
    {
        bool state = newValue > 0;

        if (globalLight != null)
        {
            if (state)
            {
                globalLight.shadows = LightShadows.Soft;
            }
            else
            {
                globalLight.shadows = LightShadows.None;
            }
        }

        CameraController cam = GlobalManager.Instance.camSelector;

        if (cam != null)
        {
            cam.AmbitentOcclusion.enabled = state;
        }
    }

    public static int GetCitiesDetailLevel()
    {
        if (GlobalManager.Instance.IsRunningOnMobile())
        {
            // Mobile ignores PlayerPrefs and returns 1 only for the iPhone player, the editor or
            // the Windows player.
            return (Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) ? 1 : 0;
        }
        else
        {
            if (PlayerPrefs.HasKey(CITIES_DETAILS_LEVEL))
            {
                return PlayerPrefs.GetInt(CITIES_DETAILS_LEVEL);
            }
            else
            {
                PlayerPrefs.SetInt(CITIES_DETAILS_LEVEL, 1);
                return 1;
            }
        }
    }

    public static void SetCitiesDetailLevel(int newValue, bool save = true)
    {
        if (save)
        {
            PlayerPrefs.SetInt(CITIES_DETAILS_LEVEL, newValue);
        }

        if (GameLayout.Instance != null)
        {
            if (GameLayout.Instance.SchematicLayoutSet == true)
            {
                // The caller's value is already saved, so the schematic layout only hides the
                // effects and leaves the preference unchanged.
                newValue = 0;
            }
        }

        bool state = newValue > 0;

        if (Instance != null)
        {
            Instance.gameObject.SetActive(state);
        }
    }

    public static int GetShadowsDetailLevel()
    {
        if (PlayerPrefs.HasKey(SHADOWS_DETAILS_LEVEL))
        {
            return PlayerPrefs.GetInt(SHADOWS_DETAILS_LEVEL);
        }
        else
        {
            // The default is 0 on mobile and 1 elsewhere, and it is stored so later reads take the
            // branch above.
            PlayerPrefs.SetInt(SHADOWS_DETAILS_LEVEL, GlobalManager.Instance.IsRunningOnMobile() ? 0 : 1);

            if (GlobalManager.Instance.IsRunningOnMobile())
            {
                return 0;
            }

            return 1;
        }
    }

    public static void SetShadowsDetailLevel(int newValue, bool save = true)
    {
        if (save)
        {
            PlayerPrefs.SetInt(SHADOWS_DETAILS_LEVEL, newValue);
        }

        if (GameLayout.Instance != null)
        {
            if (GameLayout.Instance.SchematicLayoutSet == true)
            {
                // In the schematic layout the new level is saved but not applied.
                return;
            }
        }

        if (Instance != null)
        {
            Instance.SetShadowsDetail(newValue);
        }
    }
}
