/*
 * Shows the viewed player's political system name. When a slider is assigned, it also shows the
 * system value and places two dividers where the second and third systems in the voting rules
 * begin. The three Show methods each open the system modifiers window for one fixed system type.
 */
using UnityEngine;

public class PoliticSystemView : MenuItemView
{
    #region Constructors
    #endregion

    #region Fields
    public UILabel systemNameLabel;
    public UISlider politicSystemSlider;
    public GameObject firstDivider;
    public GameObject secondDivider;
    private Vector3[] positions = new Vector3[4];
    #endregion

    #region Properties
    #endregion

    #region Methods
    public override void UpdateMe()
    {
        GlobalPlayer pPlayer = playerInfo.GetPlayer(checkForHumanPlayer);
        PoliticSystem pSystem = pPlayer.PoliticSystem;
        systemNameLabel.text = pSystem.interialName;
        if (politicSystemSlider != null)
        {
            VotingRules vRules = GlobalManager.Instance.voting;
            politicSystemSlider.value = playerInfo.GetPoliticSystemValue(checkForHumanPlayer);
            // The foreground widget's local corners replace the array; only the first corner's x
            // is used below.
            positions = politicSystemSlider.foregroundWidget.localCorners;
            float totalWidth = politicSystemSlider.foregroundWidget.width;
            // Each divider's offset is its system's minimum level divided by MAX_SYSTEM_VALUE,
            // times the bar width, added to the first corner's x. For example, a minimum of 30, a
            // maximum of 100 and a width of 200 put the divider 60 units from that corner.
            float firstPoint = (float)vRules.politicSystems[1].minPolSystemLevel / (float)GlobalPlayer.MAX_SYSTEM_VALUE;
            // Multiplying Vector3.right sets only x, so the divider's local y and z become zero.
            firstDivider.transform.localPosition = (Vector3.right * (positions[0].x + (totalWidth * firstPoint)));
            float secondPoint = (float)vRules.politicSystems[2].minPolSystemLevel / (float)GlobalPlayer.MAX_SYSTEM_VALUE;
            secondDivider.transform.localPosition = (Vector3.right * (positions[0].x + (totalWidth * secondPoint)));
        }
    }

    public void ShowSystemDemocracy()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowSystem(PoliticSystem.Type.Democracy, null);
    }

    public void ShowSystemAuthority()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowSystem(PoliticSystem.Type.Autoritarism, null);
    }

    public void ShowSystemTotalitarism()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowSystem(PoliticSystem.Type.Totalitarim, null);
    }
    #endregion
}
