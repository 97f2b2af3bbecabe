/*
 * Extends the list manager with a daily update loop and reactions to the human player's province
 * changes. InitManager first lets the base build the entries and set HumanPlayer. EnableSeparatism
 * then subscribes to the player's province gained, given and culture-changed events and rebuilds
 * the entries, and finally the manager registers for daily ticks. Each tick advances every entry
 * unless there is no human player, the player has a riot player, or no first level exists.
 * LoadValues replaces the live entries with those from a save state and rebuilds the high-level
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Realpolitiks.Separatism
{
    public class SeparatismManager : SeparatismListManager, ITick
    {
        private List<ProvinceSeparatism> provinceSeparatismForRiots = new List<ProvinceSeparatism>();


        public List<ProvinceSeparatism> ProvinceSeparatismForRiots
        {
            get { return provinceSeparatismForRiots; }
        }


        #region Manager
        public override void InitManager(bool isLoadGame = false)
        {
            base.InitManager(isLoadGame);

            // This runs after the base call so HumanPlayer is already set; otherwise
            // EnableSeparatism returns without subscribing.
            EnableSeparatism();
            CurrentGlobalManager.timer.AddObjectToUpdate(this, TimerLoop.Type.DailyUpdate);
        }
        

        public override void ReleaseManager()
        {
            base.ReleaseManager();

            if (CurrentGlobalManager != null)
                CurrentGlobalManager.timer.ReleaseObjectToUpdate(this, TimerLoop.Type.DailyUpdate);
        }
        #endregion


        public void Tick ()
        {
            // No entry advances while HumanPlayer.RiotPlayer is set.
            if (HumanPlayer == null || HumanPlayer.RiotPlayer != null || FirstSeparatismLevel == null)
                return;

            for (int i = 0; i < ProvinceSeparatismList.Count; i ++)
            {
                ProvinceSeparatism sep = ProvinceSeparatismList[i];
                sep.UpdateSeparatism ();
            }
        }


        public virtual void OnCountryCultureChanged ()
        {
            if (HumanPlayer == null)
                return;

            List<PlayerProvince> playerProvinces = HumanPlayer.Provinces;

            // Re-evaluates each owned province, adding or removing its entry as its culture
            // becomes unacceptable or acceptable.
            for (int i = 0; i < playerProvinces.Count; i ++)
            {
                PlayerProvince prov = playerProvinces [i];
                OnProvinceCultureChange(prov);
            }
        }


        public virtual void OnProvinceCultureChange (PlayerProvince province)
        {
            if (province == null)
                return;

            bool shouldCalculateSeparatism = CheckIfShouldCalculateSeparatism(province);

            // An acceptable culture drops the entry; otherwise an entry is added unless one with
            // the same id already exists.
            if (!shouldCalculateSeparatism)
            {
                RemoveSeparatism(province);
            }
            else
            {
                AddSeparatismToList(province);
            }
        }


        #region Province Ownership Events
        public virtual void OnNewProvince (PlayerProvince playerProvince)
        {
            if (playerProvince == null || !CheckIfShouldCalculateSeparatism(playerProvince))
                return;

            ProvinceSeparatism sep = FindProvinceSeparatism(playerProvince);
            if (sep == null)
            {
                sep = CreateProvinceSeparatism(playerProvince);

                if (sep != null)
                    ProvinceSeparatismList.Add(sep);
            }
        }


        public virtual void OnProvinceRemoved (PlayerProvince playerProvince)
        {
            RemoveSeparatism(playerProvince);
        }
        #endregion


        #region Enable - Disable
        public void EnableSeparatism ()
        {
            if (HumanPlayer == null)
                return;

            Country playerCountry = HumanPlayer.Country;

            // Removing before adding keeps a single subscription per handler when EnableSeparatism
            // runs more than once.
            HumanPlayer.OnProvinceGet -= OnNewProvince;
            HumanPlayer.OnProvinceGet += OnNewProvince;

            HumanPlayer.OnProvinceGive -= OnProvinceRemoved;
            HumanPlayer.OnProvinceGive += OnProvinceRemoved;

            HumanPlayer.OnProvinceCultureChanged -= OnProvinceCultureChange;
            HumanPlayer.OnProvinceCultureChanged += OnProvinceCultureChange;

            InitPlayerSeparatism();
        }


        public void DisableSeparatism ()
        {
            if (HumanPlayer == null)
                return;

            HumanPlayer.OnProvinceGet -= OnNewProvince;
            HumanPlayer.OnProvinceGive -= OnProvinceRemoved;
            HumanPlayer.OnProvinceCultureChanged -= OnProvinceCultureChange;

            // With the handlers detached, no new entries arrive until EnableSeparatism runs again.
            ProvinceSeparatismList.Clear();
        }
        #endregion


        public void LoadValues (SeparatismManagerSaveState saveState)
        {
            // Saved entries are refreshed before the live state is reset.
            if (saveState != null)
                saveState.RefreshValuesAfterLoad();

            // Reset Savestate
            ResetSeparatism();
            // Runs backwards because each RemoveSeparatism call removes the entry from the list
            // being walked; each province's Separatism link is cleared as well.
            for (int i = ProvinceSeparatismList.Count - 1; i >= 0; i --)
                RemoveSeparatism(ProvinceSeparatismList[i].CurrentProvince);

            provinceSeparatismForRiots.Clear();
            ProvinceSeparatismList.Clear();
            ProvincesWithHighSeparatismLevel.Clear();

            // Start savestate
            if (saveState == null)
                return;


            List<ProvinceSeparatism> savedList = saveState.SeparatismList;
            for (int i = 0; i < savedList.Count; i ++)
            {
                ProvinceSeparatism prSep = savedList [i];

                // Relinks the province to its saved entry. Rebuilding the high list here can push
                // the notification when an entry is at the threshold.
                prSep.CurrentProvince.Separatism = prSep;
                ProvinceSeparatismList.Add(prSep);

                int levelIndex = prSep.CurrentSeparatismLevel.Index;
                if (levelIndex >= ShowNotificationForLevelHigherEqual)
                    ManageHighSeparatismLevel(prSep.CurrentProvince, false);
            }
        }


        protected virtual void GenerateRiots (ProvinceSeparatism separatism)
        {
            if (separatism != null && CurrentGlobalManager != null)
            {
                PlayerProvince playerProvince = separatism.CurrentProvince;
                GlobalPlayer owner = playerProvince.Owner;
                // The riot is created with the owner's highest unhappy level.
                CurrentGlobalManager.riot.CreateRiot(owner, playerProvince, owner.TotalUnhappy.HighestUnhappyLevel);

                // Clearing the whole high list means the HandleNotification call below pushes
                // nothing.
                ProvincesWithHighSeparatismLevel.Clear();

                HandleNotification();
            }
        }
    }
}
