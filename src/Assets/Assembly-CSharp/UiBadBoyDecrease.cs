/*
 * Shows the bad boy decrease negated and followed by the localised month text, so a total of 3
 * shows as "-3/" and then that text.
 */
using UnityEngine;

public class UiBadBoyDecrease : UiBasicView
{
    [SerializeField]
    private string monthKey = "MONTH";
    private string monthText;

    protected override void Awake()
    {
        base.Awake();

        monthText = LanguageManager.Instance.GetValue(monthKey);
    }

    public override void UpdateMe()
    {
        Label.text = string.Format("{0}/{1}", (-CurrentPlayer.BadBoy.BadBoyDecreaseTotal).ToString(), monthText);
    }
}
