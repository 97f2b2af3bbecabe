/*
 * Describes one separatism level as inspector data: id, localization key, time, map colour,
 * anxiety modifier, costs and event settings. It also links to its neighbouring levels.
 * PreviousLevel, NextLevel and Index are plain properties filled at runtime by the code that
 * builds the chain. IsFirst, IsLast and the first and last searches depend on those links.
 */
using System;
using UnityEngine;

namespace Realpolitiks.Separatism
{
    [Serializable]
    public class SeparatismLevel
    {
        [Tooltip("Separatism level id")]
        [SerializeField]
        private string id = string.Empty;

        [SerializeField]
        private string localizationKey;

        [Tooltip("Time to change separatism to higher level")]
        [SerializeField]
        private int time = 30;

        [Tooltip("Separatism icon color")]
        [SerializeField]
        private Color mapColor = Color.green;

        [SerializeField]
        private float provinceAnxietyModifier;

        [SerializeField]
        private ProvinceSeparatismCosts costs = new ProvinceSeparatismCosts();

        [Tooltip("Events triggered if the separatism level is set")]
        [SerializeField]
        private SeparatismEventSetting eventsSettings = new SeparatismEventSetting();


        public string Id
        {
            get { return id; }
        }


        public string LocalizationKey
        {
            get { return localizationKey; }
        }


        public int Time
        {
            get { return time; }
        }


        public Color MapColor
        {
            get { return mapColor; }
        }


        public SeparatismEventSetting EventsSettings
        {
            get { return eventsSettings; }
        }


        public ProvinceSeparatismCosts Costs
        {
            get { return costs; }
        }


        public float ProvinceAnxietyModifier
        {
            get { return provinceAnxietyModifier; }
        }


        public SeparatismLevel PreviousLevel
        {
            get;
            set;
        }


        public SeparatismLevel NextLevel
        {
            get;
            set;
        }


        public bool IsFirst
        {
            get { return PreviousLevel == null; }
        }


        public bool IsLast
        {
            get { return NextLevel == null; }
        }


        /// <summary>
        /// The managers use this position to compare levels, for example against the notification
        /// threshold; it is assigned from outside.
        /// </summary>
        public int Index
        {
            get;
            set;
        }


        public string InternalName
        {
            get;
            set;
        }


        public void Localize ()
        {
            // InternalName stays null until this runs.
            InternalName = LanguageManager.Instance.GetValue(LocalizationKey);
        }


        public SeparatismLevel GetFirstSeparatismLevel ()
        {
            // Recurses along PreviousLevel until it reaches a level with none, so each call walks
            // back over every earlier level.
            return IsFirst ? this : PreviousLevel.GetFirstSeparatismLevel();
        }


        public SeparatismLevel GetLastSeparatismLevel ()
        {
            // Recurses along NextLevel to the level with no successor, mirroring the search for
            // the first level.
            return IsLast ? this : NextLevel.GetLastSeparatismLevel();
        }
    }
}
