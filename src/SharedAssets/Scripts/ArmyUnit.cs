using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

public class ArmyUnit : iSaver, ICustomSerializable
{

	#region Variables
	/// <summary>
	/// Key templates for SerializationInfo: {0} is the unit index passed in by the caller and {1}
	/// is the entry position within BonusAttackMods, so every unit and bonus entry gets its own
	/// key. UNIT_NUMBER holds Number while NUMBER holds AviableNumber.
	/// </summary>
	private const string UNIT_ID = "UNIT_ID_{0}";
    private const string UNIT_NUMBER = "UNIT_NUMBER_{0}";
    private const string NUMBER = "NUMBER_{0}";
    private const string ATTACK_MOD = "ATTACK_MOD_{0}";
	private const string BONUS_MODIFIERS_COUNT = "BONUS_MODIFIERS_COUNT_{0}";
	private const string BONUS_MOD_ID = "BONUS_MOD_ID_{0}_{1}";
	private const string BONUS_MOD = "BONUS_MOD_{0}_{1}";

	/// <summary>
	/// Excluded from serialization; DeserializeMe does not set army, so it has to be assigned
	/// through the Army property after loading.
	/// </summary>
	[NonSerialized] Army army;
	/// <summary>
	/// Excluded from serialization; DeserializeMe looks the definition up again from the stored
	/// UNIT_ID through the world data provider.
	/// </summary>
	[NonSerialized] MilitaryUnit unitDeff;
	int aviableNumber = 0;
    int number = 0;
    int attackMod = 0;
	#endregion

	/// <summary>
	/// Filled by UnitDeff.GetUnitAtackBonuses, both in the constructor and at the end of
	/// DeserializeMe.
	/// </summary>
	[NonSerialized] List<UnitVsUnitAtackModificator> attackModificators = new List<UnitVsUnitAtackModificator>();

    #region Constructors
    public ArmyUnit(Army _army, MilitaryUnit definition)
    {
        this.army = _army;
        this.unitDeff = definition;
        UnitDeff.GetUnitAtackBonuses(AttackModificators);
        BonusAttackMods = new Dictionary<MilitaryUnit, int>();
    }
    /// <summary>
    /// Leaves army, unitDeff and BonusAttackMods unset, so DeserializeMe has to run before the
    /// dictionary is used.
    /// </summary>
    public ArmyUnit() { }
    #endregion

    #region Properties
    public Army Army
    {
        get
        {
            return army;
        }
        set
        {
            this.army = value;
        }
    }

    public MilitaryUnit UnitDeff
    {
        get
        {
            return unitDeff;
        }
    }

    /// <summary>
    /// Pocet, ktery je v ramci armady k dipozici pro boj
    /// </summary>
    public int AviableNumber
    {
        get
        {
            return aviableNumber;
        }
        set
        {
            // Negative values are clamped to zero.
            aviableNumber = UnityEngine.Mathf.Max(0, value);
        }
    }

    /// <summary>
    /// Celkovy pocet vsech jednotek ktere vlastni hrac
    /// AviableUnitsNumber je castkovy v souci Number
    /// </summary>
    public int Number
    {
        get
        {            
            return number;
        }
        set
        {            
			// The change in count is charged to the owner's economy before the new value is
			// stored. For example, with resourcesCost 3 and Number going from 10 to 7, the delta
			// is -3 and -9 goes to AddResourcesUsedByUnits. A negative value is clamped to 0, and
			// Army with its PlayerOwner has to be set first.
			int newValue = (int)UnityEngine.Mathf.Max(0, value);
			int deltaUnitsNumber = newValue - this.number;
			deltaUnitsNumber = this.UnitDeff.resourcesCost * deltaUnitsNumber;
            this.Army.PlayerOwner.Economy.NaturalResources.AddResourcesUsedByUnits(deltaUnitsNumber);            
            this.number = newValue;
        }
    }
	
	/// <summary>
	/// Bonusovy ostatek utoku, ktery udela vojackum předech pouzitiedna jednotka ze zadasob
	/// </summary>
	public int AttackMod
    {
        get
        {
            return attackMod;
        }
        set
        {
            attackMod = value;
        }
    }
	
	/// <summary>
	/// Soucet vsech utokovym bonusu od ruzných rozhodnutí nebo militarnismu
	/// </summary>
	public int TotalAttackMod
    {
        get
        {
			// Needs Army and its PlayerOwner to be set.
			return AttackMod + this.Army.PlayerOwner.Militarism.AttackMod;
        }
    }

	/// <summary>
	/// Bonus na jednotu vykonanou z místních důvodu - systemu vypocitavajici utoky
	/// </summary>
	public Dictionary<MilitaryUnit, int> BonusAttackMods { get; private set; }

	/// <summary>
	/// Dodatecny modifikatory pro utok na dalsi typ jednotky, napriklad lod ma vyssi utok na lod nez na bojovnika atp
	/// </summary>
	public List<UnitVsUnitAtackModificator> AttackModificators
	{
		get
		{
			return attackModificators;
		}
		private set
		{
			attackModificators = value;
		}
	}

	#endregion

	#region Methods
	/// <summary>
	/// With asReserve true this counts AviableNumber; with false it counts the rest, Number minus
	/// AviableNumber. When the owner leads a block, the same unit type from every other member is
	/// added. For example, own 10/4 and one member with 6/1 gives 6 + 5 = 11 for false.
	/// </summary>
	public int GetAviableInBlock(bool asReserve)
    {
        int num = 0;
        if (asReserve)
        {
            num = AviableNumber;
        }
        else
        {
            num = (Number - AviableNumber);
        }

        GlobalPlayer owner = army.PlayerOwner;
        Block block = owner.MemberOfBlock;
        if (block != null && block.IsPlayerLeader(this.army.PlayerOwner)) /// ziskat armadu jen kdyz je vlastnikem bloku
        {
            for (int i = 0; i < block.PlayersInBlock.Count; i++)
            {
                GlobalPlayer playerInBlock = block.PlayersInBlock[i];
                if (playerInBlock != owner)
                {
                    // The result of GetUnit is used without a null check.
                    ArmyUnit otherUnit = playerInBlock.Army.GetUnit(this.unitDeff);
                    if (asReserve)
                    {
                        num += otherUnit.AviableNumber;
                    }
                    else
                    {
                        num += otherUnit.Number - otherUnit.AviableNumber;
                    }
                }
            }
        }
        return num;
    }

    public void DeserializeMe(int unitIndex, SerializationInfo info)
    {
        WorldDataProvider provider = GlobalManager.Instance.WorldData;

        // The containers are replaced, not cleared, so loading twice does not stack entries.
        BonusAttackMods = new Dictionary<MilitaryUnit, int>();
		AttackModificators = new List<UnitVsUnitAtackModificator>();

		string index = unitIndex.ToString();        
		string unitId = info.GetString(string.Format(UNIT_ID, index));
        AviableNumber = info.GetInt32(string.Format(NUMBER, index));
		// Assigns the field directly, so the Number setter's economy charge and its Army access
		// are skipped during loading.
		number = info.GetInt32(string.Format(UNIT_NUMBER, index));
		AttackMod = info.GetInt32(string.Format(ATTACK_MOD, index));

		unitDeff = provider.GetUnit(unitId);

		int bonusAttackModsCount = info.GetInt32(string.Format(BONUS_MODIFIERS_COUNT, index));
		for (int i = 0; i < bonusAttackModsCount; i++)
		{
			string innerIndex = i.ToString();
			
			unitId = info.GetString(string.Format(BONUS_MOD_ID, index, innerIndex));
			MilitaryUnit curUnit = provider.GetUnit(unitId);
			int bonus = info.GetInt32(string.Format(BONUS_MOD, index, innerIndex));
			// An id that no longer resolves to a unit is dropped, so the loaded dictionary can
			// hold fewer entries than the stored count.
			if (curUnit != null)
			{
				BonusAttackMods.Add(curUnit, bonus);
			}
		}

		// The modificator list stays empty when the stored unit id does not resolve.
		if (UnitDeff != null)
		{
			UnitDeff.GetUnitAtackBonuses(AttackModificators);
		}
    }
    public void SerializeMe(int unitIndex, SerializationInfo info)
    {
		string index = unitIndex.ToString();        
		// Writes the same key layout that DeserializeMe reads.
		info.AddValue(string.Format(UNIT_ID, index), this.UnitDeff.id);
		info.AddValue(string.Format(UNIT_NUMBER, index), this.Number);
		info.AddValue(string.Format(NUMBER, index), this.AviableNumber);
		info.AddValue(string.Format(ATTACK_MOD, index), AttackMod);

		int bonusAttackModsCount = BonusAttackMods.Count;
		info.AddValue(string.Format(BONUS_MODIFIERS_COUNT, index), bonusAttackModsCount);
		
		int bonusAttackModIndex = 0;
		// Inner indices run from 0 to Count-1 in dictionary enumeration order, which matches the
		// loop bounded by the stored count on load.
		foreach (MilitaryUnit curDef in BonusAttackMods.Keys)
		{
			string innerIndex = bonusAttackModIndex.ToString();
			info.AddValue(string.Format(BONUS_MOD_ID, index, innerIndex), curDef.id);
			info.AddValue(string.Format(BONUS_MOD, index, innerIndex), BonusAttackMods[curDef]);
			bonusAttackModIndex++;
		}
    }
    public void StartNew()
    {
        
    }


    public void AddBonusAttackMod(MilitaryUnit targetUnit, int bonusValue)
    {
        // Bonuses for the same target add up rather than overwrite each other.
        if (this.BonusAttackMods.ContainsKey(targetUnit))
        {
            this.BonusAttackMods[targetUnit] = this.BonusAttackMods[targetUnit] + bonusValue;
        }
        else
        {
            this.BonusAttackMods.Add(targetUnit, bonusValue);
        }
    }
    public int GetBonusAttackMod(MilitaryUnit targetUnit)
    {
        int value = 0;
        // A target with no entry returns 0.
        this.BonusAttackMods.TryGetValue(targetUnit, out value);
        return value;
    }
	
	public void SaveState(System.IO.BinaryWriter bw)
	{
		// The binary state holds only number and attackMod, and LoadState reads them back in the
		// same order. AviableNumber and the bonuses are not part of it.
		bw.Write(number);
		bw.Write(attackMod);
	}
	
	public void LoadState(System.IO.BinaryReader br)
	{
		// Assigns the field directly, so loading does not adjust the economy.
		number = br.ReadInt32();
		attackMod = br.ReadInt32();
	}
	#endregion

	/// <summary>
	/// Pairs a target unit with a float modifier.
	/// </summary>
	public class UnitVsUnitAtackModificator
	{
		public MilitaryUnit against;
		public float modificator;
	}
}
