/*
 * Binds one SingleRow to either a province or a country and fills it with formatted statistics. A
 * constructor sets the data source, but Row and Type must also be set before UpdateData is called.
 * UpdateData chooses the province or state layout from Type. Each layout builds a list of strings
 * in column order and passes it to the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleRowContainer
{
    #region Constructors
    /// <summary>
    /// The ref argument is only read; the reference is stored and the caller's variable is not
    /// changed.
    /// </summary>
    public SingleRowContainer(ref PlayerProvince pProvince)
    {
        this.playerProvince = pProvince;
    }

    public SingleRowContainer(ref GlobalPlayer gPlayer)
    {
        this.globalPlayer = gPlayer;
    }
    #endregion

    #region Fields
    private PlayerProvince playerProvince;
    private GlobalPlayer globalPlayer;
    private SingleRow row;

    /// <summary>
    /// Until Type is set, this holds PROVINCE_STATISTICS, the enum's first member.
    /// </summary>
    private ViewType viewType;
    #endregion

    #region Properties
    public PlayerProvince PProvince
    {
        get { return playerProvince; }
        set { playerProvince = value; }
    }

    public GlobalPlayer GPlayer
    {
        get { return globalPlayer; }
        set { globalPlayer = value; }
    }

    public SingleRow Row
    {
        get { return row; }
        set { row = value; }
    }

    public ViewType Type
    {
        get { return viewType; }
        set { viewType = value; }
    }
    #endregion

    #region Methods
    public void UpdateData()
    {
        switch (viewType)
        {
            case ViewType.PROVINCE_STATISTICS:
                UpdateProvinceStatistics();
                break;

            case ViewType.STATES_STATISTICS:
                UpdateStateStatistics();
                break;

            default:
                // Reached only for values outside the two enum members; the row is left unchanged.
                Debug.LogWarning("Could not handle received ViewType in SingleRowContainer: " + viewType.ToString());
                break;
        }
    }

    public string getCellValue(int column)
    {
        return row.getData(column);
    }

    private void UpdateProvinceStatistics()
    {
        // A container built with the country constructor lands here if Type was left at its
        // default, because playerProvince is null.
        if (playerProvince == null)
        {
            Debug.LogWarning("PlayerProvince in SingleRowContainer is not available.");
            return;
        }

        var wd = GlobalManager.Instance.WorldData;
        List<string> data = new List<string>();
        //0 - name
        data.Add(playerProvince.Prov.interialName);

        //1 - GDP value
        string gdpStr = playerProvince.GDP.ToString("F0");
        data.Add(gdpStr);

        //2 - Population
        data.Add(playerProvince.GetPopulationStr());

        //3 - Majority Culture
        data.Add(playerProvince.Prov.CurrentCulture.interialName);

        //4 - Score
        data.Add(playerProvince.Prov.scorePoints.ToString());

        //5 - Unhappines
        data.Add((Mathf.Ceil(playerProvince.CurrentUnhappy * 100)).ToString());

        //6 - BTN place
        data.Add("BTN place");

        // This produces seven strings, which matches the row's default of seven columns.
        row.setData(data);
    }

    private void UpdateStateStatistics()
    {
        if (globalPlayer == null)
        {
            Debug.LogWarning("GlobalPlayer in SingleRowContainer is not available.");
            return;
        }

        List<string> data = new List<string>();
        
        // The country is looked up again by ID in the countries registry; if that fails, the row
        // keeps its previous contents.
        GlobalPlayer pPlayer = GlobalManager.Instance.Countries.GetPlayerFromId(globalPlayer.ID);
        if (pPlayer == null)
        {
            return;
        }

        //0 - state name
        data.Add(pPlayer.Country.interialName); // name

        data.Add(pPlayer.ScorePoints.ParameterValue.ToString()); // score

        //2 - Provinces count
        data.Add(pPlayer.Provinces.Count.ToString());

        data.Add(pPlayer.Economy.GDP.ParameterValue.ToString()); // GDP

        data.Add(pPlayer.Army.ArmyPower.ParameterValue.ToString()); // Army pow

        data.Add(pPlayer.Population.ParameterValue.ToString()); // Population

        data.Add(pPlayer.PoliticSystem.interialName);

        //7 - Money Balance
        data.Add((pPlayer.Economy.Money.ParameterValue - pPlayer.Economy.Debt.ParameterValue).ToString());

        //8 - Badboy
        data.Add(pPlayer.BadBoy.ParameterValue.ToString());

        // This produces nine strings; a row left at the default seven columns shows only the first
        // seven.
        row.setData(data);
    }
    #endregion

    #region Enums
    public enum ViewType
    {
        PROVINCE_STATISTICS,
        STATES_STATISTICS
    }
    #endregion
}
