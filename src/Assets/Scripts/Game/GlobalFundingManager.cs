using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System;

public class GlobalFundingManager : MonoBehaviour, ITick{
    /// <summary>
    /// Key for funding list count.
    /// </summary>
    private const string FUNDINGS_COUNT = "FUNDINGS_COUNT_{0}";
    /// <summary>
    /// Key for funding.
    /// </summary>
    private const string FUNDING = "FUNDING_{0}_{1}";
    /// <summary>
    /// Flag active funding.
    /// </summary>
    private const string ACTIVE = "ACTIVE";
    /// <summary>
    /// Flag fisnished funding.
    /// </summary>
    private const string FINISHED = "FINISHED";
    #region Editor
    /// <summary>
    /// The funding list.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private List<GlobalFunding> fundingDefinitionList = new List<GlobalFunding>();
    #endregion

    /// <summary>
    /// The datafield of the currently performed programs list.
    /// </summary>
    private List<GlobalFunding> fundingList = new List<GlobalFunding>();
    /// <summary>
    /// The datafield of the finished funding list.
    /// </summary>
    private List<GlobalFunding> finishedFundingList = new List<GlobalFunding>();

    /// <summary>
    /// Gets or sets funding definition list.
    /// </summary>
    public List<GlobalFunding> FundingDefinitionList
    {
        get
        {
            return fundingDefinitionList;
        }
        set
        {
            fundingDefinitionList = value;
        }
    }
    /// <summary>
    /// Gets the currently performed programs list.
    /// </summary>
    public List<GlobalFunding> FundingList
    {
        get
        {
            return fundingList;
        }
    }
    /// <summary>
    /// Gets the finished funding list.
    /// </summary>
    public List<GlobalFunding> FinishedFundingList
    {
        get
        {
            return finishedFundingList;
        }
    }
    /// <summary>
    /// Called on MonoBehaviour Start.
    /// </summary>
    public void OnStart()
    {
        GlobalManager.Instance.timer.AddObjectToUpdate(this, TimerLoop.Type.DailyUpdate);
    }
    /// <summary>
    /// Called when object is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        // The loop runs backwards so it still works if OnDestroy removes the funding from the
        // list.
        for (int i = FundingList.Count - 1; i >= 0; i--)
        {
            FundingList[i].OnDestroy();
        }
    }

    /// <summary>
    /// To be executed daily.
    /// </summary>
    public void Tick()
    {
        // Finished fundings are handled before active ones, so a funding moved to the finished
        // list during this tick is not advanced by NextDayToEnd until the next tick.
        HandleFinishedFunding();
        HandleActiveFunding();
    }
    /// <summary>
    /// Gets the funding definition to be used when activating given funding.
    /// </summary>
    /// <param name="fundingId">The id of the funding.</param>
    public GlobalFunding GetFundingDefinition(string fundingId)
    {
        // Find returns null when no definition matches. If ids are duplicated, it returns the
        // first match.
        return FundingDefinitionList.Find((GlobalFunding funding) => {
            return funding.UniqueId == fundingId;
        });
    }

    /// <summary>
    /// Starts given funding.
    /// </summary>
    /// <param name="fundingId">The id of the funding to activate.</param>
    /// <param name="showEventWindow">Flag windows is shown.</param>
    public GlobalFunding ActivateFunding(string fundingId, bool showEventWindow)
    {
        GlobalFunding funding = GetFundingDefinition(fundingId);
        GlobalFunding fundingInManager = null;
        // An unknown id adds nothing, pushes no notification and makes the method return null.
        if(funding != null)
        {
            // A new instance is built from the definition, so the definition list is not mutated.
            // Activating the same id twice adds two separate entries.
            fundingInManager = new GlobalFunding(this, funding);
            FundingList.Add(fundingInManager);
            FundingNotification notification = new FundingNotification(fundingInManager);
            GlobalManager.Instance.notificationCenter.PushNotification(notification);
        }
        if (fundingInManager != null && showEventWindow && UnityUiRoot.Instance != null && UnityUiRoot.Instance.FundingWindow != null)
        {
            UnityUiRoot.Instance.FundingWindow.LoadFunding(fundingInManager);
            UnityUiRoot.Instance.FundingWindow.Show();
        }
        return fundingInManager;
    }

    /// <summary>
    /// Handles the active funding.
    /// </summary>
    private void HandleActiveFunding()
    {
        // Iterating backwards lets RemoveAt(i) run without skipping the next element.
        for (int i = FundingList.Count - 1; i >= 0; i--)
        {
            GlobalFunding funding = FundingList[i];
            funding.NextDayOfFunding();
            if (funding.FundingFinished)
            {
                // OnDestroy runs as the funding leaves the active list. The final OnDestroy pass
                // only covers FundingList, so finished fundings are not destroyed a second time.
                funding.OnDestroy();
                FundingList.RemoveAt(i);
                UnityUiRoot.Instance.FundingWindow.LoadFunding(funding);
                UnityUiRoot.Instance.FundingWindow.Show();
                // Only fundings with days left to finish are kept for rewards. A funding whose
                // DaysToFinish is zero or less is dropped here and never gets FinishRewards.
                if (funding.DaysToFinish > 0)
                {
                    FinishedFundingList.Add(funding);
                }
            }
        }
    }

    /// <summary>
    /// Handles the finished funding.
    /// </summary>
    private void HandleFinishedFunding()
    {
        for (int i = FinishedFundingList.Count - 1; i >= 0; i--)
        {
            GlobalFunding funding = FinishedFundingList[i];
            // Counts down with NextDayToEnd until DaysToFinish reaches zero or less. Only then are
            // rewards given and the entry removed.
            if (funding.DaysToFinish <= 0)
            {
                funding.FinishRewards();
                FinishedFundingList.RemoveAt(i);
            }
            else
            {
                funding.NextDayToEnd();
            }
        }
    }
    /// <summary>
    /// Loads the funding manager values.
    /// </summary>
    /// <param name="source">The save state of the funding manager.</param>
    public void LoadValues(FundingManagerSaveState source)
    {
        FundingList.Clear();
        List<GlobalFunding> fundings = source.FundingList;
        foreach (GlobalFunding funding in fundings)
        {
            // Saved fundings whose id no longer has a definition are silently dropped on load.
            GlobalFunding foundFunding = GetFundingDefinition(funding.UniqueId);
            if (foundFunding != null)
            {
                // The saved instance is kept rather than the definition, so its progress survives.
                // It is reattached to this manager.
                funding.FundingManager = this;
                funding.LoadLocalization();
                FundingList.Add(funding);
                FundingNotification notification = new FundingNotification(funding);
                GlobalManager.Instance.notificationCenter.PushNotification(notification);
            }
        }
        foreach (GlobalFunding funding in source.FinishedFundingList)
        {
            if (GetFundingDefinition(funding.UniqueId) != null)
            {
                funding.FundingManager = this;
                funding.LoadLocalization();
                FinishedFundingList.Add(funding);
            }
        }
    }
    /// <summary>
    /// Gets the manager save state.
    /// </summary>
    /// <returns>The save state.</returns>
    public FundingManagerSaveState GetManagerSaveState()
    {
        // The live lists are passed by reference, not copied. Serializing later captures whatever
        // they hold at that moment.
        return new FundingManagerSaveState()
        {
            FundingList = this.FundingList,
            FinishedFundingList = this.FinishedFundingList
        };
    }
    /// <summary>
    /// Save state data class.
    /// </summary>
    [Serializable]
    public class FundingManagerSaveState : ISerializable
    {   /// <summary>
        /// Empty constructor.
        /// </summary>
        public FundingManagerSaveState()
        {

        }
        /// <summary>
        /// Serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        public FundingManagerSaveState(SerializationInfo info, StreamingContext context)
        {
            // The lists must exist before loading, because LoadFundingsList only appends to them.
            FundingList = new List<GlobalFunding>();
            FinishedFundingList = new List<GlobalFunding>();

            LoadFundingsList(ACTIVE, FundingList, info);
            LoadFundingsList(FINISHED, FinishedFundingList, info);
        }
        /// <summary>
        /// Gets or sets funding list.
        /// </summary>
        public List<GlobalFunding> FundingList
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets finished funding list.
        /// </summary>
        public List<GlobalFunding> FinishedFundingList
        {
            get;
            set;
        }
        /// <summary>
        /// Called to get object data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SaveFundingList(ACTIVE, FundingList, info);
            SaveFundingList(FINISHED, FinishedFundingList, info);
        }

        /// <summary>
        /// Loads the fundings from the serialization into a list
        /// </summary>
        /// <param name="listName">The name of the list.</param>
        /// <param name="list">The list to populate</param>
        /// <param name="info">The serialization info.</param>
        private void LoadFundingsList(string listName, List<GlobalFunding> list, SerializationInfo info)
        {
            // Keys are built from the list flag, e.g. "FUNDINGS_COUNT_ACTIVE" for the count and
            // "FUNDING_FINISHED_2" for the third finished entry. A missing count key makes
            // GetInt32 throw.
            int fundingsCount = info.GetInt32(string.Format(FUNDINGS_COUNT, listName));
            for (int i = 0; i < fundingsCount; i++)
            {
                GlobalFunding funding = (GlobalFunding)info.GetValue(string.Format(FUNDING, listName, i.ToString()), typeof(GlobalFunding));
                list.Add(funding);
            }
        }

        /// <summary>
        /// Saves the funding list to the serialization info.
        /// </summary>
        /// <param name="listName">The name of the list.</param>
        /// <param name="list">List with fundings</param>
        /// <param name="info">Serialization info.</param>
        private void SaveFundingList(string listName, List<GlobalFunding> list, SerializationInfo info)
        {
            int fundingsCount = list.Count;
            // The count is stored first so that loading knows how many indexed entries to read.
            // The index format here must match LoadFundingsList exactly.
            info.AddValue(string.Format(FUNDINGS_COUNT, listName), fundingsCount);
            for (int i = 0; i < fundingsCount; i++)
            {
                info.AddValue(string.Format(FUNDING, listName, i.ToString()), list[i]);
            }
        }
    }
}
