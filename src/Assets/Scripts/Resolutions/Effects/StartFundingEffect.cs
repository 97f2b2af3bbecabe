/*
 * Resolution effect that starts a funding, identified by FundingId, through the global
 * FundingManager. The target list is ignored. The funding starts at most once per instance of this
 * effect, and deactivation does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartFundingEffect : ResolutionEffect
{
    [SerializeField]
    private string fundingId;
    [SerializeField]
    private bool showEventWindow;
    /// <summary>
    /// This flag is not serialized and is set to false in the constructor. It blocks repeat
    /// activations only for the lifetime of this instance.
    /// </summary>
    private bool fundingAlreadyActive;

    public StartFundingEffect()
    {
        effectType = EffectType.START_FUNDING;
        fundingAlreadyActive = false;
    }

    public string FundingId
    {
        get
        {
            return fundingId;
        }
        set
        {
            fundingId = value;
        }
    }

    public bool ShowEventWindow
    {
        get
        {
            return showEventWindow;
        }
        set
        {
            showEventWindow = value;
        }
    }

    public override void ActivateEffect(List<GlobalPlayer> targetPlayers)
    {
        if(fundingAlreadyActive == false)
        {
            // The flag is set before the call, so a second activation skips ActivateFunding even
            // if the first call did not finish.
            fundingAlreadyActive = true;
            GlobalManager.Instance.FundingManager.ActivateFunding(FundingId, ShowEventWindow);
        }
    }

    public override void DeactivateEffect(List<GlobalPlayer> targetPlayers)
    {
    }
}
