/*
 * Keeps the human player's per-province separatism entries, plus a second list of provinces whose
 * level has reached the notification threshold. InitManager builds an entry for each owned
 * province whose culture the player does not accept. It also creates a notification object and
 * loads the localized popup texts. Level-change callbacks from the entries move provinces in and
 * out of the high-level list, which pushes one notification while that list is non-empty. The
 * calm-down methods sum or apply costs across the entries, and the find and remove helpers match
 * provinces by their Prov.id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Realpolitiks.Separatism
{
    public class SeparatismListManager : SeparatismLevelSettingsManager
    {
        /// <summary>
        /// These are localization keys set in the inspector. InitManager resolves them into the
        /// text fields below, and the public ...PopupKey properties return those texts.
        /// </summary>
        [Space]
        [SerializeField]
        string startConversionPopupKey;

        [SerializeField]
        string startConversionDifferentCulturePopupKey;

        [SerializeField]
        string refuseConversionPopupKey;

        [SerializeField]
        string completeConversionPopupKey;


        string startConversionPopupText;
        string startConversionDifferentCulturePopupText;
        string refuseConversionPopupText;
        string completeConversionPopupText;


        /// <summary>
        /// The add paths look the id up first, so they keep one entry per province. The high list
        /// holds provinces at or above ShowNotificationForLevelHigherEqual.
        /// </summary>
        private List<ProvinceSeparatism> provinceSeparatismList = new List<ProvinceSeparatism>();
        private List<PlayerProvince> provincesWithHighSeparatismLevel = new List<PlayerProvince>();


        [Header("Notification Settings")]
        [SerializeField]
        private int showNotificationForLevelHigherEqual = 1;

        /// <summary>
        /// These tuning values are only exposed through the read-only properties below; this class
        /// does not combine them itself.
        /// </summary>
        [Header("Convert culture settings")]
        [SerializeField]
        private float moneyCostPerProvinceGDP = 1f;
        [SerializeField]
        private float moneyCostPerProvincePopulation = 1f;
        [SerializeField]
        private float actionPointsCostPerProvinceGDP = 1f;
        [SerializeField]
        private float actionPointsCostPerProvincePopulation = 1f;
        [SerializeField]
        private float costMultiplyForDifferentCivilization = 2f;
        [SerializeField]
        private float timeMultiplyForDifferentCivilization = 2f;

        [Space]
        [SerializeField]
        private int conversionTimeLenght = 10;

        [SerializeField]
        private float dissentInProvinceDuringConverion = 0.1f;


        public int ShowNotificationForLevelHigherEqual
        {
            get { return showNotificationForLevelHigherEqual; }
        }


        public List<PlayerProvince> ProvincesWithHighSeparatismLevel
        {
            get { return provincesWithHighSeparatismLevel; }
        }


        public List<ProvinceSeparatism> ProvinceSeparatismList
        {
            get { return provinceSeparatismList; }
        }


        public float MoneyCostPerProvinceGDP
        {
            get { return moneyCostPerProvinceGDP; }
        }


        public float MoneyCostPerProvincePopulation
        {
            get { return moneyCostPerProvincePopulation; }
        }


        public float ActionPointsCostPerProvinceGDP
        {
            get { return actionPointsCostPerProvinceGDP; }
        }


        public float ActionPointsCostPerProvincePopulation
        {
            get { return actionPointsCostPerProvincePopulation; }
        }


        public float CostMultiplyForDifferentCivilization
        {
            get { return costMultiplyForDifferentCivilization; }
        }


        public float TimeMultiplyForDifferentCivilization
        {
            get { return timeMultiplyForDifferentCivilization; }
        }


        public int ConversionTimeLenght
        {
            get { return conversionTimeLenght; }
        }


        public float DissentInProvinceDuringConverion
        {
            get { return dissentInProvinceDuringConverion; }
        }


        /// <summary>
        /// Returns the localized text loaded in InitManager, not the key, and null before
        /// InitManager runs.
        /// </summary>
        public string StartConversionPopupKey
        {
            get { return startConversionPopupText; }
        }


        public string StartConversionDifferentCulturePopupKey
        {
            get { return startConversionDifferentCulturePopupText; }
        }


        public string RefuseConversionPopupKey
        {
            get { return refuseConversionPopupText; }
        }


        public string CompleteConversionPopupKey
        {
            get { return completeConversionPopupText; }
        }


        public GlobalPlayer HumanPlayer
        {
            get;
            protected set;
        }


        protected SeparatismLevelNotification Notification
        {
            get;
            private set;
        }


        #region Manager
        public override void ReleaseManager ()
        {
            base.ReleaseManager();

            ProvinceSeparatismList.Clear();
            ProvincesWithHighSeparatismLevel.Clear();
        }


        public override void InitManager (bool isLoadGame = false)
        {
            base.InitManager(isLoadGame);

            Notification = new SeparatismLevelNotification(this);
            // Starting as expired lets the first province that reaches the threshold push the
            // notification.
            Notification.HasExpired = true;

            InitPlayerSeparatism();

            LanguageManager language = LanguageManager.Instance;
            startConversionPopupText = language.GetValue(startConversionPopupKey);
            startConversionDifferentCulturePopupText = language.GetValue(startConversionDifferentCulturePopupKey);
            refuseConversionPopupText = language.GetValue(refuseConversionPopupKey);
            completeConversionPopupText = language.GetValue(completeConversionPopupKey);
        }
        #endregion


        public void InitPlayerSeparatism ()
        {
            // Without the global manager, a player or a first level, nothing is built and the
            // previous lists are kept.
            if (CurrentGlobalManager == null || CurrentGlobalManager.Player == null || FirstSeparatismLevel == null)
                return;

            // Clearing first makes repeated calls rebuild the entries rather than append
            // duplicates; the high list is emptied too and is not refilled here.
            ProvinceSeparatismList.Clear();
            ProvincesWithHighSeparatismLevel.Clear();

            HumanPlayer = CurrentGlobalManager.Player;
            List<PlayerProvince> playerProvinces = HumanPlayer.Provinces;

            EventManager eventManager = CurrentGlobalManager.events;

            for (int i = 0; i < playerProvinces.Count; i++)
            {
                PlayerProvince prov = playerProvinces [i];

                // Only provinces whose culture the player does not accept get an entry.
                if (CheckIfShouldCalculateSeparatism(prov))
                {
                    ProvinceSeparatism provSeparatism = CreateProvinceSeparatism(prov);

                    if (provSeparatism != null)
                        ProvinceSeparatismList.Add(provSeparatism);
                }
            }
        }


        #region For Manager
        public void OnLowerSeparatismLevel (ProvinceSeparatism provinceSeparatism)
        {
            if (provinceSeparatism == null)
                return;

            // Example with threshold 1: an entry dropping to index 0 is removed from the high
            // list, while one dropping from 3 to 2 stays.
            int currentLevel = provinceSeparatism.CurrentSeparatismLevel.Index;
            if (currentLevel < ShowNotificationForLevelHigherEqual)
                ManageHighSeparatismLevel(provinceSeparatism.CurrentProvince, true);
        }


        public void OnHigherSeparatismLevel (ProvinceSeparatism provinceSeparatism)
        {
            if (provinceSeparatism == null)
                return;

            // Example with threshold 1: rising to index 1 or above adds the province if it is not
            // already listed.
            int currentLevel = provinceSeparatism.CurrentSeparatismLevel.Index;
            if (currentLevel >= ShowNotificationForLevelHigherEqual)
                ManageHighSeparatismLevel(provinceSeparatism.CurrentProvince, false);
        }
        #endregion


        public void CalmDownAllSeparatisms ()
        {
            if (HumanPlayer == null)
                return;

            // This is all-or-nothing: if the summed per-entry cost exceeds the player's money, no
            // entry is calmed.
            int totalCost = GetCurrentTotalCost();
            int humanMoney = HumanPlayer.Economy.Money.ParameterValue;

            if (humanMoney < totalCost)
                return;

            for (int i = 0; i < ProvinceSeparatismList.Count; i ++)
            {
                ProvinceSeparatism sep = ProvinceSeparatismList[i];
                sep.CalmDownSeparatismByOne(false);
            }
        }


        public SeparatismLevel GetHightestLevel ()
        {
            // Starts from SeparatismLevelsList[0], so that level is returned when there are no
            // entries or none has a higher Index. On ties the first level found is kept; for
            // example, entries at 1, 3 and 3 return the first index-3 level.
            SeparatismLevel sl = SeparatismLevelsList[0];

            for (int i = 0; i < ProvinceSeparatismList.Count; i ++)
            {
                if (ProvinceSeparatismList[i].CurrentSeparatismLevel.Index > sl.Index)
                    sl = ProvinceSeparatismList[i].CurrentSeparatismLevel;
            }

            return sl;
        }


        public int GetMoneyForCalmDownAllSeparatismsAtHightestLevel ()
        {
            SeparatismLevel sl = GetHightestLevel();

            int calmDownCost = 0;
            for (int i = 0; i < ProvinceSeparatismList.Count; i ++)
            {
                ProvinceSeparatism sep = ProvinceSeparatismList[i];
                int hightestLevelIndex = sl.Index;

                // Example: entries at 2, 2 and 1 with a highest index of 2 add up the total costs
                // of the two index-2 entries.
                if (hightestLevelIndex == sep.CurrentSeparatismLevel.Index)
                    calmDownCost += sep.GetMoneyCostTotal();

            }

            return calmDownCost;
        }


        public void CalmDownAllSeparatismsAtHightestLevel ()
        {
            SeparatismLevel sl = GetHightestLevel();
            for (int i = 0; i < ProvinceSeparatismList.Count; i ++)
            {
                ProvinceSeparatism sep = ProvinceSeparatismList[i];
                int hightestLevelIndex = sl.Index;

                // Uses the same index match as the cost method above, so it selects exactly the
                // entries whose costs that method sums.
                if (hightestLevelIndex == sep.CurrentSeparatismLevel.Index)
                    sep.CalmDownSeparatismTotal();
            }
        }


        public int GetCurrentTotalCost ()
        {
            int totalCost = 0;
            for (int i = 0; i < ProvinceSeparatismList.Count; i ++)
                totalCost += ProvinceSeparatismList[i].GetMoneyCost();

            // Negative per-entry costs can lower the sum, and a negative total is reported as 0.
            return totalCost < 0 ? 0 : totalCost;
        }


        public void ResetSeparatism ()
        {
            for (int i = 0; i < ProvinceSeparatismList.Count; i ++)
            {
                ProvinceSeparatism sep = ProvinceSeparatismList[i];
                sep.ResetToFirstLevel();
            }

            // Every entry returns to its first level, so the high list is emptied to match,
            // without pushing a notification.
            ProvincesWithHighSeparatismLevel.Clear();
        }


        public ProvinceSeparatism FindProvinceSeparatism (PlayerProvince province)
        {
            if (province == null)
                return null;

            // Lookup is by Prov.id, so a different PlayerProvince object with the same id also
            // matches.
            return FindProvinceSeparatism(province.Prov.id);
        }


        public ProvinceSeparatism FindProvinceSeparatism (string provinceId)
        {
            for (int i = 0; i < ProvinceSeparatismList.Count; i ++)
            {
                ProvinceSeparatism province = ProvinceSeparatismList[i];
                // A linear scan that returns the first entry with that id, or null.
                if (province.CurrentProvince.Prov.id == provinceId)
                    return province;
            }

            return null;
        }


        public void RemoveSeparatism (PlayerProvince playerProvince)
        {
            if (playerProvince == null)
                return;

            RemoveSeparatism(playerProvince.Prov.id);
        }


        public void RemoveSeparatism (string provinceId)
        {
            // Runs backwards so that RemoveAt does not shift entries not yet visited. Every
            // matching entry is removed and its province's Separatism link is cleared.
            for (int i = ProvinceSeparatismList.Count - 1; i >= 0; i --)
            {
                ProvinceSeparatism province = ProvinceSeparatismList[i];
                if (province.CurrentProvince.Prov.id == provinceId)
                {
                    province.CurrentProvince.Separatism = null;

                    ProvinceSeparatismList.RemoveAt(i);
                }
            }

            for (int i = ProvincesWithHighSeparatismLevel.Count - 1; i >= 0; i --)
            {
                PlayerProvince prov = ProvincesWithHighSeparatismLevel[i];
                if (prov.Prov.id == provinceId)
                {
                    ProvincesWithHighSeparatismLevel.RemoveAt(i);
                    // Adds through ManageHighSeparatismLevel never duplicate an id, so for that
                    // path the first match is the only one.
                    break;
                }
            }
        }


        protected bool CheckIfShouldCalculateSeparatism (PlayerProvince playerProvince)
        {
            if (playerProvince == null || HumanPlayer == null)
                return false;

            // True means the player does not accept the province's culture, which is the case
            // where an entry should exist.
            return !HumanPlayer.CheckIfCultureIsAcceptable(playerProvince);
        }


        protected ProvinceSeparatism CreateProvinceSeparatism (PlayerProvince playerProvince)
        {
            // Returns null without a first level or a global manager, and callers check for null
            // before adding.
            if (FirstSeparatismLevel == null || CurrentGlobalManager == null)
                return null;

            ProvinceSeparatism provSeparatism = new ProvinceSeparatism ();
            // New entries start at the first level and report back to this manager; the result is
            // not added to the list here.
            provSeparatism.InitSeparatism(province: playerProvince,
                                          separatismLevel: FirstSeparatismLevel,
                                          eventManager: CurrentGlobalManager.events,
                                          separatismListManager: this,
                                          owner: HumanPlayer);

            return provSeparatism;
        }


        protected void AddSeparatismToList (PlayerProvince playerProvince)
        {
            // Looks the province up first, so a second call for the same id adds nothing.
            ProvinceSeparatism sep = FindProvinceSeparatism(playerProvince);
            if (sep == null)
            {
                sep = CreateProvinceSeparatism(playerProvince);

                if (sep != null)
                    ProvinceSeparatismList.Add(sep);
            }
        }


        protected void ManageHighSeparatismLevel (PlayerProvince province, bool shouldRemove)
        {
            if (province == null)
                return;

            // Remove drops the province if it is listed, and add appends it only when absent. The
            // notification check runs in both cases but can only push when the list is non-empty.
            int provIndex = FindHighSeparatismLevelIndex(province);
            if (shouldRemove)
            {
                if (provIndex >= 0 && provIndex < ProvincesWithHighSeparatismLevel.Count)
                    ProvincesWithHighSeparatismLevel.RemoveAt(provIndex);
            }
            else if (provIndex < 0)
                ProvincesWithHighSeparatismLevel.Add(province);

            HandleNotification();
        }


        protected void HandleNotification ()
        {
            int provWithHighLevelCount = ProvincesWithHighSeparatismLevel.Count;
            // Pushes at most once until Notification.HasExpired is set true again, and an empty
            // list never pushes.
            if (provWithHighLevelCount > 0 && Notification.HasExpired)
            {
                Notification.HasExpired = false;
                CurrentGlobalManager.notificationCenter.PushNotification(Notification);
            }
        }


        /// <summary>
        /// Returns the position of the first province with the same id, or -1.
        /// </summary>
        private int FindHighSeparatismLevelIndex (PlayerProvince province)
        {
            string provKey = province.Prov.id;
            for (int i = 0; i < ProvincesWithHighSeparatismLevel.Count; i ++)
            {
                PlayerProvince prov = ProvincesWithHighSeparatismLevel[i];
                if (prov.Prov.id == provKey)
                    return i;
            }

            return -1;
        }
    }
}
