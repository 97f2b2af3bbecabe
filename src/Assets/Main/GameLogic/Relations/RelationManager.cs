/*
 * Keeps one RelationMod per unordered pair of players in a dictionary keyed by HashReturn, and
 * fills its modifiers from culture, civilization, core provinces, political systems, militarism,
 * blocks, stock exchanges, warmonger scores and liberation. Create or AddNewPlayer build the map,
 * then UpdateRelation(true) recomputes every modifier and SetupHistoricalScenarioRelation overlays
 * scenario values. After Start registers the component with the global timer, each Tick calls
 * UpdateRelation(false), which walks a few rows of the pair matrix per tick using two cursor
 * fields and only re-checks critical-relation membership. The UpdateRelationsAfter* methods re-run
 * a single check over one player's pairs, and state is saved as binary or through a
 * RelationManagerDefinition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class RelationManager : MonoBehaviour, iSaver, ITick
{

    private static readonly int DaysInMonth = 30;

    public enum EnemyFriend { Neutral, Friend, Enemy };

    // see RelationMod
    // maximum amount of relation units that can be gained by military mobilization
    public int hightMilitarismLevel = 15;
    // maximum amount of relation units that can be gained if both players are highest military
    public float hightMilitarismRelationMod = 0.1f;

    public int updateLandConnectionsInterval = 30;

    [SerializeField]
    private int warmongerForProvinceLiberation = -1;

    /// <summary>
    /// Read-only view of the inspector value; this class never changes it.
    /// </summary>
    public int WarmongerForProvinceLiberation { get { return warmongerForProvinceLiberation; } }

    private int playersNr;

    /// <summary>
    /// Cached player count, refreshed by Create and AddNewPlayer; the update loops and the
    /// UpdateRelation cursors are bounded by it, so it must match Gplayers.Count before ticking.
    /// </summary>
    public int PlayersNr { get { return playersNr; } }

    public bool debugSwithCountry = false;

    public bool debugShowUnhappyBelowZero;

    public const float MIN_RELATION = 0.0f;

    public const float MAX_RELATION = 100.0f;

    public const float BASE_RELATION = 50.0f;
    // natural problems if cultures are different
    public float sameCulture;
    // and if cilvilzation is diffrent
    public float sameCivilization;

    // players have enemys provinces in core (as member)
    public float haveRequestToCoreProvince;
    // some provinces are enemy core provinces and have different culture
    // from current player or majoerity culture
    public float provinceUnheappyCulture;
    // provinces have different religion of enemy core provinces
    public float provinceUnheappyCivilization;

    public float joinLeaveBlockRelationsLeader; // join a block reduce relations with leader
    public float joinLeaveBlockRelationsMember; // join a block reduce relations with member - not used

    // an relation when countries are in war
    public float inWarRelation;
    // an relation when countries are in war and both countries are in alianec
    public float alianceInWarRelation;

    // bonus/malus of diplomacy relations
    public float enemyRelationLevel;
    /// <summary>
    /// Compared with a strict greater-than in IsFriend, so a relation exactly equal to it does not
    /// count as friendly.
    /// </summary>
    public float friendRelationLevlel;
    public float enemyOfMyEnemyFirenOfMyFriend;
    public float enemyOfMyFriend;

    // relations between leaders - only leaders!
    public float betweenBlockLeaders;

    // relations between stock exchages owners (if open)
    public float betweenStockExchangeOwners;

    public float toCountryWhoLiberate;
    public float toCountryFromWitchWasLiberated;

    /// <summary>
    /// One entry per unordered pair, keyed by HashReturn, so (A, B) and (B, A) share the same
    /// RelationMod; no entry exists for a player with itself.
    /// </summary>
    private Dictionary<int, RelationMod> relations = new Dictionary<int, RelationMod>();

    [SerializeField]
    public bool showCriticalRelationsDebug = false;

    // currently upadte country
    private int currCountryUpdate = 0;

    // currently update relation for coutry
    private int currRelationUpdate = 0;



    /// <summary>
    /// Sets how many pairs a non-full UpdateRelation pass aims for; it becomes countPerTick rows
    /// via ceil(value / playersNr), and a value of 0 or less turns every tick into a sweep of all
    /// rows.
    /// </summary>
    [SerializeField]
    [Tooltip("How many relation between stats will be updated in one tick. If 0 all relations will be updated in one tick")]
    private int relationsUpdatePerTick = 1;

    public RelationManager()
    {
    }

    // updatea relations beatween all country one times in N number of relations updates
    public bool UpdateLandBorders { get; set; }


    //--------------------------------------------------------CRITICAL RELATIONS------------------
    #region CRITICAL_RELATIONS

    [Header("Critical relations settings")]
    [SerializeField]
    [Tooltip("If relations between players are lower or equal this value, both players will be tested by condition")]
    private float criticalRelationsLimit = -1.0f;

    /// X - relations (0 - 100), Y - Probability (0 - 1)
    [SerializeField]
    [Tooltip("X - relations (0 - 100), Y - Probability (0 - 1)")]
    private AnimationCurve criticalRelationsEventProbability = new AnimationCurve();

    /// <summary>
    /// Exposed through CooldownBetweenPairEvent; it is not read anywhere in this class.
    /// </summary>
    [SerializeField]
    private int cooldownBetweenPairEvent = 1500;

    [SerializeField]
    public List<string> debugCriticalRelationsList = new List<string>();

    [HideInInspector]
	[SerializeField]
    #pragma warning disable 0649
    private List<PropertyCondition> criticalRelationsConditions = new List<PropertyCondition>();
    #pragma warning restore 0649

    /// <summary>
    /// Conditions folded left to right in CheckConditions; both players of a pair must pass them
    /// before the pair is put in the critical dictionary.
    /// </summary>
    public List<PropertyCondition> CriticalRelationsConditions
    {
        get { return criticalRelationsConditions; }
        set { criticalRelationsConditions = value; }
    }

	[SerializeField]
	[HideInInspector]
    #pragma warning disable 0649
    private WorldEventOption criticalRelationsOption = new WorldEventOption();
    #pragma warning restore 0649

    /// <summary>
    /// Start adds this option and a copy of it to CriticalRelationsEvent, so the event ends up with
    /// two options.
    /// </summary>
    public WorldEventOption CriticalRelationsOption
    {
        get { return criticalRelationsOption; }
        set { criticalRelationsOption = value; }
    }

	[SerializeField]
	[HideInInspector]
    #pragma warning disable 0649
    private WorldEvent criticalRelationsEvent = new WorldEvent();
    #pragma warning restore 0649

    public WorldEvent CriticalRelationsEvent
    {
        get { return criticalRelationsEvent; }
        set { criticalRelationsEvent = value; }
    }

    public AnimationCurve CriticalRelationsEventProbability
    {
        get { return criticalRelationsEventProbability; }
    }

    public int CooldownBetweenPairEvent
    {
        get { return cooldownBetweenPairEvent; }
    }

    private RelationManagerDefinition serializedDefinition = null;
    /// <summary>
    /// Owns the CriticalRelations dictionary that UpdateCriticalRelations adds pairs to and removes
    /// them from; it is created in Awake, so it exists before any tick.
    /// </summary>
    private RelationManagerCiritical criticalRelationManager = null;

    /// <summary>
    /// Same loop type is used to register in Start and to release in OnDestroy; the two must match
    /// or the object stays registered with the timer.
    /// </summary>
    static TimerLoop.Type timerLoopType = TimerLoop.Type.RelationUpdate;

    #endregion




    void Awake()
    {
        // Both helpers are made here rather than in field initialisers so they exist before Start
        // and before any Tick or Deserialize reaches them.
        serializedDefinition = new RelationManagerDefinition();
        criticalRelationManager = new RelationManagerCiritical(this);
    }

    void Start()
    {
        // Registration is what makes the timer call Tick; without it relations are refreshed only
        // by explicit calls.
        GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
        // Clearing first keeps repeated Start runs from piling up options; after the two adds the
        // event always has exactly two.
        CriticalRelationsEvent.options.Clear();
        CriticalRelationsEvent.AddOption(CriticalRelationsOption);
        CriticalRelationsEvent.AddOption(CriticalRelationsOption.GetCopyWithReferences());
        // Keeps the checking duration at no less than 2, so a configured 0 or 1 becomes 2.
        CriticalRelationsEvent.checkingDuration = Mathf.Max(2, CriticalRelationsEvent.checkingDuration);
        CriticalRelationsEvent.LoadLocalization();
    }

    void OnDestroy()
    {
        GlobalManager.Instance.timer.ReleaseObjectToUpdate(this, timerLoopType);
    }

    void Update()
    {
    }

    // \See Tick must be register in GlobalManager as object in update
    public void Tick()
    {
        // A partial pass: updateAll is false, so only a slice of rows is visited and only the
        // critical-relation check runs for them.
        UpdateRelation(false);
    }

    public void StartNew()
    {
        Create();
    }

    public void Clear()
    {
        // Resetting both cursors matters because a stale currCountryUpdate could point past a
        // smaller player count after a reload.
        relations.Clear();
        currCountryUpdate = 0;
        currRelationUpdate = 0;
    }

    public void ClearScenario()
    {
        Clear();
        // Clear must run first so Create does not skip pairs whose keys are still present.
        Create();
    }

    private int HashReturn(int firstPlayerId, int secondPlayerId)
    {
        // Orders the two IDs so the key ignores argument order: IDs 7 and 3 give 3 * 1000 + 7 =
        // 3007 either way. Keys stay distinct only while every ID is below 1000.
        return Mathf.Min(firstPlayerId, secondPlayerId) * 1000 + Mathf.Max(firstPlayerId, secondPlayerId);
    }

    public void AddNewPlayer(GlobalPlayer player)
    {
        List<GlobalPlayer> players = GlobalManager.Instance.Countries.Gplayers;
        // The new player is expected to already be in Gplayers; the loop also meets the player
        // itself, which AddPlayersRelation skips by the equality check.
        playersNr = players.Count;
        for (int i = 0; i < playersNr; i++)
        {
            GlobalPlayer otherPlayer = players[i];
            AddPlayersRelation(player, otherPlayer, true);
        }

        // Flags that land connections need recomputing, since the new player's borders are not yet
        // reflected in IsConnectedByLand.
        UpdateLandBorders = true;
    }

    private void Create()
    {
        List<GlobalPlayer> players = GlobalManager.Instance.Countries.Gplayers;
        playersNr = players.Count;
        // Visits every ordered pair; (i, j) and (j, i) map to the same key, so the ContainsKey
        // test in AddPlayersRelation keeps only the first and the diagonal is skipped.
        for (int i = 0; i < playersNr; i++)
        {
            for (int j = 0; j < playersNr; j++)
            {
                GlobalPlayer firstPlayer = players[i];
                GlobalPlayer secondPlayer = players[j];
                AddPlayersRelation(firstPlayer, secondPlayer, false);
            }
        }

        // Relations were added with newPlayer false, so their modifiers are still unset here; this
        // full pass runs SetupStartRelation and every other check once for each pair.
        UpdateRelation(true);
        // Runs after the full update so scenario friend or enemy values are set on the
        // RelationMods that already exist.
        SetupHistoricalScenarioRelation();
    }

    private void AddPlayersRelation(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer, bool newPlayer)
    {
        int hashVar = HashReturn(firstPlayer.ID, secondPlayer.ID);
        // Self pairs and pairs already in the map are ignored, so calling this twice for the same
        // two players is harmless.
        if (firstPlayer != secondPlayer && !relations.ContainsKey(hashVar))
        {
            RelationMod relationMod = new RelationMod(firstPlayer, secondPlayer);
            relations.Add(hashVar, relationMod);

            // Only AddNewPlayer asks for immediate start modifiers; Create leaves that to its
            // later UpdateRelation(true).
            if (newPlayer == true)
            {
                SetupStartRelation(firstPlayer, secondPlayer, relationMod);
            }
        }
    }

    private void SetupHistoricalScenarioRelation()
    {
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;
        Scenario scenario = GlobalManager.Instance.Scenario;
        List<Scenario.HistoricRelation> countriesForHistoricalRelation = scenario.countriesForHistoricalRelation;
        foreach (Scenario.HistoricRelation historicRelation in countriesForHistoricalRelation)
        {

            GlobalPlayer firstCountry = countriesProvider.GetPlayerFromCountryId(historicRelation.firstCountry);
            GlobalPlayer secondCountry = countriesProvider.GetPlayerFromCountryId(historicRelation.secondCountry);

            float customRelation = 0.0f;

            // Every relation type other than Friend falls to the enemy default.
            if (historicRelation.relationType == Scenario.HistoricRelationType.Friend)
            {
                customRelation = scenario.defaultHistoricFriendRelation;
            }
            else
            {
                customRelation = scenario.defaultHistoricEnemyRelation;
            }

            // An override replaces whichever default was picked above.
            if (historicRelation.overrideRelation)
            {
                customRelation = historicRelation.cutomRelation;
            }

            // Entries naming a missing country, or the same country twice, are skipped.
            if (firstCountry != null && secondCountry != null && firstCountry != secondCountry)
            {
                RelationMod relationMod = GetRelationClass(firstCountry.ID, secondCountry.ID);
                relationMod.HistoricEnemyFriend = customRelation;
            }
        }
    }

    private void SetupStartRelation(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer, RelationMod relationModifier)
    {
        if (firstPlayer == null || secondPlayer == null || relationModifier == null)
        {
            return;
        }

        float relation = BASE_RELATION;

        // The three modifiers are reset before accumulating, so calling this again recomputes them
        // instead of adding on top of old values.
        relationModifier.SameCultureMod = 0.0f;
        relationModifier.SameCivilMod = 0.0f;
        relationModifier.CoreToProvinceMod = 0.0f;

        bool civilizationSkip = false;
        bool cultureSkip = false;
        foreach (Culture culture in firstPlayer.Country.CurrentCultures)
        {
            if (NullCheck.IsNull(culture, string.Format("Could not add relations. Culture in {0} is Null", firstPlayer.Country.interialName)))
            {
                continue;
            }

            // Each flag lets the bonus be added at most once however many cultures match; for
            // example two shared cultures still add sameCulture only once.
            if (cultureSkip == false && secondPlayer.Country.CultureInCountry(culture))
            {
                relation += sameCulture;

                relationModifier.SameCultureMod += sameCulture;

                cultureSkip = true;
            }
            if (civilizationSkip == false && secondPlayer.Country.CivilizationInCountry(culture.CurrentCivilization))
            {
                relation += sameCivilization;

                relationModifier.SameCivilMod += sameCivilization;
                civilizationSkip = true;
            }

            // Stops scanning once both bonuses are found, since nothing more can be added.
            if (civilizationSkip == true && cultureSkip == true)
            {
                break;
            }
        }


        // Core claims are counted per province and in both directions: if A holds two provinces in
        // B's core and B holds one in A's core, CoreToProvinceMod gets haveRequestToCoreProvince
        // three times.
        foreach (PlayerProvince line in firstPlayer.Provinces)
        {
            if (line != null && secondPlayer.Country.ProvinceInCountryCore(line.Prov.id) == true)
            {
                relation += haveRequestToCoreProvince;

                relationModifier.CoreToProvinceMod += haveRequestToCoreProvince;
            }
        }

        foreach (PlayerProvince line in secondPlayer.Provinces)
        {
            if (line != null && firstPlayer.Country.ProvinceInCountryCore(line.Prov.id) == true)
            {
                relation += haveRequestToCoreProvince;
                relationModifier.CoreToProvinceMod += haveRequestToCoreProvince;
            }
        }
    }

    public void SaveState(BinaryWriter bw)
    {
        // Layout is a count followed by, for each pair, the first ID, the second ID, then the
        // RelationMod's own data; LoadState reads the same order.
        bw.Write(relations.Count);
        foreach (KeyValuePair<int, RelationMod> relationDesc in relations)
        {
            bw.Write(relationDesc.Value.FirstPlayerID);
            bw.Write(relationDesc.Value.SecondPlayerID);

            int hashVal = HashReturn(relationDesc.Value.FirstPlayerID, relationDesc.Value.SecondPlayerID);

            relationDesc.Value.SaveState(bw);

        }
    }

    public void LoadState(BinaryReader br)
    {
        int mapsize = br.ReadInt32();

        for (int i = 0; i < mapsize; ++i)
        {
            int firstID = br.ReadInt32();
            int secondID = br.ReadInt32();

            // Players are looked up by the saved IDs, so the player list must already be loaded
            // with the same IDs before this runs.
            GlobalPlayer firstPLayer = GlobalManager.Instance.Countries.GetPlayerFromId(firstID);
            GlobalPlayer secondPLayer = GlobalManager.Instance.Countries.GetPlayerFromId(secondID);
            RelationMod relation = new RelationMod(firstPLayer, secondPLayer);
            relation.LoadState(br);

            int hashVal = HashReturn(relation.FirstPlayerID, relation.SecondPlayerID);
            // no problems with overwriting old values - anyway DataLoader create new instance every time
            relations.Add(hashVal, relation);

        }
    }

    public void GetPlayersWithCasusBelli(GlobalPlayer player, List<GlobalPlayer> casusBelliPlayers)
    {
        // The caller's list is cleared and refilled, so the same list can be reused between calls.
        casusBelliPlayers.Clear();

        List<GlobalPlayer> players = GlobalManager.Instance.Countries.Gplayers;

        Country country = player.Country;

        for (int iPlayer = 0; iPlayer < players.Count; ++iPlayer)
        {
            GlobalPlayer otherPlayer = players[iPlayer];
            // The player itself is skipped; the check is one-directional, asking whether the other
            // player holds a province in this player's cores.
            if (otherPlayer != player && CheckCasusBelli(player, otherPlayer))
            {
                casusBelliPlayers.Add(otherPlayer);
            }
        }
    }

    public bool CheckCasusBelli(GlobalPlayer initiatorPlayer, GlobalPlayer otherPlayer)
    {
        if (initiatorPlayer == null || otherPlayer == null)
        {
            return false;
        }

        bool casusBelli = false;

        Country initiatorCountry = initiatorPlayer.Country;

        // Stops at the first held province that lies in the initiator's cores; provinces with no
        // Prov are ignored.
        for (int num = 0; num < otherPlayer.Provinces.Count; ++num)
        {
            PlayerProvince otherProvince = otherPlayer.Provinces[num];

            if (otherProvince == null || otherProvince.Prov == null)
            {
                continue;
            }

            bool inCore = initiatorCountry.ProvinceInCountryCore(otherProvince.Prov.id);

            if (inCore == true)
            {
                casusBelli = true;
                break;
            }
        }

        return casusBelli;
    }

    public bool IsFriend(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer)
    {
        return (GetRelation(firstPlayer.ID, secondPlayer.ID) > friendRelationLevlel);
    }

    public bool IsEnemy(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer)
    {
        // Strict less-than, so a relation equal to enemyRelationLevel is neither enemy here nor
        // friend in IsFriend unless the levels overlap.
        return (GetRelation(firstPlayer.ID, secondPlayer.ID) < enemyRelationLevel);
    }

    public float GetPlayerRelation(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer)
    {
        if (firstPlayer == null || secondPlayer == null)
        {
            // A null player reads as 0, the same value GetRelation gives for a pair with no entry.
            return 0;
        }
        return GetRelation(firstPlayer.ID, secondPlayer.ID);
    }

    public string GetPlayerRelationString(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer)
    {
        // F0 rounds to a whole number, for example 63.6 shows as 64; a player paired with itself
        // gives an empty string.
        if (firstPlayer != secondPlayer)
            return GetPlayerRelation(firstPlayer, secondPlayer).ToString("F0");
        return string.Empty;
    }

    public void AddPlayerRelation(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer, float value)
    {
        if (firstPlayer == null || secondPlayer == null)
        {
            return;
        }
        RelationMod tmpMod = GetRelationClass(firstPlayer.ID, secondPlayer.ID);
        if (tmpMod != null)
        {
            // Adds to the dynamic part, so repeated calls accumulate.
            tmpMod.RelationDyn += value;
        }
    }

    public void AddPlayerBlockRelation(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer, float value, bool isDynamic = false)
    {
        if (firstPlayer == null || secondPlayer == null)
        {
            return;
        }
        RelationMod tmpMod = GetRelationClass(firstPlayer.ID, secondPlayer.ID);
        if (tmpMod != null)
        {
            // The dynamic flag picks between accumulating into RelationBlockDynamic and replacing
            // RelationBlock outright.
            if (isDynamic == true)
            {
                tmpMod.RelationBlockDynamic += value;
            }
            else
            {
                tmpMod.RelationBlock = value;
            }
        }
    }

    public void ClearSpyBlockRelation(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer)
    {
        if (firstPlayer == null || secondPlayer == null)
        {
            return;
        }
        RelationMod tmpMod = GetRelationClass(firstPlayer.ID, secondPlayer.ID);
        if (tmpMod != null)
        {
            // Resets the value that AddPlayerSpyBlockRelation accumulates.
            tmpMod.BlockSpyOperation = 0.0f;
        }
    }

    public void AddPlayerSpyBlockRelation(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer, float value)
    {
        if (firstPlayer == null || secondPlayer == null)
        {
            return;
        }
        RelationMod tmpMod = GetRelationClass(firstPlayer.ID, secondPlayer.ID);
        if (tmpMod != null)
        {
            tmpMod.BlockSpyOperation += value;
        }
    }

    private float GetRelation(int firstPLayerId, int secondPlayerId)
    {
        // A player paired with itself reads as MAX_RELATION, 100, while a pair with no entry reads
        // as 0.
        if (firstPLayerId == secondPlayerId)
        {
            return MAX_RELATION;
        }

        RelationMod relationMod = GetRelationClass(firstPLayerId, secondPlayerId);

        if (relationMod != null)
        {
            return GetRelationClass(firstPLayerId, secondPlayerId).Relation;
        }
        else
        {
            return 0;
        }
    }

    public RelationMod GetRelationClass(int firstPlayer, int secondPlayer)
    {
        // Self pairs return null because the map never holds them; callers test for null.
        if (firstPlayer == secondPlayer)
        {
            return null;
        }
        int index = HashReturn(firstPlayer, secondPlayer);
        RelationMod ret = null;
        relations.TryGetValue(index, out ret);
        return ret;
    }

    public void UpdateRelation(bool updateAll)
    {
        // The two cursor fields survive between ticks so each call resumes where the previous one
        // stopped.
        int updatePerTick = relationsUpdatePerTick;
        if (updatePerTick <= 0)
        {
            // With 0 or less every pair is in range and the cursors restart, so every row is
            // covered in one call.
            updatePerTick = playersNr * playersNr;
            currCountryUpdate = 0;
            currRelationUpdate = 0;
        }
        // Converts the pair budget into whole rows: with 10 players and the default 1, ceil(1 /
        // 10) = 1 row per tick; with 25, ceil(2.5) = 3 rows.
        int countPerTick = Mathf.CeilToInt(updatePerTick / (float)playersNr);

        int currPlayerFromUpdate;
        int currPlayerTo;
        int currPlayerInUpdate;
        int currRelationTo;

        if (updateAll == true)
        {
            currPlayerFromUpdate = 0;
            currPlayerTo = playersNr;
            currPlayerInUpdate = 0;
            currRelationTo = playersNr;
        }
        else
        {
            // Moves to the next row once the previous call filled the pair count for the current
            // one.
            if (currRelationUpdate >= playersNr)
            {
                currCountryUpdate++;
                currRelationUpdate = 0;
            }
            currPlayerInUpdate = currRelationUpdate;
            currRelationTo = Mathf.Min(currPlayerInUpdate + Mathf.Min(updatePerTick, playersNr), playersNr);


            // Wraps back to the first row after the last one, so the partial updates cycle over
            // all players forever.
            if (currCountryUpdate >= playersNr)
                currCountryUpdate = 0;


            currPlayerFromUpdate = currCountryUpdate;
            currPlayerTo = Mathf.Min(currPlayerFromUpdate + countPerTick, playersNr);
        }



        // Loop indices are passed to GetRelationClass as player IDs, and j starts at i so each
        // unordered pair is visited once per row.
        for (int i = currPlayerFromUpdate; i < currPlayerTo; i++)
        {
            for (int j = i; j < playersNr; j++)
            {
                if (i != j)
                {
                    RelationMod relationModifier = GetRelationClass(i, j);
                    if (relationModifier != null)
                    {
                        GlobalPlayer firstPlayer = relationModifier.FirstPlayer;
                        GlobalPlayer secondPlayer = relationModifier.SecondPlayer;

                        if (firstPlayer != null && secondPlayer != null)
                        {
                            UpdateRelatioBetweenCountries(relationModifier, firstPlayer, secondPlayer, updateAll);
                        }
                    }
                }

                // Counts every inner step, including i equal to j, so a row of k remaining pairs
                // adds k to the count. With 4 players row 0 adds 4 and advances the row at once,
                // while row 1 adds 3 and needs a second tick to reach 4.
                currRelationUpdate++;
            }

            if (currRelationUpdate >= playersNr)
            {
                currCountryUpdate++;
                currRelationUpdate = 0;
            }


            currPlayerInUpdate = currRelationUpdate;
            currRelationTo = Mathf.Min(currPlayerInUpdate + Mathf.Min(updatePerTick, playersNr), playersNr);
            if (currRelationUpdate >= currRelationTo)
            {
                break; // inner updates to be done for a country
            }
            else
            {
                // In a full pass the count restarts for each row, so a short row does not carry
                // leftover steps into the next one.
                if (updateAll == true)
                {
                    currRelationUpdate = 0;
                }
            }
        }
    }

    public void UpdateLandConnections()
    {
        // Player indices are used as IDs here too; each unordered pair is visited once and gets
        // its IsConnectedByLand flag recomputed.
        for (int i = 0; i < playersNr; i++)
        {
            for (int j = i; j < playersNr; j++)
            {
                if (i != j)
                {
                    RelationMod relationModifier = GetRelationClass(i, j);
                    if (relationModifier != null)
                    {
                        GlobalPlayer firstPlayer = relationModifier.FirstPlayer;
                        GlobalPlayer secondPlayer = relationModifier.SecondPlayer;

                        if (firstPlayer != null && secondPlayer != null)
                        {
                            relationModifier.IsConnectedByLand = CheckLandConnection(firstPlayer, secondPlayer);
                        }
                    }
                }
            }
        }
        // Clears the flag set by AddNewPlayer once every pair has been rechecked.
        UpdateLandBorders = false;
    }

    public void UpdateRelationsAfterChangeCulture(GlobalPlayer player)
    {
        // Culture and core-province changes both rerun SetupStartRelation, which recomputes the
        // culture, civilization and core modifiers together.
        UpdateRelationsAfterEvent(player, SetupStartRelation);
    }

    public void UpdateRelationsAfterChangeCoreProvince(GlobalPlayer player)
    {
        UpdateRelationsAfterEvent(player, SetupStartRelation);
    }

    public void UpdateRelationsAfterChangeMilitarism(GlobalPlayer player)
    {
        UpdateRelationsAfterEvent(player, CheckMilitarismRelation);
    }

    public void UpdateRelationsAfterChangePoliticSystem(GlobalPlayer player)
    {
        UpdateRelationsAfterEvent(player, CheckDemocracyWithOtherSystemsRelation);
    }

    public void UpdateRelationsAfterChangeBlockLeader(GlobalPlayer player)
    {
        UpdateRelationsAfterEvent(player, CheckBlockLeadersRelation);
    }

    public void UpdateRelationsAfterChangeStockExchange(GlobalPlayer player)
    {
        UpdateRelationsAfterEvent(player, CheckStockExchangeRelations);
    }

    public void UpdateRelationsAfterChangeWarmonger(GlobalPlayer player)
    {
        UpdateRelationsAfterEvent(player, CheckBadBoyRelation);
    }

    public void UpdateRelationsAfterEvent(GlobalPlayer player, Action<GlobalPlayer, GlobalPlayer, RelationMod> action)
    {
        if (player == null)
            return;

        int iPlayer = player.ID;
        // Indices are used as IDs, so the changed player is matched against every other ID from 0
        // to playersNr - 1.
        for (int otherPlayer = 0; otherPlayer < playersNr; otherPlayer++)
        {
            if (otherPlayer != iPlayer)
            {
                RelationMod relationModifier = GetRelationClass(otherPlayer, iPlayer);
                if (relationModifier != null)
                {
                    GlobalPlayer firstPLayer = relationModifier.FirstPlayer;
                    GlobalPlayer secondPlayer = relationModifier.SecondPlayer;

                    if (firstPLayer != null && secondPlayer != null)
                    {
                        GlobalPlayer relationCountrySecond = (firstPLayer == player) ? secondPlayer : firstPLayer;
                        // The action receives the pair in its stored order, which may put the
                        // changed player second; every check used here treats both sides
                        // symmetrically.
                        action(firstPLayer, secondPlayer, relationModifier);
                    }
                }
            }
        }
    }

    public void UpdateRelatioBetweenCountries(RelationMod relationModifier, GlobalPlayer firstPlayer, GlobalPlayer secondPlayer, bool checkAllRelations)
    {
        // Modifiers are recomputed only on full passes; the per-tick partial passes skip straight
        // to the critical-relation check.
        if (checkAllRelations == true)
        {
            SetupStartRelation(firstPlayer, secondPlayer, relationModifier);
            CheckDemocracyWithOtherSystemsRelation(firstPlayer, secondPlayer, relationModifier);
            CheckMilitarismRelation(firstPlayer, secondPlayer, relationModifier);
            CheckBlockLeadersRelation(firstPlayer, secondPlayer, relationModifier);
            CheckStockExchangeRelations(firstPlayer, secondPlayer, relationModifier);
            CheckBadBoyRelation(firstPlayer, secondPlayer, relationModifier);
            // Liberation is recalculated only here, in full passes; there is no
            // UpdateRelationsAfter method for it.
            CheckLiberatorRelation(firstPlayer, secondPlayer, relationModifier);
        }


        UpdateCriticalRelations(firstPlayer, secondPlayer, relationModifier);
    }

    private void UpdateCriticalRelations(GlobalPlayer player, GlobalPlayer otherPlayer, RelationMod relationMod)
    {


        // Pairs that include a human player never enter the critical dictionary; an existing entry
        // for such a pair is left untouched, because the method returns before the removal branch.
        if (player == otherPlayer || player.IsHumanPlayer || otherPlayer.IsHumanPlayer || relationMod == null)
            return;

        if (relationMod.FirstPlayer == null || relationMod.SecondPlayer == null)
            return;

        Dictionary<int, RelationMod> criticalRelationDictionary = criticalRelationManager.CriticalRelations;

        int hash = HashReturn(player.ID, otherPlayer.ID);
        RelationMod temporaryMod = null;

        // Remembering whether the pair is already listed lets the code below only add on a new
        // match and only remove on a lost one, so Add never sees a duplicate key.
        bool containsKey = criticalRelationDictionary.TryGetValue(hash, out temporaryMod);

        // check critical limits
        bool criticalCondition = relationMod.Relation <= criticalRelationsLimit;

        bool validForCriticalRelationEvent = false;

        if (criticalCondition == true)
        {
            bool playerValidForCondition = CheckConditions(player);

            bool otherPlayerValidForCondition = false;

            // The second player is tested only when the first passes, since the result needs both.
            if (playerValidForCondition == true)
                otherPlayerValidForCondition = CheckConditions(otherPlayer);

            validForCriticalRelationEvent = playerValidForCondition && otherPlayerValidForCondition;
        }

        // A pair with a player flagged NoneExist is never valid, whatever its relation, so it is
        // dropped from the dictionary on its next check.
        if (player.NoneExist || otherPlayer.NoneExist)
        {
            validForCriticalRelationEvent = false;
        }

        if (validForCriticalRelationEvent == true && containsKey == false)
        {
            criticalRelationDictionary.Add(hash, relationMod);
        }
        else if (validForCriticalRelationEvent == false && containsKey == true)
        {
            criticalRelationDictionary.Remove(hash);
        }

    }

    private bool CheckConditions(GlobalPlayer player)
    {
        bool ret = true;
        bool first = true;


        if (player == null)
            return false;

        if (player.NoneExist)
            return false;


        // Folds left to right with no precedence. The first condition sets the result either way,
        // because true AND x equals x. For A (false), then B OR (true), then C AND (false): false,
        // then true, then false. An empty list gives true.
        foreach (PropertyCondition condition in CriticalRelationsConditions)
        {
            bool tempRet = condition.CheckCondition(player);
            if (condition.ConditionConjunction == PropertyCondition.Conjunction.AND)
            {
                ret = ret && tempRet;
            }
            else
            {
                if (first == true)
                {
                    ret = tempRet;
                }
                else
                {
                    ret = ret || tempRet;
                }
            }
            first = false;
        }
        return ret;
    }

    public bool CheckLandConnection(GlobalPlayer firstPlayer, GlobalPlayer otherPlayer)
    {
        bool landConnection = false;
        List<GlobalPlayer> playersFirstBlock = firstPlayer.PlayersInBlock;
        List<GlobalPlayer> playersSeconBlock = otherPlayer.PlayersInBlock;

        // The break leaves only the inner loop; once any member of one block borders any member of
        // the other the result stays true. An empty block list gives false.
        for (int first = 0; first < playersFirstBlock.Count; first++)
        {
            GlobalPlayer firstPlayerFromFirstBlock = playersFirstBlock[first];
            for (int second = 0; second < playersSeconBlock.Count; second++)
            {
                GlobalPlayer secondPlayerFromSecondBlock = playersSeconBlock[second];
                if (firstPlayerFromFirstBlock.HasAdjacentProvinces(secondPlayerFromSecondBlock))
                {
                    landConnection = true;
                    break;
                }
            }
        }
        return landConnection;
    }

    private void CheckDemocracyWithOtherSystemsRelation(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer, RelationMod relationModifier)
    {
        // Each flag is true if either side has that system, so a pair of one democracy and one
        // authoritarian state sets dem and auth.
        bool dem = firstPlayer.CurrentPoliticalSystem == PoliticSystem.Type.Democracy || secondPlayer.CurrentPoliticalSystem == PoliticSystem.Type.Democracy;
        bool auth = firstPlayer.CurrentPoliticalSystem == PoliticSystem.Type.Autoritarism || secondPlayer.CurrentPoliticalSystem == PoliticSystem.Type.Autoritarism;
        bool totl = firstPlayer.CurrentPoliticalSystem == PoliticSystem.Type.Totalitarim || secondPlayer.CurrentPoliticalSystem == PoliticSystem.Type.Totalitarim;

        relationModifier.DemocracyToOtherMod = 0;

        // The modifier comes from the non-democratic system's entry, indexed by its enum value.
        // Two democracies, or two non-democracies, leave it at 0.
        if (dem == true && auth == true)
        {
            float modifier = GlobalManager.Instance.voting.politicSystems[(int)PoliticSystem.Type.Autoritarism].democraciesRelationModifier;
            relationModifier.DemocracyToOtherMod = modifier;
        }
        else if (dem == true && totl == true)
        {
            float modifier = GlobalManager.Instance.voting.politicSystems[(int)PoliticSystem.Type.Totalitarim].democraciesRelationModifier;
            relationModifier.DemocracyToOtherMod = modifier;
        }
    }

    private void CheckMilitarismRelation(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer, RelationMod relationModifer)
    {
        relationModifer.HightMilitarismMod = 0.0f;

        // One highly militarist side is enough, and the bonus is the fixed
        // hightMilitarismRelationMod rather than scaled by how high the value is.
        if (firstPlayer.Militarism.ParameterValueClamped > hightMilitarismLevel || secondPlayer.Militarism.ParameterValueClamped > hightMilitarismLevel)
        {
            relationModifer.HightMilitarismMod = hightMilitarismRelationMod;
        }
    }

    private void CheckBadBoyRelation(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer, RelationMod relationModifier)
    {
        relationModifier.HightBadBoyMod = 0.0f;

        float fBadBoy = firstPlayer.BadBoy.GetRelationFormWarmonger(secondPlayer);
        float sBadBoy = secondPlayer.BadBoy.GetRelationFormWarmonger(firstPlayer);

        // Warmonger penalties from both directions are summed into one modifier.
        float badBoyMod = fBadBoy + sBadBoy;

        
        // Sums smaller than MAX_RELATION * 0.001 = 0.1 in magnitude are dropped: 0.06 + 0.03 =
        // 0.09 becomes 0, while -0.12 is kept.
        if (Mathf.Abs(badBoyMod) < (MAX_RELATION * minimumBadBoyRelation))
            badBoyMod = 0.0f;

        relationModifier.HightBadBoyMod = badBoyMod;
    }

    private float minimumBadBoyRelation = 0.001f;

    private void CheckStockExchangeRelations(GlobalPlayer firstPlayer, GlobalPlayer secondPlayer, RelationMod relationModifier)
    {
        // Both players need an open stock exchange; if either is closed the modifier is reset to
        // 0.
        bool condition = firstPlayer.Economy.StockExchange.IsStockExchangeOpen && secondPlayer.Economy.StockExchange.IsStockExchangeOpen;
        relationModifier.StockExchangeMod = (condition == true) ? betweenStockExchangeOwners : 0.0f;
    }

    private void CheckBlockLeadersRelation(GlobalPlayer firstPLayer, GlobalPlayer secondPlayer, RelationMod relationModifier)
    {
        relationModifier.BetweenBlockLeadersMod = 0.0f;
        // Applies only when the two are in different blocks and each leads its own block; members
        // that are not leaders get 0.
        if (firstPLayer.MemberOfBlock != null && secondPlayer.MemberOfBlock != null && firstPLayer.MemberOfBlock != secondPlayer.MemberOfBlock && firstPLayer.MemberOfBlock.IsPlayerLeader(firstPLayer) && secondPlayer.MemberOfBlock.IsPlayerLeader(secondPlayer))
        {
            relationModifier.BetweenBlockLeadersMod = betweenBlockLeaders;
        }
    }

    public void CheckLiberatorRelation(GlobalPlayer firstPLayer, GlobalPlayer secondPlayer, RelationMod relationModifier)
    {
        // Checked in both directions, so it does not matter which side of the stored pair was the
        // liberator; the old-owner check below works the same way.
        if (firstPLayer.PlayerLiberator == secondPlayer || secondPlayer.PlayerLiberator == firstPLayer)
        {
           relationModifier.ToCountryLiberator = toCountryWhoLiberate;
        }
        else
        {
            relationModifier.ToCountryLiberator = 0.0f;
        }
        if (firstPLayer.PlayerOldOwner == secondPlayer || secondPlayer.PlayerOldOwner == firstPLayer)
        {
            relationModifier.ToLiberatedCountryOldOwner = toCountryFromWitchWasLiberated;
        }
        else
        {
            relationModifier.ToLiberatedCountryOldOwner = 0.0f;
        }
    }

    #region SERIALIZATION

    public void Serialize(FileStream stream, IFormatter formatter)
    {
        // The definition list is filled from the live map just before writing, so the serialized
        // data matches the current relations.
        CopyValuesToDefinition();
        formatter.Serialize(stream, serializedDefinition);
    }

    public void Deserialize(FileStream stream, IFormatter formatter)
    {
        // The definition is replaced by the one read from the stream before its values are applied
        // to existing pairs.
        serializedDefinition = (RelationManagerDefinition)formatter.Deserialize(stream);

        LoadValuesFromDefinition();
    }

    private void CopyValuesToDefinition()
    {
        List<RelationMod> definitionRelations = serializedDefinition.DeserializedRelations;

        int i = 0;
        foreach (RelationMod relation in relations.Values)
        {
            // Reuses list slots in the map's enumeration order and appends once the list runs out,
            // so the same definition object can be serialized again.
            if (i + 1 > definitionRelations.Count)
            {
                definitionRelations.Add(relation);
            }
            else
            {
                definitionRelations[i] = relation;
            }

            i++;
        }
    }

    private void LoadValuesFromDefinition()
    {
        List<RelationMod> definitionRelations = serializedDefinition.DeserializedRelations;

        foreach (RelationMod relation in definitionRelations)
        {
            // Pairs in the stream that have no live entry are skipped, so the map must be built
            // with Create or LoadState before deserializing.
            RelationMod findRelation = GetRelationClass(relation.FirstPlayerID, relation.SecondPlayerID);
            if (findRelation != null)
            {
                findRelation.CopyTo(relation);
            }
        }

        // A full recompute and the historic overlay follow, so modifiers derived from the current
        // world replace stale values.
        UpdateRelation(true);
        SetupHistoricalScenarioRelation();
    }

    #endregion SERIALIZATION
}
