/*
 * Runs an AI player's side of land-war operations in every theatre where both sides have a player.
 * In each such theatre, a player outside any block or leading its block first may abandon the
 * opponent's and then its own running non-static operation, with a chance that grows as its force
 * ratio shrinks, and then tries to start a new one. Start attempts happen at most once every
 * daysBetweenOperations per theatre, tracked in lastOperationTimes. Between attempts an idle
 * participant falls back to the first available static operation. When an attempt is due, the
 * participant's best operation and its advantage are taken, and the advantage is mapped through a
 * curve to a start probability.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class OperationHandlerNeutral : ActionHandler
{
    private Operation finalOffensiveOperation;
    /// <summary>
    /// Time of the last start attempt per theatre; a theatre not yet present is stored and treated
    /// as time 0.
    /// </summary>
    private Dictionary<TheatreOfWar, int> lastOperationTimes = new Dictionary<TheatreOfWar, int>();
    private const string operationHandlerName = "Operation Handler Neutral";

    /// <summary>
    /// Chains to the parameterless constructor for the name and type, then binds the player.
    /// </summary>
    public OperationHandlerNeutral(AIPlayer aiPlayer)
        : this()
    {
        Initialize(aiPlayer);
    }

    /// <summary>
    /// Scales the stop probability computed from the force ratio in StopOperationIfNeeded.
    /// </summary>
    public float StopOperationModifier = 1.0f;
    /// <summary>
    /// Operations whose progress, seen from this player's side, is at or above this value are never
    /// abandoned.
    /// </summary>
    public int dontStopOperationIfProgressGreaterEqual = 80;
    public int daysBetweenOperations = 4;

    /// <summary>
    /// Maps the advantage returned by GetBestOperationToStart to a start probability, which is
    /// clamped to 0..1 before the roll.
    /// </summary>
    public AnimationCurve startOperationProbability = new AnimationCurve();

    public OperationHandlerNeutral()
    {
        handlerName = operationHandlerName;
        HandlerType = Type.OperationHandlerNeutral;
    }

    public override void Initialize(AIPlayer aiPlayer)
    {
        SetAIPlayer(aiPlayer);
    }

    public override void HandleAction()
    {
        // check if have active wars
        for (int i = 0; i < AiPlayer.Player.RunningWars.Count; i++)
        {
            War currentWar = AiPlayer.Player.RunningWars[i];

            // check if my troops are in battle
            TheatreOfWar currentTheatre = currentWar.Theatre;
            // Theatres missing either side's player are skipped.
            if (currentTheatre != null && currentTheatre.LeftSidePlayer.Player != null && currentTheatre.RightSidePlayer.Player != null)
            {
                HandleTheatre(currentTheatre);
            }
        }
    }
    
    public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
    {
        GameObject copy = new GameObject();
        OperationHandlerNeutral copyComponent = copy.AddComponent<OperationHandlerNeutral>();
        copyComponent.daysBetweenOperations = daysBetweenOperations;
        copyComponent.StopOperationModifier = StopOperationModifier;
        copyComponent.dontStopOperationIfProgressGreaterEqual = dontStopOperationIfProgressGreaterEqual;
        copyComponent.startOperationProbability = startOperationProbability;
        
        copyComponent.Initialize(aiPlayer);
        return copyComponent;
    }

    private void HandleTheatre(TheatreOfWar theatre)
    {
        Block currentBlock = AiPlayer.Player.MemberOfBlock;
        // Only a player outside any block, or the leader of its block, manages operations.
        bool isOk = (currentBlock == null || currentBlock.Leader == AiPlayer.Player);

        if (isOk == false || theatre == null || theatre.TheatreState != TheatreOfWar.State.WasStarted)
        {
            return;
        }

        TheatreParticipator myTheatreData = theatre.GetParticipator(AiPlayer.Player);
        if (myTheatreData != null)
        {
            // A riot player whose theatre side is controlled by a human is left alone.
            if (AiPlayer.Player.IsRiotPlayer)
            {
                bool riotIsManual = myTheatreData.IsRiotControlledByHuman;
                if (riotIsManual == true)
                {
                    return;
                }
            }

            TheatreParticipator opponentInWarData = myTheatreData.Opponent;
            // Order matters: the opponent's operation is checked first, then our own, and only
            // then is a start attempted.
            StopOperationIfNeeded(myTheatreData, opponentInWarData.CurrentOperation);

            StopOperationIfNeeded(myTheatreData, myTheatreData.CurrentOperation);   // check if we should stop our own operation

            TryToStartOperation(myTheatreData);
        }
    }

    /// <summary>
    /// For each needed attack force, the excess is the available count minus the needed count for
    /// the first matching unit type, and only positive excesses are kept; for example, 12 available
    /// and 8 needed gives 4. Two needed forces for the same unit would make Dictionary.Add throw.
    /// </summary>
    private Dictionary<MilitaryUnit, int> GetExcessUnits(List<TheatreUnits> availableUnits, Operation operation)
    {
        Dictionary<MilitaryUnit, int> excessUnits = new Dictionary<MilitaryUnit, int>();
        foreach (Operation.NeededForce currentAttack in operation.neededAttackForces)
        {
            Pair<MilitaryUnit, int> currentExcessUnit = GetExcessUnitAmount(currentAttack, availableUnits);
            if (currentExcessUnit != null)
            {
                if (currentExcessUnit.Value > 0)
                {
                    excessUnits.Add(currentExcessUnit.Key, currentExcessUnit.Value);
                }
            }
        }

        return excessUnits;
    }

    /// <summary>
    /// Returns null when no available unit type matches the needed unit id; the value is negative
    /// when too few units are available.
    /// </summary>
    private Pair<MilitaryUnit, int> GetExcessUnitAmount(Operation.NeededForce neededForce, List<TheatreUnits> availableUnits)
    {
        foreach (TheatreUnits currentUnits in availableUnits)
        {
            MilitaryUnit definition = currentUnits.UnitDefinition;
            if (definition.id == neededForce.unitID)
            {
                int excess = currentUnits.AvailableUnits - neededForce.number;
                return new Pair<MilitaryUnit, int>()
                {
                    Key = definition,
                    Value = excess
                };
            }
        }

        return null;
    }

    private void TryToStartOperation(TheatreParticipator theatreParticipator)
    {
        TheatreOfWar warTheatre = theatreParticipator.CurrentTheatre;
        OperationOfWar currentOperation = theatreParticipator.CurrentOperation;

        // Read from the same property as currentOperation, so currentOperation is non-null
        // whenever this is false.
        bool isNotInOperation = theatreParticipator.CurrentOperation == null;

        bool useArmyModifiers = GlobalManager.Instance.war.UseArmyModifiersInAdvantageCalculation;

        // check if we can start
        bool nextOperationTime = IsTimeBetweenOperations(warTheatre);
        if (nextOperationTime == false)
        {
            // should start static operation if necessary
            if (isNotInOperation)
            {
                StartStaticOperation(theatreParticipator);
            }

            return;
        }
        // The time is recorded as soon as an attempt is due, even if no operation then starts:
        // with 4 days between and an attempt on day 14, the next attempt is on day 18.
        lastOperationTimes[warTheatre] = GlobalManager.Instance.timer.GetCurentTime();  // mark time of the operation start

        // check if we can start operation offesnive
        bool canStart = isNotInOperation || currentOperation.OperationDefinition.isStaticOperation;
        if (canStart)
        {

            // check what operation we want to start
            float advantage = 0.0f;
            // The advantage comes back through the out parameter and feeds the start roll.
            Operation operation = theatreParticipator.GetBestOperationToStart(0.0f, out advantage, useArmyModifiers);
            if (operation != null)
            {
                // we have operation to start
                bool shouldStart = ShouldStartOperation(advantage);// we can start operation

                if (shouldStart)
                {

                    if (currentOperation != null && currentOperation.OperationDefinition == operation)
                    {
                        // operation already started 
                        return;
                    }

                    // Reaching here with an operation means it is static, and it is stopped before
                    // the new one starts.
                    if (isNotInOperation == false)
                    {
                        theatreParticipator.CurrentOperation.StopOperation();   // loose operation 
                    }

                    StartOperation(theatreParticipator, operation);
                }
            }
        }
    }

    private bool ShouldStartOperation(float advantage)
    {
        // If the curve gives 0.4, the roll in 0..1 starts the operation about 40 percent of the
        // time; curve values outside 0..1 are clamped, so 1.3 always starts.
        float mappedAdvantage = startOperationProbability.Evaluate(advantage);
        mappedAdvantage = Mathf.Clamp01(mappedAdvantage);
        float advantageForOperation = UnityEngine.Random.Range(0.0f, 1.0f);
        return (advantageForOperation <= mappedAdvantage);
    }

    private bool IsTimeBetweenOperations(TheatreOfWar warTheatre)
    {
        bool wasStarted = true;

        int curentTime = GlobalManager.Instance.timer.GetCurentTime();
        int lastOperationTime = 0;

        // A theatre seen for the first time is stored with 0, so its first attempt is due once the
        // current time reaches daysBetweenOperations.
        if (lastOperationTimes.ContainsKey(warTheatre))
        {
            lastOperationTime = lastOperationTimes[warTheatre];
        }
        else
        {
            // he will start  immediatelly
            lastOperationTimes.Add(warTheatre, lastOperationTime);
        }

        int difference = curentTime - lastOperationTime;
        // With the last attempt on day 10 and 4 days between, day 13 gives 3 and fails, while day
        // 14 gives 4 and passes.
        wasStarted = difference >= daysBetweenOperations;

        return wasStarted;
    }

    private void StartStaticOperation(TheatreParticipator theatreParticipator)
    {
        List<Operation> availableOperations = theatreParticipator.GetAvailableOperations();
        // Starts the first static operation in the available list; if there is none, nothing
        // starts.
        foreach (Operation currentOperation in availableOperations)
        {
            if (currentOperation.isStaticOperation)
            {
                StartOperation(theatreParticipator, currentOperation);
                break;
            }
        }
    }

    private void StartOperation(TheatreParticipator theatreParticipator, Operation operationToStart)
    {
        TheatreOfWar warTheatre = theatreParticipator.CurrentTheatre;
        warTheatre.StartOperation(operationToStart, theatreParticipator);
    }

    private void StopOperationIfNeeded(TheatreParticipator theatreParticipator, OperationOfWar operation)
    {
        // Only started, non-static operations are candidates, so static operations are never
        // abandoned.
        if (operation != null && operation.OperationDefinition.isStaticOperation == false && operation.WasStarted)
        {
            Operation definition = operation.OperationDefinition;
            // An operation initiated by the opponent is kept when its definition disables AI
            // surrender.
            if (operation.OperationInitiator != theatreParticipator && definition.disableAiSurrender)
            {
                return;
            }

            OperationOfWar opponentRelatedOeration = theatreParticipator.Opponent.CurrentOperation;
            Operation opponentOperationDefinition = null;
            bool useArmyModifiers = GlobalManager.Instance.war.UseArmyModifiersInAdvantageCalculation;

            bool amIOperationInitator = (operation.OperationInitiator.Player == CurrentPlayer);

            // State is negated when this player is not the initiator; with a threshold of 80, a
            // defender seeing State -85 compares 85 and keeps the operation.
            float opProgress = operation.State;
            if (amIOperationInitator == false)
            {
                opProgress = -opProgress;
            }
            if (opProgress >= dontStopOperationIfProgressGreaterEqual)
            {
                return;
            }

            if (opponentRelatedOeration != null)
            {
                opponentOperationDefinition = opponentRelatedOeration.OperationDefinition;
            }


            // Final offensive operations are never abandoned here.
            if (definition.isFinalOffensiveOperation == false && definition.isStaticOperation == false)
            {
                float operationForcesPoints = operation.GetForcesRatioInOperation(theatreParticipator, (operation.OperationInitiator == theatreParticipator), useArmyModifiers);

                // A lower force ratio means a higher stop chance: ratio 0.7 with modifier 1 gives
                // 0.3, and ratios of 1 or more give 0 or less.
                float operationStopProbablity = (1.0f - operationForcesPoints) * StopOperationModifier;
                float stopProbabilityResult = UnityEngine.Random.Range(0.0f, 1.0f);
                if (stopProbabilityResult <= operationStopProbablity)
                {
                    // we should stop the operation
                    if (operation.OperationInitiator == theatreParticipator)
                    {
                        // The initiator abandons by retreating; a defender abandons by letting the
                        // opponent win the operation.
                        operation.OperationRetreat(theatreParticipator, true);
                    }
                    else
                    {
                        operation.WinOperation(theatreParticipator.Opponent, true);
                    }
                }
            }
        }
    }

    private float GetOperationAdvantage(TheatreParticipator theatreParticipator, Operation operationDefinition)
    {
        if (operationDefinition == null)
        {
            return 0.0f;
        }

        // Army modifiers are not applied in this ratio.
        Pair<int, int> currentRatio = operationDefinition.CalculateForcesRatio(theatreParticipator, theatreParticipator.Opponent, false);
        float advantage = operationDefinition.GetAdvantagePercentage(currentRatio);
        return advantage;
    }
}
