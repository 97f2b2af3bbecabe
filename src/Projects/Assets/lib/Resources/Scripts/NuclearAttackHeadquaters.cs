/*
 * Models a strike that, instead of reducing stats directly, starts a configured program against
 * the target for a number of days. Both the warhead count and the program come from state that
 * other code fills in: CurrentWar and TargetPlayer are set beforehand, and the program from
 * GlobalManager's registry.
 */
using UnityEngine;
using System.Collections.Generic;

public class NuclearAttackHeadquaters : NuclearAttackBase {

    [SerializeField]
    private Program.ProgramType programToStart;

    [SerializeField]
    private int effectDuration = 30;
    
    public override int GetWarheadsNumber()
    {
        // The result stays 0 if the war has no theatre or the target does not take part in it. The
        // clamp to at least 1 below is skipped in that case.
        int warheads = 0;
        TheatreOfWar theatre = CurrentWar.Theatre;

        if (theatre != null)
        {
            TheatreParticipator participator = theatre.GetParticipator(TargetPlayer);

            if (participator != null)
            {
                int unitsInTheatre = participator.CurrentArmy.TotalUnitsInTheatreNr;  
                warheads = Mathf.RoundToInt(unitsInTheatre * WarheadsPerUnitModifier);
                warheads = Mathf.Clamp(warheads, 1, int.MaxValue);
            }
        }
        return warheads;
    }

    protected override void HandleAttackEffects(float probability, List<string> additionalText)
    {
        // The duration scales with the probability and is rounded. For example, 30 days at
        // probability 0.5 gives 15 days.
        int duraction = Mathf.RoundToInt(effectDuration * probability);
        PlayerPrograms programsForTarget = AttackerPlayer.Programs;
        Program program = GlobalManager.Instance.programs.GetProgram(programToStart);

        if (program == null)
        {
            // If the program type is not registered, nothing is applied and no text is added.
            return;
        }

        programsForTarget.ImplementProgram(program, TargetPlayer, null, true, duraction);

        if (program.Effects.Count > 0)
        {
            // Only the first effect is reported, always as a negative whole number, whatever sign
            // it has in the program.
            float modifier = Mathf.Abs(program.Effects[0].Value) * -1;
            additionalText.Add(modifier.ToString("F0"));      
        }
    }
   
    public override string GetDescriptionText()
    {
        int moraleModifier = 0;
        int daysInEffect = effectDuration;
        Program program = GlobalManager.Instance.programs.GetProgram(programToStart);
        
        if (program != null && program.Effects.Count > 0)
        {
            // The cast truncates toward zero. The days shown are the full configured duration, not
            // one scaled by a probability.
            moraleModifier = (int)program.Effects[0].Value;
        }
        
        string descriptionText = string.Format(DescriptionName, moraleModifier.ToString(), daysInEffect.ToString());

        return descriptionText;
    }
}
