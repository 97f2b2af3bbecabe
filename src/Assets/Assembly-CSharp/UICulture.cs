/*
 * Builds a newline-separated list of the culture names for the current or human player's country
 * and shows it in the label. Null cultures and empty names are skipped.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Get culture list for current player
/// </summary>
public class UICulture : UiBasicView
{
    private StringBuilder stringBuilder = new StringBuilder();

    public override void UpdateMe()
    {
        List<Culture> cultures = PlayerInfo.GetCountryCultureList(checkForHumanPlayer);

        stringBuilder.Remove(0, stringBuilder.Length);

        foreach (Culture culture in cultures) {
            if ((culture != null) && !string.IsNullOrEmpty(culture.interialName)) {
                // A newline goes only between entries, so the text has no trailing break.
                if (stringBuilder.Length > 0) {
                    stringBuilder.AppendLine();
                }

                stringBuilder.Append(culture.interialName);
            }
        }

        Label.text = stringBuilder.ToString();
    }
}
