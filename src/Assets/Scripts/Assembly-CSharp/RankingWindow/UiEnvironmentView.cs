using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Represents the UI view that holds the current damage state of the environment
/// </summary>
public class UiEnvironmentView : UiBasePanel
{
    /// <summary>
    /// Referenced slider that represents the current environment damage
    /// </summary>
    [SerializeField]
    private Slider currentDamageSlider;

    /// <summary>
    /// Prefab to instantiate as an environment damage marker
    /// </summary>
    [SerializeField]
    private UiEnvironmentDamageMarker environmentStateMarker;
    
    /// <summary>
    /// Reference to the panel where we want to put the marker
    /// </summary>
    [SerializeField]
    private RectTransform stateMarkersParent;

    /// <summary>
    /// Reference to the panel where we want to put the state names
    /// </summary>
    [SerializeField]
    private RectTransform stateNamesParent;

    /// <summary>
    /// Sets the prefab for the name shown without the marker
    /// </summary>
    [SerializeField]
    private GameObject stateNamePrefab;

    /// <summary>
    /// Sets the size of this element when it's showing the reward
    /// </summary>
    [SerializeField]
    private LayoutElement layoutElementToResize;

    [SerializeField]
    private GameObject effectPrefab;

    [SerializeField]
    private GameObject effectRoot;

    /// <summary>
    /// Offset for all the state labels that have to be moved.
    /// </summary>
    [SerializeField]
    private float statesOnSliderOffset;


    /// <summary>
    /// Sets the limit for the left side of the controlled rect
    /// </summary>
    [SerializeField]
    private RectTransform leftSideLimiter;

    /// <summary>
    /// Sets the space between the states
    /// </summary>
    [SerializeField]
    private float spaceBetweenStates = 40f;

    private List<UiProjectEffectView> activeEffects = new List<UiProjectEffectView>();

    /// <summary>
    /// Holds the list of instantiated ui damage name items so they can be moved
    /// </summary>
    private List<UiEnvironmentDamageName> damageNamesList = new List<UiEnvironmentDamageName>();

    /// <summary>
    /// Gets or sets the reference to the current environment manager in this game scenario
    /// </summary>
    public EnvironmentManager CurrentEnvironmentManager
    {
        get; private set;
    }

    /// <summary>
    /// Gets or sets whether this panel has been initialized or not
    /// </summary>
    public bool IsInitialized
    {
        get; private set;
    }

    /// <summary>
    /// Makes sure the value and the position of the different markers is correct
    /// </summary>
    protected override void OnGuiUpdate()
    {
        if(IsInitialized == true)
        {
            float currentDamage = CurrentEnvironmentManager.CurrentEnvironmentDamage;
            if (currentDamageSlider.value != currentDamage)
            {
                currentDamageSlider.value = currentDamage;
            }

            CalculateFirstVisibleNameMarkersPosition();
        }
        else
        {
            Initialize();
        }
    }

    protected override void OnInitialize()
    {
        damageNamesList.Clear();
        CurrentEnvironmentManager = GlobalManager.Instance.CurrentEnvironment;

        List<EnvironmentState> environmentStates = CurrentEnvironmentManager.EnvironmentStateLevels;

        float environmentSliderStart = stateMarkersParent.sizeDelta.x;
        float parentSize = layoutElementToResize.preferredHeight;
        parentSize += spaceBetweenStates * (environmentStates.Count + 1);

        layoutElementToResize.preferredHeight = parentSize;

        for (int index = 0; index < environmentStates.Count; index++)
        {
            EnvironmentState currentState = environmentStates[index];
            float currentStateDamage = currentState.DamageValueToActivate;

            float nextStateDamage = (currentState.NextState == null) ? 1 : currentState.NextState.DamageValueToActivate;


            float markerPosition = environmentSliderStart * currentStateDamage;
            float nextMarkerPosition = environmentSliderStart * nextStateDamage;


            float yPosition = -(spaceBetweenStates * (index + 1));

            UiEnvironmentDamageName marker = CreateStateMarker(markerPosition + statesOnSliderOffset, -yPosition, currentState);

            damageNamesList.Add(marker);
        }

        IsInitialized = true;
    }

    private void CalculateFirstVisibleNameMarkersPosition()
    {
        if(damageNamesList.Count > 2)
        {
        }
    }

    private UiEnvironmentDamageName CreateStateMarker(float markerPosition, float yPosition, EnvironmentState currentState)
    {
        UiEnvironmentDamageMarker marker = Instantiate(environmentStateMarker) as UiEnvironmentDamageMarker;

        marker.transform.SetParent(stateMarkersParent);

        marker.transform.localScale = (currentState.HideMarker == true) ? Vector3.zero : Vector3.one;

        marker.NameMark.ParentView = this;

        //Move the mark to the correct X position in the slider
        RectTransform markRect = marker.GetComponent<RectTransform>();
        if (markRect != null)
        {
            markRect.anchoredPosition = new Vector2(markerPosition, 0);
        }

        //Move the mark line to the correct Y position
        markRect = marker.Line.GetComponent<RectTransform>();
        if (markRect != null)
        {
            markRect.sizeDelta = new Vector2(markRect.sizeDelta.x, yPosition);
        }

        marker.NameMark.CurrentState = currentState;
        marker.NameMark.Initialize();

        return marker.NameMark;
    }

    private void CreateStateName(float markerPosition, float nextMarkerPosition, EnvironmentState currentState, float yPosition)
    {
        GameObject instance = Instantiate(stateNamePrefab);
        instance.transform.SetParent(stateNamesParent);
        instance.transform.localScale = Vector3.one;

        RectTransform instanceRect = instance.GetComponent<RectTransform>();
        if(instanceRect != null)
        {
            instanceRect.anchoredPosition = new Vector2(markerPosition, yPosition);
        }

        UiEnvironmentDamageName nameMarker = instance.GetComponent<UiEnvironmentDamageName>();
        if(nameMarker != null)
        {
            nameMarker.CurrentState = currentState;
            nameMarker.Initialize();
        }
    }

    public void ChangeEnviromentEffects(EnvironmentState envState)
    {
        LoadEffects(envState.Effects, effectRoot);
    }

    private void LoadEffects(List<EffectValue> effects, GameObject root)
    {
        //Build
        int remain = effects.Count - activeEffects.Count;
        if (remain > 0)
        {
            for (int i = 0; i < remain; i++)
            {
                GameObject newObj = Instantiate(effectPrefab) as GameObject;
                UiProjectEffectView uiEffect = newObj.GetComponent<UiProjectEffectView>();
                newObj.transform.SetParent(root.transform);
                newObj.transform.localScale = Vector3.one;

                activeEffects.Add(uiEffect);
            }
        }

        //Load
        int validEffects = 0;
        for (int i = 0; i < activeEffects.Count; i++)
        {
            UiProjectEffectView uiEffect = activeEffects[i];
            if (i < effects.Count)
            {
                bool hasLoadedCorrectly = uiEffect.LoadEffect(effects[i], null, false, true, 0);
                uiEffect.gameObject.SetActive(hasLoadedCorrectly);

                if (hasLoadedCorrectly)
                {
                    validEffects++;
                }
            }
            else
            {
                uiEffect.gameObject.SetActive(false);
            }
        }

        root.SetActive(validEffects > 0);
    }
}
