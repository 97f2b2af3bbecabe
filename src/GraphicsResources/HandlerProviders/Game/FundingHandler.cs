/*
 * Makes an AI country among the leading onlyIfTopEconomy economies pay into global fundings every
 * handlerInterval days. Each funding is rolled separately against StartProbability. That value is
 * one per handler and is drawn again in startMinProbabilit to startMaxProbabilit - 1 whenever a
 * funding not yet listed in participateFundings appears. Null entries are pruned from that list
 * after each pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class FundingHandler : ActionHandler
{
    public int handlerInterval = 10;
    /// <summary>
    /// Count of top positions in PlayersByEconomy that qualify, not a flag.
    /// </summary>
    public int onlyIfTopEconomy = 10;
    /// <summary>
    /// Both bounds are clamped to 0..100 before use; the upper one is exclusive in the integer
    /// Random.Range.
    /// </summary>
    public int startMinProbabilit = 10;
    public int startMaxProbabilit = 90;
    /// <summary>
    /// Fundings already seen; only an unseen one triggers a new StartProbability draw.
    /// </summary>
    List<GlobalFunding> participateFundings = new List<GlobalFunding>();
    public Timer GameTimer { get; private set; }
    public GlobalFundingManager FundingManager { get; private set; }
    int StartProbability { get; set; }

    public FundingHandler()
    {
        HandlerType = ActionHandler.Type.FundingHandler;
        handlerName = "Funding Handler";
    }

    public override void Initialize(AIPlayer aiPlayer)
    {
        SetAIPlayer(aiPlayer);
        if (GlobalManager.Instance != null)
        {
            GameTimer = GlobalManager.Instance.timer;
            FundingManager = GlobalManager.Instance.FundingManager;
        }
    }

    public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
    {
        GameObject result = new GameObject();
        FundingHandler copy = result.AddComponent<FundingHandler>();
        copy.handlerInterval = handlerInterval;
        copy.onlyIfTopEconomy = onlyIfTopEconomy;
        copy.startMinProbabilit = startMinProbabilit;
        copy.startMaxProbabilit = startMaxProbabilit;
        copy.Initialize(aiPlayer);
        return copy;
    }

    public override void HandleAction()
    {
        if (GameTimer.IsIntervalueHit(handlerInterval) && IsInTopEconomy())
        {
            // Checked after the timer check, so an interval hit is still used up without a
            // manager.
            if (FundingManager == null){
                return;
            }
            foreach (GlobalFunding funding in FundingManager.FundingList)
            {
                if (!participateFundings.Contains(funding))
                {
                    participateFundings.Add(funding);
                    startMinProbabilit = Mathf.Clamp(startMinProbabilit, 0, 100);
                    startMaxProbabilit = Mathf.Clamp(startMaxProbabilit, 0, 100);
                    StartProbability = Random.Range(startMinProbabilit, startMaxProbabilit);
                }
                // The roll is 0 to 100, so a StartProbability of 40 funds on 41 of 101 values.
                int questionValue = Random.Range(0, 101);
                if (StartProbability >= questionValue)
                {
                   // Each funding supplies its own Funder for this player, and that Funder
                   // performs the payment.
                   Funder funder = funding.GetFunder(CurrentPlayer);
                   funder.Fund();
                }
            }
            //remove null elements
            for (int i = participateFundings.Count - 1; i >= 0; i--)
            {
                if (participateFundings[i] == null)
                {
                    participateFundings.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Checks only the first onlyIfTopEconomy entries, bounded by the list length.
    /// </summary>
    bool IsInTopEconomy()
    {
        List<GlobalPlayer> players = GlobalManager.Instance.economy.PlayersByEconomy;
        for (int i = 0; i < players.Count && i < onlyIfTopEconomy; i++)
        {
            if (players[i] == CurrentPlayer)
            {
                return true;
            }
        }
        return false;
    }
}
