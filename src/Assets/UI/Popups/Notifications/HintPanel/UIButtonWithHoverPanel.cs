/*
 * Shows a linked object while the pointer is over the button and hides it when the pointer leaves,
 * playing the object's UITweener forward or in reverse when it has one. OnEnable caches the
 * tweener and sets the hide flag. OnAnimationEnd deactivates the object only if that flag is still
 * set, so hovering again during the reverse tween cancels the pending hide.
 */
using UnityEngine;

public class UIButtonWithHoverPanel : UIButton
{
    public GameObject ObjectToShow
    {
        get;
        set;
    }

    private UITweener TweenerToUse
    {
        get;
        set;
    }

    private bool ShouldHide
    {
        get;
        set;
    }

    /// <summary>
    /// Hides the object only while a hide is pending; with a tweener, this relies on being called
    /// when the reverse tween finishes.
    /// </summary>
    public void OnAnimationEnd()
    {       
        if (ObjectToShow != null && ShouldHide && ObjectToShow.activeSelf)
        {
            ObjectToShow.SetActive(false);
        }
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
        ShouldHide = true;

        if (ObjectToShow != null)
        {
            // The tweener is looked up only here, so an ObjectToShow assigned later is not picked
            // up until the next OnEnable.
            TweenerToUse = ObjectToShow.GetComponent<UITweener>();
        }
    }
    
    protected override void OnHover(bool isOver)
    {
        if (ObjectToShow != null)
        {
            if (isOver)
            {
                ShowWidget();
            }
            else
            {
                HideWidget();
            }
        }

        base.OnHover(isOver);
    }

    private void ShowWidget()
    {
        if (!ObjectToShow.activeSelf)
        {
            ObjectToShow.SetActive(true);
        }

        // Clearing the flag cancels a hide that is still waiting on the reverse tween.
        ShouldHide = false;
            
        if (TweenerToUse != null)
        {
            TweenerToUse.PlayForward();
        }
    }

    private void HideWidget()
    {
        if (ObjectToShow.activeSelf)
        {
            ShouldHide = true;

            if (TweenerToUse != null)
            {
                TweenerToUse.PlayReverse();
            }
            else
            {
                // Without a tweener there is no animation to wait for, so the object is hidden at
                // once.
                OnAnimationEnd();
            }
        }
    } 
}
