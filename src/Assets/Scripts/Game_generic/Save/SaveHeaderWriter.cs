/*
 * Holds the summary a save list shows and round-trips it through ISerializable. The parameterless
 * constructor captures the running game, GetObjectData writes the six values under fixed keys, and
 * the serialization constructor reads them back by the same keys. Reading only this object lets a
 * list be filled without loading the rest of the save.
 */
using System;
using System.Runtime.Serialization;

/// <summary>
/// First object of a save file: what the save list shows, read alone without loading the game.
/// </summary>
[Serializable]
public class SaveHeaderWriter : ISerializable
{
    /// <summary>
    /// Each key string must be the same on write and on read, or a save's header cannot be read
    /// back.
    /// </summary>
    private const string SCENARIO_ID = "HEADER_SCENARIO_ID";
    private const string SCENARIO_NAME = "HEADER_SCENARIO_NAME";
    private const string PLAYER_NAME = "HEADER_PLAYER_NAME";
    private const string SCENARIO_TIME = "HEADER_SCENARIO_TIME";
    private const string SAVE_DATE = "HEADER_SAVE_DATE";
    private const string SAVE_TIME = "HEADER_SAVE_TIME";

    public string ScenarioID { get; private set; }
    public string ScenarioName { get; private set; }
    public string PlayerName { get; private set; }
    public string ScenarioTime { get; private set; }
    public string SaveDate { get; private set; }
    public DateTime SaveTime { get; private set; }

    /// <summary>
    /// Header of the game being played now.
    /// </summary>
    public SaveHeaderWriter()
    {
        // Needs a running game: the scenario, the player's country and the timer must all be set,
        // or this throws.
        GlobalManager managers = GlobalManager.Instance;

        ScenarioID = managers.Scenario.id;
        ScenarioName = managers.Scenario.scenarioName;
        PlayerName = managers.Player.Country.interialName;
        ScenarioTime = managers.timer.GetDateInSpecificDay(managers.timer.GetCurentTime());
        // SaveTime uses the local clock; SaveDate is the same moment as text, time first and then
        // date, in the current culture's formats.
        SaveTime = DateTime.Now;
        SaveDate = string.Format("{0} {1}", SaveTime.ToLongTimeString(), SaveTime.ToShortDateString());
    }

    public SaveHeaderWriter(SerializationInfo info, StreamingContext context)
    {
        ScenarioID = info.GetString(SCENARIO_ID);
        ScenarioName = info.GetString(SCENARIO_NAME);
        PlayerName = info.GetString(PLAYER_NAME);
        ScenarioTime = info.GetString(SCENARIO_TIME);
        SaveDate = info.GetString(SAVE_DATE);
        SaveTime = info.GetDateTime(SAVE_TIME);
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(SCENARIO_ID, ScenarioID);
        info.AddValue(SCENARIO_NAME, ScenarioName);
        info.AddValue(PLAYER_NAME, PlayerName);
        info.AddValue(SCENARIO_TIME, ScenarioTime);
        info.AddValue(SAVE_DATE, SaveDate);
        info.AddValue(SAVE_TIME, SaveTime);
    }
}
