/*
 * Tracks a timed culture conversion for one separatist province as a small state machine.
 * StartConversionProcess moves Ready to Implement and loads the day count from the province. Daily
 * UpdateProcess calls count it down, and at zero the province takes the owner's first current
 * culture and the stage becomes Done. RefuseConversionProcess sends an active conversion back to
 * Ready. SerializeMe and DeserializeMe store only the stage and the remaining days under
 * index-suffixed keys, and the full time is recomputed from the province on load.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Realpolitiks.Separatism
{
    [Serializable]
    public class SeparatismConversion
    {
        private int dayLeft;

        /// <summary>
        /// Full duration and its reciprocal are cached at start so GetProgressState multiplies
        /// instead of dividing; neither value is saved.
        /// </summary>
        private float fullTime;
        private float fullTimeInv;
        private const string STATE = "CONVERSION_STATE_{0}";
        private const string DAYS_LEFT = "CONVERSION_DAY_LEFT_{0}";

        public enum ConversionStage
        {
            Ready,
            Implement,
            Done,
            Cooldown
        }


        public SeparatismConversion (ProvinceSeparatism separatism)
        {
            CurrentSeparatistProvince = separatism;
            ProcessStage = ConversionStage.Ready;
        }


        public ProvinceSeparatism CurrentSeparatistProvince { get; private set; }


        public ConversionStage ProcessStage { get; private set; }


        public int DayLeft
        {
            get { return dayLeft; }
        }


        public bool IsImplement
        {
            get { return ProcessStage == ConversionStage.Implement; }
        }


        public bool IsReady
        {
            get { return ProcessStage == ConversionStage.Ready; }
        }


        public void StartConversionProcess ()
        {
            // A start while in Implement, Done or Cooldown is ignored, so an active countdown is
            // never restarted.
            if (ProcessStage != ConversionStage.Ready)
                return;

            ProcessStage = ConversionStage.Implement;

            dayLeft = CurrentSeparatistProvince.GetTotalConversionTime();
            fullTime = dayLeft;
            fullTimeInv = 1f / fullTime;
        }


        public void RefuseConversionProcess ()
        {
            // Only an active conversion can be refused; the cached full time is left as it is and
            // is reloaded on the next start.
            if (ProcessStage != ConversionStage.Implement)
                return;

            ProcessStage = ConversionStage.Ready;
            dayLeft = 0;
        }


        public void UpdateProcess ()
        {
            if (ProcessStage == ConversionStage.Implement)
            {
                // One call per day. Example: a start with 3 days finishes on the third call, when
                // dayLeft reaches 0; a start value of 0 or less finishes on the first call.
                dayLeft--;

                if (dayLeft <= 0)
                {
                    // The culture change runs before the stage becomes Done, so code reached from
                    // FinishConversion still sees Implement.
                    FinishConversion();
                    ProcessStage = ConversionStage.Done;
                }
            }
        }


        public float GetProgressState ()
        {
            if (ProcessStage == ConversionStage.Implement)
                return Mathf.Clamp01((fullTime - dayLeft) * fullTimeInv);

            return 0f;
        }


        private void FinishConversion ()
        {
            PlayerProvince prov = CurrentSeparatistProvince.CurrentProvince;
            GlobalPlayer owner = prov.Owner;

            // Without an owner, or when the owner has no current culture, nothing changes and no
            // popup appears; otherwise the first culture in the owner's list is used.
            if (owner != null && owner.Country.CurrentCultures.Count > 0)
            {
                Culture currentCulture = owner.Country.CurrentCultures [0];
                prov.ChangeCulture(currentCulture);

                PopupHandle(owner, prov, currentCulture);
            }
        }


        private void PopupHandle (GlobalPlayer owner, PlayerProvince province, Culture newCulture)
        {
            // Only human owners see the popup. Its text is the manager's completion text with the
            // province name and the new culture name placed in slots {0} and {1}, and it pauses
            // the game.
            if (owner.IsHumanPlayer)
            {
                string text = GlobalManager.Instance.Separatism.CompleteConversionPopupKey;
                text = string.Format(text, province.Prov.interialName, newCulture.interialName);

                UnityUiRoot.Instance.PopupWindow.ShowOkPopup(onPressAction:null,
                                                             text:text,
                                                             title:province.Prov.interialName,
                                                             type:UiPopupSetupManager.PopupType.empty,
                                                             pauseGame:true);
            }
        }


        #region Serialization
        public void DeserializeMe (int index, SerializationInfo info)
        {
            string indexString = index.ToString();

            // Keys must use the same index that SerializeMe wrote; for example, index 3 reads
            // CONVERSION_STATE_3 and CONVERSION_DAY_LEFT_3.
            ProcessStage = (ConversionStage) info.GetInt32(string.Format(STATE, indexString));
            dayLeft = info.GetInt32(string.Format(DAYS_LEFT, indexString));

            // Full time is not stored, so it is recomputed from the province's current total
            // conversion time.
            fullTime = CurrentSeparatistProvince.GetTotalConversionTime();
            fullTimeInv = 1f / fullTime;
        }


        public void SerializeMe (int index, SerializationInfo info)
        {
            string indexString = index.ToString();

            info.AddValue(string.Format(STATE, indexString), (int)ProcessStage);
            info.AddValue(string.Format(DAYS_LEFT, indexString), DayLeft);
        }
        #endregion
    }
}
