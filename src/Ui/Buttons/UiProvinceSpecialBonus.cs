using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class shows the province special bonus tooltip.
/// </summary>
public class UiProvinceSpecialBonus : UiBasicView
{
    private Province currProvince;

    /// <summary>
    /// Awake abstract callback.
    /// </summary>
    protected override void Awake()
    {
    }

    /// <summary>
    /// Setups the province from special bonus.
    /// </summary>
    /// <param name="province">Province.</param>
    public void Setup(Province province)
    {
        // The stored province drives SetupTooltip; null means no tooltip is shown.
        currProvince = province;
    }

    /// <summary>
    /// Abstract method which should return tooltip position.
    /// </summary>
    /// <returns>Tooltip intial position.</returns>
    protected override Vector3 GetTooltipPos()
    {
        // Set position relative to object
        return GlobalManager.Instance.camSelector.Cam.WorldToScreenPoint(
            transform.position);
    }

    /// <summary>
    /// Sets tooltip specific to province bonus.
    /// </summary>
    /// <returns><c>true</c>, if tooltip was setup, <c>false</c> otherwise.</returns>
    protected override bool SetupTooltip()
    {
        // Returning false when there is no province or no bonus means no tooltip is shown.
        if (currProvince != null && currProvince.haveBonus)
        {
            CurrTooltip.Clear();
            CurrTooltip.SetLine();
            CurrTooltip.AddLine(currProvince.bonusText);
            return true;
        }

        return false;
    }
}
