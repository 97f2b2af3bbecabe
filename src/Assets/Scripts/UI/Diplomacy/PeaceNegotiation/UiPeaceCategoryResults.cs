/*
 * Shows the score and bad-boy rows of a negotiation result, hiding each row whose value is zero
 * and hiding the whole panel when all four are zero. For example, (0, 5, 0, 0) leaves only country
 * B's score row visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPeaceCategoryResults : MonoBehaviour   
{
    [SerializeField]
    private Text countryAScoreText = null;

    [SerializeField]
    private Text countryABadBoyText = null;
    
    [SerializeField]
    private Text countryBScoreText = null;

    [SerializeField]
    private Text countryBBadBoyText = null;

    public void Setup(int countryAScore, int countryBScore, int countryABadboy, int countryBBadboy)
    {
        int showCount = 0;

        showCount += SetupHide(countryAScoreText, countryAScore);
        showCount += SetupHide(countryBScoreText, countryBScore);
        showCount += SetupHide(countryABadBoyText, countryABadboy);
        showCount += SetupHide(countryBBadBoyText, countryBBadboy);

        gameObject.SetActive(showCount > 0);
    }

    /// <summary>
    /// Toggles the label's parent row rather than the label itself, and returns 1 for a non-zero
    /// value so Setup can count visible rows; a label without a parent is left untouched but still
    /// counted.
    /// </summary>
    private int SetupHide(Text label, int value)
    {
        Transform lableParent = label.transform.parent;
        bool isValue = value != 0;

        if (lableParent != null)
        {
            lableParent.gameObject.SetActive(isValue);
            label.text = value.ToString();
        }

        return isValue ? 1 : 0;
    }
}
