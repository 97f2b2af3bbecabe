/*
 * Models an alliance of countries: its leader, member players and country ids, plus cost,
 * resource, army and unit totals summed over the members. Membership changes go through
 * JoinLeader, JoinMember and LeaveMember. These set each player's MemberOfBlock, keep the leader
 * at index 0, and then update relations, resources, integrator bonuses and HDI through
 * GlobalManager.Instance. Custom serialization stores only the starting block id, the leader id
 * and the member ids. After deserialization, ReloadPlayersReference must run to turn those ids
 * back into players, rebuild both lists, recalculate relations and restore the name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#region DataClasses
/// <summary>
/// This class describe block between countries    
/// </summary>
[Serializable]
public class Block : ISerializable
{
	/// <summary>
	/// Keys for the SerializationInfo entries. BLOCK_MEMBER is formatted with the member's index,
	/// so a three-member block writes BLOCK_MEMBER_0, BLOCK_MEMBER_1 and BLOCK_MEMBER_2.
	/// </summary>
	private const string BLOCK_ID = "BLOCK_ID";
	private const string LEADER_ID = "LEADER_ID";
	private const string MEMBERS_COUNT = "MEMBERS_COUNT";
	private const string BLOCK_MEMBER = "BLOCK_MEMBER_{0}";
	
	[NonSerialized]
    string blockName;
    
	[NonSerialized]
    float minimumNeededRelation;
    
	[NonSerialized]
    string leaderCountryId;

	/// <summary>
	/// Id of the scenario starting block this block came from, or null otherwise. In
	/// ReloadPlayersReference it decides whether the name comes from the scenario or from
	/// GenerateName.
	/// </summary>
	string startingBlockId = null;
	/// <summary>
	/// The leader's player id, filled in by the deserializing constructor and resolved to a player
	/// only in ReloadPlayersReference. It is -1 on blocks built by the other constructors.
	/// </summary>
	int leaderOfBlockId = -1;

	[NonSerialized]
    GlobalPlayer leader;

	/// <summary>
	/// Country ids kept index-aligned with playersInBlock, because SetLeaderOnFirstPlace swaps
	/// entries at the same positions in both lists.
	/// </summary>
	[NonSerialized]
    List<string> countriesInBlock = new List<string>();
    
	[NonSerialized]
	List<GlobalPlayer> playersInBlock = new List<GlobalPlayer>();
	/// <summary>
	/// Member ids read during deserialization, which wait here until ReloadPlayersReference
	/// resolves them into playersInBlock.
	/// </summary>
	List<int> playersInBlockIds = new List<int>();

    /// <summary>
    /// GlobalManager.Instance is checked for null here; if it is null, the minimum relation keeps
    /// its default of 0.
    /// </summary>
    public Block()
    {
        this.blockName = string.Empty;
        leader = null;
        startingBlockId = null;
        if (GlobalManager.Instance != null)
        {
            this.MinimumNeededRelation = GlobalManager.Instance.blocks.jointToNeededRelation;
        }
    }
    /// <summary>
    /// Copies the name, leader country id and member country ids from scenario data. No players are
    /// added, so playersInBlock stays empty until JoinLeader or JoinMember runs.
    /// </summary>
    public Block(StartingBlock source)
    {
        this.blockName = source.BlockNameText;
        LeaderCountryId = source.leaderCountryId;
        startingBlockId = source.id;
        MinimumNeededRelation = GlobalManager.Instance.blocks.jointToNeededRelation;
        for (int i = 0; i < source.countriesInBlock.Count; i++)
        {
            countriesInBlock.Add(source.countriesInBlock[i].countryId);
        }
    }
	
	/// <summary>
	/// Restores ids only; leader and players stay unset, so the block needs ReloadPlayersReference
	/// before any member-based method is used.
	/// </summary>
	public Block(SerializationInfo info, StreamingContext context)
	{
		string startingId = info.GetString(BLOCK_ID);		
		// GetObjectData writes an empty string when there is no starting id, so that value is
		// turned back into null here.
		if (startingId != string.Empty)
		{
			startingBlockId = startingId;
		}
		else
		{
			startingBlockId = null;
		}

		this.leaderOfBlockId = info.GetInt32(LEADER_ID);
		int maxIndex = info.GetInt32(MEMBERS_COUNT);

		MinimumNeededRelation = GlobalManager.Instance.blocks.jointToNeededRelation;
		
		for (int i = 0; i < maxIndex; i++)
		{
			// Reads BLOCK_MEMBER_0 up to BLOCK_MEMBER_{count-1}. Because GetObjectData writes
			// every entry of PlayersInBlock, this list also contains the leader's own id.
			int playerId = info.GetInt32(string.Format(BLOCK_MEMBER, i.ToString()));
			playersInBlockIds.Add(playerId);
		}
	}

    #region Properties

    public string BlockName
    {
        get
        {
            return blockName;
        }
        set
        {
            this.blockName = value;
        }
    }

    public float MinimumNeededRelation
    {
        get
        {
            return minimumNeededRelation;
        }
        set
        {
            minimumNeededRelation = value;
        }
    }

    public string LeaderCountryId
    {
        get
        {
            return leaderCountryId;
        }
        set
        {
            leaderCountryId = value;
        }
    }

    public GlobalPlayer Leader
    {
        get
        {
            return leader;
        }
        set
        {
            leader = value;
        }
    }

    public List<string> CountriesInBlock
    {
        get
        {
            return countriesInBlock;
        }
    }

    public List<GlobalPlayer> PlayersInBlock
    {
        get
        {
            return playersInBlock;
        }
    }
    #endregion

    #region Methods
    private NotificationCenter GameNotifications
    {
        get
        {
            return GlobalManager.Instance.notificationCenter;
        }
    }

    public void GenerateName()
    {
        BlockManager bm = GlobalManager.Instance.blocks;
        // Without a leader the name is left unchanged. With one, the name is the localized prefix
        // with carriage returns stripped, a space, and the leader's localized country name.
        if (this.leader != null)
        {
            string temp = LanguageManager.Instance.GetValue(bm.BlockOfKEY);
            string temp2 = LanguageManager.Instance.GetValue(this.leader.Country.localzationKey);
            this.BlockName = string.Format("{0} {1}", temp.Replace("\r", string.Empty), temp2);         
        }
    }

	/// <summary>
	/// This function reconstructs references to players and loads data from string values to structure
	/// Is used by the GlobalPlayer and block class after loading to connect block with countries agains
	/// </summary>
	public void ReloadPlayersReference()
	{		
		RelationManager relations = GlobalManager.Instance.relations;
		CountriesProvider prov = GlobalManager.Instance.Countries;

		GlobalPlayer playerLeader = prov.GetPlayerFromId(this.leaderOfBlockId);
		// If the leader id no longer resolves to a player, the method stops and the block keeps no
		// players or countries.
		if (playerLeader == null)
		{
			return;
		}
		
		// The leader joins first, so Leader is set and at index 0 before JoinMember runs, since
		// JoinMember reads Leader and playersInBlock[1].
		this.JoinLeader(playerLeader);
		playerLeader.MemberOfBlock = this;
		this.CountriesInBlock.Add(playerLeader.Country.id);
		
		for (int i = 0; i < this.playersInBlockIds.Count; i++)
		{
			int playerId = this.playersInBlockIds[i];
			GlobalPlayer currPlayer = prov.GetPlayerFromId(playerId);
						
			// The leader's id also appears among the saved member ids, so it is skipped here to
			// avoid adding it twice. Example: leader 5 with saved ids 5, 8, 12 ends with players
			// 5, 8, 12 in that order, and countries in matching order.
			if (currPlayer != null && currPlayer != playerLeader)
			{
				this.CountriesInBlock.Add(currPlayer.Country.id);
				// Passing true skips the join cooldown, hint, resource update and achievement
				// check that a live join would trigger.
				this.JoinMember(currPlayer, true);
				currPlayer.MemberOfBlock = this;
			}
		}
		
		GlobalManager.Instance.blocks.RecalculateRelationInWholeBlock(this, 0, false);
        GlobalManager.Instance.blocks.RecalculateRelationInWholeBlockSpy(this, 0, false);
		// Scenario blocks take their stored name, and blocks formed in play get a generated one
		// from the leader's country.
		if (this.startingBlockId == null)
		{
			GenerateName();
		}
		else
		{
			BlockName = GlobalManager.Instance.Scenario.GetStartingBlockName(this.startingBlockId);
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{		
		// A missing starting id is written as an empty string, which the deserializing constructor
		// maps back to null.
		if (this.startingBlockId != null)
		{
			info.AddValue(BLOCK_ID, startingBlockId);
		}
		else
		{
			info.AddValue(BLOCK_ID, string.Empty);
		}

		// The leader's id is written on its own and again among the members, since PlayersInBlock
		// includes the leader.
		info.AddValue(LEADER_ID, this.Leader.ID);
		int maxIndex = this.PlayersInBlock.Count;
		info.AddValue(MEMBERS_COUNT, maxIndex);

		for (int i = 0; i < maxIndex; i++)
		{
			int id = this.playersInBlock[i].ID;
			info.AddValue(string.Format(BLOCK_MEMBER, i.ToString()), id);
		}
	}

    public bool IsPlayerInBlock(GlobalPlayer gp)
    {
        return playersInBlock.Find(pl => pl == gp);
    }

    public bool IsPlayerLeader(GlobalPlayer gp)
    {
        // A leader alone in its block does not count as leader; at least one other member is
        // needed.
        return this.leader == gp && playersInBlock.Count > 1;
    }

    public void JoinLeader(GlobalPlayer member)
    {
        this.leader = member;        
        member.MemberOfBlock = this;
        playersInBlock.Add(member);
        // Keeps the leader at index 0 even when the list already held other players.
        SetLeaderOnFirstPlace();
    }

    public void JoinMember(GlobalPlayer member, bool isScenarioSetup = false)
    {        
        member.MemberOfBlock = this;
        playersInBlock.Add(member);
		SetLeaderOnFirstPlace();

		BlockManager bm = GlobalManager.Instance.blocks;
        // The join cooldown is anchored at the current time. A scenario join leaves it there,
        // while a live join adds cooldownAfterBlockJoiningNewCountry on top.
        Leader.DayWhenJoiningToBlockWillBeAvailable = GlobalManager.Instance.timer.GetCurentTime();

        if (!isScenarioSetup)
        {
            Leader.DayWhenJoiningToBlockWillBeAvailable += bm.cooldownAfterBlockJoiningNewCountry;
            BlockManagementHint(GameNotifications.HintsLocalizationKeys.AddCountryToBlock, member);

            this.Leader.Economy.NaturalResources.UpdateResources();

            //achievement
            AchievementsManager am = AchievementsManager.Instance;
            if(am != null && Leader != null && this.leader.IsHumanPlayer)
                am.CheckAchievementsList<AchievementCreateBlock>(am.CreateBlockAchievements);
        }

		// Index 1 is the first member after the leader, because SetLeaderOnFirstPlace keeps the
		// leader at index 0. The relation between these two supplies the dynamic relation and spy
		// values that are applied across the whole block.
		RelationMod relMod = GlobalManager.Instance.relations.GetRelationClass(this.leader.ID, this.playersInBlock[1].ID);		
		if (relMod != null)
		{
			bm.RecalculateRelationInWholeBlock(this, relMod.RelationBlockDynamic, true);
            bm.RecalculateRelationInWholeBlockSpy(this, relMod.BlockSpyOperation, true);
		}
		
		// These updates run after the member is added, so integrator bonuses, the leader-member
		// relation, the leader's HDI and the leader's relations all see the new membership.
		RecalculateIntegratorBonus();
        this.RecalculateRelationAfterBlockOperation(this.leader, member);
        this.leader.Economy.HDI.RecalculateHdiFromBlock();
        GlobalManager.Instance.relations.UpdateRelationsAfterChangeBlockLeader(this.leader);
    }

	public void LeaveMember(GlobalPlayer member, bool showHint = true)
	{
		member.MemberOfBlock = null;
		playersInBlock.Remove(member);
		this.SetLeaderOnFirstPlace();

        if (showHint)
        {
            BlockManagementHint(GameNotifications.HintsLocalizationKeys.RemoveCountryFromBlock, member);
        }

        // Runs after removal, so the leader's resources are updated with the departed member
        // already out of the list.
        this.Leader.Economy.NaturalResources.UpdateResources();
        RecalculateIntegratorBonus();
        this.RecalculateRelationAfterBlockOperation(this.leader, member);
        // With the member already removed, this resets its dynamic block relation to 0 with each
        // remaining member.
        for (int i = 0; i < this.playersInBlock.Count; i++)
        {
            RelationMod relClass = GlobalManager.Instance.relations.GetRelationClass(member.ID, this.playersInBlock[i].ID);
            if (relClass != null)
            {
                relClass.RelationBlockDynamic = 0;
            }
        }
	}


    private void RecalculateRelationAfterBlockOperation(GlobalPlayer leader, GlobalPlayer member)
    {        
        RelationManager rm = GlobalManager.Instance.relations;
        // If no relation record exists between the two players, nothing is updated.
        RelationMod relClass = rm.GetRelationClass(leader.ID, member.ID);
        if (relClass != null)
        {
            rm.UpdateRelatioBetweenCountries(relClass, leader, member, false);
        }
    }

    /// <summary>
    /// Sums GDP times the per-member rate, leaving out the leader unless includeLeader is true,
    /// then adds the leader's maintenance modifier as a fraction of that sum. Example: GDPs of 100
    /// and 200 at a rate of 0.01 give 3, and a modifier of 0.2 adds 0.6, so 3.6 rounds to 4.
    /// </summary>
    public int GetBlockCosts(bool includeLeader)
    {
        float apPerGdp = GlobalManager.Instance.blocks.ActionPointsToGDPPerMemberCost;
        float summedApCost = 0;
        for (int i = PlayersInBlock.Count - 1; i >= 0; i--)
        {
            GlobalPlayer gp = PlayersInBlock[i];
            if (gp != this.Leader || includeLeader)
            {
                int value = gp.Economy.GDP.ParameterValue;
                float acCost = value * apPerGdp;
                summedApCost += acCost;
            }
        }
        float bonusForLeaderCosts = summedApCost * Leader.ActionPoints.BlockMaintenanceActionPointsModifier;
        summedApCost += bonusForLeaderCosts;
        int rounded = UnityEngine.Mathf.RoundToInt(summedApCost);
        return rounded;
    }

    public void DestroyBlock()
    {
        // The leader is cleared here and again inside the loop, since it is also in
        // playersInBlock. countriesInBlock is not cleared.
        leader.MemberOfBlock = null;
        foreach (GlobalPlayer gp in playersInBlock)
        {
            gp.MemberOfBlock = null;
        }
        playersInBlock.Clear();
    }

    public int GetBlockMilitaryPower()
    {
        int num = 0;
        foreach (GlobalPlayer gp in playersInBlock)
        {
            num += (IntParameter)gp.Army.ArmyPower;
        }
        return num;
    }
    
    public void RecalculateIntegratorBonus()
    {
        BlockManager bm = GlobalManager.Instance.blocks;
        // Only integrators that point at this block and are in the active state get their bonus
        // recalculated.
        List<BlockIntergrator> activeIntegratorsInBlock = GetActiveIntegrators();
        foreach (BlockIntergrator integrator in activeIntegratorsInBlock)
        {
            bm.CalculateBonusIntegrator(integrator);
        }        
    }

    public int GetBonusResourcesForBlockLeader()
    {
        // Takes the percentage from BlockManager's configuration and passes it to the overload
        // below.
        float percentage = GlobalManager.Instance.blocks.bonusResourcesForBlockLeader;
        int num = GetBonusResourcesForBlockLeader(percentage);
        return num;
    }
    /// <summary>
    /// Vypocita kolik minerálni suroviny ziskava vlastnik bloku z ods clenu v danem bloku
    /// </summary>
    /// <param name="percentage">Kolik procent clena se secte dohromady</param>
    /// <returns>Celkova suma surovin z bloku</returns>
    public int GetBonusResourcesForBlockLeader(float percentage)
    {
        float resInBlock = 0f;
        List<GlobalPlayer> pl = this.PlayersInBlock;
        // The leader and null entries are skipped. Example: members with total resources of 40 and
        // 60 at a percentage of 0.1 give 10.
        for (int i = pl.Count - 1; i >= 0; i--)
        {
            GlobalPlayer player = pl[i];
            if (player != null && player != this.Leader)
            {
                resInBlock += player.Economy.NaturalResources.TotalResources * percentage;
            }
        }
        int rounded = UnityEngine.Mathf.RoundToInt(resInBlock);
        return rounded;
    }

    /// <summary>
    /// Counts every unit of this type across all members, the leader included, regardless of
    /// whether the units are available.
    /// </summary>
    public int GetUnitAmountInBlock(MilitaryUnit militaryUnit)
    {
        int amount = 0;
        for (int i = 0; i < PlayersInBlock.Count; i++)
        {
            GlobalPlayer gp = PlayersInBlock[i];
            amount += gp.Army.GetUnitNumber(militaryUnit);
        }
        return amount;
    }

    /// <summary>
    /// Gets aviable amonout of units in current block
    /// </summary>
    /// <param name="militaryUnit">MilitaryUnit definition witch is checked</param>
    /// <param name="ignorePlayerArmy">Will we exclude player from count</param>
    /// <param name="playerToIgnore">Glballayer instance of player to exclude from calculation</param>
    /// <param name="totalNumber">Calculatet total amount of units for military unit type?</param>
    /// <param name="inWar">Check units num in war state only?</param>
    /// <returns></returns>
    public int GetUnitAmountInBlock(MilitaryUnit militaryUnit, bool ignorePlayerArmy, GlobalPlayer playerToIgnore = null, bool totalNumber = true, bool inWar = false)
    {
        int amount = 0;
        foreach (GlobalPlayer player in PlayersInBlock)
        {
            // When ignorePlayerArmy is false, every member counts; when it is true, only
            // playerToIgnore is left out.
            if (!ignorePlayerArmy || player != playerToIgnore)
            {
                // inWar takes precedence over totalNumber and counts units that exist but are not
                // available. For example, 10 owned with 4 available adds 6.
                if (inWar)
                {
                    amount += player.Army.GetUnitNumber(militaryUnit) - player.Army.GetAvailableUnitsNumber(militaryUnit);
                }
                else
                {
                    if (totalNumber)
                    {
                        amount += player.Army.GetUnitNumber(militaryUnit);
                    }
                    else
                    {
                        amount += player.Army.GetAvailableUnitsNumber(militaryUnit);
                    }
                }
            }
        }
        return amount;
    }

    public List<BlockIntergrator> GetActiveIntegrators()
    {
        List<BlockIntergrator> result = new List<BlockIntergrator>();
        BlockManager bm = GlobalManager.Instance.blocks;
        foreach (BlockIntergrator integrator in bm.ActiveIntegrators)
        {
            if (integrator.CurrentBlock == this && integrator.CurrState == BlockIntergrator.State.active)
            {
                result.Add(integrator);
            }
        }
        return result;
    }
    public int GetArmyPower()
    {
        int summedPower = 0;
        for (int i = PlayersInBlock.Count - 1; i >= 0; i--)
        {
            GlobalPlayer gp = PlayersInBlock[i];
            if (gp != null)
            {
                summedPower += gp.Army.ArmyPower.ParameterValue;
            }
        }
        return summedPower;
    }

    public int GetArmyPowerLimit()
    {
        int summedPower = 0;
        for (int i = PlayersInBlock.Count - 1; i >= 0; i--)
        {
            GlobalPlayer gp = PlayersInBlock[i];
            if (gp != null)
            {
                // Sums each member's power limit rather than its current power, skipping null
                // entries.
                summedPower += gp.Army.ArmyPower.TotalPowerLimit;
            }
        }
        return summedPower;
    }

    private void BlockManagementHint(string messageKey, GlobalPlayer target)
    {
        // No hint is shown when the leader itself is the target. The hint passes the target's
        // country name first, then the leader's.
        if (target != Leader)
        {
            HintNotification joinHint = new HintNotification(
                messageKey,
                target.Country.interialName,
                Leader.Country.interialName);
            
            GameNotifications.PushNotification(joinHint);
        }
    }
	
	void SetLeaderOnFirstPlace()
	{
		// Returns early when the leader is already first or the list is empty; with no leader in
		// the list, the loop finds nothing and the order is unchanged.
		if (this.PlayersInBlock.Count > 0 && this.PlayersInBlock[0] == this.Leader)
		{
			return;
		}
		
		for (int i = 0; i < this.PlayersInBlock.Count; i++)
		{
			if (this.PlayersInBlock[i] == this.Leader)
			{
				// Swaps the leader into index 0 in both the player and country lists, so they stay
				// aligned. Example: players A, L, B become L, A, B.
				GlobalPlayer player = this.PlayersInBlock[0];
				string country = this.CountriesInBlock[0];
				
				this.PlayersInBlock[0] = this.PlayersInBlock[i];
				this.CountriesInBlock[0] = this.CountriesInBlock[i];
				
				this.PlayersInBlock[i] = player;
				this.CountriesInBlock[i] = country;
				break;
			}			
		}
	}
    #endregion
}
#endregion
