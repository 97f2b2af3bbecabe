/*
 * Registers this frame with the UI root once the base spawn logic has run.
 */
using UnityEngine;


public class UiAutosSavingFrame : UiBaseWindow
{
    public override void OnSpawn()
    {
        base.OnSpawn();
        UnityUiRoot.Instance.AutosSavingFrame = this;
    }
}
