/*
 * Shows one game effect or parameter modifier in the UI as an icon, a name and a value, with an
 * optional target flag and tooltip. LoadEffect fills the cached name, value and sprite from the
 * parameter definition's icon data. It then applies overrides in order and may hide the whole
 * object. Its last step is Refresh, which copies the cache into whichever UI elements are
 * assigned. LoadModificator and UpdateValue take shorter paths into the same cache and Refresh.
 * SetupTooltip reads that same cache.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiEffectIcon : UiBasicView
{
	public static string[] showEventTriggeringEffects = new string[] { "TriggerEvent", "TriggerRandomEvent", "ForceEventCheck", "TriggerInfoNotification", "CloseTriggeredInfoNotification" };

	/// <summary>
	/// An effect mapped to PLAYER_CUSTOM_SETTINGS whose parameter name exactly matches an entry
	/// here hides the icon, unless LoadEffect is given no-effect text.
	/// </summary>
	public static string[] customEffectInvisible = new string[] { "TriggerEvent", "TriggerRandomEvent", "ForceEventCheck", "MoveNorthLimitToLevel", "SetCountryFlag", "TriggerInfoNotification", "CloseTriggeredInfoNotification", "SetCountryColor" };

	public Image effectIcon;

	public Text effectName;

	public Text effectValue;

	public GameObject extraIcon;

	public GameObject targetIcon;

	public Image targetFlag;

	public bool showTooltip;

	/// <summary>
	/// Cached display state shared by Refresh and SetupTooltip, so the tooltip shows whatever was
	/// last loaded.
	/// </summary>
	private string nameText;

	private string valueText;

	private Sprite iconSprite;

	/// <summary>
	/// Starts true and is set false by LoadEffect once icon data has been looked up;
	/// LoadModificator and UpdateValue do not change it.
	/// </summary>
	private bool havenBeenLoadYet = true;

	public string NameText
	{
		get
		{
			return nameText;
		}
		set
		{
			nameText = value;
		}
	}

	public string ValueText
	{
		get
		{
			return valueText;
		}
		set
		{
			valueText = value;
		}
	}

	public Sprite IconSprite
	{
		get
		{
			return iconSprite;
		}
		set
		{
			iconSprite = value;
		}
	}

	public bool HavenBeenLoadYet
	{
		get
		{
			return havenBeenLoadYet;
		}
	}

	public Text EffectValue
	{
		get
		{
			return effectValue;
		}
	}

	/// <summary>
	/// Returns true only for PLAYER_CUSTOM_SETTINGS effects whose ParameterToModify is in
	/// customEffectInvisible; every other mapping gives false.
	/// </summary>
	public static bool EffectIsOnInvisibleList(EffectValue effect)
	{
		if (effect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS)
		{
			string[] array = customEffectInvisible;
			foreach (string text in array)
			{
				if (effect.ParameterToModify == text)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Performs the same membership test as the overload above; the out flag is assigned false
	/// before the test.
	/// </summary>
	public static bool EffectIsOnInvisibleList(EffectValue effect, out bool showEventTriggeringDebug)
	{
		showEventTriggeringDebug = false;
		if (effect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS)
		{
			bool showTriggerEventEffects = GlobalManager.Instance.events.ShowTriggerEventEffects;
			string[] array = customEffectInvisible;
			foreach (string text in array)
			{
				if (effect.ParameterToModify == text)
				{
					return true;
				}
			}
		}
		return false;
	}

	public void LoadEffect(EffectValue effect, bool revert = false, GlobalPlayer target = null, PlayerProvince selectProvince = null, string noEffectText = null, GlobalPlayer owner = null)
	{
		ParameterProvider parametersProvider = GlobalManager.Instance.ParametersProvider;
		BaseParameter parameterDefinition = parametersProvider.GetParameterDefinition(effect.ParameterMapping);
		if (parameterDefinition != null)
		{
			// Icon data is built for the human player, not for target or owner.
			BaseParameter.EffectIconData effectIconData = parameterDefinition.GetEffectIconData(effect, revert, PlayerInfo.HumanPlayer, false);
			if (effectIconData != null)
			{
				valueText = effectIconData.iconValue;
				nameText = effectIconData.iconName;
				iconSprite = effectIconData.iconSprite;
			}
			else
			{
				Debug.Log(string.Format("effect {0} {1} havn't setup icon in Paramter provider", effect.ParameterMapping.ToString(), effect.ParameterToModify));
			}
		}
		// Cleared even when no parameter definition exists; the cached texts then keep whatever
		// they held before.
		havenBeenLoadYet = false;
		bool showEventTriggeringDebug;
		// No-effect text overrides invisibility, so a hidden effect can still appear as a "no
		// effect" entry.
		if (EffectIsOnInvisibleList(effect, out showEventTriggeringDebug) && noEffectText == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		if (noEffectText != null)
		{
			valueText = string.Empty;
			nameText = noEffectText;
			iconSprite = GlobalManager.Instance.programs.NoEffectInProjectIcon;
		}
		else if (showEventTriggeringDebug)
		{
			nameText = string.Format("{0}, {1}, {2}, {3}", effect.ParameterToModify, effect.TargetId, effect.StringValue, effect.Value.ToString("F0"));
		}
		// With a target icon assigned, the target is shown as its flag; without one, its country
		// name is appended to the name, e.g. "Gold (X)".
		bool flag = target != null;
		if ((bool)targetIcon)
		{
			targetIcon.SetActive(flag);
			if (flag && target != null)
			{
				targetFlag.sprite = target.Country.flagSprite;
			}
		}
		else if (flag && target != null)
		{
			nameText += string.Format(" ({0})", target.Country.interialName);
		}
		// A selected province replaces the value text with the province name.
		if (selectProvince != null && selectProvince.Prov != null)
		{
			valueText = selectProvince.Prov.interialName;
		}
		// CheckVisibility returns true when the icon must be hidden, and for DeclareWar effects it
		// also rewrites valueText.
		if (CheckVisibility(effect, owner))
		{
			base.gameObject.SetActive(false);
			return;
		}
		// Only resetOnEnd and applyOnce are forced onto the effect; any other ForceBehaviour
		// leaves effect.Behaviour unchanged.
		BaseParameter.ElementsVisualisation elementVisualisation = (parameterDefinition != null) ? parameterDefinition.GetElementVisualisation(effect.ParameterToModify) : null;
		if (elementVisualisation != null)
		{
			if (elementVisualisation.ForceBehaviour == BaseParameter.ForceBahaviourType.resetOnEnd)
			{
				effect.Behaviour = global::EffectValue.EffBehaviour.resetOnEnd;
			}
			else if (elementVisualisation.ForceBehaviour == BaseParameter.ForceBahaviourType.applyOnce)
			{
				effect.Behaviour = global::EffectValue.EffBehaviour.applyOnce;
			}
		}
		// Runs last so the UI shows every override; paths that hide the object return before this
		// and leave the UI text untouched.
		Refresh();
	}

	/// <summary>
	/// Looks up the target player by TargetId, falling back to StringValue. For DeclareWar the
	/// value becomes the target's country name, and for a human owner the warmonger cost is
	/// appended, e.g. " (+5 &lt;BAD_BOY text&gt;)". ForceBlockMemberToLeaveBlock is hidden when the
	/// target is unknown, in no block, or leads its block.
	/// </summary>
	private bool CheckVisibility(EffectValue effect, GlobalPlayer owner)
	{
		GlobalPlayer playerFromCountryId = GlobalManager.Instance.Countries.GetPlayerFromCountryId(effect.TargetId);
		if (playerFromCountryId == null && !string.IsNullOrEmpty(effect.StringValue))
		{
			playerFromCountryId = GlobalManager.Instance.Countries.GetPlayerFromCountryId(effect.StringValue);
		}
		if (effect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_WARMONGER && effect.ParameterToModify == "DeclareWar")
		{
			if (playerFromCountryId != null)
			{
				valueText = playerFromCountryId.Country.interialName;
				if (owner != null && owner.IsHumanPlayer)
				{
					string value = LanguageManager.Instance.GetValue("BAD_BOY");
					int warmongerForStartWar = GlobalManager.Instance.war.GetWarmongerForStartWar(owner, playerFromCountryId);
					valueText += string.Format(" (+{0} {1})", warmongerForStartWar, value);
				}
			}
			return false;
		}
		if (effect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS && effect.ParameterToModify == "ForceBlockMemberToLeaveBlock" && (playerFromCountryId == null || playerFromCountryId.MemberOfBlock == null || playerFromCountryId.MemberOfBlock.Leader == playerFromCountryId))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Linear exact-match search; an empty array gives false.
	/// </summary>
	public static bool IsStringOnList(string stringToFind, string[] array)
	{
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == stringToFind)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// When showTooltip is off it returns false and leaves the tooltip untouched. Otherwise it
	/// writes a blank first line, then one line "name value" with the icon.
	/// </summary>
	protected override bool SetupTooltip()
	{
		if (!showTooltip)
		{
			return false;
		}
		CurrTooltip.Clear();
		CurrTooltip.SetLine(string.Empty, null);
		CurrTooltip.AddLine(string.Format("{0} {1}", nameText, valueText), iconSprite, false);
		return true;
	}

	public void LoadModificator(ParameterModifier mod)
	{
		nameText = mod.InterialName;
		iconSprite = mod.IconSprite;
		valueText = mod.StringValue;
		Refresh();
	}

	public void UpdateValue(float value)
	{
		// Formats with four decimals, e.g. 1.5f becomes "1.5000".
		valueText = value.ToString("F4");
		Refresh();
	}

	private void Refresh()
	{
		// Each UI reference is optional; Unity's bool conversion is false for null or destroyed
		// objects, so unassigned elements are skipped.
		if ((bool)effectValue)
		{
			effectValue.text = valueText;
		}
		if ((bool)effectName)
		{
			effectName.text = nameText;
		}
		if ((bool)effectIcon)
		{
			effectIcon.sprite = iconSprite;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
	}
}
