/*
 * Window describing a political system or a single political parameter, built from descriptions
 * returned by the voting rules and text from the language manager. Each show call destroys the
 * previously created rows, rebuilds them from the description and then opens the window; a missing
 * description still opens it, with empty grids and the previous title and icon. Showing and hiding
 * push and pop a stacked background blend.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UiSystemModificatorsWindow : UiBaseWindow 
{
    [SerializeField]
    Text windowTitleLabel = null;
    [SerializeField]
    Image mainDescriptionIcon= null;

    [SerializeField]
    UiTextWithIcon pramterDescriptionPrefab = null;
    [SerializeField]
    GameObject parametersGrid = null;

    [SerializeField]
    GameObject modifiersRoot = null;
    [SerializeField]
    UiTextWithIcon modifierPrefab = null;
    [SerializeField]
    GameObject modifiersGrid = null;

    List<UiTextWithIcon> paramtersList = new List<UiTextWithIcon>();
    List<UiTextWithIcon> modificatorsList = new List<UiTextWithIcon>();

    public override void OnSpawn()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow = this;
    }

    /// <summary>
    /// Shortcut that opens the parameter view for the economy control parameter; the next two do
    /// the same for personal control and militarism.
    /// </summary>
    public void ShowEconomyControlSimulations(int value, GlobalPlayer player = null)
    {
        ShowParametersWindow(VotingRules.ParametersTypeSingle.EconomyControl, value, player);
    }
    public void ShowPersonalControlSimulations(int value, GlobalPlayer player = null)
    {
        ShowParametersWindow(VotingRules.ParametersTypeSingle.PersonalControl, value, player);
    }

    public void ShowMilitarism(int value, GlobalPlayer player = null)
    {
        ShowParametersWindow(VotingRules.ParametersTypeSingle.Militarism, value, player);
    }

    protected override void OnBeforeShowWindow()
    {
        // Paired with CloseStacked in OnBeforeHideWindow.
        UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
    }

    protected override void OnBeforeHideWindow()
    {
        UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
    }

    public void ShowSystem(PoliticSystem.Type currentSystem ,GlobalPlayer player = null)
    {
        var rules = GlobalManager.Instance.voting;
        VotingRules.SystemDescription description = rules.GetSystemDescription(currentSystem);

        // Both lists are emptied before the null check, so the grids are empty even when no
        // description is found.
        ClearGrid(paramtersList);
        ClearGrid(modificatorsList);

        if (description != null)
        {
            var localier = LanguageManager.Instance;
            windowTitleLabel.text = localier.GetValue(description.windowTitleKey);
            mainDescriptionIcon.sprite = description.mainIcon;

            FillParagraphsGrid(description.descriptions, localier);
            FillModificatorsGrid(description.modificators, localier);
        }
        Show();
    }

    public void ShowParametersWindow(VotingRules.ParametersTypeSingle parameterType, int value, GlobalPlayer player = null)
    {
        var rules = GlobalManager.Instance.voting;
        VotingRules.ParametersDescription description = rules.GetPoliticParameterDescription(parameterType);

        ClearGrid(paramtersList);
        ClearGrid(modificatorsList);

        if (description != null)
        {
            var localier = LanguageManager.Instance;
            windowTitleLabel.text = localier.GetValue(description.windowTitleKey);
            mainDescriptionIcon.sprite = description.mainIcon;

            // Only paragraphs are filled; the modifier grid stays empty for a single parameter.
            FillParagraphsGrid(description.descriptions, localier);
        }
        Show();
    }

    void FillParagraphsGrid(List<VotingRules.DescriptionParagraphy> descriptions, LanguageManager localizer)
    {
        foreach (var paragraph in descriptions)
        {
            var desctiptionView = Instantiate(pramterDescriptionPrefab);
            desctiptionView.transform.SetParent(parametersGrid.transform);
            desctiptionView.transform.localScale = Vector3.one;
            paramtersList.Add(desctiptionView);
            string title = localizer.GetValue(paragraph.paragraphyTitleKey);
            string text = localizer.GetValue(paragraph.paragraphyTextKey);
            // A paragraph whose localized text is empty is hidden but still kept in the list, so
            // the next ClearGrid destroys it too.
            bool enabled = text != string.Empty;
            desctiptionView.gameObject.SetActive(enabled);
            if (enabled)
                desctiptionView.SetupWithTitle(title, paragraph.paragraphyIcon, text);
        }
    }

    void FillModificatorsGrid(List<VotingRules.SystemIcons> modificators, LanguageManager localizer)
    {
        foreach (var icon in modificators)
        {
            var iconView = Instantiate(modifierPrefab);
            iconView.transform.SetParent(modifiersGrid.transform);
            iconView.transform.localScale = Vector3.one;
            modificatorsList.Add(iconView);
            string text = localizer.GetValue(icon.iconTextKey);
            iconView.Setup(text, icon.spriteIcon);
        }
    }

    /// <summary>
    /// DestroyImmediate removes the rows at once rather than at the end of the frame; the list is
    /// cleared afterwards so it holds no references to destroyed objects.
    /// </summary>
    void ClearGrid(List<UiTextWithIcon> currentList)
    {
        foreach (var icon in currentList)
        {
            GameObject.DestroyImmediate(icon.gameObject);
        }
        currentList.Clear();
    }
}
