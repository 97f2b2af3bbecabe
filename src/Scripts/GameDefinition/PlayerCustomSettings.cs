/*
 * Holds a country player's scriptable settings, which game definitions read and write through
 * string member names. Write-style properties perform actions when assigned: moving provinces,
 * editing cores and cultures, firing events, changing flags, names or colours, starting terrorism
 * and boosting riots. Read-only properties report the owner's state, and public methods taking
 * (string, float, bool) act as conditions. Most setters resolve ids through GlobalManager.Instance
 * services, act on Owner, and hand shared work to private helpers for core changes, culture
 * changes and event triggering. The only per-instance state is projectMoneyCostMod, written by
 * GetObjectData, read back by the serialization constructor and copied from a definition by
 * LoadValues.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Many properties below have a private getter that returns an empty value or a shared empty
/// instance, so reading them gives nothing useful; assigning to them runs the setter, and the
/// assigned value carries the arguments. Several bool setters ignore the assigned value entirely,
/// so any assignment triggers the action.
/// </summary>
[System.Serializable]
public class PlayerCustomSettings : BaseParameter
{
    /// <summary>
    /// Most of these values spell the names of members declared below, so renaming such a member
    /// means updating its string here as well.
    /// </summary>
    public const string TRIGGER_EVENT = "TriggerEvent";
    public const string FORCE_EVENT_CHECK = "ForceEventCheck";

    public const string TRIGGER_RANDOM_EVENT = "TriggerRandomEvent";
    public const string HAVE_ACTIVE_PROJECT = "HaveActiveProject";
    public const string CHANCE_TO_SPY_OPERATION_FAIL = "ChanceToSpyOperationFail";
    public const string IS_PROVINCE_OWNER = "IsProvinceOwner";
    public const string COUNTRY_ID = "CountryId";
    public const string HAVE_CORE_TO_PROVINCE = "HaveCoreToProvince";
    public const string WAS_TASK_COMPLETED = "WasTaskCompleted";

    public const string CURRENT_DATE = "CurrentDate";

    public const string START_FUNDING = "StartFunding";
    public const string START_FUNDING_WITH_WINDOW = "StartFundingAndShowWindow";

    public const string MOVE_NORTH_LIMIT = "MoveNorthLimitToLevel";

    public const string IS_PLAYER_IN_GAME = "IsPlayerInGame";

    public const string ADD_RANDOM_PROVINCE = "AddRandomProvinceFromNeighborhood";
    public const string SPY_SUPPORT_RIOT = "SpySupportRiot";

    public const string TAKE_RANDOM_ADJACENT_PROVINCE = "TakeRandomAdjacentProvinceFromPlayer";
    public const string TAKE_ALL_PROVINCES_FROM_PLAYER = "TakeAllProvincesFromPlayer";
    public const string TAKE_PROVINCE_FROM_PLAYER = "TakeProvinceFromPlayer ";

    public const string START_TERRORISM = "StartTerrorism";
    public const string START_TERRORISM_IGNORE_TRANSPORT = "StartTerrorismIgnoreTransport";

    public const string SET_COUNTRY_NAME = "SetCountryName";

    public const string SET_COUNTRY_FLAG = "SetCountryFlag";
    public const string SET_COUNTRY_COLOR = "SetCountryColor";

    public const string SET_RANDOM_FLAG = "SetRandomFlag";

    public const string MUL_PROVINCE_GDP = "MultiplyProvinceGDP";

    public const string PROVINCE_CULTURE_ACCEPTABLE = "ChangeProvinceCultureToAcceptable";
    public const string PROVINCE_CULTURE_FOREIGN = "ChangeProvinceCultureToForeign";

    public const string GIVE_PROVINCE = "GiveProvince";
    public const string ADD_PROVINCE_TO_CORE = "AddProvinceToCore";
    public const string ADD_PROVINCE_TO_CORE_BY_SPY = "AddProvinceToCoreBySpy";
    public const string GIVE_PROVINCE_AND_FOCUS = "GiveProvinceAndFocus";

    public const string ADD_CULTURE = "AddCulture";

    public const string LIBERATE_PROVINCES_UNACCEPTABLE_CULTURE = "LiberateAllProvincesWithUnacceptableCulture";

    public const string CHANGE_ALL_PROV_CULTURE = "ChangeAllProvincesCulture";

    public const string TRIGGER_INFO_NOTIFICATION = "TriggerInfoNotification";
    public const string REMOVE_INFO_NOTIFICATION = "CloseTriggeredInfoNotification";

    public const string FORCE_TO_LEAVE_BLOCK = "ForceBlockMemberToLeaveBlock";

    /// <summary>
    /// Key under which ProjectMoneyCostMod is stored; the serialization constructor and
    /// GetObjectData must use the same key or the value is lost on load.
    /// </summary>
    private const string PROJECT_MONEY_COST_MOD = "PROJECT_MONEY_COST_MOD";

    /// <summary>
    /// Operator tokens accepted as the first dash-separated part of a date condition string; "!"
    /// stands for not-equal.
    /// </summary>
    private class DateCompare
    {
        public const string greater      = ">";
        public const string greaterEqual = ">=";
        public const string less         = "<";
        public const string lessEqual    = "<=";
        public const string equal        = "=";
        public const string notEqual     = "!";
    }

    //Variables
    #region Variables

    [UnityEngine.SerializeField]
    private float projectMoneyCostMod = 1.0f;

    /// <summary>
    /// Separator array for string.Split with StringSplitOptions, used by IsMissingAnyProvince.
    /// </summary>
    private readonly string[] listSeparator = { ";" };

    #endregion

    #region Serialization

    public PlayerCustomSettings(ParameterProvider.ParameterMappingType propertyMapping, GlobalPlayer owner)
      : base(propertyMapping, owner)
    {

    }

    public PlayerCustomSettings(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        // Read after the base constructor so the base fields are restored first; GetSingle throws
        // if the key was never written.
        ProjectMoneyCostMod = info.GetSingle(PROJECT_MONEY_COST_MOD);
    }

    #endregion

    #region Properties

    /// <summary>
    /// The getter always returns true and the setter ignores its value: any assignment dissolves
    /// the block when Owner leads it, and does nothing otherwise.
    /// </summary>
    public bool IfCountryIsLeaderDestroyBlock
    {
        get { return true; }
        set
        {
            Block block = Owner.MemberOfBlock;
            if (block != null && block.Leader == Owner)
            {
                BlockManager blockManager = GlobalManager.Instance.blocks;
                List<GlobalPlayer> mebmers = block.PlayersInBlock;
                // Walks backwards so the index stays valid if LeavePlayerFromBlock removes entries
                // from PlayersInBlock; the leader itself is skipped and stays in the list.
                for (int i = mebmers.Count - 1; i >= 0; --i)
                {
                    GlobalPlayer player = mebmers[i];
                    if (player != Owner)
                    {
                        blockManager.LeavePlayerFromBlock(player, block, false);
                        // Stops early once the member list has emptied, so the loop never reads
                        // past the end.
                        if (mebmers.Count == 0)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// TargetId is a country id; only a member that is not its block's leader is removed, and
    /// unknown ids or players without a block are ignored.
    /// </summary>
    public PropertyWithTarget ForceBlockMemberToLeaveBlock
    {
        private get { return PropertyWithTarget.EmptyInstance; }
        set
        {
            GlobalPlayer player = GlobalManager.Instance.Countries.GetPlayerFromCountryId(value.TargetId);
            if (player != null && player.MemberOfBlock != null && player.MemberOfBlock.Leader != player)
            {
                GlobalManager.Instance.blocks.LeavePlayerFromBlock(player, player.MemberOfBlock, false);
            }
        }
    }

    /// <summary>
    /// Multiplier with default 1.0; it is persisted both by Unity's field serialization and by
    /// GetObjectData.
    /// </summary>
    public float ProjectMoneyCostMod
    {
        get { return projectMoneyCostMod; }
        set { projectMoneyCostMod = value; }
    }

    /// <summary>
    /// Compares Owner with the global human player; the setter is empty so assignments have no
    /// effect.
    /// </summary>
    public bool IsHumanPlayer
    {
        get
        {
            return GlobalManager.Instance.Player == this.Owner;
        }
        private set
        {
        }
    }

    /// <summary>
    /// Adds the culture named by TargetId to Owner's country unless the value is flagged as ending.
    /// </summary>
    public PropertyWithTarget AddCulture
    {
        private get { return PropertyWithTarget.EmptyInstance; }
        set
        {
            if (!value.IsEnding)
            {
                this.AddCultureToCountry(value.TargetId);
            }
        }
    }

    /// <summary>
    /// Two modes depending on the value: with a valid country in TargetId and a non-empty Value,
    /// province Value joins that country's core; otherwise TargetId itself is treated as a province
    /// id for Owner's core.
    /// </summary>
    public StringPropertyWithTarget AddProvinceToCore
    {
        private get { return StringPropertyWithTarget.EmptyInstance; }
        set
        {
            if (!value.IsEnding)
            {
                GlobalPlayer target = GlobalManager.Instance.Countries.GetPlayerFromCountryId(value.TargetId);
                // Example: TargetId of an unknown country with Value empty goes to this branch, so
                // TargetId is looked up as a province id.
                if(target == null || string.IsNullOrEmpty(value.Value))
                {
                    this.AddProvinceToCountryCore(value.TargetId);
                }
                else if(target != null)
                {
                    // Runs the helper on the target's own settings object, so the target's country
                    // and relations are updated rather than Owner's.
                    target.CustomSettings.AddProvinceToCountryCore(value.Value);
                }
            }
        }
    }

    /// <summary>
    /// Removes the province TargetId from Owner's core; Value is not used.
    /// </summary>
    public StringPropertyWithTarget RefuseOwnedCoreToProvince
    {
        private get { return StringPropertyWithTarget.EmptyInstance; }
        set
        {
            if (!value.IsEnding)
            {
                this.RemoveProvinceFromCountryCore(value.TargetId);
            }
        }
    }

    /// <summary>
    /// Mirrors AddProvinceToCore: a valid country in TargetId plus a non-empty Value removes Value
    /// from that country's core, otherwise TargetId is treated as a province id for Owner.
    /// </summary>
    public StringPropertyWithTarget RemoveProvinceFromCore
    {
        private get { return StringPropertyWithTarget.EmptyInstance; }
        set
        {
            if (!value.IsEnding)
            {
                var target = GlobalManager.Instance.Countries.GetPlayerFromCountryId(value.TargetId);
                if (target == null || string.IsNullOrEmpty(value.Value))
                {
                    this.RemoveProvinceFromCountryCore(value.TargetId);
                }
                else if (target != null)
                {
                    target.CustomSettings.RemoveProvinceFromCountryCore(value.Value);
                }
            }
        }
    }

    /// <summary>
    /// Calls through Owner.CustomSettings, so the province named by TargetId joins the core of
    /// Owner's country.
    /// </summary>
    public PropertyWithTarget AddProvinceToCoreBySpy
    {
        private get { return PropertyWithTarget.EmptyInstance; }
        set
        {
            if (!value.IsEnding)
            {
                Owner.CustomSettings.AddProvinceToCountryCore(value.TargetId);
            }
        }
    }


    /// <summary>
    /// Same transfer as GiveProvince, then centres the camera on the province when either the
    /// previous owner or Owner is the human player.
    /// </summary>
    public string GiveProvinceAndFocus
    {
        private get { return string.Empty; }
        set
        {
            // The id is trimmed before lookup; an unknown id does nothing.
            string provinceId = value.Trim();
            Province prov = GlobalManager.Instance.WorldData.GetProvince(provinceId);
            if (prov != null)
            {
                // Captured before the transfer, so it refers to the previous owner in the checks
                // below.
                GlobalPlayer owner = prov.ProvinceContainer.Owner;
                if (owner != null)
                {
                    // After handing the province to Owner, AddCoreProvince is called on the
                    // previous owner's country with Owner passed as the second argument.
                    owner.GiveProvinceToOtherPlayer(Owner, prov.ProvinceContainer, true, false, false, true);
                    owner.Country.AddCoreProvince(prov.ProvinceContainer, Owner);
                }
                else
                {
                    Owner.AddUnownedProvince(prov, false);
                }

                // Owner is null-checked here, although the transfer above already uses it.
                bool shouldSetCamera = ((owner != null && owner.IsHumanPlayer) || (Owner != null && Owner.IsHumanPlayer));
                if (shouldSetCamera)
                {
                    CameraController camSelector = GlobalManager.Instance.camSelector;
                    if (camSelector != null)
                    {
                        camSelector.SetTarget(prov.ProvinceContainer.InstanceOnMap.Pos);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes the province with the trimmed id from its current owner, or adds it as unowned land
    /// when nobody holds it; unknown ids are ignored.
    /// </summary>
    public string GiveProvince
    {
        private get { return string.Empty; }
        set
        {
            string provinceId = value.Trim();
            Province prov = GlobalManager.Instance.WorldData.GetProvince(provinceId);
            if (prov != null)
            {
                GlobalPlayer owner = prov.ProvinceContainer.Owner;
                if (owner != null)
                {
                    owner.GiveProvinceToOtherPlayer(Owner, prov.ProvinceContainer, true, false, false, true);
                    owner.Country.AddCoreProvince(prov.ProvinceContainer, Owner);
                }
                else
                {
                    Owner.AddUnownedProvince(prov, false);
                }
            }
        }
    }

    /// <summary>
    /// Strips every province from the country in TargetId and hands it to Owner, unless the target
    /// is missing, is Owner itself, or is the human player.
    /// </summary>
    public PropertyWithTarget TakeAllProvincesFromPlayer
    {
        private get { return PropertyWithTarget.EmptyInstance; }
        set
        {
            GlobalPlayer target = GlobalManager.Instance.Countries.GetPlayerFromCountryId(value.TargetId);
            if (target == null || Owner == target || target.IsHumanPlayer)
            {
                return;
            }

            List<PlayerProvince> provList = target.Provinces;
            // Relies on each GiveProvinceToOtherPlayer call shrinking target.Provinces, since the
            // loop only ends when the list is empty.
            while (provList.Count > 0)
            {
                PlayerProvince prov = provList[UnityEngine.Random.Range(0, provList.Count)];
                // Provinces are drawn at random; the capital is only handed over when it is the
                // last one left, so it always goes last.
                if (!prov.IsCapitalProvince || provList.Count == 1)
                {
                    target.GiveProvinceToOtherPlayer(Owner, prov, false, true, false, true);
                }
            }

            // Neighbours and land borders are refreshed once after the whole transfer rather than
            // per province.
            GlobalManager.Instance.Countries.UpdateNeighbours();
            GlobalManager.Instance.relations.UpdateLandBorders = true;
        }
    }

    /// <summary>
    /// Moves the province whose id is in Value from the country in TargetId to Owner; a missing
    /// country or a province the target does not own ends the call.
    /// </summary>
    public StringPropertyWithTarget TakeProvinceFromPlayer
    {
        private get { return StringPropertyWithTarget.EmptyInstance; }
        set
        {
            var target = GlobalManager.Instance.Countries.GetPlayerFromCountryId(value.TargetId);
            if (target == null)
            {
                return;
            }

            var prov = target.GetProvince(value.Value);

            if (prov == null)
            {
                return;
            }

            // The capital can only be taken when it is the target's only province; e.g. with three
            // provinces, asking for the capital does nothing.
            if (prov.IsCapitalProvince && target.Provinces.Count > 1)
            {
                return;
            }

            target.GiveProvinceToOtherPlayer(Owner, prov, true, false, false, true);
            // As in GiveProvince, the target's country then receives AddCoreProvince with Owner as
            // the second argument.
            target.Country.AddCoreProvince(prov, Owner);
        }
    }

    /// <summary>
    /// Any assignment forces a new cadence; it is skipped quietly when the manager or resolutions
    /// manager is not available.
    /// </summary>
    public bool ForceNewUnitedNationsCadence
    {
        private get { return false; }
        set
        {
            if (GlobalManager.Instance != null && GlobalManager.Instance.resolutionsManager != null)
            {
                GlobalManager.Instance.resolutionsManager.ForceNewCadence();
            }
        }
    }

    /// <summary>
    /// Like ForceNewUnitedNationsCadence but calls the variant that includes the human player.
    /// </summary>
    public bool ForceNewUnitedNationsCadenceWithHumanPlayer
    {
        private get { return false; }
        set
        {
            if (GlobalManager.Instance != null && GlobalManager.Instance.resolutionsManager != null)
            {
                GlobalManager.Instance.resolutionsManager.ForceNewCadenceWithHumanPlayer();
            }
        }
    }

    /// <summary>
    /// Hands one random province from Owner.GetProvincesAdjacentTo(target) from the target to
    /// Owner; nothing happens when that list is empty or the country is unknown.
    /// </summary>
    public PropertyWithTarget TakeRandomAdjacentProvinceFromPlayer
    {
        private get { return PropertyWithTarget.EmptyInstance; }
        set
        {
            var target = GlobalManager.Instance.Countries.GetPlayerFromCountryId(value.TargetId);
            if (target != null)
            {
                List<PlayerProvince> adjacent = Owner.GetProvincesAdjacentTo(target);

                int adjacentCount = adjacent.Count;
                if (adjacentCount == 0)
                {
                    return;
                }

                // When the target has a single province, a capital pick is accepted so that
                // province can still be taken.
                bool shouldLeaveOneProvinceAtLeast = target.Provinces.Count == 1;

                PlayerProvince playerProv = null;
                // Re-rolls while the pick is null or is a capital, unless the target has one
                // province or there is only one candidate; e.g. with candidates capital and one
                // other, a capital pick is drawn again.
                for (int i = 0, max = 100; (playerProv == null || (i > max ||(playerProv.IsCapitalProvince && (!shouldLeaveOneProvinceAtLeast && adjacentCount > 1)))); i++)
                {
                    int index = UnityEngine.Random.Range(0, adjacentCount);
                    playerProv = adjacent[index];
                }

                if (playerProv != null)
                {
                    target.GiveProvinceToOtherPlayer(Owner, playerProv, true, false, false, true);
                }
            }
        }
    }

    /// <summary>
    /// Switches the province named by TargetId to a random acceptable culture, only when its
    /// current culture is unacceptable to Owner.
    /// </summary>
    public PropertyWithTarget ChangeProvinceCultureToAcceptable
    {
        private get { return PropertyWithTarget.EmptyInstance; }
        set
        {
            if (!value.IsEnding)
            {
                this.ChangeSelectedProvinceCultureToAcceptable(value.TargetId);
            }
        }
    }

    /// <summary>
    /// Any assignment turns every non-capital province whose culture Owner does not accept into a
    /// new country via CreateNewCountry.
    /// </summary>
    public bool LiberateAllProvincesWithUnacceptableCulture
    {
        private get { return false; }
        set
        {
            List<PlayerProvince> prov = Owner.Provinces;
            CountriesProvider provider = GlobalManager.Instance.Countries;

            // Iterates backwards so the index stays valid if creating a new country removes the
            // province from Owner.Provinces.
            for (int i = prov.Count - 1; i >= 0; i--)
            {
                PlayerProvince p = prov[i];
                if (!p.IsCapitalProvince)
                {
                    bool isAcceptable = Owner.CheckIfCultureIsAcceptable(p);
                    if (!isAcceptable)
                    {
                        provider.CreateNewCountry(p, Owner, Owner, null, false, false, false, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Passes the assigned integer straight to WorldBorders as the north border level.
    /// </summary>
    public int MoveNorthLimitToLevel
    {
        private get { return 0; }
        set
        {
            WorldBorders.Instance.SetNorthBorderLevel(value);
        }
    }

    /// <summary>
    /// Sets the province in TargetId to the culture in Value, with no acceptability check.
    /// </summary>
    public StringPropertyWithTarget ChangeProvinceCultureToForeign
    {
        private get { return StringPropertyWithTarget.EmptyInstance; }
        set
        {
            if (!value.IsEnding)
            {
                this.ChangeSelectedProvinceCultureToForeign(value.TargetId, value.Value);
            }
        }
    }

    /// <summary>
    /// Picks one of two event ids with equal chance and fires it for Owner's country, with Value
    /// passed as the delay.
    /// </summary>
    public IntPropertyWithDoubleTarget TriggerRandomEvent
    {
        private get { return IntPropertyWithDoubleTarget.EmptyInstance; }
        set
        {
            string eventId;
            // Random.Range with integers excludes the upper bound, so roll is 0 or 1.
            int roll = UnityEngine.Random.Range(0, 2);

            if (roll == 0)
                eventId = value.TargetId;
            else
                eventId = value.SecondaryId;

            // An empty chosen id means no event, so one of the two ids may be left blank to make
            // the event fire half the time.
            if (!string.IsNullOrEmpty(eventId))
                this.TriggerWorldEvent(eventId, Owner.Country.id, value.Value);
        }
    }

    public PropertyWithTarget AddRandomProvinceFromNeighborhood
    {
        private get { return PropertyWithTarget.EmptyInstance; }
        set
        {
            if (!value.IsEnding)
            {
                this.AddRandomProvinceFromNeighborhoodToOurCore();
            }
        }
    }

    /// <summary>
    /// TargetId is the event id and Value the integer passed along; unlike TriggerEvent this goes
    /// through the conditions-checking trigger.
    /// </summary>
    public IntPropertyWithTarget ForceEventCheck
    {
        private get { return IntPropertyWithTarget.EmptyInstance; }
        set
        {
            if (!value.IsEnding)
            {
                GlobalManager.Instance.events.TriggerEventWithConditions(value.TargetId, value.Value);
            }
        }
    }

    /// <summary>
    /// SecondaryId is the event and TargetId the country; when SecondaryId is empty,
    /// TriggerWorldEvent uses TargetId as the event id with no country.
    /// </summary>
    public IntPropertyWithDoubleTarget TriggerEvent
    {
        private get { return IntPropertyWithDoubleTarget.EmptyInstance; }
        set
        {
            if (!value.IsEnding)
            {
                this.TriggerWorldEvent(value.SecondaryId, value.TargetId, value.Value);
            }
        }
    }

    /// <summary>
    /// Reports the id of Owner's country; assignments are ignored.
    /// </summary>
    public string CountryId
    {
        get { return Owner.Country.id; }
        private set { }
    }

    /// <summary>
    /// The flag lookup uses the trimmed text but ChangedFlagId stores the value as given; an
    /// unknown flag leaves the country unchanged.
    /// </summary>
    public string SetCountryFlag
    {
        private get { return null; }
        set
        {
            Sprite flagSprite = GlobalManager.Instance.Scenario.GetFlagToChange(value.Trim());
            if (flagSprite != null)
            {
                Owner.Country.flagSprite = flagSprite;
                Owner.ChangedFlagId = value;
            }
        }
    }

    /// <summary>
    /// Expects three colon-separated numbers, e.g. "0.2:0.5:1" gives Color(0.2, 0.5, 1, 1) with
    /// alpha fixed at 1; fewer than three parts are ignored.
    /// </summary>
    public string SetCountryColor
    {
        private get { return null; }
        set
        {
            // Splits into at most three parts, so any further colons stay inside the third part
            // and reach float.Parse.
            var str = value.Split(new char[] { ':' }, 3);
            if (str.Length >= 3)
            {
                // Invariant culture makes "." the decimal separator whatever the machine locale;
                // float.Parse throws on text that is not a number.
                var inv = System.Globalization.CultureInfo.InvariantCulture;
                var col = new Color(float.Parse(str[0], inv), float.Parse(str[1], inv), float.Parse(str[2], inv), 1);
                Owner.Country.colorOnMap = col;
            }
        }
    }

    /// <summary>
    /// Renames Owner's country by switching its id and localisation key; nothing changes unless
    /// CountryIdHasChanged reports true for the new value.
    /// </summary>
    public string SetCountryName
    {
        private get { return string.Empty; }
        set
        {
            Country country = Owner.Country;
            var countriesProvider = GlobalManager.Instance.Countries;
            if (countriesProvider.CountryIdHasChanged(country.id, value))
            {
                country.localzationKey = value;
                // The localisation is reloaded after the key is set and before the id changes,
                // then the block name is regenerated, since it may depend on its members' names.
                country.LoadLocalization();
                country.SetCountryId(value);
                if (Owner.MemberOfBlock != null)
                {
                    Owner.MemberOfBlock.GenerateName();
                }
            }
        }
    }

    /// <summary>
    /// Assigning a fraction adds that share of each unit type to Owner's riot army; see
    /// SupportRiot.
    /// </summary>
    public float SpySupportRiot
    {
        private get { return 0; }
        set { this.SupportRiot(value); }
    }

    /// <summary>
    /// Number of players in Owner's block, or 0 when Owner has no block.
    /// </summary>
    public int BlockMembersAmount
    {
        get
        {
            Block block = Owner.MemberOfBlock;
            if (block != null)
            {
                return block.PlayersInBlock.Count;
            }
            else
            {
                return 0;
            }
        }
        
        private set { }
    }

    /// <summary>
    /// Moves every province of Owner to the culture with the trimmed id, adding it to the country
    /// first if needed.
    /// </summary>
    public string ChangeAllProvincesCulture
    {
        private get { return string.Empty; }
        set { this.ChangePlayerProvincesCulture(value.Trim()); }
    }

    /// <summary>
    /// Asks the resolutions manager whether Owner is a member; the setter is empty.
    /// </summary>
    public bool IsUnitedNationsMember
    {
        get
        {
            return GlobalManager.Instance.resolutionsManager.IsMember(Owner);
        }
        private set
        {
        }
    }

    /// <summary>
    /// The development level's enum value cast to int, so comparisons depend on the enum's declared
    /// order.
    /// </summary>
    public int EDlevel
    {
        get { return (int)(Owner.Economy.EconomicDevelopment.EDLevel.type); }
        private set { }
    }

    public bool InWar
    {
        get { return Owner.InWar; }
        private set{}
    }

    /// <summary>
    /// True when any running war has a theatre that has moved past the JustCreated state; wars
    /// without a theatre do not count.
    /// </summary>
    public bool InWarAndTheatreRunning
    {
        get
        {
            List<War> list = Owner.RunningWars;
            for (int i = 0; i < list.Count; i++)
            {
                TheatreOfWar thWar = list[i].Theatre;
                if (thWar != null && thWar.TheatreState != TheatreOfWar.State.JustCreated)
                {
                    return true;
                }
            }

            return false;
        }
        private set { }
    }

	/// <summary>
	/// Activates the funding with the trimmed id without showing its window.
	/// </summary>
	public string StartFunding
	{
		private get { return string.Empty; }
		set
		{
			GlobalManager.Instance.FundingManager.ActivateFunding(value.Trim(), false);
		}
	}

	/// <summary>
	/// Same as StartFunding but asks the funding manager to show its window.
	/// </summary>
	public string StartFundingAndShowWindow
	{
		private get { return string.Empty; }
		set
		{
			GlobalManager.Instance.FundingManager.ActivateFunding(value.Trim(), true);
		}
	}

	/// <summary>
	/// Reports Owner.HaveCoreProvinceInOtherCountry; assignments are ignored.
	/// </summary>
	public bool CoreProvinceInOtherCountry
	{
        get { return Owner.HaveCoreProvinceInOtherCountry; }
        private set {}
	}

    /// <summary>
    /// Any assignment gives Owner's country a random flag; null is passed as the only argument.
    /// </summary>
    public bool SetRandomFlag
    {
        private get { return false; }
        set
        {
            this.Owner.Country.SetRandomFlag(null);
        }
    }

    /// <summary>
    /// True while Owner has a riot player attached.
    /// </summary>
    public bool HaveRiot
    {
        get { return Owner.RiotPlayer != null; }
        private set { }
    }

    public bool IsBlockMember
    {
        get { return Owner.MemberOfBlock != null; }
    }

    /// <summary>
    /// True when Owner won a war whose theatre has already finished or ended; a null Owner gives
    /// false.
    /// </summary>
    public bool IsWaitingForPeace
    {
        get
        {
            if (Owner == null)
            {
                return false;
            }
            else
            {
                return CheckIfIsWaitingForPeace();
            }
        }
        private set { }
    }

    /// <summary>
    /// True only when Owner belongs to a block and is its leader.
    /// </summary>
    public bool IsBlockLeader
    {
        get { Block block = Owner.MemberOfBlock; return block != null && block.Leader == Owner; }
    }

    /// <summary>
    /// World growth value from the global economy; assignments are ignored.
    /// </summary>
    public float GlobalEconomyCondition
    {
        get { return GlobalManager.Instance.economy.WorldGrow; }
        private set { }
    }

    /// <summary>
    /// Passes TargetId and Value to Owner's spy operation modifier.
    /// </summary>
    public IntPropertyWithTarget ChanceToSpyOperationFail
    {
        private get { return IntPropertyWithTarget.EmptyInstance; }
        set
        {
            Owner.ChangeSpyOperationModifier(value.TargetId,value.Value);
        }
    }

    /// <summary>
    /// Scales the province's GDP by Value; an ending value divides by the negated Value, e.g. GDP
    /// 200 with ending Value -2 gives 200 / 2 = 100.
    /// </summary>
    public FloatPropertyWithTarget MultiplyProvinceGDP
    {
        private get { return FloatPropertyWithTarget.EmptyInstance; }
        set
        {
            var prov = GetProvinceById(value.TargetId);
            if (prov != null)
            {
                float gdp;

                if (!value.IsEnding)
                    gdp = prov.GDP * value.Value;
                else
                    gdp = prov.GDP / (-value.Value);

                prov.GDP = gdp;
            }
        }
    }

    /// <summary>
    /// TargetId and Value are passed, in that order, as the first and second arguments of
    /// HandleStartTerrorism.
    /// </summary>
    public StringPropertyWithTarget StartTerrorism
    {
        private get { return StringPropertyWithTarget.EmptyInstance; }
        set
        {
            var managerId = value.TargetId;
            var provId = value.Value;

            this.HandleStartTerrorism(managerId, provId);
        }
    }

    /// <summary>
    /// Same as StartTerrorism but asks the manager to ignore transport requirements.
    /// </summary>
    public StringPropertyWithTarget StartTerrorismIgnoreTransport
    {
        private get { return StringPropertyWithTarget.EmptyInstance; }
        set
        {
            var managerId = value.TargetId;
            var provId = value.Value;

            this.HandleStartTerrorism(managerId, provId, true);
        }
    }
    
    /// <summary>
    /// Shows the info notification with the trimmed id.
    /// </summary>
    public string TriggerInfoNotification
    {
        private get { return string.Empty; }
        set
        {
            GlobalManager.Instance.notificationCenter.TriggerInfoNotification(value.Trim());
        }
    }

    /// <summary>
    /// Removes the info notification with the trimmed id.
    /// </summary>
    public string CloseTriggeredInfoNotification
    {
        private get { return string.Empty; }
        set
        {
            GlobalManager.Instance.notificationCenter.RemoveInfoNotification(value.Trim());
        }
    }

    /// <summary>
    /// Find returns the first space province or null, so this is true when Owner holds at least
    /// one; a null Owner gives false.
    /// </summary>
    public bool IsSpaceProvinceInCountry
    {
        get
        {
            if (Owner != null)
            {
               var list = Owner.Provinces.Find(tmpProvince => tmpProvince.Prov.isSpaceProvince);
                return list != null;
            }

            return false;
        }
        private set { }
    }

    /// <summary>
    /// Counts Owner's space provinces; 0 when Owner is null.
    /// </summary>
    public int NumberOfSpaceProvinces
    {
        get
        {
            int spaceProvinceAmount = 0;
            if (Owner != null)
            {
                List<PlayerProvince> list = Owner.Provinces;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Prov.isSpaceProvince)
                    {
                        spaceProvinceAmount++;
                    }
                }
            }

            return spaceProvinceAmount;
        }
        private set { }
    }

    /// <summary>
    /// True when the additional task manager exists and has at least one active task.
    /// </summary>
    public bool IsAnyCountryTaskActive
    {
        get
        {
            var tasks = GlobalManager.Instance.tasks.AdditionalTasksManager;
            if (tasks != null)
            {
                return tasks.ActiveTasks.Count > 0;
            }

            return false;
        }
        private set { }
    }

    /// <summary>
    /// Forces the task with the given id to complete; nothing happens without a task manager.
    /// </summary>
    public string SetCountryTaskComplete
    {
        private get { return string.Empty; }
        set
        {
            var countryTasks = GlobalManager.Instance.tasks.AdditionalTasksManager;
            if (countryTasks != null)
            {
                countryTasks.ForceTaskComplete(value);
            }
        }
    }

    public bool IsLiberatedByOther
    {
        // -1 is the "no liberator id" value, so either a set id or a liberator object counts as
        // liberated.
        get { return Owner != null && (Owner.PlayerLiberatorId != -1 || Owner.PlayerLiberator != null);}
        private set { }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Base data is written first, then the modifier under the key the serialization constructor
    /// reads.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(PROJECT_MONEY_COST_MOD, ProjectMoneyCostMod);
    }

    /// <summary>
    /// Copies the modifier from the definition's own settings after the base values load.
    /// </summary>
    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);
        PlayerCustomSettings cSettings = playerSource.CustomSettings;
        this.ProjectMoneyCostMod = cSettings.ProjectMoneyCostMod;
    }

    /// <summary>
    /// Validates a condition string of four dash-separated parts: operator, day, month, year; the
    /// operator must be one of the DateCompare tokens.
    /// </summary>
    public static bool CheckIfDateFormatCorrect(string dateCompareString)
    {
        bool correctDateFormat = false;

        // Splitting on "-" means the text cannot contain negative numbers or extra dashes, which
        // would change the part count and fail the check.
        string[] dateStringArray = dateCompareString.Split('-');
        if (dateStringArray.Length == 4)
        {
            Timer timer = GlobalManager.Instance.timer;
            string tmpDateCompareString = dateStringArray[0];

            int day = -1, month = -1, year = -1;
            // Only checks that the parts are integers; values such as month 13 still pass here but
            // would make CurrentDate's DateTime constructor throw.
            if (!int.TryParse(dateStringArray[1], out day) || !int.TryParse(dateStringArray[2], out month) || !int.TryParse(dateStringArray[3], out year))
            {
                return false;
            }

            correctDateFormat = (tmpDateCompareString.Equals(DateCompare.greater)
                                 || tmpDateCompareString.Equals(DateCompare.greaterEqual)
                                 || tmpDateCompareString.Equals(DateCompare.less)
                                 || tmpDateCompareString.Equals(DateCompare.lessEqual)
                                 || tmpDateCompareString.Equals(DateCompare.equal)
                                 || tmpDateCompareString.Equals(DateCompare.notEqual));
        }


        return correctDateFormat;
    }

    //ChangeCulture
    private void ChangePlayerProvincesCulture(string cultureId)
    {
        // An unknown culture id logs a warning and leaves everything unchanged.
        Country country = Owner.Country;
        Culture newCulture = GlobalManager.Instance.WorldData.GetCulture(cultureId);

        if (newCulture == null)
        {
            Debug.LogWarningFormat("Culture with id {0} not found", cultureId);
            return;
        }

        // The culture is registered in both the id list and CurrentCultures, then unhappiness and
        // relations are recalculated, before any province switches to it.
        if (!country.CultureInCountry(newCulture))
        {
            country.cultures.Add(new Country.NameIndex(cultureId));
            country.CurrentCultures.Add(newCulture);
            Owner.CalculateStaticUnhappy();
            GlobalManager.Instance.relations.UpdateRelationsAfterChangeCulture(Owner);
        }

        // Every owned province switches, including the capital.
        foreach (PlayerProvince province in Owner.Provinces)
        {
            province.ChangeCulture(newCulture);
        }
    }

    /// <summary>
    /// Adds a culture to Owner's country only when it exists and is not already present, so
    /// repeated calls add nothing twice.
    /// </summary>
    private void AddCultureToCountry(string cultureId)
    {
        Country country = Owner.Country;
        Culture newCulture = GlobalManager.Instance.WorldData.GetCulture(cultureId);

        if (newCulture != null && !Owner.Country.CultureInCountry(cultureId))
        {
            country.cultures.Add(new Country.NameIndex(cultureId));
            country.CurrentCultures.Add(newCulture);
            Owner.CalculateStaticUnhappy();
            // Separatism is optional and notified only when present; relations are updated
            // afterwards in either case.
            if (GlobalManager.Instance.Separatism != null)
            {
                GlobalManager.Instance.Separatism.OnCountryCultureChanged();
            }
            GlobalManager.Instance.relations.UpdateRelationsAfterChangeCulture(Owner);
        }
    }

    //AddProvinceToCore
    private void AddProvinceToCountryCore(string provinceId)
    {
        // Adds a province to Owner's core only when it exists and is not already a core province.
        Country newCountry = Owner.Country;
        WorldDataProvider worldData = GlobalManager.Instance.WorldData;
        Province prov = worldData.GetProvince(provinceId);
        if (prov != null && !newCountry.ProvinceInCountryCore(provinceId))
        {
            PlayerProvince province = prov.ProvinceContainer;
            // With a container the country's AddCoreProvince receives the province and its current
            // owner; otherwise only the id is recorded in coreProvinces.
            if (province != null)
            {
                newCountry.AddCoreProvince(province, province.Owner);
            }
            else
            {
                newCountry.coreProvinces.Add(new Country.NameIndex(provinceId));
            }
            // Relations refresh only when a core was actually added.
            GlobalManager.Instance.relations.UpdateRelationsAfterChangeCoreProvince(Owner);
        }
    }

    /// <summary>
    /// Removes a province from Owner's core only when it exists and is currently a core province.
    /// </summary>
    private void RemoveProvinceFromCountryCore(string provinceId)
    {
        Country oldCountry = Owner.Country;
        WorldDataProvider worldData = GlobalManager.Instance.WorldData;
        Province prov = worldData.GetProvince(provinceId);
        if (prov != null && oldCountry.ProvinceInCountryCore(provinceId))
        {
            PlayerProvince province = prov.ProvinceContainer;
            if (province != null)
            {
                oldCountry.RemoveCoreFromProvince(province, province.Owner);
            }
            // Runs once the core check passes, even when there was no container and nothing was
            // removed above.
            GlobalManager.Instance.relations.UpdateRelationsAfterChangeCoreProvince(Owner);
        }
    }

    /// <summary>
    /// The default delay of -1 is passed unchanged to the event manager.
    /// </summary>
    private void TriggerWorldEvent(string eventId, string countryId, int eventDelay = -1)
    {
        // An empty event id shifts the arguments: the country id becomes the event id and no
        // country is passed, e.g. ("", "X", 5) fires event "X" with no country and delay 5.
        if (eventId == string.Empty)
        {
            eventId = countryId;
            countryId = null;
        }

        GlobalManager.Instance.events.TriggerEvent(eventId, countryId, eventDelay, false);
    }

    //ChangeProvinceCultureTo
    private void ChangeSelectedProvinceCultureToAcceptable(string provinceID)
    {
        // Looks the province up by its name; an unknown name does nothing.
        CountriesProvider provider = GlobalManager.Instance.Countries;
        PlayerProvince playerProv = provider.GetPlayerProvinceFromName(provinceID);
        if (playerProv != null)
        {
            if (!Owner.CheckIfCultureIsAcceptable(playerProv))
            {
                // No change happens if Owner has no acceptable culture to offer.
                Culture cultureToChange = Owner.GetRandomAcceptableCulture();
                if (cultureToChange != null)
                {
                    playerProv.ChangeCulture(cultureToChange);
                }
            }
        }
    }

    /// <summary>
    /// Both the province and the culture must exist; otherwise nothing changes.
    /// </summary>
    private void ChangeSelectedProvinceCultureToForeign(string provinceID, string cultureId)
    {
        CountriesProvider provider = GlobalManager.Instance.Countries;
        PlayerProvince playerProv = provider.GetPlayerProvinceFromName(provinceID);
        Culture cultureToChange = GlobalManager.Instance.WorldData.GetCulture(cultureId);
        if (playerProv != null && cultureToChange != null)
        {
            playerProv.ChangeCulture(cultureToChange);
        }
    }

    /// <summary>
    /// Collects Owner's provinces adjacent to each other player, drops those already in Owner's
    /// core, and adds one random survivor to the core.
    /// </summary>
    private void AddRandomProvinceFromNeighborhoodToOurCore()
    {
        CountriesProvider provider = GlobalManager.Instance.Countries;
        Country owner = Owner.Country;


        List<PlayerProvince> provincesList = new List<PlayerProvince>();
        // Owner is skipped so only borders with other players contribute.
        foreach (GlobalPlayer testPlayer in provider.Gplayers)
        {
            if (testPlayer != Owner)
            {
                provincesList.AddRange(Owner.GetProvincesAdjacentTo(testPlayer));
            }
        }

        List<PlayerProvince> testProvider = new List<PlayerProvince>();
        foreach (PlayerProvince prov in provincesList)
        {
            string provinceId = prov.Prov.id;
            // Filtering by core membership keeps the pick from wasting itself on a province the
            // helper would ignore anyway.
            if (!owner.ProvinceInCountryCore(provinceId))
            {
                testProvider.Add(prov);
            }
        }

        int adyacentProvinceCount = testProvider.Count;
        if (adyacentProvinceCount > 0)
        {
            // Random.Range with integers excludes the upper bound, so the index stays inside the
            // list; an empty list adds nothing.
            PlayerProvince playerProv = testProvider[UnityEngine.Random.Range(0, adyacentProvinceCount)];

            AddProvinceToCountryCore(playerProv.Prov.id);
        }
    }

    //Conditions
    [ConditionDescription(false, true, false, false)]
    public bool IsMissingProvinceBuilding(string buildingId, float doNotUseFloat, bool doNotUseBool)
    {
        // True as soon as one owned province has the building neither active nor under
        // construction; with no provinces the result is false. The float and bool arguments are
        // not used.
        List<PlayerProvince> prov = Owner.Provinces;
        for (int i = 0; i < prov.Count; i++)
        {
            PlayerProvince pProv = prov[i];
            if ((!pProv.IsBuildingActive(buildingId)) && !pProv.IsBuildingInProcess(buildingId))
            {
                return true;
            }
        }

        return false;
    }

    [ConditionDescription(false, true, false, true)]
    public bool IsPlayerInGame(string countryId, float doNotUse, bool isInGame)
    {
        // A country counts as in the game when a player is found for its id; the result is true
        // when that matches the flag.
        GlobalPlayer player = GlobalManager.Instance.Countries.GetPlayerFromCountryId(countryId);
        bool playerIsInGame = player != null;
        return playerIsInGame == isInGame;
    }

    //CheckIfHaveActiveProject
    [ConditionDescription(false, true, false, true)]
    public bool HaveActiveProject(string projectId, float floatValue, bool projectIsActive)
    {
        // Compares the project's active state with the expected flag, so passing false checks that
        // it is not active.
        bool returnType = Owner.Programs.IsProjectActive(projectId);
        return returnType == projectIsActive;
    }

    [ConditionDescription(false, true, false, true)]
    public bool WasEventTriggered(string eventId, float floatValue, bool wasTriggered)
    {
        // Compares whether the event has fired before with the expected flag.
        bool returnType = GlobalManager.Instance.events.WasEventAlreadyTriggered(eventId);
        return returnType == wasTriggered;
    }

    //CheckIfHaveCoreProvince
    [ConditionDescription(false, true, false, true)]
    public bool HaveCoreToProvince(string provinceId, float floatValue, bool haveCore)
    {
        bool result = false;

        // An unknown province leaves result false, which becomes true when haveCore is false.
        Province prov = GlobalManager.Instance.WorldData.GetProvince(provinceId);
        if(prov != null)
        {
            result = Owner.Country.ProvinceInCountryCore(provinceId);
        }

        // Inverts the result when the condition asks for no core.
        if (!haveCore)
        {
            result = !result;
        }

        return result;
    }

    //CheckIfTaskWasComplete
    [ConditionDescription(false, true, false, true)]
    public bool WasTaskCompleted(string taskUniqueId, float doNotUse, bool wasCompleted)
    {
        // Compares the task's completion state with the expected flag.
        bool result = GlobalManager.Instance.tasks.WasTaskCompleted(taskUniqueId);
        return result == wasCompleted;
    }

    [ConditionDescription(false, true, false, false)]
    public bool IsCountryTaskActive(string taskUniqueId, float doNotUse, bool wasCompleted)
    {
        // Without a task manager nothing can be active, so the result is false.
        CountryTaskManager tm = GlobalManager.Instance.tasks.AdditionalTasksManager;
        if (tm == null)
        {
            return false;
        }

        // Matches on the task's uniqueId; the bool argument is not consulted.
        Task task = tm.ActiveTasks.Find(obj => obj.uniqueId == taskUniqueId);
        return task != null;
    }

    [ConditionDescription(false, true, false, false)]
    public bool IsMissingAnyProvince(string provincesList, float doNotUse, bool isOwner)
    {
        // Empty entries are dropped, so "a;;b;" checks only a and b, and an empty list gives
        // false.
        string[] provinceCheckList = provincesList.Split(listSeparator, StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < provinceCheckList.Length; i++)
        {
            string provinceId = provinceCheckList[i];
            // Returns true at the first listed province Owner does not own.
            var prov = Owner.Provinces.Find(tmpProvince => tmpProvince.Prov.id == provinceId);
            if (prov == null)
            {
                return true;
            }
        }

        return false;
    }

    [ConditionDescription(false, true, false, false)]
    public bool IsListMissingHumanPlayer(string countriesIdList, float doNotUse, bool doNotUseBool)
    {
        // Split keeps empty entries, which simply find no country.
        string[] countriesIdListArray = countriesIdList.Split(';');
        CountriesProvider playersProvider = GlobalManager.Instance.Countries;
        for (int i = 0; i < countriesIdListArray.Length; i++)
        {
            string countryId = countriesIdListArray[i];
            Country country = playersProvider.GetCountry(countryId);
            // Returns false as soon as any listed country is owned by the human player.
            if (country != null && country.Owner.IsHumanPlayer)
            {
                return false;
            }
        }

        // Also true for a list where no id resolves to a country.
        return true;
    }

    [ConditionDescription(false, true, false, true)]
    public bool CheckTerrorismPreparation(string terrorismManagerId, float doNotUse, bool isRunning)
    {
        // A missing manager counts as not running, so the check passes exactly when isRunning is
        // false.
        var terrorismManger = GlobalManager.Instance.GetTerrorismManger(terrorismManagerId);
        if (terrorismManger == null)
        {
            return !isRunning;
        }

        // Comparison binds before equality, so this reads (Count > 0) == isRunning.
        return terrorismManger.RunningTerrorismPreparation.Count > 0 == isRunning;
    }

    [ConditionDescription(false, true, false, true)]
    public bool IsProvinceOwner(string provinceId, float doNotUse, bool isOwner)
    {
        // Scans every province, skipping null entries and entries without province data.
        PlayerProvince prov = null;
        for (int i = 0; i < Owner.Provinces.Count; i++)
        {
            PlayerProvince tmpProv = Owner.Provinces[i];
            if (tmpProv != null && tmpProv.Prov != null)
            {
                if (tmpProv.Prov.id == provinceId)
                {
                    prov = tmpProv;
                }
            }
        }

        // Ownership is compared with the flag, so isOwner false checks that Owner does not hold
        // the province.
        bool playerIsOwner = prov != null;
        return playerIsOwner == isOwner;
    }

    [ConditionDescription(false, true, false, false)]
    public bool CurrentDate(string dateString, float doNotUse, bool dateIsEqual)
    {
        // Stays false when the string does not have four parts or the operator is unknown; the
        // bool argument is not used.
        bool dateComparisionResult = false;

        string[] dateStringArray = dateString.Split('-');
        if (dateStringArray.Length == 4)
        {
            Timer timer = GlobalManager.Instance.timer;
            string tmpDateCompareString = dateStringArray[0];
            // int.Parse throws on non-numeric parts; CheckIfDateFormatCorrect can be used
            // beforehand to reject such strings.
            int day = int.Parse(dateStringArray[1]);
            int month = int.Parse(dateStringArray[2]);
            int year = int.Parse(dateStringArray[3]);
            // The DateTime constructor throws for impossible values such as day 31 in a 30-day
            // month.
            DateTime dateToCompare = new DateTime(year, month, day);
            DateTime currentDate = new DateTime(timer.GetCurentYear(), timer.GetCurentMonth(), timer.GetCurentDay());

            // Operators describe the current game date relative to the given one, so ">" is true
            // when the game date is later.
            if (tmpDateCompareString.Equals(DateCompare.greater))
            {
                dateComparisionResult = (currentDate > dateToCompare);
            }
            else if (tmpDateCompareString.Equals(DateCompare.greaterEqual))
            {
                dateComparisionResult = (currentDate >= dateToCompare);
            }
            else if (tmpDateCompareString.Equals(DateCompare.less))
            {
                dateComparisionResult = (currentDate < dateToCompare);
            }
            else if (tmpDateCompareString.Equals(DateCompare.lessEqual))
            {
                dateComparisionResult = (currentDate <= dateToCompare);
            }
            else if (tmpDateCompareString.Equals(DateCompare.equal))
            {
                dateComparisionResult = (currentDate == dateToCompare);
            }
            else if (tmpDateCompareString.Equals(DateCompare.notEqual))
            {
                dateComparisionResult = (currentDate != dateToCompare);
            }
        }

        return dateComparisionResult;
    }

    private void SupportRiot(float bonusUnitsPercentage)
    {
        // Nothing happens unless Owner has a riot player that is flagged as one and has at least
        // one running war.
        GlobalPlayer riotPlayer = Owner.RiotPlayer;
        if (riotPlayer != null)
        {
            if (riotPlayer.IsRiotPlayer &&
                riotPlayer.RunningWars.Count > 0)
            {
                // Only the first running war is boosted.
                War war = riotPlayer.RunningWars[0];
                TheatreOfWar theatre = war.Theatre;
                if (theatre != null)
                {
                    TheatreParticipator participator = theatre.GetParticipator(riotPlayer);
                    if (participator != null)
                    {
                        // Marks the riot side as controlled by the human before its units are
                        // increased.
                        participator.IsRiotControlledByHuman = true;
                        TheatreArmy theatreArmy = participator.CurrentArmy;
                        Army gPlayerArmy = riotPlayer.Army;
                        foreach (MilitaryUnit unit in riotPlayer.Army.Units.Keys)
                        {
                            int unitNumber = gPlayerArmy.GetUnitNumber(unit);
                            // Bonus per unit type is the count times the fraction, rounded to the
                            // nearest integer; e.g. 12 units at 0.5 gives 6 extra.
                            int bonusUnits = Mathf.RoundToInt(unitNumber * bonusUnitsPercentage);
                            gPlayerArmy.AddUnit(unit, bonusUnits);
                            // The same bonus goes to both the player's army and the theatre's
                            // current army so the two stay in step.
                            theatreArmy.AddUnits(unit, bonusUnits, true);
                        }
                    }
                }
            }
        }
    }

    private void HandleStartTerrorism(string provinceId, string managerId, bool ignoreTransportRequirements = false)
    {
        // The second argument names the terrorism manager; an unknown manager ends the call.
        var terrorismManger = GlobalManager.Instance.GetTerrorismManger(managerId);
        if (terrorismManger == null)
        {
            return;
        }

        // The first argument is tried as a province id; if none matches it is treated as a country
        // id and a random province of that country is chosen.
        PlayerProvince prov = GlobalManager.Instance.Countries.GetPlayerProvinceById(provinceId);
        if (prov == null)
        {
            GlobalPlayer playerWithCoreId = GlobalManager.Instance.Countries.GetPlayerFromCountryId(provinceId);
            if (playerWithCoreId != null && playerWithCoreId.Provinces.Count > 0)
            {
                var provs = playerWithCoreId.Provinces;
                int rndProv = UnityEngine.Random.Range(0, provs.Count);
                prov = playerWithCoreId.Provinces[rndProv];
            }
        }

        // Starts the preparation only when a province was resolved, passing the transport flag
        // through.
        if (prov != null)
        {
            terrorismManger.PreparationStartAction(prov, ignoreTransportRequirements);
        }
    }

    private bool CheckIfIsWaitingForPeace()
    {
        // Checks every running war; null wars and wars without a theatre are skipped.
        var wars = Owner.RunningWars;
        for (int i = 0; i < wars.Count; i++)
        {
            var war = wars[i];
            if (war != null && war.Theatre != null)
            {
                var theatre = war.Theatre;
                // Only theatres that are finished or ended count, and only when Owner takes part
                // in them.
                if (theatre.TheatreState == TheatreOfWar.State.WasFinished || theatre.TheatreState == TheatreOfWar.State.WasEnded)
                {
                    TheatreParticipator participatorTest = theatre.GetParticipator(Owner);
                    if (participatorTest != null)
                    {
                        // The side is decided by comparing the participant with the left-side
                        // player; the matching win flag then says whether Owner won.
                        var leftParticipant = (theatre.LeftSidePlayer == participatorTest) ? true : false;
                        var isPlayerWinner = (leftParticipant && theatre.WinByLeftPlayer) || (!leftParticipant && theatre.WinByRightPlayer);
                        if (isPlayerWinner)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Resolves a province by name through the countries provider; returns null when none matches.
    /// </summary>
    private PlayerProvince GetProvinceById(string provinceId)
    {
        return GlobalManager.Instance.Countries.GetPlayerProvinceFromName(provinceId);
    }

    #endregion
}
