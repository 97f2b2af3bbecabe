using System;
using UnityEngine;

#region generate_dll
    #if !EXCLUDE_BY_DIRECTIVES
namespace Realpolitiks.Separatism
{
    [Serializable]
    public class ProvinceSeparatismCosts
    {
        [Tooltip("Base value to calculate the cost to calm down separatism")]
        [SerializeField]
        private int baseMoneyValue = 10;

        [Tooltip("'Basic Money Value' modifier based on province GDP (X - province GDP, Y - modifier)")]
        [SerializeField]
        private AnimationCurve gdpModifier = new AnimationCurve();

        [Tooltip("'Basic Money Value' modifier based on province population (X - province population, Y - modifier)")]
        [SerializeField]
        private AnimationCurve populationModifier = new AnimationCurve();
        
        [Tooltip("'Basic Money Value' modifier based on province Score (X - province Score, Y - modifier)")]
        [SerializeField]
        private AnimationCurve scoreModifier = new AnimationCurve();


        #region

        #region properties
        public int BaseMoneyValue { get { return baseMoneyValue; } }
        public AnimationCurve GdpModifier { get { return gdpModifier; } }
        public AnimationCurve PopulationModifier { get { return populationModifier; } }
        public AnimationCurve ScoreModifier { get { return scoreModifier; } }
        #endregion

        #region public methods

        public int GetMoneyCost(PlayerProvince province)
        {
            return GetMoneyFromGDP(province) + GetMoneyFromPopulation(province) + GetMoneyFromScore(province);
        }

        #endregion

        #region protected/private methods
        public int GetMoneyFromGDP(PlayerProvince province)
        {
            if (province == null)
                return 0;

            int value = GetMoneyValue(province.GDP, GdpModifier);
            return value;
        }

        public int GetMoneyFromPopulation(PlayerProvince province)
        {
            if (province == null)
                return 0;

            int value = GetMoneyValue(province.Population, PopulationModifier);
            return value;
        }

        public int GetMoneyFromScore(PlayerProvince province)
        {
            if (province == null)
                return 0;

            int value = GetMoneyValue(province.Prov.scorePoints, ScoreModifier);
            return value;
        }

        protected int GetMoneyValue(float value, AnimationCurve curve)
        {
            float modifiedMoneyValue = curve.Evaluate(value);
            int totalMoneyValue = Mathf.CeilToInt(modifiedMoneyValue * BaseMoneyValue);
            return totalMoneyValue < 0 ? 0 : totalMoneyValue;
        }
        #endregion

        #endregion
    }
}
    #endif
#endregion
