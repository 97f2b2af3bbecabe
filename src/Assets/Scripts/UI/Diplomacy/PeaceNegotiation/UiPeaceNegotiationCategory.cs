/*
 * Base for a negotiation category panel. The parent window selects it, SetSelectState shows or
 * hides its content and results, and UpdateCategory fills the results from the negotiation's score
 * and bad-boy totals. Subclasses override UpdateCategory and CanBePropoused to supply their own
 * results and their own rule for proposing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiPeaceNegotiationCategory : MonoBehaviour
{
    [SerializeField]
    protected Button selectButton = null;

    [SerializeField]
    protected Toggle selectToggle = null;

    [SerializeField]
    protected GameObject hideableRoot = null;

    [SerializeField]
    protected UiPeaceCategoryResults results = null;

    [SerializeField]
    protected Scrollbar scroll = null;

    [SerializeField]
    protected PeaceNegotiation.PeacePropoposeCategory categoryType;

    [Space]
    [SerializeField]
    protected bool dontShowInTutorial;

    private bool needScroll;

    protected UiPeaceNegotiationWindow parentWindow;
    #region Public
    public PeaceNegotiation.PeacePropoposeCategory CategoryType { get { return categoryType; } }

    public UiPeaceNegotiationWindow ParentWindow { get { return parentWindow; } set { parentWindow = value; } }

    public PeaceNegotiation CurrPeace { get { return ParentWindow.CurrPeace; } }

    public bool IsActive { get; private set; }
    #endregion
    #region Functions

    /// <summary>
    /// Checks before starting if this category should be displayed in tutorial
    /// </summary>
    protected virtual void Start()
    {
        // Outside the tutorial the object's active state is left as it is.
        if (GlobalManager.Instance.Scenario.isTutorial)
        {
            gameObject.SetActive(!dontShowInTutorial);
        }
    }

    /// <summary>
    /// Selection is routed through the parent window, and nothing happens before ParentWindow is
    /// assigned.
    /// </summary>
    public void SelectCategoty()
    {
        if (parentWindow != null)
        {
            parentWindow.SelectCategory(categoryType, false);
        }
    }

    public void SetSelectState(bool active)
    {
        IsActive = active;
        hideableRoot.SetActive(IsActive);
        results.gameObject.SetActive(IsActive);
        selectToggle.isOn = IsActive;

        if (IsActive)
        {
            selectButton.targetGraphic.color = Color.green;
            if (scroll != null && gameObject.activeSelf)
            {   
                // The coroutine runs on the parent window and is started only while this object is
                // active and has a scrollbar.
                parentWindow.StartCoroutine(ScrollUp());
            }
        }
        else
        {
            selectButton.targetGraphic.color = Color.white;
        }
    }

    /// <summary>
    /// Sets the scrollbar to 1 at the end of this frame and again at the end of the next, so a
    /// layout change between the two frames does not leave it at another position.
    /// </summary>
    protected IEnumerator ScrollUp()
    {
        if (scroll != null)
        {
            yield return new WaitForEndOfFrame();
            scroll.value = 1;
            yield return new WaitForEndOfFrame();
            scroll.value = 1;
        }
            
        yield break;
    }

    public virtual void UpdateCategory(PeaceNegotiation negotiation)
    {
        // Bad-boy totals add the base, province acquisition and province liberation parts, so 4 +
        // 2 + 1 gives 7; scores add the base and province points.
        int proposerBadBoy = CurrPeace.BadBoyPointProposer + CurrPeace.BadBoyProvincesAcquirePointProposer + CurrPeace.BadBoyProvincesLiberationPointProposer;
        int oponentBadBoy = CurrPeace.BadBoyPointOponent + CurrPeace.BadBoyProvincesAcquirePointOponent + CurrPeace.BadBoyProvincesLiberationPointOponent;

        int proposerScore = CurrPeace.ScorePointsAddProposer + CurrPeace.ScorePointsProvincesAddProposer;
        int oponentScore = CurrPeace.ScorePointsAddOponent + CurrPeace.ScorePointsProvincesAddOponent;

        results.Setup(proposerScore, oponentScore, proposerBadBoy, oponentBadBoy);        
    }

    public virtual bool CanBePropoused()
    {
        return true;
    }
    #endregion
}
