/*
 * Base for map widgets with hover and click hooks; every hook is empty and HaveClickTooltip is
 * false unless a subclass overrides them.
 */
using UnityEngine;

public class BaseHoveClickObject : MonoBehaviour {

    public virtual bool HaveClickTooltip {
        get {
            return false;
        }
    }

    public virtual void OnHoverIn() {
    }

    public virtual void OnHoverOut() {
    }

    public virtual void OnClick() {
    }

    protected void SetObjectActive(GameObject currentGameObject, bool setActive) {
        if (currentGameObject.activeSelf != setActive) {
            currentGameObject.SetActive(setActive);
        }
    }

}
