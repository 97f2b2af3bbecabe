/*
 * Click target on a province's resolution icon. When clicked with a UI root present and a province
 * set, it opens an OK popup with a localized title, a localized description and the attack
 * resolution icon.
 */
using UnityEngine;

public class MessageOnProvinceResolutionIcon : BaseHoveClickObject
{
    [SerializeField]
    private Sprite attackResolutionIcon;

    [SerializeField]
    private string affectByAttackResolutionTitleKey = "AFFECT_ATTACK_RESOLUTION_TITLE";
    [SerializeField]
    private string affectByAttackResolutionDescKey = "AFFECT_ATTACK_RESOLUTION_DESC";

    public PlayerProvince CurrProvince { get; set; }

    public override void OnClick()
    {
        if (UnityUiRoot.Instance != null && CurrProvince != null)
        {
            string title = LanguageManager.Instance.GetValue(affectByAttackResolutionTitleKey);
            string message = LanguageManager.Instance.GetValue(affectByAttackResolutionDescKey);
            // The owner's country name fills the description's format placeholder; with no owner,
            // the text is shown unformatted.
            if (CurrProvince.Owner != null)
            {
                message = string.Format(message, CurrProvince.Owner.Country.interialName);
            }

            UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, title, message,
                UiPopupSetupManager.PopupType.empty, true, attackResolutionIcon);
        }
    }
}
