/*
 * Shows a condition's text and a met or not-met icon, and keeps the icon current through the
 * condition's fulfilled-changed event. Reassigning CurrentCondition moves the subscription from
 * the old condition to the new one and redraws both the label and the icon. OnDestroy removes the
 * last subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiNuclearAttackConditionView : MonoBehaviour
{
    [SerializeField] private Text conditionLabel;
    [SerializeField] private Image conditionImage;
    [SerializeField] private Sprite conditionMetSprite;
    [SerializeField] private Sprite conditionNotMetSprite;

    private NuclearAttackCondition currentCondition;

    public Text ConditionLabel { get { return conditionLabel; } }
    public Image ConditionImage { get { return conditionImage; } }

	public NuclearAttackCondition CurrentCondition
    {
        get { return currentCondition; }

        set
        {
            // Unsubscribing the previous condition first stops it from swapping this view's icon
            // after it has been replaced.
            if(currentCondition != null)
            {
                currentCondition.ConditionInfo.OnConditionFullfilledChanged -= OnStateChange;
            }
            currentCondition = value;
            currentCondition.ConditionInfo.OnConditionFullfilledChanged += OnStateChange;
            UpdateView();
        }
    }

    private void UpdateView()
    {
        if(CurrentCondition != null)
        {
            ConditionLabel.text = CurrentCondition.ConditionInfo.ConditionText;
            ConditionImage.sprite = GetImage(CurrentCondition.ConditionInfo.ConditionFullfilled);

        }
    }

    private Sprite GetImage(bool conditionMet)
    {
        return conditionMet ? conditionMetSprite : conditionNotMetSprite;
    }

    private void OnDestroy()
    {
        if (CurrentCondition != null)
        {
            CurrentCondition.ConditionInfo.OnConditionFullfilledChanged -= OnStateChange;
        }
    }

    /// <summary>
    /// A state change updates only the icon; the label text is refreshed only when a condition is
    /// assigned.
    /// </summary>
    private void OnStateChange(bool newState)
    {
        ConditionImage.sprite = GetImage(newState);
    }
}
