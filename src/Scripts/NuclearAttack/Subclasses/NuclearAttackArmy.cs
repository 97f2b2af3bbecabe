/*
 * A nuclear attack aimed at the target player's army in the current war's theatre. It sizes the
 * warhead count from that army and destroys a share of its units scaled by probability.
 */
using UnityEngine;
using System.Collections.Generic;

public class NuclearAttackArmy : NuclearAttackBase
{
    [SerializeField]
    private float minimalPercentageToAnnihilate = 0.20f;

    [SerializeField]
    private float armyPercentageToAnnihilate = 0.50f;

    public NuclearAttackArmy()
    {}

    /// <summary>
    /// Returns 0 without a theatre or participator. Otherwise it returns units times
    /// WarheadsPerUnitModifier, rounded and raised to at least 1: with a modifier of 0.1, 42 units
    /// give 4 and 3 units give 1.
    /// </summary>
    public override int GetWarheadsNumber()
    {
        int result = 0;
        TheatreOfWar theatre = CurrentWar.Theatre;
        if(theatre != null)
        {
            TheatreParticipator participator = theatre.GetParticipator(TargetPlayer);
            if(participator != null)
            {
                int totalUnitsInTheatre = participator.CurrentArmy.TotalUnitsInTheatreNr;
                result = Mathf.RoundToInt(totalUnitsInTheatre * WarheadsPerUnitModifier);
                result = Mathf.Clamp(result, 1, int.MaxValue);
            }
        }

        return result;
    }

    protected override void HandleAttackEffects(float probability, List<string> additionalText)
    {
        TheatreOfWar theatre = CurrentWar.Theatre;
        if(theatre != null)
        {
            TheatreParticipator participator = theatre.GetParticipator(TargetPlayer);
            if(participator != null)
            {
                // With the default fields this destroys half the army at full probability and
                // never less than 20%: probability 0.6 gives 0.3, and probability 0.2 gives 0.1,
                // which is raised to 0.2.
                float percentageToBeDestroyed = Mathf.Clamp(armyPercentageToAnnihilate * probability, minimalPercentageToAnnihilate, armyPercentageToAnnihilate);
                int unitsDestroyed = participator.CurrentArmy.AnnihilateUnits(percentageToBeDestroyed) * -1;

                additionalText.Add(unitsDestroyed.ToString());
            }
        }
    }

    public override string GetDescriptionText()
    {
        float minimalTextPercentage = 100.0f * minimalPercentageToAnnihilate;
        float armyTextPercentage = 100.0f * armyPercentageToAnnihilate;
        // Fills placeholders {0} and {1} of DescriptionName with whole percentages, so 0.20 and
        // 0.50 become "20" and "50".
        return string.Format(base.DescriptionName, minimalTextPercentage.ToString("F0"), armyTextPercentage.ToString("F0"));
    }
}
