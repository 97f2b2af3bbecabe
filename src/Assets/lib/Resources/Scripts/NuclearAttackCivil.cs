/*
 * Models a nuclear strike on a target player's civilians. The warhead count grows with the
 * target's population and its number of provinces. When the strike lands, HandleAttackEffects
 * removes a share of population and GDP, and that share scales with the attack probability within
 * configured bounds. The removed amounts are reported back as negative numbers.
 */
using UnityEngine;

public class NuclearAttackCivil :  NuclearAttackBase
{


    [SerializeField]
    private float warheadsPerProvince;

    [SerializeField]
    private float decreaseGdpPercentage = 0.3f;
    
    [SerializeField]
    private float minimalDecreaseGdpPercentage = 0.1f;
    
    [SerializeField]
    private float populationPercentageToAnnihilate = 0.2f;
    
    [SerializeField]
    private float minimalPopulationPercentageToAnnihilate = 0.1f;
    
    public override int GetWarheadsNumber()
    {
        int warheads = 0;
        // Both terms are rounded on their own before being added. For example, population 1000
        // with modifier 0.01 gives 10, and 7 provinces at 0.5 each gives 4 (3.5 rounds to even),
        // for 14 in total.
        warheads = Mathf.RoundToInt(TargetPlayer.Population.ParameterValue * WarheadsPerUnitModifier);
        warheads += Mathf.RoundToInt(TargetPlayer.Provinces.Count * warheadsPerProvince);
		// However small the target, at least one warhead is always required.
		warheads = Mathf.Clamp(warheads, 1, int.MaxValue); 
		
        return warheads;
    }

    protected override void HandleAttackEffects(float probability, System.Collections.Generic.List<string> additionalText)
    {
        // The removed amounts come back positive and are negated here. The text therefore shows
        // losses as negative numbers, population first and GDP second.
        int populationDecrease = DecreasePopulation(probability) * -1;
        int gdpDecrease = DecreaseGdp(probability) * -1;

        additionalText.Add(populationDecrease.ToString());
        additionalText.Add(gdpDecrease.ToString());
    }

    private int DecreasePopulation(float probability)
    {
        float populationPercentage = GetPercentage(probability, minimalPopulationPercentageToAnnihilate,populationPercentageToAnnihilate);
        int populationToBeAnnihilated = Mathf.RoundToInt(TargetPlayer.Population.ParameterValue * populationPercentage);
        // The change is applied to the target player right away. The caller only receives the
        // amount that was taken.
        TargetPlayer.AddPopulation(-populationToBeAnnihilated);

        return populationToBeAnnihilated;
    }

    private int DecreaseGdp(float probability)
    {
        float decreasePercentage = GetPercentage(probability, minimalDecreaseGdpPercentage, decreaseGdpPercentage);
        int gdpToBeDecreased = Mathf.RoundToInt(TargetPlayer.Economy.GDP.ParameterValue * decreasePercentage);
        TargetPlayer.AddGDP(-gdpToBeDecreased);

        return gdpToBeDecreased;
    }

    private float GetPercentage(float percentage, float minimalValue, float maximalValue)
    {
        // The probability scales the maximum share and is then kept within [minimal, maximal].
        // With a maximum of 0.2 and a minimum of 0.1, probability 0.8 gives 0.16, probability 0.3
        // gives 0.06, which is raised to 0.1, and probability 1.5 is capped at 0.2.
        float finalPercentage = Mathf.Clamp(maximalValue * percentage, minimalValue, maximalValue);

        return finalPercentage;
    }

    public override string GetDescriptionText()
    {
        float minimumPopulationPercentage = 100f * minimalPopulationPercentageToAnnihilate;
        float maximumPopulationPercentage = 100f * populationPercentageToAnnihilate;
        float minimalGdpPercentage = 100f * minimalDecreaseGdpPercentage;
        float maximumGdpPercentage = 100f * decreaseGdpPercentage;
        
        // DescriptionName is used as the format pattern. Its placeholders receive whole
        // percentages in this order: GDP minimum, GDP maximum, population minimum, population
        // maximum.
        string descriptionText = string.Format(DescriptionName, minimalGdpPercentage.ToString("F0"), maximumGdpPercentage.ToString("F0"), minimumPopulationPercentage.ToString("F0"), maximumPopulationPercentage.ToString("F0"));

        return descriptionText;
    }
}
