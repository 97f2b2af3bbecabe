/*
 * Static modifier attached to a BaseParameter: it keeps a numeric value together with an icon, a
 * localized name and display settings, and caches the value's display text. Setting CurrentValue
 * to a different number rebuilds that text. It uses the modifier's own format and precision when
 * CustomVisualisationFormat is on, otherwise the owner's. HandleIconBarModificator writes the name
 * and cached text into an icon-bar entry when the value is non-zero and ShouldBeenShow allows it.
 * The owner field is excluded from serialization, so a deserialized modifier has no owner until
 * Owner is assigned.
 */
using UnityEngine;
using System;

/// <summary>
/// Статический модификатор
/// </summary>
[System.Serializable]
public class ParameterModifier
{
	//------------------------------------------------------------------------
	#region Member

	[NonSerialized]
	protected BaseParameter owner;

	[SerializeField]
	protected int modificationType;

	/// <summary>
	/// Чем данный модифмкатор является
	/// </summary>
	[SerializeField]
	protected string modifierId;

	[SerializeField]
	protected Texture icon;

	[SerializeField]
	protected Sprite iconSprite;

	[SerializeField]
	protected bool customVisualisationFormat;

	[SerializeField]
	protected BaseParameter.VisializeFormat vizualizationFormat;

	[SerializeField]
	protected int floatPrecision;

	[SerializeField]
	protected float currentValue;

	/// <summary>
	/// Cached display text, not marked for serialization; it is rebuilt only when CurrentValue
	/// changes, or replaced through SetStringValue.
	/// </summary>
	protected string stringValue;

	[SerializeField]
	protected string interialName = string.Empty;

	[SerializeField]
	protected string localizationKey = string.Empty;

	#endregion
	//------------------------------------------------------------------------
	#region Constructors

	/// <summary>
	/// Конструктор
	/// </summary>
	/// <param name="parmaterModificatorType">Тип параметра</param>
	public ParameterModifier(int parmaterModificatorType, BaseParameter parameterOwner)
	{
		this.modificationType = parmaterModificatorType;
		this.Owner = parameterOwner;

		// Additional text starts off, so HandleIconBarModificator shows only the name and value
		// until a caller enables it.
		HaveAdditionalText = false;
	}

	#endregion
	//------------------------------------------------------------------------
	#region Properties

	public BaseParameter Owner
	{
		set
		{
			this.owner = value;
		}

		get
		{
			return this.owner;
		}
	}

	/// <summary>
	/// Тип параметра
	/// </summary>
	public int ModificationType
	{
		get
		{
			return this.modificationType;
		}
	}

	/// <summary>
	/// Чем данный модифмкатор является
	/// </summary>
	public string ModifierId
	{
		set
		{
			this.modifierId = value;
		}

		get
		{
			return this.modifierId;
		}
	}
	
	public string InterialName
	{
		get
		{
			return interialName;
		}
		set
		{
			interialName = value;
		}
	}

	public string LocalizationKey
	{
		get
		{
			return this.localizationKey;
		}
		set
		{
			this.localizationKey = value;
		}
	}

	public Texture Icon
	{
		get
		{
			return this.icon;
		}

		set
		{
			this.icon = value;
		}
	}

	public Sprite IconSprite
	{
		get
		{
			return this.iconSprite;
		}

		set
		{
			this.iconSprite = value;
		}
	}
	
	public bool CustomVisualisationFormat
	{
		get
		{
			return this.customVisualisationFormat;
		}

		set
		{
			this.customVisualisationFormat = value;
		}
	}

	public BaseParameter.VisializeFormat VizualizationFormat
	{
		get
		{
			return this.vizualizationFormat;
		}

		set
		{
			this.vizualizationFormat = value;
		}
	}

	public int FloatPrecision
	{
		get
		{
			return this.floatPrecision;
		}

		set
		{
			this.floatPrecision = value;
		}
	}

	public string FloatPrecisionString
	{
		get
		{
			// Builds a standard numeric format string: precision 2 gives "F2", which prints 1.5 as
			// "1.50".
			return string.Format("F{0}", this.FloatPrecision);
		}
	}

	public float CurrentValue
	{
		get
		{
			return this.currentValue;
		}

		set
		{
			// Text is rebuilt only on an actual change, so assigning the same number keeps
			// whatever text is cached, including text set by SetStringValue or null if it was
			// never built.
			if(this.currentValue != value)
			{
				this.currentValue = value;
				this.ChageValueToString();
			}
		}
	}

	public string StringValue 
	{
		get
		{
			return this.stringValue;
		}
	}
	
	public bool ShowInEditor 
	{
		get;
		set;
	}
	
	public bool HaveAdditionalText 
	{
		get;
		set;
	}

	public string AdditionalText
	{
		get;
		set;
	}
	#endregion

	//------------------------------------------------------------------------
	#region Main functions

	public bool ShouldBeenShow()
	{
		// Hidden only for relation parameters while the selected player is the global manager's
		// Player; every other case returns true.
		GlobalManager globalManager = GlobalManager.Instance;
		if(Owner.PropertyMapping == ParameterProvider.ParameterMappingType.PLAYER_RELATION && globalManager.PlayerInfo.SelectedPlayer == globalManager.Player)
			return false;
		return true;
	}

	public virtual bool HandleIconBarModificator(UiIconBarModificator iconMod)
	{
		// A zero value or a hidden modifier returns false and leaves iconMod untouched.
		if(CurrentValue != 0f && ShouldBeenShow())
		{
			iconMod.icon.sprite = IconSprite;
			iconMod.Clear();

			if (!this.HaveAdditionalText)
			{
                iconMod.AddLine(InterialName, StringValue);

			}
			else
			{
				// On desktop the additional text is appended straight to the value; on mobile the
				// value and the extra text stay apart, with the extra text going to
				// ValueForMobile.
				if (!GlobalManager.Instance.IsRunningOnMobile())
				{
					iconMod.AddLine(InterialName, string.Format("{0}{1}", this.StringValue, this.AdditionalText));
				}
				else
				{
					iconMod.AddLine(InterialName, this.StringValue);
					iconMod.ValueForMobile = this.AdditionalText;
				}
				
			}

			return true;
		}

		return false;
	}

	#endregion
	//------------------------------------------------------------------------
	#region Helpers

	private void ChageValueToString()
	{
		BaseParameter.VisializeFormat visualisation = BaseParameter.VisializeFormat.AsIs;
		string visializationFormatString = string.Empty;
		string intPrefix = String.Empty;

		// With CustomVisualisationFormat off, Owner must be set, since its format and precision
		// are read.
		if(CustomVisualisationFormat)
		{
			visualisation = VizualizationFormat;
			visializationFormatString = FloatPrecisionString;
		}
		else
		{
			visualisation = Owner.VisualizationFormat;
			visializationFormatString = Owner.FloatPrecisionString;
		}

		// Non-negative values get an explicit plus sign, and negative ones already carry a minus
		// from ToString. With precision 0, a value of 0 prints as "+0".
		if(CurrentValue >= 0f)
		{
			intPrefix = "+";
		}

		if(visualisation == BaseParameter.VisializeFormat.AsPercent)
		{
			// Percent format treats the value as a fraction: with precision 1, 0.25 gives "+25.0%"
			// and -0.2 gives "-20.0%".
			this.stringValue = string.Format("{0}{1}%", intPrefix, (currentValue * 100f).ToString(visializationFormatString));
		}
		else if(visualisation == BaseParameter.VisializeFormat.AsMultiplayer)
		{
			// Multiplier form has no sign prefix: 1.5 with precision 2 gives "x1.50".
			this.stringValue = string.Format("x{0}", currentValue.ToString(visializationFormatString));
		}
		else
		{
			this.stringValue = string.Format("{0}{1}", intPrefix, currentValue.ToString(visializationFormatString));
		}
	}

	public void SetStringValue(string text)
	{
		// Overwrites the cached text directly; the next real change of CurrentValue replaces it
		// with the formatted value again.
		stringValue = text;
	}

	public override string ToString ()
	{
		return string.Format ("{0} {1}", InterialName, CurrentValue.ToString());
	}

	#endregion
}
