/*
 * Editor data for one alliance block at game start: a leader country, member countries given by id
 * and index, and a name key that Localize turns into the display text.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StartingBlock : ElementForEditor
{
    string blockNameText;

    public string leaderCountryId;
    public int leaderCountryIdx;
    public string blockNameKey;

    [System.Serializable]
    public class CountryInBlock
    {
        public string countryId;
        public int countryIdx;
    }
    public List<CountryInBlock> countriesInBlock = new List<CountryInBlock>();

    public string BlockNameText
    {
        get
        {
            return blockNameText;
        }
    }

    public override void CheckIfIsSetupCorect()
    {
        base.CheckIfIsSetupCorect();
    }

    /// <summary>
    /// BlockNameText stays null until this is called.
    /// </summary>
    public void Localize()
    {
        blockNameText = LanguageManager.Instance.GetValue(blockNameKey);
    }
}
