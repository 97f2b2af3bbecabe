/*
 * Decides, on a timer, whether an AI player launches a nuclear attack in one of its external wars.
 * Initialize caches the game timer and the player's warmonger and nuclear-potential objects, so it
 * must run before HandleAction. HandleAction passes through a chain of gates: the interval, block
 * leadership, attack availability, being at war, and the warmonger ceiling for the current
 * political system. It then gathers eligible opponents and tries their attacks one by one. Each
 * affordable attack gets a probability from per-system curves over its warmonger points plus a
 * curve over the enemy's theatre units, scaled by a modifier, and the first attack that wins its
 * random roll is started.
 */
using UnityEngine;
using System.Collections.Generic;

public class NuclearAttackHandler : ActionHandler
{
    /// <summary>
    /// When true, a block member whose block is led by another player never attacks; players
    /// outside any block are unaffected.
    /// </summary>
    public bool doNotAttackIfNotLeader = false;
    /// <summary>
    /// Interval passed to the timer's IsIntervalueHit; HandleAction returns at once on ticks where
    /// it is not hit.
    /// </summary>
    public int timeBetweenHandle = 10;
    /// <summary>
    /// Warmonger ceilings per political system: attacks are considered only while the player's
    /// warmonger value is strictly below the ceiling for its current system.
    /// </summary>
    public int maxWarmongerDemocracy = 10;
    public int maxWarmongerAuthoritarianism = 10;
    public int maxWarmongerTotalitarianism = 10;
    /// <summary>
    /// Multiplies the summed curve probability; 0 disables attacks, because a non-positive
    /// probability never starts one.
    /// </summary>
    public float attackProbabilityModifier = 1.0f;

    #region IMPLEMENTATION
    public NuclearAttackHandler()
    {
        HandlerType = Type.NuclearAttackHandler;
        handlerName = "Nuclear Attack Handler";
    }
    #endregion

    #region Variables and Properties
    private PlayerWarmonger Warmonger { get; set; }

    private Timer GameTimer { get; set; }

    private PlayerNuclearPotential NuclearPotential { get; set; }
    #endregion

    #region Overrides
    public override void Initialize(AIPlayer aiPlayer)
    {
        SetAIPlayer(aiPlayer);

        GameTimer = GlobalManager.Instance.timer;

        Warmonger = CurrentPlayer.BadBoy;
        NuclearPotential = CurrentPlayer.NuclearPotential;
    }

    public override void HandleAction()
    {
        if (GameTimer.IsIntervalueHit(timeBetweenHandle) == false)
        {
            return;
        }

        if (CanAttackAsBlockMember() == false)
        {
            return;
        }

        if (NuclearPotential.IsNuclearAttackAvailableToUse() == false)
        {
            return;
        }

        if (CurrentPlayer.InWar == false)
        {
            return;
        }

        if (CheckWarmonger() == false)
        {
            return;
        }

        // Opponents come back in reverse running-war order and are walked from the end, so they
        // are tried in running-war order: wars A, B, C build the list C, B, A, which is visited A,
        // B, C.
        List<NuclearAttackOpponent> opponents = GetOpponentsList();

        PoliticSystem.Type politicSystem = CurrentPlayer.PoliticSystem.type;
        // The warhead count is read once before the loop and is not reduced, since at most one
        // attack starts per call.
        int warheadsNumber = NuclearPotential.WarheadsNumber;
        for (int i = opponents.Count - 1; i >= 0; i--)
        {
            NuclearAttackOpponent currentOpponent = opponents[i];
            if (currentOpponent != null)
            {
                bool wasStarted = HandleOpponent(currentOpponent, warheadsNumber, politicSystem);
                if (wasStarted)
                {
                    break;
                }
            }
        }
    }

    private bool CanAttackAsBlockMember()
    {
        if (doNotAttackIfNotLeader == false)
        {
            return true;
        }

        // Players without a block pass; only a block member whose leader is another player is
        // refused.
        if (CurrentPlayer.MemberOfBlock != null && CurrentPlayer.MemberOfBlock.Leader != CurrentPlayer)
        {
            // not leader
            return false;
        }

        return true;
    }

    private bool HandleOpponent(NuclearAttackOpponent currentOpponent, int warheadsNumber, PoliticSystem.Type currentSystem)
    {
        List<NuclearAttackBase> availableAttacks = currentOpponent.AvailableAttacks;
        for (int i = 0; i < availableAttacks.Count; i++)
        {
            NuclearAttackBase currentAttack = availableAttacks[i];
            int currentWarheadsNumber = currentAttack.GetWarheadsNumber();
            // Attacks that need more warheads than the player holds are skipped, not scaled down.
            if (currentWarheadsNumber <= warheadsNumber)
            {
                // we have enough warheads for attack
                float attackProbability = GetAttackProbability(currentAttack, currentSystem, currentOpponent);
                float probabilityResult = UnityEngine.Random.Range(0.0f, 1.0f);
                // Unity's float Random.Range includes both ends, so a probability of 1 or more
                // always starts the attack, and the positive check keeps a zero probability from
                // passing on a roll of exactly 0.
                if ((attackProbability > 0.0f) && (probabilityResult <= attackProbability))
                {
                    currentAttack.StartPreparation();
                    return true; // only start one attack per handle method call
                }
            }
        }

        return false;
    }

    public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
    {
        // Each copy lives on its own new GameObject, and all six tuning fields are copied before
        // Initialize binds it to the given player.
        GameObject copy = new GameObject();
        NuclearAttackHandler copyComponent = copy.AddComponent<NuclearAttackHandler>();
        copyComponent.timeBetweenHandle = timeBetweenHandle;
        copyComponent.maxWarmongerDemocracy = maxWarmongerDemocracy;
        copyComponent.maxWarmongerAuthoritarianism = maxWarmongerAuthoritarianism;
        copyComponent.maxWarmongerTotalitarianism = maxWarmongerTotalitarianism;
        copyComponent.attackProbabilityModifier = attackProbabilityModifier;
        copyComponent.doNotAttackIfNotLeader = doNotAttackIfNotLeader;
        copyComponent.Initialize(aiPlayer);
        return copyComponent;
    }

    private float GetAttackProbability(NuclearAttackBase currentAttack, PoliticSystem.Type currentSystem, NuclearAttackOpponent opponent)
    {
        // Political systems outside the three cases keep this base at 0, leaving only the theatre
        // contribution.
        float finalAttackProbability = 0.0f;
        int currentWarmongerPoints = currentAttack.GetWarmongerPoints();
        switch (currentSystem)
        {
            case PoliticSystem.Type.Democracy:
                {
                    finalAttackProbability = currentAttack.AiSelectionWarmongerProbabilityDemocracy.Evaluate(currentWarmongerPoints);
                    break;
                }
            case PoliticSystem.Type.Autoritarism:
                {
                    finalAttackProbability = currentAttack.AiSelectionWarmongerProbabilityAuthoritarianism.Evaluate(currentWarmongerPoints);
                    break;
                }
            case PoliticSystem.Type.Totalitarim:
                {
                    finalAttackProbability = currentAttack.AiSelectionWarmongerProbabilityTotalitarianism.Evaluate(currentWarmongerPoints);
                    break;
                }
        }

        // The theatre term is added before scaling and nothing clamps the sum: curve 0.3 plus
        // theatre 0.2 with modifier 1.5 gives 0.75.
        finalAttackProbability += GetProbabilityFromTheatreUnits(currentAttack, opponent.CurrentWar);
        finalAttackProbability *= attackProbabilityModifier;

        return finalAttackProbability;
    }

    private float GetProbabilityFromTheatreUnits(NuclearAttackBase currentAttack, War currentWar)
    {
        float probability = 0.0f;

        // Yields 0 when there is no theatre, the player is not a participant, or it has no
        // opponent there; otherwise the curve is evaluated on the opponent's total units in the
        // theatre.
        TheatreOfWar theatre = currentWar.Theatre;
        if (theatre != null)
        {
            TheatreParticipator myTheatreData = theatre.GetParticipator(CurrentPlayer);
            if (myTheatreData != null)
            {
                if (myTheatreData.Opponent != null)
                {
                    float units = myTheatreData.Opponent.CurrentArmy.TotalUnitsInTheatreNr;
                    probability = currentAttack.AiSelectionTheatreUnitsProbability.Evaluate(units);
                }
            }
        }

        return probability;
    }

    private List<NuclearAttackOpponent> GetOpponentsList()
    {
        List<NuclearAttackOpponent> opponentsList = new List<NuclearAttackOpponent>();

        List<War> runningWars = CurrentPlayer.RunningWars;
        for (int i = runningWars.Count - 1; i >= 0; i--)
        {
            War currentWar = runningWars[i];
            // Internal wars never provide nuclear targets.
            if (currentWar.IsInternalWar == true)
            {
                continue;
            }

            NuclearAttackOpponent currentOpponent = NuclearPotential.GetNuclearOpponent(currentWar);
            // Wars without a nuclear-opponent record are dropped.
            if (currentOpponent != null)
            {
                // Check if has enough warheads left
                if (currentOpponent.ConditionsFullfiled)
                {
                    opponentsList.Add(currentOpponent);
                }
            }
        }

        return opponentsList;
    }

    private bool CheckWarmonger()
    {
        int playerWarmongerValue = Warmonger.ParameterValue;
        int maxWarmongerPoints = GetMaxWarmonger();

        // Strict comparison: with a ceiling of 10, a value of 9 passes and 10 fails.
        return (playerWarmongerValue < maxWarmongerPoints);
    }

    private int GetMaxWarmonger()
    {
        PoliticSystem.Type currentPolitics = CurrentPlayer.PoliticSystem.type;
        // Any political system not listed keeps -1, so CheckWarmonger then passes only for a
        // warmonger value below -1.
        int warmongerPoints = -1;
        switch (currentPolitics)
        {
            case PoliticSystem.Type.Democracy:
                {
                    warmongerPoints = maxWarmongerDemocracy;
                    break;
                }
            case PoliticSystem.Type.Autoritarism:
                {
                    warmongerPoints = maxWarmongerAuthoritarianism;
                    break;
                }
            case PoliticSystem.Type.Totalitarim:
                {
                    warmongerPoints = maxWarmongerTotalitarianism;
                    break;
                }
        }

        return warmongerPoints;
    }
    #endregion

}
