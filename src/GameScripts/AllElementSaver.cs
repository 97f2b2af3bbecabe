/*
 * Bundles one snapshot of every game subsystem into a single serializable save object using the
 * ISerializable pattern. When saving, GetObjectData takes each piece straight from the
 * GlobalManager singleton, mostly through each manager's GetManagerSaveState, and stores it under
 * a fixed string key. When loading, the deserialization constructor reads every key back into a
 * read-only property. The key constants are the only link between the two directions, so each
 * written key must be read with the same string and a compatible type.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using Realpolitiks.Separatism;


[Serializable]
public class AllElementSaver : ISerializable
{
    /// <summary>
    /// Key names inside the serialized data; changing a value makes existing saves unreadable under
    /// that key.
    /// </summary>
    private const string TIMER = "TIMER";
    private const string COUNTRIES = "COUNTRIES";
    private const string ENVIROMENT = "ENVIROMENT";
    private const string RELATIONS = "RELATIONS";
    private const string BLOKS = "BLOKS";
    private const string TERRORISM = "TERRORISM";
    private const string RESOLUTION = "RESOLUTION";
    private const string WAR = "WAR";
    private const string RANKING = "RANKING";
    private const string TASK = "TASK";
    private const string FUNDING = "FUNDING";
    private const string EVENTS = "EVENTS";
    private const string TUTORIALS = "TUTORIALS";
    private const string NOTIFICATIONS = "NOTIFICATIONS";
    private const string SEPARATISM = "SEPARATISM";

    /// <summary>
    /// Leaves all properties null. Serializing such an instance still captures the running game,
    /// because GetObjectData reads GlobalManager rather than these properties.
    /// </summary>
    public AllElementSaver()
    {
    }

    /// <summary>
    /// Called by the formatter on load. SerializationInfo.GetValue throws when a key is missing, so
    /// a save lacking any one of these fourteen keys fails to load as a whole. Lookups are by name,
    /// so the order here need not match the write order.
    /// </summary>
    public AllElementSaver(SerializationInfo info, StreamingContext context)
    {
        Timer = (Timer.TimeState)info.GetValue(TIMER, typeof(Timer.TimeState));
        Provider = (CountriesProvider)info.GetValue(COUNTRIES, typeof(CountriesProvider));
        Enviroment = (EnvironmentManager.EnvironmentManagerState)info.GetValue(ENVIROMENT, typeof(EnvironmentManager.EnvironmentManagerState));
        Blocks = (BlockManager.BlockManagerData)info.GetValue(BLOKS, typeof(BlockManager.BlockManagerData));
        Terrorism = (TerrorismManagerSaver)info.GetValue(TERRORISM, typeof(TerrorismManagerSaver));
        Resolutions = (ResolutionsManagerSaveState)info.GetValue(RESOLUTION, typeof(ResolutionsManagerSaveState));
        War = (WarManager.WarManagerSaveState)info.GetValue(WAR, typeof(WarManager.WarManagerSaveState));
        Ranking = (ScoreRankingManager.ScoreRankingSaveState)info.GetValue(RANKING, typeof(ScoreRankingManager.ScoreRankingSaveState));
        Tasks = (TaskManagerSaveState)info.GetValue(TASK, typeof(TaskManagerSaveState));
        Funding = (GlobalFundingManager.FundingManagerSaveState)info.GetValue(FUNDING, typeof(GlobalFundingManager.FundingManagerSaveState));
        Events = (EventManagerSaveState)info.GetValue(EVENTS, typeof(EventManagerSaveState));
        Tutorials = (TutorialManager.TutorialManagerSaveState)info.GetValue(TUTORIALS, typeof(TutorialManager.TutorialManagerSaveState));
        Notifications = (NotificationCentreSaveState)info.GetValue(NOTIFICATIONS, typeof(NotificationCentreSaveState));
        Separatism = (SeparatismManagerSaveState)info.GetValue(SEPARATISM, typeof(SeparatismManagerSaveState));
    }

    public Timer.TimeState Timer { get; private set; }
    public CountriesProvider Provider { get; private set; }
    public EnvironmentManager.EnvironmentManagerState Enviroment { get; private set; }
    public BlockManager.BlockManagerData Blocks { get; private set; }
    public TerrorismManagerSaver Terrorism { get; private set; }
    public ResolutionsManagerSaveState Resolutions { get; private set; }
    public WarManager.WarManagerSaveState War { get; private set; }
    public ScoreRankingManager.ScoreRankingSaveState Ranking { get; private set; }
    public TaskManagerSaveState Tasks { get; private set; }
    public GlobalFundingManager.FundingManagerSaveState Funding { get; private set; }
    public EventManagerSaveState Events { get; private set; }
    public TutorialManager.TutorialManagerSaveState Tutorials { get; private set; }
    public NotificationCentreSaveState Notifications { get; private set; }
    public SeparatismManagerSaveState Separatism { get; private set; }

    /// <summary>
    /// Requires GlobalManager.Instance and each manager it references to exist, otherwise a
    /// NullReferenceException aborts the save. Countries and TerrorismSaver are stored as the
    /// objects themselves; every other entry is a state object returned by its manager.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        GlobalManager globalManager = GlobalManager.Instance;
        info.AddValue(TIMER, globalManager.timer.GetManagerSaveState());
        info.AddValue(COUNTRIES, globalManager.Countries);
        info.AddValue(ENVIROMENT, globalManager.CurrentEnvironment.GetManagerSaveState());
        info.AddValue(BLOKS, globalManager.blocks.GetManagerSaveState());
        info.AddValue(TERRORISM, globalManager.TerrorismSaver);
        info.AddValue(RESOLUTION, globalManager.resolutionsManager.GetManagerSaveState());
        info.AddValue(WAR, globalManager.war.GetManagerSaveState());
        info.AddValue(RANKING, globalManager.RankingManager.GetManagerSaveState());
        info.AddValue(TASK, globalManager.tasks.GetManagerSaveState());
        info.AddValue(FUNDING, globalManager.FundingManager.GetManagerSaveState());
        info.AddValue(EVENTS, globalManager.events.GetManagerSaveState());
        info.AddValue(TUTORIALS, globalManager.tutorials.GetManagerSaveState());
        info.AddValue(NOTIFICATIONS, globalManager.notificationCenter.GetSaveState());
        info.AddValue(SEPARATISM, new SeparatismManagerSaveState());
    }
}
