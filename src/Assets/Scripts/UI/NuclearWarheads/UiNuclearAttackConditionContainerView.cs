/*
 * Colors a condition's background by whether it is fulfilled. The first condition assigned is
 * stored, subscribed to its fulfilled-changed event and used to pick the sprite, and each later
 * change swaps between the met and not-met sprites. Awake caches the Image on the same object; if
 * there is none, no sprite is ever set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiNuclearAttackConditionContainerView : MonoBehaviour
{
    private NuclearAttackCondition currentCondition;
    [SerializeField] private Sprite conditionMetSprite;
    [SerializeField] private Sprite conditionNotMetSprite;

    public NuclearAttackCondition CurrentCondition 
    {
        get
        {
            return currentCondition;
        }
        set
        {
            // Only the first assignment takes effect and later ones are ignored, which leaves
            // exactly one subscription for OnDestroy to remove.
            if(currentCondition == null)
            {
                currentCondition = value;
                currentCondition.ConditionInfo.OnConditionFullfilledChanged += OnConditionChange;
                SetBackground(currentCondition.ConditionInfo.ConditionFullfilled);
            }
        }
    }
    public Sprite ConditionMetSprite { get { return conditionMetSprite; } }
    public Sprite ConditionNotMetSprite { get { return conditionNotMetSprite; } }
    public Image BackgroundImage { get; private set; }

    private void Awake()
    {
        BackgroundImage = GetComponent<Image>();
    }

    private void SetBackground(bool state)
    {
        if(BackgroundImage != null)
        {
            var imageToSet = state ? ConditionMetSprite : ConditionNotMetSprite;
            BackgroundImage.sprite = imageToSet;
        }
    }

    private void OnConditionChange(bool newValue)
    {
        SetBackground(newValue);
    }

    private void OnDestroy()
    {
        if(CurrentCondition != null)
        {
            CurrentCondition.ConditionInfo.OnConditionFullfilledChanged -= OnConditionChange;
        }
    }

}
