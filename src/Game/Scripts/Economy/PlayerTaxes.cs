/*
 * Holds a player's tax rate and turns it into money income. The rate is clamped between MinTaxes
 * and MaxTaxes, each being a stored mod plus the owner's EconomyControl limit. GetIncome
 * multiplies GDP by the world economy's income factor for the rate and by TaxIncomeMod. Rate and
 * the three mods are saved and loaded by key.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System;

[Serializable]
public class PlayerTaxes : BaseParameter
{

    private const string FLOAT_VALUE = "FLOAT_VALUE";
    private const string TAX_INCOME_MOD = "TAX_INCOME_MOD";
    private const string MIN_TAX_MOD = "MIN_TAX_MOD";
    private const string MAX_TAX_MOD = "MAX_TAX_MOD";

    public enum TaxesModificators
    {
        Basic = 0,
        EconomiControlMin,
        EconomyControlMax,
        EconomyDevelopment,
    }

    [SerializeField]
    private float taxRate;
	private float minTaxesMod;
	private float maxTaxesMod;
	/// <summary>
	/// Starts at 1 so income is not scaled until a value is set.
	/// </summary>
	private float taxIncomeMod = 1;


	public PlayerTaxes (ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) : base(mappingType, owner)
	{
		
		// Voting and GlobalEconomy stay unset without a GlobalManager; GetIncome needs
		// GlobalEconomy.
		if (GlobalManager.Instance != null)
		{
			Voting = GlobalManager.Instance.voting;
            GlobalEconomy = GlobalManager.Instance.economy;
        }
		
	}

    public PlayerTaxes(SerializationInfo info, StreamingContext context) :base(info, context)
    {
        FloatValue = info.GetSingle(FLOAT_VALUE);
        TaxIncomeMod = info.GetSingle(TAX_INCOME_MOD);
        MinTaxesMod = info.GetSingle(MIN_TAX_MOD);
        MaxTaxesMod = info.GetSingle(MAX_TAX_MOD);
    }

	public float FloatValue
	{
		get
		{
			return taxRate;
		}
		// The clamp runs only with an Owner, because MinTaxes and MaxTaxes read
		// Owner.EconomyControl.
		set
		{
			taxRate = value;
			if (Owner != null)
			{
				LimitTaxesRate ();
			}
		}
	}

	public float MinTaxes
	{
		get
		{
			return minTaxesMod + Owner.EconomyControl.MinTaxes;
		}
	}

	public float MaxTaxes
	{
		get
		{
			return maxTaxesMod + Owner.EconomyControl.MaxTaxes;
		}
	}




	public float TaxIncomeMod
	{
		get
		{
			return taxIncomeMod;
		}
		set 
		{
			taxIncomeMod = value;
		}
	}

	public float MinTaxesMod
	{
		get 
		{
			return minTaxesMod;
		}
		set
		{
			minTaxesMod = value;
		}
	}


	public float MaxTaxesMod
	{
		get
		{
			return maxTaxesMod;
		}
		set 
		{
			maxTaxesMod = value;
		}
	}

	private VotingRules Voting { get; set; } 

    private WorldEconomy GlobalEconomy { get; set; }

    public override Type ModifierTypes
	{
		get 
		{
            return typeof(TaxesModificators);
        }
	}

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(FLOAT_VALUE, this.FloatValue);
        info.AddValue(TAX_INCOME_MOD, TaxIncomeMod);
        info.AddValue(MIN_TAX_MOD, MinTaxesMod);
        info.AddValue(MAX_TAX_MOD, MaxTaxesMod);
    }

    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);
        PlayerTaxes taxSource = playerSource.TaxRate;
        // The rate is clamped against the mods held before this call, since the new mods are
        // copied after it.
        FloatValue = taxSource.FloatValue;
        TaxIncomeMod = taxSource.TaxIncomeMod;
        MinTaxesMod = taxSource.MinTaxesMod;
        MaxTaxesMod = taxSource.MaxTaxesMod;
    }

    public void LimitTaxesRate()
	{
		taxRate = Mathf.Clamp(taxRate, MinTaxes, MaxTaxes);
	}

    /// <summary>
    /// Clamps without an Owner check, so an Owner with EconomyControl must already exist.
    /// </summary>
    public void SetStartValue(float startValue)
    {
        taxRate = startValue;
        taxRate = Mathf.Clamp(taxRate, MinTaxes, MaxTaxes);
    }

    /// <summary>
    /// Rounded down: GDP 1000, a factor of 0.15 and mod 1 give 150.
    /// </summary>
    public int GetIncome()
	{
		return Mathf.FloorToInt(Owner.Economy.GDP.ParameterValue * GlobalEconomy.GetMoneyIncomeFromTaxes(FloatValue) * TaxIncomeMod);
	}

}
