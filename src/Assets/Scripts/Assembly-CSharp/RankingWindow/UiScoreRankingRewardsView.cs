using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Represents a UI score ranking rewards view.
/// </summary>
public class UiScoreRankingRewardsView : UiBasicView
{
    /// <summary>
    /// Prefab to show the icons of the rewards
    /// </summary>
    [SerializeField]
    private UiIconBarModificator modifierIconPrefab;

    /// <summary>
    /// List of rewards icons currently in this view
    /// </summary>
    private List<UiIconBarModificator> iconViewsList = new List<UiIconBarModificator>();

    /// <summary>
    /// Loads the score ranking rewards view with the specified rewards and player.
    /// </summary>
    /// <param name="rewards">Rewards.</param>
    /// <param name="player">Player.</param>
    public void LoadScoreRanking(ScoreRankRewards rewards, GlobalPlayer player)
    {
        List<EffectValue> rewardsList = rewards.RewardsList;
        int count = rewardsList.Count;
        for (int i = 0; i < count; i++) {
            EffectValue currentEffect = rewardsList[i];
            UiIconBarModificator modifierIcon;

            if (i < iconViewsList.Count)
            {
                modifierIcon = iconViewsList[i];
                modifierIcon.gameObject.SetActive(true);
            }
            else
            {
                modifierIcon = GetNewModifierIcon();
            }

            LoadEffect(currentEffect, player, modifierIcon);

            //Advance invisible
            if (UiEffectIcon.EffectIsOnInvisibleList(currentEffect) == true)
            {
                modifierIcon.gameObject.SetActive(false);
                break;
            }
        }

        //Disable unwanted icons
        for (int i = count; i < iconViewsList.Count; i++)
        {
            UiIconBarModificator icon = iconViewsList[i];
            if (icon != null)
            {
                icon.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Loads the effect.
    /// </summary>
    /// <param name="currentEffect">Current effect.</param>
    /// <param name="player">Player.</param>
    /// <param name="icon">Icon that shows the effect.</param>
    private void LoadEffect(EffectValue currentEffect, GlobalPlayer player, UiIconBarModificator icon)
    {
        ParameterProvider provider = GlobalManager.Instance.ParametersProvider;
        BaseParameter parameter = provider.GetParameterDefinition(currentEffect.ParameterMapping);

        icon.Clear();

        if (parameter != null)
        {
            BaseParameter.EffectIconData iconData = parameter.GetEffectIconData(currentEffect, false, player, false);

            if (iconData != null)
            {
                icon.AddLine(iconData.iconName);
                icon.AddLine(iconData.iconValue);
                icon.icon.sprite = iconData.iconSprite;
                icon.ValueForMobile = iconData.iconValue;
                icon.UpdateMobileValue(true);
            }
        }
    }

    /// <summary>
    /// Gets the new icon modifier
    /// </summary>
    /// <returns>The new icon modifier created in this view</returns>
    private UiIconBarModificator GetNewModifierIcon()
    {
        UiIconBarModificator icon = Instantiate(modifierIconPrefab) as UiIconBarModificator;
        icon.transform.SetParent(this.transform);
        icon.transform.localScale = Vector3.one;

        iconViewsList.Add(icon);

        return icon;
    }
}
