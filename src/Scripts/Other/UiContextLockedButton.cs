/*
 * Base class for buttons that act only in some map contexts. CheckIfActive reads the current map
 * context and passes it to CheckContextView, which subclasses may override. The default accepts
 * six contexts and rejects all others.
 */
using UnityEngine;

public class UiContextLockedButton : MonoBehaviour
{
    #region Methods
    public bool CheckIfActive()
    {
        MapContextView.ContexView currentContext = GlobalManager.Instance.WorldData.MapContextView.CurrentContex;
        return CheckContextView(currentContext);
    }

    protected virtual bool CheckContextView(MapContextView.ContexView currentContext)
    {
        switch (currentContext)
        {
            case MapContextView.ContexView.TERRAIN:
            case MapContextView.ContexView.POLITIC:
            case MapContextView.ContexView.RELATION:
            case MapContextView.ContexView.SOCIETY:
            case MapContextView.ContexView.COMERCE:
            case MapContextView.ContexView.SCORE:
                return true;

            // Any context not listed above, including values added to the enum later, makes
            // CheckIfActive return false.
            default:
                return false;
        }
    }
    #endregion
}
