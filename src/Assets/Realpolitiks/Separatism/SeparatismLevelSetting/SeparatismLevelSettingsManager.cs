/*
 * Keeps an inspector-set ordered list of separatism levels and, once InitManager runs, numbers
 * each by list position, localizes it, links neighbours both ways and remembers the first. Id
 * lookups scan that list, so the links and FirstSeparatismLevel exist only after initialization.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Realpolitiks.Separatism
{ 
    public class SeparatismLevelSettingsManager : MonoBehaviour
    {
        [SerializeField]
        private List<SeparatismLevel> separatismLevelsList = new List<SeparatismLevel> ();


        public List<SeparatismLevel> SeparatismLevelsList
        {
            get { return separatismLevelsList; }
        }


        public GlobalManager CurrentGlobalManager
        {
            get { return GlobalManager.Instance; }
        }


        public SeparatismLevel FirstSeparatismLevel
        {
            get;
            private set;
        }


        #region Manager
        public virtual void InitManager (bool isLoadGame = false)
        {
            InitSeparatismLevels();
        }


        public virtual void ReleaseManager ()
        {}
        #endregion


        /// <summary>
        /// Linear scan by Id; with duplicate ids the earliest wins, and null means no match.
        /// </summary>
        public SeparatismLevel GetSeparatismLevel (string separatismLevelId)
        {
            for (int i = 0; i < SeparatismLevelsList.Count; i ++)
            {
                SeparatismLevel sl = SeparatismLevelsList[i];

                if (sl.Id == separatismLevelId)
                    return sl;
            }

            return null;
        }


        protected void InitSeparatismLevels ()
        {
            int count = SeparatismLevelsList.Count;

            // With zero or one level nothing is indexed, localized or linked, and
            // FirstSeparatismLevel stays null.
            if (count == 0 || count == 1)
                return;

            SeparatismLevel lastSeparatomism = null;
            for (int i = 0; i < count; i ++)
            {
                SeparatismLevel sl = SeparatismLevelsList[i];

                sl.Index = i;

                // Localize names
                sl.Localize();

                // Set only while still null, so a repeated InitManager keeps the earlier first
                // level.
                if (FirstSeparatismLevel == null)
                    FirstSeparatismLevel = sl;

                // For A, B, C this gives A.Next=B, B.Prev=A, B.Next=C, C.Prev=B; A.Prev and C.Next
                // are left untouched.
                if (lastSeparatomism != null)
                {
                    lastSeparatomism.NextLevel = sl;
                    sl.PreviousLevel = lastSeparatomism;
                }

                lastSeparatomism = sl;
            }
        }
    }
}
