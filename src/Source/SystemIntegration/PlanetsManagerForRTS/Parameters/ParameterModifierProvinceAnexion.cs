using UnityEngine;

/// <summary>
/// Detailed description of requirements for province annexation parameter
/// </summary>

public class ParameterModifierProvinceAnexion : ParameterModifier
{
	private PoliticSystem currPoliticSystem;
	private string coreRequireToAnnexationText;
	private string noRequiresText;

	/// <summary>
	/// Class for handling of province annexation requirements modificator
	/// </summary>
	/// <param name="parmaterModificatorType"> type of modifator</param>
	/// <param name="parameterOwner"> parameter link containing modificator</param>
	public ParameterModifierProvinceAnexion(int parmaterModificatorType, BaseParameter parameterOwner) :
		base(parmaterModificatorType, parameterOwner)
	{
		LanguageManager language = LanguageManager.Instance;
		VotingRules.SystemEffectsLocalizationKeys systemEffectsKeys = GlobalManager.Instance.voting.systemEffectsKeys;

		coreRequireToAnnexationText = language.GetValue(systemEffectsKeys.coreRequireToAnnexationText);
		noRequiresText = language.GetValue(systemEffectsKeys.noRequiresTextKey);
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
			iconMod.icon.sprite = IconSprite;
			iconMod.Clear();
			iconMod.AddTitle(InterialName);
			if (currPoliticSystem.coreRequireToAnnexation)
			{
				iconMod.AddLine(string.Format("-{0}", this.coreRequireToAnnexationText));
			}
			else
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
