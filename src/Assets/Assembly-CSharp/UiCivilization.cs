/*
 * Lists the distinct civilization names of the current player's country cultures, one per line, in
 * the order they are first met.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Get civilization list for current player
/// </summary>
public class UiCivilization : UiBasicView
{
    private StringBuilder stringBuilder = new StringBuilder();
    private List<string> civilizations = new List<string>();

    public override void UpdateMe()
    {
        List<Culture> cultures = CurrentPlayer.Country.CurrentCultures;
        civilizations.Clear();

        // The builder and the list are reused between refreshes, so both are cleared first.
        stringBuilder.Remove(0, stringBuilder.Length);

        foreach (Culture culture in cultures) {
            // Deduplicates by name, so two cultures of one civilization add a single line. Null
            // cultures are skipped.
            if ((culture != null) && !civilizations.Contains(culture.CurrentCivilization.interialName)) {
                civilizations.Add(culture.CurrentCivilization.interialName);
            }
        }

        for (int i = 0; i < civilizations.Count; i++) {
            if (stringBuilder.Length > 0) {
                stringBuilder.AppendLine();
            }

            stringBuilder.Append(civilizations[i]);
        }

        Label.text = stringBuilder.ToString();
    }
}
