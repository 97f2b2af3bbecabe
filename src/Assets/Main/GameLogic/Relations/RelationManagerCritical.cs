/*
 * Holds a dictionary of RelationMod entries keyed by int, plus the RelationManager given at
 * construction, and exposes the dictionary for reading or wholesale replacement.
 */
using System.Collections.Generic;
using UnityEngine;

public class RelationManagerCiritical
{
    // critical relations
    private Dictionary<int, RelationMod> criticalRelations = new Dictionary<int, RelationMod>();

    private RelationManager relationManager = null;

    public RelationManagerCiritical(RelationManager relationManager)
    {
        this.relationManager = relationManager;
    }

    #region PROPERTIES
    public Dictionary<int, RelationMod> CriticalRelations
    {
        get { return criticalRelations; }
        // Assigning swaps the whole dictionary reference, so anyone still holding the old instance
        // stops seeing later changes.
        set { criticalRelations = value; }
    }
    #endregion
}
