/*
 * Indexes the tutorial containers configured in the inspector by id, picks the current tutorial
 * hint or info hint, and raises change events for UI listeners. SetCurrentTutorial accepts
 * tutorial hints unconditionally. Info hints also need EnableTutorials, a cleared DontShow flag on
 * the container, and the PlayerPrefs flag read by GetHideAllHintsState. The enable setting is kept
 * both in a field and in PlayerPrefs. Per-tutorial DontShow flags persist either through SaveState
 * and LoadState on a binary stream or through the serializable TutorialManagerSaveState. Awake
 * builds the lookup dictionary, so lookups and loading must wait until it has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization;

public class TutorialManager : MonoBehaviour , iSaver {

    //DEV SETTINGS
    [SerializeField] private bool enableTutorials = true;

    //CONFIG
    private const string HIDE_ALL_HINT = "HIDE_ALL_HINT";
    public string doYouWantStartTutorialKey = "DO_WANT_START_TUTORIAL";

    //SAVE VAR
    //tutorials container
    [HideInInspector]
    [SerializeField] private List<TutorialContainer> tutorialsList = new List<TutorialContainer>();
    /// <summary>
    /// Built from tutorialsList in Awake and null before then. It holds the same container objects
    /// as the list, so a DontShow change made through either is seen by both.
    /// </summary>
    private Dictionary<string, TutorialContainer> tutorials;

    //CURRENT STATE VAR 
    private TutorialContainer currentTutorialHint;
    private TutorialContainer currentInfoHint;

    //EVENTS
    [field: System.NonSerialized]
    public event Action<TutorialContainer> OnTutorialHintChange;
    [field: System.NonSerialized]
    public event Action<TutorialPage> OnTutorialPageChange;
    [field: System.NonSerialized]
    public event Action<TutorialContainer> OnInfoHintChange;

    //PROPERTIES

    /// <summary>
    /// Return if tutorials shoud be displayed
    /// </summary>
    public bool EnableTutorials
    {
        // Returns false during a tutorial scenario whatever the stored setting; otherwise returns
        // the field.
        get {

            GlobalManager gm = GlobalManager.Instance;
            if (gm != null && gm.Scenario.isTutorial)
            {
                return false;
            }
            return enableTutorials;
        }
        set
        {
            // Writes PlayerPrefs first so that Awake restores the same value in the next session.
            SetHideAllHintsState(value);  
            enableTutorials = value;
        }
    }


    /// <summary>
    /// Gets or sets the tutorials list for easy save/load
    /// </summary>
    /// <value>The tutorials list.</value>
    public List<TutorialContainer> TutorialsList
    {
        get { return tutorialsList; }
        set { tutorialsList = value; }
    }

    /// <summary>
    /// Gets the tutorials.
    /// </summary>
    /// <value>The tutorials.</value>
    public Dictionary<string, TutorialContainer> Tutorials
    {
        get { return tutorials; }
        private set { tutorials = value; }
    }

    /// <summary>
    /// Gets the current tutorial hint, if tutorials are enabled
    /// </summary>
    /// <value>The current tutorial.</value>
    public TutorialContainer CurrentTutorialHint
    {
        get { return currentTutorialHint; }
        private set
        {
            // Compares with == before assigning, so the event fires only on a real change and
            // re-setting the same container stays silent.
            bool isDifferent = !(value == currentTutorialHint);
            currentTutorialHint = value;
            if (isDifferent)
            {
                NotifyTutorialHint();
            }
        }
    }

    /// <summary>
    /// Gets the current info hint, if tutorials are enabled
    /// </summary>
    /// <value>The current tutorial.</value>
    public TutorialContainer CurrentInfoHint
    {
        get { return currentInfoHint; }
        private set
        {
            bool isDifferent = !(value == currentInfoHint);
            currentInfoHint = value;
            if (isDifferent)
            {
                NotifyInfoHint();
            }
        }
    }

    /// <summary>
    /// A stored value above zero means true. A missing key is created with 1 and treated as true,
    /// so info hints are allowed by default until something stores 0.
    /// </summary>
    private bool GetHideAllHintsState()
    {
        if (PlayerPrefs.HasKey(HIDE_ALL_HINT))
        {
            return PlayerPrefs.GetInt(HIDE_ALL_HINT) > 0;
        }
        else
        {
            //AGREE AS A DEFAULT;
            PlayerPrefs.SetInt(HIDE_ALL_HINT, 1);
            return true;
        }
    }

    private void SetHideAllHintsState(bool state)
    {
        if (state)
        {
            //TRUE 
            PlayerPrefs.SetInt(HIDE_ALL_HINT, 1);
        }
        else
        {
            //FALSE 
            PlayerPrefs.SetInt(HIDE_ALL_HINT, 0);
        }
    }


    /// <summary>
    /// Clears DontShow only on info hints, meaning containers that are not tutorial hints, and
    /// resets the FIRST_TIME PlayerPrefs entry to 0. Tutorial hints are left untouched.
    /// </summary>
    public void ResetAllHintsVisbility()
    {
        for (int index = 0; index < TutorialsList.Count; ++index)
        {
            TutorialContainer tutorial = TutorialsList[index];
            if (!tutorial.IsTutorialHint)
            {
                tutorial.DontShow = false;
            }
        }

        PlayerPrefs.SetInt("FIRST_TIME", 0);
    }

    /// <summary>
    /// Gets the tutorial by specific category key.
    /// </summary>
    /// <param name="category">Category.</param>
    public TutorialContainer GetTutorial(string category)
    {
        // Unknown ids return null; Dictionary.ContainsKey throws ArgumentNullException for a null
        // category.
        if (Tutorials.ContainsKey(category))
        {
            return Tutorials[category];
        }
        return null;
    }

    /// <summary>
    /// Sets current tutorial hint to value that fit to event key
    /// </summary>
    /// <param name="tutorialId">Tutorial identifier.</param>
    public void SetCurrentTutorial(string tutorialId)
    {
        // A request for the id that is already current, as either kind of hint, returns early, so
        // the events and the side-menu jump are not repeated.
        if ((CurrentTutorialHint != null && CurrentTutorialHint.TutorialId == tutorialId) ||
            (CurrentInfoHint != null && CurrentInfoHint.TutorialId == tutorialId))
        {
            //VALUE IS THE SAME -> RETURN
            return;
        }

        TutorialContainer tutorial = GetTutorial(tutorialId);
        if (tutorial != null)
        {
            // Tutorial hints replace the current one regardless of the enable flags. Info hints
            // must pass the checks below and are silently ignored if any check fails.
            if (tutorial.IsTutorialHint)
            {
                //TEMOPRAL SIDE MENU CONTEXT POSITION !!!
                CurrentTutorialHint = tutorial;

                ToggleSideMenu(tutorial);
            }
            else
            {
                if (EnableTutorials && !tutorial.DontShow && GetHideAllHintsState())
                {
                    //TEMOPRAL SIDE MENU CONTEXT POSITION !!!
                    CurrentInfoHint = tutorial;

                    ToggleSideMenu(tutorial);
                }
            }
        }
    }

    public void StartNew()
    {
    }

    public void ClearInfoHint()
    {
        CurrentInfoHint = null;
    }

    public void ClearTutorialHint(string tutorialId)
    {
        // Clears only when the id matches, so a late clear for an earlier tutorial cannot remove a
        // newer one.
        if (CurrentTutorialHint != null && CurrentTutorialHint.TutorialId == tutorialId)
        {
            CurrentTutorialHint = null;
        }
    }

    /// <summary>
    /// Stream layout: an Int32 count, then an id string and a DontShow bool per tutorial, then the
    /// raw enable field. The field is used rather than the property, which reads false in tutorial
    /// scenarios. LoadState must read in exactly this order.
    /// </summary>
    public void SaveState(BinaryWriter bw)
    {
        bw.Write(Tutorials.Count);
        foreach(TutorialContainer state in Tutorials.Values)
        {
            bw.Write(state.TutorialId);
            bw.Write(state.DontShow);
        }

        bw.Write(enableTutorials);
    }
    public void LoadState(BinaryReader br)
    {
        int savedStateCount = br.ReadInt32();
        for (int index = 0 ; index < savedStateCount; ++index)
        {
            string id = br.ReadString();
            bool dontShow = br.ReadBoolean();
            // Entries for unknown ids are still read, which keeps the stream aligned, but their
            // values are dropped.
            if (Tutorials.ContainsKey(id))
            {
                TutorialContainer t = Tutorials[id];
                t.DontShow = dontShow;
            }
        }

        // Assigned through the property, so PlayerPrefs is updated as well.
        EnableTutorials = br.ReadBoolean();
    }

    /// <summary>
    /// Notifies the tutorial hint change.
    /// </summary>
    public void NotifyTutorialHint()
    {
        // The page event is raised only when the hint event has listeners and the new hint has a
        // current page; a null hint raises only the hint event.
        if (OnTutorialHintChange != null)
        {
            OnTutorialHintChange(CurrentTutorialHint);
            
            if (currentTutorialHint != null && currentTutorialHint.CurrentPage != null)
            {
                NotifyTutorialPageChange(currentTutorialHint.CurrentPage);
            }
        }
    }

    /// <summary>
    /// Notifies the tutorial page change.
    /// </summary>
    /// <param name="page">Page.</param>
    public void NotifyTutorialPageChange(TutorialPage page)
    {
        // Pages with no arrow ids raise nothing, so listeners keep the arrow state set by the hint
        // change.
        if (OnTutorialPageChange != null && page.TutorialArrowId.Count > 0)
        {
            OnTutorialPageChange(page);
        }
    }

    private void ToggleSideMenu(TutorialContainer tutorial)
    {
        // Teleports the side menu only when the container asks for a side-menu position.
        if (tutorial != null && tutorial.ShowSideMenuPosition)
        {
            ImSideMenu.Instance.TeleportToElement(tutorial.SideMenuElementId);
        }
    }

	private void NotifyInfoHint()
	{
		if (OnInfoHintChange != null)
		{
            OnInfoHintChange(CurrentInfoHint);
		}
	}

	void Awake()
    {

        //INIT ALL THINGS THAT MUST BE INITED FROM 
        tutorials = new Dictionary<string, TutorialContainer>();

        LanguageManager lm = LanguageManager.Instance;

        foreach(TutorialContainer tc in TutorialsList)
        {
            string key = tc.TutorialId;
            // When ids repeat, the first container in the list stays in the dictionary. Every
            // container, duplicates included, is still localized when a LanguageManager exists.
            if (!tutorials.ContainsKey(key))
            {
                tutorials.Add(key, tc);
            }

            if (lm != null)
                tc.LoadLocalization(lm);
        }


        // Replaces the inspector value with the flag stored in PlayerPrefs.
        enableTutorials = GetHideAllHintsState();
    }

    public void LoadManageSaveState(TutorialManagerSaveState saveState)
    {
        // Applied before the null check, so a save state without a list still updates the flag and
        // PlayerPrefs.
        EnableTutorials = saveState.EnableTutorials;

        List<TutorialContainer> loadedTutorialsList = saveState.TutorialsList;

        if (loadedTutorialsList == null)
        {
            return;
        }

        // Only DontShow is copied onto the matching live containers; unknown ids are skipped.
        foreach(TutorialContainer loadedTutorial in loadedTutorialsList)
        {
            TutorialContainer tutorial = GetTutorial(loadedTutorial.TutorialId);
            if (tutorial != null)
            {
                tutorial.DontShow = loadedTutorial.DontShow;
            }
        }
    }

    public TutorialManagerSaveState GetManagerSaveState()
    {
        TutorialManagerSaveState saveState = new TutorialManagerSaveState();
        saveState.EnableTutorials = enableTutorials;
        // Holds the live list reference, so the save state reflects later changes until it is
        // serialized.
        saveState.TutorialsList = TutorialsList;

        return saveState;
    }

    [Serializable]
    public class TutorialManagerSaveState : ISerializable
    {
        #region SaveConsts

        private const string TUTORIALS_STATE = "TUTORIALS_STATE";
        private const string TUTORIALS_COUNT = "TUTORIALS_COUNT";
        /// <summary>
        /// Per-entry keys are built from the index; e.g. index 2 gives TUTORIAL_2_ID and
        /// TUTORIAL_2_STATE.
        /// </summary>
        private const string TUTORIAL_ID = "TUTORIAL_{0}_ID";
        private const string TUTORIAL_STATE = "TUTORIAL_{0}_STATE";

        #endregion

        public bool EnableTutorials { get; set; }
        public List<TutorialContainer> TutorialsList { get; set; }

        public TutorialManagerSaveState()
        {

        }

        /// <summary>
        /// Rebuilds minimal containers that carry only an id and DontShow. LoadManageSaveState uses
        /// them just to find the live containers by id.
        /// </summary>
        public TutorialManagerSaveState(SerializationInfo info, StreamingContext context)
        {
            EnableTutorials = info.GetBoolean(TUTORIALS_STATE);

            int tutorialsCount = info.GetInt32(TUTORIALS_COUNT);

            TutorialsList = new List<TutorialContainer>();

            for(int index = 0; index < tutorialsCount; ++index)
            {
                string indexAsString = index.ToString();

                TutorialContainer tutorial = new TutorialContainer();
                tutorial.TutorialId = info.GetString(string.Format(TUTORIAL_ID, indexAsString));
                tutorial.DontShow = info.GetBoolean(string.Format(TUTORIAL_STATE, indexAsString));

                TutorialsList.Add(tutorial);
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(TUTORIALS_STATE, EnableTutorials);

            // A null list is saved with a count of 0 and loads back as an empty list.
            int tutorialsCount = TutorialsList != null ? TutorialsList.Count : 0;

            info.AddValue(TUTORIALS_COUNT, tutorialsCount);

            for(int index = 0; index < tutorialsCount; ++index)
            {
                string indexAsString = index.ToString();

                TutorialContainer tutorial = TutorialsList[index];

                info.AddValue(string.Format(TUTORIAL_ID, indexAsString), tutorial.TutorialId);
                info.AddValue(string.Format(TUTORIAL_STATE, indexAsString), tutorial.DontShow);
            }
        }
    }
}
