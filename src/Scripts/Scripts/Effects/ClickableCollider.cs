/*
 * Relays Unity's OnMouseDown on this object's collider to the optional OnClickOnIt callback.
 */
using UnityEngine;

public class ClickableCollider : MonoBehaviour
{
    public delegate void ClickOnIt();

    public ClickOnIt OnClickOnIt;

    private void OnMouseDown()
    {
        if (OnClickOnIt != null)
        {
            OnClickOnIt();
        }
    }
}
