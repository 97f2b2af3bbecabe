/*
 * Ties an attacking player to the opponent they face in a war's theatre. It holds the condition
 * containers and the shared attack objects used against that opponent. The constructor resolves
 * the opponent, copies the condition containers per political system, points each attack at
 * attacker, war and opponent, and then evaluates the conditions. This order matters, because the
 * copying reads the localization through AttackerNuclearPotential, and the conditions are checked
 * against the attacker's current political system.
 */
using System;
using System.Collections.Generic;

public class NuclearAttackOpponent
{

    public NuclearAttackOpponent(GlobalPlayer attacker, War war, List<NuclearAttackConditionContainer> conditionContainersList, List<NuclearAttackBase> attacksList)
    {
        Attacker = attacker;
        AttackerNuclearPotential = Attacker.NuclearPotential;
        CurrentWar = war;
        CurrentTheatre = CurrentWar.Theatre;

        TheatreParticipator player = CurrentTheatre.GetParticipator(Attacker);
        OpponentParticipator = player.Opponent;
        Opponent = OpponentParticipator.Player;
        
        InitializeConditions(conditionContainersList);
        
        // The list is stored by reference, not copied. InitializeAttacks therefore changes the
        // same attack objects the caller holds.
        AvailableAttacks = attacksList;
        InitializeAttacks(AvailableAttacks);
        RecalculateConditions();
    }

    public Dictionary<PoliticSystem.Type,NuclearAttackConditionContainer> ConditionsDictionary { get; private set; }

    public PlayerNuclearPotential AttackerNuclearPotential { get; private set; }
    
    public GlobalPlayer Attacker { get; private set; }

    public GlobalPlayer Opponent { get; private set; }

    public TheatreParticipator OpponentParticipator { get; private set; }
     
    public War CurrentWar { get; private set; }

    public TheatreOfWar CurrentTheatre { get; private set; }   

    public NuclearAttackConditionContainer CurrentConditions { get; private set; }

    public bool ConditionsFullfiled { get; private set; }

    public List<NuclearAttackBase> AvailableAttacks{get;private set;}

    public void UpdateOpponent()
    {
        if (CurrentTheatre != null)
        {
            // The opponent is looked up again through the theatre. The attacks are then re-pointed
            // at the new target and the conditions are re-checked.
            OpponentParticipator = CurrentTheatre.GetParticipator(Attacker).Opponent;
            Opponent = OpponentParticipator.Player;
            InitializeAttacks(AvailableAttacks);
            RecalculateConditions();
        }
    }

    public void RecalculateConditions()
    {
        CurrentConditions = GetConditionContainer();

        if (CurrentConditions != null)
        {
            ConditionsFullfiled = CurrentConditions.GetResult(Attacker, CurrentWar);

        }
        else
        {
            // A political system with no container places no restriction on nuclear attacks.
            ConditionsFullfiled = true;
        }
    }

    private NuclearAttackConditionContainer GetConditionContainer()
    {
        PoliticSystem.Type politicalSystem = Attacker.PoliticSystem.type;
        NuclearAttackConditionContainer container = null;
        ConditionsDictionary.TryGetValue(politicalSystem,out container);

        return container;    
    }
    
    private void InitializeConditions(List<NuclearAttackConditionContainer> conditionContainersList)
    {
        ConditionsDictionary = new Dictionary<PoliticSystem.Type, NuclearAttackConditionContainer>();
        NuclearAttackConditionsLocalization localization = AttackerNuclearPotential.NuclearManager.ConditionLocalization;

        foreach (NuclearAttackConditionContainer container in conditionContainersList)
        {
            // Only the first container for each political system is kept, and later duplicates are
            // skipped. Each stored entry is a new container built from the source together with
            // the localization.
            if (!ConditionsDictionary.ContainsKey(container.PoliticalSystem))
            {
                NuclearAttackConditionContainer newContainer = new NuclearAttackConditionContainer(container, localization);
                ConditionsDictionary.Add(newContainer.PoliticalSystem, newContainer);
            }
        }
    }

    private void InitializeAttacks(List<NuclearAttackBase> attacksList)
    {
        foreach (NuclearAttackBase attack in attacksList)
        {
            attack.AttackerPlayer = Attacker;
            attack.CurrentWar = CurrentWar;
            attack.TargetPlayer = Opponent;
        }

    }

}
