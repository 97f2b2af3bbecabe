/*
 * Stores and restores the resolution system's state with ISerializable, as flat key/value pairs.
 * The state includes the election and AI proposition timers, the member ids, the approved and
 * current propositions, and the per-player cooldowns. GetObjectData writes each list as a count
 * followed by indexed entries. The matching constructor reads the same keys back. Player
 * references are turned into save ids on the way out, but only the ids come back. Loaded
 * propositions and cooldowns therefore hold ids rather than GlobalPlayer objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class ResolutionsManagerSaveState : ISerializable
{
    private const string NEXT_ELECTION_TIME = "UN_NEXT_ELECTION_TIME";
    private const string NEXT_AI_PROPOSITION = "UN_NEXT_AI_PROPOSITION";

    private const string MEMBERS_COUNT = "UN_MEMBERS_COUNT";
    /// <summary>
    /// {0} is the member's index in MembersIdList, so the first member is stored under
    /// UN_MEMBER_ID_0.
    /// </summary>
    private const string MEMBER_ID = "UN_MEMBER_ID_{0}";

    /// <summary>
    /// {0} is the list prefix (APPROVED or CURRENT) and {1} is the proposition's index. The first
    /// current proposition's id, for example, is stored under UN_CURRENT_RESOLUTION_ID_0.
    /// </summary>
    private const string PROPOSITIONS_COUNT = "UN_{0}_PROPOSITIONS_COUNT";
    private const string RESOLUTION_ID = "UN_{0}_RESOLUTION_ID_{1}";

    private const string PROPOSER_ID = "UN_{0}_PROPOSER_{1}";

    private const string VOTE_CANCEL = "UN_{0}_CANCEL_VOTE_{1}";

    private const string IS_CANCEL_PROPOSER = "UN_{0}_IS_CANCEL_PROPOSER_{1}";
    private const string CANCEL_PROPOSER_ID = "UN_{0}_CANCEL_PROPOSER_{1}";

    private const string VOTING_TIME = "UN_{0}_VOTING_TIME_{1}";
    private const string TIME_DURATION = "UN_{0}_DURATION_{1}";

    /// <summary>
    /// The placeholders are {0} list prefix, {1} DEFINED_TARGETS, TARGETS or SUPPORTERS, {2}
    /// proposition index and {3} player index. The third target of current proposition 0 is stored
    /// under UN_CURRENT_TARGETS_0_2_PLAYER_ID, and that list's count under
    /// UN_CURRENT_TARGETS_0_PLAYERS_COUNT.
    /// </summary>
    private const string TARGETS_COUNT = "UN_{0}_{1}_{2}_PLAYERS_COUNT";
    private const string TARGET_ID = "UN_{0}_{1}_{2}_{3}_PLAYER_ID";

    /// <summary>
    /// Lobby keys take the list prefix and the proposition index, then the lobby entry index. For
    /// example: UN_LOBBY_COUNT_APPROVED_1 and UN_LOBBY_VALUE_APPROVED_1_0.
    /// </summary>
    private const string LOBBY_PLAYERS_COUNT = "UN_LOBBY_COUNT_{0}_{1}";
    private const string LOBBY_PLAYER_ID = "UN_LOBBY_ID_{0}_{1}_{2}";
    private const string LOBBY_PLAYER_VALUE = "UN_LOBBY_VALUE_{0}_{1}_{2}";

    private const string DEFINED_TARGETS = "DEFINED_TARGETS";
    private const string TARGETS = "TARGETS";
    private const string SUPPORTERS = "SUPPORTERS";

    private const string CURRENT = "CURRENT";
    private const string APPROVED = "APPROVED";

    /// <summary>
    /// Cooldown keys have no UN_ prefix and no list prefix. {0} is the cooldown's index in
    /// CooldownList.
    /// </summary>
    private const string COOLDOWN_COUNT = "COOLDOWN_COUNT";
    private const string COOLDOWN_PLAYER = "COOLDOWN_PLAYER_{0}";
    private const string COOLDOWN_DURATION = "COOLDOWN_DURATION_{0}";

    private const string LOBBY_COOLDOWN = "LOBBY_COOLDOWN";

    /// <summary>
    /// A state built with this constructor has null lists. GetObjectData reads the Count of
    /// MembersIdList, both proposition lists and CooldownList, so all four must be assigned before
    /// saving.
    /// </summary>
    public ResolutionsManagerSaveState() { }

    /// <summary>
    /// ISerializable requires this constructor for deserialization. Each Get call throws
    /// SerializationException when its key is absent, so every key read here must be written by
    /// GetObjectData.
    /// </summary>
    public ResolutionsManagerSaveState(
        SerializationInfo info, StreamingContext context)
    {
        NextElectionTime = info.GetInt32(NEXT_ELECTION_TIME);
        NextAiPropositionTime = info.GetInt32(NEXT_AI_PROPOSITION);

        LoadMembers(info);

        // Both lists are created before LoadPropositionsList runs because that method only appends
        // to them.
        ApprovedResolutions = new List<ResolutionProposition>();
        CurrentPropositions = new List<ResolutionProposition>();

        LoadPropositionsList(APPROVED, ApprovedResolutions, info);
        LoadPropositionsList(CURRENT, CurrentPropositions, info);

        LoadCooldowns(info);
    }


    public int NextElectionTime { get; set; }
    public int NextAiPropositionTime { get; set; }

    public List<int> MembersIdList { get; set; }

    public List<ResolutionProposition> ApprovedResolutions { get; set; }
    public List<ResolutionProposition> CurrentPropositions { get; set; }

    /// <summary>
    /// Saving reads each entry's Player and loading fills PlayerId, so a restored list holds ids
    /// only.
    /// </summary>
    public List<ResolutionsManager.PlayerCooldown> CooldownList { get; set; }

    public int CurrentLobbyCooldown { get; set; }

    public void GetObjectData(SerializationInfo info,
        StreamingContext context)
    {
        info.AddValue(NEXT_ELECTION_TIME, NextElectionTime);
        info.AddValue(NEXT_AI_PROPOSITION, NextAiPropositionTime);

        SaveMembers(info);

        SavePropositionsList(APPROVED, ApprovedResolutions, info);
        SavePropositionsList(CURRENT, CurrentPropositions, info);

        SaveCooldowns(info);
    }

    private void LoadCooldowns(SerializationInfo info)
    {
        CooldownList = new List<ResolutionsManager.PlayerCooldown>();
        // The count written by SaveCooldowns sets how many indexed entries follow. A count of 0
        // leaves an empty list.
        int count = info.GetInt32(COOLDOWN_COUNT);
        for (int i = 0; i < count; i++)
        {
            string id = i.ToString();
            ResolutionsManager.PlayerCooldown cooldown =
                new ResolutionsManager.PlayerCooldown();

            cooldown.PlayerId = info.GetInt32(
                string.Format(COOLDOWN_PLAYER, id));

            cooldown.Duration = info.GetInt32(
                string.Format(COOLDOWN_DURATION, id));

            CooldownList.Add(cooldown);
        }

        // The lobby cooldown is a single value stored after the per-player entries.
        CurrentLobbyCooldown = info.GetInt32(LOBBY_COOLDOWN);
    }

    private void SaveCooldowns(SerializationInfo info)
    {
        int count = CooldownList.Count;

        info.AddValue(COOLDOWN_COUNT, count);
        for (int i = 0; i < count; i++)
        {
            string id = i.ToString();

            ResolutionsManager.PlayerCooldown cooldown = CooldownList[i];

            // The player reference is converted to its save id here. Loading reads this value back
            // into PlayerId.
            info.AddValue(
                string.Format(COOLDOWN_PLAYER, id),
                ResolutionsManager.GetPlayerSaveID(cooldown.Player));

            info.AddValue(
                string.Format(COOLDOWN_DURATION, id),
                cooldown.Duration);
        }

        info.AddValue(LOBBY_COOLDOWN, CurrentLobbyCooldown);
    }

    /// <summary>
    /// Rebuilds one proposition list. idPrefix separates APPROVED from CURRENT, and each
    /// proposition's index is used as its key suffix. Every value a proposition saved is read into
    /// a new ResolutionProposition and appended to listToFill in saved order. Player references
    /// come back only as ids.
    /// </summary>
    private void LoadPropositionsList(string idPrefix, List<ResolutionProposition>
        listToFill, SerializationInfo info)
    {
        int count = info.GetInt32(
            string.Format(PROPOSITIONS_COUNT, idPrefix));

        for (int i = 0; i < count; i++)
        {
            string id = i.ToString();
            ResolutionProposition resolution = new ResolutionProposition();

            resolution.ResolutionId = info.GetString(
                string.Format(RESOLUTION_ID, idPrefix, id));

            resolution.ProposerID = info.GetInt32(
                string.Format(PROPOSER_ID, idPrefix, id));

            resolution.VoteForCancel = info.GetBoolean(
                string.Format(VOTE_CANCEL, idPrefix, id));

            resolution.IsCancelProposer = info.GetBoolean(
                string.Format(IS_CANCEL_PROPOSER, idPrefix, id));

            // CANCEL_PROPOSER_ID is written only for propositions that had a cancel proposer. It
            // is read only when the flag is true, because reading a key that was never written
            // would throw.
            if (resolution.IsCancelProposer == true)
            {
                resolution.CancelProposerID = info.GetInt32(
                string.Format(CANCEL_PROPOSER_ID, idPrefix, id));
            }

            resolution.VotingTime = info.GetInt32(
                string.Format(VOTING_TIME, idPrefix, id));
            resolution.TimeDuration = info.GetInt32(
                string.Format(TIME_DURATION, idPrefix, id));

            // LoadPlayerIdList appends to these lists without clearing them. LoadLobbyList clears
            // its list first.
            LoadPlayerIdList(DEFINED_TARGETS, resolution.DefinedTargetPlayersIdList,
                idPrefix, id, info);

            LoadPlayerIdList(TARGETS, resolution.TargetPlayersIdList,
                idPrefix, id, info);

            LoadPlayerIdList(SUPPORTERS, resolution.SupportersIdsList,
                idPrefix, id, info);

            LoadLobbyList(
                resolution.LobbyIdsAndValues, idPrefix, id, info);

            listToFill.Add(resolution);
        }
    }

    /// <summary>
    /// Writes one proposition list as PROPOSITIONS_COUNT followed by indexed entries. The index
    /// must match the one LoadPropositionsList uses, so the entries are written in list order.
    /// </summary>
    private void SavePropositionsList(string idPrefix,
        List<ResolutionProposition> propositionsList,
        SerializationInfo info)
    {
        int count = propositionsList.Count;

        info.AddValue(
            string.Format(PROPOSITIONS_COUNT,idPrefix), count);

        for (int i = 0; i < count; i++)
        {
            ResolutionProposition resolution = propositionsList[i];
            string id = i.ToString();

            info.AddValue(
                string.Format(RESOLUTION_ID, idPrefix, id),
                resolution.ResolutionId);

            info.AddValue(
                string.Format(PROPOSER_ID, idPrefix, id),
                ResolutionsManager.GetPlayerSaveID(resolution.Proposer));

            info.AddValue(
                string.Format(VOTE_CANCEL, idPrefix, id),
                resolution.VoteForCancel);

            // The flag is derived from CancelProposer being set. It pairs with the conditional
            // read in LoadPropositionsList.
            bool isCancelProposer = resolution.CancelProposer != null;

            info.AddValue(
                string.Format(IS_CANCEL_PROPOSER, idPrefix, id),
                isCancelProposer);

            if (isCancelProposer == true)
            {
                info.AddValue(
                string.Format(CANCEL_PROPOSER_ID, idPrefix, id),
                ResolutionsManager.GetPlayerSaveID(resolution.CancelProposer));
            }

            info.AddValue(
                string.Format(VOTING_TIME, idPrefix, id),
                resolution.VotingTime);
            info.AddValue(
                string.Format(TIME_DURATION, idPrefix, id),
                resolution.TimeDuration);

            SavePlayersIdList(
                DEFINED_TARGETS, resolution.DefinedTargetPlayers,
                idPrefix, id, info);

            SavePlayersIdList(
                TARGETS, resolution.TargetPlayers,
                idPrefix, id, info);

            SavePlayersIdList(
                SUPPORTERS, resolution.SupportersList,
                idPrefix, id, info);

            // Only each lobby supporter's TotalValue is kept. On load it becomes a Pair of player
            // id and that value.
            SaveLobbyList(resolution.Rating.LobbyPoints,
                idPrefix, id, info);
        }
    }

    /// <summary>
    /// text selects which of the three player lists is read, so one method serves defined targets,
    /// targets and supporters.
    /// </summary>
    private void LoadPlayerIdList(string text,
        List<int> listToFill,
        string idPrefix, string resolutionPrefix,
        SerializationInfo info)
    {
        int count = info.GetInt32(
            string.Format(
                TARGETS_COUNT, idPrefix, text, resolutionPrefix));

        for (int i = 0; i < count; i++)
        {
            int playerId = info.GetInt32(
                string.Format(
                    TARGET_ID, idPrefix, text, resolutionPrefix, i.ToString()));

            listToFill.Add(playerId);
        }
    }

    private void LoadLobbyList(
        List<Pair<int, float>> listToFill, string idPrefix, string resolutionPrefix,
        SerializationInfo info)
    {
        // The list is cleared first, so entries already present are replaced rather than
        // duplicated.
        listToFill.Clear();
        int count = info.GetInt32(string.Format(
            LOBBY_PLAYERS_COUNT, idPrefix, resolutionPrefix));

        for (int i = 0; i < count; i++)
        {
            string currentId = i.ToString();
            int playerId = info.GetInt32(string.Format(
                LOBBY_PLAYER_ID, idPrefix, resolutionPrefix, currentId));
            float support = info.GetSingle(string.Format(
                LOBBY_PLAYER_VALUE, idPrefix, resolutionPrefix, currentId));
            listToFill.Add(new Pair<int, float>(playerId, support));
        }
    }

    private void SaveLobbyList(
        Dictionary<GlobalPlayer, ResolutionRating.LobbySupport> lobbyDictionary, 
        string idPrefix, string resolutionPrefix,
        SerializationInfo info)
    {
        // A Dictionary has no index, so a separate counter numbers the entries. Their order
        // follows the dictionary's enumeration order.
        int count = lobbyDictionary.Count;
        int i = 0;
        info.AddValue(string.Format(
            LOBBY_PLAYERS_COUNT, idPrefix, resolutionPrefix), count);
        foreach (GlobalPlayer player in lobbyDictionary.Keys)
        {
            string currentId = i.ToString();
            info.AddValue(string.Format(
                LOBBY_PLAYER_ID, idPrefix, resolutionPrefix, currentId),
                ResolutionsManager.GetPlayerSaveID(player));
            info.AddValue(string.Format(
                LOBBY_PLAYER_VALUE, idPrefix, resolutionPrefix, currentId), 
                lobbyDictionary[player].TotalValue);
            ++i;
        }
    }

    private void SavePlayersIdList(string text,
        List<GlobalPlayer> playersList,
        string idPrefix, string resolutionPrefix,
        SerializationInfo info)
    {
        int count = playersList.Count;

        // The count is written under the same key that LoadPlayerIdList reads, and 0 is a valid
        // count for an empty list.
        info.AddValue(
            string.Format(
            TARGETS_COUNT, idPrefix, text, resolutionPrefix), count);

        for (int i = 0; i < count; i++)
        {
            info.AddValue(
                string.Format(
                    TARGET_ID, idPrefix, text, resolutionPrefix, i.ToString()),
                ResolutionsManager.GetPlayerSaveID(playersList[i]));
        }
    }


    /// <summary>
    /// Reuses the existing list if there is one. From the deserialization constructor the property
    /// is still null, so a new list is created.
    /// </summary>
    private void LoadMembers(SerializationInfo info)
    {
        if (MembersIdList != null)
        {
            MembersIdList.Clear();
        }
        else
        {
            MembersIdList = new List<int>();
        }

        int membersCount = info.GetInt32(MEMBERS_COUNT);

        for (int i = 0; i < membersCount; i++)
        {
            int id = info.GetInt32(string.Format(
                    MEMBER_ID, i.ToString()));
            MembersIdList.Add(id);
        }
    }

    /// <summary>
    /// The member ids are already ints, so they are written directly without GetPlayerSaveID.
    /// </summary>
    private void SaveMembers(SerializationInfo info)
    {
        int membersCount = MembersIdList.Count;

        info.AddValue(MEMBERS_COUNT, membersCount);

        for (int i = 0; i < membersCount; i++)
        {
            info.AddValue(string.Format(
                MEMBER_ID, i.ToString()), MembersIdList[i]);
        }
    }
}
