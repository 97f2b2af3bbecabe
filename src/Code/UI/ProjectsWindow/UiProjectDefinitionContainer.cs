/*
 * Pairs a project definition with a position index and looks up its localized display name once,
 * in the constructor, through LanguageManager.
 */
using UnityEngine;

public class UiProjectDefinitionContainer
{
    #region // constructors -----------------------------
    //------------------------------------------------//

    public UiProjectDefinitionContainer(ProjectDefinition definition, int position)
    {
        Definition = definition;
        Position = position;
        ProjectName = GetProjectName(Definition);
    }

    #endregion

    #region // properties -------------------------------
    //------------------------------------------------//

    public ProjectDefinition Definition { get; private set; }

    public int Position { get; private set; }

    public string ProjectName { get; private set; }

    #endregion

    private string GetProjectName(ProjectDefinition definition)
    {
        // The localization key is used when set; otherwise the display name itself is passed to
        // GetValue as the key.
        string localzation = string.IsNullOrEmpty(definition.displayNameLocKey) ? definition.displayName : definition.displayNameLocKey;

        string result = LanguageManager.Instance.GetValue(localzation);

        return result;
    }

}
