/*
 * Saves and restores the state of the global manager's terrorism managers. GetObjectData writes a
 * count and then one indexed state per manager. The serialization constructor reads them back and
 * hands each state to the live manager with the same unique id.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[Serializable]
public class TerrorismManagerSaver : ISerializable
{
    private const string TERRORISM_MANAGERS_COUNT = "TERRORISM_MANAGER_COUNT";
    private const string TERRORISM_MANAGER = "TERRORISM_MANAGER_{0}";

    private List<TerrorismManager.TerrorismManagerState> terrorismStates;

    public TerrorismManagerSaver()
    {
    }

    public TerrorismManagerSaver(SerializationInfo info, StreamingContext context)
    {
        // With no global manager, or no terrorism managers in it, the saved data is not read at
        // all.
        if (GlobalManager.Instance == null)
        {
            return;
        }
        this.TerrorismList = GlobalManager.Instance.terrorism;
        if (this.TerrorismList == null || TerrorismList.Count == 0)
        {
            return;    
        }
        this.terrorismStates = new List<TerrorismManager.TerrorismManagerState>();
        int terrorismManagerCount = info.GetInt32(TERRORISM_MANAGERS_COUNT);
        for (int currentIndex = 0; currentIndex < terrorismManagerCount; currentIndex++) 
        {
            TerrorismManager.TerrorismManagerState loadedTerrorism = new TerrorismManager.TerrorismManagerState();
            loadedTerrorism.DeserializeMe(currentIndex, info);
            terrorismStates.Add(loadedTerrorism);
        }
        // States are matched to managers by UniqueId, not by position; a state with no matching
        // manager is skipped.
        foreach (TerrorismManager.TerrorismManagerState terrorState in terrorismStates)
        {
            TerrorismManager terManager = GlobalManager.Instance.GetTerrorismManger(terrorState.UniqueId);
            if (terManager != null)
            {
                terManager.LoadValues(terrorState);
            }
        }
    }

    #region Properties

    public List<TerrorismManager> TerrorismList
    {
        get;
        set;
    }
    #endregion


    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        this.TerrorismList = GlobalManager.Instance.terrorism;
        // A null list is saved as a count of 0, so loading reads no states.
        int terrorismManagerCount = this.TerrorismList != null ? this.TerrorismList.Count : 0;
        info.AddValue(TERRORISM_MANAGERS_COUNT, terrorismManagerCount);
        if (this.TerrorismList != null)
        {
            for (int iterator = 0; iterator < terrorismManagerCount; iterator++)
            {
                TerrorismManager currentTerrorismManager = this.TerrorismList[iterator];
                TerrorismManager.TerrorismManagerState terrorState = new TerrorismManager.TerrorismManagerState();
                // Each manager copies its values into a fresh state object, which writes itself
                // under keys built from the loop index.
                currentTerrorismManager.CopyVaules(terrorState);
                terrorState.SerializeMe(iterator, info);
            }
        }
    }
}
