using UnityEngine;

/// <summary>
/// This class apply sprite to province center anchor.
/// </summary>
public class UiProvinceDeal : BaseHoveClickObject
{
    [SerializeField]
    private GameObject objectToHide;

    [SerializeField]
    private SimpleSprite mapDealSpriteMesh;

    private MapDeal currentDeal;
    
    /// <summary>
    /// Object inside which should be hided if there is no deal in the province.
    /// </summary>
    public GameObject ObjectToHide
    {
        get
        {
            return objectToHide;
        }

        set
        {
            objectToHide = value;
        }
    }

    /// <summary>
    /// Deal event to apply on this object.
    /// </summary>
    public MapDeal CurrentDeal
    {
        get
        {
            return currentDeal;
        }

        set
        {
            currentDeal = value;
            // Assigning a deal refreshes visibility and sprite at once, so assigning null hides
            // the object.
            UpdateDeal();
        }
    }

    /// <summary>
    /// Should blob object should be active.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return objectToHide.activeSelf;
        }

        set
        {
            // The object can be shown only while a deal is assigned; setting true with no deal
            // still hides it.
            SetObjectActive(objectToHide, CurrentDeal != null && value);
        }
    }

    /// <summary>
    /// Activates the current deal.
    /// </summary>
    public override void OnClick()
    {
        if (CurrentDeal != null)
        {
            CurrentDeal.Activate();
        }
    }

    /// <summary>
    /// Hide or show object on the map depending on the actual deal in the 
    /// province.
    /// </summary>
    private void UpdateDeal()
    {
        // A deal also counts as absent when it has no player or its player does not exist.
        bool noDeal = CurrentDeal == null || CurrentDeal.Player == null || CurrentDeal.Player.NoneExist;

        SetObjectActive(this.objectToHide, !noDeal);

        if (!noDeal)
        {
            if (this.CurrentDeal == null)
            {
                return;
            }

            this.mapDealSpriteMesh.SetSprite(
                CurrentDeal.CurrentEvent.eventSprite, false);
        }
    }

    private void SetObjectActive(GameObject currentObject, bool setActive)
    {
        // SetActive is called only when the state actually changes.
        if (currentObject.activeSelf != setActive)
        {
            currentObject.SetActive(setActive);
        }
    }
}
