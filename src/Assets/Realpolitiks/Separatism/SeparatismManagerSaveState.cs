/*
 * Saves and loads the separatism entries through ISerializable. GetObjectData writes the live
 * manager's entry count, then each entry under its list index. The deserialization constructor
 * reads the count and rebuilds that many entries by the same indices into SeparatismList. The
 * manager's LoadValues then runs RefreshValuesAfterLoad before the entries replace its live list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace Realpolitiks.Separatism
{
    [Serializable]
    public class SeparatismManagerSaveState : ISerializable
    {
        private const string SEPARATISM_COUNT = "SEPARATISM_COUNT";

        private List<ProvinceSeparatism> separatismList = new List<ProvinceSeparatism>();


        public SeparatismManagerSaveState ()
        {}


        public SeparatismManagerSaveState (SerializationInfo info, StreamingContext context)
        {
            SeparatismManager separatismManager = GlobalManager.Instance.Separatism;
            // Without a manager the count is not read and the list stays empty.
            if (separatismManager == null)
                return;

            int count = info.GetInt32(SEPARATISM_COUNT);
            SeparatismList.Clear();

            EventManager events = GlobalManager.Instance.events;
            CountriesProvider countriesProvider = GlobalManager.Instance.Countries;

            for (int i = 0; i < count; i ++)
            {
                ProvinceSeparatism provSep = new ProvinceSeparatism ();
                // Index i must match the index SerializeMe used for the same entry; GetObjectData
                // ensures this by writing entries in list order.
                provSep.DeserializeMe(i, info, separatismManager, countriesProvider, events);

                SeparatismList.Add(provSep);
            }
        }


        public List<ProvinceSeparatism> SeparatismList
        {
            get { return separatismList; }
        }


        public void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            SeparatismManager separatismManager = GlobalManager.Instance.Separatism;
            if (separatismManager == null)
            {
                // A zero count keeps the constructor's loop from reading any entries.
                info.AddValue(SEPARATISM_COUNT, 0);
                return;
            }
            // Serializes the manager's live list, not this object's SeparatismList.
            List<ProvinceSeparatism> separatismList = separatismManager.ProvinceSeparatismList;
            int count = separatismList.Count;

            info.AddValue(SEPARATISM_COUNT, count);

            for (int i = 0; i < count; i ++)
            {
                ProvinceSeparatism provSep = separatismList [i];
                provSep.SerializeMe(i, info);
            }
        }


        public void RefreshValuesAfterLoad ()
        {
            for (int i = 0; i < SeparatismList.Count; i ++)
            {
                ProvinceSeparatism sep = SeparatismList [i];
                sep.RefreshValuesAfterLoad();
            }
        }
    }
}
