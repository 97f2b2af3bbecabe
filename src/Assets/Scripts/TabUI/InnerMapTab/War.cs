/*
 * Models one war between two sides. Each side is represented by its leader, and the leader stands
 * for every country in its PlayersInBlock. WarStart marks each country as at war with the opposing
 * leader, sets war and alliance relation modifiers and stock-exchange embargoes across member
 * pairs, computes land, sea and distance reachability, and creates one peace negotiation per side.
 * WarEnd reverses the war flags and relations and stops the theatre, while block join and leave
 * handlers keep relations and theatre sides in step. Saves store leaders by ID, so
 * ReloadReferences must run after deserialization before the war is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class War : iSaver, System.Runtime.Serialization.ISerializable
{
    #region SaveConstants
    /// <summary>
    /// Keys for ISerializable storage. The deserialization constructor must read exactly the names
    /// GetObjectData writes, so changing one string breaks loading.
    /// </summary>
    private const string IS_PLAYER_WAR = "IS_PLAYER_WAR";
    private const string IS_LAND_BORDER = "IS_LAND_BORDER";
    private const string IS_SEA_PATH = "IS_SEA_PATH";
    private const string MINIMAL_DISTANCE = "MINIMAL_DISTANCE";

    private const string ATTACKER_ID = "ATTACKER_ID";
    private const string ATTACKER_IS_TEMPORARY = "ATTACKER_IS_TEMPORARY";
    private const string DEFENDER_ID = "DEFENDER_ID";
    private const string DEFENDER_IS_TEMPORARY = "DEFENDER_IS_TEMPORARY";

    private const string WAR_THEATRE = "WAR_THEATRE";
    private const string THEATRE_FINISH = "THEATRE_FINISH";

    private const string IS_INTERNAL_WAR = "IS_INTERNAL_WAR";
    private const string IS_TERROR_WAR = "IS_TERROR_WAR";
    private const string DAY_WHEN_STARTED = "DAY_WHEN_STARTED";
    private const string PEACE_NEGOTIATON_ATTACKER = "PEACE_NEGOTIATON_ATTACKER";
    private const string PEACE_NEGOTIATON_DEFENDER = "PEACE_NEGOTIATON_DEFENDER";
    private const string CURR_TERRORISM_PREPARATION = "CURR_TERRORISM_PREPARATION";
    private const string HAVE_TERRORISM = "HAVE_TERRORISM";
    private const string TERRORISM_MANAGER_ID = "TERRORISM_MANAGER_ID";
    private const string TERRORISM_PROVINCE_ID = "TERRORISM_PROVINCE_ID";
    private const string NEGOTIATION_ATTACKER_COOLDOWN = "NEGOTIATION_ATTACKER_COOLDOWN";
    private const string NEGOTIATION_DEFNDER_COOLDOWN = "NEGOTIATION_DEFNDER_COOLDOWN";

    private const string ATTACKER = "ATTACKER";
    private const string DEFENDER = "DEFENDER";

    /// <summary>
    /// Templates formatted with ATTACKER or DEFENDER so each side's nuclear preparation gets its
    /// own keys, e.g. "{0}_DAYS_TO_ACTIVATION" becomes "ATTACKER_DAYS_TO_ACTIVATION".
    /// </summary>
    private const string IS_PREPARATION_SET = "{0}_IS_PREPARATION_SET";
    private const string NUCLEAR_ATTACK_ID = "{0}_ATTACK_ID";
    private const string DAYS_TO_ACTIVATION = "{0}_DAYS_TO_ACTIVATION";
    private const string USED_WARHEADS = "{0}_USED_WARHEADS";

    private const string EMBARGO_LIST_COUNT = "EMBARGO_LIST_COUNT";
    private const string WAR_EMBARGO_LIST_ID = "WAR_EMBARGO_LIST_ID_{0}";
    private const string WAR_EMBARGO_LIST_COUNT = "WAR_EMBARGO_LIST_COUNT_{0}";
    private const string WAR_EMBARGO_ELEMENT = "WAR_EMBARGO_ELEMENT_{0}_{1}";
    #endregion

    #region PrivateVariebles
    //from province references
    bool isPlayerWar = false;
    /// <summary>
    /// Cached results of CalculateTravelPossibilities. They reflect provinces as they were at the
    /// last call and are only refreshed by running it again.
    /// </summary>
    bool isLandBorderBetween;
    bool isSeaPathBetween;
    /// <summary>
    /// Shortest straight-line map distance from an attacker province to a defender province that
    /// has a land connection to its capital. It stays float.MaxValue when no pair qualifies.
    /// </summary>
    float minimalDistanceBetween;
    //variebles
    [NonSerialized]
    GlobalPlayer attackersLider;
    /// <summary>
    /// Leaders are not stored as objects. GetObjectData writes each leader's ID and temporary flag,
    /// and ReloadReferences looks them up again, so both leaders are null right after
    /// deserialization.
    /// </summary>
    [NonSerialized]
    GlobalPlayer defendersLider;
    /// <summary>
    /// Marked NonSerialized, yet GetObjectData writes it explicitly under WAR_THEATRE, because an
    /// ISerializable class chooses its own stored values. Its back reference to this war is
    /// restored in ReloadReferences.
    /// </summary>
    [NonSerialized]
    TheatreOfWar warTheatre;
    /// <summary>
    /// Set by FinishTheatre. Unlike EndTheatre, it keeps the theatre object.
    /// </summary>
    bool theatreFinish;
    bool isInternalWar;
    bool isTerrorWar;
    /// <summary>
    /// Negotiations are rebuilt in ReloadReferences. Only their DayWhenBeReadyToProposed survives a
    /// save, through the two cooldown fields below.
    /// </summary>
    [NonSerialized]
    PeaceNegotiation peaceNegotiationAttacker;
    [NonSerialized]
    PeaceNegotiation peaceNegotiationDefender;
    //saving
    int dayWhenStarted = 0;
    //save/load stuff
    bool attackerTemporary;
    /// <summary>
    /// Leader identity read from a save and consumed by ReloadReferences. The temporary flag
    /// selects a separate lookup for temporary players.
    /// </summary>
    int attackerID;
    bool defenderTemporary;
    int defenderID;
    /// <summary>
    /// Readiness day for each side's peace proposal, carried from the save into the rebuilt
    /// negotiations.
    /// </summary>
    int negotiationCooldownAttacker;
    int negotiationCooldownDefender;

    Dictionary<GlobalPlayer, List<GlobalPlayer>> stockExchangeEmbargoDictionary = new Dictionary<GlobalPlayer, List<GlobalPlayer>>();
    #endregion

    #region Constructors
    /// <summary>
    /// Leaves both leaders unset, so WarWasSetup stays false until AddAttacker and AddDefender have
    /// both run.
    /// </summary>
    public War() { }

    /// <summary>
    /// Deserialization constructor used through ISerializable. It only reads plain values.
    /// Resolving leaders, peace negotiations, the terrorism manager and nuclear preparations is
    /// left to ReloadReferences.
    /// </summary>
    public War(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // SerializationInfo looks values up by name, so read order does not matter, but a key
        // absent from the save makes the getter throw.
        isPlayerWar = info.GetBoolean(IS_PLAYER_WAR);
        isLandBorderBetween = info.GetBoolean(IS_LAND_BORDER);
        isSeaPathBetween = info.GetBoolean(IS_SEA_PATH);
        minimalDistanceBetween = info.GetSingle(MINIMAL_DISTANCE);
        theatreFinish = info.GetBoolean(THEATRE_FINISH);
        IsInternalWar = info.GetBoolean(IS_INTERNAL_WAR);
        IsTerrorWar = info.GetBoolean(IS_TERROR_WAR);
        DayWhenStarted = info.GetInt32(DAY_WHEN_STARTED);

        // Terrorism is restored only as an empty placeholder preparation plus the IDs of its
        // manager and province. ReloadReferences swaps in the live preparation when both can be
        // found.
        bool haveTerrorism = info.GetBoolean(HAVE_TERRORISM);
        if (haveTerrorism)
        {
            CurrentTerrorism = new TerrorismManager.TerrorismPreparation();
            TerrorismManagerID = info.GetString(TERRORISM_MANAGER_ID);
            TerrorismProvinceID = info.GetString(TERRORISM_PROVINCE_ID);
        }

        // Temporary flag and ID are read together because ReloadReferences needs both to choose
        // the correct player registry.
        attackerTemporary = info.GetBoolean(ATTACKER_IS_TEMPORARY);
        attackerID = info.GetInt32(ATTACKER_ID);

        defenderTemporary = info.GetBoolean(DEFENDER_IS_TEMPORARY);
        defenderID = info.GetInt32(DEFENDER_ID);

        // The theatre is deserialized as its own object. Its references to this war and to players
        // are fixed later by Theatre.ReloadReferences.
        warTheatre = (TheatreOfWar)info.GetValue(WAR_THEATRE, typeof(TheatreOfWar));

        negotiationCooldownAttacker = info.GetInt32(NEGOTIATION_ATTACKER_COOLDOWN);
        negotiationCooldownDefender = info.GetInt32(NEGOTIATION_DEFNDER_COOLDOWN);

        // Leaders and their nuclear potential are not available yet, so each side's preparation is
        // kept as plain data. It is applied in ReloadReferences only when a theatre exists.
        AttackerNuclearInfo = LoadNuclearAttackInfo(ATTACKER, AttackersLider, info);
        DefenderNuclearInfo = LoadNuclearAttackInfo(DEFENDER, DefendersLider, info);
    }
    #endregion

    #region Public_Properites
    public bool IsPlayerWar
    {
        get
        {
            return isPlayerWar;
        }
    }

    public bool IsLandBorderBetween
    {
        get
        {
            return isLandBorderBetween;
        }
    }

    public bool IsSeaPathBetween
    {
        get
        {
            return isSeaPathBetween;
        }
    }

    public float MinimalDistanceBetween
    {
        get { return minimalDistanceBetween; }
    }

    public GlobalPlayer AttackersLider
    {
        get
        {
            return attackersLider;
        }
        private set
        {
            attackersLider = value;
        }
    }

    public GlobalPlayer DefendersLider
    {
        get
        {
            return defendersLider;
        }
        set
        {
            defendersLider = value;
        }
    }

    public TheatreOfWar Theatre
    {
        get { return warTheatre; }
    }

    public bool TheatreFinish
    {
        get { return theatreFinish; }
    }

    public bool IsInternalWar
    {
        get
        {
            return isInternalWar;
        }

        set
        {
            isInternalWar = value;
        }
    }

    public bool IsTerrorWar
    {
        get { return isTerrorWar; }
        set { isTerrorWar = value; }
    }

    public PeaceNegotiation PeaceNegotiationAttacker
    {
        get
        {
            return peaceNegotiationAttacker;
        }
    }

    public PeaceNegotiation PeaceNegotiationDefender
    {
        get
        {
            return peaceNegotiationDefender;
        }
    }

    /// <summary>
    /// Terrorism preparation tied to this war. Only its manager ID and province ID are written to a
    /// save.
    /// </summary>
    public TerrorismManager.TerrorismPreparation CurrentTerrorism { get; set; }

    public string TerrorismManagerID { get; set; }
    public string TerrorismProvinceID { get; set; }

    /// <summary>
    /// Hold nuclear preparation data from the deserialization constructor until ReloadReferences
    /// can hand it to each leader.
    /// </summary>
    private NuclearAttackInfo AttackerNuclearInfo { get; set; }
    private NuclearAttackInfo DefenderNuclearInfo { get; set; }

    public int DayWhenStarted
    {
        get { return dayWhenStarted; }
        private set { dayWhenStarted = value; }
    }

    /// <summary>
    /// True once both leaders are assigned. WarStart, GetPeaceNegotiationsByHumanPlayer and
    /// GetPeaceNegotiationsBy return early while it is false.
    /// </summary>
    public bool WarWasSetup
    {
        get
        {
            return AttackersLider != null && DefendersLider != null;
        }
    }
    #endregion

    #region War creation functions
    /// <summary>
    /// Only recomputes reachability. CalculateTravelPossibilities dereferences both leaders, so
    /// both must be set first.
    /// </summary>
    public void CheckSimpleWar()
    {
        CalculateTravelPossibilities();
    }
    #endregion

    /// <summary>
    /// After loding war. Restering refenreces
    /// </summary>
    public void ReloadReferences()
    {
        // Temporary players are kept in a separate lookup from regular ones. The saved flag picks
        // which lookup to search for each side.
        CountriesProvider cp = GlobalManager.Instance.Countries;

        if (!attackerTemporary)
            attackersLider = cp.GetPlayerFromId(attackerID);
        else
            attackersLider = cp.GetTemoraryPlayerFromId(attackerID);

        if (!defenderTemporary)
            defendersLider = cp.GetPlayerFromId(defenderID);
        else
            defendersLider = cp.GetTemoraryPlayerFromId(defenderID);


        // Nuclear preparations are reapplied only inside this branch, so they are restored only
        // for a war that still has a theatre.
        if (Theatre != null)
        {
            Theatre.War = this;
            Theatre.ReloadReferences(this);

            LoadNuclearAttack(AttackersLider, AttackerNuclearInfo);
            LoadNuclearAttack(DefendersLider, DefenderNuclearInfo);
        }

        if (CurrentTerrorism != null)
        {
            // Finds the manager by UniqueId. If no manager matches, or the province or running
            // preparation cannot be found, the placeholder preparation from deserialization stays
            // in CurrentTerrorism.
            CurrentTerrorism.CurrentTerrorismManager = GlobalManager.Instance.terrorism.Find(obj => { return obj.UniqueId == TerrorismManagerID; });
            TerrorismManager tm = CurrentTerrorism.CurrentTerrorismManager;
            if (tm != null)
            {
                PlayerProvince provOnMap = GlobalManager.Instance.Countries.GetPlayerProvinceById(TerrorismProvinceID);

                TerrorismManager.TerrorismPreparation tPrep = null;
                if (provOnMap != null && tm.RunningTerrorismPreparation.TryGetValue(provOnMap, out tPrep))
                    CurrentTerrorism = tPrep;
            }
        }

        // Fresh negotiation objects are built for both leaders. Only the saved readiness day
        // carries over from the previous ones.
        peaceNegotiationAttacker = new PeaceNegotiation(this, AttackersLider);
        peaceNegotiationDefender = new PeaceNegotiation(this, DefendersLider);
        peaceNegotiationAttacker.DayWhenBeReadyToProposed = negotiationCooldownAttacker;
        peaceNegotiationDefender.DayWhenBeReadyToProposed = negotiationCooldownDefender;

        // Applies the same war modifiers, embargoes and alliance modifiers that WarStart sets,
        // without touching InWarWith or the start day.
        ApplyWarRelationBetweenEnemyCountries(AttackersLider, DefendersLider, true);
        ApplyAlianceRelationBetweenCountriesInWar(AttackersLider, true);
        ApplyAlianceRelationBetweenCountriesInWar(DefendersLider, true);
    }

    /// <summary>
    /// Saving state of the war
    /// </summary>
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // Both leaders must be non-null here because their IsTemporaryPlayer and ID are read
        // directly.
        info.AddValue(IS_PLAYER_WAR, isPlayerWar);
        info.AddValue(IS_LAND_BORDER, isLandBorderBetween);
        info.AddValue(IS_SEA_PATH, isSeaPathBetween);
        info.AddValue(MINIMAL_DISTANCE, minimalDistanceBetween);

        info.AddValue(ATTACKER_IS_TEMPORARY, AttackersLider.IsTemporaryPlayer);
        info.AddValue(ATTACKER_ID, AttackersLider.ID);

        info.AddValue(DEFENDER_IS_TEMPORARY, DefendersLider.IsTemporaryPlayer);
        info.AddValue(DEFENDER_ID, DefendersLider.ID);

        info.AddValue(WAR_THEATRE, warTheatre);
        info.AddValue(THEATRE_FINISH, theatreFinish);
        info.AddValue(IS_INTERNAL_WAR, IsInternalWar);
        info.AddValue(IS_TERROR_WAR, IsTerrorWar);
        info.AddValue(DAY_WHEN_STARTED, DayWhenStarted);

        // Terrorism is saved only when the preparation has a manager. Otherwise HAVE_TERRORISM is
        // false, and loading leaves CurrentTerrorism null.
        if (CurrentTerrorism != null && CurrentTerrorism.CurrentTerrorismManager != null)
        {
            info.AddValue(HAVE_TERRORISM, true);
            info.AddValue(TERRORISM_MANAGER_ID, CurrentTerrorism.CurrentTerrorismManager.UniqueId);
            info.AddValue(TERRORISM_PROVINCE_ID, CurrentTerrorism.Province.Prov.id);
        }
        else
            info.AddValue(HAVE_TERRORISM, false);

        // A side without a negotiation is stored with readiness day 0.
        if (peaceNegotiationAttacker != null)
            info.AddValue(NEGOTIATION_ATTACKER_COOLDOWN, peaceNegotiationAttacker.DayWhenBeReadyToProposed);
        else
            info.AddValue(NEGOTIATION_ATTACKER_COOLDOWN, 0);

        if (peaceNegotiationDefender != null)
            info.AddValue(NEGOTIATION_DEFNDER_COOLDOWN, peaceNegotiationDefender.DayWhenBeReadyToProposed);
        else
            info.AddValue(NEGOTIATION_DEFNDER_COOLDOWN, 0);


        // Each side's keys are prefixed by SaveNuclearAttack, so the two calls do not overwrite
        // each other.
        SaveNuclearAttack(ATTACKER, AttackersLider, info);
        SaveNuclearAttack(DEFENDER, DefendersLider, info);
    }

    /// <summary>
    /// Function is called after creation of the new game
    /// </summary>
    public void StartNew()
    {

    }

    #region Save_Load
    /// <summary>
    /// The binary path stores five flags and the distance. LoadState must read them back in exactly
    /// this order and with these types.
    /// </summary>
    public void SaveState(System.IO.BinaryWriter bw)
    {
        bw.Write(IsPlayerWar);
        bw.Write(isLandBorderBetween);
        bw.Write(isSeaPathBetween);
        bw.Write(minimalDistanceBetween);
        bw.Write(isInternalWar);
        bw.Write(isTerrorWar);
    }


    /// <summary>
    /// Mirrors SaveState field for field. Leaders, theatre, terrorism and nuclear data are not
    /// restored through this path.
    /// </summary>
    public void LoadState(System.IO.BinaryReader br)
    {
        var cp = GlobalManager.Instance.Countries;

        isPlayerWar = br.ReadBoolean();
        isLandBorderBetween = br.ReadBoolean();
        isSeaPathBetween = br.ReadBoolean();
        minimalDistanceBetween = br.ReadSingle();
        isInternalWar = br.ReadBoolean();
        isTerrorWar = br.ReadBoolean();
    }
    #endregion

    /// <summary>
    /// Return progress in war. 
    /// </summary>
    /// <param name="forWho">Reguested persone</param>
    /// <returns>War score in war for specified player</returns>
    public int GetWarState(GlobalPlayer forWho)
    {
        // Compares forWho with the two theatre participants' players by reference. Any other
        // player gets 0, and so does every player when there is no theatre.
        if (warTheatre != null)
        {
            if (forWho == warTheatre.LeftSidePlayer.Player)
                return warTheatre.GetProgressForParticipator(warTheatre.LeftSidePlayer);
            else if(forWho == warTheatre.RightSidePlayer.Player)
                return warTheatre.GetProgressForParticipator(warTheatre.RightSidePlayer);
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Return actail peace negotiation between player's country and other side
    /// </summary>
    public PeaceNegotiation GetPeaceNegotiationsByHumanPlayer()
    {
        // Compares each negotiation's proposer with the human player by reference. The attacker's
        // negotiation is checked first.
        if (!WarWasSetup)
            return null;
        // Uses the human player held by the global manager rather than a parameter.
        GlobalPlayer player = GlobalManager.Instance.Player;
        if (PeaceNegotiationAttacker != null && PeaceNegotiationAttacker.PlayerPeaceProposer == player)
            return PeaceNegotiationAttacker;
        else if (PeaceNegotiationDefender != null && PeaceNegotiationDefender.PlayerPeaceProposer == player)
            return PeaceNegotiationDefender;
        return null;
    }

    /// <summary>
    /// Returns peace negotiation proporsed by this country or its block
    /// </summary>
    public PeaceNegotiation GetPeaceNegotiationsBy(GlobalPlayer player)
    {
        if (!WarWasSetup)
            return null;

        PeaceNegotiation pn = null;
        // Matches any member of the proposer's block, so an ally of a proposer gets that side's
        // negotiation. The attacker side wins when both match.
        if (PeaceNegotiationAttacker != null && PeaceNegotiationAttacker.PlayerPeaceProposer.PlayersInBlock.Contains(player))
        {
            pn = PeaceNegotiationAttacker;
        }
        else if (PeaceNegotiationDefender != null && PeaceNegotiationDefender.PlayerPeaceProposer.PlayersInBlock.Contains(player))
        {
            pn = PeaceNegotiationDefender;
        }
        return pn;
    }

    /// <summary>
    /// Does nothing until both leaders are set. Each block member records the opposing leader, not
    /// every opposing member, in InWarWith, and refreshes its political parameters.
    /// </summary>
    public void WarStart()
    {
        if (!WarWasSetup)
            return;

        foreach (GlobalPlayer nextPlayer in AttackersLider.PlayersInBlock)
        {
            nextPlayer.InWarWith.Add(defendersLider);
            nextPlayer.RefreshPoliticSystemParameters();
        }
        foreach (GlobalPlayer nextPlayer in DefendersLider.PlayersInBlock)
        {
            nextPlayer.InWarWith.Add(attackersLider);
            nextPlayer.RefreshPoliticSystemParameters();
        }

        // Relation modifiers and embargoes are set after the InWarWith entries are added.
        ApplyWarRelationBetweenEnemyCountries(AttackersLider, DefendersLider, true);
        ApplyAlianceRelationBetweenCountriesInWar(AttackersLider, true);
        ApplyAlianceRelationBetweenCountriesInWar(DefendersLider, true);

        // Reachability is computed next. The start day is then stamped from the game timer, and
        // new negotiations are created for both sides.
        CalculateTravelPossibilities();

        DayWhenStarted = GlobalManager.Instance.timer.GetCurentTime();
        peaceNegotiationAttacker = new PeaceNegotiation(this, AttackersLider);
        peaceNegotiationDefender = new PeaceNegotiation(this, DefendersLider);
    }

    /// <summary>
    /// Tolerates null leaders. secondPlayerWillBeDestroyed skips the peace treaties and after-war
    /// programs for each cross pair and may show a notification instead. Passing setRelations false
    /// skips every relation and embargo change but still removes the InWarWith entries and stops
    /// the theatre.
    /// </summary>
    public void WarEnd(bool secondPlayerWillBeDestroyed = false, bool setRelations = true)
    {
        if (AttackersLider != null)
        {
            foreach (GlobalPlayer nextPlayer in AttackersLider.PlayersInBlock)
            {
                nextPlayer.InWarWith.Remove(defendersLider);
            }
        }
        if (DefendersLider != null)
        {
            foreach (GlobalPlayer nextPlayer in DefendersLider.PlayersInBlock)
            {
                nextPlayer.InWarWith.Remove(attackersLider);
            }
        }

        if (setRelations)
        {
            ApplyWarRelationBetweenEnemyCountries(AttackersLider, DefendersLider, false, secondPlayerWillBeDestroyed);
            // Alliance modifiers are cleared only for a side whose leader has no war left in
            // InWarWith, so a block still fighting elsewhere keeps its alliance bonus.
            if (AttackersLider != null && AttackersLider.InWarWith.Count == 0)
            {
                ApplyAlianceRelationBetweenCountriesInWar(AttackersLider, false);
            }
            if (DefendersLider != null && DefendersLider.InWarWith.Count == 0)
            {
                ApplyAlianceRelationBetweenCountriesInWar(DefendersLider, false);
            }
        }
        // The theatre is stopped last, after relations have been handled.
        EndTheatre();
    }

    /// <summary>
    /// Обновляет ссылки на лидеров и на страны в блоках
    /// </summary>
    public void UpdatePlayerReferences()
    {
        // Replaces each leader with the current leader of its block, so a change of block leader
        // is followed.
        AttackersLider = GetLeader(AttackersLider);
        DefendersLider = GetLeader(DefendersLider);

        // This method only ever sets isPlayerWar to true. CountryLeaveBlock recomputes it from
        // scratch.
        if (AttackersLider != null && AttackersLider.IsHumanPlayer)
        {
            isPlayerWar = true;
        }
        if (DefendersLider != null && DefendersLider.IsHumanPlayer)
        {
            isPlayerWar = true;
        }

        // Riot takes precedence over terrorism when classifying the war. Neither flag is cleared
        // here.
        if (AttackersLider != null && DefendersLider != null)
        {
            if (AttackersLider.IsRiotPlayer || DefendersLider.IsRiotPlayer)
                IsInternalWar = true;
            else if (CurrentTerrorism != null && AttackersLider.IsTemporaryPlayer || (DefendersLider.IsTemporaryPlayer))
                IsTerrorWar = true;
        }
    }

    /// <summary>
    /// Returns the block leader, or the player itself when it has no block. A null player is
    /// returned unchanged.
    /// </summary>
    private GlobalPlayer GetLeader(GlobalPlayer currentPlayer)
    {
        if (currentPlayer == null || currentPlayer.MemberOfBlock == null)
            return currentPlayer;
        return currentPlayer.MemberOfBlock.Leader;
    }

    /// <summary>
    /// Убирает эмбарго между противоборствующими сторонами войны
    /// </summary>
    public void RemoveEmbargo()
    {
        // Lifts embargoes in both directions for every attacker-defender member pair. Relation
        // modifiers and InWarWith are left unchanged, and both leaders must be set.
        foreach (GlobalPlayer att in AttackersLider.PlayersInBlock)
        {
            foreach (GlobalPlayer def in DefendersLider.PlayersInBlock)
            {
                HandleEmbargo(att, def, false);
                HandleEmbargo(def, att, false);
            }
        }
    }
    #region Relation_functions
    /// <summary>
    /// Visits every pair of one member from each side and skips pairs without a relation record. At
    /// the start of a war it sets the war modifier and embargoes in both directions. At the end it
    /// clears the modifier, then either signs peace and lifts the embargoes, or only notifies, and
    /// runs after-war programs unless destruction was requested.
    /// </summary>
    private void ApplyWarRelationBetweenEnemyCountries(GlobalPlayer firstSideLeader, GlobalPlayer secondSideLeader, bool onBeginOfWar, bool secondPlayerWillBeDestroyed = false)
    {
        if (firstSideLeader == null || secondSideLeader == null)
            return;
        Block blockOfFirst = firstSideLeader.MemberOfBlock;
        Block blockOfSecond = secondSideLeader.MemberOfBlock;
        GlobalManager gm = GlobalManager.Instance;

        foreach (GlobalPlayer fPlayer in firstSideLeader.PlayersInBlock)
        {
            foreach (GlobalPlayer sPlayer in secondSideLeader.PlayersInBlock)
            {
                RelationMod relMod = GlobalManager.Instance.relations.GetRelationClass(fPlayer.ID, sPlayer.ID);
                if (relMod != null)
                {
                    if (onBeginOfWar)
                    {
                        relMod.InWarMod = gm.relations.inWarRelation;
                        HandleEmbargo(fPlayer, sPlayer, onBeginOfWar);
                        HandleEmbargo(sPlayer, fPlayer, onBeginOfWar);
                    }
                    else
                    {
                        relMod.InWarMod = 0;
                        //Если лидеры стран в блоках
                        bool isBlockLidersInWar = (blockOfFirst == null || blockOfFirst.Leader == fPlayer) && (blockOfSecond == null || blockOfSecond.Leader == sPlayer);
                        // Peace is signed only while the second side still exists and is not about
                        // to be destroyed. Otherwise the pair only receives a notification.
                        if (!secondPlayerWillBeDestroyed && !secondSideLeader.NoneExist)
                        {
                            gm.war.peaceHandler.SetPeaceBetween(fPlayer, sPlayer, isBlockLidersInWar);

                            //Убираем эмбарго
                            HandleEmbargo(fPlayer, sPlayer, onBeginOfWar);
                            HandleEmbargo(sPlayer, fPlayer, onBeginOfWar);
                        }
                        else
                        {
                            ShowPeaceNotification(fPlayer, sPlayer);
                        }

                        if (!secondPlayerWillBeDestroyed)
                        {
                            // Runs for every ended pair except when the second side is being
                            // destroyed, including pairs that only got a notification because the
                            // second side no longer exists.
                            gm.programs.ImplememntHiddenProgram(fPlayer, sPlayer, Program.ProgramType.afterWarRelations);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// This function is responsible for printing "peace" notification
    /// when specified players have no more wars between them.
    /// </summary>
    void ShowPeaceNotification(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer)
    {
        // Stays silent for missing or non-existent players and for internal or terror wars.
        // Because it is called for each cross pair, a war between blocks can push one notification
        // per pair.
        if (firstPlayer == null || secondPlayer == null || firstPlayer.NoneExist || secondPlayer.NoneExist)
            return;

        if (IsInternalWar || IsTerrorWar)
            return;

        var firstBlock = firstPlayer.MemberOfBlock;
        var secondBlock = secondPlayer.MemberOfBlock;

        //Names of blocks or countries
        var fName = (firstBlock != null) ? firstBlock.BlockName : firstPlayer.Country.interialName;
        // Uses the block name for a block member, so two members of the same two blocks produce
        // identical texts.
        var sName = (secondBlock != null) ? secondBlock.BlockName : secondPlayer.Country.interialName;

        var ncenter = GlobalManager.Instance.notificationCenter;
        var newPeaceNotification = new HintNotification(ncenter.HintsLocalizationKeys.NewPeace, fName, sName);
        ncenter.PushNotification(newPeaceNotification);
    }

    /// <summary>
    /// Управляет эмбаргованием акциями стран.
    /// </summary>
    /// <param name="firstPlayer">Одна сторона</param>
    /// <param name="secondPlayer">Другая сторона</param>
    /// <param name="warStarting">true - если война началась</param>
    private void HandleEmbargo(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer, bool warStarting)
    {
        // Acts in one direction only, from firstPlayer's exchange toward secondPlayer's. Callers
        // invoke it twice with the arguments swapped to cover both directions.
        if (firstPlayer == null || secondPlayer == null)
            return;
        PlayerStockExchange firstStockExchange = firstPlayer.Economy.StockExchange;
        PlayerStockExchange secondStockExchange = secondPlayer.Economy.StockExchange;

        bool thisPlayerEmbargoSecondPlayer = firstStockExchange.IsEmbargoActive(secondStockExchange);
        // Checks the current state first, so an embargo is issued only when absent and removed
        // only when present.
        if (warStarting)
        {
            if (!thisPlayerEmbargoSecondPlayer)
            {
                //Вводим экономическое эмбарго
                firstStockExchange.IssueEmbargo(secondStockExchange, false);
            }
        }
        else
        {
            if (thisPlayerEmbargoSecondPlayer)
            {
                firstStockExchange.RemoveEmbargo(secondStockExchange, false);
            }
        }
    }
    /// <summary>
    /// Применяет и удаляет бафы уровня альянса между блоками
    /// </summary>
    private void ApplyAlianceRelationBetweenCountriesInWar(GlobalPlayer blockLeader, bool onBeginOfWar)
    {
        // Visits each unordered pair of block members exactly once because t < j. For example, a
        // block of three gives pairs (1,0), (2,0) and (2,1), and a single-member block gives none.
        if (blockLeader == null)
            return;
        for (int j = 0; j < blockLeader.PlayersInBlock.Count; j++)
        {
            for (int t = 0; t < j; t++)
            {
                GlobalPlayer p1 = blockLeader.PlayersInBlock[j];
                GlobalPlayer p2 = blockLeader.PlayersInBlock[t];
                RelationMod relMod = GlobalManager.Instance.relations.GetRelationClass(p1.ID, p2.ID);
                if (relMod != null)
                {
                    if (onBeginOfWar)
                    {
                        relMod.AlianceAtWarMod = GlobalManager.Instance.relations.alianceInWarRelation;
                    }
                    else
                    {
                        // Ending also runs the after-alliance hidden program for each pair that
                        // has a relation record.
                        relMod.AlianceAtWarMod = 0;

                        GlobalManager.Instance.programs.ImplememntHiddenProgram(p1, p2, Program.ProgramType.afterAlianceRelations);

                    }
                }
            }
        }
    }
    #endregion
    #region Travel_WarSetup_and_Start
    /// <summary>
    /// Рассчитывает возможность путешествия между странами, а так же границу дистанции. 
    /// Должна вызываться после всех изменений Провинций.
    /// </summary>
    public void CalculateTravelPossibilities()
    {
        // Compares every attacker province with every reachable defender province. A land border
        // is found when a defender province's Id appears among an attacker province's land
        // neighbours. A sea path needs sea access on both sides, and the distance counts only
        // defender provinces connected to their capital.
        bool seaAccess1 = false;
        bool seaAccess2 = false;
        isLandBorderBetween = false;
        float currentMinimalDistance = float.MaxValue;
        List<ProvinceOnMap> defenderAccessableProvinces;
        // A temporary defender that is not a riot player is reachable only through its first
        // province. For example, a group holding three provinces contributes only Provinces[0].
        if (DefendersLider.IsTemporaryPlayer && !DefendersLider.IsRiotPlayer && DefendersLider.Provinces.Count > 0)
        {
            defenderAccessableProvinces = new List<ProvinceOnMap>();
            defenderAccessableProvinces.Add(DefendersLider.Provinces[0].InstanceOnMap);
        }
        else
        {
            defenderAccessableProvinces = DefendersLider.ProvincesOnMap;
        }
        for (int i = 0; i < AttackersLider.ProvincesOnMap.Count; i++)
        {
            ProvinceOnMap prov1 = AttackersLider.ProvincesOnMap[i];

            if (prov1 == null)
                continue;

            for (int j = 0; j < defenderAccessableProvinces.Count; j++)
            {
                ProvinceOnMap prov2 = defenderAccessableProvinces[j];
                // Identical or null provinces are skipped, so a province shared by both lists
                // never creates a border with itself.
                if (prov1 == null || prov1 == prov2 || prov2 == null)
                    continue;
                for (int t = 0; t < prov1.LandNeigbors.Count; t++)
                {
                    if (prov1.LandNeigbors[t] != null && prov1.LandNeigbors[t].Id == prov2.Id)
                    {
                        isLandBorderBetween = true;
                    }
                }
                // seaAccess2 is set only for defender provinces reached in the inner loop, so it
                // stays false when the attacker has no non-null province.
                if (prov2.HaveAccessSea)
                {
                    seaAccess2 = true;
                }

                // Straight-line map distance. For example, positions (0,0,0) and (3,4,0) are 5
                // apart.
                float distanceBeetwen = Vector3.Distance(prov1.Pos, prov2.Pos);
                if (prov2.HaveLandConnectionToCapital && distanceBeetwen < currentMinimalDistance)
                {
                    currentMinimalDistance = distanceBeetwen;
                }
            }
            if (prov1.HaveAccessSea)
            {
                seaAccess1 = true;
            }
        }

        // When no province-level border is found, this falls back to a block-wide adjacency check
        // and, in terror wars, to ownership of the group's first province.
        if (!isLandBorderBetween)
        {
            UpdateLandBorderInfo();
        }

        // Army transport flags are refreshed only after the border flag is final.
        UpdateBorderInfoForArmy(AttackersLider);
        UpdateBorderInfoForArmy(DefendersLider);

        // Both sides need at least one sea-access province for a sea path.
        isSeaPathBetween = seaAccess1 && seaAccess2;
        minimalDistanceBetween = currentMinimalDistance;
    }

    /// <summary>
    /// Recalculates lang path information
    /// </summary>
    public void RecalculateLandInfo()
    {
        CalculateTravelPossibilities();
    }

    /// <summary>
    /// Walks both block lists from the end and stops at the first adjacent pair reported by
    /// HasAdjacentProvinces. Once a pair is found, the outer loop keeps iterating but skips every
    /// remaining attacker.
    /// </summary>
    void UpdateLandBorderInfo()
    {
        List<GlobalPlayer> listOfAttackers = attackersLider.PlayersInBlock;
        List<GlobalPlayer> listOfDefenders = defendersLider.PlayersInBlock;
        bool foundLadBorder = false;
        for (int i = listOfAttackers.Count - 1; i >= 0; i--)
        {
            GlobalPlayer attacker = listOfAttackers[i];
            if (attacker == null || foundLadBorder)
                continue;
            for (int j = listOfDefenders.Count - 1; j >= 0; j--)
            {
                GlobalPlayer defender = listOfDefenders[j];
                if (defender == null)
                    continue;
                foundLadBorder = attacker.HasAdjacentProvinces(defender);
                if (foundLadBorder)
                    break;
            }
        }
        GlobalPlayer normalPlayer;
        GlobalPlayer terrorismPlayer;
        GetTerrorismPlayer(out normalPlayer, out terrorismPlayer);
        if (normalPlayer != null && terrorismPlayer != null && !foundLadBorder)
        {
            // In a terror war, a border also counts when the opposing leader owns the terror
            // group's first province. This expects the group to hold at least one province.
            foundLadBorder = terrorismPlayer.Provinces[0].Owner == normalPlayer;
        }
        isLandBorderBetween = foundLadBorder;
    }

    /// <summary>
    /// Returns null for both outputs unless this is a terror war. The defender is checked first,
    /// and whichever side is a temporary player is treated as the terror group.
    /// </summary>
    private void GetTerrorismPlayer(out GlobalPlayer normalPlayer, out GlobalPlayer terrorismPlayer)
    {
        if (IsTerrorWar)
        {
            if (DefendersLider.IsTemporaryPlayer)
            {
                normalPlayer = AttackersLider;
                terrorismPlayer = DefendersLider;
            }
            else
            {
                normalPlayer = DefendersLider;
                terrorismPlayer = AttackersLider;
            }
        }
        else
        {
            normalPlayer = null;
            terrorismPlayer = null;
        }
    }

    /// <summary>
    /// Update boarder informtion for specified player
    /// </summary>
    /// <param name="leader">Leader in war</param>
    private void UpdateBorderInfoForArmy(GlobalPlayer leader)
    {
        // Without a land border, the side's army needs transport units. Nothing happens without a
        // theatre or when the leader is not a participant.
        if (Theatre != null)
        {
            var theatreParticipator = Theatre.GetParticipator(leader);
            if (theatreParticipator != null)
            {
                theatreParticipator.CurrentArmy.IsTransportUnitRequired = !IsLandBorderBetween;
            }
        }
    }

    /// <summary>
    /// Начинает войну
    /// </summary>
    /// <param name="side">Кто атакующий</param>
    public void StartTheatre(TheatreOfWar.ConflictSide side)
    {
        // A new theatre is created for the given side on every call. The war manager is notified
        // only when the global manager and its war component both exist.
        warTheatre = new TheatreOfWar(this, side);
        if (GlobalManager.Instance != null && GlobalManager.Instance.war != null)
        {
            GlobalManager.Instance.war.NotifyTheatreCreated(this);
        }
    }

    public void StartRiotTheatre()
    {
        StartRiotTheatre(new List<Operation>());
    }

    /// <summary>
    /// Ставит влияние бунта на страну от погрома
    /// </summary>
    /// <param name="advantageForPlayer">Список влияния</param>
    public void StartRiotTheatre(List<Operation> advantageForPlayer)
    {
        // Riot wars always count as bordering. The theatre is built with the attacker side, then
        // the two participants are split by the left side's IsRiotPlayer flag.
        bool massive = true;
        isLandBorderBetween = true;
        TheatreOfWar.ConflictSide side = TheatreOfWar.ConflictSide.Attacker;

        warTheatre = new TheatreOfWar(this, side);

        bool leftSideIsRiot = (warTheatre.LeftSidePlayer.Player.IsRiotPlayer == massive);
        TheatreParticipator riot = (leftSideIsRiot) ? warTheatre.RightSidePlayer : warTheatre.LeftSidePlayer;
        TheatreParticipator controller = (leftSideIsRiot) ? warTheatre.LeftSidePlayer : warTheatre.RightSidePlayer;

        // One participant's player army is copied unit by unit, at each unit's available number,
        // into that participant's theatre army. The other participant receives the advantage
        // operations as won operations.
        Dictionary<MilitaryUnit, ArmyUnit> units = controller.Player.Army.Units;
        isLandBorderBetween = true;

        foreach (var next in advantageForPlayer)
        {
            riot.OperationsWon.Add(next);
        }

        foreach (var next in units.Values)
        {
            controller.CurrentArmy.AddUnits(next.UnitDeff, next.AviableNumber, false);
        }
    }

    /// <summary>
    /// Starts terrorism theatre on map. 
    /// Attacker is terrorism group
    /// </summary>
    /// <param name="ignoreTransportRequirements">Specified to true, will skip requirements for army transportation</param>
    public void StartTerrorismTheatre(bool ignoreTransportRequirements = false)
    {
        // The right participant is taken as the terror group, and its whole army is copied into
        // its theatre army. Terror wars start without a land border.
        warTheatre = new TheatreOfWar(this, TheatreOfWar.ConflictSide.Attacker);
        isLandBorderBetween = false;

        Army armyInst = warTheatre.RightSidePlayer.Player.Army;
        Dictionary<MilitaryUnit, ArmyUnit> terroristUnits = armyInst.Units;

        foreach (var next in terroristUnits.Values)
        {
            warTheatre.RightSidePlayer.CurrentArmy.AddUnits(next.UnitDeff, next.AviableNumber, true);
        }

        // Transport requirements are switched off for both armies together when
        // ignoreTransportRequirements is true.
        warTheatre.LeftSidePlayer.CurrentArmy.IgnoreTransportRequirements = ignoreTransportRequirements;
        warTheatre.RightSidePlayer.CurrentArmy.IgnoreTransportRequirements = ignoreTransportRequirements;
    }

    /// <summary>
    /// Заканчиваем войну
    /// </summary>
    public void EndTheatre()
    {
        // Stops the theatre and drops the reference, so Theatre is null afterwards and
        // theatre-dependent steps elsewhere are skipped. Calling it again does nothing.
        if (warTheatre != null)
        {
            warTheatre.TheatreStop();
            warTheatre = null;
        }
    }

    /// <summary>
    /// Закрывает войну
    /// </summary>
    public void FinishTheatre()
    {
        // Only sets theatreFinish, and only while a theatre exists. The theatre object is kept.
        if (warTheatre != null)
        {
            theatreFinish = true;
        }
    }
    #endregion
    #region Members_Operations

    /// <summary>
    /// Обрабатывает добавление новой страны в блок. (Срабатыват на каждую страну).  
    /// </summary>
    /// <param name="gp">Страна, добавленная в блок</param>
    public void CountryJointToBlock(GlobalPlayer gp)
    {
        // Ignores countries without a block. The side is chosen by whether the new block's leader
        // is among the attackers or the defenders. The newcomer gets war modifiers and embargoes
        // against every member of the opposite side, and the alliance modifier with every member
        // of its own side.
        Block memberOfBlock = gp.MemberOfBlock;
        if (memberOfBlock == null)
            return;

        if (Theatre != null)
        {
            Theatre.UpdateTheatreParticlesSides();
        }
        if (AttackersLider.PlayersInBlock.Contains(memberOfBlock.Leader))
        {
            foreach (GlobalPlayer nextPlayer in DefendersLider.PlayersInBlock)
            {
                RelationMod relMod = GlobalManager.Instance.relations.GetRelationClass(gp.ID, nextPlayer.ID);
                HandleEmbargo(gp, nextPlayer, true);
                HandleEmbargo(nextPlayer, gp, true);
                if (relMod != null)
                {
                    relMod.InWarMod = GlobalManager.Instance.relations.inWarRelation;
                }
            }
            foreach (GlobalPlayer nextPlayer in AttackersLider.PlayersInBlock)
            {
                RelationMod relMod = GlobalManager.Instance.relations.GetRelationClass(gp.ID, nextPlayer.ID);
                if (relMod != null)
                {
                    relMod.AlianceAtWarMod = GlobalManager.Instance.relations.alianceInWarRelation;
                }
            }
            // AddAttacker sets AttackersLider to the newcomer's block leader, after which the
            // theatre's sides and the left participant are refreshed.
            AddAttacker(gp);
            if (Theatre != null)
            {
                Theatre.UpdateTheatreSides();
                Theatre.LeftSidePlayer.BlockChanges();
            }
        }
        else if (DefendersLider.PlayersInBlock.Contains(memberOfBlock.Leader))
        {
            foreach (GlobalPlayer nextPlayer in AttackersLider.PlayersInBlock)
            {
                RelationMod relMod = GlobalManager.Instance.relations.GetRelationClass(gp.ID, nextPlayer.ID);

                HandleEmbargo(gp, nextPlayer, true);
                HandleEmbargo(nextPlayer, gp, true);
                if (relMod != null)
                {
                    relMod.InWarMod = GlobalManager.Instance.relations.inWarRelation;
                }
            }
            foreach (GlobalPlayer nextPlayer in DefendersLider.PlayersInBlock)
            {
                RelationMod relMod = GlobalManager.Instance.relations.GetRelationClass(gp.ID, nextPlayer.ID);
                if (relMod != null)
                {
                    relMod.AlianceAtWarMod = GlobalManager.Instance.relations.alianceInWarRelation;
                }
            }
            AddDefender(gp);
            if (Theatre != null)
            {
                Theatre.UpdateTheatreSides();
                Theatre.RightSidePlayer.BlockChanges();
            }
        }
        // Runs even when the block belongs to neither side. Travel is recalculated before the
        // leaders are re-read from their blocks.
        CalculateTravelPossibilities();
        UpdatePlayerReferences();
    }

    /// <summary>
    /// Обрабатывает выход страны из блока.
    /// </summary>
    /// <param name="gp">Страна, вышедшая из блока</param>
    public void CountryLeaveBlock(GlobalPlayer gp, GlobalPlayer lider)
    {
        // In an internal war whose defender is the leaving country's own riot, the war ends
        // without relation changes, the country leaves the leader's block, and a new riot starts
        // in its most unhappy province. Nothing else in this method runs in that case.
        if (IsInternalWar)
        {
            if (gp != lider && gp.RiotPlayer != null && !gp.RiotPlayer.NoneExist && gp.RiotPlayer == DefendersLider)
            {
                PlayerProvince province = gp.TotalUnhappy.ProvinceWithHighestUnhappyLevel;
                WarEnd(true, false);
                if (lider.MemberOfBlock != null)
                {
                    lider.MemberOfBlock.LeaveMember(gp, false);
                }
                // The province was read before the war ended and the membership changed, and its
                // CurrentUnhappy seeds the new riot.
                GlobalManager.Instance.riot.CreateRiot(gp, province, province.CurrentUnhappy);

                return;
            }
        }
        if (Theatre != null)
        {
            Theatre.UpdateTheatreParticlesSides();
        }
        // Handled only when the leaving country and lider are on the same side. The country's
        // units are recalled first, then its embargoes with the enemy are lifted, its war and
        // alliance modifiers are cleared, and after-war and after-alliance programs run for each
        // pair.
        if (AttackersLider.PlayersInBlock.Contains(gp) && AttackersLider.PlayersInBlock.Contains(lider))
        {
            RecallBlockMemberUnits(gp);

            foreach (GlobalPlayer nextPlayer in DefendersLider.PlayersInBlock)
            {
                RelationMod relMod = GlobalManager.Instance.relations.GetRelationClass(gp.ID, nextPlayer.ID);
                HandleEmbargo(gp, nextPlayer, false);
                HandleEmbargo(nextPlayer, gp, false);

                if (relMod != null)
                {
                    relMod.InWarMod = 0;
                    GlobalManager.Instance.programs.ImplememntHiddenProgram(gp, nextPlayer, Program.ProgramType.afterWarRelations);
                }
            }
            foreach (GlobalPlayer nextPlayer in AttackersLider.PlayersInBlock)
            {
                RelationMod relMod = GlobalManager.Instance.relations.GetRelationClass(gp.ID, nextPlayer.ID);
                if (relMod != null)
                {
                    relMod.AlianceAtWarMod = 0;
                    GlobalManager.Instance.programs.ImplememntHiddenProgram(gp, nextPlayer, Program.ProgramType.afterAlianceRelations);
                }
            }
            // Removes only the opposing leader from InWarWith, matching what WarStart added.
            gp.InWarWith.Remove(defendersLider);
            if (Theatre != null)
            {
                Theatre.LeftSidePlayer.BlockChanges();
            }
        }
        else if (DefendersLider.PlayersInBlock.Contains(gp) && DefendersLider.PlayersInBlock.Contains(lider))
        {
            RecallBlockMemberUnits(gp);

            foreach (GlobalPlayer nextPlayer in AttackersLider.PlayersInBlock)
            {
                RelationMod relMod = GlobalManager.Instance.relations.GetRelationClass(gp.ID, nextPlayer.ID);
                HandleEmbargo(gp, nextPlayer, false);
                HandleEmbargo(nextPlayer, gp, false);

                if (relMod != null)
                {
                    relMod.InWarMod = 0;
                    GlobalManager.Instance.programs.ImplememntHiddenProgram(gp, nextPlayer, Program.ProgramType.afterWarRelations);
                }
            }
            foreach (GlobalPlayer nextPlayer in DefendersLider.PlayersInBlock)
            {
                RelationMod relMod = GlobalManager.Instance.relations.GetRelationClass(gp.ID, nextPlayer.ID);
                if (relMod != null)
                {
                    relMod.AlianceAtWarMod = 0;
                    GlobalManager.Instance.programs.ImplememntHiddenProgram(gp, nextPlayer, Program.ProgramType.afterAlianceRelations);
                }
            }
            gp.InWarWith.Remove(attackersLider);
            if (Theatre != null)
            {
                Theatre.RightSidePlayer.BlockChanges();
            }
        }
        GlobalPlayer humanPlayer = GlobalManager.Instance.Player;
        // Recomputed from the leaders alone, so it becomes false when neither leader is the human
        // player.
        isPlayerWar = (AttackersLider == humanPlayer || DefendersLider == humanPlayer);
        CalculateTravelPossibilities();
    }

    /// <summary>
    /// Pulls the leaving member's units out of its side's theatre army. Nothing happens without a
    /// theatre or participant.
    /// </summary>
    private void RecallBlockMemberUnits(GlobalPlayer blockMember)
    {
        if (Theatre != null)
        {
            var theatrePart = Theatre.GetParticipator(blockMember);
            if (theatrePart != null)
            {
                theatrePart.CurrentArmy.RecallPlayerUnits(blockMember);
            }
        }
    }

    /// <summary>
    /// Adds player to war on side of attackers
    /// </summary>
    /// <param name="gp">Player, who will be joining war</param>
    public void AddAttacker(GlobalPlayer gp)
    {
        // The stored leader becomes gp's block leader, or gp itself when it has no block.
        AttackersLider = AddCoutryToWar(gp, AttackersLider);
    }

    /// <summary>
    /// Adds player to war on side of defenders
    /// </summary>
    /// <param name="gp">Player, who will be joining war</param>
    public void AddDefender(GlobalPlayer gp)
    {
        DefendersLider = AddCoutryToWar(gp, DefendersLider);
    }

    /// <summary>
    /// Returns gp's block leader, or gp itself when it has no block. Joining the human player sets
    /// isPlayerWar. InWarWith and relations are not touched here.
    /// </summary>
    GlobalPlayer AddCoutryToWar(GlobalPlayer gp, GlobalPlayer currLeader)
    {
        if (gp == GlobalManager.Instance.Player)
        {
            isPlayerWar = true;
        }
        if (gp.MemberOfBlock != null)
        {
            return gp.MemberOfBlock.Leader;
        }
        return gp;
    }

    /// <summary>
    /// Removes this war from RunningWars for every member of both sides and refreshes each member's
    /// politics. Null leaders are skipped.
    /// </summary>
    public void RemoveWarFromPlayers()
    {
        if (AttackersLider != null)
        {
            foreach (GlobalPlayer nextPlayer in AttackersLider.PlayersInBlock)
            {
                nextPlayer.RunningWars.Remove(this);
                nextPlayer.RefreshPoliticSystemParameters();
            }
        }
        if (DefendersLider != null)
        {
            foreach (GlobalPlayer nextPlayer in DefendersLider.PlayersInBlock)
            {
                nextPlayer.RunningWars.Remove(this);
                nextPlayer.RefreshPoliticSystemParameters();
            }
        }
    }

    /// <summary>
    /// Return true if specified is in different sides.
    /// </summary>
    /// <param name="player">Specified attacker player</param>
    /// <param name="other">Specified defender player</param>
    public bool CountriesIsInWar(GlobalPlayer player, GlobalPlayer other)
    {
        // True only when the two players are on opposite sides, in either order. Two members of
        // the same side give false, and both leaders must be set.
        if (player != null && other != null)
        {
            return (AttackersLider.PlayersInBlock.Contains(player) && DefendersLider.PlayersInBlock.Contains(other) ||
                    AttackersLider.PlayersInBlock.Contains(other) && DefendersLider.PlayersInBlock.Contains(player));
        }
        return false;
    }

    public bool CountryParticipateInThisWar(GlobalPlayer player)
    {
        // Checks membership through the leaders' block lists, so both leaders must be set.
        if (AttackersLider.PlayersInBlock.Contains(player))
            return true;
        if (DefendersLider.PlayersInBlock.Contains(player))
            return true;
        return false;
    }

    /// <summary>
    /// Sets new attackers leader
    /// </summary>
    /// <param name="newLeader">New leader</param>
    private void SetAttackersLider(GlobalPlayer newLeader)
    {
        // Moves the theatre participant that belonged to the old leader to the new one before
        // replacing the leader, so the theatre follows the attacking side.
        if (Theatre != null)
        {
            TheatreParticipator participator = Theatre.GetParticipator(AttackersLider);
            if (participator != null)
                participator.Player = newLeader;
        }
        AttackersLider = newLeader;
    }
    #endregion
    #region Nuclear

    /// <summary>
    /// Reads the per-side flag and, only when it is set, three values under keys formatted with
    /// playerId. Returns null otherwise, which LoadNuclearAttack treats as nothing to restore.
    /// </summary>
    NuclearAttackInfo LoadNuclearAttackInfo(string playerId, GlobalPlayer player, System.Runtime.Serialization.SerializationInfo info)
    {
        //Load nuclear prepartion data
        bool hasSetupNuclearAttack = info.GetBoolean(string.Format(IS_PREPARATION_SET, playerId));
        if (hasSetupNuclearAttack)
        {
            return new NuclearAttackInfo()
            {
                AttackID = info.GetString(string.Format(NUCLEAR_ATTACK_ID, playerId)),
                DaysToActivation = info.GetInt32(string.Format(DAYS_TO_ACTIVATION, playerId)),
                WarheadsUsed = info.GetInt32(string.Format(USED_WARHEADS, playerId))
            };
        }
        return null;
    }

    void SaveNuclearAttack(string playerId, GlobalPlayer player, System.Runtime.Serialization.SerializationInfo info)
    {
        // A preparation is saved only when it belongs to this war, so a preparation for another
        // war stores false here.
        NuclearAttackBase nukePrep = player.NuclearPotential.CurrentNuclearAttackPreparation;
        bool hasSetupNuclearAttack = nukePrep != null && nukePrep.CurrentWar == this;
        info.AddValue(string.Format(IS_PREPARATION_SET, playerId), hasSetupNuclearAttack);
        if (hasSetupNuclearAttack)
        {
            string attackId = nukePrep.UniqueID;
            int daysToActivation = nukePrep.DaysToActivation;
            int warheadsUsed = nukePrep.WarheadsUsedToAttack;

            info.AddValue(string.Format(NUCLEAR_ATTACK_ID, playerId), attackId);
            info.AddValue(string.Format(DAYS_TO_ACTIVATION, playerId), daysToActivation);
            info.AddValue(string.Format(USED_WARHEADS, playerId), warheadsUsed);
        }
    }

    /// <summary>
    /// Finds the saved attack by UniqueID among the attacks the player can currently use in this
    /// war, restores its countdown and warhead count, then registers it through
    /// LoadAttackPreparation. A saved ID with no match is dropped.
    /// </summary>
    void LoadNuclearAttack(GlobalPlayer player, NuclearAttackInfo attackInfo)
    {
        if (attackInfo == null)
            return;

        PlayerNuclearPotential nukePotential = player.NuclearPotential;
        List<NuclearAttackBase> availableAttacks = nukePotential.GetAvailableAttacks(this);

        var attackId = attackInfo.AttackID;
        NuclearAttackBase outAttack = availableAttacks.Find(tmpAttack => tmpAttack.UniqueID == attackId);
        if (outAttack != null)
        {
            outAttack.DaysToActivation = attackInfo.DaysToActivation;
            outAttack.WarheadsUsedToAttack = attackInfo.WarheadsUsed;

            nukePotential.LoadAttackPreparation(outAttack);
        }
    }

    /// <summary>
    /// Plain holder for one side's saved nuclear preparation between deserialization and
    /// ReloadReferences.
    /// </summary>
    class NuclearAttackInfo
    {
        public string AttackID { get; set; }
        public int DaysToActivation { get; set; }
        public int WarheadsUsed { get; set; }
    }
    #endregion
}
