/*
 * Tracks a player's natural resources as an integer parameter. Income comes from the
 * province-derived base value scaled by NaturalResourcesMod, plus additional, block-leader and
 * block-integration bonuses. Usage by units, projects, buildings and warheads is subtracted to
 * give AvailableResources. UpdateResources recomputes the derived parts and pushes each one into
 * its static modifier: income as a positive value and usage as a negative value. Units and
 * buildings are changed only by increments through the Add methods. The modifier properties stay
 * null until OnAfterModifiersCreated binds them, so calls that push values depend on that binding
 * having run.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

[System.Serializable]
public class PlayerResources : IntParameter
{
	/// <summary>
	/// The numeric values index StaticModificator in OnAfterModifiersCreated, so reordering members
	/// changes which modifier each property binds to.
	/// </summary>
	public enum ResourcesModifiers
	{
		BaseLevel = 0,
		BonusForBlockLeader,
		BlockIntegrationModifier,
		UsedByUnits,
		UsedByProjects,
		UsedByBuildings,
		UsedByWarheads
	}

	[SerializeField]
	float resourcesMod = 1;

	public float NaturalResourcesMod
	{
		get { return resourcesMod; }
		set { resourcesMod = value; }
	}

	[SerializeField]
	int additionalResources;

	public int AdditionalResources
	{
		get { return additionalResources; }
		set { additionalResources = value; }
	}

	[SerializeField]
	int resourcesInUse;

	/// <summary>
	/// Backing field for ResourcesInUseByProjects, whose setter also updates the projects modifier.
	/// </summary>
	int resourcesUsedByProjects;

	int resourcesForBlockLeader;

	[SerializeField]
	float resourcesFromBlockIntegrationModifier;

	int blockIntegrationResources;

	private const string NATURAL_RESOURCES_MOD = "NATURAL_RESOURCES_MOD";
	private const string ADDITIONAL_RESOURCES_STRING = "ADDITIONAL_RESOURCES_STRING";
	private const string RESOURCES_IN_USE_BY_UNITS = "RESOURCES_IN_USE_BY_UNITS";
	private const string RESOURCES_IN_USE_BY_PROJECTS = "RESOURCES_IN_USE_BY_PROJECTS";
	private const string RESOURCES_IN_USE_BY_WARHEADS = "RESOURCES_IN_USE_BY_WARHEADS";
	private const string RESOURCES_IN_USE_BY_BUILDINGS = "RESOURCES_IN_USE_BY_BUILDINGS";
	private const string RESOURCES_FOR_BLOCK_LEADER = "RESOURCES_FOR_BLOCK_LEADER";
	private const string RESOURCES_FROM_BLOCK_INTEGRATION_MODIFIER = "RESOURCES_FROM_BLOCK_INTEGRATION_MODIFIER";
	private const string BLOCK_INTEGRATION_RESOURCES = "BLOCK_INTEGRATION_RESOURCES";
    private const string RESOURCES_FROM_PROVINCES = "RESOURCES_FROM_PROVINCES";

	
	/// <summary>
	/// Zeroing through the properties also routes the projects value through its modifier-updating
	/// setter.
	/// </summary>
	public PlayerResources (ParameterProvider.ParameterMappingType propertyMapping, GlobalPlayer owner) : base (propertyMapping, owner)
	{
		ResourcesInUseByUnits = 0;
		ResourcesInUseByProjects = 0;
	}

	public PlayerResources (SerializationInfo info, StreamingContext context) : base(info, context) {
		NaturalResourcesMod = info.GetSingle (NATURAL_RESOURCES_MOD);
		ResourcesInUseByUnits = (int) info.GetValue (RESOURCES_IN_USE_BY_UNITS, typeof(int));
		ResourcesInUseByProjects = (int) info.GetValue (RESOURCES_IN_USE_BY_PROJECTS, typeof(int));
		ResourcesInUseByWarheads = (int) info.GetValue (RESOURCES_IN_USE_BY_WARHEADS, typeof(int));
		ResourcesInUseByBuildings = (int) info.GetInt32 (RESOURCES_IN_USE_BY_BUILDINGS);
		ResourcesForBlockLeader = (int) info.GetValue (RESOURCES_FOR_BLOCK_LEADER, typeof(int));
		ResourcesFromBlockIntegrationModifier = info.GetSingle (RESOURCES_FROM_BLOCK_INTEGRATION_MODIFIER);
		blockIntegrationResources = (int) info.GetValue (BLOCK_INTEGRATION_RESOURCES, typeof(int));
        CurrentResourcesFromProvinces = info.GetSingle(RESOURCES_FROM_PROVINCES);
	}

	public int ResourcesInUse
	{
		// Units and buildings change only through the Add methods. Projects and warheads are
		// refreshed by UpdateResources.
		get { return ResourcesInUseByProjects + ResourcesInUseByUnits + ResourcesInUseByWarheads + ResourcesInUseByBuildings; }
	}

	public int ResourcesInUseByUnits
	{ get; private set; }

	public int ResourcesInUseByProjects
	{ 
		get { return resourcesUsedByProjects; }
		private set 
		{ 
			resourcesUsedByProjects = value;
			SetModifierValue (-resourcesUsedByProjects, UsedByProjectsModifier);
		}
	}

	public int ResourcesInUseByWarheads
	{ get; private set; }

	public int ResourcesInUseByBuildings
	{ get; private set; }

	/// <summary>
	/// The stored value is kept, but it reads as 0 unless the owner exists and currently leads its
	/// block.
	/// </summary>
	public int ResourcesForBlockLeader
	{
		get {
			if (Owner == null || Owner.MemberOfBlock == null || Owner.MemberOfBlock.Leader != Owner) {
				return 0;
			}
			return resourcesForBlockLeader; 
		}
		private set
		{
			resourcesForBlockLeader = value;
		}
	}

	/// <summary>
	/// Setting the modifier immediately recomputes blockIntegrationResources from the current block
	/// members.
	/// </summary>
	public float ResourcesFromBlockIntegrationModifier
	{ 
		get { return resourcesFromBlockIntegrationModifier; }
		set
		{
			resourcesFromBlockIntegrationModifier = value;
			RecalculateResourcesFromBlock ();
		}
	}

	public int BlockIntegrationResources
	{
		// A zero modifier hides any stale stored bonus.
		get { if (resourcesFromBlockIntegrationModifier == 0) return 0; return blockIntegrationResources; }
	}

	/// <summary>
	/// Province income is floored first. For example, 85.7 from provinces plus 5 additional plus 3
	/// leader bonus plus 0 integration gives 93.
	/// </summary>
	public int TotalResources
	{
		get
		{
			int total = Mathf.FloorToInt (CurrentResourcesFromProvinces);
			total += AdditionalResources;
			total += ResourcesForBlockLeader;
			total += BlockIntegrationResources;
			return total;
		}
	}

	/// <summary>
	/// Acts only as an input: the getter returns an empty instance. The setter scales the target
	/// province's Resources by a fraction. For example, Resources 40 with Value 0.25 adds 10 to
	/// give 50, and with Value -0.5 subtracts 20 to give 20. It then refreshes the owning player's
	/// resources. Nothing happens when no player owns the province.
	/// </summary>
	public FloatPropertyWithTarget ModifyResourcesInProvince
	{ 
		private get {
			return FloatPropertyWithTarget.EmptyInstance;
		}
		set
		{
			string provinceId = value.TargetId;
			float changeValue = value.Value;
			GlobalPlayer targetPlayer = GlobalManager.Instance.Countries.GetPlayerProvinceId (provinceId);
			if (targetPlayer != null) {
				var targetProvince = targetPlayer.GetProvince (provinceId);
				int levelChange = Mathf.RoundToInt (targetProvince.Resources * changeValue);

				targetProvince.Resources += levelChange;
				targetPlayer.AfterChangeProvinceNumber ();
				targetPlayer.Economy.NaturalResources.UpdateResources ();
			}
		}
	}

	/// <summary>
	/// Can be negative when usage exceeds income.
	/// </summary>
	public int AvailableResources
	{
		get
		{
			return TotalResources - ResourcesInUse;
		}
	}

	public float CurrentResourcesFromProvinces
	{
		private set; get;
	}

	#region Modifiers
	/// <summary>
	/// These strings equal property names of this class.
	/// </summary>
	public const string BLOCK_INTEGRATOR = "ResourcesFromBlockIntegrationModifier";
	public const string ADDITIONAL_RESOURCES = "AdditionalResources";
	public const string IMPORT_EXPORT_RESOURCES = "ImportExportResources";
	public const string PROVINCE_RESOURCES = "ModifyResourcesInProvince";

	/// <summary>
	/// The enum type tells the base class which static modifiers this parameter has.
	/// </summary>
	public override Type ModifierTypes { get { return typeof(ResourcesModifiers); } }

	ParameterModifier BaseLevelModifier
	{ get; set; }

	ParameterModifier UsedByProjectsModifier
	{ get; set; }

	ParameterModifier UsedByUnitsModifier
	{ get; set; }

	ParameterModifier UsedByBuildingsModifier
	{ get; set; }

	ParameterModifier UsedByWarheadsModifier
	{ get; set; }

	ParameterModifier BonusForBlockLeaderModifier
	{ get; set; }

	ParameterModifier BlockIntegrationModifier
	{ get; set; }
	#endregion

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(NATURAL_RESOURCES_MOD, NaturalResourcesMod);
		info.AddValue (ADDITIONAL_RESOURCES_STRING, AdditionalResources);
		info.AddValue (RESOURCES_IN_USE_BY_UNITS, ResourcesInUseByUnits);
		info.AddValue (RESOURCES_IN_USE_BY_PROJECTS, ResourcesInUseByProjects);
		info.AddValue (RESOURCES_IN_USE_BY_WARHEADS, ResourcesInUseByWarheads);
		info.AddValue (RESOURCES_IN_USE_BY_BUILDINGS, ResourcesInUseByBuildings);
		info.AddValue (RESOURCES_FOR_BLOCK_LEADER, ResourcesForBlockLeader);
		info.AddValue (RESOURCES_FROM_BLOCK_INTEGRATION_MODIFIER, ResourcesFromBlockIntegrationModifier);
		// Written through the getters, so a zero integration modifier stores 0 and a non-leader
		// stores 0 for the leader bonus.
		info.AddValue (BLOCK_INTEGRATION_RESOURCES, BlockIntegrationResources);
        info.AddValue(RESOURCES_FROM_PROVINCES, CurrentResourcesFromProvinces);
	}

	/// <summary>
	/// UpdateResources at the end recomputes province income, projects, leader bonus and warheads.
	/// Of the copied usage values, only units and buildings survive as copied.
	/// </summary>
	public override void LoadValues (GlobalPlayerDefinition playerSource)
	{
		base.LoadValues (playerSource);
		PlayerResources resources = playerSource.NaturalResources;
		ParameterValue = resources.ParameterValue;
		NaturalResourcesMod = resources.NaturalResourcesMod;
		ResourcesInUseByProjects = resources.ResourcesInUseByProjects;
		ResourcesInUseByUnits = resources.ResourcesInUseByUnits;
		ResourcesInUseByWarheads = resources.ResourcesInUseByWarheads;
		ResourcesForBlockLeader = resources.ResourcesForBlockLeader;
		ResourcesInUseByBuildings = resources.ResourcesInUseByBuildings;
        CurrentResourcesFromProvinces = resources.CurrentResourcesFromProvinces;
        UpdateResources ();
	}

	/// <summary>
	/// Block-integration effects get no modifier icon.
	/// </summary>
	public override bool CanShowModificatorIcons (ParameterModifierDynamic dynamicMod, GlobalPlayer selectedPlayer, PlayerProvince selectedProvince)
	{
		if (dynamicMod.CurrEffect.ParameterToModify == BLOCK_INTEGRATOR) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the block bonus for the given modifier value without storing it. Other effect names
	/// are handled by the base class.
	/// </summary>
	public override float GetBlockIntegratorValue (float modifierValue, string effectName)
	{
		if (effectName == PlayerResources.BLOCK_INTEGRATOR) {
			return RecalculateBlock (modifierValue);
		}
		return base.GetBlockIntegratorValue (modifierValue, effectName);
	}

	/// <summary>
	/// Dereferences Owner through the Get helpers, so Owner must be set. Units and buildings are
	/// only re-pushed to their modifiers, not recomputed.
	/// </summary>
	public void UpdateResources ()
	{
		CurrentResourcesFromProvinces = GetResourcesFromProvinces ();
		ResourcesInUseByProjects = GetResourcesInUseByProjects ();
		ResourcesForBlockLeader = GetResourcesForBlockLeader ();
		ResourcesInUseByWarheads = GetResourcesInUseByWarheads ();

		SetModifierValue (CurrentResourcesFromProvinces, BaseLevelModifier);
		SetModifierValue (ResourcesForBlockLeader, BonusForBlockLeaderModifier);
		SetModifierValue (BlockIntegrationResources, BlockIntegrationModifier);
		SetModifierValue (-ResourcesInUseByProjects, UsedByProjectsModifier);
		SetModifierValue (-ResourcesInUseByBuildings, UsedByBuildingsModifier);
		SetModifierValue (-ResourcesInUseByWarheads, UsedByWarheadsModifier);
		SetModifierValue (-ResourcesInUseByUnits, UsedByUnitsModifier);
	}

	public void AddResourcesUsedByUnits (int value)
	{
		ResourcesInUseByUnits += value;
		SetModifierValue (-ResourcesInUseByUnits, UsedByUnitsModifier);
	}

	public void AddResourcesInUseByBuildings (int value)
	{
		ResourcesInUseByBuildings += value;
		SetModifierValue (-ResourcesInUseByBuildings, UsedByBuildingsModifier);
	}



	public float GetResourcesFromProvinces ()
	{
		WorldEconomy economy = GlobalManager.Instance.economy;
		// For example, a ParameterValue of 57 with a mod of 1.5 gives 85.5, which floors to 85.
		float returnValue = ParameterValue * NaturalResourcesMod;

		return Mathf.Floor (returnValue);
	}

	public void RecalculateResourcesFromBlock ()
	{
		blockIntegrationResources = RecalculateBlock (resourcesFromBlockIntegrationModifier);
	}

	/// <summary>
	/// Only a block leader earns a bonus. Each other member's resources are refreshed first, then
	/// its TotalResources times the modifier is rounded and summed. For example, members with 30
	/// and 47 and a modifier of 0.1 give 3 + 5 = 8. Outside a block, or for a non-leader, the
	/// result is 0.
	/// </summary>
	public int RecalculateBlock (float modifier)
	{
		if (Owner == null)
			return 0;
		Block block = Owner.MemberOfBlock;

		int bonusResources = 0;
		if (block != null && block.Leader == Owner) {
			GlobalPlayer leader = Owner;

			float leaderGDP = leader.Economy.GDP.ParameterValue;

			foreach (GlobalPlayer player in Owner.PlayersInBlock) {
				if (player == leader)
					continue;
				player.Economy.NaturalResources.UpdateResources ();

				float blockMemberBonus = player.Economy.NaturalResources.TotalResources * modifier;


				bonusResources += Mathf.RoundToInt (blockMemberBonus);
			}
		}
		return bonusResources;
	}

	/// <summary>
	/// returns true if >= required resources for current industry level
	/// </summary>
	public bool CheckIndustryLevelResources ()
	{
		// Owner must be non-null here.
		IndustryLevel ownerIndustryLevel = Owner.Economy.CurrentIndustryLevel;
		bool isLevel = CheckIndustryLevelResources (ownerIndustryLevel);
		return isLevel;
	}

	/// <summary>
	/// returns true if >= required resources for industry level
	/// </summary>
	public bool CheckIndustryLevelResources (IndustryLevel industryLevelToCheck)
	{
		// Both sides are compared as whole numbers, and an equal value passes.
		int currentResources = Mathf.FloorToInt (AvailableResources);
		int requiredResources = Mathf.FloorToInt (industryLevelToCheck.GetRequiredResources (Owner));
		bool allowedForNextIndustry = currentResources >= requiredResources;
		return allowedForNextIndustry;
	}

	/// <summary>
	/// Binds each modifier property to its slot in StaticModificator, indexed by the enum values.
	/// </summary>
	protected override void OnAfterModifiersCreated ()
	{
		BaseLevelModifier = StaticModificator [(int)ResourcesModifiers.BaseLevel];
		UsedByProjectsModifier = StaticModificator [(int)ResourcesModifiers.UsedByProjects];
		UsedByUnitsModifier = StaticModificator [(int)ResourcesModifiers.UsedByUnits];
		BonusForBlockLeaderModifier = StaticModificator [(int)ResourcesModifiers.BonusForBlockLeader];
		BlockIntegrationModifier = StaticModificator [(int)ResourcesModifiers.BlockIntegrationModifier];
		UsedByBuildingsModifier = StaticModificator [(int)ResourcesModifiers.UsedByBuildings];
		UsedByWarheadsModifier = StaticModificator [(int)ResourcesModifiers.UsedByWarheads];
	}

	int GetResourcesForBlockLeader ()
	{
		int returnValue;
		var block = Owner.MemberOfBlock;
		if (block != null && block.Leader == Owner) {
			returnValue = block.GetBonusResourcesForBlockLeader ();
		} else {
			returnValue = 0;
		}
		return returnValue;
	}

	int GetResourcesInUseByWarheads ()
	{
		return Owner.NuclearPotential.WarheadsResourcesCost;
		
	}

	/// <summary>
	/// Sums projects from the Projects list that are flagged active with projects run as programs.
	/// </summary>
	int GetResourcesInUseByProjects ()
	{
		return GetResourcesInUseByActiveProjects () + GetResourcesInUseByImplementingProjects ();
	}

	int GetResourcesInUseByActiveProjects ()
	{
		int total = 0;
		var projects = Owner.Programs.Projects;
		for (int counter = 0; counter < projects.Count; counter++) {
			var project = projects [counter];
			if (project.IsProjectActive) {
				total += project.GetProjectResourcesCost (Owner);
			}
		}
		return total;
	}

	int GetResourcesInUseByImplementingProjects ()
	{
		int total = 0;
		var programs = Owner.Programs.RunningPrograms;
		// Null entries are skipped. Only programs in the Inplementing or Active state whose
		// current program is a project add their cost.
		for (int counter = programs.Count - 1; counter >= 0; counter--) {
			var program = programs [counter];
			if (program == null) {
				continue;
			}
			var programState = program.State;
			bool programIsActive = programState == Program.ProgramState.Inplementing || programState == Program.ProgramState.Active;
			if (!programIsActive) {
				continue;
			}
			var programObj = program.CurrentProgram;
			if (programObj.IsProject) {
				var project = (Project)(object)programObj;
				total += project.GetProjectResourcesCost (Owner);
			}
		}
		return total;
	}
}
