/*
 * Stores the font and the text symbols the GUI shows for money, action points, time, resources,
 * GDP growth, unhappiness, relations, unemployment, score, population, trade and army. Each symbol
 * lives in a private serialized field, so it stays editable in the inspector. A public property
 * reads and writes each one with no checks. The warning color has no setter and is read only in
 * bracketed form, ready to open a colored span that HexColorEnd closes.
 */
using System;
using UnityEngine;

[Serializable]
public class GuiSpecialCharacters
{
		/// <summary>
		/// Public, so it is serialized and editable directly without a property.
		/// </summary>
		public  Font  guiFont;
        [SerializeField]
        string  moneyCharacter;
        [SerializeField]
        string  apCharacter;
        [SerializeField]
        string  timeCharacter;
        [SerializeField]
        string  resourcesCharacter;
        [SerializeField]
        string  gdpGrowCharacter;
        [SerializeField]
        string  unhappyCharacter;
        [SerializeField]
        string  relationCharacter;
        [SerializeField]
        string  unemployCharacter;
        [SerializeField]
        string  scoreCharacter;
        [SerializeField]
        string  populationCharacter;
        [SerializeField]
        string  tradeCharacter;
        [SerializeField]
        string  armyCharacter;
        /// <summary>
        /// Serialized but read only through WarningTooltipsTextHexColor; nothing in this class
        /// writes it.
        /// </summary>
        [SerializeField]
        string  warningTooltipsTextHexColor;
        public  GuiSpecialCharacters ()
        {
        }

        /// <summary>
        /// Setters change the serialized value directly; a null or empty symbol is stored as given.
        /// </summary>
        public string MoneyCharacter {

                get {
                        return moneyCharacter;
                }

                set {
                        moneyCharacter = value;
                }
        }
        public string ApCharacter {

                get {
                        return apCharacter;
                }

                set {
                        apCharacter = value;
                }
        }
        public string TimeCharacter {

                get {
                        return timeCharacter;
                }

                set {
                        timeCharacter = value;
                }
        }
        public string ResourcesCharacter {

                get {
                        return resourcesCharacter;
                }

                set {
                        resourcesCharacter = value;
                }
        }
        public string GdpGrowCharacter {

                get {
                        return gdpGrowCharacter;
                }

                set {
                        gdpGrowCharacter = value;
                }
        }
        public string UnhappyCharacter {

                get {
                        return unhappyCharacter;
                }

                set {
                        unhappyCharacter = value;
                }
        }
        public string RelationCharacter {

                get {
                        return relationCharacter;
                }

                set {
                        relationCharacter = value;
                }
        }
        public string UnemployCharacter {

                get {
                        return unemployCharacter;
                }

                set {
                        unemployCharacter = value;
                }
        }
        public string ScoreCharacter {

                get {
                        return scoreCharacter;
                }

                set {
                        scoreCharacter = value;
                }
        }
        public string PopulationCharacter {

                get {
                        return populationCharacter;
                }

                set {
                        populationCharacter = value;
                }
        }

        public string TradeCharacter {

                get {
                        return tradeCharacter;
                }

                set {
                        tradeCharacter = value;
                }
        }

        public string ArmyCharacter {

                get {
                        return armyCharacter;
                }

                set {
                        armyCharacter = value;
                }
        }

        /// <summary>
        /// Adds brackets around the stored hex, e.g. "FFFF00" gives "[FFFF00]"; a null field gives
        /// "[]".
        /// </summary>
        public string WarningTooltipsTextHexColor {
                get {
                        return string.Format ("[{0}]", warningTooltipsTextHexColor);
                }
        }

        /// <summary>
        /// A constant closing tag, the same for every instance.
        /// </summary>
        public string HexColorEnd {
                get {
                        return "[-]";
                }
        }
}
