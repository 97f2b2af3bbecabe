/*
 * Temporary modifier backed by an EffectValue. CurrentValue reads and writes straight through to
 * the effect, so the two values never diverge. The constructor takes format and precision from the
 * owning parameter's visualisation entry for the modified parameter, caches the localized
 * days-left label and stores the shared game timer. Calling SetNeutralizeTime and then
 * ApplyNeutralizeStep repeatedly walks the value linearly toward zero without crossing it.
 * FillIconBarModificator builds the icon-bar entry, adding the remaining days and several suffixes
 * tied to specific parameter ids.
 */
using UnityEngine;

public class ParameterModifierDynamic
{
	//------------------------------------------------------------------------
	#region Мемберы

	[System.NonSerialized]
	private BaseParameter baseParameterOwner;

	/// <summary>
	/// Создатель эффекта.
	/// </summary>
	[System.NonSerialized]
	private GlobalPlayer owner;

	/// <summary>
	/// Цель эффекта. 
	/// </summary>
	private string targetId;
	
	/// <summary>
	/// Another player, that serve as a "payload" for this effect
	/// </summary>
	[System.NonSerialized]
	private GlobalPlayer otherPlayer;

	/// <summary>
	/// Текущая провинция игрока.
	/// </summary>
	[System.NonSerialized]
	private PlayerProvince targetProvince;

	/// <summary>
	/// Действующий эффект.
	/// </summary>
	[System.NonSerialized]
	private EffectValue currEffect;

	/// <summary>
	/// Нейтрализирующий шаг.
	/// </summary>
	private float neutralizeStep = 0f;	

	/// <summary>
	/// Id параметра который комментирует модификатор.
	/// </summary>
	[SerializeField]
	protected string modifierId;

	/// <summary>
	/// Является ли модификатор противоположным
	/// </summary>
	protected bool isOposideCopy = false;

	/// <summary>
	/// Имя эффекта.
	/// </summary>
	private string effectName;

	/// <summary>
	/// Иконка эффекта.
	/// </summary>
	private Texture effectIcon;

	/// <summary>
	/// Спрайт эффекта.
	/// </summary>
	private Sprite effectSprite;

    /// <summary>
    /// Display format and precision keep their default values unless the parent parameter has a
    /// visualisation entry for the modified parameter.
    /// </summary>
    [SerializeField]
    protected BaseParameter.VisializeFormat visualizationFormat;

    protected int floatPrecision;

    /// <summary>
    /// Holds the last text built by StringValue; every read of StringValue rebuilds it.
    /// </summary>
    protected string stringValue;

	/// <summary>
	/// This string is taken from language DB when modifier is created
	/// This is a fix for optimisation purpose, since tooltips are generated every frame
	/// </summary>
	private string dayLeftText;

	#endregion
	//------------------------------------------------------------------------
	#region Конструкторы

	public ParameterModifierDynamic(BaseParameter parameterOwner, EffectValue effectValue, GlobalPlayer other)
	{
		// baseParameterOwner must be assigned first, because Owner is copied from
		// BaseParameterOwner.Owner a few lines below.
		this.baseParameterOwner = parameterOwner;
		this.CurrEffect = effectValue;
		this.OtherPlayer = other;
		this.ModifierId = effectValue.ParameterToModify;
		this.Owner = BaseParameterOwner.Owner;

		// When no visualisation entry exists the fields keep their defaults; precision 0, for
		// instance, yields the format "F0".
		BaseParameter.ElementsVisualisation elementVisualisation = parameterOwner.GetElementVisualisation(effectValue.ParameterToModify);
		if (elementVisualisation != null)
		{
			this.FloatPrecision = elementVisualisation.FloatPrecision;
			this.VisualizationFormat = elementVisualisation.VizualizationFormat;
		}
		

		// gameTime is static, so the first modifier constructed captures the timer for all later
		// ones, and FillIconBarModificator depends on it being set.
		if (gameTime == null) {
			gameTime = GlobalManager.Instance.timer;
		}

		// The label is looked up once here, so tooltip rebuilds don't repeat the language lookup.
		dayLeftText = LanguageManager.Instance.GetValue (GlobalManager.Instance.events.dayLeftForEffects);
	}

	#endregion
	//------------------------------------------------------------------------
	#region Свойства

    public string StringValue
    {
        get
        {
			string prefix = string.Empty;
			if(this.CurrentValue >= 0f)
			{
				prefix = "+";
			}

			// Same rules as the static modifier's text, but recomputed on every read from the
			// effect's live value. As a percent with precision 0, 0.1 gives "+10%"; as a
			// multiplier with precision 1, 2 gives "x2.0".
			if(VisualizationFormat == BaseParameter.VisializeFormat.AsPercent)
			{
                stringValue = string.Format("{0}{1}%", prefix, (this.CurrentValue * 100f).ToString(FloatPrecisionString));
			}
			else if(VisualizationFormat == BaseParameter.VisializeFormat.AsMultiplayer)
			{
				stringValue = string.Format("x{0}", this.CurrentValue.ToString(FloatPrecisionString));
			}
			else
			{
				stringValue = string.Format("{0}{1}", prefix, this.CurrentValue.ToString(FloatPrecisionString));
			}

			return stringValue;
        }
    }

    /// <summary>
    /// Владелец параметра
    /// </summary>
    public BaseParameter BaseParameterOwner
    {
        get
        {
            return baseParameterOwner;
        }
    }
    
    public ParameterModifierDynamic OppositeModifier 
    {
    	get;
    	set;
    }

    /// <summary>
	/// Агент игрока, который создал эффект.
	/// </summary>
	public GlobalPlayer Owner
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
	/// Цель эффекта.
	/// </summary>
	public string TargetId 
	{
		set
		{
			this.targetId = value;
		}
		
		get
		{
			return this.targetId;
		}
	}

	/// <summary>
	/// Another Player, that is the "payload" of this effect.
	/// </summary>
	public GlobalPlayer OtherPlayer
	{
		set
		{
			this.otherPlayer = value;
		}
		
		get
		{
			return this.otherPlayer;
		}
	}

	public int OtherPlayerId {
		get{
			
			// Yields -1 when there is no payload player.
			if(this.otherPlayer!= null)
			{
				return this.otherPlayer.ID;
			}
			return -1;
		}
	}

	/// <summary>
	/// Целевая провинция игрока.
	/// </summary>
	public PlayerProvince TargetProvince
	{
		set
		{
			this.targetProvince = value;
		}
		
		get
		{
			return this.targetProvince;
		}
	}

	public EffectValue CurrEffect
	{
		set
		{
			this.currEffect = value;
		}
		
		get
		{
			return this.currEffect;
		}
	}

	public float NeutralizeStep {
		get {
			return this.neutralizeStep;
		}
	}

	public float CurrentValue
	{
		get
		{
			// Delegates to the effect, so CurrEffect must be set; the constructor already
			// dereferences its effect argument.
			return CurrEffect.CurrentValue;
		}
		
		set
		{
			CurrEffect.CurrentValue = value;
		}
	}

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

	public bool IsOposideCopy 
	{
		set
		{
			this.isOposideCopy = value;
		}
		
		get
		{
			return this.isOposideCopy;
		}
	}

    /// <summary>
	/// Имя эффекта
	/// </summary>
	public string EffectName 
	{
		set
		{
			this.effectName = value;
		}
		
		get
		{
			return this.effectName;
		}
	}

	/// <summary>
	/// Иконка эффекта.
	/// </summary>
	public Texture EffectIcon
	{
		set
		{
			this.effectIcon = value;
		}
		
		get
		{
			return this.effectIcon;
		}
	}

	public Sprite EffectSprite
	{
		set
		{
			this.effectSprite = value;
		}

		get
		{
			return this.effectSprite;
		}
	}

	/// <summary>
	/// For UI. Day when effect will stop working.
	/// </summary>
	public int DayWhenEnd 
	{
		get
		{
			// Absolute game day taken from the effect; FillIconBarModificator subtracts the
			// timer's current day from it to get the days left.
			return this.CurrEffect.DayWhenEnd;
		}
	}
	
	public Sprite OwnerFlag
	{
		set;
		get;
	}

    public BaseParameter.VisializeFormat VisualizationFormat
    {
        set
        {
            this.visualizationFormat = value;
        }

        get
        {
            return this.visualizationFormat;
        }
    }
	
	public int FloatPrecision
	{
		set
		{
            this.floatPrecision = value;
		}
		
		get
		{
            return this.floatPrecision;
		}
	}

	public bool IsEffectValuePositive
	{
		private set;
		get;
	}

    public string FloatPrecisionString
    {
        get
        {
            return string.Format("F{0}", this.FloatPrecision);
        }
    }

	#endregion
	//------------------------------------------------------------------------
	#region Основные методы

	/// <summary>
	/// Установка шага нейтрализации.
	/// </summary>
	/// <param name="value">Установить начальное значение.</param>
	/// <param name="duration">Установить продолжительность нейтрализации параметра</param>
	public void SetNeutralizeTime(float value, int duration) 
	{
		// Step is the negated per-tick share of the start value: value 10 over duration 5 gives
		// -2, and value -6 over 3 gives +2, so each step moves toward zero.
		neutralizeStep = (-1f * (value / duration));
		// Records the starting sign so ApplyNeutralizeStep knows which side of zero to clamp; zero
		// counts as positive.
		IsEffectValuePositive = value >=0f;

	}

	/// <summary>
	/// Нейтрализовать параметр на один шаг нейтрализации.
	/// </summary>
	public void ApplyNeutralizeStep()
	{
		// Adds one step, then clamps at zero: value 1 with step -2 gives -1, which becomes 0.
		// Before SetNeutralizeTime runs, the step is 0 and the flag is false, so any positive
		// value is clamped to 0.
		CurrentValue += this.NeutralizeStep;
		if(IsEffectValuePositive)
		{
			CurrentValue = (CurrentValue < 0f)?0f:CurrentValue;
		}
		else
		{
			CurrentValue = (CurrentValue > 0f)?0f:CurrentValue;
		}
	}

	public bool FillIconBarModificator(UiIconBarModificator modificatorIcon, GlobalPlayer selectedPlayer, PlayerProvince selectedProvince)
	{
		// The owning parameter decides visibility for the selected player and province; false
		// leaves the icon untouched.
		if(BaseParameterOwner.CanShowModificatorIcons(this, selectedPlayer, selectedProvince))
		{
			modificatorIcon.icon.sprite = EffectSprite;

			bool hasFlag = this.OwnerFlag != null;
			// SetActive is called only when the flag state actually differs.
			if (modificatorIcon.flagImage.gameObject.activeSelf != hasFlag)
			{
				modificatorIcon.flagImage.gameObject.SetActive(hasFlag);
			}
			if (hasFlag)
			{
				modificatorIcon.flagImage.sprite = this.OwnerFlag;
			}

			// mdfStrValue keeps the bare formatted value for ValueForMobile, while printedValue
			// collects the desktop suffixes.
			string mdfName = EffectName;
			string mdfStrValue = StringValue;
			string printedValue = mdfStrValue;
			//patch for the military one
			if(this.currEffect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_ARMY_POWER
			   && this.currEffect.ParameterToModify == "ArmyLimitMod")
			{
				// For the army limit modifier the army power component may supply its own text; a
				// null result keeps the formatted value.
				string armyPowerModStr = this.Owner.Army.ArmyPower.GetArmyPowerModifier(this.currEffect, false);
				if(armyPowerModStr != null)
				{
					printedValue = armyPowerModStr;
				}
			}
			if(this.currEffect.ParameterToModify == "MoneyIncomeModifier" 
			   || this.currEffect.ParameterToModify == "MoneyIncomeSpyModifier")
			{
				// For income modifiers the value moves into the name along with the localized
				// members label. printedValue then restarts empty, so only the suffixes below
				// remain on the value side.
				mdfName += string.Format(" {0} {1}", printedValue, LanguageManager.Instance.GetValue("FOR_MEMBERS"));
				printedValue = string.Empty;
			}
			// Example: an effect ending on day 120 with the timer at day 115 appends " (5 <days
			// label>)"; zero or negative days add nothing.
			int daysLeft = DayWhenEnd - gameTime.CurrTime;
			if(daysLeft > 0)
				printedValue += string.Format(" ({0} {1})", daysLeft, this.dayLeftText);

			if(this.currEffect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_MILITARISM)
			{
				// Adds the target unit's name for unit-versus-unit attack modifiers, and nothing
				// otherwise.
				printedValue += this.AttackPerUnitValueHax();
			}

			if(this.currEffect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_RELATION)
			{
				// Relation modifiers aimed at everyone are tagged with the owner's country name.
				if(this.currEffect.ParameterToModify == "RelationModifierWithAll" 
				   || this.currEffect.ParameterToModify == "RelationModifierWithAllToCountry")
					printedValue += string.Format(" ({0})", this.Owner.Country.interialName);
			}

			modificatorIcon.Clear();
			modificatorIcon.AddLine(mdfName, printedValue);
			modificatorIcon.ValueForMobile = mdfStrValue;

			return true;
		}

		return false;
	}

	string AttackPerUnitValueHax()
	{
		if(this.currEffect.ParameterToModify == "UnitAttackModifierVsUnit")
		{
			// The effect's string value holds the unit key; an unknown unit yields an empty
			// suffix.
			MilitaryUnit unit = GlobalManager.Instance.WorldData.GetUnit(this.currEffect.StringValue);
			if(unit != null)
				return string.Format(" ({0})", unit.interialName);
		}
		return string.Empty;
	}
	
	#endregion

	#region Helpers
	public override string ToString ()
	{
		return string.Format ("{0} {1} {2}", EffectName, CurrentValue, CurrEffect.ParameterToModify);
	}
	#endregion

    /// <summary>
    /// Shared by all instances and set lazily in the constructor from the global manager's timer.
    /// </summary>
    static Timer gameTime = null;
}
