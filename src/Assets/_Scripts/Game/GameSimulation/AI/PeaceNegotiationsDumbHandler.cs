/*
 * Settles an AI player's wars through peace negotiation, checked every daysBetweenHandle days and
 * only for a player outside any block or its leader. Each running war is scored from this player's
 * side. Wars whose opposing leader is GlobalManager.Instance.Player are skipped; a score of 100 or
 * more counts as a win, and -100 or less goes to HandleLose. On a win, the attacker's negotiation
 * is set to white peace, optionally after one of the player's core provinces is taken directly
 * from an opposing player, and the proposal is then accepted.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PeaceNegotiationsDumbHandler : ActionHandler
{
    /// <summary>
    /// When true, and the player has core provinces in another country, a win also transfers one
    /// such province.
    /// </summary>
    public bool willTryToTakeCoreProvince = false;
    public int daysBetweenHandle = 7;

    #region Implementation
    public PeaceNegotiationsDumbHandler()
    {
        handlerName = "Peace negotiations dumb handler";
        HandlerType = Type.PeaceNegotiationsDumbHandler;
    }
    #endregion

    #region Variables and Properties
    /// <summary>
    /// Both properties read GlobalManager on every access instead of caching the result.
    /// </summary>
    private Timer GameTimer
    {
        get
        {
            return GlobalManager.Instance.timer;
        }
    }

    private WarManager Wars
    {
        get
        {
            return GlobalManager.Instance.war;
        }
    }
    
    private bool ShouldHandle
    {
        get
        {
            if (CurrentPlayer.MemberOfBlock != null && CurrentPlayer.MemberOfBlock.Leader != CurrentPlayer)
            {
                // not leader
                return false;
            }

            // The block check comes first, so a non-leader never reaches the timer query.
            return (GameTimer.IsIntervalueHit(daysBetweenHandle));
        }
    }
    #endregion

    #region Overrides

    public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
    {
        GameObject copy = new GameObject();
        PeaceNegotiationsDumbHandler copyComponent = copy.AddComponent<PeaceNegotiationsDumbHandler>();
        copyComponent.willTryToTakeCoreProvince = willTryToTakeCoreProvince;
        copyComponent.daysBetweenHandle = daysBetweenHandle;
        copyComponent.Initialize(aiPlayer);
        return copyComponent;
    }

    public override void Initialize(AIPlayer aiPlayer)
    {
        SetAIPlayer(aiPlayer);
    }

    public override void HandleAction()
    {
        if (ShouldHandle)
        {
            List<War> warsList = CurrentPlayer.RunningWars;
            for (int i = (warsList.Count - 1); i >= 0; i--)
            {
                War currentWar = warsList[i];
                int warScore = currentWar.GetWarState(CurrentPlayer);
                GlobalPlayer warOpponent = GetOpponentLider(currentWar);
                // A war whose opposing leader is the player held by GlobalManager.Instance.Player
                // is left untouched.
                if (warOpponent == GlobalManager.Instance.Player)
                {
                    continue;
                }

                // Scores strictly between -100 and 100 leave the war untouched.
                if (warScore <= -100)
                {
                    HandleLose(currentWar, warOpponent);
                }
                else if (warScore >= 100)
                {
                    HandleWin(currentWar, warOpponent);
                }
            }
        }
    }
    #endregion

    #region Internal
    private void HandleWin(War currentWar, GlobalPlayer opponent)
    {
        List<GlobalPlayer> opponentsList = GetOpponentsList(opponent);

        PeaceNegotiation negotiation = currentWar.PeaceNegotiationAttacker;
        // White peace is chosen unless the flag is set and the player also has a core province in
        // another country.
        if (!CurrentPlayer.HaveCoreProvinceInOtherCountry || !willTryToTakeCoreProvince)
        {
            negotiation.SelectCategory(PeaceNegotiation.PeacePropoposeCategory.WhitePeace);
        }
        else
        {
            TryToTakeProvince(negotiation, opponentsList);
        }

        // Acceptance happens in both branches, after the category has been set.
        negotiation.AcceptPeacePropose();
    }

    private void HandleLose(War currentWar, GlobalPlayer opponent)
    {
    }

    private void TryToTakeProvince(PeaceNegotiation peaceNeagotiations, List<GlobalPlayer> opponentsList)
    {
        List<Country.NameIndex> coreProvinfes = CurrentPlayer.Country.coreProvinces;
        // White peace stays the selected category; the province is handed over directly, not
        // through the negotiation.
        peaceNeagotiations.SelectCategory(PeaceNegotiation.PeacePropoposeCategory.WhitePeace);
        // Opponents are tried in list order, and the loop stops after the first transfer, so at
        // most one province moves per win.
        foreach (GlobalPlayer currentOpponent in opponentsList)
        {
            PlayerProvince coreProvince = GetCoreProvince(currentOpponent, coreProvinfes);
            if (coreProvince != null)
            {
                currentOpponent.GiveProvinceToOtherPlayer(CurrentPlayer, coreProvince, true, false, false, true);
                break;
            }
        }
    }

    private PlayerProvince GetCoreProvince(GlobalPlayer otherPlayer, List<Country.NameIndex> coreProvinces)
    {
        Country otherCountry = otherPlayer.Country;
        PlayerProvince toReturn = null;
        Country.NameIndex currentNameIndex = null;
        // Takes the first core province, in list order, that lies in the other country, then looks
        // up that player's province with the same id; the result is null if none matches or the
        // lookup finds nothing.
        foreach (Country.NameIndex currentProvince in coreProvinces)
        {
            if (otherCountry.ProvinceInCountry(currentProvince.nameID))
            {
                currentNameIndex = currentProvince;
                break;
            }
        }

        if (currentNameIndex != null)
        {
            toReturn = otherPlayer.Provinces.Find((PlayerProvince currentProvince) => { return currentProvince.Prov.id == currentNameIndex.nameID; });
        }

        return toReturn;
    }

    private GlobalPlayer GetOpponentLider(War currentWar)
    {
        GlobalPlayer toReturn = null;
        // If this player leads the attackers, the defenders' leader is returned; in every other
        // case the attackers' leader is returned.
        if (currentWar.AttackersLider == CurrentPlayer)
        {
            toReturn = currentWar.DefendersLider;
        }
        else
        {
            toReturn = currentWar.AttackersLider;
        }
        return toReturn;
    }

    private List<GlobalPlayer> GetOpponentsList(GlobalPlayer blockLeader)
    {
        List<GlobalPlayer> opponentsList = null;
        Block opponentBlock = blockLeader.MemberOfBlock;
        // An opponent outside any block yields a one-element list; otherwise the list is the
        // block's PlayersInBlock.
        if (opponentBlock == null)
        {
            opponentsList = new List<GlobalPlayer>();
            opponentsList.Add(blockLeader);
        }
        else
        {
            opponentsList = opponentBlock.PlayersInBlock;
        }

        return opponentsList;
    }

    #endregion
}
