/*
 * A loading overlay kept as one persistent instance: Show picks a random background, makes both
 * canvas groups opaque and sets the localized label, while Hide or FadeOut start a countdown that
 * Update turns into falling alpha.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiWaitingScreen : MonoBehaviour
{
    [SerializeField]
    private float fadeDuration = 2.0f;
    [SerializeField]
    private CanvasGroup root;
    [SerializeField]
    private CanvasGroup rootBack;
    [SerializeField]
    private List<LoadingScreen> loadingBackgrounds = new List<LoadingScreen>();
    [SerializeField]
    private RawImage background;
    [SerializeField]
    private Text loadingLabel;
    [SerializeField]
    private string loadingLocalizationKey;

    /// <summary>
    /// Set by the first Awake; later copies destroy their own game object.
    /// </summary>
    private static UiWaitingScreen instance;

    private float fadeTime = 0.0f;

    public static UiWaitingScreen Instance { get { return instance; } }
    public UiWaitingScreen()
    {
    }

    private RectTransform backRect;

    private void Awake()
    {
        if (instance != null)
        {
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            GameObject.DontDestroyOnLoad(this);
        }
        this.Hide();
        backRect = background.GetComponent<RectTransform>();
    }


    private void Update()
    {
        // Alpha is fadeTime over fadeDuration, so with fadeDuration 2, one second into Hide the
        // alpha is 0.5.
        if (fadeTime > 0)
        {
            fadeTime -= Time.deltaTime;
            root.alpha = fadeTime / fadeDuration;
            rootBack.alpha = fadeTime / fadeDuration;
        }
    }

    private void SetupBackgroud()
    {

        // The int overload excludes the upper bound, giving indices 0 to Count-1; the list needs
        // at least one entry.
        LoadingScreen backData = loadingBackgrounds[UnityEngine.Random.Range(0, loadingBackgrounds.Count)];

        background.texture = backData.graphic;
        if (backRect != null)
        {
            // A side of 1.5 clamps to pivot x 1.
            backRect.pivot = new Vector2(Mathf.Clamp01(backData.privotSide), 0.0f);
        }

    }

    public void Show()
    {

        if (GlobalManager.Instance != null && GlobalManager.Instance.IsRunningOnMobile())
        {
            CanvasScaler scaler = GetComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(GameLayout.Instance.DynamicMobileScaleW, GameLayout.Instance.DynamicMobileScaleH);
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;
        }

        SetupBackgroud();
        // Zeroing the countdown stops Update from lowering the alpha set next.
        fadeTime = 0.0f;
        root.alpha = 1.0f;
        rootBack.alpha = 1.0f;
        loadingLabel.text = LanguageManager.Instance.GetValue(loadingLocalizationKey);
    }

    public void Hide()
    {
        fadeTime = fadeDuration;
    }

    public void FadeOut(float duration)
    {
        // Alpha still divides by fadeDuration, so a duration of 1 with fadeDuration 2 starts at
        // 0.5.
        fadeTime = duration;
    }

    [System.Serializable]
    public class LoadingScreen
    {
        public Texture graphic;
        public float privotSide = 0.5f;
    }
}
