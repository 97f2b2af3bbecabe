using System;

using UnityEngine;

/// <summary>
/// Detailed description of requirements for war parameter
/// </summary>
[Serializable]
public class ParameterModifierWarRequieres : ParameterModifier
{
	private PoliticSystem currPoliticSystem;
	private string warRequireNegativeRelationsText;
	private string warRequireCasusBelliText;
	private string warRequireUeResolutionText;
	private string noRequiresText;
	private string orText;

	/// <summary>
	/// Class for handling of war requirements modificator
	/// </summary>
	/// <param name="parmaterModificatorType"> type of modifator</param>
	/// <param name="parameterOwner"> parameter link containing modificator</param>
	public ParameterModifierWarRequieres(int parmaterModificatorType, BaseParameter parameterOwner) :
		base(parmaterModificatorType, parameterOwner)
	{
		LanguageManager language = LanguageManager.Instance;
		VotingRules.SystemEffectsLocalizationKeys systemEffectsKeys = GlobalManager.Instance.voting.systemEffectsKeys;

		warRequireNegativeRelationsText = language.GetValue(systemEffectsKeys.warRequireNegativeRelationsTextKey);
		warRequireCasusBelliText = language.GetValue(systemEffectsKeys.warRequireCasusBelliTextKey);
		warRequireUeResolutionText = language.GetValue(systemEffectsKeys.warRequireUeResolutionTextKey);
		noRequiresText = language.GetValue(systemEffectsKeys.noRequiresTextKey);
		orText = language.GetValue(systemEffectsKeys.orTextKey);
	}

	/// <summary>
	/// Copying format of modifications
	/// </summary>
	public void CopyFormatData(ParameterModifier source)
	{
		InterialName = source.InterialName;
		Icon = source.Icon;
		IconSprite = source.IconSprite;
	}

	/// <summary>
	/// Handles the icon bar modificator.
	/// </summary>
	/// <returns><c>true</c> if icon bar modificator was visible, otherwise <c>false</c></returns>
	/// <param name="iconMod">Icon bar modifier.</param>
	public override bool HandleIconBarModificator(UiIconBarModificator iconMod)
	{
		if (currPoliticSystem != null &&
			CurrentValue != 0 &&
			ShouldBeenShow())
		{
			bool wasText = false;
			iconMod.icon.sprite = IconSprite;
			iconMod.Clear();
			iconMod.AddTitle(InterialName);
			if (currPoliticSystem.warRequireNegativeRelations)
			{
				iconMod.AddLine(string.Format("-{0} {1}", this.warRequireNegativeRelationsText, currPoliticSystem.warRqNegativeRelationVal));
				wasText = true;
			}

			if (currPoliticSystem.warRequireCasusBelli ||
				currPoliticSystem.warRequireUeResolution)
			{
				if (currPoliticSystem.warRequireCasusBelli &&
					currPoliticSystem.warRequireUeResolution)
				{
					iconMod.AddLine(string.Format("-{0} {1} {2}", this.warRequireCasusBelliText, this.orText, this.warRequireUeResolutionText));
				}
				else
				{
					if (currPoliticSystem.warRequireCasusBelli)
					{
						iconMod.AddLine(string.Format("-{0}", this.warRequireCasusBelliText));
					}
					else if (currPoliticSystem.warRequireUeResolution)
					{
						iconMod.AddLine(string.Format("-{0}", this.warRequireUeResolutionText));
					}
				}

				wasText = true;
			}

			if (!wasText)
			{
				iconMod.AddLine(string.Format("-{0}", this.noRequiresText));
			}

			return true;
		}

		return false;
	}

	public void CalculateValue(PoliticSystem politicSystem)
	{
		currPoliticSystem = politicSystem;
		CurrentValue = 1; // no matter what a value
	}
}
