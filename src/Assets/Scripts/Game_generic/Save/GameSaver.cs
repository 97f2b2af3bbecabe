/*
 * Manages save files in a "Saves" directory under a platform-dependent base path and keeps a list
 * of entries for each .rps file, sorted newest first. Each save file is one binary stream holding
 * three objects in a fixed order: a header, a bundle of all manager states, then the relations
 * data. Loading reads them back in that same order, while building the save list reads only the
 * header. The object registers with the game timer and autosaves to a fixed file name on a month
 * interval, copying the previous autosave aside before overwriting it. Loading is routed through
 * LoadingManager scene changes; LoadGameAfterSceneChange then restores the scenario, the managers
 * and the main player, and the isLoading flag blocks saving while that runs.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

#endregion Usings

/// <summary>
/// Saving and loading game.
/// </summary>
public class GameSaver : ITick
{
    /// <summary>
    /// Saving and loading game.
    /// </summary>
    /// <param name="timer">game timer object</param>
    /// <param name="baseSavePath">path where to save and load game files. Will create "Saves" sub directory for it</param>
    /// <param name="autosaveName">Name of autosave file</param>
    public GameSaver(Timer timer, string baseSavePath, string autosaveName)
    {
        globalManager = GlobalManager.Instance;
        formatter = new BinaryFormatter();
        // Type lookup during deserialization goes through SaveTypeBinder, so a type name the
        // game's own assembly cannot resolve throws SerializationException. The Deserialize catch
        // blocks below then log it.
        formatter.Binder = new SaveTypeBinder();
        timer.AddObjectToUpdate(this, GameSaver.timerLoopType);

        string path = string.Empty;

        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer
                                                                || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // On desktop players and the Windows editor, the saves sit next to the data folder.
            // The text after the last '/' is cut off, so "C:/Game/Game_Data" becomes "C:/Game".
            path = Application.dataPath;
            path = path.Substring(0, path.LastIndexOf("/"));
        }
        else
        {
            path = Application.persistentDataPath;
        }

        // Windows Store players are handled after the desktop branch, so their persistentDataPath
        // always wins here.
        if (Application.platform == RuntimePlatform.WSAPlayerARM
            || Application.platform == RuntimePlatform.WSAPlayerX64
            || Application.platform == RuntimePlatform.WSAPlayerX86)
        {
            path = Application.persistentDataPath;
        }

        // base save path and save dir
        basePath = path;
        autosaveFileName = autosaveName;

        // SAVE_FORMAT_DIR only joins two strings, so with the default name this gives
        // "Previous_Autosave". It is a file name, not a directory.
        previousAutosaveFileName = string.Format(SAVE_FORMAT_DIR, TEMPORARY_FILE, autosaveFileName);

        // create and check file from save directory if not exist
        if (!Directory.Exists(GetSaveDirectory()))
        {
            Directory.CreateDirectory(GetSaveDirectory());
        }

        // The directory must exist before RefreshSaves, because Directory.GetFiles throws on a
        // missing directory.
        RefreshSaves();
    }

    #region Public properties

    public List<GameSaver.SaveEntry> Entries
    {
        get
        {
            return this.entries;
        }
    }

    public GameSaver.SaveEntry CurrentEntry
    {
        get
        {
            return this.currentEntry;
        }
    }

    public string AutosaveFileName
    {
        get
        {
            return autosaveFileName;
        }
    }

    public string PreviousAutosaveFileName
    {
        get
        {
            return previousAutosaveFileName;
        }
    }

    #endregion Public properties

    #region Path methods

    public string GetSaveDirectory()
    {
        // Gives basePath + "/Saves", with no trailing slash.
        return string.Format(SAVE_FORMAT_DIR, basePath, SAVE_DIRETORY);
    }

    /// <summary>
    /// Return formated save path
    /// </summary>
    /// <param name="fileName">file name</param>
    public string GetSavePath(string fileName)
    {
        // Example: basePath "C:/Game" with fileName "Autosave" gives "C:/Game/Saves/Autosave.rps".
        return string.Format(SAVE_FORMAT, basePath, SAVE_DIRETORY_PATH, fileName, SAVE_EXT);
    }

    #endregion Path methods

    #region CreateOrDelete

    public bool IsSaveExist(string name)
    {
        GameSaver.SaveEntry save = this.entries.Find(ent => ent.FileName == name);
        return save == null ? false : true;
    }

    public GameSaver.SaveEntry CreateNewSaveFile(string name)
    {
        // An empty name returns null with no file and no entry, so callers such as AutoSaveGame
        // pass that null on.
        if (name == string.Empty)
        {
            return null;
        }

        // An existing entry is returned as is, and its file on disk is left untouched.
        GameSaver.SaveEntry save = this.entries.Find(ent => ent.FileName == name);
        if (save == null)
        {
            // create file
            string path = GetSavePath(name);
            // The entry joins the list before the file is opened, so it stays listed even if
            // opening the file fails.
            GameSaver.SaveEntry entry = CreateNewEntry(path);

            FileStream stream = null;
            // create file
            try
            {
                // FileMode.Create truncates any existing file to zero bytes. The empty file lets
                // TestSave, which writes only to files that exist, fill it later. An unwritten
                // zero-length file is dropped by the next RefreshSaves, because QuickLoad rejects
                // empty files.
                stream = File.Open(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException ioe)
            {
                UnityEngine.Debug.LogError(ioe.ToString());
            }

            if (stream != null)
            {
                stream.Close();
            }

            return entry;
        }

        return save;
    }

    /// <summary>
    /// Delete Save file with given name.
    /// </summary>
    /// <param name="name">name of entry</param>
    public void DeleteSaveFile(string name)
    {
        GameSaver.SaveEntry save = this.entries.Find(ent => ent.FileName == name);
        if (save != null)
        {
            // The entry leaves the list before the delete is tried, so an IOException only logs
            // and the entry stays gone.
            this.entries.Remove(save);

            try
            {
                File.Delete(save.SaveFileFullPath);
            }
            catch (IOException ioe)
            {
                UnityEngine.Debug.LogError(ioe.ToString());
            }
        }
    }

    #endregion CreateOrDelete

    #region ITick

    public void Tick()
    {
        // When the global manager carries autosave settings, their interval replaces the
        // enableAutosave flag and autoSaveDuration. In that case an interval of zero or less turns
        // autosave off.
        AutosaveSettings settings = this.globalManager.CurrentAutosaveSettings;

        if (settings == null)
        {
            if (this.globalManager.enableAutosave
                && this.globalManager.timer.IsMonthsIntervalueHit(this.globalManager.autoSaveDuration))
            {
                AutoSaveGame();
            }
        }
        else
        {
            int interval = settings.AutosaveDurationInMonths;

            if (interval > 0 && this.globalManager.timer.IsMonthsIntervalueHit(interval))
            {
                AutoSaveGame();
            }
        }
    }

    #endregion ITick

    #region Start and Save Game

    /// <summary>
    /// Starts all managers and setup the game.
    /// </summary>
    /// <param name="loading">is a new game beeing loaded or not</param>
    public void NewGame(bool loading)
    {
        // Managers are started in this fixed sequence. Only the countries provider receives the
        // loading flag.
        globalManager.timer.StartNew();
        globalManager.WarheadsManager.InitializeManager();
        globalManager.Countries.StartNewSpecial(loading);
        globalManager.relations.StartNew();
        globalManager.blocks.StartNew();
        globalManager.programs.StartNew();
        globalManager.war.StartNew();
        globalManager.events.StartNew();
        globalManager.tasks.StartNew();
        globalManager.CurrentEnvironment.OnStart();
        globalManager.FundingManager.OnStart();
        globalManager.RankingManager.StartNewManager();
    }

    #endregion Start and Save Game

    #region AutoSave

    public void AutoSaveGame()
    {
        // The autosave entry is created once, then reused for every later autosave.
        if (this.autosaveEntry == null)
        {
            this.autosaveEntry = this.CreateNewSaveFile(this.autosaveFileName);
        }

        // Saving goes through LoadingManager here, unlike InstantAutoSaveGame, which writes at
        // once through SaveGame.
        LoadingManager.Instance.StarAutoSave(this.autosaveEntry);
    }

    /// <summary>
    /// Save game immiedietly without creating loading screen. NOTE: this break game pause state.
    /// </summary>
    public void InstantAutoSaveGame()
    {
        if (this.autosaveEntry == null)
        {
            this.autosaveEntry = this.CreateNewSaveFile(this.autosaveFileName);
        }

        this.SaveGame(this.autosaveEntry);
    }

    #endregion AutoSave

    #region Save game

    /// <summary>
    /// Manualy save game.
    /// </summary>
    public void SaveGame(GameSaver.SaveEntry save)
    {
        // No save may run while LoadGameAfterSceneChange is restoring state.
        if (this.isLoading)
        {
            return;
        }

        this.currentEntry = save;

        Timer timer = GlobalManager.Instance.timer;

        timer.SetTimeBeforSave();

        // The time progress is read before Pause so the same speed can be restored after TestSave
        // returns, even if the write logs errors.
        this.pauseStateBeforeSave = timer.CurrentTimeProgress;

        timer.Pause();

        this.TestSave(this.currentEntry.FileName);

        timer.SetTimeSpeed(this.pauseStateBeforeSave);
    }

    #endregion Save game

    #region Load game

    /// <summary>
    /// Load game. NOTE: if already in game stage this will load save immiedietly loosing all progress.
    /// </summary>
    /// <param name="save">save entry with save data.</param>
    public void LoadedSavedGame(GameSaver.SaveEntry save)
    {
        GlobalManager manager = GlobalManager.Instance;

        this.currentEntry = save;

        // The file name goes into PlayerPrefs under "SAVE_TO_LOAD", so it survives the scene
        // change that follows.
        PlayerPrefs.SetString("SAVE_TO_LOAD", this.currentEntry.FileName);

        // In any other game stage, only currentEntry and the stored name change, and no scene is
        // loaded.
        if (manager.gameStage == GlobalManager.GameStage.mainMenu)
        {
            // Make loading screen if saving from start scene (main menu)
            LoadingManager.Instance.GoToGameSceneAndLoad(this.currentEntry);
        }
        else if (manager.gameStage == GlobalManager.GameStage.actualyGame)
        {
            // jump to empty scene and them back to main game scene with parameters.
            LoadingManager.Instance.GoToEmptyLoadingScene(this.currentEntry);
        }
    }

    /// <summary>
    /// Load lastest file from save directory.
    /// </summary>
    public void LoadedLastesSavedGame()
    {
        if (this.entries.Count > 0)
        {
            // After SortSaveEntries, index 0 holds the entry with the latest SaveTime.
            this.LoadedSavedGame(this.entries[0]);
        }
    }

    /// <summary>
    /// Loads game from save file
    /// </summary>
    public void LoadGameAfterSceneChange(GameSaver.SaveEntry newEntry)
    {
        // A null argument keeps the entry set earlier by LoadedSavedGame.
        if (newEntry != null)
        {
            this.currentEntry = newEntry;
        }

        if (this.currentEntry == null)
        {
            return;
        }

        this.isLoading = true;

        // The scenario is switched before TestLoad, so the saved values are applied to that
        // scenario's data.
        this.globalManager.SetScenario(this.currentEntry.ScenarioId);
        this.globalManager.ChangeScenario();

        this.TestLoad(this.currentEntry.FileName);

        CountriesProvider provider = GlobalManager.Instance.Countries;
        // The human player is found by the id restored during TestLoad. If no player matches, the
        // current main player stays.
        GlobalPlayer player = provider.GetPlayerFromId(provider.SerializedHummanPlayerID);

        if (player != null)
        {
            GlobalManager.Instance.SetMainPlayer(player);
        }

        this.isLoading = false;
    }

    #endregion Load game

    #region Test Methods

    private void TestSave(string currFileName)
    {
        FileStream stream = null;
        string path = GetSavePath(currFileName);

        // Before the autosave file is overwritten, it is copied to the "Previous_" file. That copy
        // is also an .rps file, so RefreshSaves lists it too.
        if (currFileName == this.autosaveFileName)
        {
            string oldPath = GetSavePath(previousAutosaveFileName);
            if (File.Exists(path))
            {
                File.Copy(path, oldPath, overwrite: true);
            }
        }

        // open file if exsist in directory
        if (File.Exists(path))
        {
            try
            {
                stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            }
            catch (IOException ioe)
            {
                UnityEngine.Debug.LogError(ioe.ToString());
                return;
            }
        }
        else
        {
            // return if file not exsits.
            return;
        }

        // Each of the three objects is written in its own try block. A failed part is logged and
        // the next one is still written.
        try
        {
            SaveHeaderWriter header = new SaveHeaderWriter();
            this.formatter.Serialize(stream, header);
        }
        catch (SerializationException serializationHeader)
        {
            UnityEngine.Debug.LogError(serializationHeader.ToString());
        }

        try
        {
            AllElementSaver saver = new AllElementSaver();
            this.formatter.Serialize(stream, saver);
        }
        catch (SerializationException se)
        {
            UnityEngine.Debug.LogError(se.ToString());
        }

        // ONE BIG CHEESE but will be always last to record
        try
        {
            // The relations data is written after the other two objects, and TestLoad reads it
            // last in the same order.
            globalManager.relations.Serialize(stream, this.formatter);
        }
        catch (SerializationException serializationRelations)
        {
            UnityEngine.Debug.LogError(serializationRelations.ToString());
        }

        if (stream != null)
        {
            stream.Close();
            stream.Dispose();
        }
    }

    private void TestLoad(string currFileName)
    {
        FileStream stream = null;
        string path = GetSavePath(currFileName);

        // open save if exists
        if (File.Exists(path))
        {
            try
            {
                stream = new FileStream(GetSavePath(currFileName), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            }
            catch (IOException ioe)
            {
                UnityEngine.Debug.LogError(ioe.ToString());
                return;
            }
        }
        else
        {
            return;
        }

        // first always try to read header
        SaveHeaderWriter header = null;

        // The header is read only to move the stream past it. Its values are used by QuickLoad,
        // not here.
        try
        {
            header = (SaveHeaderWriter)this.formatter.Deserialize(stream);
        }
        catch (SerializationException serializationException)
        {
            UnityEngine.Debug.LogError(serializationException.ToString());
        }

        // we want to read all sequentially so we pass this stream
        AllElementSaver loadedValues = null;
        try
        {
            loadedValues = (AllElementSaver)this.formatter.Deserialize(stream);
        }
        catch (SerializationException serializationException)
        {
            UnityEngine.Debug.LogError(serializationException.ToString());
        }

        // Without the manager bundle, nothing is applied and relations are not read.
        if (loadedValues == null)
        {
            if (stream != null)
            {
                stream.Close();
            }

            return;
        }

        // Manager states are applied in this sequence. After all of them, LoadPlayerValues and
        // RefreshNames work on the values already restored.
        this.globalManager.timer.LoadValues(loadedValues.Timer);

        this.globalManager.Countries.LoadValues(loadedValues.Provider);

        this.globalManager.blocks.LoadValues(loadedValues.Blocks);

        this.globalManager.TerrorismSaver = loadedValues.Terrorism;

        this.globalManager.resolutionsManager.LoadValues(loadedValues.Resolutions);

        this.globalManager.war.LoadValues(loadedValues.War);

        this.globalManager.RankingManager.LoadValues(loadedValues.Ranking);

        this.globalManager.tasks.LoadValues(loadedValues.Tasks);

        this.globalManager.FundingManager.LoadValues(loadedValues.Funding);

        this.globalManager.events.LoadValues(loadedValues.Events);

        this.globalManager.CurrentEnvironment.LoadManageSaveState(loadedValues.Enviroment);

        this.globalManager.Countries.LoadPlayerValues();

        this.globalManager.blocks.RefreshNames();

        this.globalManager.tutorials.LoadManageSaveState(loadedValues.Tutorials);

        this.globalManager.notificationCenter.LoadValues(loadedValues.Notifications);

        // Separatism is initialised first, then given its saved values.
        this.globalManager.Separatism.InitManager();
        this.globalManager.Separatism.LoadValues(loadedValues.Separatism);

        // The demo check runs after the managers are restored, because it reads the restored
        // player, country and scenario. A save not allowed in the demo closes the application.
        if (!this.IsSaveAviableInDemo())
        {
            stream.Close();

            Application.Quit();

            return;
        }

        //ONE BIG CHEESE
        try
        {
            this.globalManager.relations.Deserialize(stream, this.formatter);
        }
        catch (SerializationException serialization)
        {
            UnityEngine.Debug.LogError(serialization.ToString());
        }

        // The timeline score multiplier is recalculated only after countries and relations are
        // both loaded.
        this.globalManager.Countries.CalculateTimelineScoreMultiplier();

        if (stream != null)
        {
            stream.Close();
            stream.Dispose();
        }
    }
    #endregion Test Methods

    #region RefreshSaves

    public void RefreshSaves()
    {
        //get enumerator to all file in save directory.
        string[] files = Directory.GetFiles(GetSaveDirectory(), string.Format("*{0}", SAVE_EXT));

        for (int loop = 0; loop < files.Length; loop++)
        {
            string path = files[loop];
            string name = this.GetFileName(path);

            // Files already in the list are skipped, so repeated refreshes do not create duplicate
            // entries.
            GameSaver.SaveEntry entry = this.entries.Find(ent => ent.FileName == name);
            if (entry == null)
            {
                this.CreateNewEntry(path);
            }
        }

        // The loop runs backwards so that removing an entry does not shift the ones still to be
        // visited.
        for (int loop = this.Entries.Count - 1; loop >= 0; loop--)
            {
            GameSaver.SaveEntry entry = this.Entries[loop];

            // Only the header is read, filling the entry's display fields without loading the
            // whole save. An unreadable or empty file drops the entry from the list.
            SaveHeaderWriter quickLoad = this.QuickLoad(entry.SaveFileFullPath);
            if (quickLoad != null)
            {
                // copy header to entry
                entry.ScenarioId = quickLoad.ScenarioID;
                entry.ScenarioName = quickLoad.ScenarioName;
                entry.PlayerCountryName = quickLoad.PlayerName;
                entry.ScenarioDate = quickLoad.ScenarioTime;
                entry.Time = quickLoad.SaveDate;
                entry.SaveTime = quickLoad.SaveTime;
            }
            else
            {
                this.entries.Remove(entry);
            }

            entry.CloudStoreState = SaveEntry.CloudState.LocalOnly;
        }

        this.SortSaveEntries(this.entries);
    }

    public void SortSaveEntries(List<GameSaver.SaveEntry> listToSort)
    {
        listToSort.Sort(CompareSaveEntry);
    }

    private string GetFileName(string path)
    {
        // The backslash is checked first, then the forward slash. Example:
        // "C:/Game/Saves/Autosave.rps" has no backslash, so the last '/' and the last '.' bound
        // the result "Autosave".
        int startIndex = path.LastIndexOf("\\");
        if (startIndex == -1)
        {
            startIndex = path.LastIndexOf("/");
        }

        int lastIndex = path.LastIndexOf(".");

        return path.Substring(startIndex + 1, lastIndex - startIndex - 1);
    }

    private GameSaver.SaveEntry CreateNewEntry(string fullFilePath)
    {
        // Every new entry is added to the shared list, whether it comes from a scan or from a new
        // file.
        GameSaver.SaveEntry entry = new GameSaver.SaveEntry(fullFilePath);

        entry.FileName = this.GetFileName(fullFilePath);

        this.entries.Add(entry);

        return entry;
    }

    private SaveHeaderWriter QuickLoad(string currPath)
    {
        FileStream stream = null;
        // open save if exists
        if (File.Exists(currPath))
        {
            try
            {
                stream = new FileStream(currPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            }
            catch (IOException ioe)
            {
                UnityEngine.Debug.LogError(ioe.ToString());
                return null;
            }
        }
        else
        {
            return null;
        }

        // A zero-length file, such as one made by CreateNewSaveFile and not yet written, gives
        // null instead of a deserialization error.
        if (stream != null && stream.Length > 0)
        {
            // first always try to read header
            SaveHeaderWriter header = null;

            try
            {
                header = (SaveHeaderWriter)this.formatter.Deserialize(stream);
            }
            catch (SerializationException serializationHeader)
            {
                UnityEngine.Debug.LogError(serializationHeader.ToString());
                stream.Close();
                return null;
            }

            stream.Close();

            return header;
        }

        stream.Close();
        return null;
    }
    #endregion RefreshSaves

    #region Private

    /// <summary>
    /// Reversing the arguments sorts by SaveTime in descending order.
    /// </summary>
    private int CompareSaveEntry(GameSaver.SaveEntry current, GameSaver.SaveEntry next)
    {
        // date jest najwyższa najpierw
        return next.SaveTime.CompareTo(current.SaveTime);
    }

    private bool IsSaveAviableInDemo()
    {
        GlobalManager gameMaganer = GlobalManager.Instance;

        // Skip all check if not in demo mode.
        DemoOptions demoOptions = GlobalManager.Instance.DemoOptions;
        // Outside demo mode, every save is allowed.
        if (!gameMaganer.DemoOptions.IsDemoMode)
        {
            return true;
        }

        string countryId = gameMaganer.Player.Country.id;
        string scenatioId = gameMaganer.Scenario.id;
        List<CountryTaskManager> tasksManagers = gameMaganer.Player.Country.AdditionalTasks;

        // Tutorial scenarios are allowed in the demo without further checks.
        if (gameMaganer.Scenario.isTutorial)
        {
            return true;
        }

        if (!demoOptions.IsScenarioAvailable(scenatioId))
        {
            return false;
        }

        if (!demoOptions.IsCountryAvailable(countryId, scenatioId))
        {
            return false;
        }

        // Only the first additional task manager of the player's country is checked. A country
        // with none passes this check.
        if (tasksManagers != null && tasksManagers.Count > 0 && !demoOptions.IsCountryTasksManagerAvailable(tasksManagers[0].ManagerId, countryId, scenatioId))
        {
            return false;
        }

        return true;
    }

    public GameSaver.SaveEntry FindEntryByName(string fname)
    {
        return this.Entries.Find(entry => entry.FileName == fname);
    }
    #endregion Private

    #region Private types

    /// <summary>
    /// Lets a save file make only the game's own types.
    /// </summary>
    private class SaveTypeBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The lookup uses the full type name within the assembly that holds GameSaver. The
            // assembly name given by the stream is used only in the error message.
            Type type = typeof(GameSaver).Assembly.GetType(typeName);
            if (type == null)
            {
                throw new SerializationException(string.Format("A save may not hold {0} ({1})", typeName, assemblyName));
            }

            return type;
        }
    }
    #endregion Private types

    #region Public types

    /// <summary>
    /// This class is marked serializable. The parameterless constructor leaves every property
    /// unset.
    /// </summary>
    [Serializable]
    public class SaveEntry
    {
        #region Constructor

        public SaveEntry()
        {
        }

        public SaveEntry(string fullPath)
        {
            this.SaveFileFullPath = fullPath;
            this.CloudStoreState = CloudState.LocalOnly;
        }

        #endregion Constructor

        #region Fields

        /// <summary>
        /// The path is fixed when the entry is built and can change afterwards only through Copy.
        /// </summary>
        public string SaveFileFullPath { get; private set; }

        public string FileName { get; set; }

        public string ScenarioId { get; set; }

        public string ScenarioName { get; set; }

        public string PlayerCountryName { get; set; }

        public string ScenarioDate { get; set; }

        /// <summary>
        /// Holds the header's SaveDate string for display, while SaveTime is the value used for
        /// sorting.
        /// </summary>
        public string Time { get; set; }

        public DateTime SaveTime { get; set; }

        public CloudState CloudStoreState { get; set; }

        #endregion Fields

        #region Public methods

        /// <summary>
        /// Fills the scenario, player, date and save time from the running game. FileName and Time
        /// are left unchanged.
        /// </summary>
        public void FillWithCurrent()
        {
            GlobalManager managers = GlobalManager.Instance;

            this.ScenarioId = managers.Scenario.id;
            this.ScenarioName = managers.Scenario.scenarioName;
            this.PlayerCountryName = managers.Player.Country.interialName;
            this.ScenarioDate = managers.timer.GetDateInSpecificDay(managers.timer.GetCurentTime());
            this.SaveTime = DateTime.Now;
            this.CloudStoreState = CloudState.LocalOnly;
        }

        public void Copy(SaveEntry other)
        {
            this.SaveFileFullPath = other.SaveFileFullPath;
            this.FileName = other.FileName;
            this.ScenarioId = other.ScenarioId;
            this.ScenarioName = other.ScenarioName;
            this.PlayerCountryName = other.PlayerCountryName;
            this.ScenarioDate = other.ScenarioDate;
            this.Time = other.Time;
            this.CloudStoreState = other.CloudStoreState;
        }
        #endregion Public methods

        #region Public types

        public enum CloudState
        {
            LocalOnly,
            LocalAndCloudCopy,
            CloudOny,
            WaitingForRestart
        }
        #endregion Public types
    }
    #endregion Public types

    #region Constats

    /// <summary>
    /// Joins two strings, and is used both for the save directory and for the "Previous_" autosave
    /// name.
    /// </summary>
    private const string SAVE_FORMAT_DIR = "{0}{1}";

    /// <summary>
    /// Builds base path, directory with trailing slash, file name and extension, in that order.
    /// </summary>
    private const string SAVE_FORMAT = "{0}{1}{2}{3}";

    private const string SAVE_DIRETORY = "/Saves";

    private const string SAVE_DIRETORY_PATH = "/Saves/";

    private const string SAVE_EXT = ".rps";

    #endregion Constats

    #region Static fields

    /// <summary>
    /// Passed to the timer when the saver registers itself for ticks.
    /// </summary>
    private static TimerLoop.Type timerLoopType;

    private static string TEMPORARY_FILE = "Previous_";

    #endregion Static fields

    #region Others

    private string basePath;

    /// <summary>
    /// This flag is set only during LoadGameAfterSceneChange and makes SaveGame return at once.
    /// </summary>
    private bool isLoading;

    private string previousAutosaveFileName = null;

    private string autosaveFileName = "Autosave";

    private GlobalManager globalManager;

    private IFormatter formatter;

    /// <summary>
    /// Set on the first autosave and kept, so every autosave writes to the same entry.
    /// </summary>
    private GameSaver.SaveEntry autosaveEntry;

    private GameSaver.SaveEntry currentEntry;

    private Timer.TimeLevel pauseStateBeforeSave;

    /// <summary>
    /// Entries are matched by FileName. RefreshSaves adds, updates and removes entries here, and
    /// sorts the list.
    /// </summary>
    private List<GameSaver.SaveEntry> entries = new List<GameSaver.SaveEntry>();
    #endregion Others
}
