/*
 * Fills a war declaration popup for an attacker and a defender. It shows the flags and names of
 * each side's block players, the relation penalty, and the warmonger points the declaration would
 * cost, with matching tooltip lines. Points start from either the war-start value or a
 * defender-specific value, then add a fixed amount when a peace between the two is still running.
 * The window registers itself with the main menu when spawned.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeclarateWarWindow : PopupWidget
{

    [System.Serializable]
    public class CountryInWar
    {
        public UITexture countryFlag;
        public UILabel   contryName;
    }

    public List<CountryInWar> attackCountries = new List<CountryInWar>();
    public List<CountryInWar> defendCountries = new List<CountryInWar>();

    public UILabel peaceInfo;
    public UILabel relationDecrease;
    public UILabel badBoyPoint;

    [SerializeField] private TooltipsDescription warmongerTooltips;

    [SerializeField] private string noCasusBelliKey = "WARMONGER_TOOLTIP_NO_CASUS_BELLI";
    [SerializeField] private string warDeclarationKey = "WARMONGER_TOOLTIP_FOR_DECLARATION";
    [SerializeField] private string runningPeaceKey = "WARMONGER_TOOLTIP_RUNNING_PEACE";
   
    public override void OnSpawn(MainMenu mainMenu)
    {
        mainMenu.DeclarateWarWindow = this;
    }

    private void Start()
    {
        OnStart();
    }

    public void Setup(GlobalPlayer attacker, GlobalPlayer defender)
    {
        WarManager war = GlobalManager.Instance.war;
        LanguageManager language = LanguageManager.Instance;
        SetWarSide(attacker.PlayersInBlock, attackCountries);
        SetWarSide(defender.PlayersInBlock, defendCountries);
        relationDecrease.text = GlobalManager.Instance.relations.inWarRelation.ToString();
        // Cleared first so repeated Setup calls don't stack tooltip lines.
        warmongerTooltips.Clear();
        int warmongerPoints = 0;
        // The war-start value applies when the attacker's political system requires casus belli or
        // CountryHaveCoreProvince holds for the pair. Otherwise WarManager supplies a
        // defender-based amount.
        if (attacker.PoliticSystem.warRequireCasusBelli || war.CountryHaveCoreProvince(attacker, defender))
        {
            warmongerPoints = war.badBoyPointFromBeginingOfWar;
            // The localized text is a format string whose {0} receives the points.
            warmongerTooltips.SetText(string.Format(language.GetValue(warDeclarationKey), warmongerPoints));
        }
        else
        {
            warmongerPoints = war.GetWarmongerPointsForAttackWithoutCasusBelli(defender);
            warmongerTooltips.SetText(string.Format(language.GetValue(noCasusBelliKey), warmongerPoints));
        }

        PeaceHandler.Peace peace = war.peaceHandler.GetPeaceBetween(attacker, defender);
        if (peace != null)
        {
            // For example, a base of 10 plus 5 for a running peace shows 15, and the tooltip gets
            // a second line for the 5.
            int warmongerFromRunningPeace = war.badBoyForWarAfterPeace;
            warmongerPoints += warmongerFromRunningPeace;
            warmongerTooltips.AddText(string.Format(language.GetValue(runningPeaceKey), warmongerFromRunningPeace), false);
        }
        badBoyPoint.text = warmongerPoints.ToString();
    }

    /// <summary>
    /// Slots are fixed in number: countries beyond the slot count are not shown, and unused slots
    /// are hidden.
    /// </summary>
    private void SetWarSide(List<GlobalPlayer> countries, List<CountryInWar> guiSlots)
    {
        for (int i = 0; i < guiSlots.Count; i++)
        {
            if (i < countries.Count)
            {
                guiSlots[i].countryFlag.gameObject.SetActive(true);
                guiSlots[i].countryFlag.mainTexture = countries[i].Country.flagTex;
                guiSlots[i].contryName.gameObject.SetActive(true);
                guiSlots[i].contryName.text = countries[i].Country.interialName;
            }
            else
            {
                guiSlots[i].countryFlag.gameObject.SetActive(false);
                guiSlots[i].contryName.gameObject.SetActive(false);
            }
        }
    }


}
