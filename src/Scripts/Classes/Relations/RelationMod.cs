/*
 * Holds the relationship state between two players as a fixed list of float modifiers and sums
 * them into a Relation score clamped to 0..100. RelationMod has two ways to persist. SaveState and
 * LoadState write enemyFriend and every modifier to a binary stream in enum order. The
 * ISerializable path stores only the dynamic modifier and the time of the last critical event.
 * RelationManagerDefinition wraps a list of RelationMod for the ISerializable path, writing a
 * count and then each entry under an indexed key.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Serializes a list of RelationMod as a count plus one key per element.
/// </summary>
[Serializable]
public class RelationManagerDefinition : ISerializable
{
    /// <summary>
    /// Keys become "relation0", "relation1" and so on, matching the list indices.
    /// </summary>
    private const string RELATION_FORMAT = "relation{0}";
    private const string PLAYERS_COUNT = "PLAYERS_COUNT";

    private List<RelationMod> deserializedRelations;

    public RelationManagerDefinition()
    {
        if (deserializedRelations == null)
        {
            deserializedRelations = new List<RelationMod>();
        }
    }

    /// <summary>
    /// Rebuilds the list by reading PLAYERS_COUNT and then each indexed entry, and a count of 0
    /// gives an empty list. The list is padded with nulls first so the indexed assignment below has
    /// a slot for every key.
    /// </summary>
    public RelationManagerDefinition(SerializationInfo info, StreamingContext context)
    {
        int count = info.GetInt32(PLAYERS_COUNT);
        if (deserializedRelations == null)
        {
            deserializedRelations = new List<RelationMod>(count);
        }

        // The field is always newly created here, so delta equals count. For example, a count of 3
        // adds three nulls and then reads relation0 through relation2.
        int delta = count - deserializedRelations.Count;
        if (delta > 0)
        {
            for (int i = 0; i < delta; i++)
            {
                deserializedRelations.Add(null);
            }
        }

        Type relationType = typeof(RelationMod);
        for (int i = 0; i < deserializedRelations.Count; i++)
        {
            deserializedRelations[i] = (RelationMod)info.GetValue(string.Format(RELATION_FORMAT, i), relationType);
        }
    }

    public List<RelationMod> DeserializedRelations
    {
        get{ return deserializedRelations; }
    }

    /// <summary>
    /// The count is written first so the deserializing constructor knows how many indexed keys to
    /// read back.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        int count = deserializedRelations.Count;
        info.AddValue(PLAYERS_COUNT, count);
        for (int i = 0; i < count; i++)
        {
            RelationMod mod = deserializedRelations[i];
            info.AddValue(string.Format(RELATION_FORMAT, i), mod);
        }
    }
}

[Serializable]
public class RelationMod : iSaver, ISerializable {
    /// <summary>
    /// Each value is also the index into mods, so the values must stay consecutive from 0. Adding a
    /// member grows mods and changes the SaveState layout.
    /// </summary>
    public enum ModifierType
    {
        Dynamic = 0,
        Block = 1,
        EnemyFriend = 2,
        Culture = 3,
        Civlization = 4,
        CoreProvince = 5,
        DemocracyOthers = 6,
        HightMilitarism = 7,
        Trade = 8,
        InWar = 9,
        AlianceInWar = 10,
        HightBadBoy = 11,
        BetweenLeaders = 12,
        ToLiberator = 13,
        HistoricEnemyFriend = 14,
        ToLiberatedCountryOldOwner = 15,
        StockExchange = 16,
        BlockSpyOperation = 17,
        BlockDynamic = 18
    }

    private const string FIRST_PLAYER_ID = "FIRST_PLAYER_ID";
    private const string SECOND_PLAYER_ID = "SECOND_PLAYER_ID";
    private const string ENEMY_FRIEND_ENUM = "ENEMY_FRIEND_ENUM";
    private const string RELATION_DYNAMIC = "RELATION_DYNAMIC";
    private const string IN_BLOCK = "IN_BLOCK";
    private const string SAME_CULTURE = "SAME_CULTURE";
    private const string SAME_CIVILIZATION = "SAME_CIVILIZATION";
    private const string CORE_PROVINCES = "CORE_PROVINCES";
    private const string ENEMY_FRIEND = "ENEMY_FRIEND";
    private const string DEMOCRACY_TO_OTHER = "DEMOCRACY_TO_OTHER";
    private const string HIGHT_MILITARISM = "HIGHT_MILITARISM";
    private const string BETWEEN_BLOCK_LEADERS = "BETWEEN_BLOCK_LEADERS";
    private const string TO_LIBERATOR = "TO_LIBERATOR";
    private const string HISTORIC_ENEMY_FRIEND = "HISTORIC_ENEMY_FRIEND";
    private const string STOCK_EXCHANGE = "STOCK_EXCHANGE";
    private const string TO_OLD_OWNER = "TO_OLD_OWNER";
    private const string CONECTED_BY_LAND = "CENECTED_BY_LAND";
    private const string IN_WAR = "IN_WAR";
    private const string ALIANCE_IN_WAR = "ALIANCE_IN_WAR";
    private const string HIGHT_WARMONGER = "HIGHT_WARMONGER";
    private const string BLOCK_SPY_OPERATION = "BLOCK_SPY_OPERATION";
    private const string LAST_TIME_CRITICAL_RELATIONS_EVENT = "LAST_TIME_CRITICAL_RELATIONS_EVENT";

    /// <summary>
    /// The IDs are kept next to the player references, and the ISerializable constructor sets
    /// neither of them.
    /// </summary>
    int firstPlayerID;
    int secondPlayerID;

    GlobalPlayer firstPlayer;
    GlobalPlayer secondPlayer;

    RelationManager.EnemyFriend enemyFriend;

    public int FirstPlayerID
    {
        get { return firstPlayerID; }
        set { firstPlayerID = value; }
    }

    public int SecondPlayerID
    {
        get { return secondPlayerID; }
        set { secondPlayerID = value; }
    }

    public GlobalPlayer FirstPlayer
    {
        get { return firstPlayer; }
        set { firstPlayer = value; }
    }

    public GlobalPlayer SecondPlayer
    {
        get { return secondPlayer; }
        set { secondPlayer = value; }
    }

    public RelationManager.EnemyFriend EnemyFriend
    {
        get { return enemyFriend; }
        set { enemyFriend = value; }
    }

    /// <summary>
    /// Each modifier property reads and writes one slot of mods by its ModifierType index, so every
    /// one of them depends on a constructor having sized mods first.
    /// </summary>
    public float RelationDyn
    {
        get { return GetMod(ModifierType.Dynamic); }
        set { SetMod(ModifierType.Dynamic, value); }
    }

    public float RelationBlock
    {
        get { return GetMod(ModifierType.Block); }
        set { SetMod(ModifierType.Block, value); }
    }

    public float RelationBlockDynamic
    {
        get { return GetMod(ModifierType.BlockDynamic); }
        set { SetMod(ModifierType.BlockDynamic, value); }
    }

    public float SameCultureMod
    {
        get { return GetMod(ModifierType.Culture); }
        set { SetMod(ModifierType.Culture, value); }
    }

    public float SameCivilMod
    {
        get { return GetMod(ModifierType.Civlization); }
        set { SetMod(ModifierType.Civlization, value); }
    }

    public float CoreToProvinceMod
    {
        get { return GetMod(ModifierType.CoreProvince); }
        set { SetMod(ModifierType.CoreProvince, value); }
    }

    public float EnemyFriendMod
    {
        get { return GetMod(ModifierType.EnemyFriend); }
        set { SetMod(ModifierType.EnemyFriend, value); }
    }

    public float DemocracyToOtherMod
    {
        get { return GetMod(ModifierType.DemocracyOthers); }
        set { SetMod(ModifierType.DemocracyOthers, value); }
    }

    public float HightMilitarismMod
    {
        get { return GetMod(ModifierType.HightMilitarism); }
        set { SetMod(ModifierType.HightMilitarism, value); }
    }
 
    public float TradeRelationMod
    {
        get { return GetMod(ModifierType.Trade); }
        set { SetMod(ModifierType.Trade, value); }
    }

    public float InWarMod
    {
        get { return GetMod(ModifierType.InWar); }
        set { SetMod(ModifierType.InWar, value); }
    }

    public float AlianceAtWarMod
    {
        get { return GetMod(ModifierType.AlianceInWar); }
        set { SetMod(ModifierType.AlianceInWar, value); }
    }

    public float HightBadBoyMod
    {
        get { return GetMod(ModifierType.HightBadBoy); }
        set { SetMod(ModifierType.HightBadBoy, value); }
    }

    public float BetweenBlockLeadersMod
    {
        get { return GetMod(ModifierType.BetweenLeaders); }
        set { SetMod(ModifierType.BetweenLeaders, value); }
    }

    public float ToCountryLiberator
    {
        get { return GetMod(ModifierType.ToLiberator); }
        set { SetMod(ModifierType.ToLiberator, value); }
    }

    public float HistoricEnemyFriend
    {
        get { return GetMod(ModifierType.HistoricEnemyFriend); }
        set { SetMod(ModifierType.HistoricEnemyFriend, value); }
    }

    public float StockExchangeMod
    {
        get { return GetMod(ModifierType.StockExchange); }
        set { SetMod(ModifierType.StockExchange, value); }
    }

    public float ToLiberatedCountryOldOwner
    {
        get { return GetMod(ModifierType.ToLiberatedCountryOldOwner); }
        set { SetMod(ModifierType.ToLiberatedCountryOldOwner, value); }
    }

    public float BlockSpyOperation
    {
        get { return GetMod(ModifierType.BlockSpyOperation); }
        set { SetMod(ModifierType.BlockSpyOperation, value); }
    }

    /// <summary>
    /// Set from the global timer when this pair's critical event fires, and 0 means it has never
    /// fired.
    /// </summary>
    public int LastTimeCriticalRelationEvent { get; set; }
    public bool IsConnectedByLand { get; set; }
    /// <summary>
    /// Holds one float per ModifierType in enum order. Both constructors fill it with a zero for
    /// every enum name before any modifier is touched.
    /// </summary>
    List<float> mods = new List<float>();

    float GetMod(ModifierType type)
    {
        return mods[(int)type];
    }

    void SetMod(ModifierType type, float value)
    {
        mods[(int)type] = value;
    }

    /// <summary>
    /// Caches each player's ID and starts every modifier at zero. Both players must be non-null,
    /// because their IDs are read here.
    /// </summary>
    public RelationMod(GlobalPlayer playerA, GlobalPlayer playerB)
    {
        FirstPlayer = playerA;
        FirstPlayerID = FirstPlayer.ID;
        SecondPlayer = playerB;
        SecondPlayerID = SecondPlayer.ID;

        for (int i = 0; i < Enum.GetNames(typeof(ModifierType)).Length; i++)
        {
            mods.Add(0f);
        }
    }

    /// <summary>
    /// Restores only the dynamic modifier and the critical-event time, and every other modifier
    /// stays 0. The players and IDs are left unset, so Relation skips the per-player terms until
    /// they are assigned.
    /// </summary>
    public RelationMod(SerializationInfo info, StreamingContext context)
    {
        for (int i = 0; i < Enum.GetNames(typeof(ModifierType)).Length; i++)
        {
            mods.Add(0f);
        }

        RelationDyn = info.GetSingle(RELATION_DYNAMIC);
        LastTimeCriticalRelationEvent = info.GetInt32(LAST_TIME_CRITICAL_RELATIONS_EVENT);
    }

    public void StartNew()
    {
        
    }

    /// <summary>
    /// The layout is one int for enemyFriend, then one float per modifier in enum order, which is
    /// 19 floats. LoadState reads them back in the same order.
    /// </summary>
    public void SaveState(BinaryWriter bw)
    {
        bw.Write((int)enemyFriend);

        for (int i = 0; i < mods.Count; i++)
        {
            bw.Write(mods[i]);
        }
    }

    /// <summary>
    /// Reads exactly mods.Count floats, so the list must have the same length as when it was
    /// written. The constructors give it that length for the current enum.
    /// </summary>
    public void LoadState(BinaryReader br)
    {
        enemyFriend = (RelationManager.EnemyFriend)br.ReadInt32();
        for (int i = 0; i < mods.Count; i++)
        {
            mods[i] = br.ReadSingle();
        }
    }


    /// <summary>
    /// Starts at 50, adds every modifier and, when both players are set, each player's
    /// RelationModifierWithAll, then clamps the result to 0..100. Example: modifiers summing to
    /// -30, with player terms of -15 and -10, give 50 - 30 - 15 - 10 = -5, which clamps to 0.
    /// </summary>
    public float Relation
    {
        get
        {
            float relation = 50f;
            for (int i = 0; i < mods.Count; i++)
            {
                relation += mods[i];
            }
            
            if (FirstPlayer != null && SecondPlayer != null)
            {
                relation += FirstPlayer.RelationModificators.RelationModifierWithAll;
                relation += SecondPlayer.RelationModificators.RelationModifierWithAll;
            }
         
            return Mathf.Clamp(relation, 0f, 100f);
        }
        set
        {
        }
    }
    /// <summary>
    /// Copies the dynamic modifier and the critical-event time from other into this instance. These
    /// are the same two values the ISerializable path keeps.
    /// </summary>
    public void CopyTo(RelationMod other)
    {
        RelationDyn = other.RelationDyn;
        LastTimeCriticalRelationEvent = other.LastTimeCriticalRelationEvent;
    }

    /// <summary>
    /// Only these two values are written, and the deserializing constructor reads back the same
    /// keys.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(RELATION_DYNAMIC, RelationDyn);
        info.AddValue(LAST_TIME_CRITICAL_RELATIONS_EVENT, LastTimeCriticalRelationEvent);
    }
}
