using System;
using System.Runtime.Serialization;
using UnityEngine;

#region generate_dll
    #if !EXCLUDE_BY_DIRECTIVES
namespace Realpolitiks.Separatism
{
    [Serializable]
    public class ProvinceSeparatism
    {
        private const string ID = "PROVINCE_ID_{0}";
        private const string SEPARATISM_ID = "SEPARATISM_ID_{0}";
        private const string DAYS_LEFT = "SEPARATISM_DAYS_LEFT_{0}";

        public SeparatismListManager CurrentSeparatismListManager { get; protected set; }
        public PlayerProvince CurrentProvince { get; protected set; }
        public SeparatismLevel CurrentSeparatismLevel { get; protected set; }
        public int DaysLeft { get; set; }

        EventManager CurrentEventManager { get; set; }

        public SeparatismConversion ConversionProcess { get; set; }

        public string CurrentProvinceId { get; protected set; }

        public bool HaveDifferentCivilization { get; protected set; }

        public void InitSeparatism(PlayerProvince province, SeparatismLevel separatismLevel, EventManager eventManager, SeparatismListManager separatismListManager, GlobalPlayer owner)
        {
            CurrentEventManager = eventManager;
            CurrentProvince = province;
            CurrentSeparatismLevel = separatismLevel;
            DaysLeft = CurrentSeparatismLevel != null ? CurrentSeparatismLevel.Time : 0;
            CurrentSeparatismListManager = separatismListManager;

            HaveDifferentCivilization = HasCivilisationDifferentThanOwner(owner);

            ConversionProcess = new SeparatismConversion(this);

            if (CurrentProvince != null)
                CurrentProvince.Separatism = this;
        }

        public void ResetToFirstLevel()
        {
            CurrentSeparatismLevel = CurrentSeparatismLevel.GetFirstSeparatismLevel();
            DaysLeft = CurrentSeparatismLevel.Time;
        }

        // if return is true -> successionist
        public bool UpdateSeparatism()
        {
            bool isSuccessionist = false;
            if (CurrentSeparatismLevel == null || CurrentProvince == null)
                return isSuccessionist;

            if (DaysLeft <= 0)
            {
                if (CurrentSeparatismLevel.IsLast)
                    isSuccessionist = true;
                else
                {
                    CurrentSeparatismLevel = CurrentSeparatismLevel.NextLevel;
                    AfterSeparatismLevelChange();
                    CurrentSeparatismListManager.OnHigherSeparatismLevel(this);
                }

                DaysLeft = CurrentSeparatismLevel.Time;
            }

            ConversionProcess.UpdateProcess();

            DaysLeft--;
            return isSuccessionist;
        }

        public float GetAnxietyModifier()
        {
            return CurrentSeparatismLevel != null ? CurrentSeparatismLevel.ProvinceAnxietyModifier : 0;
        }

        public float GetConversionModifier()
        {
            return ConversionProcess.IsImplement ? CurrentSeparatismListManager.DissentInProvinceDuringConverion : 0f;
        }

        public bool CanAfford()
        {
            if (CurrentSeparatismLevel == null)
                return false;

            if (CurrentProvince != null && CurrentProvince.Owner != null)
            {
                int moneyCost = GetMoneyCost();
                PlayerMoney playerMoney = CurrentProvince.Owner.Economy.Money;
                return playerMoney.ParameterValue >= moneyCost;
            }

            return false;
        }

        public void CalmDownSeparatismByOne(bool ignoreCosts = false)
        {
            if (CurrentSeparatismLevel == null || CurrentSeparatismLevel.IsFirst)
                return;

            if (!ignoreCosts)
            {
                if (CanAfford() && CurrentProvince != null && CurrentProvince.Owner != null)
                {
                    int moneyCost = GetMoneyCost(); ;
                    PlayerMoney playerMoney = CurrentProvince.Owner.Economy.Money;
                    playerMoney.ParameterValue -= moneyCost;
                }
                else return;
            }

            CurrentSeparatismLevel = CurrentSeparatismLevel.PreviousLevel;
            DaysLeft = CurrentSeparatismLevel.Time;
            CurrentSeparatismListManager.OnLowerSeparatismLevel(this);
        }

        public void CalmDownSeparatismTotal()
        {
            if (CurrentSeparatismLevel == null || CurrentSeparatismLevel.IsFirst)
                return;

            int totalMoneyCost = GetMoneyCostTotal();
            PlayerMoney playerMoney = CurrentProvince.Owner.Economy.Money;
            playerMoney.ParameterValue -= totalMoneyCost;

            CurrentSeparatismLevel = CurrentSeparatismLevel.GetFirstSeparatismLevel();
            DaysLeft = CurrentSeparatismLevel.Time;
            CurrentSeparatismListManager.OnLowerSeparatismLevel(this);
        }

        public void StartConversionProcess()
        {
            if (ConversionProcess.IsReady && CanChangeCultureConversionProcess())
            {
                ConversionProcess.StartConversionProcess();

                GlobalPlayer provinceOwner = CurrentProvince.Owner;
                if (provinceOwner != null)
                {
                    provinceOwner.Economy.Money.ParameterValue -= GetConversionMoneyCost();
                    provinceOwner.ActionPoints.ParameterValue -= GetConversionApCost();
                }
            }
        }

        public void RefuseConversionProcess()
        {
            if (ConversionProcess.IsImplement)
            {
                ConversionProcess.RefuseConversionProcess();
            }
        }

        public bool CanChangeCultureConversionProcess()
        {
            if (!ConversionProcess.IsReady)
                return true;

            GlobalPlayer provinceOwner = CurrentProvince.Owner;
            int apCost = GetConversionApCost();
            if (provinceOwner != null && provinceOwner.ActionPoints.ParameterValue >= apCost)
                return true;
            else
                return false;
        }

        public int GetMoneyCost()
        {
            if (CurrentSeparatismLevel == null || CurrentSeparatismLevel.IsFirst)
            {
                return 0;
            }

            return CurrentSeparatismLevel.Costs.GetMoneyCost(CurrentProvince);
        }

        public int GetMoneyCostTotal()
        {
            if (CurrentSeparatismLevel == null)
                return 0;

            SeparatismLevel tmpLevel = CurrentSeparatismLevel;
            int moneyCost = tmpLevel.Costs.GetMoneyCost(CurrentProvince);
            while (tmpLevel.PreviousLevel != null)
            {
                tmpLevel = tmpLevel.PreviousLevel;
                moneyCost += tmpLevel.Costs.GetMoneyCost(CurrentProvince);
            }
            return moneyCost;
        }

        protected void AfterSeparatismLevelChange()
        {
            if (CurrentSeparatismLevel != null && CurrentEventManager != null)
            {
                string eventId = CurrentSeparatismLevel.EventsSettings.GetRandomEvent();
                if (!string.IsNullOrEmpty(eventId))
                {
                    CurrentEventManager.TriggerEventWithConditions(eventId, -1);
                }
            }
        }

        public bool HasCivilisationDifferentThanOwner(GlobalPlayer owner)
        {
            if (owner != null)
            {
                Civilization provCiv = CurrentProvince.Prov.CurrentCivilization;
                return !owner.Country.CivilizationInCountry(provCiv);
            }

            return false;
        }

        public int GetConversionMoneyCost()
        {
            float MoneyCost = CurrentProvince.GDP * CurrentSeparatismListManager.MoneyCostPerProvinceGDP;
            MoneyCost += CurrentProvince.Population * CurrentSeparatismListManager.MoneyCostPerProvincePopulation;
            if (HaveDifferentCivilization)
            {
                MoneyCost *= CurrentSeparatismListManager.CostMultiplyForDifferentCivilization;
            }

            return Mathf.CeilToInt(MoneyCost);
        }

        public int GetConversionApCost()
        {
            float ApCost = CurrentProvince.GDP * CurrentSeparatismListManager.ActionPointsCostPerProvinceGDP;
            ApCost += CurrentProvince.Population * CurrentSeparatismListManager.ActionPointsCostPerProvincePopulation;
            if (HaveDifferentCivilization)
            {
                ApCost *= CurrentSeparatismListManager.CostMultiplyForDifferentCivilization;
            }

            return Mathf.CeilToInt(ApCost);
        }

        public int GetConversionTime()
        {
            if (ConversionProcess.IsReady)
            {
                return GetTotalConversionTime();
            }

            return ConversionProcess.DayLeft;
        }

        public int GetTotalConversionTime()
        {
            if (HaveDifferentCivilization)
            {
                return Mathf.CeilToInt(CurrentSeparatismListManager.ConversionTimeLenght * CurrentSeparatismListManager.TimeMultiplyForDifferentCivilization);
            }

            return CurrentSeparatismListManager.ConversionTimeLenght;
        }

        public float GetConversionProgress()
        {
            return ConversionProcess.GetProgressState();
        }

        public void DeserializeMe(int index, SerializationInfo info, SeparatismListManager separatismManager, CountriesProvider countriesProvider, EventManager eventManager)
        {
            string indexString = index.ToString();
            CurrentProvinceId = info.GetString(string.Format(ID, indexString));
            string separatismId = info.GetString(string.Format(SEPARATISM_ID, indexString));
            DaysLeft = info.GetInt32(string.Format(DAYS_LEFT, indexString));

            CurrentSeparatismLevel = separatismManager.GetSeparatismLevel(separatismId);
            CurrentSeparatismListManager = separatismManager;
            CurrentEventManager = eventManager;

            if(ConversionProcess == null)
                ConversionProcess = new SeparatismConversion(this);
            ConversionProcess.DeserializeMe(index, info);
        }

        public void SerializeMe(int index, SerializationInfo info)
        {
            string indexString = index.ToString();
            info.AddValue(string.Format(ID, indexString), CurrentProvince.Prov.id);
            info.AddValue(string.Format(SEPARATISM_ID, indexString), CurrentSeparatismLevel.Id);
            info.AddValue(string.Format(DAYS_LEFT, indexString), DaysLeft);

            ConversionProcess.SerializeMe(index, info);
        }

        public void RefreshValuesAfterLoad()
        {
            CountriesProvider countriesProvider = GlobalManager.Instance.Countries;
            CurrentProvince = countriesProvider.GetPlayerProvinceById(CurrentProvinceId);
            if (CurrentProvince != null)
                CurrentProvince.Separatism = this;

            HaveDifferentCivilization = CurrentProvince != null && HasCivilisationDifferentThanOwner(CurrentProvince.Owner);
        }
    }
}
    #endif
#endregion
